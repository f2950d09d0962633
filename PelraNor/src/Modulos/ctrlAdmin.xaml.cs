/*
 * Hosts the admin tab control and opens it only when PelraNorManager.PassAdmin matches the
 * password returned by RalnoNex; otherwise it shows the lock grid and disables the base grid. On
 * load, the configured start mode decides which section is initialized and selected: the installer
 * for Ninguno, the new-version form for Actualizacion, and the app list for Admin. Later tab
 * changes initialize the files and versions sections with the app found on load. That app is the
 * configured one or, if it is not found, the Sistema app. The inicializando flag keeps the tab
 * handler idle until loading is done.
 */
using PelraNor.Clases;
using PelraNor.Clases.Sistema;
using PelraNor.Enums;
using PelraNor.Modulos.Archivos;
using PelraNor.Modulos.InstaladorManager;
using PelraNor.Modulos.VersionManager;
using RalnoNex;
using RalnoNex.Enums;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using static PelraNor.Clases.Sistema.UtileriasSAC;

namespace PelraNor.Modulos
{
    /// <summary>
    /// Interaction logic for ctrlAdmin.xaml
    /// </summary>
    public partial class ctrlAdmin : UserControl
    {
        private AppInfo appActual;
        /// <summary>
        /// Stays true if the password check fails, so tab changes never initialize any section in
        /// that case. It is cleared only at the end of a successful load.
        /// </summary>
        private bool inicializando = true;

        public ctrlAdmin()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
            if (ContraseniaAdminCorrecto()) {
                ModoInicioSAC modoInicio = PelraNorManager.ObtenerConfiguracion().ModoInicio;
                // In Ninguno mode no app is looked up, so appActual stays null for every later
                // section.
                if (modoInicio != ModoInicioSAC.Ninguno)
                {
                    appActual = BDHelperSAC.AppInfo.BuscarPorIdentificador(PelraNorManager.ObtenerConfiguracion().IdentificadorApp);
                    if (appActual == null) {
                        appActual = BDHelperSAC.AppInfo.BuscarPorIdentificador(IdentificadorApp.Sistema);
                    }
                }
                switch (modoInicio) {
                    case ModoInicioSAC.Ninguno:
                        // Setting SelectedIndex raises SelectionChanged, which does nothing yet
                        // because inicializando is still true, so each mode initializes its own
                        // section here.
                        tbSeccionesAdmin.SelectedIndex = 4;
                        ctrlInstaladorMgr.Inicializar();
                        // The handler is assigned only when none exists, so a handler set
                        // elsewhere is kept; the default one ends the application with exit code
                        // 0.
                        if (ctrlInstaladorMgr.OnFinalizar == null) {
                            ctrlInstaladorMgr.OnFinalizar = () => {
                                Application.Current.Shutdown(0);
                            };
                        }
                        break;
                    case ModoInicioSAC.Actualizacion:
                        InicializarMostrarSeccionActualizacion(appActual);
                        tbSeccionesAdmin.SelectedIndex = 3;
                        break;
                    case ModoInicioSAC.Admin:
                        ctrlAdminApps.Inicializar(appActual);
                        tbSeccionesAdmin.SelectedIndex = 0;
                        break;
                    default:
                        break;
                }

                OcultarTabHeaders(tbSeccionesAdmin);
                // En Admin (el publicador) quedan a la vista Apps, Archivos y Versiones; Nueva
                // versión e Instalador son las pestañas de los modos Actualizacion y Ninguno.
                if (modoInicio == ModoInicioSAC.Admin) {
                    // Only the first three TabItems, indexes 0 to 2, are set Visible; the others
                    // keep whatever visibility OcultarTabHeaders left them with.
                    foreach (var tab in tbSeccionesAdmin.Items.OfType<TabItem>().Take(3)) {
                        tab.Visibility = Visibility.Visible;
                    }
                }
                inicializando = false;
            }
            else {
                grdBloqueo.Visibility = Visibility.Visible;
                grdBase.IsEnabled = false;
                lblMsgBloqueo.Foreground = new SolidColorBrush(Colors.Black);
            }
        }

        private bool ContraseniaAdminCorrecto() {
            if (!string.IsNullOrEmpty(PelraNorManager.PassAdmin))
            {
                // A null or empty PassAdmin fails before this comparison, even if the server
                // password were also empty.
                if (RalnoNex.Clases.Sistema.Constantes.ObtenerContraseniaRendalorServidor() == PelraNorManager.PassAdmin)
                {
                    return true;
                }
            }
            return false;
        }

        private void tbSeccionesAdmin_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (!inicializando) {
                switch (tbSeccionesAdmin.SelectedIndex) {
                    // Nothing runs for index 0 or 3, because those sections are initialized on
                    // load in Admin and Actualizacion modes respectively.
                    case 0:

                        break;
                    case 1:
                        ctrlAdminArchivos.Inicializar(appActual);
                        break;
                    case 2:
                        ctrlVerManager.Inicializar(appActual);
                        break;
                    case 3://nueva versión
                        break;
                    case 4://Instalador
                        ctrlInstaladorMgr.Inicializar();
                        if (ctrlInstaladorMgr.OnFinalizar == null) {
                            ctrlInstaladorMgr.OnFinalizar = () => {
                                Application.Current.Shutdown(0);
                            };
                        }
                        break;
                }
            }
        }

        private void InicializarMostrarSeccionActualizacion(AppInfo app)
        {
            AppVersion appVer = BDHelperSAC.AppVersion.Buscar(0);
            if (appVer == null) {
                appVer = new AppVersion() { Nombre = "0.0.0.0" };
            }
            ctrlNuevaVersion.Inicializar(app, appVer);
        }
    }
}
