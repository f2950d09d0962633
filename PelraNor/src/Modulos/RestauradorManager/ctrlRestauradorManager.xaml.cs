/*
 * Repair screen for one application. The host passes the application identifier to Inicializar,
 * and on Loaded the control looks the application up and shows its name in the title. Restoring
 * opens the version restore control in a modal window; after a correct finish, the open button is
 * unlocked and launches the executable path that run produced.
 */
using PelraNor.Clases;
using PelraNor.Clases.Sistema;
using PelraNor.Modulos.BDLocal;
using PelraNor.Modulos.Generales;
using RalnoNex.Enums;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PelraNor.Modulos.RestauradorManager
{
    /// <summary>
    /// Lógica de interacción para ctrlRestauradorManager.xaml
    /// </summary>
    public partial class ctrlRestauradorManager : UserControl
    {
        /// <summary>
        /// Called by the exit button so the host can close or remove this control; nothing happens
        /// if no handler is set.
        /// </summary>
        public Action OnCerrar { get; set; }

        /// <summary>
        /// Stays null until the Loaded lookup finds the application; while it is null, the restore
        /// button does nothing.
        /// </summary>
        AppInfo appActual = null;
        IdentificadorApp identificadorApp;
        public ctrlRestauradorManager()
        {
            UtileriasSAC.AplicarTemaClaroUOscuroPorActualEnWindows(this);
            InitializeComponent();
            UtileriasSAC.AplicarTemaClaroUOscuroPorActualEnWindows(this);
        }

        /// <summary>
        /// Must be called before the control loads, because the Loaded handler uses this identifier
        /// for its lookup.
        /// </summary>
        public void Inicializar(IdentificadorApp identificadorAppP)
        {
            this.identificadorApp = identificadorAppP;
        }

        private async void btnRestaurar_Click(object sender, RoutedEventArgs e)
        {
            if (this.appActual != null)
            {
                var ctrl = new ctrlRestaurarVersion();
                await ctrl.Inicializar(this.appActual, false);

                var f = new frmContenedor(ctrl, 800, 600, "Reparación de Sistema");
                ctrl.VentanaContenedor = f;
                // Subscribed before ShowDialog so the handler is in place when the modal window
                // closes; the open button is unlocked only when the restore reports a correct
                // finish.
                f.Closed += (obj, arg) =>
                {
                    if (ctrl.FinalizadoCorrecto)
                    {
                        btnAbrir.IsEnabled = true;
                        btnAbrir.Opacity = 1.0;
                        // The Tag carries the executable path from the restore run to the open
                        // button's click handler.
                        btnAbrir.Tag = ctrl.RutaNombreCarpetaExeActual;
                    }
                };
                f.ShowDialog();
            }
        }

        private void btnAbrir_Click(object sender, RoutedEventArgs e)
        {
            UtileriasSAC.EjecutarProcess(this.btnAbrir.Tag.ToString());
        }

        private void btnSalir_Click(object sender, RoutedEventArgs e)
        {
            OnCerrar?.Invoke();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.appActual = BDHelperSAC.AppInfo.BuscarPorIdentificador(this.identificadorApp);
            if (this.appActual != null)
            {
                this.lblTitulo.Text = $"Herramienta de Reparación Sistema '{this.appActual.Nombre}'";
            }
        }

        private void btnRestaurarRespaldoLocal_Click(object sender, RoutedEventArgs e)
        {
            new frmRestaurarBDLocal().Show();
        }

        private void btnCrearBDLocal_Click(object sender, RoutedEventArgs e)
        {
            new frmCrearBDLocal().Show();
        }
    }
}
