/*
 * A WPF control that lists the build commands stored for one app, marks which of them are
 * selected, and edits, saves, deletes and test-runs them. Inicializar must run first, because it
 * sets appActual, which every other handler reads. Loading reads the app's commands from
 * BDHelperSAC on a background task and ticks each one from the app's local configuration. Ticking
 * a row writes the choice back to that configuration. The edit boxes write into comandoActual,
 * which Guardar_Click saves, and ObtenerComandos hands the ticked commands to the caller.
 */
using PelraNor.Clases;
using PelraNor.Clases.POCOS;
using PelraNor.Clases.Sistema;
using RalnoNex.Clases.POCOS;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace PelraNor.Modulos.VersionManager
{
    /// <summary>
    /// Interaction logic for ctrlComandosCompilacion.xaml
    /// </summary>
    public partial class ctrlComandosCompilacion : UserControl
    {
        /// <summary>
        /// Grid rows, sorted by Orden when loaded; each row keeps Orden as text in Propiedad1,
        /// which Nuevo_Click reads to choose the next order.
        /// </summary>
        ObservableCollection<SeleccionarElemento<AppComandoCompilacion>> comandos = null;
        /// <summary>
        /// Command shown in the edit boxes; after a row is selected it is that row's own Elemento
        /// instance, not a copy.
        /// </summary>
        AppComandoCompilacion comandoActual = null;
        AppInfo appActual = null;
        /// <summary>
        /// Reassigned for every command that ObtenerComandoSeleccionado checks, so it holds the
        /// configuration read by the last check.
        /// </summary>
        ConfigAppInfoLocal configLocalActual;
        /// <summary>
        /// True once the first load finishes; chkSeleccionado_Checked writes nothing before that.
        /// </summary>
        bool inicializado = false;
        /// <summary>
        /// Set while this instance is initializing and for 2.5 seconds after its last load.
        /// </summary>
        bool inicializando = false;
        /// <summary>
        /// True while Inicializar awaits the load, so that a second Inicializar call in that window
        /// returns without doing anything.
        /// </summary>
        bool cargando = false;
        /// <summary>
        /// Counts loads so that only the most recent load's delayed task re-enables the grid.
        /// </summary>
        int generacionCarga = 0;
        public bool Inicializado { get { return inicializado; } set { inicializado = value; } }
        public bool Cargando { get { return cargando; } }
        /// <summary>
        /// Runs the given commands for the app (ctrlVersionManager.IniciarCompilacion, which shows
        /// their output in its status list) and returns whether they finished correctly.
        /// </summary>
        public Func<AppInfo, List<AppComandoCompilacion>, Task<bool>> OnProbar { get; set; }

        public ctrlComandosCompilacion()
        {
            UtileriasSAC.AplicarTemaClaroUOscuroPorActualEnWindows(this);
            InitializeComponent();
            UtileriasSAC.AplicarTemaClaroUOscuroPorActualEnWindows(this);
        }

        /// <summary>
        /// Does nothing for a null app, while a load is running, or when the same app id is already
        /// loaded.
        /// </summary>
        public async Task Inicializar(AppInfo app)
        {
            if (app != null && !cargando)
            {
                if (appActual == null || appActual.Id != app.Id)
                {
                    inicializando = true;
                    dgComandos.IsEnabled = false;
                    dgComandos.Opacity = 0.50;
                    if (!inicializado || appActual.Id != app.Id)
                    {
                        cargando = true;
                        appActual = app;
                        await CargarApps();
                        this.appActual = app;
                        await OnAppCambiado();
                        cargando = false;
                        this.inicializado = true;
                        // The grid stays disabled, and checkbox events stay ignored, for 2.5
                        // seconds after the last load, which gives the grid time to create its rows and
                        // raise their binding events first. The flag is cleared and the grid is
                        // re-enabled through the Dispatcher.
                        var generacion = ++generacionCarga;
                        _ = Task.Run(async () =>
                          {
                              await Task.Delay(2500);
                              this.Dispatcher.Invoke(() =>
                                {
                                    // Example: load 1 takes generation 1, and load 2 starts 1
                                    // second later with generation 2. Load 1's task then sees 1 !=
                                    // 2 and returns, so the grid stays disabled until load 2's
                                    // task runs 2.5 seconds after load 2.
                                    if (generacion != generacionCarga)
                                    {
                                        return;
                                    }
                                    inicializando = false;
                                    dgComandos.IsEnabled = true;
                                    dgComandos.Opacity = 1.0;
                                });
                          });

                    }
                }
            }
        }

        /// <summary>
        /// Only writes the app's name into lblNombreApp; nothing else is loaded here.
        /// </summary>
        async Task CargarApps()
        {
            if (appActual != null)
            {
                this.lblNombreApp.Text = appActual.Nombre;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private async Task OnAppCambiado()
        {
            if (appActual != null)
            {
                await CargarComandos(appActual);
            }
        }

        /// <summary>
        /// While inicializando is set, the grid's enabled state is left to Inicializar's delayed
        /// task; otherwise the grid is dimmed here and restored at the end.
        /// </summary>
        private async Task CargarComandos(AppInfo appSel)
        {
            if (!inicializando)
            {
                dgComandos.IsEnabled = false;
                dgComandos.Opacity = 0.30;
            }
            lblCargandoGrid.Visibility = Visibility.Visible;
            List<AppComandoCompilacion>? comandosTmp = null;
            // The query runs on a thread-pool task so that the UI thread stays free; its filter
            // text is appended as " and IdApp = <id>".
            await Task.Run(() =>
            {
                comandosTmp = BDHelperSAC.AppComandoCompilacion.ObtenerLista($" and IdApp = {appSel.Id}");
            });

            if (comandosTmp != null)
            {
                // Seleccionado comes from the local configuration, so ticks survive reloads even
                // though the database holds no selection.
                var f = comandosTmp.Select(item => new SeleccionarElemento<AppComandoCompilacion>()
                {
                    Descripcion = item.Comando,
                    Elemento = item,
                    Nombre = item.Nombre,
                    Id = item.Id.ToString(),
                    Seleccionado = ObtenerComandoSeleccionado(item.Id),
                    Propiedad1 = item.Orden.ToString()
                }).ToList();

                this.comandos = new ObservableCollection<SeleccionarElemento<AppComandoCompilacion>>(f.OrderBy(item => item.Elemento.Orden));
            }
            else
            {
                // On a failed query comandos is left as it was, so the grid rebinds to the
                // previous list, which is null before the first successful load.
                System.Windows.MessageBox.Show(BDHelperSAC.UltimoError);
            }
            this.dgComandos.ItemsSource = comandos;
            lblCargandoGrid.Visibility = Visibility.Hidden;
            if (!inicializando)
            {
                dgComandos.IsEnabled = true;
                dgComandos.Opacity = 1.00;
            }

        }

        /// <summary>
        /// Rereads the app's local configuration and returns true only if some entry has this id
        /// with Item2 true; a missing or empty list gives false.
        /// </summary>
        private bool ObtenerComandoSeleccionado(int idComando)
        {
            configLocalActual = PelraNorManager.ObtenerConfiguracionLocal(appActual.Id);
            return configLocalActual.ComandosSeleccionados != null && configLocalActual.ComandosSeleccionados.Count > 0 && configLocalActual.ComandosSeleccionados.Any(item => item.Item1 == idComando && item.Item2);
        }

        /// <summary>
        /// The new order is one above the highest order shown; for example, orders 1, 3 and 7 give
        /// 8, and an empty grid gives 1.
        /// </summary>
        private void Nuevo_Click(object sender, RoutedEventArgs e)
        {
            comandoActual = new AppComandoCompilacion();
            comandoActual.Orden = comandos != null && comandos.Count > 0
                ? Convert.ToByte(comandos.Max(item => Convert.ToByte(item.Propiedad1)) + 1)
                : (byte)1;
            CargarAppComandoCompilacion(comandoActual);
        }

        /// <summary>
        /// A null command leaves the boxes as they are; any other command, including a new one with
        /// Id 0, enables Guardar.
        /// </summary>
        private void CargarAppComandoCompilacion(AppComandoCompilacion comando)
        {
            if (comando != null)
            {
                lblId.Text = comando.Id.ToString();
                txtNombre.Text = comando.Nombre;
                txtComando.Text = comando.Comando;
                txtOrden.Text = comando.Orden.ToString();
                btnGuardar.IsEnabled = true;

            }
        }

        /// <summary>
        /// The byte check rejects an empty box or text such as "300", since only 0 to 255 parse.
        /// </summary>
        private void Guardar_Click(object sender, RoutedEventArgs e)
        {
            if (!byte.TryParse(txtOrden.Text, out _))
            {
                System.Windows.MessageBox.Show("El orden debe ser un número entre 0 y 255", "Alta de Versión", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            var comando = ObtenerComando();
            var respuesta = BDHelperSAC.AppComandoCompilacion.Guardar(comando);
            // A positive result is the saved row's id; it is stored on comandoActual, and the list
            // and the edit boxes are reloaded so that lblId shows it.
            if (respuesta > 0)
            {
                comandoActual = comando;
                this.comandoActual.Id = respuesta;
                CargarComandos(this.appActual);
                CargarAppComandoCompilacion(comandoActual);
                System.Windows.MessageBox.Show("Versión guardada correctamente", "Alta de Versión", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                System.Windows.MessageBox.Show(BDHelperSAC.UltimoError, "Alta de Versión", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Writes the boxes into the existing comandoActual rather than a new object, so a command
        /// picked from the grid has its row's Elemento changed even if the save then fails.
        /// </summary>
        AppComandoCompilacion ObtenerComando()
        {
            if (comandoActual == null)
            {
                comandoActual = new AppComandoCompilacion();
                comandoActual.Id = 0;
            }
            comandoActual.Nombre = txtNombre.Text;
            comandoActual.Comando = txtComando.Text;
            comandoActual.App = appActual;
            // Only digits can be typed into txtOrden, and Guardar_Click checks the text before
            // this conversion.
            comandoActual.Orden = Convert.ToByte(txtOrden.Text);
            return comandoActual;
        }

        private void EliminarButton_Click(object sender, RoutedEventArgs e)
        {
            // The row acted on is the row whose Eliminar button was clicked, falling back to the
            // grid's selected row. If there is neither, the click does nothing.
            var selec = (sender as FrameworkElement)?.DataContext as SeleccionarElemento<AppComandoCompilacion> ?? dgComandos.SelectedItem as SeleccionarElemento<AppComandoCompilacion>;
            if (selec != null)
            {
                var sel = selec.Elemento;
                if (sel != null)
                {
                    if (System.Windows.MessageBox.Show("¿Confirmar Eliminar el comando '" + sel.Nombre + "'?", "Eliminar Comando Compilación", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        if (BDHelperSAC.AppComandoCompilacion.Eliminar(sel.Id))
                        {
                            // After the delete the grid is reloaded and the boxes are reset to a
                            // blank command with Guardar disabled, so the deleted command cannot
                            // be saved again from the boxes.
                            CargarComandos(this.appActual);
                            System.Windows.MessageBox.Show("Comando Compilación eliminada correctamente", "Eliminar Comando Compilación", MessageBoxButton.OK, MessageBoxImage.Information);
                            comandoActual = new AppComandoCompilacion();
                            CargarAppComandoCompilacion(comandoActual);
                            btnGuardar.IsEnabled = false;
                        }
                        else
                        {
                            System.Windows.MessageBox.Show(BDHelperSAC.UltimoError, "Eliminar Comando Compilación", MessageBoxButton.OK, MessageBoxImage.Warning);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Selecting a row makes its command the one that Guardar_Click will modify and save.
        /// </summary>
        private void dgComandos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (dgComandos.SelectedItem != null)
            {
                var selec = dgComandos.SelectedItem as SeleccionarElemento<AppComandoCompilacion>;
                if (selec != null)
                {
                    comandoActual = selec.Elemento;
                    CargarAppComandoCompilacion(comandoActual);
                }
            }
        }

        /// <summary>
        /// Runs the command as typed in the boxes, saved or not, without changing the grid's one.
        /// </summary>
        private async void btnTest_Click(object sender, RoutedEventArgs e)
        {
            if (appActual != null && OnProbar != null)
            {
                // Orden is not copied, and comandoActual's Id is used when a command is loaded, or
                // 0 otherwise.
                var comando = new AppComandoCompilacion() { Id = comandoActual?.Id ?? 0, Nombre = txtNombre.Text, Comando = txtComando.Text };
                if (await OnProbar(appActual, new List<AppComandoCompilacion>() { comando }))
                {
                    System.Windows.MessageBox.Show("Comando finalizado correctamente", "Probar Comando", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    System.Windows.MessageBox.Show("Error al ejecutar el comando", "Probar Comando", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }

        /// <summary>
        /// Typed text that does not parse as an Int32, such as a letter, is marked handled, so it
        /// never reaches the box.
        /// </summary>
        private void txtOrden_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            int tmp;
            if (!Int32.TryParse(e.Text, out tmp))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Reads the new state from IsChecked, so the same handler records both a tick and an
        /// untick; the command's id comes from the checkbox's Tag.
        /// </summary>
        private void chkSeleccionado_Checked(object sender, RoutedEventArgs e)
        {
            if (inicializado && !inicializando)
            {
                var idComando = Convert.ToInt32((sender as CheckBox).Tag.ToString());
                var seleccionado = (sender as CheckBox).IsChecked.GetValueOrDefault();
                PelraNorManager.ActualizarConfiguracionLocal(appActual, (configLocActual) =>
                {
                    if (configLocActual.ComandosSeleccionados == null)
                    {
                        configLocActual.ComandosSeleccionados = new List<Tupla2<int, bool>>();
                    }
                    // Copies the list, drops every entry for this id and appends the new state, so
                    // each id keeps one entry; for example, [(4,true),(7,false)] with 4 unticked
                    // becomes [(7,false),(4,false)].
                    var lstTmp = configLocActual.ComandosSeleccionados.ToArray().ToList();
                    lstTmp.RemoveAll(item => item.Item1 == idComando);
                    lstTmp.Add(new Tupla2<int, bool>(idComando, seleccionado));
                    configLocActual.ComandosSeleccionados = lstTmp;
                    return configLocActual;
                });
            }
        }

        /// <summary>
        /// Returns the ticked commands in grid order, which is ascending Orden as loaded, or an
        /// empty list when nothing has been loaded.
        /// </summary>
        internal List<AppComandoCompilacion> ObtenerComandos()
        {
            if (dgComandos.ItemsSource != null)
                return (dgComandos.ItemsSource as ObservableCollection<SeleccionarElemento<AppComandoCompilacion>>).Where(items => items.Seleccionado).Select(itemr => itemr.Elemento).ToList();
            else
                return new List<AppComandoCompilacion>();
        }
    }
}
