/*
 * Manages an app's local files: the user picks an app from a combo, which shows its S3 bucket and
 * locally configured folder, and the conditions editor is loaded for it. `Inicializar` loads the
 * app list off the UI thread, selects the app it was given, then loads the configuration. The
 * `inicializado` flag keeps the combo's SelectionChanged from loading configuration before that
 * finishes. Load Files reads and condition-filters the folder on a background task, then sorts,
 * text-filters and logs each file through the Dispatcher and shows a count and size total. Save
 * stores the folder path in the app's local configuration.
 */
using PelraNor.Clases;
using PelraNor.Clases.POCOS;
using PelraNor.Clases.Sistema;
using System.Windows.Controls;

namespace PelraNor.Modulos.Archivos
{
    /// <summary>
    /// Interaction logic for ctrlAdminArchivos.xaml
    /// </summary>
    public partial class ctrlAdminArchivos : UserControl
    {
        /// <summary>
        /// The app given to the last `Inicializar`. It picks the combo entry by `Identificador` and
        /// detects an app change by `Id`.
        /// </summary>
        private AppInfo appActual = null;
        /// <summary>
        /// Stays false while `CargarCombos` sets `ItemsSource` and `SelectedItem`, which raise
        /// SelectionChanged, so those events do not load configuration early.
        /// </summary>
        private bool inicializado = false;

        public ctrlAdminArchivos()
        {
            UtileriasSAC.AplicarTemaClaroUOscuroPorActualEnWindows(this);
            InitializeComponent();
            UtileriasSAC.AplicarTemaClaroUOscuroPorActualEnWindows(this);
        }


        private void btnSeleccionarRutaCarpetaApp_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var ruta = UtileriasSAC.SolicitarRutaCarpeta();
            // A null or empty result leaves the current path unchanged.
            if (!string.IsNullOrEmpty(ruta))
            {
                txtRutaCarpetaApp.Text = ruta;
            }
        }

        private void CargarConfiguracion()
        {
            var appSel = cboApp.SelectedItem as AppInfo;
            if (appSel != null)
            {
                txtBucket.Text = appSel.BucketS3;
                var cfgLocal = PelraNorManager.ObtenerConfiguracion();
                // A local configuration without `ConfigsApps` gets an empty list here so the
                // lookup below can run.
                if (cfgLocal.ConfigsApps == null)
                {
                    cfgLocal.ConfigsApps = [];
                }
                var cfgApp = cfgLocal.ConfigsApps.Where(item => item.idAppInfo == appSel.Id).FirstOrDefault();
                // With no entry for this app, the textbox keeps whatever path it already held,
                // possibly the previous app's.
                if (cfgApp != null)
                {
                    txtRutaCarpetaApp.Text = cfgApp.CarpetaArchivosApp;
                }
                ctrlCondArchivosCarpetas.Inicializar(appSel);
            }
        }
        
        private async void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Runs only the first time, or when an app with a different `Id` is passed; passing the
        /// same app again does nothing.
        /// </summary>
        public async void Inicializar(AppInfo appP)
        {
            if (!inicializado || (appActual != null && appActual.Id != appP.Id))
            {
                appActual = appP;

                // Awaited so the combo holds its selection before the configuration is read from
                // it.
                await CargarCombos();

                CargarConfiguracion();

                inicializado = true;
            }
        }

        private async System.Threading.Tasks.Task CargarCombos()
        {
            List<AppInfo> appsTmp = null;
            // The database query runs on the thread pool and fills the captured local, which is
            // read back on the UI thread after the await.
            await System.Threading.Tasks.Task.Run(() =>
            {
                appsTmp = BDHelperSAC.AppInfo.ObtenerLista();
            });
            if (appsTmp != null && appsTmp.Count > 0)
            {
                cboApp.ItemsSource = appsTmp;
                // The match is by `Identificador`. With no match the index is -1, and the code
                // falls back to the first app.
                cboApp.SelectedItem = ((List<AppInfo>)cboApp.ItemsSource).Where(item => item.Identificador == appActual.Identificador).FirstOrDefault();
                if (cboApp.SelectedIndex < 0)
                {
                    cboApp.SelectedIndex = 0;
                }
            }
        }

        private async void btnCargarArchivos_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            List<AppArchivoVersion> archivos = [];
            var appSel = cboApp.SelectedItem as AppInfo;
            if (appSel == null)
            {
                return;
            }
            btnCargarArchivos.IsEnabled = false;
            lblBtnCargarArchivos.Text = "...";
            lblPieArchivos.Text = "...";
            txtLog.Clear();
            // The path is read on the UI thread before the background task, because worker threads
            // cannot read WPF controls.
            var carpeta = txtRutaCarpetaApp.Text;
            await System.Threading.Tasks.Task.Run(() =>
            {
                // The app is reloaded by `Id` so that conditions saved in the editor since the
                // combo was filled take part in the filtering.
                appSel = BDHelperSAC.AppInfo.Buscar(appSel.Id);
                archivos = PelraNorManager.ObtenerArchivosDesdeCarpeta(carpeta);
                archivos = PelraNorManager.FiltrarArchivosPorCondicionesCarpetasApp(appSel, carpeta, archivos);
            });
            int contaArchivos = 0;
            long tamanioBytesTotal = 0;

            // Stays 0, by modification date, when no radio button is checked.
            int tipoOrden = 0;
            // Lowercasing both sides below makes the filter a case-insensitive substring match on
            // the file name or folder.
            string filtro = txtFiltro.Text?.ToLower() ?? "";
            if (rdbOrdFechaModificacion.IsChecked.GetValueOrDefault(false))
            {
                tipoOrden = 0;
            }
            else if (rdbOrdTamanio.IsChecked.GetValueOrDefault(false))
            {
                tipoOrden = 1;
            }
            else if (rdbOrdNombreArchivo.IsChecked.GetValueOrDefault(false))
            {
                tipoOrden = 2;
            }
            await System.Threading.Tasks.Task.Run(() =>
            {
                switch (tipoOrden)
                {
                    case 0:
                        // Newest first; case 1 sorts largest first and case 2 sorts by name
                        // ascending.
                        archivos = archivos.OrderByDescending(item => item.FechaModificacion).ToList();
                        break;
                    case 1:
                        archivos = archivos.OrderByDescending(item => item.TamanoEnBytes).ToList();
                        break;
                    case 2:
                        archivos = archivos.OrderBy(item => item.Archivo.Nombre).ToList();
                        break;
                }
                if (!string.IsNullOrEmpty(filtro))
                {
                    archivos = archivos.Where(item => item.Archivo.Nombre.ToLower().Contains(filtro) ||
                            item.Archivo.Carpeta.ToLower().Contains(filtro)).ToList();
                }
                foreach (var archivo in archivos)
                {
                    // For example, 1,572,864 bytes / 1024 / 1024 = 1.50 MB.
                    var tamanioMBArchivo = archivo.TamanoEnBytes / 1024.0 / 1024.0;
                    // `Invoke` blocks the worker until the UI thread has appended each line, so
                    // the lines keep the sorted order.
                    this.Dispatcher.Invoke(() =>
                    {
                        // `Replace` strips the root folder text from the file's folder, so each
                        // line shows a path relative to the chosen folder.
                        txtLog.Text += $"{archivo.Archivo.Carpeta.Replace(carpeta, "")}\\{archivo.Archivo.Nombre} " +
                            $"- {archivo.FechaModificacion} " +
                            $"- ({archivo.TamanoEnBytes} bytes) " +
                            $"- ({tamanioMBArchivo.ToString("0.00")} MB) " +
                            $" {Environment.NewLine}";
                    });
                    // The counters are updated on the worker and read after the await completes.
                    contaArchivos++;
                    tamanioBytesTotal += archivo.TamanoEnBytes;
                }
            });
            var tamanMBFinal = tamanioBytesTotal / (1024.0 * 1024.0);
            btnCargarArchivos.IsEnabled = true;
            lblBtnCargarArchivos.Text = "Cargar Archivos";
            lblPieArchivos.Text = $"{contaArchivos} archivo(s), {tamanMBFinal.ToString("0.00")}" + " MBs";
        }

        private void btnGuardar_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var appSel = cboApp.SelectedItem as AppInfo;
            if (appSel != null)
            {
                // The lambda receives the app's local configuration entry, sets its folder path
                // and returns it; the boolean result selects the message shown.
                if (PelraNorManager.ActualizarConfiguracionLocal(appSel, (configLocActual) =>
                {
                    configLocActual.CarpetaArchivosApp = txtRutaCarpetaApp.Text;
                    return configLocActual;
                })
                    )
                {
                    System.Windows.MessageBox.Show("Configuración default guardada correctamente", "Guardar configuración",
                        System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                } else
                {
                    System.Windows.MessageBox.Show("No se pudo guardar", "Guardar configuración",
                        System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                }
            }
            else
            {
                System.Windows.MessageBox.Show("No se pudo obtener la app seleccionada", "Guardar configuración",
                        System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
            }
        }

        private void cboApp_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Events raised while `Inicializar` fills the combo are ignored, since it loads
            // configuration itself afterwards.
            if (inicializado)
            {
                CargarConfiguracion();
            }
        }

        private void btnAbrirCarpetaApp_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            UtileriasSAC.EjecutarProcess(txtRutaCarpetaApp.Text);
        }
    }
}
