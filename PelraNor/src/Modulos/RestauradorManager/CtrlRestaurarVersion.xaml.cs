/*
 * Repairs or updates an installed application by comparing the server's list of file versions with
 * the files in an install folder and downloading the differing files from an S3 bucket.
 * Inicializar loads the latest version record, and Continuar runs IniciarVerificacionArchivos,
 * which fills ultimosArchivosBD and bytesVersion. ProcesarIniciarDescarga, started by the Iniciar
 * button or automatically, then closes the running app, backs up the install in update mode, and
 * downloads up to ten files at once. In update mode the files are staged under Temporal\<version
 * name>, rechecked by IniciarProcesoIntegridadArchivos, and copied over the install by
 * IniciarProcesoCopiarArchivosTempVersionActual. In automatic update mode the buttons are hidden,
 * the download starts right after verification, and a three-second poll waits for the app process
 * to exit before installing and launching the executable.
 */
using AmazonApiHelper;
using PelraNor.Clases;
using PelraNor.Clases.POCOS;
using PelraNor.Clases.Sistema;
using PelraNor.Enums;
using PelraNor.Modulos.RestauradorManager;
using RalnoNex.Clases.Servidor;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace PelraNor.Modulos.RestauradorManager
{
    public partial class ctrlRestaurarVersion : UserControl
    {
        /// <summary>
        /// Set by Inicializar and read by almost every other method, so Inicializar has to run
        /// before Continuar, the download or the install steps.
        /// </summary>
        private AppInfo? appActual;
        /// <summary>
        /// Latest version record, loaded by Inicializar on a worker thread. Its Nombre names the
        /// staging folder Temporal\&lt;Nombre&gt;, and IniciarVerificacionArchivos does nothing
        /// while it is null.
        /// </summary>
        private AppVersion? versionActual;
        /// <summary>
        /// One-second timer created for each download run, which pushes porcentajeGlobal to the
        /// progress bar. It is static, so every instance of the control shares the same slot.
        /// </summary>
        private static System.Threading.Timer? timer;
        private static object lockObject = new object();
        /// <summary>
        /// Files still to download. IniciarVerificacionArchivos fills it with Archivo.Carpeta
        /// rewritten to an absolute path under the install folder. IniciarProcesoIntegridadArchivos
        /// replaces it with a freshly loaded list.
        /// </summary>
        private List<AppArchivoVersion>? ultimosArchivosBD;
        /// <summary>
        /// Total size in bytes of the pending files. Verification sets it to the sum of
        /// TamanoEnBytes. The download resets it to zero and rebuilds it from the size that each
        /// file reports. The progress timer does nothing while it is zero.
        /// </summary>
        private long bytesVersion;

        /// <summary>
        /// Indica si esta ventana de actualización es una descarga de actualización o una descarga de reparación de archivos.
        /// </summary>
        public bool EsActualizacion { get; set; }
        /// <summary>
        /// Called by the Finalizar button in repair mode, but only when VentanaContenedor is null.
        /// </summary>
        public Action? OnFinalizadoCorrecto;
        /// <summary>
        /// Becomes true only after a download run, and in update mode its integrity and copy steps,
        /// finish without error.
        /// </summary>
        public bool FinalizadoCorrecto;
        /// <summary>
        /// Ruta de carpeta de instalación del app con la ruta y extensión EXE (Ej. C:\Archivos\SEFELPOS 5.6\SEFELPOS.EXE)
        /// </summary>
        public string RutaNombreCarpetaExeActual
        {
            // Rebuilt on every read from whatever folder the text box holds at that moment.
            get
            {
                return ObtenerRutaNombreCarpetaExe(txtRutaApp.Text);
            }
        }
        /// <summary>
        /// Contador de bytes de la versión que se han descargado o estan en cola de descarga
        /// </summary>
        static long bytesEnCarpeta = 0;
        /// <summary>
        /// Valor del progress bar del proceso global (Archivos descargados / Total de archivos)
        /// </summary>
        private decimal porcentajeGlobal = 0;
        /// <summary>
        /// Guids de los archivos ya descargados y no notificados en el ctrlEstatus
        /// </summary>
        List<Guid> guidsNotificar = new List<Guid>();
        /// <summary>
        /// Ventana que contiene este control, en caso de existir
        /// </summary>
        public Window? VentanaContenedor;
        /// <summary>
        /// Added to by every transfer callback and written to the debugger log output.
        /// </summary>
        long bytesDescargados = 0;
        /// <summary>
        /// Indica si ya se inicio el proceso de instalacion al detectar instaladores en carpeta de instalacion
        /// </summary>
        private bool instalando = false;
        /// <summary>
        /// Created by IniciarTimerVerificarConfirmarInstalarAAAuto once an automatic update
        /// download has finished. As a DispatcherTimer, its ticks run on the UI thread.
        /// </summary>
        private DispatcherTimer timerVCIAAA;

        /// <summary>
        /// The theme helper is called both before and after InitializeComponent. The finish and
        /// test buttons start hidden, and the steps tab control has its headers hidden, so code
        /// moves between steps by setting tbPasos.SelectedIndex.
        /// </summary>
        public ctrlRestaurarVersion()
        {
            PelraNor.Clases.Sistema.UtileriasSAC.AplicarTemaClaroUOscuroPorActualEnWindows(this);
            InitializeComponent();
            PelraNor.Clases.Sistema.UtileriasSAC.AplicarTemaClaroUOscuroPorActualEnWindows(this);
            PelraNor.Clases.Sistema.UtileriasSAC.OcultarTabHeaders(tbPasos);
            btnFinalizar.Visibility = Visibility.Hidden;
            btnTest.Visibility = Visibility.Hidden;

            // The test button, which simulates a failed update notification, is shown only while a
            // debugger is attached.
            if (System.Diagnostics.Debugger.IsAttached)
            {
                btnTest.Visibility = Visibility.Visible;
            }

            // The confirmation panel for automatic updates stays hidden until
            // MostrarBotonFinalizar shows it.
            brdConfirmarActualizacionAutomatica.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Inicializa la ventana dependiendo de la app que se esta restaurando, si estaEs una actualización o una restauración
        /// </summary>
        /// <param name="appP"></param>
        /// <param name="esActualizacionP"></param>
        public async Task Inicializar(AppInfo appP, bool esActualizacionP = false)
        {
            EsActualizacion = esActualizacionP;
            // The base grid stays disabled and dimmed until the MostrarCargando(false) call at the
            // end of this method.
            MostrarCargando(true);
            lblTitulo.Text = "Cargando...";

            ctrlEstatusArchivos.lblNombreProceso.Text = "";
            ctrlEstatusArchivos.lblEstatusProceso.Text = "";
            appActual = appP;

            // The database lookup runs off the UI thread. The await resumes on the UI thread,
            // which lets the labels below be set directly.
            await Task.Run(() =>
            {
                versionActual = BDHelperSAC.AppVersion.ObtenerUltimaVersion(appP);
            });

            // Repair mode fills in the install folder itself. Update mode leaves txtRutaApp as it
            // is, so the update path relies on the folder having been set already, for example
            // through EstablecerRutaInstalacion.
            if (!esActualizacionP)
            {
                ctrlEstatusArchivos.lblNombreProceso.Text = "Archivos desactualizados, dañados o faltantes";
                ctrlEstatusArchivos.lblEstatusProceso.Text = "Pulse iniciar para continuar";


                lblTitulo.Text = $"Reparación de Sistema '{appP.Nombre}'";
                lblTituloRutaApp.Text = $"Carpeta de Instalación de {appP.Nombre}";

                // Picks the folder from configuration, Program Files, or the parent of the running
                // program's folder. The steps are described on EstablecerCarpeta.
                EstablecerCarpeta();
            }
            else
            {
                ctrlEstatusArchivos.lblNombreProceso.Text = "Archivos nuevos de la versión";
                ctrlEstatusArchivos.lblEstatusProceso.Text = "Pulse iniciar para continuar";

                lblTitulo.Text = $"Actualización de Sistema '{appP.Nombre}' versión {versionActual.Nombre} ({versionActual.Codigo})";

                lblTituloRutaApp.Text = "";

                // Only the icon changes here. MostrarCargandoBoton(false) later restores the tool
                // icon, whichever mode is active.
                UtileriasSAC.CambiarIcono(imgAceptar, "actualizar.png");
            }


            // In automatic update mode the title is replaced with a download message and both this
            // control and the status control switch to their compact layout, whatever mode set the
            // labels above.
            if (PelraNorManager.ObtenerConfiguracion().ModoInicio == RalnoNex.Enums.ModoInicioSAC.ActualizacionAutomatica)
            {

                lblTitulo.Text = $"Se está descargando la versión {versionActual.Nombre} de Sistema '{appP.Nombre}'";

                ctrlEstatusArchivos.lblEstatusProceso.Text = "Verificando Archivos...";



                ProcesarVistaCompactaActualizacionAutomatica();
                ctrlEstatusArchivos.ProcesarVistaCompactaActualizacionAutomatica();

            }

            MostrarCargando(false);
        }

        /// <summary>
        /// Hides the button grid so the user cannot start or cancel steps, and moves the spinner to
        /// the bottom with a 10-pixel margin.
        /// </summary>
        private void ProcesarVistaCompactaActualizacionAutomatica()
        {
            grdBotones.Visibility = Visibility.Hidden;
            imgCargando.VerticalAlignment = VerticalAlignment.Bottom;
            imgCargando.Margin = new Thickness(0, 0, 0, 10);
        }

        /// <summary>
        /// Chooses the install folder in order of preference. A configured RutaInstalacion is used
        /// as is. Without one, the folder becomes ProgramFiles\&lt;Identificador&gt;. If the app's
        /// executable is not found there, the parent of the running program's folder is tried, and
        /// it is used only if the executable exists in it. Otherwise the Program Files path is kept
        /// even though the executable is missing.
        /// </summary>
        private void EstablecerCarpeta()
        {
            if (string.IsNullOrEmpty(PelraNorManager.RutaInstalacion))
            {
                txtRutaApp.Text = System.Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\" + appActual.Identificador;
                if (!System.IO.File.Exists(ObtenerRutaNombreCarpetaExe(txtRutaApp.Text)))
                {
                    // Example: with the running program in C:\Tools\Updater, the candidate folder
                    // is C:\Tools.
                    var carpetaPadreActual = Directory.GetParent(RalnoNex.Clases.Sistema.UtileriasCore.ObtenerRutaActual()).ToString();
                    if (System.IO.File.Exists(ObtenerRutaNombreCarpetaExe(carpetaPadreActual)))
                    {
                        txtRutaApp.Text = carpetaPadreActual;
                        return;
                    }

                }
            }
            else
            {
                txtRutaApp.Text = PelraNorManager.RutaInstalacion;
            }
        }




        /// <summary>
        /// As an async void handler, any exception thrown by the download process surfaces on the
        /// dispatcher.
        /// </summary>
        private async void btnIniciar_Click(object sender, RoutedEventArgs e)
        {
            await ProcesarIniciarDescarga();
        }

        /// <summary>
        /// Runs the steps in a fixed order: notify, close the running app (stop if that fails),
        /// back up in update mode, then download. When ultimosArchivosBD is null or empty, only the
        /// first steps run and no download result is shown.
        /// </summary>
        private async Task ProcesarIniciarDescarga()
        {
            bool huboError = false;
            string ultimoError = null;

            // This method runs on the UI thread, so the Invoke runs at once. It is needed for the
            // same pattern inside the parallel body, where calls come from pool threads.
            Dispatcher.Invoke(() =>
            {
                ctrlEstatusArchivos.Notificar(0, new NotificacionProgresoSAC()
                {
                    Mensaje = "Verificando cierre de proceso...",
                    Titulo = (EsActualizacion ? "Actualización" : "Restauración") + " de '" + appActual.Nombre + "'"
                });
            });

            //Cierra el proceso de la app en caso de estar iniciado
            if (!await CerrarProceso(appActual))
            {
                // Leaves before any backup or download, so the install folder is untouched.
                return;
            }

            //Ejecutar respaldo de versión funcional actual
            if (EsActualizacion)
            {
                Dispatcher.Invoke(() =>
                {
                    ctrlEstatusArchivos.Notificar(0, new NotificacionProgresoSAC()
                    {
                        Mensaje = "Iniciando Respaldo de Versión Actual Funcional..."
                    });
                });

                // The backup finishes before any file is downloaded. This method has no try/catch
                // around it, so an exception thrown during the backup stops the whole process
                // before the download.
                await IniciarProcesoRespaldarVersionActual();
            }

            // Verification leaves the list empty when nothing differs. In that case this method
            // ends here without touching the progress bar.
            if (ultimosArchivosBD != null && ultimosArchivosBD.Count > 0)
            {
                // Captured once, so the path rewriting and the messages use the folder from the
                // start of the run even if the text box changes meanwhile.
                string carpetaDestinoOriginal = txtRutaApp.Text;
                int conta = 0;
                int total = ultimosArchivosBD.Count;
                // After the first file, the folder check is skipped. IniciarVerificacionArchivos
                // already created each file's folder when it built the list.
                bool carpetaExisteVerificado = false;
                pbProgresoTotal.Visibility = Visibility.Visible;
                // Scaled 0 to 100 because the timer copies porcentajeGlobal, a percentage, into
                // it.
                pbProgresoTotal.Maximum = 100;
                pbProgresoTotal.Value = 0;
                ctrlEstatusArchivos.Inicializar(appActual, "Descarga de Archivos '" + appActual.Nombre + "'", "Descargando...", ObtenerProcesosDeArchivos(ultimosArchivosBD));
                MostrarCargandoBoton(true);

                // Runs on the thread pool every second. ActualizarProgressBar marshals the value
                // to the UI through Dispatcher.Invoke.
                timer = new System.Threading.Timer((arg) =>
                {
                    if (bytesVersion > 0)
                    {
                        ActualizarProgressBar(bytesVersion, carpetaDestinoOriginal);
                    }
                }, null, 0, 1000); // on the threadpool

                // Cancelled on the first failed download. ForEachAsync then stops scheduling new
                // items and throws, and the catch below records the failure.
                var cts = new CancellationTokenSource();

                // At most ten files are downloaded at the same time.
                var parallelOptions = new ParallelOptions
                {
                    MaxDegreeOfParallelism = 10,
                    CancellationToken = cts.Token
                };
                try
                {
                    timer.Change(0, 1000);
                    btnIniciar.IsEnabled = false;
                    // Reset so that bytesVersion counts only the sizes reported during this run.
                    // Until the first size callback, the timer leaves the bar untouched.
                    bytesVersion = 0;
                    AmazonApiHelper.ConfigS3 cfgS3 = new ConfigS3(appActual.BucketS3);

                    // Each file body runs on pool threads. The counters and flags it writes are
                    // plain fields, and only guidsNotificar is locked.
                    await Parallel.ForEachAsync(ultimosArchivosBD, parallelOptions, async (archivo, canTkn) =>
                    {
                        // Items already queued when another file failed end here without
                        // downloading.
                        if (huboError)
                        {
                            cts.Cancel();
                            return;
                        }

                        // -1 means no size has been reported yet, so the first size callback adds
                        // this file's total to bytesVersion exactly once.
                        long totalBytesArchivo = -1;
                        var carpetaDestino = archivo.Archivo.Carpeta;
                        if (!carpetaExisteVerificado)
                        {
                            if (!Directory.Exists(carpetaDestino))
                            {
                                Directory.CreateDirectory(carpetaDestino);
                            }

                            carpetaExisteVerificado = true;
                        }

                        //Descargar el archivo y en caso de error acumularlo	
                        string rutaArchivoDestino = carpetaDestino + @"\" + archivo.Archivo.Nombre;
                        // Update mode sends the file to the staging folder while keeping its
                        // subfolder. Example: install folder C:\App, Carpeta C:\App\Plugins and
                        // version 5.7 give the subfolder \Plugins, the path
                        // C:\App\Temporal\5.7\\Plugins\x.dll, and after the next line
                        // C:\App\Temporal\5.7\Plugins\x.dll.
                        if (EsActualizacion)
                        {
                            string carpetaSubdirectorios = carpetaDestino.Replace(carpetaDestinoOriginal, "");
                            rutaArchivoDestino = carpetaDestinoOriginal + @"\" + @"Temporal\" + versionActual.Nombre + @"\" + carpetaSubdirectorios + @"\" + archivo.Archivo.Nombre;
                        }
                        // Collapses the doubled backslashes that the concatenations above leave
                        // between segments.
                        rutaArchivoDestino = rutaArchivoDestino.Replace(@"\\", @"\");


                        decimal porcetajeAnterior = 0;
                        // The version Id as text and the file's Guid are passed to the helper to
                        // locate the object in the bucket.
                        string key = "" + archivo.Version.Id;
                        if (await S3Helper.DescargarArchivoAsync(cfgS3, key, archivo.Guid.ToString(), rutaArchivoDestino, (porcentaje) =>
                        {
                            // Each reported change adds its share of the total, divided by the
                            // file count and by 10. Example: with 20 files, a change of 50 adds 50
                            // / 20 / 10 = 0.25 to porcentajeGlobal.
                            decimal dif = porcentaje - porcetajeAnterior;

                            porcentajeGlobal += (dif / ultimosArchivosBD.Count) / 10;
                        }, (totalBytes, bytesTransferidos) =>
                        {
                            // The size callback delivers the file's total size on every call, and
                            // only the first call counts it.
                            if (totalBytesArchivo <= 0)
                            {
                                totalBytesArchivo = totalBytes;
                                bytesVersion += totalBytes;
                            }

                            bytesDescargados += bytesTransferidos;


                            // Writes to the attached debugger's output only. Nothing appears in
                            // the user interface.
                            Debugger.Log(0, "debug", $"-----------------archivo:{archivo.Guid}-----------------------{Environment.NewLine}");
                            Debugger.Log(0, "debug", "bytesDescargar (bytesVersion):" + Fm(bytesVersion) + "," + Environment.NewLine);
                            Debugger.Log(0, "debug", "bytesTransferidos:" + Fm(bytesTransferidos) + "," + Environment.NewLine);
                            Debugger.Log(0, "debug", "bytesDescargados:" + Fm(bytesDescargados) + "," + Environment.NewLine);
                            Debugger.Log(0, "debug", "----------------------------------------------------------");
                        }))
                        {


                            // Status updates touch UI elements, so they are marshaled from the
                            // pool thread.
                            Dispatcher.Invoke(() =>
                            {
                                ctrlEstatusArchivos.Notificar(0, new NotificacionProgresoSAC()
                                {
                                    Mensaje = "Archivo: '" + rutaArchivoDestino.Replace(carpetaDestinoOriginal, "") + "' descargado correctamente...",
                                });
                            });

                            //Colocar la fecha de modificación del archivo local al remoto para no descargar cuando se detecten diferencias
                            System.IO.File.SetLastWriteTime(rutaArchivoDestino, archivo.FechaModificacion);

                            // Locked because several file bodies can finish at the same time.
                            lock (guidsNotificar)
                            {
                                guidsNotificar.Add(archivo.Guid);
                            }
                        }
                        else
                        {
                            // The helper's last error, or "??" when it has none, is kept for the
                            // final message. The file is logged, and the cancellation stops
                            // further downloads.
                            ultimoError = $"No se pudo descargar el archivo '" + archivo.Archivo.Nombre + "':" + (S3Helper.UltimoError ?? "??");
                            UtileriasSAC.LogearAArchivo($"No se pudo decargar el archivo:'{archivo.Archivo.Nombre}',id:{archivo.Archivo.Id},Guid:{archivo.Guid}");
                            huboError = true;
                            cts.Cancel();
                        }

                        conta++;
                    });
                }
                catch (Exception ex)
                {
                    huboError = true;
                    // The ??= keeps a download message recorded before cancellation instead of the
                    // cancellation exception's text.
                    ultimoError ??= ex.Message;
                }
                finally
                {
                    // Re-enabled even after failures, so the user can retry.
                    btnIniciar.IsEnabled = true;
                }

                // The timer is stopped and disposed after each run, and the next run creates a new
                // one.
                timer.Change(Timeout.Infinite, Timeout.Infinite);
                timer.Dispose();
                ////Mostrar error o avisar de finalización
                if (!huboError)
                {
                    // Repair mode finishes here. No integrity check or copy is needed, because
                    // files were downloaded straight into the install folder.
                    if (!EsActualizacion)
                    {
                        ctrlEstatusArchivos.Notificar(Guid.Empty, new NotificacionProgresoSAC()
                        {
                            Mensaje = $"Se descargaron los {total} archivo(s) correctamente",
                            EsFinalizacion = true
                        });
                    }
                    else
                    {
                        ctrlEstatusArchivos.Notificar(Guid.Empty, new NotificacionProgresoSAC()
                        {
                            Mensaje = $"Se descargaron {total} archivo(s) de versión '{versionActual.Nombre}' correctamente",
                        });

                        // The || short-circuits, so the copy into the install folder runs only
                        // when the integrity check returned true. If either step fails, an error
                        // is shown and the method returns without enabling Finalizar.
                        if (!await IniciarProcesoIntegridadArchivos()
                            //Iniciar Copia de archivos de Versión A Carpeta Sistema
                            //Aplicar Configuración de archivos de la versión (Agregar directorios nuevos,etc)
                            || !await IniciarProcesoCopiarArchivosTempVersionActual())
                        {
                            ctrlEstatusArchivos.Notificar(Guid.Empty, new NotificacionProgresoSAC()
                            {
                                Mensaje = $"No se pudo completar la actualización a versión '{versionActual.Nombre}'",
                                HuboError = true
                            });
                            pbProgresoTotal.Visibility = Visibility.Hidden;
                            MostrarCargandoBoton(false);
                            return;
                        }

                        ctrlEstatusArchivos.Notificar(Guid.Empty, new NotificacionProgresoSAC()
                        {
                            Mensaje = $"Actualización a versión '{ versionActual.Nombre}' Finalizada Correctamente",
                            EsFinalizacion = true
                        });

                    }

                    // Reached only on the success paths. The Finalizar button then leads to
                    // closing the window (repair) or launching the app (update).
                    FinalizadoCorrecto = true;
                    MostrarBotonFinalizar();
                    ctrlEstatusArchivos.lblEstatusProceso.Text = "Favor de pulsar el botón de finalizar";
                }
                else
                {
                    // Shows the first recorded download error, or the exception message when no
                    // download failed first.
                    ctrlEstatusArchivos.Notificar(Guid.Empty, new NotificacionProgresoSAC()
                    {
                        Mensaje = ultimoError,
                        HuboError = true
                    });
                }

                pbProgresoTotal.Visibility = Visibility.Hidden;
                MostrarCargandoBoton(false);
            }
        }

        /// <summary>
        /// Reloads the complete file list for the app, with no date filter, and compares each file
        /// with the copy in the install folder by existence, byte size and, when the server has
        /// one, MD5 hash. Differing files are downloaded one at a time, and the first failure stops
        /// the loop. In update mode this runs before the staged files are copied, so files that
        /// differ from the install folder are fetched again into Temporal\&lt;version&gt;, where
        /// the next copy picks them up. It returns false on a download failure or an exception, and
        /// the exception is logged without a status message.
        /// </summary>
        private async Task<bool> IniciarProcesoIntegridadArchivos()
        {
            try
            {
                bool huboError = false;
                string ultimoError = null;
                ctrlEstatusArchivos.Notificar(Guid.Empty, new NotificacionProgresoSAC()
                {
                    Mensaje = "Comprobando integridad de archivos...",
                });

                // Both names hold the same folder. The second one is stripped from each absolute
                // Carpeta to recover the subfolder below.
                var carpetaDestino = txtRutaApp.Text;
                var carpetaDestinoOriginal = txtRutaApp.Text;

                //Obtener archivos últimos actualizados de la base de datos
                await Task.Run(() =>
                {
                    // Passing default sends a null date, unlike verification, which can pass the
                    // date the user picked.
                    ultimosArchivosBD = BDHelperSAC.AppArchivoVersion.ObtenerUltimosActualizados(appActual.Id, default);

                });
                if (ultimosArchivosBD != null && ultimosArchivosBD.Count > 0)
                {
                    List<Tuple<AppArchivoVersion, string>> archivosARemplazar = new List<Tuple<AppArchivoVersion, string>>();

                    //Verificar los archivos descargados para ver sus diferencias
                    foreach (var ar in ultimosArchivosBD)
                    {
                        string razonDiferencia = "??";
                        // Rewrites the freshly loaded record to an absolute folder, the same way
                        // IniciarVerificacionArchivos does with its list.
                        ar.Archivo.Carpeta = carpetaDestino + ar.Archivo.Carpeta;
                        ar.Archivo.Carpeta = ar.Archivo.Carpeta.Replace(@"\\", @"\");
                        string rutaCompleta = ar.Archivo.Carpeta + @"\" + ar.Archivo.Nombre;

                        //En caso de no existir la carpeta de los archivos, crearla
                        if (!Directory.Exists(ar.Archivo.Carpeta))
                        {
                            Directory.CreateDirectory(ar.Archivo.Carpeta);
                        }


                        bool difirioLocalvsRemoto = false;
                        //Verifica si existe el archivo local para agregarlo a los archivos a remplazar
                        if (!File.Exists(rutaCompleta))
                        {
                            difirioLocalvsRemoto = true;
                            razonDiferencia = "No se encontró";
                        }
                        else
                        {
                            //En caso de existir verificar parámetros (MD5 y tamaño en bytes)
                            FileInfo fileInfo = new System.IO.FileInfo(rutaCompleta);
                            long tamArchivo = fileInfo.Length;
                            if (ar.TamanoEnBytes != tamArchivo)
                            {
                                difirioLocalvsRemoto = true;
                                razonDiferencia = $"El tamaño local ({tamArchivo}) difiere al del servidor ({ar.TamanoEnBytes})";
                            }

                            if (!string.IsNullOrEmpty(ar.HashMD5))
                            {
                                var hash = PelraNorManager.CalcularHashMD5(rutaCompleta);
                                if ((ar.HashMD5 ?? "").ToLower() != (hash ?? "").ToLower())
                                {
                                    difirioLocalvsRemoto = true;
                                    razonDiferencia = $"El HashMD5 local ({hash}) difiere al del servidor ({ar.HashMD5})";
                                }
                            }
                        }

                        //Agregar en caso de existir diferencias entre local vs remoto a la lista de archivos remplazar
                        if (difirioLocalvsRemoto)
                        {
                            // Each file is queued with its reason, which is shown in the status
                            // message before its download.
                            archivosARemplazar.Add(new Tuple<AppArchivoVersion, string>(ar, razonDiferencia));
                        }
                    }

                    //Aplicar remplazo de archivos en caso de existir alguno
                    if (archivosARemplazar.Count > 0)
                    {

                        ctrlEstatusArchivos.Notificar(Guid.Empty, new NotificacionProgresoSAC()
                        {
                            Mensaje = "===================== ARCHIVOS COMPROBACIÓN INTEGRIDAD ===================",
                        });

                        // The bar switches here from a percentage to a count: Maximum is the
                        // number of files to replace, and each successful download adds one.
                        pbProgresoTotal.Value = 0;
                        pbProgresoTotal.Maximum = archivosARemplazar.Count;
                        AmazonApiHelper.ConfigS3 cfgS3 = new ConfigS3(appActual.BucketS3);

                        //Actualizar archivos de la lista
                        decimal porcetajeAnterior = 0;
                        foreach (var tupArchToReplace in archivosARemplazar)
                        {
                            var archRem = tupArchToReplace.Item1;
                            string razonDif = tupArchToReplace.Item2;
                            // Example: with install folder C:\App and Carpeta C:\App\Reportes, the
                            // subfolder is \Reportes.
                            var subCarpeta = archRem.Archivo.Carpeta.Replace(carpetaDestinoOriginal, "");

                            // The interpolation puts a backslash before a subfolder that already
                            // starts with one, which the Replace calls below collapse.
                            string rutaArchivoDestino = $@"{carpetaDestino}\{subCarpeta}\{archRem.Archivo.Nombre}";
                            if (EsActualizacion)
                            {
                                rutaArchivoDestino = carpetaDestinoOriginal + @"\" + @"Temporal\" + versionActual.Nombre + @"\" + subCarpeta + @"\" + archRem.Archivo.Nombre;
                            }
                            // Two passes are applied. A run of three backslashes becomes two after
                            // the first pass and one after the second.
                            rutaArchivoDestino = rutaArchivoDestino.Replace(@"\\", @"\").Replace(@"\\", @"\");

                            ctrlEstatusArchivos.Notificar(Guid.Empty, new NotificacionProgresoSAC()
                            {
                                Mensaje = $"Se procede a descargar el archivo {rutaArchivoDestino} ya que '{razonDif}'...",
                            });


                            string key = "" + archRem.Version.Id;
                            // Same progress formula as the parallel download. The size callback is
                            // empty, so bytesVersion is left as it is.
                            if (await S3Helper.DescargarArchivoAsync(cfgS3, key, archRem.Guid.ToString(), rutaArchivoDestino, (porcentaje) =>
                            {
                                decimal dif = porcentaje - porcetajeAnterior;

                                porcentajeGlobal += (dif / ultimosArchivosBD.Count) / 10;
                            }, (totalBytes, bytesTransferidos) =>
                            {
                            }))
                            {
                                Dispatcher.Invoke(() =>
                                {
                                    ctrlEstatusArchivos.Notificar(0, new NotificacionProgresoSAC()
                                    {
                                        Mensaje = $"Archivo: '" + rutaArchivoDestino.Replace(carpetaDestino, "") + "' descargado correctamente...",
                                    });
                                });

                                //Colocar la fecha de modificación del archivo local al remoto para no descargar cuando se detecten diferencias
                                System.IO.File.SetLastWriteTime(rutaArchivoDestino, archRem.FechaModificacion);

                                // Runs after the await, back on the UI thread, so the bar can be
                                // changed directly.
                                pbProgresoTotal.Value++;
                            }
                            else
                            {
                                // The loop stops at the first failed file, and the files after it
                                // keep their old content.
                                ultimoError = $"No se pudo descargar el archivo '" + archRem.Archivo.Nombre + "':" + (S3Helper.UltimoError ?? "??");
                                UtileriasSAC.LogearAArchivo($"No se pudo decargar el archivo:'{archRem.Archivo.Nombre}',id:{archRem.Archivo.Id},Guid:{archRem.Guid}");
                                huboError = true;
                                break;
                            }
                        }
                    }
                }

                if (!huboError)
                {
                    ctrlEstatusArchivos.Notificar(Guid.Empty, new NotificacionProgresoSAC()
                    {
                        Mensaje = "Comprobación de integridad de archivos finalizado",
                    });
                    return true;
                }
                else
                {
                    //Aqui el error
                    ctrlEstatusArchivos.Notificar(0, new NotificacionProgresoSAC()
                    {
                        Mensaje = ultimoError ?? "Error no controlado.",
                        HuboError = true
                    });
                    return false;
                }

            }
            catch (Exception er)
            {
                // Any exception, including from file or folder access, ends the check with false
                // after being logged.
                UtileriasSAC.LogearAArchivo(er, "error IniciarProcesoIntegridadArchivos");

                return false;
            }
        }
        /// <summary>
        /// Copies everything under Temporal\&lt;version name&gt; into the install folder on a
        /// worker thread. It is used after the update download and twice by ConfirmarInstalarAA. It
        /// returns false, after logging, if the copy throws.
        /// </summary>
        private async Task<bool> IniciarProcesoCopiarArchivosTempVersionActual()
        {
            try
            {
                ctrlEstatusArchivos.Notificar(Guid.Empty, new NotificacionProgresoSAC()
                {
                    Mensaje = $"Iniciando Instalación de Archivos de Versión '" + versionActual.Nombre + "' ...",
                });


                var rutaApp = txtRutaApp.Text;
                // This matches the staging path built in the download loops.
                string rutaArchivosVersion = rutaApp + @"\Temporal\" + versionActual.Nombre;
                ctrlEstatusArchivos.Notificar(Guid.Empty, new NotificacionProgresoSAC()
                {
                    Mensaje = $"Iniciando copia de archivos de:'{rutaArchivosVersion}' a '{rutaApp}' ...",
                });

                await Task.Run(() =>
                {
                    RalnoNex.Clases.Sistema.Utilerias.CopiarCarpeta(rutaArchivosVersion, rutaApp, true, true);
                });

                ctrlEstatusArchivos.Notificar(Guid.Empty, new NotificacionProgresoSAC()
                {
                    Mensaje = $"Instalación de Versión '" + versionActual.Nombre + "' Finalizada Correctamente ...",
                });

                return true;
            }
            catch (Exception er)
            {
                UtileriasSAC.LogearAArchivo(er, "error IniciarProcesoCopiarArchivosTempVersionActual");

                return false;
            }
        }
        /// <summary>
        /// Copies the current install into Temporal\RespaldoVersion before an update. It first
        /// makes sure the backup folder, the app's Plugins folder and the backup's Plugins folder
        /// exist, so the Plugins copy has both a source and a target. The top folder and the named
        /// subfolders are then copied in separate calls with different flag values.
        /// </summary>
        private async Task IniciarProcesoRespaldarVersionActual()
        {
            var rutaApp = txtRutaApp.Text;
            var rutaPlugins = rutaApp + @"\Plugins";

            string rutaDestinoResp = rutaApp + @"\Temporal\RespaldoVersion";
            ctrlEstatusArchivos.Notificar(Guid.Empty, new NotificacionProgresoSAC()
            {
                Mensaje = "Iniciando Respaldo de Versión Actual...",
            });
            if (!System.IO.Directory.Exists(rutaDestinoResp))
            {
                Directory.CreateDirectory(rutaDestinoResp);
            }
            if (!System.IO.Directory.Exists(rutaPlugins))
            {
                Directory.CreateDirectory(rutaPlugins);
            }

            if (!System.IO.Directory.Exists(rutaDestinoResp + @"\Plugins"))
            {
                Directory.CreateDirectory(rutaDestinoResp + @"\Plugins");
            }

            // Runs off the UI thread. The await brings the completion message back to the UI
            // thread.
            await Task.Run(() =>
            {
                RalnoNex.Clases.Sistema.Utilerias.CopiarCarpeta(rutaApp, rutaDestinoResp, false, false);
                RalnoNex.Clases.Sistema.Utilerias.CopiarCarpeta((rutaApp + @"\Reportes").Replace("\\\\", "\\"), (rutaDestinoResp + @"\Reportes").Replace(@"\\", @"\"), true, false);
                RalnoNex.Clases.Sistema.Utilerias.CopiarCarpeta((rutaApp + @"\Resources").Replace("\\\\", "\\"), (rutaDestinoResp + @"\Resources").Replace(@"\\", @"\"), true, false);
                RalnoNex.Clases.Sistema.Utilerias.CopiarCarpeta((rutaApp + @"\Runtimes").Replace("\\\\", "\\"), (rutaDestinoResp + @"\Runtimes").Replace(@"\\", @"\"), true, false);
                RalnoNex.Clases.Sistema.Utilerias.CopiarCarpeta((rutaApp + @"\SAT").Replace("\\\\", "\\"), (rutaDestinoResp + @"\SAT").Replace(@"\\", @"\"), true, false);
                RalnoNex.Clases.Sistema.Utilerias.CopiarCarpeta(rutaPlugins, rutaDestinoResp + @"\Plugins", true, false);
            });

            ctrlEstatusArchivos.Notificar(Guid.Empty, new NotificacionProgresoSAC()
            {
                Mensaje = "Respaldo de Versión Actual Finalizado Correctamente en '" + rutaDestinoResp + "'",
            });
        }


        /// <summary>
        /// Formats with group separators and one to three decimals. Example: 1234567 gives
        /// "1,234,567.0" under a culture that uses commas for grouping.
        /// </summary>
        string Fm(long variable)
        {
            return variable.ToString("#,##0.0##");
        }

        /// <summary>
        /// Returns true when the app is not running or its process could be ended. Otherwise it
        /// warns the user and returns false.
        /// </summary>
        private async Task<bool> CerrarProceso(AppInfo appActual)
        {
            if (UtileriasSAC.ExisteProcesoAppCorriendo(appActual))
            {
                //Busca proceso y lo cierra
                if (!UtileriasSAC.FinalizarProcesoAppCorriendo(appActual))
                {
                    MessageBox.Show($"No se pudo finalizar el proceso del sistema '{appActual.Nombre}' favor de intentarlo nuevamente mas tarde", "Finalización de Proceso", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Shuts down the whole application, not just this control or its window.
        /// </summary>
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// While it shows, the spinner rotates and the base grid is disabled at half opacity.
        /// Hiding restores full opacity.
        /// </summary>
        private void MostrarCargando(bool mostrar)
        {
            if (mostrar)
            {
                UtileriasSAC.IniciarAnimacionGirar(this, imgCargando);

                grdBase.IsEnabled = false;
                grdBase.Opacity = 0.5;
            }
            else
            {
                UtileriasSAC.DetenerAnimacionGirar(this, imgCargando);

                grdBase.IsEnabled = true;
                grdBase.Opacity = 1;
            }
        }
        /// <summary>
        /// Swaps the Iniciar image to a spinning loading icon and back to the tool icon. It also
        /// disables or enables the base grid, leaving its opacity as it is.
        /// </summary>
        private void MostrarCargandoBoton(bool mostrar)
        {
            if (mostrar)
            {
                UtileriasSAC.CambiarIcono(imgAceptar, "cargando.png");
                UtileriasSAC.IniciarAnimacionGirar(this, imgAceptar);

                grdBase.IsEnabled = false;
            }
            else
            {
                UtileriasSAC.CambiarIcono(imgAceptar, "herramienta.png");
                UtileriasSAC.DetenerAnimacionGirar(this, imgAceptar);

                grdBase.IsEnabled = true;
            }
        }

        /// <summary>
        /// Called from the timer's pool thread. Invoke blocks that thread until the UI has set the
        /// bar to porcentajeGlobal, which is a percentage and not a byte count.
        /// </summary>
        public void ActualizarProgressBar(long bytesDescargar, string carpetaDestino)
        {
            if (bytesDescargar > 0 && bytesVersion > 0)
            {
                Dispatcher.Invoke(() =>
                {
                    pbProgresoTotal.Value = (double)porcentajeGlobal;
                });

            }
        }
        /// <summary>
        /// Builds one status row per file. The row's Guid matches the record's Guid, which links it
        /// to later notifications.
        /// </summary>
        private List<ProcesoMostrar> ObtenerProcesosDeArchivos(List<AppArchivoVersion> archivos)
        {
            List<ProcesoMostrar> procesos = new List<ProcesoMostrar>();

            foreach (var arch in archivos)
            {
                procesos.Add(new ProcesoMostrar(arch.Archivo.Nombre.Replace(@"\\", @"\"), arch.Archivo.Nombre, true)
                {
                    Guid = arch.Guid,
                    EstatusProc = EstatusProceso.Ninguno,
                });
            }

            return procesos;
        }

        private void btnContinuar_Click(object sender, RoutedEventArgs e)
        {
            Continuar();
        }

        /// <summary>
        /// Public and async void, so callers cannot await it. In automatic update mode it verifies
        /// and then downloads without user input.
        /// </summary>
        public async void Continuar()
        {
            //Verificar si el archivo exe existe en la ruta especificada:
            string archEjecutable = ObtenerRutaNombreCarpetaExe(txtRutaApp.Text);

            if (PelraNorManager.ObtenerConfiguracion().ModoInicio == RalnoNex.Enums.ModoInicioSAC.ActualizacionAutomatica)
            {
                // Automatic mode ignores the text box and uses the configured install folder with
                // a fixed executable name, and writes that folder back into the text box for later
                // steps.
                archEjecutable = PelraNorManager.ObtenerConfiguracion().RutaInstalacion + @"\SEFELPOS.exe";
                txtRutaApp.Text = PelraNorManager.ObtenerConfiguracion().RutaInstalacion;
            }

            // A missing executable does not block the process. The user can confirm the folder and
            // go on, for example to repair a broken install.
            if (!File.Exists(archEjecutable))
            {
                if (MessageBox.Show("No se encontró el archivo principal '" + System.IO.Path.GetFileName(archEjecutable) +
                   "' del sistema, ¿Desea confirmar que la ruta es correcta y continuar con la verificación? ", "Reparación de Sistema", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                {
                    return;
                }
            }

            // The date-based option is only valid with a chosen date.
            if (chkSobreescribir.IsChecked == true && rdbAPartirDeFecha.IsChecked == true)
            {
                if (dtpFechaAPartir.SelectedDate == null)
                {
                    MessageBox.Show("Debe seleccionar la fecha a partir del cual se descargarán los archivos", "Reparación de Sistema", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
            }

            ////Ir a la pantalla de descarga de archivos
            tbPasos.SelectedIndex = 1;
            // Moves to the download step before verification, so its progress shows in the status
            // control.
            await IniciarVerificacionArchivos();

            if (PelraNorManager.ObtenerConfiguracion().ModoInicio == RalnoNex.Enums.ModoInicioSAC.ActualizacionAutomatica)
            {
                //iniciar descarga automática:
                await ProcesarIniciarDescarga();
            }
        }

        /// <summary>
        /// Realiza la comprobación de archivos dañados, faltantes o por actualización
        /// </summary>
        /// <returns></returns>
        public async Task IniciarVerificacionArchivos()
        {
            // Without a version record, nothing is verified and the screen stays as it was.
            if (versionActual != null)
            {
                versionActual.App = appActual;

                MostrarCargando(true);

                var carpetaDestino = txtRutaApp.Text;
                // Overwrite mode downloads everything the server list returns. fechaAPartir stays
                // null unless the date option is also chosen.
                bool sobreescribirTodo = false;
                DateTime? fechaAPartir = default;
                if (chkSobreescribir.IsChecked == true)
                {
                    sobreescribirTodo = true;
                    if (rdbAPartirDeFecha.IsChecked == true)
                    {
                        fechaAPartir = dtpFechaAPartir.SelectedDate;
                    }

                }

                // With an empty folder, no list is built and Iniciar is not enabled.
                if (!string.IsNullOrEmpty(carpetaDestino))
                {
                    //Obtener archivos de la última versión del sistema: 
                    ultimosArchivosBD = new List<AppArchivoVersion>();
                    await Task.Run(() =>
                    {
                        // Loads the list and prepares the folders off the UI thread. Each Carpeta
                        // becomes an absolute path and any missing folder is created, so the
                        // download loop can write files straight away.
                        ultimosArchivosBD = BDHelperSAC.AppArchivoVersion.ObtenerUltimosActualizados(appActual.Id, fechaAPartir);
                        if (ultimosArchivosBD != null && ultimosArchivosBD.Count > 0)
                        {
                            foreach (var item in ultimosArchivosBD)
                            {
                                item.Archivo.Carpeta = carpetaDestino + item.Archivo.Carpeta;
                                item.Archivo.Carpeta = item.Archivo.Carpeta.Replace(@"\\", @"\");

                                //En caso de no existir la carpeta de los archivos, crearla
                                if (!Directory.Exists(item.Archivo.Carpeta))
                                {
                                    Directory.CreateDirectory(item.Archivo.Carpeta);
                                }
                            }
                        }
                    });
                    // A null list is treated as a database failure and reported with
                    // BDHelperSAC.UltimoError.
                    if (ultimosArchivosBD == null)
                    {
                        ctrlEstatusArchivos.Notificar(Guid.Empty, new NotificacionProgresoSAC()
                        {
                            Mensaje = BDHelperSAC.UltimoError,
                            HuboError = true
                        });
                        MostrarCargando(false);
                        return;
                    }

                    // Incremental mode keeps a server file only when no local record has the same
                    // name and folder, or when the newest such record (highest Id) differs in
                    // modification date or size. Downloads set each file's write time to the
                    // server date, so a file downloaded earlier matches here and is skipped. If
                    // there are no local records, every server file is kept.
                    if (!sobreescribirTodo)
                    {
                        var archivosLocalesARevisar = PelraNorManager.ObtenerArchivosDesdeCarpeta(carpetaDestino);
                        if (archivosLocalesARevisar != null && archivosLocalesARevisar.Count > 0)
                        {
                            List<AppArchivoVersion> nuevaListaUltimosArchivosBD = new List<AppArchivoVersion>();

                            foreach (var archLoc in ultimosArchivosBD)
                            {
                                var archLocLastVer = archivosLocalesARevisar.Where(item => item.Archivo.Nombre == archLoc.Archivo.Nombre && item.Archivo.Carpeta == archLoc.Archivo.Carpeta).OrderByDescending(itemo => itemo.Id).FirstOrDefault();
                                if (archLocLastVer == null || PelraNorManager.HayCambioFechaModOTamanioEntreArchivos(archLocLastVer, archLoc))
                                {
                                    nuevaListaUltimosArchivosBD.Add(archLoc);
                                }
                            }

                            ultimosArchivosBD = nuevaListaUltimosArchivosBD;
                        }
                    }

                    // The file count decides whether Iniciar is enabled.
                    int numArchivosDescargar = ultimosArchivosBD.Count;
                    // Example: files totalling 5,242,880 bytes give 5.00 MB in the status text.
                    bytesVersion = ultimosArchivosBD.Sum(item => item.TamanoEnBytes);
                    double tamanioMB = bytesVersion / (1024.0 * 1024.0);

                    string titulo = string.Empty;
                    string subtitulo = string.Empty;
                    // The subtitles are shown only when nothing needs downloading.
                    if (!EsActualizacion)
                    {
                        titulo = $"Verificación de Archivos '{appActual.Nombre}'";
                        subtitulo = "El proceso de verificación no se encontró archivos dañados o desactualizados...";
                    }
                    else
                    {
                        titulo = $"Actualización '{appActual.Nombre}' (v{versionActual.Nombre})";
                        subtitulo = "El proceso de actualización no se encontró archivos nuevos o desactualizados...";
                    }

                    //Notificar que se inicio el proceso y el número de archivos a descargar:
                    ctrlEstatusArchivos.Inicializar(appActual, titulo, $"Archivos por descargar {ultimosArchivosBD.Count} ({tamanioMB.ToString("0.00")} MBs)",
                        ObtenerProcesosDeArchivos(ultimosArchivosBD));



                    // Loading ends before the result is applied, so the buttons are usable again.
                    MostrarCargando(false);

                    // With files pending, the user starts the download with Iniciar. With none,
                    // Finalizar appears at once, and in automatic mode the install confirmation
                    // appears too.
                    if (numArchivosDescargar > 0)
                    {
                        btnIniciar.IsEnabled = true;
                    }
                    else
                    {
                        ctrlEstatusArchivos.txtSalida.Text = subtitulo;
                        ctrlEstatusArchivos.Inicializar(appActual, titulo, "No se encontraron archivos por descargar", ObtenerProcesosDeArchivos(ultimosArchivosBD));
                        MostrarBotonFinalizar();
                    }
                }
            }
        }

        /// <summary>
        /// Muestra el botón de finalizado
        /// </summary>
        private async void MostrarBotonFinalizar()
        {
            // Iniciar is hidden for good, so Finalizar, or the automatic install path, is the only
            // way forward.
            btnIniciar.Visibility = Visibility.Hidden;
            btnFinalizar.Visibility = Visibility.Visible;

            // In automatic mode the download grid is replaced by the confirmation panel. The 500
            // ms delay runs before the message is set and the three-second poll starts. Callers do
            // not wait for any of this, because the method is async void.
            if (PelraNorManager.ObtenerConfiguracion().ModoInicio == RalnoNex.Enums.ModoInicioSAC.ActualizacionAutomatica)
            {
                brdConfirmarActualizacionAutomatica.Visibility = Visibility.Visible;
                grdDescargaArchivos.Visibility = Visibility.Hidden;

                lblAl1.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                lblAl2.Foreground = lblAl1.Foreground;

                lblBtn1.Foreground = lblAl2.Foreground;
                lblBtn2.Foreground = lblAl1.Foreground;

                await Task.Delay(500);
                lblMensajeAA.Text = $"La descarga de la actualización '{versionActual.Nombre}' ha finalizado correctamente, favor de pulsar el botón de instalar para finalizar";

                IniciarTimerVerificarConfirmarInstalarAAAuto();
            }
        }

        /// <summary>
        /// Example: folder C:\App\ and executable x.exe give C:\App\\x.exe, which is collapsed to
        /// C:\App\x.exe.
        /// </summary>
        private string ObtenerRutaNombreCarpetaExe(string carpeta)
        {
            return (carpeta + @"\" + UtileriasSAC.ObtenerEjecutableApp(appActual)).Replace(@"\\", @"\"); ;
        }

        /// <summary>
        /// Abre diálogo de selección de carpeta para seleccionar una carpeta de instalación
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSeleccionarRutaApp_Click(object sender, RoutedEventArgs e)
        {
            // A cancelled or empty selection leaves the current folder unchanged.
            var rutaSeleccionada = UtileriasSAC.SolicitarRutaCarpeta();
            if (!string.IsNullOrEmpty(rutaSeleccionada))
            {
                txtRutaApp.Text = rutaSeleccionada;
            }
        }

        /// <summary>
        /// Repair mode closes the containing window or, without one, raises OnFinalizadoCorrecto.
        /// Update mode records the installed version and then launches the app with
        /// OnNotificacionProcesoRecibido as the callback for its status.
        /// </summary>
        private async void btnFinalizar_Click(object sender, RoutedEventArgs e)
        {
            if (!EsActualizacion)
            {
                if (VentanaContenedor != null)
                {
                    VentanaContenedor.Close();
                }
                else
                {
                    OnFinalizadoCorrecto?.Invoke();
                }
            }
            else
            {
                GuardarVersionActualInstalada();

                AbrirAppModoSeguro();
            }
        }

        /// <summary>
        /// Guarda la versión actual instalada en configuración
        /// </summary>
        private void GuardarVersionActualInstalada()
        {
            var configo = PelraNorManager.ObtenerConfiguracion();
            // The lambda receives the configuration, sets the installed version Id, and returns it
            // for ActualizarConfiguracionSAC to apply.
            PelraNorManager.ActualizarConfiguracionSAC(cfg =>
            {
                cfg.IdUltimaVersionInstalada = versionActual!.Id;
                return cfg;
            });
        }

        /// <summary>
        /// Envia el mensaje de actualización de versión finalizada al proceso al proceso PelraNor y abre el EXE en la ruta destino
        /// </summary>
        private async void AbrirAppModoSeguro()
        {
            // Passes the install folder, the app and the status callback. Results come back
            // through OnNotificacionProcesoRecibido.
            await UtileriasSAC.AbrirAppModoSeguro(txtRutaApp.Text, appActual, OnNotificacionProcesoRecibido);
        }

        public void OnNotificacionProcesoRecibido(ResultadoProceso noti)
        {
            //Recibe notificaciones del proceso de actualización
            //Estatus:
            // 0 = Iniciado
            // 1 = Actualización Finalizada Correctamente
            // -1 = Error en actualización

            switch (noti.IdEstatus)
            {
                // A started notice needs no action.
                case 0:
                    break;

                // Shutdown is marshaled through Dispatcher.Invoke so it runs on the UI thread,
                // whichever thread delivers the notification.
                case 1:
                    //Finalizada correctamente

                    Dispatcher.Invoke(() =>
                    {
                        //Cerrar la aplicación
                        Application.Current.Shutdown(0);
                    });
                    break;

                // Every other status, -1 included, relaunches the updater in internal mode for the
                // same app and install folder, and then shuts this application down.
                default:
                    //Error
                    RalnoNex.Clases.Servidor.PelraNorHelper.AbrirActualizador(RalnoNex.Clases.Sistema.UtileriasCore.ObtenerRutaActual(), "PelraNor.exe",
                    appActual.Identificador, 0, RalnoNex.Enums.ModoInicioSAC.Interno, txtRutaApp.Text);


                    Dispatcher.Invoke(() =>
                    {
                        //Cerrar la aplicación
                        Application.Current.Shutdown(0);
                    });
                    break;
            }
        }

        public void EstablecerRutaInstalacion(string rutaInstalacion)
        {
            txtRutaApp.Text = rutaInstalacion;
        }

        public void EstablecerTab(int indice)
        {
            tbPasos.SelectedIndex = indice;
        }

        public void EstablecerSobreescribirTodo(bool sobreescribirTodo)
        {
            // Sets both the radio option and the checkbox, so IniciarVerificacionArchivos switches
            // to overwrite mode.
            rdbSobreescribirTodo.IsChecked = sobreescribirTodo;
            chkSobreescribir.IsChecked = sobreescribirTodo;
        }

        internal void EstablecerFechaAPartir(DateTime? fecha)
        {
            dtpFechaAPartir.SelectedDate = fecha;
            // A null date only clears the date picker and leaves the overwrite options as they
            // are.
            if (fecha != null) 
            {
                rdbAPartirDeFecha.IsChecked = true;
                chkSobreescribir.IsChecked = true;
            }
        }

        /// <summary>
        /// Ejecuta una prueba cutre de máquina de estados
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTest_Click(object sender, RoutedEventArgs e)
        {
            // Sends status -1, so the default branch runs: the updater is really relaunched and
            // this application shuts down.
            OnNotificacionProcesoRecibido(new ResultadoProceso()
            {
                IdEstatus = -1,
                Mensaje = "Error",
            });


        }

        private void IniciarTimerVerificarConfirmarInstalarAAAuto()
        {
            // A new timer is created on each call, ticking every three seconds on the UI thread.
            timerVCIAAA = new DispatcherTimer();
            timerVCIAAA.Interval = TimeSpan.FromSeconds(3);
            timerVCIAAA.Tick += TimerVCIAAA_Tick;
            timerVCIAAA.Start();
        }

        private void TimerVCIAAA_Tick(object? sender, EventArgs e)
        {
            //Aqui verificar cada 3 segundos si el proceso ya finalizó para instalar automaticamente

            if (!UtileriasSAC.ExisteProcesoAppCorriendo(appActual))
            {
                // Stopped before installing, so a single tick triggers the install.
                timerVCIAAA.Stop();

                ConfirmarInstalarAA();
            }
        }

        /// <summary>
        /// Manual path for the confirmation panel. It ends the running app first, while the timer
        /// path waits for the app to exit on its own.
        /// </summary>
        private async void btnInstalarAA_Click(object sender, RoutedEventArgs e)
        {
            //Cierra el proceso de la app en caso de estar iniciado
            if (!await CerrarProceso(appActual))
            {
                return;
            }

            ConfirmarInstalarAA();
        }

        /// <summary>
        /// Installs the staged automatic update. It copies the staged files into the install
        /// folder, runs the integrity check (which in update mode can fetch more files into the
        /// staging folder), and in update mode copies again so those files land too. Only after
        /// every step succeeds is the executable launched and this application shut down.
        /// instalando is set once and not cleared here, so the timer and the button cannot start a
        /// second install.
        /// </summary>
        private async void ConfirmarInstalarAA()
        {
            //Validar que solo se ejecute una vez
            if (!instalando)
            {
                instalando = true;

                btnInstalarAA.Visibility = Visibility.Hidden;
                lblMensajeAA.Text = "Instalando...";
                imgCargando.Visibility = Visibility.Visible;
                brdAviso.Visibility = Visibility.Hidden;

                //Inicia instalación
                PelraNorManager.MostrarMensajeDebug("Iniciando instalación");
                //Validacion antes de continuar
                if (await IniciarProcesoCopiarArchivosTempVersionActual())
                {
                    PelraNorManager.MostrarMensajeDebug($"termina copia, inciando integridad...");
                    if (await IniciarProcesoIntegridadArchivos() && (!EsActualizacion || await IniciarProcesoCopiarArchivosTempVersionActual()))
                    {
                        PelraNorManager.MostrarMensajeDebug($"termina integridad, se va a ejecutar abrir exe '{RutaNombreCarpetaExeActual}'");

                        // Waits half a second before showing the final message and launching.
                        await Task.Delay(500);
                        lblMensajeAA.Text = "Instalación completa, finalizando...";

                        // Launches the executable at the path taken from the current text box,
                        // then shuts this application down.
                        UtileriasSAC.EjecutarProcess(RutaNombreCarpetaExeActual);

                        Application.Current.Shutdown();
                    }
                }
            }
        }
    }
}
