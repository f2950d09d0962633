/*
 * Renders one version's details: its name, its date as dd/MM/yyyy, and its changes split into
 * three sections for new features, improvements and bug fixes. A section is hidden unless it has
 * entries. Each entry becomes a ctrlConceptoVersion in its own grid row. All data comes from the
 * version passed to the constructor, so the panel is filled once and not refreshed.
 */
using PelraNor.Clases;
using PelraNor.Clases.Sistema;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelraNor.Controles.InfoVersion
{
    /// <summary>
    /// Interaction logic for ctrlVersion.xaml
    /// </summary>
    public partial class ctrlVersion : UserControl
    {
        private AppVersion version;
        public ctrlVersion(AppVersion versionP)
        {
            UtileriasSAC.AplicarTemaClaroUOscuroPorActualEnWindows(this);

            InitializeComponent();

            UtileriasSAC.AplicarTemaClaroUOscuroPorActualEnWindows(this);

            version = versionP;
            Background = new SolidColorBrush(Colors.Transparent);
            CargarDatosVersion();
        }

        private void CargarDatosVersion()
        {
            lblVersion.Text = "Versión: " + version.Nombre;
            lblFecha.Text = "Fecha: " + version.Fecha.ToString("dd/MM/yyyy");

            // Changes whose type is none of these three appear in no section. For example, changes
            // 3 and 7 as new features and change 5 as a bug fix give a new-features section
            // listing 7 then 3, a fixes section with 5, and a hidden improvements section.
            var nuevasFunciones = version.Cambios.Where(item => item.TipoCambio == Enums.TipoCambio.NuevaFuncion).ToList();
            var modificaciones = version.Cambios.Where(item => item.TipoCambio == Enums.TipoCambio.MejoraFuncion).ToList();
            var correcciones = version.Cambios.Where(item => item.TipoCambio == Enums.TipoCambio.CorreccionBug).ToList();

            // Collapsing first and showing the section only when it has items keeps an empty
            // heading off screen.
            grdSecNuevasFunciones.Visibility = Visibility.Collapsed;
            if (nuevasFunciones.Count > 0)
            {
                grdSecNuevasFunciones.Visibility = Visibility.Visible;
                int currentRow = 0;
                // Items are listed newest first by Id. One row definition is added per item, so
                // each control gets its own row starting at 0.
                foreach (var item in nuevasFunciones.OrderByDescending(item => item.Id))
                {
                    RowDefinition rowDef = new RowDefinition();
                    grdNuevasFunciones.RowDefinitions.Add(rowDef);

                    ctrlConceptoVersion miCtrlCambio = new ctrlConceptoVersion(item);

                    Grid.SetRow(miCtrlCambio, currentRow);
                    grdNuevasFunciones.Children.Add(miCtrlCambio);
                    currentRow++;
                }
            }

            grdSecModificaciones.Visibility = Visibility.Collapsed;
            if (modificaciones.Count > 0)
            {
                grdSecModificaciones.Visibility = Visibility.Visible;
                int currentRow = 0;
                foreach (var item in modificaciones.OrderByDescending(item => item.Id))
                {
                    RowDefinition rowDef = new RowDefinition();
                    grdModificaciones.RowDefinitions.Add(rowDef);

                    ctrlConceptoVersion miCtrlCambio = new ctrlConceptoVersion(item);

                    Grid.SetRow(miCtrlCambio, currentRow);
                    grdModificaciones.Children.Add(miCtrlCambio);
                    currentRow++;
                }
            }

            // Same collapse-then-fill steps as the two sections above, applied to bug fixes.
            grdSecCorrecciones.Visibility = Visibility.Collapsed;
            if (correcciones.Count > 0)
            {
                grdSecCorrecciones.Visibility = Visibility.Visible;

                int currentRow = 0;
                foreach (var item in correcciones.OrderByDescending(item => item.Id))
                {
                    RowDefinition rowDef = new RowDefinition();
                    grdCorrecciones.RowDefinitions.Add(rowDef);

                    ctrlConceptoVersion miCtrlCambio = new ctrlConceptoVersion(item);

                    Grid.SetRow(miCtrlCambio, currentRow);
                    grdCorrecciones.Children.Add(miCtrlCambio);
                    currentRow++;
                }
            }
        }
    }
}
