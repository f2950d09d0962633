/*
 * Checks that each of the application's most recently updated files still exists in its S3 bucket.
 * The verify click loads the file records from the database on a worker thread and lists their
 * names. It then asks S3 about each file in turn and keeps the missing ones in a field. It
 * finishes by logging the counts and the location of each missing file through Log.
 */
using PelraNor.Clases;
using PelraNor.Clases.Sistema;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace PelraNor.Modulos.VersionManager
{
    /// <summary>
    /// Lógica de interacción para frmVerificadorIntegridadArchivos.xaml
    /// </summary>
    public partial class frmVerificadorIntegridadArchivos : Window
    {
        AppInfo appActual;
        List<AppArchivoVersion> archivosNoExistentes;
        public frmVerificadorIntegridadArchivos(AppInfo appActualP)
        {
            InitializeComponent();

            this.appActual = appActualP;
        }

        /// <summary>
        /// The button is disabled for the whole run and re-enabled both on the early return and at
        /// the normal end, so a second run cannot be started while one is in progress.
        /// </summary>
        private async void btnVerificar_Click(object sender, RoutedEventArgs e)
        {
            this.txtLog.Clear();
            this.btnVerificar.IsEnabled = false;
            var ultimosArchivos = new List<AppArchivoVersion>();
            AppVersion ultVer = null;
            // The database calls run off the UI thread so the window stays responsive; their
            // results come back through the captured locals.
            await Task.Run(() =>
            {
                ultimosArchivos = BDHelperSAC.AppArchivoVersion.ObtenerUltimosActualizados(this.appActual.Id);

                ultVer = BDHelperSAC.AppVersion.ObtenerUltimaVersion(this.appActual);

            });
            // A null list means the query did not return data, so the stored error message is
            // logged instead.
            if (ultimosArchivos == null)
            {
                Log(BDHelperSAC.UltimoError);
                this.btnVerificar.IsEnabled = true;
                return;
            }

            foreach (var item in ultimosArchivos)
            {
                Log($"{item.Archivo.Nombre ?? ""}");
            }

            Log("------------------------------");
            Log($"Num Archivos:{ultimosArchivos.Count}");
            txtLog.ScrollToEnd();
            Log("------------------------------");
            Log("Iniciando verificación de cada uno de los archivos...");
            await Task.Delay(300);

            // Rebuilt on every run, so it holds only the files found missing by the latest check.
            this.archivosNoExistentes = new List<AppArchivoVersion>();
            int contaExistentes = 0;
            int total = ultimosArchivos.Count;
            int conta = 0;


            AmazonApiHelper.ConfigS3 cfgS3 = new AmazonApiHelper.ConfigS3(this.appActual.BucketS3);

            foreach (var arch in ultimosArchivos)
            {
                // The object key is the version id and the file Guid joined by a slash, so for
                // version 12 it is 12/ followed by the Guid. The calls are awaited one after
                // another, so the run time grows with the file count.
                if (!await AmazonApiHelper.S3Helper.ExisteArchivoSync(cfgS3, $"{(arch.Version.Id)}/{arch.Guid}"))
                {
                    this.archivosNoExistentes.Add(arch);
                }
                else
                {
                    contaExistentes++;
                }

                // Progress goes only to an attached debugger's output, not to the log box.
                System.Diagnostics.Debugger.Log(0, "debug", $"Verificando: {conta} de {total}{Environment.NewLine} esto puede tardar varios minutos");
                conta++;
            }

            Log("------------------------------");
            Log($"Existentes:{contaExistentes},NO Existentes:{this.archivosNoExistentes.Count}");
            Log("------------------------------");
            Log($"--------Archivos no existentes----------");
            foreach (var arch in this.archivosNoExistentes)
            {
                Log($"'{arch.Url}' - '{arch.Archivo.Carpeta}/{arch.Archivo.Nombre}'");
            }

            this.btnVerificar.IsEnabled = true;

        }

        /// <summary>
        /// Appends one line to the log text box; it touches the control directly, so it must be
        /// called on the UI thread.
        /// </summary>
        private void Log(string texto)
        {
            txtLog.Text += texto + Environment.NewLine;
        }
    }
}
