/*
 * Keeps version-tracking state for an app and starts its updater. The nested AppVersion readers
 * parse fields from a configDefault.json in a given folder and fall back to 0 or null on any
 * failure. AppInfo queries the SACCore database for app and update-file data.
 * CrearArchivoConfigDefault writes that JSON file. AbrirActualizador writes a temporary batch
 * script holding the updater's command line, runs it, then deletes it. The two version-class
 * methods read and rewrite property assignments inside a C# source file using regex patterns of
 * the same shape.
 */
using System;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using NLog;
using RalnoNex.Clases.Sistema;
using RalnoNex.Enums;
using Newtonsoft.Json.Linq;
using Data = RalnoNex.DAO.BDManager.SEFELServidor.AppVersion;

namespace RalnoNex.Clases.Servidor
{
    public static class PelraNorHelper
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();
        public static class AppVersion
        {
            /// <summary>
            /// Passes straight through to the data layer, which decides what the two tuple items
            /// hold.
            /// </summary>
            public static Tuple<int, int> ObtenerIdCodigoUltimaVersion(Enums.IdentificadorApp identificadorApp)
            {
                return Data.ObtenerIdCodigoUltimaVersionPorIdentificador(identificadorApp);
            }

            /// <summary>
            /// Obtiene el ID de la última versión instalada
            /// </summary>
            /// <param name="rutaCarpetaExe">Ruta carpeta EXE</param>
            /// <returns>El Id de la última versión instalada</returns>
            public static int ObtenerIdUltimaVersionInstalada(string rutaCarpetaExe)
            {
                // The method returns 0 when the file is missing, the key is absent or empty, or
                // reading, parsing or converting throws; the catch below swallows every exception.
                int idUltimaVersionInstalada = 0;
                try 
                { 
                    string archivoConfigDefault = rutaCarpetaExe + "\\configDefault.json";
                    if (File.Exists(archivoConfigDefault))
                    {
                        string strJson = File.ReadAllText(archivoConfigDefault);
                        JObject json = JObject.Parse(strJson);
                        // Both checks are needed because an absent key yields a null token, while
                        // a JSON null yields a token whose ToString is empty.
                        if (json["IdUltimaVersionInstalada"] != null && !string.IsNullOrEmpty(json["IdUltimaVersionInstalada"].ToString()))
                        {
                            // A non-numeric value makes Convert.ToInt32 throw, so the method
                            // returns 0 instead.
                            return Convert.ToInt32(json["IdUltimaVersionInstalada"]);
                        }
                    }
                }
                catch { }
                return idUltimaVersionInstalada;
            }

            /// <summary>
            /// Obtiene el valor de "Record me later" (último recordar después) si es que se pulsó
            /// </summary>
            /// <param name="rutaCarpetaExe">Ruta carpeta EXE</param>
            /// <returns>Nullable del DateTime con el momento de la última pulsación del "Record me later" si es que se pulsó</returns>
            public static DateTime? ObtenerUltimoRecordarMasTardePulsado(string rutaCarpetaExe)
            {
                try
                {
                    string archivoConfigDefault = rutaCarpetaExe + "\\configDefault.json";
                    if (File.Exists(archivoConfigDefault))
                    {
                        string strJson = File.ReadAllText(archivoConfigDefault);
                        JObject json = JObject.Parse(strJson);
                        // CrearArchivoConfigDefault writes null here, so a freshly created file
                        // makes this method return null until the field is filled with a date.
                        if (json["UltimoRecordarMasTardePulsado"] != null && !string.IsNullOrEmpty(json["UltimoRecordarMasTardePulsado"].ToString()))
                        {
                            return Convert.ToDateTime(json["UltimoRecordarMasTardePulsado"]);
                        }
                    }
                }
                catch { }
                return null;
            }

            /// <summary>
            /// Follows the same pattern as ObtenerIdUltimaVersionInstalada but returns null on
            /// absence. A file created by CrearArchivoConfigDefault stores 0 here, so that file
            /// yields 0, not null.
            /// </summary>
            public static int? ObtenerIdUltimaVersionIgnorada(string rutaCarpetaExe)
            {
                try
                {
                    string archivoConfigDefault = rutaCarpetaExe + "\\configDefault.json";
                    if (File.Exists(archivoConfigDefault))
                    {
                        string strJson = File.ReadAllText(archivoConfigDefault);
                        JObject json = JObject.Parse(strJson);
                        if (json["IdUltimaVersionIgnorada"] != null && !string.IsNullOrEmpty(json["IdUltimaVersionIgnorada"].ToString()))
                        {
                            return Convert.ToInt32(json["IdUltimaVersionIgnorada"]);
                        }
                    }
                }
                catch { }
                return null;
            }
        }

        public static class AppInfo
        {
            public static int ObtenerIdAppPorIdUsuarioServidor(int idUsuarioServidor)
            {
                DataTable dt = ScriptServidorManager.Consultar(BDHelperSACCore.Querys.AppInfo.ObtenerIdAppPorIdUsuarioServidor(idUsuarioServidor), BaseDeDatos.SACCore, 30);
                // Only the first row is read. An empty result makes Rows[0] throw, and nothing
                // here catches it.
                return Convert.ToInt32(dt.Rows[0]["IdApp"]);
            }

            /// <summary>
            /// Obtiene la informacion del archivo actualizacion configurado (ultima version)
            /// </summary>
            /// <param name="idApp">Id de la app</param>
            /// <param name="carpeta">Path de la carpeta</param>
            /// <param name="nombreArchivo">Nombre del archivo</param>
            /// <returns>Informacion del archivo a actualizar de la ultima version</returns>
            public static ArchivoActualizacion ObtenerInfoArchivoUltimaVersion(int idApp, string carpeta, string nombreArchivo)
            {
                DataTable dt = ScriptServidorManager.Consultar(BDHelperSACCore.Querys.AppInfo.ObtnerInfoArchivoUltimaVersion(carpeta, nombreArchivo, idApp), BaseDeDatos.SACCore, 30);
                // If several rows match, only the first is used; no rows gives null.
                if (dt.Rows.Count > 0)
                {
                    ArchivoActualizacion res = new ArchivoActualizacion();
                    res.Id = Convert.ToInt32(dt.Rows[0]["Id"]);
                    res.FechaActualizacion = Convert.ToDateTime(dt.Rows[0]["FechaModificacion"]);
                    res.Tamanio = Convert.ToInt64(dt.Rows[0]["TamanoEnBytes"]);
                    res.RutaFTPNombreArchivo = dt.Rows[0]["URL"].ToString();
                    return res;
                }
                return null;
            }
        }

        /// <summary>
        /// Strips double quotes so a value cannot end the quoting it is placed in, and doubles
        /// percent signs so cmd keeps them literal instead of expanding variables. For example,
        /// C:\a"b%x becomes C:\ab%%x.
        /// </summary>
        private static string EscaparArgumentoScript(string valor)
        {
            return valor.Replace("\"", "").Replace("%", "%%");
        }

        /// <summary>
        /// Because this is async void, the caller cannot await or observe it; control returns at
        /// the first await, and every exception is logged by the catch below.
        /// </summary>
        public static async void AbrirActualizador(string carpetaActualizador, string nombreExe, Enums.IdentificadorApp identificadorApp, int idUltimaVersionInstalada, ModoInicioSAC modoInicio, string rutaInstalacion)
        {
            // A GUID in the name keeps concurrent launches from overwriting each other's script.
            string nombreScript = $"script{Guid.NewGuid().ToString()}.bat";
            // Collapses the doubled separator that appears when the folder already ends in a
            // backslash; for example, C:\Upd\ plus \script.bat becomes C:\Upd\script.bat.
            string rutaArchivoScript = (carpetaActualizador + "\\" + nombreScript).Replace("\\\\", "\\");
            string rutaArchivoActualizador = (carpetaActualizador + "\\" + nombreExe).Replace("\\\\", "\\");
            // The script is one command line: the quoted updater path, then the flags, e.g.
            // "C:\Upd\Act.exe" --modo N --app SEFELPOS --iduvi 28 --rutainst "C:\App".
            string contenidoArchivoScript = "\"" + EscaparArgumentoScript(rutaArchivoActualizador) + "\" ";
            contenidoArchivoScript += $"--modo {(int)modoInicio} ";
            contenidoArchivoScript += "--app " + identificadorApp.ToString() + " ";
            contenidoArchivoScript += $"--iduvi {idUltimaVersionInstalada} ";
            // The --rutainst flag is left out entirely when no installation path is given.
            if (!string.IsNullOrEmpty(rutaInstalacion))
            {
                contenidoArchivoScript += "--rutainst \"" + EscaparArgumentoScript(rutaInstalacion) + "\" ";
            }

            try
            {
                // Trim removes the trailing space left after the last flag.
                File.WriteAllText(rutaArchivoScript, contenidoArchivoScript.Trim());
                // The fallback to LocalApplicationData, then to MyDocuments, runs only when a
                // write returns without error yet leaves no file. If a write throws, control jumps
                // straight to the catch and no later folder is tried.
                if (!File.Exists(rutaArchivoScript))
                {
                    string carpetaInstalacion = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "SEFELPOS");
                    if (!Directory.Exists(carpetaInstalacion))
                    {
                        Directory.CreateDirectory(carpetaInstalacion);
                    }
                    rutaArchivoScript = (carpetaInstalacion + "\\" + nombreScript).Replace("\\\\", "\\");
                    File.WriteAllText(rutaArchivoScript, contenidoArchivoScript.Trim());
                    if (!File.Exists(rutaArchivoScript))
                    {
                        string carpeta = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "SEFELPOS");
                        if (!Directory.Exists(carpeta))
                        {
                            Directory.CreateDirectory(carpeta);
                        }
                        rutaArchivoScript = System.IO.Path.Combine(carpeta, nombreScript);
                        File.WriteAllText(rutaArchivoScript, contenidoArchivoScript.Trim());
                        if (!File.Exists(rutaArchivoScript))
                        {
                            log.Warn("no se pudo crear el archivo " + rutaArchivoScript + " NI POR NINGUN METODO");
                        }
                    }
                }
                if (File.Exists(rutaArchivoScript))
                {
                    // The working directory is always the updater folder, even when the script
                    // sits in a fallback folder. The script is deleted only after the command's
                    // task completes.
                    await Utilerias.EjecutarComando(rutaArchivoScript, carpetaActualizador);
                    File.Delete(rutaArchivoScript);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex, "No se pudo ejecutar el script para mostrar nueva versión");
            }
        }

        /// <summary>
        /// Obtiene el nombre y el código de la versión actual de una clase a partir de los nombres de sus propiedades
        /// </summary>
        /// <param name="rutaArchivoClaseVersion">Ruta completa del archivo "*ClaseVersion.cs"</param>
        /// <param name="nombrePropiedad">Nombre de la propiedad que apunta al nombre de la versión</param>
        /// <param name="nombrePropiedadCodigo">Nombre de la propiedad que apunta al código de la última versión</param>
        public static async Task<Tuple<string, int>> ObtenerVersionActualDeClase(string rutaArchivoClaseVersion, string nombrePropiedad, string nombrePropiedadCodigo)
        {
            string strClaseActualizadorManager; //contenido de la clase
            // An empty or null path returns this default of an empty name and code 0 without
            // touching the disk.
            Tuple<String, int> versionRes = new Tuple<String, int>(String.Empty, 0);
            if (!String.IsNullOrEmpty(rutaArchivoClaseVersion))
            {
                strClaseActualizadorManager = string.Empty;
                // The file read and both regex lookups run on the thread pool. An
                // ArgumentException from ObtenerValorPropiedad, or a format error from
                // Convert.ToInt32, is rethrown at this await.
                await Task.Run(() => 
                {
                    strClaseActualizadorManager = File.ReadAllText(rutaArchivoClaseVersion);
                    string codigoVersionActual = ObtenerValorPropiedad(strClaseActualizadorManager, nombrePropiedadCodigo);
                    string nombreVersion = ObtenerValorPropiedad(strClaseActualizadorManager, nombrePropiedad);
                    // Turns the captured interpolated-string source into plain text. For example,
                    // $"1.4.{CODIGO_VERSION_ACTUAL}" with code 42 becomes 1.4.42.
                    nombreVersion = nombreVersion.Replace("{CODIGO_VERSION_ACTUAL}", codigoVersionActual).Replace("$", "").Replace("\"", "");
                    versionRes = new Tuple<string, int>(nombreVersion, Convert.ToInt32(codigoVersionActual));
                } );
            }
            return versionRes;
        }

        /// <summary>
        /// Obtiene el valor de una propiedad en el código de la clase
        /// </summary>
        public static string ObtenerValorPropiedad(string codigoClase, string nombrePropiedad)
        {
            // The captured value is everything after the equals sign up to the first semicolon,
            // taken from the first match in the file. The leading \b stops a name such as Codigo
            // from matching inside UltimoCodigo. The name is inserted unescaped, so regex
            // metacharacters in it act as pattern syntax.
            string patron = @"\b" + nombrePropiedad + @"\s*=\s*([^;]+);";
            Match match = Regex.Match(codigoClase, patron, RegexOptions.Singleline);
            if (match.Success)
            {
                return match.Groups[1].Value;
            }
            else
            {
                throw new System.ArgumentException("La propiedad " + nombrePropiedad + " no fue encontrada en el código de la clase.");
            }
        }

        /// <summary>
        /// Modifica el archivo AppClaseVersion para actualizar el código de versión más reciente de la appp
        /// </summary>
        /// <param name="rutaArchivoClaseVersion">Ruta del archivo *ClaseVersion.cs</param>
        /// <param name="nombrePropiedad">Nombre de la propiedad del que se quiere actualizar el valor</param>
        /// <param name="nuevoCodigoVersion">Nuevo valor (código) de versión</param>
        public static void ActualizarCodigoVersionDeClase(string rutaArchivoClaseVersion, string nombrePropiedad, int nuevoCodigoVersion)
        {
            string codigoClase = File.ReadAllText(rutaArchivoClaseVersion);

            // Only integer-literal assignments match. Every match is replaced, spacing is
            // normalised to a single "=" with spaces, and if nothing matches the file is rewritten
            // unchanged.
            string patronCodigo = @"\b" + nombrePropiedad + @"\s*=\s*(\d+);";
            string nuevoCodigoClase = Regex.Replace(codigoClase, patronCodigo, $"{nombrePropiedad} = {nuevoCodigoVersion};");

            File.WriteAllText(rutaArchivoClaseVersion, nuevoCodigoClase);
        }

        public static async Task CrearArchivoConfigDefault(int idUsuarioServidor, string carpetaActualizador)
        {
            Enums.IdentificadorApp identificadorApp;
            // For ids of zero or less the method does nothing and no file is written.
            if (idUsuarioServidor > 0) 
            {
                // This value exists only to satisfy definite assignment, because an assignment
                // inside the lambda does not count for the compiler. The lookup below replaces it,
                // and if the lookup throws, the exception propagates.
                identificadorApp = Enums.IdentificadorApp.SEFELPOS;
                // Backslashes are doubled because the path goes into a hand-built JSON string
                // literal; C:\App is written as C:\\App and parses back to C:\App.
                string rutaInstalacion = UtileriasCore.ObtenerRutaActual().Replace("\\", "\\\\");
                await Task.Run(() =>
                {
                    identificadorApp = UsuarioServidor.ObtenerIdentificadorApp(idUsuarioServidor);
                });
                string rutaArchivo = carpetaActualizador + "\\configDefault.json";
                // In this verbatim interpolated string, doubled braces and doubled quotes produce
                // literal JSON braces and quotes. The keys match the ones the AppVersion readers
                // look up.
                string codigo = $@"
                    {{
                      ""IdentificadorApp"": {((int)identificadorApp)},
                      ""ModoInicio"": {(int)ModoInicioSAC.Actualizacion},
                      ""IdUltimaVersionInstalada"": 28,
                      ""IdUltimaVersionIgnorada"": 0,
                      ""UltimoRecordarMasTardePulsado"": null,
                      ""RutaInstalacion"": ""{rutaInstalacion}"",
                      ""PassAdmin"": null,
                      ""IdAppInfoActual"": 0,
                      ""ConfigsApps"": []
                    }}
                ";
                log.Debug(codigo);
                File.WriteAllText(rutaArchivo, codigo);
            }
        }
    }
}
