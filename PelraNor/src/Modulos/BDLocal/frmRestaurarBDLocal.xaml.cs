/*
 * Restores a .bak backup over an existing SQL Server LocalDB database. On load, the window fills
 * the database combo from sys.databases and the backup combo from a fixed folder of automatic
 * backups, newest first. It then fills in the install data folder. The user picks a backup either
 * from that combo or from a browsed file, chosen by radio button. btnRestaurar_Click checks that
 * the backup and the target MDF both exist before awaiting ScriptServidorManager.RestaurarBD_BAK,
 * and reports the outcome through MostrarMensaje.
 */
using RalnoNex;
using RalnoNex.Clases.POCOS;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;


namespace PelraNor.Modulos.BDLocal
{
    /// <summary>
    /// Lógica de interacción para frmRestaurarBDLocal.xaml
    /// </summary>
    public partial class frmRestaurarBDLocal : Window
    {
        public ObservableCollection<DatabaseInfo> Databases { get; set; }

        /// <summary>
        /// A fixed folder scanned on load for automatic .bak backups.
        /// </summary>
        string carpetaArchivosRespaldoAutomaticos = @"C:\RENDALOR_Respaldos";

        public frmRestaurarBDLocal()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The collection is created and bound before LoadDatabases adds to it, so the combo
            // shows the rows as they arrive.
            Databases = new ObservableCollection<DatabaseInfo>();
            cboBD.ItemsSource = Databases;
            LoadDatabases();
            CargarArchivosRespaldosAutomaticos();
            CargarCarpetaSistema();
        }

        /// <summary>
        /// Checks the same four DAO folders, in the same order, as ObtenerNombreRutaBDSugerido in
        /// frmCrearBDLocal. If none exists, it always alerts and leaves the text box as it was.
        /// </summary>
        private void CargarCarpetaSistema()
        {
            // Obtener la ruta de la carpeta Program Files
            string programFilesPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            string archivoSAC = programFilesPath+ @"\SEFELPOS\DAO";
            string archivoSefelite = programFilesPath + @"\SEFELite\DAO";
            string archivoSAR = programFilesPath+ @"\SEFELClub\DAO";
            string archivoSRT = programFilesPath+ @"\SEFELRest\DAO";
            //validar SAC
            if (Directory.Exists(archivoSAC))
            {
                txtCarpetaSistemaBD.Text = archivoSAC;
            }
            else if (Directory.Exists(archivoSefelite))
            {
                txtCarpetaSistemaBD.Text = archivoSefelite;
            }
            else if (Directory.Exists(archivoSAR))
            {
                txtCarpetaSistemaBD.Text = archivoSAR;
            }
            else if (Directory.Exists(archivoSRT))
            {
                txtCarpetaSistemaBD.Text = archivoSRT;
            }
            else
            {
                MessageBox.Show("No se encontró la carpeta de instalación del sistema en  '" + programFilesPath + "' favor de seleccionarla manualmente");
            }



        }

        /// <summary>
        /// When backups are found, this binds them, preselects one and checks the automatic-file
        /// radio, then returns early. Every other path falls through to disable the combo and
        /// switch to the manual-file radio.
        /// </summary>
        private void CargarArchivosRespaldosAutomaticos()
        {

            if (Directory.Exists(carpetaArchivosRespaldoAutomaticos))
            {
                // Obtener todos los archivos .bak de la carpeta de respaldos automáticos
                List<string> bakFiles = GetBakFiles(carpetaArchivosRespaldoAutomaticos).ToList();
                if (bakFiles.Count > 0)
                {
                    bakFiles.ForEach(item => Console.WriteLine(item));
                    // Asignar los archivos ordenados al ItemsSource del ComboBox
                    cboArchivoRespaldo.ItemsSource = bakFiles.Select(item => new
                    {
                        Nombre = item
                    });
                    // Prefers the first file whose path contains the default label. Otherwise
                    // index 0 is used, which is the newest file because of the sort in
                    // GetBakFiles.
                    cboArchivoRespaldo.SelectedIndex = this.ObtenerIndex(bakFiles, "SEFELPOS", 0);
                    rdbArchivoAuto.IsChecked = true;
                    return;
                }
                else
                {
                    MessageBox.Show("No se encontró ningun archivo de respaldo automático en '" + carpetaArchivosRespaldoAutomaticos + "'");
                }
            }
            else
            {
                MessageBox.Show("No se encontró la carpeta '" + carpetaArchivosRespaldoAutomaticos + "'");
            }
            cboArchivoRespaldo.IsEnabled = false;
            rdbArchivo.IsChecked = true;
        }

        /// <summary>
        /// Case-insensitive substring search that returns the position of the first match, or
        /// indexDefault if nothing matches or the list is empty. Example: ["Ventas.bak",
        /// "copia_abc.bak"] with "ABC" gives 1. An empty search text matches the first element and
        /// gives 0.
        /// </summary>
        private int ObtenerIndex(List<string> elementos, string coincidenciaStr, int indexDefault)
        {
            int result = indexDefault;
            int index = 0;
            foreach (string item in elementos)
            {
                if (item.ToLower() == coincidenciaStr.ToLower() || item.ToLower().Contains(coincidenciaStr.ToLower()))
                {
                    result = index;
                    break;
                }
                index++;
            }
            return result;
        }

        /// <summary>
        /// Returns full paths of *.bak files ordered by last write time, newest first. A missing
        /// folder or any I/O error is logged to the console and yields an empty array instead of
        /// throwing.
        /// </summary>
        static string[] GetBakFiles(string folderPath)
        {
            try
            {
                // Verificar si el directorio existe
                if (Directory.Exists(folderPath))
                {
                    // Buscar todos los archivos .bak y ordenarlos por fecha de modificación descendente
                    return Directory.GetFiles(folderPath, "*.bak")
                                    .OrderByDescending(f => System.IO.File.GetLastWriteTime(f))
                                    .ToArray();
                }
                else
                {
                    Console.WriteLine($"La carpeta {folderPath} no existe.");
                    return new string[] { };
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Ocurrió un error: " + ex.Message);
                return new string[] { };
            }
        }

        private void LoadDatabases()
        {
            string connectionString = "Server=(localdb)\\mssqllocaldb;Integrated Security=true;";
            string query = "SELECT name FROM sys.databases";

            try
            {
                using (var connection = new SqlConnection(connectionString))
                {
                    connection.Open();
                    using (var command = new SqlCommand(query, connection))
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            Databases.Add(new DatabaseInfo { Name = reader["name"].ToString() });
                        }
                    }
                }
                // Preselects the database whose name contains the default label, or the first row.
                cboBD.SelectedIndex = this.ObtenerIndex(Databases.Select(item=>item.Name).ToList(), "SEFELPOS", 0);

            }
            catch (Exception ex)
            {
                MessageBox.Show("No se pudieron cargar las bases de datos: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

    

        private void btnSelArchivoRespaldo_Click(object sender, RoutedEventArgs e)
        {
            string archivo = PelraNor.Clases.Sistema.UtileriasSAC.SolicitarSeleccionarArchivo("Archivo Respaldo SQL|*.bak;");
            if (!string.IsNullOrEmpty(archivo))
            {
                txtArchivoRespaldo.Text = archivo;
            }
        }

        private void btnSelCarpetaSistemaBD_Click(object sender, RoutedEventArgs e)
        {
            string carpeta = PelraNor.Clases.Sistema.UtileriasSAC.SolicitarRutaCarpeta();
            if (!string.IsNullOrEmpty(carpeta))
            {
                txtCarpetaSistemaBD.Text = carpeta;
            }

        }

        private async void btnRestaurar_Click(object sender, RoutedEventArgs e)
        {
            // The combo's text is used as typed or shown, so it can be a database name or a full
            // .mdf path.
            string nombreBD = cboBD.Text;
            string nombreArchivoRestauracion = cboArchivoRespaldo.Text;
            // With the manual radio checked, the browsed file path replaces the combo choice.
            if(rdbArchivo.IsChecked.GetValueOrDefault())
            {
                nombreArchivoRestauracion = txtArchivoRespaldo.Text;
            }
            if (!File.Exists(nombreArchivoRestauracion))
            {
                this.MostrarMensaje("No se encontró el archivo '" + nombreArchivoRestauracion + "' requerido para la restauración", true);
                return;
            }
            // Example: folder "D:\App\DAO" and name "Ventas" give "D:\App\DAO\Ventas.mdf". A name
            // that contains ".mdf" is taken as the full path instead.
            string nombreArchivoMDF = txtCarpetaSistemaBD.Text + @"\" + nombreBD + @".mdf";
            if (nombreBD.ToLower().Contains(".mdf"))
            {
                nombreArchivoMDF = nombreBD;
            }
            if (!File.Exists(nombreArchivoMDF))
            {
                this.MostrarMensaje("No se encontró el archivo '" + nombreArchivoMDF + "' requerido para la restauración", true);
                return;
            }

            // Runs only after both files have been found. The awaited call returns true on
            // success, and the await keeps the window responsive while it runs.
            if (await RalnoNex.Clases.Sistema.ScriptServidorManager.RestaurarBD_BAK(nombreBD, nombreArchivoRestauracion, nombreArchivoMDF))
            {
                MostrarMensaje("Respaldo Restaurado Correctamente", false);
            }
            else
            {
                this.MostrarMensaje("No se pudo restaurar el archivo de respaldo", true);
            }
        }

        /// <summary>
        /// Alerts use a warning icon with a validation caption and return early. Every other
        /// message uses an information icon.
        /// </summary>
        private void MostrarMensaje(string mensaje, bool alerta = false)
        {
            if (alerta)
            {
                MessageBox.Show(mensaje, "Error de Validación", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            MessageBox.Show(mensaje, "Restaurar BD Local", MessageBoxButton.OK, MessageBoxImage.Information);
        }


    }

}
