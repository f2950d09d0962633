/*
 * A WPF control that compares an app's local files against the latest file records in the database
 * and lists the files that need uploading. It then uploads them one by one to an S3 bucket and
 * registers each one under the current version. It can also download the latest recorded files
 * into a chosen folder. Inicializar stores the app, version and local configuration, then calls
 * CargarArchivos, which builds the shared archivos list that the upload methods read later. Status
 * messages go to ctrlEstatusArchivos keyed by each file's Guid, and Guid.Empty is used for
 * messages about the whole run.
 */
using AmazonApiHelper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;

namespace PelraNor.Modulos.VersionManager
{
    /// <summary>
    /// Lógica de interacción para ctrlSubirArchivos.xaml
    /// </summary>
    public partial class ctrlSubirArchivos : UserControl
    {
        /// <summary>
        /// The light or dark theme is applied both before and after InitializeComponent, so it
        /// reaches the control both without and with its XAML content loaded.
        /// </summary>
        public ctrlSubirArchivos()
        {
            Clases.Sistema.UtileriasSAC.AplicarTemaClaroUOscuroPorActualEnWindows(this);
            InitializeComponent();
            Clases.Sistema.UtileriasSAC.AplicarTemaClaroUOscuroPorActualEnWindows(this);
        }

        #region PROPIEDADES

        /// <summary>
        /// The app being shown; together with versionActual, Inicializar uses its Id to decide
        /// whether a reload is needed.
        /// </summary>
        Clases.AppInfo appActual = null;
        Clases.AppVersion versionActual = null;
        /// <summary>
        /// Local settings for the app. CarpetaArchivosApp is the base folder that is stripped from
        /// each file's folder after loading and prepended again when uploading.
        /// </summary>
        Clases.POCOS.ConfigAppInfoLocal configLocalActual = null;
        /// <summary>
        /// Files pending upload, rebuilt by CargarArchivos and read by both upload methods; after
        /// loading, each folder is relative to the base folder.
        /// </summary>
        List<Clases.AppArchivoVersion> archivos = null;
        /// <summary>
        /// Guids of successfully downloaded files, added under a lock because parallel download
        /// workers write to it at the same time.
        /// </summary>
        private List<Guid> guidsNotificar = new List<Guid>();
        /// <summary>
        /// False until the first complete Inicializar; btnActualizar_Click resets it to force a
        /// reload of the same app and version.
        /// </summary>
        bool inicializado = false;
        /// <summary>
        /// When true, CargarArchivos skips the database query, so no local file is filtered out as
        /// unchanged.
        /// </summary>
        private bool sobreescribirTodosArchivos = false;
        /// <summary>
        /// Set to true while CargarArchivos runs and back to false when it finishes.
        /// </summary>
        private bool subiendo = false;
        /// <summary>
        /// Static timer that polls the destination folder size during a download; it is created and
        /// disposed in btnTestDescargarArchivos_Click.
        /// </summary>
        private static System.Threading.Timer timer;
        /// <summary>
        /// Latest file records of the app from the database. It stays empty when
        /// sobreescribirTodosArchivos is true.
        /// </summary>
        private List<Clases.AppArchivoVersion> archivosVersionYaEnBD = new List<Clases.AppArchivoVersion>();

        #endregion

        #region METODOS

        /// <summary>
        /// Reloads only when the control is not yet initialized or the app or version Id differs,
        /// so repeated calls with the same pair do nothing. A null app or version also does
        /// nothing. The !inicializado check comes first, so appActual and versionActual are never
        /// dereferenced while still null. sobreescribirTodosArchivosP only takes effect when a
        /// reload happens.
        /// </summary>
        public async Task Inicializar(Clases.AppInfo app, Clases.AppVersion ver, bool sobreescribirTodosArchivosP = false)
        {
            if (app != null && ver != null)
            {
                if (!inicializado || appActual.Id != app.Id || ver.Id != versionActual.Id)
                {
                    appActual = app;
                    versionActual = ver;
                    sobreescribirTodosArchivos = sobreescribirTodosArchivosP;
                    // The configuration must be loaded before OnAppCambiado, because both it and
                    // CargarArchivos read CarpetaArchivosApp.
                    configLocalActual = Clases.Sistema.PelraNorManager.ObtenerConfiguracionLocal(app.Id);
                    await CargarApps();
                    await OnAppCambiado();
                    // Set only after loading completes, so if loading throws, the next call tries
                    // again.
                    inicializado = true;
                }
            }
        }


        /// <summary>
        /// Writes the app and version names into their labels. It contains no await, so it
        /// completes synchronously.
        /// </summary>
        private async Task CargarApps()
        {
            if(appActual != null)
            {
                lblNombreApp.Text = appActual.Nombre;
            }
            if (versionActual != null)
            {
                lblVersion.Text = versionActual.Nombre;
            }
        }

        /// <summary>
        /// Cuando cambie la app/version/entorno
        /// </summary>
        private async Task OnAppCambiado()
        {
            // Without an app nothing is shown or loaded. This relies on configLocalActual having
            // been set by Inicializar.
            if (appActual != null)
            {
                lblbucketS3.Text = appActual.BucketS3;
                lblCarpetaBaseApp.Text = configLocalActual.CarpetaArchivosApp;
                await CargarArchivos(appActual);
            }
        }

        /// <summary>
        /// Carga los archivos locales
        /// </summary>
        /// <param name="appActual"></param>
        /// <returns></returns>
        private async Task CargarArchivos(Clases.AppInfo appActual)
        {
            // Builds the upload list. It reads the local files, strips the base folder, drops
            // files whose latest database record has the same size and MD5 hash, and fills the
            // status grid and button caption.
            subiendo = true;
            // Clears the grid so rows from a previous app or version are not shown while loading.
            ctrlEstatusArchivos.dgProcesos.ItemsSource = null;
            MostrarCargando(true);
            //Obtenenmos los archivos locales por carpeta base
            archivos = await Clases.Sistema.PelraNorManager.ObtenerArchivosLocalFiltradosApp(appActual, 0);
            // Reset on every load, so a forced overwrite leaves it empty instead of keeping the
            // previous app's records.
            archivosVersionYaEnBD = new List<Clases.AppArchivoVersion>();

            if (!sobreescribirTodosArchivos)
            {
                // The database query runs on a thread pool thread so the UI thread stays
                // responsive while it waits.
                await Task.Run(() =>
                {
                    archivosVersionYaEnBD = Clases.Sistema.BDHelperSAC.AppArchivoVersion.ObtenerUltimosActualizados(appActual.Id);
                });
            }

            if (archivos != null && archivos.Count > 0)
            {
                //Quitamos la carpeta base a la carpeta del archivo
                foreach (var arch in archivos)
                {
                    // Replace removes every occurrence of the base folder text. For example, base
                    // C:\App and folder C:\App\bin becomes \bin, the form compared with database
                    // records and joined back onto the base when uploading.
                    arch.Archivo.Carpeta = arch.Archivo.Carpeta.Replace(configLocalActual.CarpetaArchivosApp, "");
                    // Each file is tied to the current version before comparison and upload.
                    arch.Version = versionActual;
                }
            }

            //Recorremos la tabla para ver los que si ya existen actualizados entonces no lo sincronizan
            if (archivosVersionYaEnBD != null && archivosVersionYaEnBD.Count > 0)
            {
                // Filtering happens only when database records exist; otherwise every local file
                // stays in the list.
                List<Clases.AppArchivoVersion> archivosAProcesar = new List<Clases.AppArchivoVersion>();
                foreach (var archLoc in archivos)
                {
                    //Si es obligatorio el archivo lo añadimos, ignoramos la verificación del if inferior
                    if(Clases.Sistema.PelraNorManager.ArchivosObligatorios!=null && Clases.Sistema.PelraNorManager.ArchivosObligatorios.Any(item=>item.Archivo.Carpeta+item.Archivo.Nombre == archLoc.Archivo.Carpeta + archLoc.Archivo.Nombre))
                    {
                        // Files in the mandatory list, matched by folder plus name, are kept even
                        // when unchanged.
                        archivosAProcesar.Add(archLoc);
                        continue;
                    }
                    //buscamos el archivo local, si lo encontramos y no tiene los hash md5 diferentes entonces omitimos de la subida
                    //Se usa el que más tenga id o el ultimo añadido
                    var archivosExiste = archivosVersionYaEnBD.Where(item => item.Archivo.Nombre == archLoc.Archivo.Nombre && item.Archivo.Carpeta == archLoc.Archivo.Carpeta).OrderByDescending(itemo=>itemo.Id).FirstOrDefault();
                    // Among records with the same folder and name, the one with the highest Id is
                    // compared. A local file is skipped only when such a record exists and size
                    // and MD5 hash are both unchanged; a file with no record is kept.
                    if (archivosExiste!=null && 
                        !Clases.Sistema.PelraNorManager.HayCambioTamanioOHashMD5EntreArchivos(archivosExiste, archLoc)
                        )
                    {
                        continue;
                    }
                    archivosAProcesar.Add(archLoc);
                }
                // The filtered list replaces archivos, so the upload methods only see files that
                // need work.
                archivos = archivosAProcesar;
            }

            // Grid rows are built from the filtered list, then the button caption shows its count
            // and size.
            var listadoInicial=ObtenerProcesosDeArchivos(archivos);
            ctrlEstatusArchivos.Inicializar(appActual, "Listado de Archivos '" + appActual.Nombre + "' por subir en la versión "+ versionActual.Nombre, "", listadoInicial);
            ActualizarPiePorArchivos(archivos);

            MostrarCargando(false);
            // Loading is finished, so the grid is re-enabled above and the flag cleared here.
            subiendo = false;
        }

        /// <summary>
        /// While loading, the main grid is disabled and dimmed and the loading image spins; passing
        /// false undoes all three.
        /// </summary>
        private void MostrarCargando(bool mostrar)
        {
            if (mostrar)
            {
                grdBase.IsEnabled = false;
                grdBase.Opacity = 0.5;
                PelraNor.Clases.Sistema.UtileriasSAC.IniciarAnimacionGirar(this, imgCargando);
            }
            else
            {
                grdBase.IsEnabled = true;
                grdBase.Opacity = 1;
                PelraNor.Clases.Sistema.UtileriasSAC.DetenerAnimacionGirar(this, imgCargando);

            }
        }

        /// <summary>
        /// Sizes are summed in bytes and divided by 1048576.0 so the result keeps its fraction. For
        /// example, 3 files totalling 5,242,880 bytes show a count of 3 and 5.00 MBs.
        /// </summary>
        private void ActualizarPiePorArchivos(List<Clases.AppArchivoVersion> archivosP) {          
            int cantArchivos = archivosP.Count;
            var totalMb = archivosP.Sum(item => item.TamanoEnBytes) / (1024 * 1024.0);
            lblBtnSubirArchivos.Text= $"Sibir {cantArchivos} Archivo(s), {totalMb.ToString("0.00")} MBs";
        }

        /// <summary>
        /// One row per file, labelled folder\name and carrying the file's Guid so later
        /// notifications update the right row. Each row starts in status Ninguno.
        /// </summary>
        private List<Clases.Sistema.ProcesoMostrar> ObtenerProcesosDeArchivos(List<Clases.AppArchivoVersion> archivos)
        {
            var procesos = new List<Clases.Sistema.ProcesoMostrar>();
            foreach (var arch in archivos)
            {
                var tam = arch.TamanoEnBytes / (1024 * 1024);
                procesos.Add(new Clases.Sistema.ProcesoMostrar(arch.Archivo.Carpeta + "\\" + arch.Archivo.Nombre, arch.Archivo.Nombre, true)
                {
                    Guid=arch.Guid,
                    EstatusProc= Enums.EstatusProceso.Ninguno
                });
            }
            return procesos;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        #endregion

        /// <summary>
        /// Uploads archivos one at a time with the same steps as ProcesarSubirArchivos, but without
        /// removing duplicates. Its upload failure message also includes S3Helper.UltimoError and
        /// the full local path. It stops at the first file that cannot be uploaded or registered.
        /// </summary>
        private async void btnTestSubirArchivos_Click(object sender, RoutedEventArgs e)
        {
            bool huboError = false;
            // Clears the previous database error so only errors from this run are reported.
            Clases.Sistema.BDHelperSAC.UltimoError = null;
            // The version carries its app into the verification and registration calls below.
            versionActual.App = appActual;
            // With no loaded files, the method warns and returns before touching the progress
            // bars.
            if (archivos == null || archivos.Count<=0)
            {
                MessageBox.Show("No se encontraron archivos locales cargados");
                return;
            }

            if (archivos != null && archivos.Count > 0)
            {
                var listadoProcesos = ObtenerProcesosDeArchivos(archivos);
                ctrlEstatusArchivos.Inicializar(appActual, "Subida de Archivos App '" + appActual.Nombre + "'", "Subiendo..", listadoProcesos);

                ActualizarPiePorArchivos(archivos);


                int conta = 0;
                int total = archivos.Count;
                // The version Id is the bucket folder and each file's Guid is the object key, so
                // all files of a version share one prefix.
                string carpetaBucket = versionActual.Id.ToString();

                pbProgresoTotal.Visibility = Visibility.Visible;
                pbProgresoArchivo.Visibility = Visibility.Visible;
                // The total bar counts files and advances by one per completed file.
                pbProgresoTotal.Maximum = total;
                pbProgresoTotal.Value = 0;
                pbProgresoArchivo.Value = 0;

                // Guid.Empty addresses the whole run rather than a single file row.
                ctrlEstatusArchivos.Notificar(Guid.Empty,new Clases.Sistema.NotificacionProgresoSAC { 
                    Mensaje=$"Se subirán {total} archivos"
                });

                ConfigS3 cfgS3 = new ConfigS3(appActual.BucketS3);

                foreach (var archivo in archivos)
                {
                    bool opSubidaCorrecta = false;

                    // Asks whether the file still needs uploading for this version, relaying its
                    // messages to the file's row. False means it is already present unchanged and
                    // is counted as done.
                    if (await Clases.Sistema.PelraNorManager.VerificarRequiereSubirOActualizarEnVersion(versionActual, archivo,
                        new Action<string>((mensaje) =>
                        {
                            ctrlEstatusArchivos.Notificar(archivo.Guid, new Clases.Sistema.NotificacionProgresoSAC { Mensaje = mensaje });
                        })
                    , true))
                    {                     
                        ctrlEstatusArchivos.Notificar(archivo.Guid, new Clases.Sistema.NotificacionProgresoSAC { Mensaje = $"Subiendo archivo '{archivo.Archivo.Nombre}' {conta + 1}/{total}" });
                        pbProgresoArchivo.Maximum = 100;
                        // Rebuilds the absolute local path from the base folder, the relative
                        // folder and the name.
                        string nomreArchivoRuta = configLocalActual.CarpetaArchivosApp + archivo.Archivo.Carpeta + "\\" + archivo.Archivo.Nombre;
                        // The progress callback sets the per-file bar through Dispatcher.Invoke so
                        // the control is updated on the UI thread.
                        if (await S3Helper.SubirArchivoAsync(cfgS3, carpetaBucket, nomreArchivoRuta,archivo.Guid.ToString(),
                            new Action<int>(
                                (porcentaje) =>
                                {
                                    this.Dispatcher.Invoke(() =>
                                    {
                                        pbProgresoArchivo.Value = porcentaje;
                                    });
                                }
                                )
                            ))
                        {
                            ctrlEstatusArchivos.Notificar(archivo.Guid, new Clases.Sistema.NotificacionProgresoSAC { Mensaje = "Registrando archivo '" + archivo.Archivo.Nombre+ "' en la base de datos..." });

                            //Tenemos que registrar el archivo en la BD
                            string urlArchivo = $"https://{appActual.BucketS3}.s3.{cfgS3.BucketRegion.SystemName}.amazonaws.com/{carpetaBucket}/{archivo.Guid.ToString()}";
                            // The file only succeeds once it is registered in the database with
                            // the object URL, built from bucket, region, version folder and Guid.
                            opSubidaCorrecta = await Clases.Sistema.PelraNorManager.RegistrarArchivoVersion(versionActual, archivo, urlArchivo);
                        }
                        else
                        {
                            // An upload failure marks the row and ends the loop, so later files
                            // are not attempted.
                            ctrlEstatusArchivos.Notificar(archivo.Guid, new Clases.Sistema.NotificacionProgresoSAC { Mensaje = $"No se pudo subir el archivo '{archivo.Archivo.Nombre}': {S3Helper.UltimoError} ({nomreArchivoRuta}) ",
                                HuboError = true });
                            huboError = true;
                            break;
                        }
                    }
                    else {                 
                        ctrlEstatusArchivos.Notificar(archivo.Guid, new Clases.Sistema.NotificacionProgresoSAC { Mensaje = "El archivo '"+ archivo.Archivo.Nombre + "' ya existe sin cambios, se omite el subirlo..." });
                        // An unchanged file counts as a success, so the counters still advance
                        // past it.
                        opSubidaCorrecta = true;
                    }



                    // On success the row is marked finished and the total bar and counter advance;
                    // otherwise the registration error is reported and the loop stops.
                    if (opSubidaCorrecta)
                    {
                        ctrlEstatusArchivos.Notificar(archivo.Guid, new Clases.Sistema.NotificacionProgresoSAC { 
                            Mensaje=$"Verificación/Registro/Subida de archivo '{archivo.Archivo.Nombre}' ({conta+1}/{total}) finalizado correctamente..", EsFinalizacion=true });
                        this.Dispatcher.Invoke(() =>
                        {
                            pbProgresoTotal.Value += 1;
                        });
                        conta++;
                    }
                    else
                    {
                        ctrlEstatusArchivos.Notificar(archivo.Guid, new Clases.Sistema.NotificacionProgresoSAC { Mensaje = "No se pudo registrar el archivo de versión '"+ archivo.Archivo.Nombre + "' en la base de datos..", HuboError=true });
                        if (!String.IsNullOrEmpty(Clases.Sistema.BDHelperSAC.UltimoError))
                        {
                            // The stored database error, when present, is added as a second
                            // message on the same row.
                            ctrlEstatusArchivos.Notificar(archivo.Guid, new Clases.Sistema.NotificacionProgresoSAC { Mensaje = "[ErrorBD]:"+ Clases.Sistema.BDHelperSAC.UltimoError, HuboError = true });
                        }
                        huboError = true;
                        break; //salimos porque hubo un error
                    }
                }
                // The summary is sent only when the loop ran to the end without errors.
                if (!huboError)
                {
                    ctrlEstatusArchivos.Notificar(Guid.Empty, new Clases.Sistema.NotificacionProgresoSAC
                    {
                        Mensaje=$"Se subieron los {total} archivo(s) correctamente", EsFinalizacion=true
                    });
                }
                // The bars are hidden both on success and after a failure.
                pbProgresoArchivo.Visibility = Visibility.Hidden;
                pbProgresoTotal.Visibility = Visibility.Hidden;
            }
            else
            {
                if (archivosVersionYaEnBD.Count>0)
                {
                    MessageBox.Show("Todos los archivos están actualizados");
                }
                else
                {
                    MessageBox.Show("No se encontraron archivos en la base de datos ni locales");
                }
            }
        }

        /// <summary>
        /// Asks for a destination folder, fetches the app's latest file records, and keeps those
        /// missing locally or whose modification date or size differs. It then downloads them in
        /// parallel from the version's bucket folder.
        /// </summary>
        private async void btnTestDescargarArchivos_Click(object sender, RoutedEventArgs e)
        {
            if (versionActual != null)
            {

                versionActual.App = appActual; //Le ponemos la app porque no le pusimos
                //----------Pedimos la carpeta destino
                var carpetaDestino = Clases.Sistema.UtileriasSAC.SolicitarRutaCarpeta();
                // An empty or cancelled folder choice stops the download before anything is
                // queried.
                if (!String.IsNullOrEmpty(carpetaDestino))
                {
                    //Recorremos los archivos de la versión acutal
                    List<Clases.AppArchivoVersion> ultimosArchivosBD = new List<Clases.AppArchivoVersion>();
                    bool huboError = false;
                    string? ultimoError = null;
                    long bytesVersion = 0;
                    // The database query, path rewriting and folder creation run off the UI
                    // thread.
                    await Task.Run(() =>
                    {
                        ultimosArchivosBD = Clases.Sistema.BDHelperSAC.AppArchivoVersion.ObtenerUltimosActualizados(appActual.Id);
                        // A null result is treated as an error; the list becomes empty so the
                        // later steps still run and the error is reported at the end.
                        if (ultimosArchivosBD == null)
                        {
                            ultimoError = Clases.Sistema.BDHelperSAC.UltimoError;
                            huboError = true;
                            ultimosArchivosBD = new List<Clases.AppArchivoVersion>();
                        }

                        if (ultimosArchivosBD != null && ultimosArchivosBD.Count > 0)
                        {
                            // The total uses every record before filtering and is the denominator
                            // for the download percentage.
                            bytesVersion = ultimosArchivosBD.Sum(item => item.TamanoEnBytes);
                            //Agregamos la carpeta destino a la carpeta del archivo
                            foreach (var arch in ultimosArchivosBD)
                            {
                                // The folder becomes absolute, for example destination D:\Out and
                                // folder \bin gives D:\Out\bin. That path is created here and is
                                // also compared with files found in the destination.
                                arch.Archivo.Carpeta = carpetaDestino + arch.Archivo.Carpeta;
                                arch.Version = versionActual;

                                //Creamos la carpeta si no existe
                                if (!System.IO.Directory.Exists(arch.Archivo.Carpeta))
                                {
                                    System.IO.Directory.CreateDirectory(arch.Archivo.Carpeta);
                                }
                            }

                            
                        }
                    });
                    // Files already in the destination, used to skip records that match on disk.
                    var archivosDestinoLocal = Clases.Sistema.PelraNorManager.ObtenerArchivosDesdeCarpeta(carpetaDestino);
                    //Recorremos los que si ya existen actualizados entonces no lo descargan
                    if (archivosDestinoLocal != null && archivosDestinoLocal.Count > 0)
                    {
                        //Reemplazamos ultimosArchivosBD por la lista filtrada
                        List<Clases.AppArchivoVersion> ultimosArchivosBDFiltrado = new List<Clases.AppArchivoVersion>();
                        // A record is kept when no local file matches its folder and name, or when
                        // the matching file's modification date or size differs.
                        foreach (var archLoc in ultimosArchivosBD)
                        {                          
                            var archivosExiste = archivosDestinoLocal.Where(item => item.Archivo.Nombre == archLoc.Archivo.Nombre && item.Archivo.Carpeta == archLoc.Archivo.Carpeta).OrderByDescending(itemo => itemo.Id).FirstOrDefault();
                            if (archivosExiste == null || (Clases.Sistema.PelraNorManager.HayCambioFechaModOTamanioEntreArchivos(archivosExiste, archLoc)))
                            {
                                ultimosArchivosBDFiltrado.Add(archLoc);
                            }
                        }
                        ultimosArchivosBD = ultimosArchivosBDFiltrado;
                    }
                    
                    //Hacemos el foreach a la version actual obtenida
                    int conta = 0;
                    // Counted after filtering, so the final message reports only files actually
                    // queued.
                    int total = ultimosArchivosBD.Count;
                    string carpetaBucket = versionActual.Id.ToString();


                    pbProgresoTotal.Visibility = Visibility.Visible;
                    pbProgresoArchivo.Visibility = Visibility.Visible;
                    // The download percentage is written to pbProgresoArchivo by
                    // ActualizarProgressBar.
                    pbProgresoTotal.Maximum = 100;
                    pbProgresoTotal.Value = 0;
                    pbProgresoArchivo.Value = 0;

                    // One grid row per file to download, keyed by Guid like the upload rows.
                    ctrlEstatusArchivos.Inicializar(appActual, "Descarga de Archivos '" + appActual.Nombre + "'", "Descargando...", ObtenerProcesosDeArchivos(ultimosArchivosBD));
                    
                    //Hacemos el timer
                    timer = new Timer(new TimerCallback((object? arg) =>
                    {
                        // The timer fires immediately and then every second. Each tick measures
                        // the destination folder, but only when there are bytes to download, which
                        // also avoids dividing by zero.
                        if (bytesVersion > 0)
                        {
                            ActualizarProgressBar(bytesVersion, carpetaDestino);
                        }
                    }), null, 0, 1000);

                    CancellationTokenSource cts = new CancellationTokenSource();
                    // At most ten downloads run at once, and all of them share the token that cts
                    // cancels.
                    ParallelOptions po = new ParallelOptions
                    {
                        MaxDegreeOfParallelism = 10,
                        CancellationToken = cts.Token
                    };
                    try
                    {
                        ConfigS3 cfgS3 = new ConfigS3(appActual.BucketS3);
                        // Each worker downloads one file. Once any worker has set huboError, later
                        // workers cancel the loop instead of starting, and the cancellation
                        // surfaces as an exception caught below.
                        await Parallel.ForEachAsync(ultimosArchivosBD, po, async (Clases.AppArchivoVersion archivo, CancellationToken canTkn) =>
                        {
                            string rutaArchivoDestino = archivo.Archivo.Carpeta + "\\" + archivo.Archivo.Nombre;
                            if (huboError)
                            {
                                cts.Cancel();
                                return;
                            }
                            // The per-file percentage is ignored, since overall progress comes
                            // from the folder size measured by the timer.
                            if (await AmazonApiHelper.S3Helper.DescargarArchivoAsync(cfgS3, carpetaBucket, archivo.Guid.ToString(), rutaArchivoDestino,
                                new Action<int>((int porcentaje) =>
                                {
                                    return;
                                }), null))
                            {
                                
                                // Set the last write time
                                File.SetLastWriteTime(rutaArchivoDestino, archivo.FechaModificacion);

                                // Under the lock, each downloaded file's Guid is appended to
                                // guidsNotificar.
                                lock (guidsNotificar)
                                {
                                    guidsNotificar.Add(archivo.Guid);
                                }


                            }
                            else
                            {
                                // Several failing workers can each overwrite this message; the
                                // last write is the one reported.
                                ultimoError = "No se pudo descargar el archivo '" + archivo.Archivo.Nombre + "'";
                                huboError = true;
                            }

                            conta += 1;
                        });
                    }
                    catch (Exception ex)
                    {
                        // The first recorded download error is kept; otherwise the exception
                        // message, such as the cancellation, is reported.
                        if (!huboError) ultimoError = ex.Message;
                        huboError = true;
                    }
                    // The timer is stopped before disposal so no further ticks are scheduled.
                    timer.Change(Timeout.Infinite, Timeout.Infinite);
                    timer.Dispose();
                    if (!huboError)
                    {
                        ctrlEstatusArchivos.Notificar(Guid.Empty, new Clases.Sistema.NotificacionProgresoSAC { Mensaje = $"Se descargaron los {total} archivo(s) correctamente", EsFinalizacion = true });
                    }
                    else
                    {
                        // On error only the single stored message is reported, not one per file.
                        ctrlEstatusArchivos.Notificar(Guid.Empty, new Clases.Sistema.NotificacionProgresoSAC { Mensaje = ultimoError, HuboError = true });
                    }
                    pbProgresoArchivo.Visibility = Visibility.Hidden;
                    pbProgresoTotal.Visibility = Visibility.Hidden;
                }

            }
        }

        /// <summary>
        /// Lock object guarding the static bytesEnCarpeta value.
        /// </summary>
        private static Object lockObject = new Object();
        /// <summary>
        /// Latest measured size of the destination folder, shared by all instances because it is
        /// static.
        /// </summary>
        private static long bytesEnCarpeta = 0;
        /// <summary>
        /// Runs on the timer's pool thread. It measures the whole destination folder, so files
        /// already there before the download count too. For example, 30 MB in the folder against
        /// 120 MB expected gives 25. The bar is set through Dispatcher.Invoke to reach the UI
        /// thread.
        /// </summary>
        public void ActualizarProgressBar(long bytesDescargar, string carpetaDestino)
        {
            if (bytesDescargar > 0)
            {
                long bytesCarpeta=Clases.Sistema.PelraNorManager.ObtenerTamanoCarpetaBytes(carpetaDestino);
                lock (lockObject)
                {
                    bytesEnCarpeta = bytesCarpeta;
                }
                var porcentaje = ((double)bytesEnCarpeta / (double)bytesDescargar) * 100;
                this.Dispatcher.Invoke(() =>
                {
                    pbProgresoArchivo.Value=porcentaje;
                });
            }
        }

        private async void btnSubirArchivos_Click(object sender, RoutedEventArgs e)
        {
            // The button simply runs the upload in interactive mode, ignoring the returned result.
            await ProcesarSubirArchivos();
        }

        /// <summary>
        /// Procesa la subida de archivos
        /// </summary>
        /// <returns>True=si se subieron correctamente, False=si hubo un error</returns>
        public async Task<bool> ProcesarSubirArchivos(bool desatendido=false)
        {
            // With desatendido true no message boxes appear, so the upload can run without a user.
            // It returns false when the list is empty or at the first upload or registration
            // failure. It returns true when every file was uploaded and registered or skipped as
            // unchanged.
            bool huboError = false;
            Clases.Sistema.BDHelperSAC.UltimoError = null;
            // The version carries its app into the verification and registration calls below.
            versionActual.App = appActual;
            if (archivos == null || archivos.Count <= 0)
            {
                if(!desatendido)
                    MessageBox.Show("No se encontraron archivos locales cargados");
                return false;
            }

            if (archivos != null && archivos.Count > 0)
            {
                var listadoProcesos = ObtenerProcesosDeArchivos(archivos);
                ctrlEstatusArchivos.Inicializar(appActual, "Subida de Archivos App '" + appActual.Nombre + "'", "Subiendo..", listadoProcesos);

                ActualizarPiePorArchivos(archivos);


                int conta = 0;
                int total = archivos.Count;
                string carpetaBucket = versionActual.Id.ToString();

                pbProgresoTotal.Visibility = Visibility.Visible;
                pbProgresoArchivo.Visibility = Visibility.Visible;
                pbProgresoTotal.Maximum = total;
                pbProgresoTotal.Value = 0;
                pbProgresoArchivo.Value = 0;

                // Duplicates by folder plus name are dropped, keeping the first. total was counted
                // before this, so 5 entries with one duplicate show progress 1/5 through 4/5.
                archivos = archivos.DistinctBy(item=>item.Archivo.Carpeta+item.Archivo.Nombre).ToList(); //Nos aseguramos evitar los duplicados
                
                ctrlEstatusArchivos.Notificar(Guid.Empty, new Clases.Sistema.NotificacionProgresoSAC
                {
                    Mensaje = $"Se subirán {total} archivos"
                });

                // One S3 configuration for the app's bucket serves every file in the loop.
                ConfigS3 cfgS3 = new ConfigS3(appActual.BucketS3);

                foreach (var archivo in archivos)
                {
                    bool opSubidaCorrecta = false;

                    // False means the file is already in the version unchanged, and it is treated
                    // as done.
                    if (await Clases.Sistema.PelraNorManager.VerificarRequiereSubirOActualizarEnVersion(versionActual, archivo,
                        new Action<string>((mensaje) =>
                        {
                            ctrlEstatusArchivos.Notificar(archivo.Guid, new Clases.Sistema.NotificacionProgresoSAC { Mensaje = mensaje });
                        })
                    , true))
                    {                     
                        ctrlEstatusArchivos.Notificar(archivo.Guid, new Clases.Sistema.NotificacionProgresoSAC { Mensaje = $"Subiendo archivo '{archivo.Archivo.Nombre}' {conta + 1}/{total}" });
                        pbProgresoArchivo.Maximum = 100;
                        // Uploads from the absolute path to the key Guid under the version folder,
                        // with progress marshalled to the UI thread.
                        if (await S3Helper.SubirArchivoAsync(cfgS3, carpetaBucket, configLocalActual.CarpetaArchivosApp + archivo.Archivo.Carpeta + "\\" + archivo.Archivo.Nombre, archivo.Guid.ToString(),
                            new Action<int>(
                                (porcentaje) =>
                                {
                                    this.Dispatcher.Invoke(() =>
                                    {
                                        pbProgresoArchivo.Value = porcentaje;
                                    });
                                }
                                )
                            ))
                        {
                            ctrlEstatusArchivos.Notificar(archivo.Guid, new Clases.Sistema.NotificacionProgresoSAC { Mensaje = "Registrando archivo '" + archivo.Archivo.Nombre + "' en la base de datos..." });

                            //Tenemos que registrar el archivo en la BD
                            string urlArchivo = $"https://{appActual.BucketS3}.s3.{cfgS3.BucketRegion.SystemName}.amazonaws.com/{carpetaBucket}/{archivo.Guid.ToString()}";
                            // The file's success now depends on the database registration with the
                            // object URL.
                            opSubidaCorrecta = await Clases.Sistema.PelraNorManager.RegistrarArchivoVersion(versionActual, archivo, urlArchivo);
                        }
                        else
                        {
                            // An upload failure marks the row and stops the loop with a false
                            // result.
                            ctrlEstatusArchivos.Notificar(archivo.Guid, new Clases.Sistema.NotificacionProgresoSAC
                            {
                                Mensaje = "No se pudo subir el archivo '" + archivo.Archivo.Nombre + "' ",
                                HuboError = true
                            });
                            huboError = true;
                            break;
                        }
                    }
                    else
                    {
                        // An unchanged file counts as a success, so the counters still advance
                        // past it.
                        ctrlEstatusArchivos.Notificar(archivo.Guid, new Clases.Sistema.NotificacionProgresoSAC { Mensaje = "El archivo '" + archivo.Archivo.Nombre + "' ya existe sin cambios, se omite el subirlo..." });
                        opSubidaCorrecta = true;
                    }

                    if (opSubidaCorrecta)
                    {
                        ctrlEstatusArchivos.Notificar(archivo.Guid, new Clases.Sistema.NotificacionProgresoSAC
                        {
                            Mensaje = $"Verificación/Registro/Subida de archivo '{archivo.Archivo.Nombre}' ({conta + 1}/{total}) finalizado correctamente..",
                            EsFinalizacion = true
                        });
                        this.Dispatcher.Invoke(() =>
                        {
                            pbProgresoTotal.Value += 1;
                        });
                        conta++;
                    }
                    else
                    {
                        // A registration failure is reported, with the stored database error when
                        // present, and ends the loop.
                        ctrlEstatusArchivos.Notificar(archivo.Guid, new Clases.Sistema.NotificacionProgresoSAC
                        {
                            Mensaje = "No se pudo registrar el archivo de versión '" + archivo.Archivo.Nombre + "' en la base de datos..",
                            HuboError = true
                        });
                        if (!String.IsNullOrEmpty(Clases.Sistema.BDHelperSAC.UltimoError))
                        {
                            ctrlEstatusArchivos.Notificar(archivo.Guid, new Clases.Sistema.NotificacionProgresoSAC
                            {
                                Mensaje = "[ErrorBD]:"+ Clases.Sistema.BDHelperSAC.UltimoError,
                                HuboError = true
                            });
                        }
                        huboError = true;
                        break; //salimos porque hubo un error
                    }
                }
                // The summary is sent only when every file succeeded.
                if (!huboError)
                {
                    ctrlEstatusArchivos.Notificar(Guid.Empty, new Clases.Sistema.NotificacionProgresoSAC
                    {
                        Mensaje = $"Se subieron los {total} archivo(s) correctamente",
                        EsFinalizacion = true
                    });
                }
                pbProgresoArchivo.Visibility = Visibility.Hidden;
                pbProgresoTotal.Visibility = Visibility.Hidden;
                // True only when the loop ran to the end without a failure.
                return !huboError;
            }
            else
            {
                if (archivosVersionYaEnBD.Count>0)
                {
                    if (!desatendido)
                        MessageBox.Show("Todos los archivos están actualizados");
                }
                else
                {
                    if (!desatendido)
                        MessageBox.Show("No se encontraron archivos en la base de datos ni locales");
                }
            }
            return false;
        }

        /// <summary>
        /// Clears inicializado so Inicializar reloads the current app and version. The default
        /// argument is passed, so sobreescribirTodosArchivos goes back to false.
        /// </summary>
        private async void btnActualizar_Click(object sender, RoutedEventArgs e)
        {
            inicializado = false;
            await Inicializar(appActual, versionActual);
        }
    }
}
