/*
 * Lists app records in a grid and edits them through a form. Selecting a row copies its fields
 * into the form, Guardar writes the form back into the current app and saves it, Nuevo starts a
 * blank app, and each row's Eliminar deletes that app. appActual is the object the form edits, so
 * saving changes the selected row's object in place before the list is reloaded. The list is read
 * on a background task while the grid is disabled and faded. Inicializar fills the status and
 * identifier combos, starts the load and sets the current app.
 */
using PelraNor.Clases;
using PelraNor.Clases.Sistema;
using PelraNor.Enums;
using RalnoNex.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using static PelraNor.Clases.Sistema.UtileriasSAC;

namespace PelraNor.Modulos
{
    /// <summary>
    /// Interaction logic for ctrlAdminApps.xaml
    /// </summary>
    public partial class ctrlAdminApps : UserControl
    {
        private ObservableCollection<AppInfo> apps;
        private AppInfo appActual;
        /// <summary>
        /// The getter falls back to the first grid row when nothing is current. The setter selects
        /// the row whose Identificador matches, or clears the selection when none matches; either
        /// change raises dgApps_SelectionChanged.
        /// </summary>
        public AppInfo AppSeleccionada
        {
            get {
                if (appActual == null && dgApps.Items.Count > 0)
                {
                    appActual = ((ObservableCollection<AppInfo>)dgApps.ItemsSource!)[0];
                }
                return appActual;
            }
            set {
                appActual = value;
                if (value != null) {
                    if (dgApps.ItemsSource != null && dgApps.Items.Count > 0) {
                        dgApps.SelectedItem = ((ObservableCollection<AppInfo>)dgApps.ItemsSource!).Where(item => item.Identificador == appActual.Identificador).FirstOrDefault();
                    }
                }
            }
        }

        public ctrlAdminApps()
        {
            AplicarTemaClaroUOscuroPorActualEnWindows(this);

            InitializeComponent();

            // This second call runs after InitializeComponent has created the named XAML elements.
            AplicarTemaClaroUOscuroPorActualEnWindows(this);

            lblCargandoGrid.Visibility = Visibility.Collapsed;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
        }

        public void Inicializar(AppInfo appP)
        {
            CargarCombos();
            CargarApps();
            // CargarApps returns at its first await, so appActual is set here before the list has
            // loaded.
            appActual = appP;
        }

        private void CargarCombos()
        {
            cboEstatus.ItemsSource = Enum.GetValues(typeof(EstatusApp));
            cboEstatus.SelectedItem = EstatusApp.Activo;
            cboIdentificador.ItemsSource = Enum.GetValues(typeof(IdentificadorApp));
            cboIdentificador.SelectedItem = IdentificadorApp.Sistema;
        }

        private async void CargarApps() {
            dgApps.IsEnabled = false;
            dgApps.Opacity = 0.3;
            lblCargandoGrid.Visibility = Visibility.Visible;
            List<AppInfo>? appsTmp = null;
            // ObtenerLista is called with null, and its result is read only after the await
            // completes.
            await Task.Run(() => { appsTmp = BDHelperSAC.AppInfo.ObtenerLista(null); });
            if (appsTmp != null)
            {
                apps = new ObservableCollection<AppInfo>(appsTmp);
            }
            else {
                MessageBox.Show(BDHelperSAC.UltimoError);
            }
            dgApps.ItemsSource = apps;

            lblCargandoGrid.Visibility = Visibility.Collapsed;
            dgApps.IsEnabled = true;
            dgApps.Opacity = 1;
        }

        private void Guardar_Click(object sender, RoutedEventArgs e)
        {
            AppInfo app = ObtenerApp();
            int idGuardado = BDHelperSAC.AppInfo.Guardar(app);
            // Guardar signals success with an id greater than 0. That id is copied onto the app so
            // that a later save carries it.
            if (idGuardado > 0) {
                appActual = app;
                appActual.Id = idGuardado;
                // The reload is not awaited, so the form refresh and the message box run while the
                // list is still loading.
                CargarApps();
                CargarAppInfo(appActual);
                MessageBox.Show("App guardada correctamente", "Alta de App", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else {
                MessageBox.Show(BDHelperSAC.UltimoError, "Alta de App", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private AppInfo ObtenerApp() {
            // Writes into the existing object rather than a copy, so the object held by the grid
            // is changed even if saving then fails. A new app with Id 0 is created only when none
            // is current.
            if (appActual == null) {
                appActual = new AppInfo();
                appActual.Id = 0;
            }
            appActual.Nombre = txtNombre.Text;
            appActual.DescripcionCorta = txtDescripcionCorta.Text;
            appActual.Descripcion = txtDescripcion.Text;
            appActual.BucketS3 = txtBucketS3.Text;
            appActual.Estatus = (EstatusApp)cboEstatus.SelectedItem;
            appActual.Identificador = (IdentificadorApp)cboIdentificador.SelectedItem;
            // An existing PropiedadesJson is kept; only a missing one gets an empty plugin id
            // list.
            if (appActual.PropiedadesJson == null)
            {
                appActual.PropiedadesJson = new Clases.POCOS.PropiedadesJsonAppInfo()
                {
                    IdsPluginAplica = new List<int>(),
                };
            }
            return appActual;
        }

        private void dgApps_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null selection leaves the form showing the last app loaded into it.
            if (dgApps.SelectedItem != null)
            {
                appActual = dgApps.SelectedItem as AppInfo;
                CargarAppInfo(appActual);
            }
        }

        /// <summary>
        /// The parameter hides the field of the same name. A null app changes nothing, including
        /// the save button.
        /// </summary>
        private void CargarAppInfo(AppInfo appActual)
        {
            if (appActual != null) {
                lblId.Text = appActual.Id.ToString();
                txtNombre.Text = appActual.Nombre;
                txtBucketS3.Text = appActual.BucketS3;
                txtDescripcionCorta.Text = appActual.DescripcionCorta;
                txtDescripcion.Text = appActual.Descripcion;
                cboEstatus.SelectedItem = appActual.Estatus;
                cboIdentificador.SelectedItem = appActual.Identificador;

                btnGuardar.IsEnabled = true;
            }
        }

        private void Nuevo_Click(object sender, RoutedEventArgs e)
        {
            // The form is filled from a new AppInfo's default values and saving is enabled, so the
            // next save sends this new object.
            appActual = new AppInfo();
            CargarAppInfo(appActual);
        }

        /// <summary>
        /// Deletes the row whose Eliminar button was clicked, falling back to the selected row.
        /// After success the form is cleared and saving is disabled.
        /// </summary>
        private void EliminarButton_Click(object sender, RoutedEventArgs e)
        {
            // Uses the DataContext of the clicked element, which is the row's app, and falls back
            // to the grid selection when that is not an AppInfo.
            var appb = (sender as FrameworkElement)?.DataContext as AppInfo ?? dgApps.SelectedItem as AppInfo;
            if (appb != null)
            {
                MessageBoxResult r = MessageBox.Show($"¿Confirmar Eliminar App '{appb.Nombre}'?", "Eliminar App", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (r == MessageBoxResult.Yes)
                {
                    if (BDHelperSAC.AppInfo.Eliminar(appb.Id))
                    {
                        CargarApps();
                        MessageBox.Show("App eliminada correctamente", "Eliminar App", MessageBoxButton.OK, MessageBoxImage.Information);

                        appActual = new AppInfo();
                        CargarAppInfo(appActual);
                        // This line must come after CargarAppInfo, which enables the save button.
                        btnGuardar.IsEnabled = false;
                    }
                    else
                        MessageBox.Show(BDHelperSAC.UltimoError, "Eliminar App", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }
    }
}
