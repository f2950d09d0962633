/*
 * Drives a WPF installer step that downloads an app's prerequisite files into a Prerequisitos
 * folder next to the running program, then installs them one by one. Inicializar stores the
 * AppInfo that every later step passes to PelraNorManager.ObtenerPrerequisitosApp, so it must run
 * before the Iniciar button is clicked or EjecutarAnimacion is called. Clicking Iniciar downloads
 * up to six files at a time from S3 and retries any missing file through a PowerShell download.
 * Only when every file is on disk does it run each EXE or MSI installer in turn. Success sets
 * Instalados and raises OnInstalados; a hidden checkbox revealed by Shift+X does the same without
 * installing anything. Progress is shown by a timer that compares the folder's size with the
 * summed expected sizes.
 */
using PelraNor.Clases.Sistema;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using PelraNor.Clases;
using AmazonApiHelper;
using System.Linq;
using System.Diagnostics;
using RalnoNex.Enums;

namespace PelraNor.Modulos.InstaladorManager
{
    /// <summary>
    /// Lógica de interacción para ctrlPrerequisitos.xaml
    /// </summary>
    public partial class ctrlPrerequisitos : UserControl
    {
        /// <summary>
        /// Set to true only by a fully successful install or by the ignore checkbox; while it is
        /// true, InstalarPrerequisitos leaves Iniciar disabled.
        /// </summary>
        public bool Instalados { get; set; } = false;
        private AppInfo appActual;
        /// <summary>
        /// Creates the folder on every read if it is missing, so callers can build file paths from
        /// it without checking first.
        /// </summary>
        private string RutaPrerequisitos
        {
            get { 
                if(!Directory.Exists(carpetaPrerequisitos))
                {
                    Directory.CreateDirectory(carpetaPrerequisitos);
                }
                return carpetaPrerequisitos; 
            }
        }
        /// <summary>
        /// Replace collapses the doubled separator when the base path already ends in a backslash:
        /// 'X:\Ruta\' gives 'X:\Ruta\\Prerequisitos', which is reduced to 'X:\Ruta\Prerequisitos'.
        /// </summary>
        private string carpetaPrerequisitos = $"{RalnoNex.Clases.Sistema.UtileriasCore.ObtenerRutaActual()}\\Prerequisitos".Replace("\\\\","\\");

        /// <summary>
        /// Built and created on each read, like RutaPrerequisitos; it is passed to the MSI runner
        /// as its validation folder.
        /// </summary>
        private string RutaTemporal
        {
            get
            {
                string rutaDestino = $"{RalnoNex.Clases.Sistema.UtileriasCore.ObtenerRutaActual()}\\Temporal".Replace("\\\\", "\\");
                if (!Directory.Exists(rutaDestino))
                {
                    Directory.CreateDirectory(rutaDestino);
                }
                return rutaDestino;
            }
        }
        /// <summary>
        /// Raised after Instalados becomes true, either from a successful install or from the
        /// ignore checkbox.
        /// </summary>
        public Action? OnInstalados;
        public ctrlPrerequisitos()
        {
            UtileriasSAC.AplicarTemaClaroUOscuroPorActualEnWindows(this);

            InitializeComponent();

            UtileriasSAC.AplicarTemaClaroUOscuroPorActualEnWindows(this);

            this.lblMensaje.Visibility = Visibility.Hidden;

            imgProcesando.Visibility = Visibility.Hidden;
            pbProgreso.Visibility = Visibility.Hidden;
            chkIgnorarPrerequisitos.Visibility = Visibility.Hidden;

            // Taking focus on load lets UserControl_PreviewKeyDown see the Shift+X shortcut
            // without a child control being clicked first.
            Focusable = true;
            Loaded += (s, e) =>
            {
                Keyboard.Focus(this);
            };
        }
        /// <summary>
        /// Must be called before the Iniciar click and before EjecutarAnimacion, since both read
        /// appActual. Reading RutaPrerequisitos for the log message also creates the folder.
        /// </summary>
        public void Inicializar(AppInfo appP)
        {
            appActual = appP;
            this.lblMensaje.Visibility = Visibility.Visible;
            this.lblMensaje.Text = $"Favor de pulsar 'Iniciar' para continuar con la descarga de los componentes";

            PelraNorManager.OnRegistrarBitacora?.Invoke($"Los prerequisitos se descargarán en {RutaPrerequisitos}");
        }
        private async void btnIniciar_Click(object sender, RoutedEventArgs e)
        {
            // Cleared before each attempt; the install runs only if the download step reports
            // every file present.
            Instalados = false;
            if (await DescargarPrerequisitos())
            { 
                InstalarPrerequisitos(desatendido: true);
            }
        }
        /// <summary>
        /// Runs the installers sequentially, each on a worker thread so the UI stays responsive
        /// while an installer waits for the user to confirm. Nothing runs unless every file already
        /// exists on disk.
        /// </summary>
        private async void InstalarPrerequisitos(bool desatendido = true)
        {
           
            if (VerificarExistenciaPrerequisitos())
            {
                this.btnIniciar.IsEnabled = false;
                this.lblMensaje.Visibility = Visibility.Visible;
                string resultado = $"Iniciando instalación de componentes de prerequisitos...";
                PelraNorManager.OnRegistrarBitacora?.Invoke(resultado);
                this.lblMensaje.Text = resultado;

                try
                {
                    List<Tuple<string,bool>> prereqInstalados = new List<Tuple<string, bool>>();

                    var prerequisitos = PelraNorManager.ObtenerPrerequisitosApp(appActual);

                    foreach (var prereq in prerequisitos)
                    {
                        bool instalado = false;
                        string comando = string.Empty;

                        lblMensaje.Text = $"Se está instalando el componente '{prereq.NombreArchivo}', favor de confirmar y continuar su instalación";
                        PelraNorManager.OnRegistrarBitacora?.Invoke(lblMensaje.Text);
                        // For EXE files, ParametrosInstall goes to the runner separately. For any
                        // other extension it is appended to the command, and ParametrosEspeciales
                        // is passed instead, together with the temporary folder.
                        if (prereq.NombreArchivo.ToLower().EndsWith(".exe"))
                        {
                            comando = $"{prereq.PreParametrosInstall}{this.RutaPrerequisitos}\\{prereq.NombreArchivo}";
                            await Task.Run(() =>
                            {
                                instalado = PelraNorManager.Instalador.RunInstallEXE(comando: comando, parametros: prereq.ParametrosInstall);
                            });
                        }
                        else
                        {
                            comando = $"{prereq.PreParametrosInstall}{this.RutaPrerequisitos}\\{prereq.NombreArchivo}{prereq.ParametrosInstall}";
                            await Task.Run(() =>
                            {
                                instalado = PelraNorManager.Instalador.RunInstallMSI(comando: comando, desatendido: desatendido, parametros: prereq.ParametrosEspeciales, carpetaTempValidacion: RutaTemporal);
                            });
                        }
                       
                        // A failed installer does not stop the loop; every prerequisite is
                        // attempted before the results are checked.
                        prereqInstalados.Add(new Tuple<string, bool>(prereq.NombreArchivo, instalado));
                    }

                    // When this returns false it has already shown its own warning, so nothing
                    // else is reported here.
                    if(TodosInstalados(prerequisitos,prereqInstalados))
                    {
                        this.lblMensaje.Text = $"Prerequisitos instalados correctamente, favor de pulsar siguiente para continuar";
                        Instalados = true;
                        OnInstalados?.Invoke();
                    }
                    
                }
                catch (Exception ex)
                {
                    string msg = $"Error en la instalación de prerequisitos: {ex.Message}";

                    PelraNorManager.OnRegistrarBitacora?.Invoke(msg);

                    MessageBox.Show(msg, "Instalación de Prerequisitos", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }

            // Stops the spinner started by DescargarPrerequisitos, whether or not installation was
            // attempted.
            UtileriasSAC.DetenerAnimacionGirar(this, imgProcesando);

            // Re-enables Iniciar for a retry after a missing file, a failed install or an
            // exception.
            if (!Instalados)
            {
                this.btnIniciar.IsEnabled = true;
            }
        }
        /// <summary>
        /// Checks each prerequisite against every recorded result with the same name; a
        /// prerequisite with no recorded result counts as installed. It stops at the first failure
        /// after logging and showing it. A failed SqlLocalDB.msi is accepted when
        /// IsLocalDbInstalled reports the tool is already present.
        /// </summary>
        private bool TodosInstalados(List<Prerequisito> prerequisitos, List<Tuple<string, bool>> prereqInstalados)
        {
            foreach (var prereq in prerequisitos)
            {
                foreach (var instalado in prereqInstalados)
                {
                    if (prereq.NombreArchivo == instalado.Item1 && instalado.Item2 == false)
                    {
                        if (prereq.NombreArchivo == "SqlLocalDB.msi" && IsLocalDbInstalled())
                        {
                            //Viene instalado no necesita instalación
                            PelraNorManager.OnRegistrarBitacora?.Invoke($"--->{prereq.NombreArchivo} Instalado previamente");
                        }
                        else
                        {
                            string mensaje = $"Prerequisito {prereq.NombreArchivo} no se instaló correctamente, es necesario instalar todos los componentes para poder continuar";

                            PelraNorManager.OnRegistrarBitacora?.Invoke(mensaje);

                            MessageBox.Show($"{mensaje}", "Instalación de prerequisitos", MessageBoxButton.OK, MessageBoxImage.Warning);

                            return false;
                        }
                    }
                }
            }
            
            return true;
        }
        /// <summary>
        /// Runs 'sqllocaldb info' with no window and treats non-blank output with exit code 0 as
        /// installed. Any exception, such as the executable not being found, yields false.
        /// </summary>
        private bool IsLocalDbInstalled()
        {
            try
            {
                Process process = new Process
                {
                    StartInfo = new ProcessStartInfo
                    {
                        FileName = "sqllocaldb",
                        Arguments = "info",
                        RedirectStandardOutput = true,
                        RedirectStandardError = true,
                        UseShellExecute = false,
                        CreateNoWindow = true
                    }
                };

                process.Start();

                // Output is read to the end before WaitForExit so the child cannot block on a full
                // output pipe.
                string output = process.StandardOutput.ReadToEnd();

                process.WaitForExit();

                return !string.IsNullOrWhiteSpace(output) && process.ExitCode == 0;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Warns about the first missing file and returns false; an empty prerequisite list returns
        /// true.
        /// </summary>
        private bool VerificarExistenciaPrerequisitos()
        {
            var prerequisitos = PelraNorManager.ObtenerPrerequisitosApp(appActual);

            foreach (var prereq in prerequisitos)
            {
                string archivo = RutaPrerequisitos + $"\\{prereq.NombreArchivo}";
                if (!File.Exists(archivo))
                {
                    string msg = $"No se encontró el archivo de prerequisito '{prereq.NombreArchivo}' requerido";

                    PelraNorManager.OnRegistrarBitacora?.Invoke(msg);

                    MessageBox.Show(msg, "Verificación de Prerequisitos", MessageBoxButton.OK, MessageBoxImage.Warning);

                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Returns true only when every prerequisite file exists afterwards, whether it came from
        /// the parallel S3 download, from an earlier run or from the PowerShell retry.
        /// </summary>
        private async Task<bool> DescargarPrerequisitos()
        {
            bool huboError = false;
            string? ultimoError = null;
            long bytesPrerequisitos = 0;

            var cts = new CancellationTokenSource();
            // At most six downloads run at once. The token lets a worker that sees an earlier
            // failure cancel items not yet started.
            var parOpts = new ParallelOptions { MaxDegreeOfParallelism = 6, CancellationToken = cts.Token };

            var prerequisitos = PelraNorManager.ObtenerPrerequisitosApp(appActual);
            // Expected total used by the progress timer; with a total of 0 the timer never updates
            // the bar.
            bytesPrerequisitos = prerequisitos.Sum(item => item.TamanioEnBytes);
            int conta = 0;

            if (!System.IO.Directory.Exists(RutaPrerequisitos))
            {
                try
                {
                    System.IO.Directory.CreateDirectory(RutaPrerequisitos);
                    PelraNorManager.OnRegistrarBitacora?.Invoke($"Carpeta Prerequisitos '{RutaPrerequisitos}' creada...");
                }
                catch (Exception ex)
                {
                    PelraNorManager.OnRegistrarBitacora?.Invoke($"No se pudo crear la carpeta: '{RutaPrerequisitos}'");
                }
            }
            UtileriasSAC.IniciarAnimacionGirar(this, imgProcesando);

            pbProgreso.Maximum = 100;
            // Fires immediately and then every second on a thread-pool thread;
            // ActualizarProgressBar marshals the bar update to the UI thread.
            timer = new Timer(_ =>
            {
                if (bytesPrerequisitos > 0)
                {
                    ActualizarProgressBar(bytesPrerequisitos, RutaPrerequisitos);
                }
            }, null, 0, 1000);
            this.lblMensaje.Visibility = Visibility.Visible;
            this.lblMensaje.Text = $"Descargando prerequisitos necesarios...";
            PelraNorManager.OnRegistrarBitacora?.Invoke(this.lblMensaje.Text);

            try
            {
            await Parallel.ForEachAsync(prerequisitos, parOpts, async (archivo, canTkn) =>
            {
                string rutaArchivoDestino = $"{this.RutaPrerequisitos}\\{archivo.NombreArchivo}";

                // Once any download has failed, the next worker to start cancels the loop instead
                // of downloading.
                if (huboError)
                {
                    cts.Cancel(); 
                    return;
                }

                bool fueDescargado = false;

                // A file left over from an earlier run is counted as downloaded without being
                // checked.
                if (!File.Exists(rutaArchivoDestino))
                {
                    PelraNorManager.OnRegistrarBitacora?.Invoke($"Descargando: '{archivo.NombreArchivo}'...");

                    // The progress callback is empty; progress comes from the timer measuring the
                    // folder instead.
                    fueDescargado = await S3Helper.DescargarArchivoAsync(new ConfigS3(archivo.BucketS3),
                                                                            nombreCarpeta: archivo.CarpetaS3,//Nombre del archivo con su ruta si se requiere, no contemplar '/'la inicial
                                                               nombreArchivoS3: archivo.NombreArchivo,//Nombre con el que se guardará el archivo
                                                               nombreArchivoDestino: rutaArchivoDestino,
                                                               onNotificarProgreso: (int porcentaje) =>
                                                               {
                                                               }
                                                               ); ;

                    PelraNorManager.OnRegistrarBitacora?.Invoke($"--> Archivo '{rutaArchivoDestino}' Descargado...");
                }
                else
                {
                    PelraNorManager.OnRegistrarBitacora?.Invoke($"Archivo prerequisito '{rutaArchivoDestino}' ya existe...");
                    fueDescargado = true;
                }
               // Records the failure for the final message; workers already started keep running.
               if(!fueDescargado)
                {
                    ultimoError = $"No se pudo descargar el archivo '{archivo.NombreArchivo}'";
                    PelraNorManager.OnRegistrarBitacora?.Invoke(ultimoError);
                    huboError = true;
                }

                conta++;
            });
            }
            catch (OperationCanceledException)
            {
            }

            // The timer is stopped before the retry, so the bar does not move during the
            // PowerShell downloads.
            timer.Change(Timeout.Infinite, Timeout.Infinite);
            timer.Dispose();

            //Revisar si algún no se descargó por algún error y forzar la descarga.......
            PelraNorManager.OnRegistrarBitacora?.Invoke($"Verificando si es necesario reintentar descargas...");
            // Runs even when no error was flagged, but it only acts on files that are still
            // missing.
            await VerificarSiNoSepudieronDescargarPrerequisitos();
            // An earlier failure is cleared when the retry has left every file on disk, for
            // example when an S3 miss was recovered through the Url.
            if (huboError && prerequisitos.All(p => File.Exists($"{RutaPrerequisitos}\\{p.NombreArchivo}")))
            {
                huboError = false;
            }

            if (!huboError)
            {
                pbProgreso.Value = 100;


                return true;
            }
            else
            {
                // Shows the last recorded failure, then any error text S3Helper kept from its last
                // call.
                MessageBox.Show($"Error:{ultimoError}", "Descarga de Prerequisitos", MessageBoxButton.OK, MessageBoxImage.Warning);
                if (!string.IsNullOrEmpty(S3Helper.UltimoError))
                {
                    MessageBox.Show(S3Helper.UltimoError, "Descarga de Prerequisitos", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                return false;
            }
        }
        /// <summary>
        /// Second chance for files not on disk: each one is downloaded from its Url by a PowerShell
        /// WebClient call, one at a time on a worker thread. Success is not reported here; the
        /// caller checks the files afterwards.
        /// </summary>
        private async Task VerificarSiNoSepudieronDescargarPrerequisitos()
        {
            var prerequisitos = PelraNorManager.ObtenerPrerequisitosApp(appActual);

            if (!System.IO.Directory.Exists(RutaPrerequisitos))
            {
                try
                {
                    System.IO.Directory.CreateDirectory(RutaPrerequisitos);
                }
                catch
                {
                    PelraNorManager.OnRegistrarBitacora?.Invoke($"!--> No se pudo crear la carpeta: '{RutaPrerequisitos}'");
                }
            }

            foreach (var archivoPrereq in prerequisitos)
            {
                var rutaDestinoPrereq = RutaPrerequisitos + $"\\{archivoPrereq.NombreArchivo}";

                if (!File.Exists(rutaDestinoPrereq))
                {
                    //Intentarlo descargar manualmente
                    string url = EscaparValorPowerShell(archivoPrereq.Url);

                    PelraNorManager.OnRegistrarBitacora?.Invoke($"Reintentando descargar el archivo : '{rutaDestinoPrereq}'");
                    // Both values are embedded in single-quoted PowerShell strings inside a script
                    // wrapped in double quotes, which is why they pass through
                    // EscaparValorPowerShell.
                    var comando = $"\"(New-Object System.Net.WebClient).DownloadFile('{url}', '{EscaparValorPowerShell(rutaDestinoPrereq)}')\"";

                    PelraNorManager.OnRegistrarBitacora?.Invoke($"Comando PS> {comando}");
                    
                    await Task.Run(() =>
                    {
                        UtileriasSAC.EjecutarComandoPowerShell(comando);
                    });

                }
            }
        }
        /// <summary>
        /// Removes double quotes and doubles single quotes, so a'b becomes a''b, which PowerShell
        /// reads back as a'b inside a single-quoted string; null becomes an empty string.
        /// </summary>
        private static string EscaparValorPowerShell(string? valor)
        {
            return (valor ?? string.Empty).Replace("\"", string.Empty).Replace("'", "''");
        }
        /// <summary>
        /// Progress is the size of everything in the folder divided by the expected total. For
        /// example, 50,000,000 bytes present of 200,000,000 expected gives 25, and files already
        /// present count from the first tick.
        /// </summary>
        private void ActualizarProgressBar(long bytesPrerequisitos, string carpetaDestino)
        {
            if (bytesPrerequisitos > 0)
            {
                var bytesEnCarpeta = PelraNorManager.ObtenerTamanoCarpetaBytes(carpetaDestino);

                // Keeps the last measured size in a static field shared by every instance. It is
                // written under lockObject because the timer callback runs off the UI thread.
                lock (lockObject)
                {
                    ctrlPrerequisitos.bytesEnCarpeta = bytesEnCarpeta;
                }
                // Calcular el progreso en porcentaje
                double porcentaje = ((double)bytesEnCarpeta / bytesPrerequisitos) * 100;

                // Actualizar la ProgressBar en el hilo de la UI
                Dispatcher.Invoke(() =>
                {
                    pbProgreso.Value = porcentaje;
                });
            }
        }

        /// <summary>
        /// Picks images by app name: a Nombre of 'Comanda' loads 'ComandaLogo.png',
        /// 'ComandaSombras.png' and 'InstaladorComanda.png'. SEFELPOS and SEFELREST share one
        /// button icon, and other identifiers keep the existing icon. The Desktop label depends on
        /// PelraNorManager.IdentificadorApp rather than appActual.
        /// </summary>
        public void EjecutarAnimacion()
        {
            UtileriasSAC.CambiarIcono(imgLogoApp, $"{appActual.Nombre}Logo.png");

            UtileriasSAC.CambiarIcono(imgLogoEsquina, $"{appActual.Nombre}Sombras.png");

            switch (appActual.Identificador)
            {
                case IdentificadorApp.SEFELPOS:
                case IdentificadorApp.SEFELREST:
                    UtileriasSAC.CambiarIcono(imgIconoBotonIniciar, "InstaladorSEFELPOS.png");
                    break;
                case IdentificadorApp.Comanda:
                case IdentificadorApp.Comisiones:
                    UtileriasSAC.CambiarIcono(imgIconoBotonIniciar, $"Instalador{appActual.Nombre}.png");
                    break;
            }
            imgLogoApp.Visibility = Visibility.Visible;
            Storyboard storyboard = (Storyboard)Resources["OnLoaded1"];
            // The handler removes itself on completion, so repeated calls do not stack handlers.
            storyboard.Completed += MiStoryboard_Completed;
            storyboard.Begin();
            if (PelraNorManager.IdentificadorApp == IdentificadorApp.SEFELPOSDesktop)
            {
                this.lblTipoLicencia.Visibility = Visibility.Visible;
                this.lblTipoLicencia.Text = "Desktop";
            }
        }
        private void MiStoryboard_Completed(object sender, EventArgs e)
        {
            // Este código se ejecutará cuando el Storyboard termine
            Storyboard storyboard = (Storyboard)Resources["OnLoaded1"];
            storyboard.Completed -= MiStoryboard_Completed;
            storyboard.Stop();
        }
        /// <summary>
        /// Skips download and install entirely, marking the step done for whoever listens to
        /// OnInstalados.
        /// </summary>
        private void chkIgnorarPrerequisitos_Checked(object sender, RoutedEventArgs e)
        {
            Instalados = true;
            OnInstalados?.Invoke();
        }

        /// <summary>
        /// Shift+X is swallowed and only reveals the ignore checkbox; checking it is still a
        /// separate action.
        /// </summary>
        private void UserControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Valida Shift+X
            if (e.Key == Key.X && (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
            {
                e.Handled = true;

                this.chkIgnorarPrerequisitos.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Static, so it is shared by every instance of this control. It is created in
        /// DescargarPrerequisitos and disposed of when that method's parallel loop ends.
        /// </summary>
        private static Timer timer;
        private static object lockObject = new object();
        private static long bytesEnCarpeta = 0;
    }
}
