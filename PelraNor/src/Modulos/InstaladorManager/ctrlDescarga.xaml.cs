/*
 * Downloads and installs the latest version of an application into a folder the user picks, as a
 * WPF user control. Inicializar must run first, because it stores the application that every later
 * step reads. The Iniciar click checks the folder and the internet connection, then looks up the
 * latest version off the UI thread. ProcesarDescargarArchivos then lists that version's files,
 * skips those already on disk unchanged, and downloads the rest from S3 in parallel. While it
 * runs, a one-second timer compares the folder size with the version size to move the progress
 * bar. Afterwards the host reads Instalado, RutaInstalacion, CrearAccesoDirecto and Ejecutar, and
 * OnDescargado signals success.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using AmazonApiHelper;
using PelraNor.Clases;
using PelraNor.Clases.Sistema;
using RalnoNex.Clases.Sistema;
using RalnoNex.Enums;

namespace PelraNor.Modulos.InstaladorManager
{
    /// <summary>
    /// Lógica de interacción para ctrlDescarga.xaml
    /// </summary>
    public partial class ctrlDescarga : UserControl
    {

        /// <summary>
        /// Set only by Inicializar; every other method reads it, so Inicializar must be called
        /// before the Iniciar button can work.
        /// </summary>
        private AppInfo appActual;
        /// <summary>
        /// Latest version found by ObtenerUltimaVersion; null means the lookup failed, and the
        /// click handler then aborts.
        /// </summary>
        private AppVersion ultimaVersion;
        /// <summary>
        /// Static, so it is shared by every instance of the control; it is created in
        /// ProcesarDescargarArchivos and disposed when the downloads end.
        /// </summary>
        private static Timer timer;
        /// <summary>
        /// Invoked only after a run that finished with no download error.
        /// </summary>
        public Action OnDescargado { get; set; }
        /// <summary>
        /// Reset to false at the start of each click and set to true only on success.
        /// </summary>
        public bool Instalado { get; set; } = false;
        public string RutaInstalacion
        {
            get
            {
                return txtRutaInstalacion.Text;
            }
        }
        public bool CrearAccesoDirecto
        {
            // IsChecked is a nullable bool; an indeterminate (null) state counts as false.
            get { return chkCrearAccesoDirecto.IsChecked.GetValueOrDefault(); }
        }
        public bool Ejecutar
        {
            get { return chkEjecutar.IsChecked.GetValueOrDefault(); }
        }

        public ctrlDescarga()
        {
            UtileriasSAC.AplicarTemaClaroUOscuroPorActualEnWindows(this);
            InitializeComponent();
            UtileriasSAC.AplicarTemaClaroUOscuroPorActualEnWindows(this);
            // Both start hidden; MostrarMensaje and the spin animation make them visible.
            lblMensaje.Visibility = Visibility.Hidden;
            imgProcesando.Visibility = Visibility.Hidden;
        }

        public void Inicializar(AppInfo appP)
        {
            appActual = appP;
            lblTitulo.Text = $"Instalando {appActual.Nombre} ({appActual.Descripcion})";
            MostrarMensaje($"Pulse 'Iniciar' para continuar con la descarga e instalación del sistema {appActual.Nombre}");
            // The enum value is turned into its name, so the default path is the Program Files
            // folder followed by the application identifier as a subfolder.
            txtRutaInstalacion.Text = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\" + appActual.Identificador;
            lblEjecutar.Text = $"Ejecutar {appActual.Nombre}";
            pbProgreso.Visibility = Visibility.Hidden;
            UtileriasSAC.CambiarIcono(imgLogoApp, $"{appActual.Nombre}Logo.png");
            imgLogoApp.Visibility = Visibility.Visible;
            // SEFELPOS and SEFELPOSS share one installer icon, and the other two build the file
            // name from Nombre. Any other identifier keeps the icon set in XAML.
            switch (appActual.Identificador)
            {
                case IdentificadorApp.SEFELPOS:
                    UtileriasSAC.CambiarIcono(imgIconoBotonIniciar, "InstaladorSEFELPOS.png");
                    break;
                case IdentificadorApp.SEFELDAVID:
                    UtileriasSAC.CambiarIcono(imgIconoBotonIniciar, $"Instalador{appActual.Nombre}.png");
                    break;
                case IdentificadorApp.SIAW:
                    UtileriasSAC.CambiarIcono(imgIconoBotonIniciar, $"Instalador{appActual.Nombre}.png");
                    break;
                case IdentificadorApp.SEFELPOSS:
                    UtileriasSAC.CambiarIcono(imgIconoBotonIniciar, "InstaladorSEFELPOS.png");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Guards bytesEnCarpeta, which the timer callback writes from a thread-pool thread; both
        /// fields are static and shared across instances.
        /// </summary>
        private static object lockObject = new object();
        private static long bytesEnCarpeta = 0;
        /// <summary>
        /// Collects the Guid of each file downloaded without error; a lock is taken because
        /// parallel workers add to it at the same time.
        /// </summary>
        private List<Guid> guidsNotificar = new List<Guid>();
        /// <summary>
        /// Copy of the final huboError from ProcesarDescargarArchivos, which the click handler
        /// reads to pick the success or retry path.
        /// </summary>
        private bool descargaConError = false;
        private async void btnIniciar_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Instalado = false;
            if (string.IsNullOrEmpty(txtRutaInstalacion.Text))
            {
                MessageBox.Show("Debe indicar una ruta de instalación", "Descarga de Aplicación", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // A missing folder is created only if the user answers Yes; No ends the click with
            // nothing changed.
            if (!Directory.Exists(txtRutaInstalacion.Text))
            {
                if (MessageBox.Show($"La carpeta de instalación no existe, ¿Desea crearla?", "Descarga de Aplicación", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                {
                    return;
                }
                else
                {
                    Directory.CreateDirectory(txtRutaInstalacion.Text);
                }
            }
            // Checks again after the optional creation and warns if the folder is still not there.
            if (!Directory.Exists(txtRutaInstalacion.Text))
            {
                MessageBox.Show("No se pudo crear la carpeta de instalación", "Descarga de Aplicación", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            if (UtileriasCore.Red.ExisteConexionAInternet())
            {
                // Inputs stay disabled while the work runs, so the path and options can't change
                // during a download. They are enabled again on every failure path and stay
                // disabled after a successful install.
                txtRutaInstalacion.IsEnabled = false;
                chkCrearAccesoDirecto.IsEnabled = false;
                chkEjecutar.IsEnabled = false;
                btnSeleccionarCarpeta.IsEnabled = false;
                btnIniciarDescarga.IsEnabled = false;
                UtileriasSAC.IniciarAnimacionGirar(this, imgProcesando);
                ultimaVersion = await ObtenerUltimaVersion();
                if (ultimaVersion != null)
                {
                    MostrarMensaje($"Descargando e instalando SEFELPOS v.{ultimaVersion.Nombre} ({ultimaVersion.Codigo}) favor de esperar mientras se completa");
                    await ProcesarDescargarArchivos();
                    UtileriasSAC.DetenerAnimacionGirar(this, imgProcesando);
                    // descargaConError is set by ProcesarDescargarArchivos just before it returns,
                    // so here it reflects this run.
                    if (!descargaConError)
                    {
                        MostrarMensaje($"SEFELPOS v.{ultimaVersion.Nombre} ({ultimaVersion.Codigo}) Instalado correctamente, pulse el botón de Finalizar para continuar");
                        Instalado = true;
                        OnDescargado?.Invoke();
                    }
                    else
                    {
                        txtRutaInstalacion.IsEnabled = true;
                        chkCrearAccesoDirecto.IsEnabled = true;
                        chkEjecutar.IsEnabled = true;
                        btnSeleccionarCarpeta.IsEnabled = true;
                        btnIniciarDescarga.IsEnabled = true;
                    }
                }
                else
                {
                    UtileriasSAC.DetenerAnimacionGirar(this, imgProcesando);
                    txtRutaInstalacion.IsEnabled = true;
                    chkCrearAccesoDirecto.IsEnabled = true;
                    chkEjecutar.IsEnabled = true;
                    btnSeleccionarCarpeta.IsEnabled = true;
                    btnIniciarDescarga.IsEnabled = true;
                    MessageBox.Show("No se pudo obtener la ultima versión de la aplicación", "Descarga de Aplicación", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            else
            {
                MessageBox.Show("Se requiere de conexión a internet para poder continuar con la instalación", "Descarga de Aplicación", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Runs the database lookup on the thread pool so the UI stays responsive. It writes the
        /// field directly and then returns it, and the caller assigns the same value again.
        /// </summary>
        private async Task<AppVersion> ObtenerUltimaVersion()
        {
            await Task.Run(() =>
            {
                ultimaVersion = BDHelperSAC.AppVersion.ObtenerUltimaVersion(appActual);
            });
            return ultimaVersion;
        }

        private async Task ProcesarDescargarArchivos()
        {
            // Shared with the background lambda and the parallel workers; once one of them sets
            // it, any worker that starts later cancels the whole loop.
            bool huboError = false;
            descargaConError = false;
            string ultimoError = null;
            // The sum over every file of the version, taken before unchanged files are filtered
            // out, because progress compares the whole folder size against the full version size.
            long bytesVersion = 0;
            if (ultimaVersion != null)
            {
                ultimaVersion.App = appActual;
                string carpetaDestino = txtRutaInstalacion.Text;
                if (!string.IsNullOrEmpty(carpetaDestino))
                {
                    //DESCARGAR ARCHIVOS DE LA ULTIMA VERSION
                    List<AppArchivoVersion> ultimosArchivosBD = new List<AppArchivoVersion>();
                    await Task.Run(() =>
                    {
                        // A null result means the query failed; it is replaced by an empty list so
                        // the code below runs without downloading anything.
                        ultimosArchivosBD = BDHelperSAC.AppArchivoVersion.ObtenerUltimosActualizados(appActual.Id);
                        if (ultimosArchivosBD == null)
                        {
                            ultimoError = BDHelperSAC.UltimoError;
                            huboError = true;
                            ultimosArchivosBD = new List<AppArchivoVersion>();
                        }
                        if (ultimosArchivosBD != null && ultimosArchivosBD.Count > 0)
                        {
                            // Example: files of 100, 200 and 700 bytes give bytesVersion = 1000.
                            bytesVersion = ultimosArchivosBD.Sum(item => item.TamanoEnBytes);
                            foreach (var item in ultimosArchivosBD)
                            {
                                // The stored folder becomes absolute by plain concatenation, with
                                // no separator added, so the relative value must bring its own
                                // leading separator. For example, "C:\Apps\X" plus "\bin" gives
                                // "C:\Apps\X\bin".
                                item.Archivo.Carpeta = carpetaDestino + item.Archivo.Carpeta;
                                if (!Directory.Exists(item.Archivo.Carpeta))
                                {
                                    Directory.CreateDirectory(item.Archivo.Carpeta);
                                }
                            }
                        }
                    });
                    //VERIFICAR SI HAY QUE ELIMINAR ARCHIVOS DEL DISCO
                    List<AppArchivoVersion> archivosEnDisco = PelraNorManager.ObtenerArchivosDesdeCarpeta(carpetaDestino); //ARCHIVOS QUE EXISTEN EN DISCO
                    // Filtering happens only when the folder already holds files; in an empty
                    // folder every file is downloaded.
                    if (archivosEnDisco != null && archivosEnDisco.Count > 0)
                    {
                        //FILTRAR ARCHIVOS PARA QUITAR LOS QUE NO HAN CAMBIADO FECHA MODIFICACIÓN O TAMAÑO
                        var archivosModificados = new List<AppArchivoVersion>();
                        foreach (var archLoc in ultimosArchivosBD)
                        {
                            // Matched by name and by absolute folder. If several disk entries
                            // match, the one with the highest Id is compared.
                            var archivoEnDisco = archivosEnDisco.Where(item =>
                            item.Archivo.Nombre == archLoc.Archivo.Nombre &&
                            item.Archivo.Carpeta == archLoc.Archivo.Carpeta)
                            .OrderByDescending(itemo => itemo.Id)
                            .FirstOrDefault();
                            // A file is kept for download when it is missing on disk or when its
                            // modification date or size differs from the database record.
                            if ((archivoEnDisco == null) || PelraNorManager.HayCambioFechaModOTamanioEntreArchivos(archivoEnDisco, archLoc))
                            {
                                archivosModificados.Add(archLoc);
                            }
                        }
                        ultimosArchivosBD = archivosModificados;
                    }
                    int conta = 0;
                    // Counted after filtering, so the final message reports only the files
                    // actually downloaded.
                    int total = ultimosArchivosBD.Count;
                    pbProgreso.Visibility = Visibility.Visible;
                    pbProgreso.Maximum = 100;
                    pbProgreso.Value = 0;
                    // Fires at once and then every 1000 ms on a thread-pool thread; it does
                    // nothing while bytesVersion is 0.
                    timer = new Timer((arg) => //Timer para actualizar el ProgressBar, mientras se descarga el archivo
                    {
                        if (bytesVersion > 0)
                        {
                            ActualizarProgressBar(bytesVersion, carpetaDestino);
                        }
                    }, null, 0, 1000);
                    var cts = new CancellationTokenSource();
                    // At most 10 files download at the same time; the token lets a worker stop the
                    // remaining iterations after an error.
                    var options = new ParallelOptions { MaxDegreeOfParallelism = 10, CancellationToken = cts.Token };
                    try
                    {
                        var cfgS3 = new ConfigS3(appActual.BucketS3);
                        await Parallel.ForEachAsync(ultimosArchivosBD, options, async (archivo, canTkn) =>
                        {
                            string rutaArchivoDestino = archivo.Archivo.Carpeta + "\\" + archivo.Archivo.Nombre;
                            // Cancelling makes ForEachAsync end with an exception, which the catch
                            // below handles. The message of the first failure is kept because
                            // ultimoError is already set.
                            if (huboError)
                            {
                                cts.Cancel();
                            }
                            else
                            {
                                // Sends the version Id and the file Guid as strings, plus the
                                // local destination, with an empty progress callback; a false
                                // result counts as a failed file.
                                if (await S3Helper.DescargarArchivoAsync(cfgS3, $"{archivo.Version.Id}", archivo.Guid.ToString(), rutaArchivoDestino, porcentaje =>
                                {
                                }))
                                {
                                    // Stamps the file with the database modification date, so a
                                    // later run's date comparison treats it as unchanged.
                                    File.SetLastWriteTime(rutaArchivoDestino, archivo.FechaModificacion);
                                    lock (guidsNotificar)
                                    {
                                        guidsNotificar.Add(archivo.Guid);
                                    }
                                }
                                else
                                {
                                    ultimoError = $"No se pudo descargar el archivo '{archivo.Archivo.Nombre}'";
                                    huboError = true;
                                }
                                conta++;
                            }
                        });
                    }
                    catch (Exception ex)
                    {
                        // ??= keeps a specific earlier message, such as a failed file name,
                        // instead of the cancellation message.
                        ultimoError ??= ex.Message;
                        huboError = true;
                    }
                    // The timer is stopped before it is disposed, so no further progress callbacks
                    // are scheduled.
                    timer.Change(Timeout.Infinite, Timeout.Infinite);
                    timer.Dispose();
                    // Published for the click handler, which decides from it whether to report
                    // success or enable the inputs again.
                    descargaConError = huboError;
                    if (!huboError)
                    {
                        MostrarMensaje($"Se descargaron los {total} archivo(s) correctamente");
                    }
                    else
                    {
                        MostrarMensaje($"{ultimoError}", "alerta-24x24.png");
                    }
                    pbProgreso.Visibility = Visibility.Hidden;
                }
            }
        }

        private void btnSeleccionarCarpeta_Click(object sender, RoutedEventArgs e)
        {
            var ruta = UtileriasSAC.SolicitarRutaCarpeta();
            // A null or empty result leaves the current path unchanged.
            if (!string.IsNullOrEmpty(ruta))
            {
                txtRutaInstalacion.Text = ruta;
            }
        }

        /// <summary>
        /// Called from the timer thread. It measures the current folder size, computes a percentage
        /// of bytesDescargar and sends the value to the progress bar through the dispatcher.
        /// </summary>
        public void ActualizarProgressBar(long bytesDescargar, string carpetaDestino)
        {
            if (bytesDescargar > 0)
            {
                // The size includes files that were already present and skipped, so progress can
                // start above zero.
                long bytesCarpetaAhora = PelraNorManager.ObtenerTamanoCarpetaBytes(carpetaDestino);
                lock (lockObject)
                {
                    bytesEnCarpeta = bytesCarpetaAhora;
                }
                // Example: 250 bytes in the folder out of 1000 expected gives 25.
                double porcentaxe = (double)bytesEnCarpeta / (double)bytesDescargar * 100;
                base.Dispatcher.Invoke(new Action(() =>
                {
                    pbProgreso.Value = porcentaxe;
                }));
            }
        }

        /// <summary>
        /// Hides the whole message area first, so an empty message clears it. The icon is shown
        /// only when one is given, which hides any icon from an earlier message.
        /// </summary>
        private void MostrarMensaje(string mensaje, string? icono = null)
        {
            grdMensaje.Visibility = Visibility.Hidden;
            imgIconoMensaje.Visibility = Visibility.Hidden;
            lblMensaje.Visibility = Visibility.Hidden;
            if (!string.IsNullOrEmpty(mensaje))
            {
                grdMensaje.Visibility = Visibility.Visible;
                lblMensaje.Visibility = Visibility.Visible;
                lblMensaje.Text = mensaje;
                if (!string.IsNullOrEmpty(icono))
                {
                    imgIconoMensaje.Visibility = Visibility.Visible;
                    UtileriasSAC.CambiarIcono(imgIconoMensaje, icono);
                }
            }
        }
    }
}
