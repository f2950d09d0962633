/*
 * Runs a tab-based installer wizard with welcome, prerequisites and download steps, whose tab
 * headers are hidden so a single Next button drives it. ProcesarSiguiente first asks PuedeAvanzar
 * whether the current step is complete, then prepares the next child control and switches tabs.
 * The child controls re-enable Next through callbacks wired in Inicializar, so that method must
 * run before the user interacts. The app info chosen in the welcome step is kept in appActual for
 * later steps. Finishing creates a shortcut, writes the encrypted license key, replaces updater
 * executables and can launch the installed app.
 */
using PelraNor.Clases;
using PelraNor.Clases.Sistema;
using PelraNor.Enums;
using RalnoNex.Enums;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static PelraNor.Clases.Sistema.UtileriasSAC;

namespace PelraNor.Modulos.InstaladorManager
{
    /// <summary>
    /// Lógica de interacción para ctrlInstaladorManager.xaml
    /// </summary>
    public partial class ctrlInstaladorManager : UserControl
    {
        /// <summary>
        /// Invoked last in ProcesarFinalizacion, after every file operation and the optional
        /// launch.
        /// </summary>
        public Action OnFinalizar { get; set; }
        public Action OnCerrar { get; set; }
        /// <summary>
        /// Starts as Default and becomes SEFELVAG only in the welcome step, when the key names that
        /// identifier.
        /// </summary>
        public IdentificadorApp IdentificadorAppActual { get; set; } = IdentificadorApp.Default;
        /// <summary>
        /// Set in the welcome step and read by the download step, finalization and the exit dialog
        /// title; it stays null until an app matches the key.
        /// </summary>
        AppInfo appActual;

        public ctrlInstaladorManager()
        {
            UtileriasSAC.AplicarTemaClaroUOscuroPorActualEnWindows(this);
            this.InitializeComponent();
            UtileriasSAC.AplicarTemaClaroUOscuroPorActualEnWindows(this);
            UtileriasSAC.OcultarTabHeaders(tbPaso);
        }

        /// <summary>
        /// Next stays disabled until the welcome control reports a valid key through OnLlaveValido.
        /// </summary>
        public void Inicializar()
        {
            HabilitarSiguiente(false);
            ctrlBienvenida.Ininicializar();
            ctrlBienvenida.OnLlaveValido = (valido) =>
            {
                HabilitarSiguiente(valido);
            };
            ctrlBienvenida.ProcesarSiguiente = () =>
            {
                ProcesarSiguiente();
            };
            ctrlPrerequisitos.OnInstalados = () =>
            {
                HabilitarSiguiente(true);
            };
            ctrlDescarga.OnDescargado = () =>
            {
                OnDescargado();
            };
        }

        void HabilitarSiguiente(bool valido)
        {
            btnSiguiente.IsEnabled = valido;
            btnSiguiente.Opacity = valido ? 1 : .5;
        }

        void OnDescargado()
        {
            lblSiguiente.Text = "Finalizar";
            UtileriasSAC.CambiarIcono(imgSiguiente, "aceptar.png");
            HabilitarSiguiente(true);
        }

        private async void btnSiguiente_Click(object sender, RoutedEventArgs e)
        {
            ProcesarSiguiente();
        }

        async void ProcesarSiguiente()
        {
            int indiceTab = tbPaso.SelectedIndex;
            // The tab index is captured before the await so that if the selected tab changes while
            // validation runs, this call stops instead of advancing from a different step.
            if (!await PuedeAvanzar(indiceTab) || tbPaso.SelectedIndex != indiceTab) return;
            // Next is disabled here and comes back only through a child callback, such as
            // OnInstalados or OnDescargado.
            HabilitarSiguiente(false);
            switch ((SeccionTabInstalador)tbPaso.SelectedIndex)
            {

                case SeccionTabInstalador.Bienvenida:
                    // For SEFELVAG the lookup is done with Default, and the real identifier is
                    // kept in IdentificadorAppActual.
                    if (ctrlBienvenida.UsuarioServidorActual.IdentificadorApp == IdentificadorApp.SEFELVAG)
                    {
                        this.ctrlBienvenida.UsuarioServidorActual.IdentificadorApp = IdentificadorApp.Default;
                        this.IdentificadorAppActual = IdentificadorApp.SEFELVAG;
                    }
                    appActual = BDHelperSAC.AppInfo.BuscarPorIdentificador(ctrlBienvenida.UsuarioServidorActual.IdentificadorApp);
                    // If no app matches, the wizard stays on the welcome step with Next disabled
                    // until OnLlaveValido fires again.
                    if (appActual != null)
                    {
                        try
                        {
                             ConfiguracionSAC cs = PelraNorManager.ObtenerConfiguracion();
                            cs.IdentificadorApp = appActual.Identificador;
                            cs.ModoInicio = ModoInicioSAC.Actualizacion; 
                            if (this.IdentificadorAppActual == IdentificadorApp.SEFELVAG)
                                PelraNorManager.EstablecerIdentificadorAppActual(IdentificadorApp.SEFELVAG);
                            PelraNorManager.GuardarConfiguracionDefault(cs);
                        }
                        catch { }

                        // The control is initialized before its tab is shown, and the animation
                        // starts only after the switch.
                        ctrlPrerequisitos.Inicializar(appActual);
                        tbPaso.SelectedIndex = (int)SeccionTabInstalador.Prerequisitos;
                        ctrlPrerequisitos.EjecutarAnimacion();
                    }
                    break;
                case SeccionTabInstalador.Prerequisitos:
                    // The download control gets the same appActual chosen in the welcome step.
                    ctrlDescarga.Inicializar(appActual);
                    tbPaso.SelectedIndex = (int)SeccionTabInstalador.Descarga;
                    break;
                case SeccionTabInstalador.Descarga:
                    // At this point Next was re-enabled by OnDescargado, which also relabels the
                    // button as Finalizar.
                    ProcesarFinalizacion();
                    break;
            }
        }

        /// <summary>
        /// The license key and the updater executables are written before the optional launch, so
        /// they are in place when the installed app starts.
        /// </summary>
        void ProcesarFinalizacion()
        {
            if (ctrlDescarga.CrearAccesoDirecto)
            {
                PelraNorManager.CrearAccesoDirectoApp(this.appActual, ctrlDescarga.RutaInstalacion);
            }
            EscribirLlaveLicencia();
            CorregirProblemaSEFELPOSActualizadorExe();
            if (ctrlDescarga.Ejecutar)
            {
                EjecutarProcess(ctrlDescarga.RutaInstalacion + "\\" + ObtenerEjecutableApp(appActual));
            }
            OnFinalizar?.Invoke();
        }

        /// <summary>
        /// A file with a leading underscore replaces the current executable: for example,
        /// actualizador\_PelraNor.exe becomes actualizador\PelraNor.exe. The old file is deleted
        /// first because File.Move throws when the destination already exists.
        /// </summary>
        private void CorregirProblemaSEFELPOSActualizadorExe()
        {
            string rutaActualizador = ctrlDescarga.RutaInstalacion + "\\actualizador\\";
            if (File.Exists(rutaActualizador + "_SEFELPOSActualizador.exe"))
            {
                if (File.Exists(rutaActualizador + "SEFELPOSActualizador.exe"))
                {
                    File.Delete(rutaActualizador + "SEFELPOSActualizador.exe");
                }
                File.Move(rutaActualizador + "_SEFELPOSActualizador.exe", rutaActualizador + "SEFELPOSActualizador.exe");
            }
            if (File.Exists(rutaActualizador + "_PelraNor.exe"))
            {
                if (File.Exists(rutaActualizador + "PelraNor.exe"))
                {
                    File.Delete(rutaActualizador + "PelraNor.exe");
                }
                File.Move(rutaActualizador + "_PelraNor.exe", rutaActualizador + "PelraNor.exe");
            }
        }

        private void EscribirLlaveLicencia()
        {
            // When this returns null, only a message is shown, no key file is written, and
            // finalization still continues.
            var llaveObj = ctrlBienvenida.ObtenerUsuarioServidor();
            if (llaveObj != null)
            {
                string rutaLlave = ctrlDescarga.RutaInstalacion + "\\LlaveLicencia.poskey";
                // The identifier comes from the saved configuration, so the key carries SEFELVAG
                // whenever that configuration reports it.
                if (PelraNorManager.ObtenerConfiguracion().IdentificadorApp == IdentificadorApp.SEFELVAG)
                {
                    llaveObj.IdentificadorApp = IdentificadorApp.SEFELVAG;
                }
                // The key is serialized and then encrypted before it is stored as text in
                // LlaveLicencia.poskey inside the installation folder.
                string llaveEncriptada = RalnoNex.Clases.Sistema.EncriptadorPOS.Encrypt(RalnoNex.Clases.Sistema.Utilerias.Serializar(llaveObj.ObtenerLlave()));

                if (File.Exists(rutaLlave))
                {
                    File.Delete(rutaLlave);
                }
                File.WriteAllText(rutaLlave, llaveEncriptada);
            }
            else
            {
                MessageBox.Show("no se pudo determinar el usuario de licencia");
            }

        }


        /// <summary>
        /// Any failure returns false, which makes ProcesarSiguiente stop. Validation errors are
        /// shown as warnings, and other errors are shown and also logged to file. Unknown indexes
        /// are allowed through.
        /// </summary>
        async Task<bool> PuedeAvanzar(int indiceTab)
        {
            try
            {
                switch ((SeccionTabInstalador)indiceTab)
                {
                    case SeccionTabInstalador.Bienvenida:
                        return await this.ctrlBienvenida.DatosValidos();
                    case SeccionTabInstalador.Prerequisitos:
                        return this.ctrlPrerequisitos.Instalados;
                    case SeccionTabInstalador.Descarga:
                        return this.ctrlDescarga.Instalado;
                    default:
                        return true;
                }
            }
            catch (System.ComponentModel.DataAnnotations.ValidationException ex)
            {
                MessageBox.Show(ex.Message, "Error de Validación", MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Ocurrió un problema al verificar siguiente paso, favor de consultar el archivo de bitácora", "Error no Controlado", MessageBoxButton.OK, MessageBoxImage.Error);
                UtileriasSAC.LogearAArchivo("Problema en función PuedeAvanzar():" + ex.Message);
                return false;
            }
        }


        private void btnSalir_Click(object sender, RoutedEventArgs e)
        {
            // Only the dialog title differs between the two branches: it uses the chosen app's
            // name once one is known. A Yes answer shuts down the whole application.
            if (appActual != null)
            {
                if (MessageBox.Show("¿Desea confirmar el salir del instalador?", "Instalador de Sistema " + appActual.Nombre, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    Application.Current.Shutdown();
                }

            }
            else
            {
                if (MessageBox.Show("¿Desea confirmar el salir del instalador?", "Instalador de Sistema RENDALOR", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    Application.Current.Shutdown();
                }
            }
        }

        private void tbPaso_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SeccionTabInstalador seccionActual = (SeccionTabInstalador)tbPaso.SelectedIndex;
            switch (seccionActual)
            {
                case SeccionTabInstalador.Bienvenida:
                    break;
            }
        }

        private void UserControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The headers hidden in the constructor are shown again only with exactly Ctrl+X, and
            // the key is marked handled so child controls do not receive it.
            if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.X)
            {
                UtileriasSAC.MostrarTabHeaders(tbPaso);
                e.Handled = true;
            }
        }
    }
}
