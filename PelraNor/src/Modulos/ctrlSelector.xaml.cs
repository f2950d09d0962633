using PelraNor.Clases;
using PelraNor.Clases.Sistema;
using PelraNor.Enums;
using PelraNor.Modulos.Generales;
using PelraNor.Modulos.RestauradorManager;
using RalnoNex.Clases;
using RalnoNex.Clases.POCOS;
using RalnoNex.Clases.Sistema;
using System;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using static PelraNor.Clases.Sistema.UtileriasSAC;

namespace PelraNor.Modulos
{
    /// <summary>
    /// Interaction logic for ctrlSelector.xaml
    /// </summary>
    public partial class ctrlSelector : UserControl
    {
        /// <summary>
        /// Raised by the exit button; with no subscriber the button does nothing.
        /// </summary>
        public Action OnCerrar { get; set; }

        /// <summary>
        /// La app configurada (o la del argumento --app), buscada al pulsar Reparar o Abrir.
        /// </summary>
        AppInfo appActual = null;

        public ctrlSelector() {
            // Theme is applied before and after InitializeComponent, matching ctrlAdminApps.
            AplicarTemaClaroUOscuroPorActualEnWindows(this);

            InitializeComponent();

            AplicarTemaClaroUOscuroPorActualEnWindows(this);
        }

        /// <summary>
        /// Como en ctrlRestauradorManager: repara la app configurada; si no se encuentra, no hace nada.
        /// </summary>
        private async void btnRestaurar_Click(object sender, RoutedEventArgs e) {
            appActual ??= BDHelperSAC.AppInfo.BuscarPorIdentificador(PelraNorManager.IdentificadorApp);
            if (appActual != null) {
                var ctrl = new ctrlRestaurarVersion();
                await ctrl.Inicializar(appActual, false);
                var f = new frmContenedor(ctrl, 800, 600, "Reparación de Sistema");
                ctrl.VentanaContenedor = f;
                f.ShowDialog();
            }
        }

        /// <summary>
        /// Abre el ejecutable de la app en su carpeta de instalación (la de la configuración o --rutainst).
        /// </summary>
        private void btnAbrir_Click(object sender, RoutedEventArgs e) {
            appActual ??= BDHelperSAC.AppInfo.BuscarPorIdentificador(PelraNorManager.IdentificadorApp);
            if (appActual != null) {
                EjecutarProcess(PelraNorManager.RutaInstalacion + "\\" + ObtenerEjecutableApp(appActual));
            }
        }

        private void btnSalir_Click(object sender, RoutedEventArgs e) {
            OnCerrar?.Invoke();
        }
    }
}
