using CommandLine;
using PelraNor.Clases;
using PelraNor.Clases.Sistema;
using PelraNor.Modulos;
using PelraNor.Modulos.Generales;
using PelraNor.Modulos.InstaladorManager;
using PelraNor.Modulos.RestauradorManager;
using PelraNor.Modulos.VersionManager;
using RalnoNex.Enums;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace PelraNor
{
    /// <summary>
    /// Argumentos de inicio, como los escribe PelraNorHelper.AbrirActualizador:
    /// --modo (int)ModoInicioSAC --app IdentificadorApp --iduvi IdUltimaVersionInstalada [--rutainst "carpeta"]
    /// </summary>
    public class OpcionesInicio
    {
        [Option("modo")]
        public int? Modo { get; set; }

        [Option("app")]
        public string App { get; set; }

        [Option("iduvi")]
        public int? IdUltimaVersionInstalada { get; set; }

        [Option("rutainst")]
        public string RutaInstalacion { get; set; }
    }

    /// <summary>
    /// Inicio de PelraNor: lee los argumentos y configDefault.json, y abre la pantalla del modo de inicio.
    /// </summary>
    public partial class App : Application
    {
        private async void Application_Startup(object sender, StartupEventArgs e)
        {
            OpcionesInicio opciones = new OpcionesInicio();
            new Parser(cfg => { cfg.IgnoreUnknownArguments = true; cfg.HelpWriter = null; })
                .ParseArguments<OpcionesInicio>(e.Args)
                .WithParsed(opcionesLeidas => opciones = opcionesLeidas);

            // Los argumentos que vengan reemplazan (solo en memoria) a los de configDefault.json;
            // sin --modo se usa el modo guardado (Instalador si no hay archivo).
            ConfiguracionSAC configuracion = PelraNorManager.ObtenerConfiguracion();
            if (opciones.Modo.HasValue)
            {
                configuracion.ModoInicio = (ModoInicioSAC)opciones.Modo.Value;
            }
            if (Enum.TryParse(opciones.App, true, out IdentificadorApp identificadorAppArg))
            {
                configuracion.IdentificadorApp = identificadorAppArg;
            }
            if (!string.IsNullOrEmpty(opciones.RutaInstalacion))
            {
                configuracion.RutaInstalacion = opciones.RutaInstalacion;
            }
            int idUltimaVersionInstalada = opciones.IdUltimaVersionInstalada ?? configuracion.IdUltimaVersionInstalada;
            IdentificadorApp identificadorApp = configuracion.IdentificadorApp;

            switch (configuracion.ModoInicio)
            {
                case ModoInicioSAC.Instalador:
                    var ctrlInstalador = new ctrlInstaladorManager();
                    ctrlInstalador.Inicializar();
                    ctrlInstalador.OnFinalizar = Cerrar;
                    Mostrar(ctrlInstalador, 800, 600, "Instalador de Sistema");
                    break;

                case ModoInicioSAC.Selector:
                    var ctrlSel = new ctrlSelector();
                    ctrlSel.OnCerrar = Cerrar;
                    Mostrar(ctrlSel, 450, 250, "Sistema");
                    break;

                case ModoInicioSAC.Actualizacion:
                    var ctrlNuevaVer = new ctrlNuevaVersion();
                    ctrlNuevaVer.Inicializar(identificadorApp, idUltimaVersionInstalada);
                    Mostrar(ctrlNuevaVer, 800, 600, "Nueva Versión");
                    break;

                // Interno: PelraNor se vuelve a abrir así cuando falla una actualización
                // (ctrlRestaurarVersion), para reparar la instalación indicada en --rutainst.
                case ModoInicioSAC.Reparacion:
                case ModoInicioSAC.Interno:
                    var ctrlReparacion = new ctrlRestauradorManager();
                    ctrlReparacion.Inicializar(identificadorApp);
                    ctrlReparacion.OnCerrar = Cerrar;
                    Mostrar(ctrlReparacion, 800, 600, "Reparación de Sistema");
                    break;

                case ModoInicioSAC.ActualizacionAutomatica:
                    var ctrlActualizacion = new ctrlRestaurarVersion();
                    ctrlActualizacion.OnFinalizadoCorrecto = Cerrar;
                    Mostrar(ctrlActualizacion, 800, 600, "Actualización de Sistema");

                    AppInfo appInfo = await Task.Run(() => BDHelperSAC.AppInfo.BuscarPorIdentificador(identificadorApp));
                    if (appInfo == null)
                    {
                        MessageBox.Show($"No se encontró la app '{identificadorApp}' {BDHelperSAC.UltimoError}", "Actualización de Sistema", MessageBoxButton.OK, MessageBoxImage.Warning);
                        Shutdown(1);
                        return;
                    }
                    // Descarga sola la última versión y la instala al cerrarse la app (ctrlRestaurarVersion).
                    await ctrlActualizacion.Inicializar(appInfo, true);
                    ctrlActualizacion.Continuar();
                    break;

                default:
                    // Admin, y Ninguno (ctrlAdmin abre entonces su pestaña de instalador).
                    Mostrar(new ctrlAdmin(), 1024, 768, "Administración de Versiones");
                    break;
            }
        }

        private void Mostrar(UserControl ctrl, int ancho, int alto, string titulo)
        {
            var ventana = new frmContenedor(ctrl, ancho, alto, titulo);
            MainWindow = ventana;
            ventana.Show();
        }

        private void Cerrar()
        {
            Shutdown(0);
        }
    }
}
