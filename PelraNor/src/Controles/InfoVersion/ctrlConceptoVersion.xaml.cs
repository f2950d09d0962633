/*
 * Shows one change entry of a version: an icon chosen by the change type, and the change's
 * description text. The change is supplied to the constructor, so the control is filled once there
 * and never refreshed.
 */
using PelraNor.Clases;
using PelraNor.Clases.Sistema;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelraNor.Controles.InfoVersion
{
    /// <summary>
    /// Interaction logic for ctrlConceptoVersion.xaml
    /// </summary>
    public partial class ctrlConceptoVersion : UserControl
    {
        private AppVersionCambio versionCambio;
        public ctrlConceptoVersion(AppVersionCambio versionCambioP)
        {
            UtileriasSAC.AplicarTemaClaroUOscuroPorActualEnWindows(this);

            InitializeComponent();

            UtileriasSAC.AplicarTemaClaroUOscuroPorActualEnWindows(this);

            Background = new SolidColorBrush(Colors.Transparent);

            versionCambio = versionCambioP;
            CargarDatosVersionCambio();
        }

        private void CargarDatosVersionCambio()
        {
            // A change type other than these three leaves imgIcono as it is, but the description
            // below is still shown.
            switch (versionCambio.TipoCambio)
            {
                case Enums.TipoCambio.NuevaFuncion:
                    UtileriasSAC.CambiarIcono(imgIcono, "nuevo.png");
                    break;
                case Enums.TipoCambio.MejoraFuncion:
                    UtileriasSAC.CambiarIcono(imgIcono, "mejora.png");
                    break;
                case Enums.TipoCambio.CorreccionBug:
                    UtileriasSAC.CambiarIcono(imgIcono, "bug.png");
                    break;
            }

            lblDescripcion.Text = versionCambio.Descripcion;
        }
    }
}
