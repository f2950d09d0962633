/*
 * Drives a release workflow for the app chosen in the combo, which is filled from the database. It
 * reads the version name and code from a version class file named in the local configuration,
 * creates a new version by writing the code back to that file and registering it in the database,
 * then builds and uploads it. Builds run each configured command as a batch script; the script's
 * output lines are parsed to decide whether the build succeeded. Uploading is done by the upload
 * tab's control, after which the version is marked Disponible. The fields appActual,
 * configLocalActual, VersionCodigoUltimaVersion and ultimaVersion carry state between these steps.
 * Inicializar must run before combo changes have any effect, and a version must be created before
 * the upload process can start.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using PelraNor.Clases;
using PelraNor.Clases.POCOS;
using PelraNor.Clases.Sistema;
using PelraNor.Controles;
using PelraNor.Enums;
using RalnoNex.Clases.Servidor;

namespace PelraNor.Modulos.VersionManager
{
    /// <summary>
    /// Interaction logic for ctrlVersionManager.xaml
    /// </summary>
    public partial class ctrlVersionManager : UserControl
    {
        /// <summary>
        /// Stays false until the first Inicializar finishes. While it is false, combo selection
        /// changes (including those made by CargarCombos) do not call OnAppCambiado, and
        /// OnAppCambiado itself treats false as a reason to reload.
        /// </summary>
        bool inicializado = false;
        /// <summary>
        /// Folder under the path returned by ObtenerRutaActual; IniciarCompilacion rewrites
        /// script.bat here for every build command.
        /// </summary>
        string carpetaTemporal = RalnoNex.Clases.Sistema.UtileriasCore.ObtenerRutaActual() + "\\Temporal";
        AppInfo appActual = null;
        /// <summary>
        /// Item1 is the version name and Item2 the numeric code, both read from the version class
        /// file; Item2 is the base for the next version code.
        /// </summary>
        Tuple<string, int> VersionCodigoUltimaVersion = null;

        ConfigAppInfoLocal configLocalActual = null;
        /// <summary>
        /// Assigned only in btnCrearNuevaVersion_Click, so the upload process cannot start until a
        /// version has been created in this session.
        /// </summary>
        AppVersion ultimaVersion = null;

        /// <summary>
        /// Static, so it is shared by every instance of this control. It is set to true around a
        /// tab change made by code so that tbPasos_SelectionChanged skips reinitializing the tab's
        /// control; that handler sets it back to false when it ends.
        /// </summary>
        static bool IgnorarInicializarOnTAbCambiado = false;

        public ctrlVersionManager()
        {
            UtileriasSAC.AplicarTemaClaroUOscuroPorActualEnWindows(this);
            InitializeComponent();
            UtileriasSAC.AplicarTemaClaroUOscuroPorActualEnWindows(this);
            // Lets the compilation-commands control start a build through this control's
            // IniciarCompilacion, which shows progress in ctrlEstatusComp.
            ctrlComandosCompilacion.OnProbar = IniciarCompilacion;
        }

        private async void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Only makes sure the temporary folder exists; IniciarCompilacion checks again before
            // writing each script.
            if (!Directory.Exists(carpetaTemporal))
            {
                Directory.CreateDirectory(carpetaTemporal);
            }
        }

        async Task CargarCombos()
        {
            List<AppInfo> appsTmp = null;

            // The database query runs on a pool thread; the combo assignments after the await run
            // back on the UI thread.
            await Task.Run(() =>
            {
                appsTmp = BDHelperSAC.AppInfo.ObtenerLista();
            });

            if (appsTmp != null && appsTmp.Count > 0)
            {
                cboApp.ItemsSource = appsTmp;

                if (appActual != null)
                {
                    // Matches on Identificador, whereas Inicializar matches on Id. If no item
                    // matches, SelectedItem is null and the index check below selects the first
                    // app.
                    cboApp.SelectedItem = (cboApp.ItemsSource as List<AppInfo>).Where(item => item.Identificador == appActual.Identificador).FirstOrDefault();
                }

                if (cboApp.SelectedIndex < 0)
                {
                    cboApp.SelectedIndex = 0;
                }
            }
        }

        private void cboApp_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (inicializado)
            {
                OnAppCambiado();
            }
        }

        /// <summary>
        /// async void, so OnAppCambiado continues before the version file and database reads
        /// finish.
        /// </summary>
        private async void CargarConfiguracion()
        {
            AppInfo appSel = cboApp.SelectedItem as AppInfo;

            if (appSel != null)
            {
                ConfiguracionSAC configSAC = PelraNorManager.ObtenerConfiguracion();

                if (configSAC.ConfigsApps == null)
                {
                    configSAC.ConfigsApps = new List<ConfigAppInfoLocal>();
                }

                // For an app that has no local configuration entry, the fields and the current
                // configuration are cleared.
                ConfigAppInfoLocal configApp = configSAC.ConfigsApps.Where(item => item.idAppInfo == appSel.Id).FirstOrDefault();

                if (configApp != null)
                {
                    txtBucket.Text = appSel.BucketS3;

                    configLocalActual = PelraNorManager.ObtenerConfiguracionLocal(configApp.idAppInfo);

                    //------------- Versión actual
                    txtRutaArchivoClaseVersion.Text = configLocalActual.RutaArchivoClaseVersion;
                    // Reads the constants named VERSION_ACTUAL and CODIGO_VERSION_ACTUAL from the
                    // class file at RutaArchivoClaseVersion.
                    VersionCodigoUltimaVersion = await PelraNorHelper.ObtenerVersionActualDeClase(configLocalActual.RutaArchivoClaseVersion, "VERSION_ACTUAL", "CODIGO_VERSION_ACTUAL");
                    txtVersionActual.Text = VersionCodigoUltimaVersion.Item1;
                    txtVersionActualCodigo.Text = VersionCodigoUltimaVersion.Item2.ToString();

                    //------------- Versiones Anteriores

                    AppVersion ultVer = null;
                    await Task.Run(() =>
                    {
                        // Queries by appActual rather than appSel; OnAppCambiado assigns appActual
                        // before calling this method, so both refer to the selected app.
                        ultVer = BDHelperSAC.AppVersion.ObtenerUltimaVersion(appActual);
                    });

                    // When the app has no uploaded version, the label keeps whatever text it
                    // already had.
                    if (ultVer != null)
                    {
                        // "HH" is a 24-hour hour, followed by the AM/PM designator, so 14:05 is
                        // shown as "14:05 PM".
                        txtFechaUltimoSubido.Text = $"{ultVer.Fecha.ToString("dd/MM/yyyy HH:mm tt")} - '{ultVer.Nombre}' ({ultVer.Codigo})";
                    }
                }
                else
                {
                    configLocalActual = null;
                    VersionCodigoUltimaVersion = null;
                    txtBucket.Text = "";
                    txtRutaArchivoClaseVersion.Text = "";
                    txtVersionActual.Text = "";
                    txtVersionActualCodigo.Text = "";
                    txtFechaUltimoSubido.Text = "";
                }
            }
        }

        private void btnGuardar_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnCargarArchivos_Click(object sender, RoutedEventArgs e)
        {
           
        }

        /// <summary>
        /// Runs on the first call, or when appP has a different Id than appActual. For example,
        /// moving from app Id 3 to app Id 5 selects item 5 in the combo. That raises
        /// cboApp_SelectionChanged, which reloads while appActual is still 3. Then appActual
        /// becomes 5, and the OnAppCambiado call below finds the ids equal and does nothing.
        /// </summary>
        public async void Inicializar(AppInfo appP)
        {
            if ((!inicializado) || (appActual != null && appActual.Id != appP.Id))
            {
                if (inicializado)
                {
                    // If the list has no item with that Id, the current selection is kept.
                    // OnAppCambiado then sees a different Id and sets appActual back to the
                    // selected app.
                    cboApp.SelectedItem = (cboApp.ItemsSource as List<AppInfo>)?.Where(item => item.Id == appP.Id).FirstOrDefault() ?? cboApp.SelectedItem;
                }

                appActual = appP;

                if (!inicializado)
                {
                    // The combo is filled only once; later calls reuse its list.
                    await CargarCombos();
                }

                OnAppCambiado();

                inicializado = true;
            }
        }


        void OnAppCambiado()
        {
            var appActualBnd = cboApp.SelectedItem as AppInfo;

            // Reloads when not yet initialized, when no app is current, or when the selected app's
            // Id differs from appActual. A null selection after initialization changes nothing.
            if ((!inicializado) || (appActual == null) || (appActualBnd != null && appActualBnd.Id != appActual.Id))
            {
                appActual = appActualBnd;

                ctrlAltaVersion.Inicializar(appActualBnd);

                CargarConfiguracion();
            }
        }

        private async void tbPasos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AppInfo appSel = cboApp.SelectedItem as AppInfo;

            // Tab 0 needs no setup. Tab 1 loads the compilation commands and configuration, and
            // tab 2 prepares the upload for the version held by ctrlAltaVersion.
            switch (tbPasos.SelectedIndex)
            {
                case 0:
                    break;
                case 1:
                    {
                        if (!IgnorarInicializarOnTAbCambiado)
                        {
                            await ctrlComandosCompilacion.Inicializar(appSel);
                            ctrlConfigCompilacion.Inicializar(appSel);
                        }
                    }
                    break;
                case 2:
                    {
                        if (!IgnorarInicializarOnTAbCambiado)
                        {
                            await ctrlSubirArchivos.Inicializar(appSel, ctrlAltaVersion.VersionActual, this.chkSubirTodosArchivos.IsChecked.GetValueOrDefault());
                        }
                    }
                    break;
            }

            // Cleared only after the awaited initialization, so it affects just the tab change
            // that was in progress when it was set.
            IgnorarInicializarOnTAbCambiado = false;
        }

        private async void btnIniciarCompilacion_Click(object sender, RoutedEventArgs e)
        {
            AppInfo app = cboApp.SelectedItem as AppInfo;

            if (app != null)
            {
                if ((await IniciarCompilacion(app)))
                {
                    MessageBox.Show("Compilación Finalizado correctamente", "Copilación", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    MessageBox.Show("Error al compilar", "Copilación", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }

        /// <summary>
        /// Runs the configured build commands (or the given ones, as "Probar" does) in order on a
        /// background thread and returns false if any command reports a failed build or writes to
        /// standard error.
        /// </summary>
        public async Task<bool> IniciarCompilacion(AppInfo app, List<AppComandoCompilacion> comandos = null)
        {
            // Int32.MaxValue milliseconds, about 24.8 days, so the waits below are bounded but in
            // practice wait until the process ends.
            var timeout = Int32.MaxValue;
            bool resultado = false;

            List<PelraNor.Clases.Sistema.ProcesoMostrar> procesos = new List<Clases.Sistema.ProcesoMostrar>();

            // Uses the commands passed in when given, otherwise those currently listed in
            // ctrlComandosCompilacion. An empty list runs nothing and returns true.
            foreach (var item in comandos ?? ctrlComandosCompilacion.ObtenerComandos())
            {
                procesos.Add(new ProcesoMostrar(item.Nombre, item.Comando, true) { Id = item.Id, EstatusProc = Enums.EstatusProceso.Ninguno });
            }

            ctrlEstatusComp.Inicializar(app, $"Compilación de {app.Nombre}", "Compilando..", procesos);

            var cfgLocal = PelraNorManager.ObtenerConfiguracionLocal(app.Id);

            // Shared with the output handlers, which set it to false. Once it is false, the
            // remaining commands are neither run nor notified.
            resultado = true;
            await Task.Run(() =>
            {

                foreach (var proc in procesos)
                {
                    if (resultado)
                    {
                        ctrlEstatusComp.Notificar(proc.Id, new NotificacionProgresoSAC() { Mensaje = "Inicia Comando '" + proc.Nombre + "'" });
                        // The command text comes from Descripcion. Each occurrence of
                        // RutaArchivoSolucion is replaced by the quoted full solution path; for a
                        // folder C:\Src and a file App.sln, that is "C:\Src\App.sln" with the
                        // quotes.
                        var comando = proc.Descripcion.Replace(cfgLocal.RutaArchivoSolucion, "\"" + cfgLocal.RutaCarpetaSolucion + "\\" + cfgLocal.NombreArchivoSolucion + "\"");

                        comando = comando.Replace("{RutaSolucion}", cfgLocal.RutaCarpetaSolucion);   //Sin Comillas SOLO usar si se hace referencia a subcarpeta de solución

                        string comandoScript = "";
                        // The script first changes to CarpetaDevEnv so that the command runs from
                        // that folder.
                        comandoScript += "cd " + cfgLocal.CarpetaDevEnv + System.Environment.NewLine;
                        comandoScript += comando;

                        // Guardar script temporal
                        if (!Directory.Exists(carpetaTemporal))
                        {
                            Directory.CreateDirectory(carpetaTemporal);
                        }
                        // Collapses doubled backslashes; if the base path ends in a backslash,
                        // C:\App\\Temporal\script.bat becomes C:\App\Temporal\script.bat.
                        string rutaScript = (carpetaTemporal + "\\script.bat").Replace("\\\\", "\\");
                        // The same file is overwritten for each command; the commands run one
                        // after another, so each script finishes before the next one is written.
                        File.WriteAllText(rutaScript, comandoScript);

                        using (Process process = new Process())
                        {
                            // The batch file is started directly without the shell, so its output
                            // can be redirected and read line by line through the events below.
                            process.StartInfo.FileName = rutaScript;
                            process.StartInfo.UseShellExecute = false;
                            process.StartInfo.RedirectStandardOutput = true;
                            process.StartInfo.RedirectStandardError = true;
                            process.StartInfo.RedirectStandardInput = true;
                            process.StartInfo.CreateNoWindow = true;
                            process.StartInfo.Arguments = comando;

                            using (AutoResetEvent outputWaitHandle = new AutoResetEvent(false))
                            using (AutoResetEvent errorWaitHandle = new AutoResetEvent(false))
                            {
                                DataReceivedEventHandler handlerOutputDataReceived = (sender, e) =>
                                {
                                    // A null line marks the end of the output stream; signalling
                                    // the handle lets the wait below know every line has been
                                    // handled.
                                    if (e.Data == null)
                                    {
                                        outputWaitHandle.Set();
                                    }
                                    else
                                    {
                                        // Lines containing ": warning" are dropped entirely, so
                                        // they are neither shown nor checked for success or
                                        // failure.
                                        if (!e.Data.Contains(": warning"))
                                        {
                                            if (!String.IsNullOrEmpty(e.Data))
                                            {
                                                ctrlEstatusComp.Notificar(proc.Id, new NotificacionProgresoSAC()
                                                {
                                                    Mensaje = e.Data
                                                });
                                            }

                                            if (!String.IsNullOrEmpty(e.Data))
                                            {
                                                Console.WriteLine($"----{e.Data}---");

                                                //Finaliza OK
                                                if (
                                                    e.Data.ToLower().Contains(" 0 errores") ||
                                                    e.Data.ToLower().Contains(" 0 incorrectos") ||  //Español 
                                                    e.Data.ToLower().Contains(" 0 failed") ||
                                                    e.Data.ToLower().Contains(" 0 error(s)")
                                                   )
                                                {
                                                    ctrlEstatusComp.Notificar(proc.Id, new NotificacionProgresoSAC()
                                                    {
                                                        Mensaje = e.Data,
                                                        EsFinalizacion = true
                                                    });
                                                }
                                                //Encuentra Error en compilación
                                                else if (
                                                    (
                                                        e.Data.ToLower().Contains("========== compilar:") && e.Data.ToLower().Contains("incorrectos") || //Español ================== Compilar: 0 correctos, 1 incorrectos, 0 actualizados, 0 se omitieron ==============
                                                        e.Data.ToLower().Contains("========== build:") && e.Data.ToLower().Contains("failed")    //Inglés
                                                    )
                                                )
                                                {
                                                    resultado = false;
                                                    ctrlEstatusComp.Notificar(proc.Id, new NotificacionProgresoSAC()
                                                    {
                                                        Mensaje = "Se recibió Error de compilación",
                                                        HuboError = true
                                                    });
                                                }
                                            }
                                        }
                                    }
                                };
                                DataReceivedEventHandler handlerErrorDataReceived = (sender, e) =>
                                {
                                    // Any non-null line on standard error, even an empty one,
                                    // marks the build as failed.
                                    if (e.Data == null)
                                    {
                                        errorWaitHandle.Set();
                                    }
                                    else
                                    {
                                        resultado = false;
                                        ctrlEstatusComp.Notificar(proc.Id, new NotificacionProgresoSAC()
                                        {
                                            Mensaje = $"Error: {e.Data}",
                                            HuboError = true
                                        });
                                    }
                                };

                                process.OutputDataReceived += handlerOutputDataReceived;
                                process.ErrorDataReceived += handlerErrorDataReceived;

                                try
                                {
                                    process.Start();
                                    process.BeginOutputReadLine();
                                    process.BeginErrorReadLine();

                                    // Waits for the process to exit and for both streams to signal
                                    // their end, so every line is processed before the next
                                    // command runs or the result is returned.
                                    if (process.WaitForExit(timeout) &&
                                        outputWaitHandle.WaitOne(timeout) &&
                                        errorWaitHandle.WaitOne(timeout))
                                    {

                                    }
                                    else
                                    {
                                        var exited = process.HasExited;
                                    }
                                }
                                finally
                                {
                                    // The handlers are detached even if Start throws, before the
                                    // Process is disposed.
                                    process.OutputDataReceived -= handlerOutputDataReceived;
                                    process.ErrorDataReceived -= handlerErrorDataReceived;
                                }
                            }
                        }
                    }
                }

            });

            return resultado;
        }

        private void btnCopiarVerActual_Click(object sender, RoutedEventArgs e)
        {
            bool cop = false;
            try
            {
                Clipboard.SetText(txtVersionActual.Text);
                cop = true;
            }
            catch (Exception ex)
            {

            }

            if (cop)
            {
                btnCopiarVerActual.IsEnabled = false;
                btnCopiarVerActual.Content = "Ok..";

                // Declared before assignment so that the callback can reach the timer to stop it.
                Timer t = null;
                t = new Timer((cb) =>
                {
                    // The timer callback runs on a pool thread, so the button is updated through
                    // the Dispatcher.
                    Dispatcher.Invoke(() =>
                    {
                        btnCopiarVerActual.IsEnabled = true;
                        btnCopiarVerActual.Content = "Copiar";
                        t.Change(Timeout.Infinite, Timeout.Infinite);
                    });
                });

                // The first callback comes after 2 seconds and stops the timer, so the button is
                // restored once.
                t.Change(TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(2));
            }
            else
            {
                MessageBox.Show("No se pudo copiar al portapapeles");
            }
        }

        private async void btnCrearNuevaVersion_Click(object sender, RoutedEventArgs e)
        {
            if (configLocalActual != null)
            {
                // With a current code of 41 and the checkbox checked, the new code is 42;
                // unchecked, it stays 41.
                int nuevoCodigoVersion = VersionCodigoUltimaVersion.Item2 + (chkIncrementarVersion.IsChecked.GetValueOrDefault() ? 1 : 0);

                MostrarCargandoCreandoNuevaVersion(true);

                // Actualizar archivo cs con el código nuevo de versión
                await Task.Run(() =>
                {
                    // The class file is rewritten before the database registration. The version
                    // shown below is read back from that file.
                    PelraNorHelper.ActualizarCodigoVersionDeClase(configLocalActual.RutaArchivoClaseVersion, "CODIGO_VERSION_ACTUAL", nuevoCodigoVersion);
                });

                VersionCodigoUltimaVersion = await PelraNorHelper.ObtenerVersionActualDeClase(configLocalActual.RutaArchivoClaseVersion, "VERSION_ACTUAL", "CODIGO_VERSION_ACTUAL");
                txtVersionActual.Text = VersionCodigoUltimaVersion.Item1;
                txtVersionActualCodigo.Text = VersionCodigoUltimaVersion.Item2.ToString();
                txtVersionActual.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.AliceBlue);
                txtVersionActual.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);

                //1. Registrar nueva versión en BD
                int idVerNuevo = await ctrlAltaVersion.CrearNuevaVersion(nuevoCodigoVersion, false);

                // CrearNuevaVersion returns the new record's Id; only a positive Id loads it and
                // enables the upload button.
                if (idVerNuevo > 0)
                {
                    await Task.Run(() =>
                    {
                        ultimaVersion = BDHelperSAC.AppVersion.Buscar(idVerNuevo);
                    });

                    btnProcesarSubirVersion.IsEnabled = true;
                    lblBtnSubirVersion.Text = $"Iniciar Proceso de Subida de Versión {ultimaVersion.Nombre} ({ultimaVersion.Codigo})";
                }

                MostrarCargandoCreandoNuevaVersion(false);
            }
        }

        private async Task<bool> IniciarProcesoCompilacion(AppVersion verNuevo)
        {
            // Changing the tab raises tbPasos_SelectionChanged immediately, before the flag below
            // is set, which is how the load mentioned in the comment further down is started.
            tbPasos.SelectedIndex = 1; //Tab Compilación

            ctrlComandosCompilacion.Inicializado = false;
            IgnorarInicializarOnTAbCambiado = true;

            await ctrlComandosCompilacion.Inicializar(appActual);
            ctrlConfigCompilacion.Inicializar(appActual);

            // The call above returns at once while a load started by the tab change is still
            // running, so that load is waited for here; if the app has no commands the compilation
            // is not started.
            while (ctrlComandosCompilacion.Cargando)
            {
                await Task.Delay(TimeSpan.FromMilliseconds(500));
            }
            // Counted after the wait, so an app with no configured commands stops here with a
            // warning instead of reporting a successful empty build.
            if (ctrlComandosCompilacion.ObtenerComandos().Count <= 0)
            {
                MessageBox.Show("No hay comandos de compilación configurados", "Compilación", MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }

            if ((await IniciarCompilacion(appActual))) //Inicia la Compilación
            {
                return true;
            }
            else
            {
                MessageBox.Show("Error al compilar", "Compilación", MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            return false;
        }

        private void MostrarCargandoCreandoNuevaVersion(bool mostrar)
        {
            if (mostrar)
            {
                UtileriasSAC.CambiarIcono(imgCrearNV, "cargando.png");
                UtileriasSAC.IniciarAnimacionGirar(this, imgCrearNV);
                btnCrearNuevaVersion.IsEnabled = false;
            }
            else
            {
                UtileriasSAC.CambiarIcono(imgCrearNV, "subir.png");
                UtileriasSAC.DetenerAnimacionGirar(this, imgCrearNV);
                imgCrearNV.Visibility = Visibility.Visible;
                btnCrearNuevaVersion.IsEnabled = true;
            }
        }

        private async void btnProcesarSubirVersion_Click(object sender, RoutedEventArgs e)
        {
            // Read before any await, so later changes to the checkbox do not affect this run.
            bool sobreescribirTodosArchivos = this.chkSubirTodosArchivos.IsChecked.GetValueOrDefault();
            
            // Steps 2 and 3 run only after a version has been created, and each runs only if the
            // previous one returned true.
            if (ultimaVersion != null && ultimaVersion.Id > 0)
            {
                MostrarCargandoProcesarSubir(true);
                //2. Iniciar Compilación
                if ((await IniciarProcesoCompilacion(ultimaVersion)))
                {
                    //3. Subir archivos y marcar versión como Disponible
                    if ((await IniciarProcesoSubida(ultimaVersion, sobreescribirTodosArchivos)))
                    {
                        bool estatusActualizado = false;
                        await Task.Run(() =>
                        {
                            // Marks the version Disponible only after both compilation and upload
                            // report success.
                            estatusActualizado = BDHelperSAC.AppVersion.ActualizarEstatus(ultimaVersion.Id, EstatusVersion.Disponible);
                        });

                        if (estatusActualizado)
                        {
                            MessageBox.Show($"Versión '{ultimaVersion.Nombre}' ({ultimaVersion.Codigo}) Subida Correctamente", "Procesar Subir Versión", MessageBoxButton.OK, MessageBoxImage.Information);

                            txtVersionActual.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Green);
                            txtVersionActual.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
                        }
                        else
                        {
                            MessageBox.Show($"Versión '{ultimaVersion.Nombre}' ({ultimaVersion.Codigo}) Subida Pero no pudo marcarse como Disponible", "Procesar Subir Versión", MessageBoxButton.OK, MessageBoxImage.Warning);
                        }
                    }
                }
            }
            
            // Runs on every path, so the button is enabled again whatever the outcome.
            MostrarCargandoProcesarSubir(false);
        }

        private void MostrarCargandoProcesarSubir(bool mostrar)
        {
            if (mostrar)
            {
                UtileriasSAC.IniciarAnimacionGirar(this, imgProcesarSubida);
                btnProcesarSubirVersion.IsEnabled = false;
            }
            else
            {
                UtileriasSAC.DetenerAnimacionGirar(this, imgProcesarSubida);
                imgProcesarSubida.Visibility = Visibility.Visible;
                btnProcesarSubirVersion.IsEnabled = true;
            }
        }

        private async Task<bool> IniciarProcesoSubida(AppVersion ultimaVersion, bool sobreescribirTodosArchivos = false)
        {
            tbPasos.SelectedIndex = 2; //Tab Subir Archivos

            // Set after the tab change above, so tbPasos_SelectionChanged clears it once its own
            // initialization ends.
            IgnorarInicializarOnTAbCambiado = true;

            //Inicializar nueva versión
            await ctrlSubirArchivos.Inicializar(appActual, ultimaVersion, sobreescribirTodosArchivos);

            //Subir archivos 
            return (await ctrlSubirArchivos.ProcesarSubirArchivos(true));
        }

        private async void btnVerificarIntegridadArchivos_Click(object sender, RoutedEventArgs e)
        {
            // Opened without blocking, for whichever app is current at the time of the click.
            frmVerificadorIntegridadArchivos fm = new frmVerificadorIntegridadArchivos(appActual);
            fm.Show();
        }
    }
}
