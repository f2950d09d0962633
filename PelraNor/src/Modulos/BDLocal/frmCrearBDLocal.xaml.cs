/*
 * Creates a new SQL Server LocalDB database, or attaches existing data files, and lists and drops
 * the databases on that instance. When the window loads, Window_Loaded fills in a suggested
 * database name and folder by checking four install folders under Program Files. Setting the name
 * box also fires txtNombreBD_TextChanged, which sets the MDF file name. btnCrear_Click builds the
 * data and log paths from the text boxes and runs a single CREATE DATABASE statement. The grid's
 * Databases collection is created only by btnCargarBDs_Click, and DeleteDatabase later removes
 * rows from it.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using RalnoNex.Clases.POCOS;

namespace PelraNor.Modulos.BDLocal
{
    /// <summary>
    /// Lógica de interacción para frmCrearBD.xaml
    /// </summary>
    public partial class frmCrearBDLocal : Window
    {
        /// <summary>
        /// Stays null until btnCargarBDs_Click runs, so code that uses it relies on the list having
        /// been loaded first.
        /// </summary>
        public ObservableCollection<DatabaseInfo> Databases { get; set; }

        public frmCrearBDLocal()
        {
            InitializeComponent();
           
        }

        private void btnCrear_Click(object sender, RoutedEventArgs e)
        {
            // The connection string has no Database keyword, so CREATE DATABASE runs against the
            // default LocalDB instance under the login's default database, using Windows
            // authentication.
            string connectionString = "Server=(localdb)\\mssqllocaldb;Integrated Security=true;";
            string databaseName = txtNombreBD.Text;
            string rutaSelec = txtRutaBD.Text;
            string nombreArchivoMDF = txtNombreArchivoMDF.Text;
            // These are verbatim strings without $, so {carpeta} and {nombreArchMDF} are literal
            // markers that the Replace calls below fill in.
            string filePath = @"{carpeta}\{nombreArchMDF}.mdf";
            string logPath = @"{carpeta}\{nombreArchMDF}_log.ldf";
            // Collapsing doubled backslashes handles a folder that ends in one: "C:\Datos\" plus
            // "X" gives "C:\Datos\\X.mdf", which becomes "C:\Datos\X.mdf".
            filePath = filePath.Replace("{carpeta}", rutaSelec).Replace("{nombreArchMDF}", nombreArchivoMDF).Replace("\\\\", "\\");
            logPath = logPath.Replace("{carpeta}", rutaSelec).Replace("{nombreArchMDF}", nombreArchivoMDF).Replace("\\\\", "\\");
            // Doubling "]" lets the name sit inside [..] as a T-SQL identifier, and doubling "'"
            // below lets the paths sit inside '..' literals.
            string nombreBDSeguro = databaseName.Replace("]", "]]");
            string filePathSQL = filePath.Replace("'", "''");
            string logPathSQL = logPath.Replace("'", "''");
            string subStr = string.Empty;
            // Only the MDF file is checked: if it is missing, both files are created new; if it
            // exists, the MDF and the LDF are attached as they are.
            if (!File.Exists(filePath))
            {
                // A new database gets explicit logical names: the database name for the data file
                // and the name plus "_Log" for the log file.
                subStr = $@"
                       PRIMARY (NAME = [{nombreBDSeguro}], FILENAME = '{filePathSQL}') 
                        LOG ON (NAME = [{nombreBDSeguro}_Log], FILENAME = '{logPathSQL}');
                    ";
            }
            else 
            {
                // With FOR ATTACH the server reads the existing files, so no logical names are
                // given here.
                subStr = $@"
                        (FILENAME = '{filePathSQL}'), 
                        (FILENAME = '{logPathSQL}')
                        FOR ATTACH;
                    ";
            }
            
            // Query SQL para crear la base de datos o adjuntar archivos .mdf y .ldf existentes
            string attachDbQuery = $@"
            CREATE DATABASE [{nombreBDSeguro}] ON 
            {subStr}
           ";

            // Any failure in opening the connection or running the statement, including a SQL
            // error, goes to the catch block and shows the server's message. The success box
            // appears only after the connection has been disposed.
            try
            {
                using (SqlConnection connection = new SqlConnection(connectionString))
                {
                    connection.Open();
                    // Ejecutar la consulta SQL
                    SqlCommand command = new SqlCommand(attachDbQuery, connection);
                    command.ExecuteNonQuery();
                    Console.WriteLine("Base de datos '"+ databaseName + "' adjuntada exitosamente.");
                }
                MessageBox.Show("Base de datos '"+ databaseName + "' creado correctamente", "Creación de Base de datos", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Ocurrió un error: " + ex.Message);
                MessageBox.Show("No se pudo crear la base de datos:" + ex.Message, "Creación de Base de datos", MessageBoxButton.OK, MessageBoxImage.Error);
                }
        }

        /// <summary>
        /// Returns either a display name (nombre = true) or the matching DAO folder path (nombre =
        /// false). The four folders are checked in a fixed order and the first one that exists
        /// wins. If none exists, both modes return the initial default text, so the path box
        /// receives that label rather than a folder.
        /// </summary>
        private string ObtenerNombreRutaBDSugerido(bool nombre = true, bool mostrarMsgAlerta = false)
        {
            // Obtener la ruta de la carpeta Program Files
            string result = "SEFELPOS";
            string programFilesPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            string archivoSAC = programFilesPath + @"\SEFELPOS\DAO";
            string archivoSefelite = programFilesPath + @"\SEFELite\DAO";
            string archivoSAR = programFilesPath + @"\SEFELClub\DAO";
            string archivoSRT = programFilesPath + @"\SEFELRest\DAO";
            if (Directory.Exists(archivoSAC))
            {
                result = nombre? "SEFELPOS" : archivoSAC;
            }
            else if (Directory.Exists(archivoSefelite))
            {
                result = nombre ? "SEFELite" : archivoSefelite;
            }
            else if (Directory.Exists(archivoSAR))
            {
                result = nombre ? "RENDALORClub" : archivoSAR;
            }
            else if (Directory.Exists(archivoSRT))
            {
                result = nombre ? "SEFELREST" : archivoSRT;
            }
            else if (mostrarMsgAlerta)
            {
                // The alert appears only when no folder matched and the caller asked for it.
                MessageBox.Show("No se encontró la carpeta de instalación del sistema en  '" + programFilesPath + "' favor de seleccionarla manualmente");
            }
            return result;
        }

        private void btnCargarBDs_Click(object sender, RoutedEventArgs e)
        {
            // A fresh collection on each click, rebound to the grid, keeps repeated clicks from
            // adding the same rows twice.
            Databases = new ObservableCollection<DatabaseInfo>();
            DatabaseDataGrid.ItemsSource = Databases;
            LoadDatabases();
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
                        // Every row of sys.databases is added, system databases included. If
                        // reading fails partway, the rows added so far stay in the grid.
                        while (reader.Read())
                        {
                            Databases.Add(new DatabaseInfo { Name = reader["name"].ToString() });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("No se pudieron cargar las bases de datos: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        // Elimina la base de datos indicada en el botón de la fila
        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if (button != null)
            {
                // The row's delete button carries the database name in its Tag.
                string databaseName = button.Tag.ToString();

                MessageBoxResult result = MessageBox.Show(
                    $"Realmente quiere eliminar la base de datos '{databaseName}'?",
                    "Confirmación de eliminación de Base de Datos",
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question);

                if (result == MessageBoxResult.Yes)
                {
                    DeleteDatabase(databaseName);
                }
            }
        }

        private void DeleteDatabase(string databaseName)
        {
            string connectionString = "Server=(localdb)\\mssqllocaldb;Integrated Security=true;";
            string deleteQuery = "DROP DATABASE [" + databaseName.Replace("]", "]]") + "]";

            try
            {
                // The check is case-insensitive. Because it throws inside the try, a blocked name
                // shows the same error box as a server failure.
                if (databaseName.ToLower() == "master")
                    throw new ValidationException("No se puede eliminar la base de datos 'master'");
                using (var connection = new SqlConnection(connectionString))
                {
                    connection.Open();

                    using (var command = new SqlCommand(deleteQuery, connection))
                    {
                        command.ExecuteNonQuery();
                    }

                    // The row is removed only after DROP succeeds, matched by exact name, so the
                    // grid stays in step with the server.
                    var dbToRemove = Databases.First(db => db.Name == databaseName);
                    Databases.Remove(dbToRemove);
                    MessageBox.Show("Base de Datos '" + databaseName + "' eliminado correctamente", "Confirmación de eliminación de Base de Datos", MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("No se pudo eliminar la base de datos: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The first call raises the not-found alert and the second passes false, so the alert
            // shows only once. Setting this text also fires txtNombreBD_TextChanged, which sets
            // the MDF file name on load.
            txtNombreBD.Text = ObtenerNombreRutaBDSugerido(true, true);
            txtRutaBD.Text = ObtenerNombreRutaBDSugerido(false);
        }

        private void btnSelCarpetaSistemaBD_Click(object sender, RoutedEventArgs e)
        {
            string carpeta = PelraNor.Clases.Sistema.UtileriasSAC.SolicitarRutaCarpeta();
            // A cancelled dialog returns null or empty, which leaves the current path unchanged.
            if (!string.IsNullOrEmpty(carpeta))
            {
                txtRutaBD.Text = carpeta;
            }
        }

        /// <summary>
        /// Sets the MDF file name whenever the database name changes, including the first value set
        /// in Window_Loaded.
        /// </summary>
        private void txtNombreBD_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // The comparison is case-sensitive: only the exact lowercase text picks "RENDALOR",
            // and any other text, including an empty box, resets the MDF name to "SEFELPOS".
            if (txtNombreBD.Text == "rendalor")
            {
                txtNombreArchivoMDF.Text = "RENDALOR";
            }
            else
            {
                txtNombreArchivoMDF.Text = "SEFELPOS";
            }
            
        }
    }
}
