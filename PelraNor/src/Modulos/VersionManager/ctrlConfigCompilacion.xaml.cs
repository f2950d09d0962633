/*
 * Shows and edits one app's local build settings: the development environment folder, the app
 * files folder, the solution file and the version class file. Inicializar loads the settings only
 * on the first call or when a different app Id arrives, and CargarDatos copies the stored
 * configuration into the text boxes. Each select button opens a folder or file dialog, writes the
 * chosen path into its text box and then passes PelraNorManager.ActualizarConfiguracionLocal a
 * callback that copies that text box into the matching configuration property. The open buttons
 * launch the path currently shown in the text box.
 */
using PelraNor.Clases;
using PelraNor.Clases.Sistema;
using System;
using System.Windows.Controls;

namespace PelraNor.Modulos.VersionManager
{
    /// <summary>
    /// Lógica de interacción para ctrlConfigCompilacion.xaml
    /// </summary>
    public partial class ctrlConfigCompilacion : UserControl
    {
        /// <summary>
        /// Stays false until the first app is loaded, so the first call to Inicializar always loads
        /// data.
        /// </summary>
        private bool inicializado = false;

        private AppInfo appActual;

        public ctrlConfigCompilacion()
        {
            UtileriasSAC.AplicarTemaClaroUOscuroPorActualEnWindows(this);
            InitializeComponent();
            UtileriasSAC.AplicarTemaClaroUOscuroPorActualEnWindows(this);
        }

        public async void Inicializar(AppInfo app)
        {
            if (app == null)
                return;

            // The || short-circuits, so appActual.Id is read only after the first load, when
            // appActual is no longer null; calling again with the same Id does not reload the text
            // boxes.
            if (inicializado == false || appActual.Id != app.Id)
            {
                appActual = app;
                OnAppCambiado();
                inicializado = true;
            }
        }

        private void OnAppCambiado()
        {
            CargarDatos(appActual);
        }

        private void CargarDatos(AppInfo app)
        {
            if (app == null)
                return;

            lblNombreApp.Text = app.Nombre;

            // Looked up by the app's Id, so each app has its own set of four paths.
            var configLoc = PelraNorManager.ObtenerConfiguracionLocal(app.Id);

            txtRutaCarpetaDevEnv.Text = configLoc.CarpetaDevEnv;
            txtRutaCarpetaBaseApp.Text = configLoc.CarpetaArchivosApp;
            txtRutaArchivoSolucion.Text = configLoc.RutaArchivoSolucion;
            txtRutaArchivoClaseVersion.Text = configLoc.RutaArchivoClaseVersion;
        }

        private void btnSeleccionarRutaCarpetaDevEnv_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            SeleccionarCarpeta(txtRutaCarpetaDevEnv, configLocActual =>
            {
                configLocActual.CarpetaDevEnv = txtRutaCarpetaDevEnv.Text!;
                return configLocActual;
            });
        }

        /// <summary>
        /// The callback is handed to ActualizarConfiguracionLocal together with appActual, so a
        /// selection always applies to the app most recently passed to Inicializar.
        /// </summary>
        private void SeleccionarCarpeta(TextBox txtDestino, 
            Func<Clases.POCOS.ConfigAppInfoLocal, Clases.POCOS.ConfigAppInfoLocal> funcAsignarPropiedades)
        {
            var ruta = UtileriasSAC.SolicitarRutaCarpeta();
            // A cancelled dialog returns null or empty, and both the text box and the stored
            // configuration are left unchanged.
            if (string.IsNullOrEmpty(ruta))
                return;

            // The text box must be set before the update call, because every callback passed in
            // here reads its value from the text box; in the other order the previous path would
            // be stored.
            txtDestino.Text = ruta;
            PelraNorManager.ActualizarConfiguracionLocal(appActual, funcAsignarPropiedades);
        }

        private void SeleccionarArchivo(TextBox txtDestino,
            Func<Clases.POCOS.ConfigAppInfoLocal, Clases.POCOS.ConfigAppInfoLocal> funcAsignarPropiedades,
            string filtro)
        {
            // The filter uses the "description|pattern" form, for example "Visual Studio
            // Solution|*.sln;" limits the dialog to solution files.
            var ruta = UtileriasSAC.SolicitarSeleccionarArchivo(filtro);
            if (string.IsNullOrEmpty(ruta))
                return;

            txtDestino.Text = ruta;
            PelraNorManager.ActualizarConfiguracionLocal(appActual, funcAsignarPropiedades);
        }

        private void btnAbrirCarpetaDevEnv_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Uses whatever text the box holds, including text typed by hand that was never saved
            // through a dialog.
            UtileriasSAC.EjecutarProcess(txtRutaCarpetaDevEnv.Text);
        }

        private void btnSeleccionarRutaArchivoSolucion_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            SeleccionarArchivo(txtRutaArchivoSolucion, configLocActual =>
            {
                configLocActual.RutaArchivoSolucion = txtRutaArchivoSolucion.Text!;
                return configLocActual;
            }, "Visual Studio Solution|*.sln;");
        }

        private void btnAbrirArchivoSolucion_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Opens the solution file in Notepad as text, not in Visual Studio.
            UtileriasSAC.AbrirArchivoConApp(txtRutaArchivoSolucion.Text, "notepad.exe");
        }

        private void btnSeleccionarArchivoClaseVersion_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            SeleccionarArchivo(txtRutaArchivoClaseVersion, configLocActual =>
            {
                configLocActual.RutaArchivoClaseVersion = txtRutaArchivoClaseVersion.Text!;
                return configLocActual;
            }, "Archivo Clase C#|*.cs;");
        }

        private void btnAbrirArchivoClaseVersion_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            UtileriasSAC.AbrirArchivoConApp(txtRutaArchivoClaseVersion.Text, "notepad.exe");
        }

        private void btnSeleccionarRutaCarpetaBaseApp_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            SeleccionarCarpeta(txtRutaCarpetaBaseApp, configLocActual =>
            {
                configLocActual.CarpetaArchivosApp = txtRutaCarpetaBaseApp.Text!;
                return configLocActual;
            });
        }

        private void btnAbrirCarpetaDevBaseApp_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            UtileriasSAC.EjecutarProcess(txtRutaCarpetaBaseApp.Text);
        }
    }
}
