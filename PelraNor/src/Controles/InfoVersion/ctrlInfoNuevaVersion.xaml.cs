/*
 * Presents an available update for an app: a title, the app logo, a sentence naming the new and
 * installed versions, and a history grid of ctrlVersion panels. Inicializar must run first. It
 * stores both versions and loads the single newest version above the installed one. After that,
 * CargarSiguientesVersionesAnteriores pages further back through older versions.
 * minIdVersionCargado is the cursor shared by both kinds of load. MostrarYaActualizado is the
 * alternative for when no update exists and only replaces the texts and logo.
 */
using PelraNor.Clases;
using PelraNor.Clases.Sistema;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Documents = System.Windows.Documents;

namespace PelraNor.Controles.InfoVersion
{
    /// <summary>
    /// Interaction logic for ctrlInfoNuevaVersion.xaml
    /// </summary>
    public partial class ctrlInfoNuevaVersion : UserControl
    {
        private AppVersion nuevaVersion;
        private AppVersion versionAnterior;

        /// <summary>
        /// Smallest version Id shown so far. A value of 0 means nothing has been loaded yet, and it
        /// keeps paging disabled.
        /// </summary>
        private int minIdVersionCargado = 0;

        public AppVersion NuevaVersion => nuevaVersion;

        public ctrlInfoNuevaVersion()
        {
            UtileriasSAC.AplicarTemaClaroUOscuroPorActualEnWindows(this);

            InitializeComponent();

            UtileriasSAC.AplicarTemaClaroUOscuroPorActualEnWindows(this);

            Background = new SolidColorBrush(Colors.Transparent);
            lblVersion.Text = PelraNorManager.VERSION;
        }

        public void Inicializar(AppVersion nuevaVersionP, AppVersion versionAnteriorP)
        {
            nuevaVersion = nuevaVersionP;
            versionAnterior = versionAnteriorP;

            lblTitulo.Text = "Se encontró una nueva Actualización para " + nuevaVersionP.App.Nombre;
            lblTituloHistorial.Text = $"Historial de Cambios de {nuevaVersion.App.Nombre} ({nuevaVersion.App.Descripcion})";

            UtileriasSAC.CambiarIcono(imgLogoApp, nuevaVersion.App.Nombre.ToLower() + "Logo.png");

            // The description is rebuilt from runs so the two version names can be bold. Clearing
            // first stops repeated calls from appending. A null version name becomes an empty run.
            lblDescripcion.Inlines.Clear();
            lblDescripcion.Inlines.Add(new Documents.Run(nuevaVersion.App.Nombre + " "));
            lblDescripcion.Inlines.Add(new Documents.Run(nuevaVersion.Nombre ?? "") { FontWeight = FontWeights.Bold });
            lblDescripcion.Inlines.Add(new Documents.Run(" está disponible para descargar. La versión actual instalada en el equipo es la "));
            lblDescripcion.Inlines.Add(new Documents.Run(versionAnterior.Nombre ?? "") { FontWeight = FontWeights.Bold });
            lblDescripcion.Inlines.Add(new Documents.Run(". ¿Desea descargarlo ahora?"));

            // With a count of 1 and descending Id order, this shows only the newest version above
            // the installed one. For example, installed Id 40 with versions 41 to 45 stored shows
            // 45 and sets minIdVersionCargado to 45.
            CargarUltimasXVersiones(versionAnterior.Id, 1);
        }

        private void CargarUltimasXVersiones(int idVersionApartir, int numVersionesCargar)
        {
            string where = $" and IdApp = {nuevaVersion.App.Id}";

            // Once any version has been loaded, or when called for paging (idVersionApartir -1),
            // the query asks for ids below minIdVersionCargado. Only the first load asks for
            // versions newer than the installed one.
            if (minIdVersionCargado > 0 || idVersionApartir < 0)
                where += $" and Id<{minIdVersionCargado} ";
            else
                where += $"  and Id > {idVersionApartir} ";

            // Results come back newest first, at most numVersionesCargar of them. A null or empty
            // result leaves the grid and the cursor unchanged.
            var historialVersionAnteriores = BDHelperSAC.AppVersion.ObtenerLista(where, numVersionesCargar, "Id desc", true);

            if (historialVersionAnteriores != null && historialVersionAnteriores.Count > 0)
            {
                // Rows are numbered from the current child count, so each batch is placed below
                // the panels already in the grid.
                var currentRow = grdHistorialCambios.Children.Count;

                foreach (var versionAnterior in historialVersionAnteriores)
                {
                    RowDefinition rowDef = new RowDefinition();
                    grdHistorialCambios.RowDefinitions.Add(rowDef);

                    ctrlVersion ctrlVersionAnterior = new ctrlVersion(versionAnterior);

                    Grid.SetRow(ctrlVersionAnterior, currentRow);
                    grdHistorialCambios.Children.Add(ctrlVersionAnterior);
                    currentRow++;
                }

                // This uses the smallest Id of the batch, so the next page starts below the
                // oldest version already shown and no row from this batch is loaded again.
                minIdVersionCargado = historialVersionAnteriores.Min(item => item.Id);
            }
        }

        public void CargarSiguientesVersionesAnteriores(int numVersionesCargar)
        {
            // Does nothing until an earlier load found at least one version. Continuing the
            // example above, asking for 3 loads Ids 44, 43 and 42, and moves the cursor to 42.
            if (minIdVersionCargado > 0)
                CargarUltimasXVersiones(-1, numVersionesCargar);
        }

        public void MostrarYaActualizado(AppVersion versionInstalada)
        {
            // Only the texts and the logo change here. Version panels already in the history grid
            // stay.
            lblTitulo.Text = "El sistema actualmente cuenta con la versión " + versionInstalada.Nombre + " el cual es la más reciente registrada";
            lblTituloHistorial.Text = "El sistema se encuentra actualizado";
            lblDescripcion.Text = "";
            lblHistTitulo.Text = "";
            UtileriasSAC.CambiarIcono(imgLogoApp, versionInstalada.App.Nombre.ToLower() + "Logo.png");
        }
    }
}
