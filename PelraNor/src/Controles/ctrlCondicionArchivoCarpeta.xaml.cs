/*
 * Edits the file and folder conditions kept in an app's `PropiedadesJson.CondicionArchivos` list,
 * showing them in a grid plus an edit form. `Inicializar` must run first: it sets the app, fills
 * the type combo and binds the grid. Selecting a row or pressing New puts a condition in
 * `condArchCarpActual` and copies it into the form. Save writes the form back into that object,
 * replaces any entry with the same Guid and persists the app. Delete does the same kind of
 * persist, and a successful persist rebinds the grid and reloads the form.
 */
using PelraNor.Clases.POCOS;
using PelraNor.Clases.Sistema;
using PelraNor.Enums;
using RalnoNex.Clases.Sistema;
using System.Windows.Controls;

namespace PelraNor.Controles
{
    /// <summary>
    /// Interaction logic for ctrlCondicionArchivoCarpeta.xaml
    /// </summary>
    public partial class ctrlCondicionArchivoCarpeta : UserControl
    {
        /// <summary>
        /// Null until `Inicializar` runs, and the handlers dereference it without a check, so they
        /// rely on `Inicializar` having been called.
        /// </summary>
        private Clases.AppInfo appSeleccionada = null;
        /// <summary>
        /// The condition shown in the form, shared by selection, New, Save and the reload after a
        /// persist.
        /// </summary>
        private CondicionArchivoCarpeta condArchCarpActual = null;

        public ctrlCondicionArchivoCarpeta()
        {
            UtileriasSAC.AplicarTemaClaroUOscuroPorActualEnWindows(this);
            InitializeComponent();
            UtileriasSAC.AplicarTemaClaroUOscuroPorActualEnWindows(this);
        }

        public void Inicializar(Clases.AppInfo app)
        {
            appSeleccionada = app;
            CargarCombos();
            CargarListaCondicionesArchivosCarpetas();
        }

        private void CargarCombos()
        {
            // The enum becomes key/value pairs, so `SelectedValue` is the enum key. Index 1, the
            // second entry, is the starting default.
            cboTipo.ItemsSource = UtileriasCore.EnumALista<TipoObjetoArchivo>();
            cboTipo.SelectedValuePath = "Key";
            cboTipo.DisplayMemberPath = "Value";
            cboTipo.SelectedIndex = 1;
        }

        private void CargarListaCondicionesArchivosCarpetas()
        {
            // The grid is cleared first because it would not refresh when handed the same list
            // instance it already holds.
            dgCondicionesArchCaps.ItemsSource = null;
            dgCondicionesArchCaps.ItemsSource = appSeleccionada.PropiedadesJson.CondicionArchivos;
        }

        private void EliminarButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // A button inside a row gets that row's item as its `DataContext`; a click from
            // anywhere else falls back to the selected row.
            var condArchSel = (sender as System.Windows.FrameworkElement)?.DataContext as CondicionArchivoCarpeta ?? dgCondicionesArchCaps.SelectedItem as CondicionArchivoCarpeta;
            if (condArchSel != null)
            {
                if (System.Windows.MessageBox.Show($"¿Confirmar eliminar '{condArchSel.TipoObjetoDescripcion}' '{condArchSel.Nombre}'?",
                        "Eliminar Condicion Archivo/Carpeta",
                        System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes)
                {
                    // `RemoveAll` matches by Guid, so every entry sharing that Guid is removed.
                    appSeleccionada.PropiedadesJson.CondicionArchivos.RemoveAll(item => item.Guid == condArchSel.Guid);
                    GuardarCambiosAppSel();
                }
            }
        }

        private void dgCondicionesArchCaps_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Rebinding the grid clears the selection and raises this event with null, and this
            // check leaves the form untouched in that case.
            if (dgCondicionesArchCaps.SelectedItem != null)
            {
                condArchCarpActual = dgCondicionesArchCaps.SelectedItem as CondicionArchivoCarpeta;
                CargarCondicionArchivoCarpetaActual(condArchCarpActual);
            }
        }

        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        private void btnNuevo_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // A New condition gets a fresh Guid and the defaults shown. It is not added to the
            // list until Save.
            condArchCarpActual = new()
            {
                Guid = Guid.NewGuid(),
                Nombre = "\\",
                TipoObjeto = TipoObjetoArchivo.Carpeta
            };
            CargarCondicionArchivoCarpetaActual(condArchCarpActual);
        }

        /// <summary>
        /// Null does nothing. Otherwise the form is filled and Save is enabled.
        /// </summary>
        private void CargarCondicionArchivoCarpetaActual(CondicionArchivoCarpeta condArchCarpActualP)
        {
            if (condArchCarpActualP != null)
            {
                txtGuid.Text = condArchCarpActualP.Guid.ToString();
                txtNombre.Text = condArchCarpActualP.Nombre;
                cboTipo.SelectedValue = condArchCarpActual.TipoObjeto;
                chkIncluir.IsChecked = condArchCarpActual.Incluir;
                chkForzarIncluir.IsChecked = condArchCarpActual.ForzarIncluir;
                btnGuardar.IsEnabled = true;
            }
        }

        private void btnGuardar_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Copies the form into `condArchCarpActual`, creating one with a new Guid if none
            // exists, and returns that same object.
            var condArchCarpOld = ObtenerCondArchCarpActual();
            // Apps without conditions may have a null list, so one is created before the remove
            // and add.
            if (appSeleccionada.PropiedadesJson.CondicionArchivos == null)
            {
                appSeleccionada.PropiedadesJson.CondicionArchivos = [];
            }
            // Removing then adding acts as an upsert by Guid: an edited entry moves to the end of
            // the list, and a new one is appended.
            appSeleccionada.PropiedadesJson.CondicionArchivos.RemoveAll(item => item.Guid == condArchCarpActual.Guid);
            appSeleccionada.PropiedadesJson.CondicionArchivos.Add(condArchCarpActual);
            condArchCarpActual = condArchCarpOld;
            GuardarCambiosAppSel();

            // This runs after the reload in `GuardarCambiosAppSel`, which had enabled Save, so
            // Save stays off until a row is selected or New is pressed.
            btnGuardar.IsEnabled = false;
        }

        /// <summary>
        /// Shared by Save and Delete. A result from `Guardar` greater than zero counts as success,
        /// and anything else shows `BDHelperSAC.UltimoError`.
        /// </summary>
        private void GuardarCambiosAppSel()
        {
            if (BDHelperSAC.AppInfo.Guardar(appSeleccionada) > 0)
            {
                CargarListaCondicionesArchivosCarpetas();
                CargarCondicionArchivoCarpetaActual(condArchCarpActual);
                System.Windows.MessageBox.Show("Condición Archivo / Carpeta guardada correctamente", "Alta de Condiciones Archivos / Carpetas",
                        System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
            }
            else
            {
                System.Windows.MessageBox.Show(BDHelperSAC.UltimoError, "Alta de Condiciones Archivos / Carpetas",
                        System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
            }
        }

        private CondicionArchivoCarpeta ObtenerCondArchCarpActual()
        {
            if (condArchCarpActual == null)
            {
                condArchCarpActual = new CondicionArchivoCarpeta();
                condArchCarpActual.Guid = Guid.NewGuid();
            }
            condArchCarpActual.Nombre = txtNombre.Text;
            condArchCarpActual.TipoObjeto = (TipoObjetoArchivo)cboTipo.SelectedValue;
            // An unchecked or indeterminate (null) box is stored as false.
            condArchCarpActual.Incluir = chkIncluir.IsChecked.GetValueOrDefault(false);
            condArchCarpActual.ForzarIncluir = chkForzarIncluir.IsChecked.GetValueOrDefault(false);

            return condArchCarpActual;
        }
    }
}
