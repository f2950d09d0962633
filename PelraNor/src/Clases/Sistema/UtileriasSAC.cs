using Microsoft.Win32;
using RalnoNex.Clases.Sistema;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace PelraNor.Clases.Sistema
{
    /// <summary>
    /// Utilerías de PelraNor: tema e íconos de las pantallas, diálogos, procesos y bitácora.
    /// </summary>
    public static class UtileriasSAC
    {
        private static readonly object lockLog = new object();

        #region Pantallas

        /// <summary>
        /// Aplica fondo y texto claros u oscuros según el tema de aplicaciones de Windows.
        /// </summary>
        public static void AplicarTemaClaroUOscuroPorActualEnWindows(FrameworkElement elemento)
        {
            if (elemento is Control control)
            {
                bool oscuro = EsTemaOscuroWindows();
                control.Background = oscuro ? new SolidColorBrush(Color.FromRgb(0x20, 0x20, 0x20)) : Brushes.White;
                control.Foreground = oscuro ? Brushes.White : Brushes.Black;
            }
        }

        private static bool EsTemaOscuroWindows()
        {
            try
            {
                using (var llave = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Themes\Personalize"))
                {
                    return llave?.GetValue("AppsUseLightTheme") is int valor && valor == 0;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Oculta los encabezados de las pestañas; el contenido de la seleccionada se sigue mostrando.
        /// </summary>
        public static void OcultarTabHeaders(TabControl tabControl)
        {
            foreach (var tab in tabControl.Items.OfType<TabItem>())
            {
                tab.Visibility = Visibility.Collapsed;
            }
        }

        public static void MostrarTabHeaders(TabControl tabControl)
        {
            foreach (var tab in tabControl.Items.OfType<TabItem>())
            {
                tab.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Carga la imagen desde la carpeta Resources junto al ejecutable, como ProcesoMostrar.
        /// Sin el archivo (p. ej. el logo de una app que no se incluyó) la imagen queda vacía.
        /// </summary>
        public static void CambiarIcono(Image imagen, string nombreArchivo)
        {
            if (File.Exists(Path.Combine(UtileriasCore.ObtenerRutaActual(), "Resources", nombreArchivo)))
            {
                imagen.Source = new BitmapImage(new Uri(string.Format(@"pack://siteoforigin:,,,/Resources/{0}", nombreArchivo)));
            }
            else
            {
                imagen.Source = null;
            }
        }

        /// <summary>
        /// Muestra la imagen girando (con cargando.png si no tiene una).
        /// </summary>
        public static void IniciarAnimacionGirar(FrameworkElement propietario, Image imagen)
        {
            if (imagen.Source == null)
            {
                CambiarIcono(imagen, "cargando.png");
            }
            var giro = new RotateTransform();
            imagen.RenderTransformOrigin = new Point(0.5, 0.5);
            imagen.RenderTransform = giro;
            giro.BeginAnimation(RotateTransform.AngleProperty,
                new DoubleAnimation(0, 360, TimeSpan.FromSeconds(1)) { RepeatBehavior = RepeatBehavior.Forever });
            imagen.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Detiene el giro y oculta la imagen; quien quiera dejarla visible la vuelve a mostrar.
        /// </summary>
        public static void DetenerAnimacionGirar(FrameworkElement propietario, Image imagen)
        {
            (imagen.RenderTransform as RotateTransform)?.BeginAnimation(RotateTransform.AngleProperty, null);
            imagen.RenderTransform = Transform.Identity;
            imagen.Visibility = Visibility.Hidden;
        }

        /// <returns>La carpeta seleccionada, o null si se canceló</returns>
        public static string SolicitarRutaCarpeta()
        {
            var dialogo = new OpenFolderDialog();
            return dialogo.ShowDialog() == true ? dialogo.FolderName : null;
        }

        /// <param name="filtro">Filtro del diálogo, p. ej. "Visual Studio Solution|*.sln;"</param>
        /// <returns>El archivo seleccionado, o null si se canceló</returns>
        public static string SolicitarSeleccionarArchivo(string filtro)
        {
            var dialogo = new OpenFileDialog() { Filter = filtro };
            return dialogo.ShowDialog() == true ? dialogo.FileName : null;
        }

        #endregion

        #region Procesos

        /// <summary>
        /// Abre una carpeta, un archivo o un ejecutable como lo haría el explorador de Windows.
        /// </summary>
        public static void EjecutarProcess(string ruta)
        {
            var info = new ProcessStartInfo(ruta) { UseShellExecute = true };
            if (File.Exists(ruta))
            {
                info.WorkingDirectory = Path.GetDirectoryName(ruta);
            }
            Process.Start(info);
        }

        /// <summary>
        /// Abre el archivo con la aplicación indicada (p. ej. "notepad.exe").
        /// </summary>
        public static void AbrirArchivoConApp(string archivo, string app)
        {
            Process.Start(new ProcessStartInfo(app, "\"" + archivo + "\"") { UseShellExecute = true });
        }

        /// <summary>
        /// Ejecuta un comando de PowerShell (ya entrecomillado) y espera a que termine.
        /// </summary>
        public static void EjecutarComandoPowerShell(string comando)
        {
            var info = new ProcessStartInfo("powershell.exe", "-NoProfile -ExecutionPolicy Bypass -Command " + comando)
            {
                UseShellExecute = false,
                CreateNoWindow = true
            };
            using (var proceso = Process.Start(info))
            {
                proceso.WaitForExit();
            }
        }

        /// <summary>
        /// Nombre del ejecutable de la app dentro de su carpeta de instalación (Ej. SEFELPOS.exe).
        /// </summary>
        public static string ObtenerEjecutableApp(AppInfo app)
        {
            return app.Nombre + ".exe";
        }

        public static bool ExisteProcesoAppCorriendo(AppInfo app)
        {
            return Process.GetProcessesByName(Path.GetFileNameWithoutExtension(ObtenerEjecutableApp(app))).Length > 0;
        }

        /// <returns>true si ya no queda ningún proceso de la app</returns>
        public static bool FinalizarProcesoAppCorriendo(AppInfo app)
        {
            foreach (var proceso in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(ObtenerEjecutableApp(app))))
            {
                try
                {
                    proceso.Kill();
                    proceso.WaitForExit(10000);
                }
                catch (Exception ex)
                {
                    LogearAArchivo(ex, "No se pudo finalizar el proceso " + proceso.ProcessName);
                }
            }
            return !ExisteProcesoAppCorriendo(app);
        }

        /// <summary>
        /// Abre la app ya actualizada y avisa: 0 al iniciarla; pasados unos segundos, 1 si sigue
        /// abierta o terminó sin error, -1 si no se pudo abrir o terminó con error.
        /// </summary>
        public static async Task AbrirAppModoSeguro(string rutaApp, AppInfo app, Action<ResultadoProceso> onNotificacion)
        {
            string rutaExe = (rutaApp + @"\" + ObtenerEjecutableApp(app)).Replace(@"\\", @"\");
            try
            {
                using (var proceso = Process.Start(new ProcessStartInfo(rutaExe) { UseShellExecute = true, WorkingDirectory = rutaApp }))
                {
                    onNotificacion?.Invoke(new ResultadoProceso() { IdEstatus = 0, Mensaje = $"'{rutaExe}' iniciado" });

                    await Task.Delay(TimeSpan.FromSeconds(10));

                    if (proceso != null && proceso.HasExited && proceso.ExitCode != 0)
                    {
                        onNotificacion?.Invoke(new ResultadoProceso() { IdEstatus = -1, Mensaje = $"'{rutaExe}' terminó con el código {proceso.ExitCode}" });
                    }
                    else
                    {
                        onNotificacion?.Invoke(new ResultadoProceso() { IdEstatus = 1, Mensaje = "Actualización finalizada correctamente" });
                    }
                }
            }
            catch (Exception ex)
            {
                LogearAArchivo(ex, $"No se pudo abrir '{rutaExe}'");
                onNotificacion?.Invoke(new ResultadoProceso() { IdEstatus = -1, Mensaje = ex.Message });
            }
        }

        #endregion

        #region Bitácora

        /// <summary>
        /// Agrega una línea con fecha a PelraNor.log, junto al ejecutable.
        /// </summary>
        public static void LogearAArchivo(string mensaje)
        {
            lock (lockLog)
            {
                // Una bitácora que no se puede escribir (carpeta sin permisos) no detiene al proceso que la llama.
                try
                {
                    File.AppendAllText(Path.Combine(UtileriasCore.ObtenerRutaActual(), "PelraNor.log"),
                        $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {mensaje}{Environment.NewLine}");
                }
                catch { }
            }
        }

        public static void LogearAArchivo(Exception ex, string mensaje)
        {
            LogearAArchivo(mensaje + ": " + ex);
        }

        #endregion
    }
}
