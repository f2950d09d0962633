using Newtonsoft.Json;
using PelraNor.Clases.POCOS;
using PelraNor.Enums;
using RalnoNex.Clases.Sistema;
using RalnoNex.Enums;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows;

namespace PelraNor.Clases.Sistema
{
    /// <summary>
    /// Configuración de PelraNor (configDefault.json junto al ejecutable, con la forma que escribe
    /// PelraNorHelper.CrearArchivoConfigDefault), archivos de las apps y su registro por versión,
    /// prerequisitos e instalación.
    /// </summary>
    public static class PelraNorManager
    {
        /// <summary>
        /// Versión de PelraNor que se muestra en la pantalla de nueva versión.
        /// </summary>
        public const string VERSION = "1.0.0";

        private static readonly object lockConfiguracion = new object();
        private static ConfiguracionSAC configuracion;

        /// <summary>
        /// Recibe cada línea de la bitácora del instalador (ctrlLogInstalador).
        /// </summary>
        public static Action<string> OnRegistrarBitacora { get; set; }

        #region Configuración

        /// <summary>
        /// configDefault.json en la carpeta del ejecutable, con la ruta armada como la arman
        /// PelraNorHelper.CrearArchivoConfigDefault y PelraNorHelper.AppVersion al leerla.
        /// </summary>
        private static string RutaArchivoConfiguracion
        {
            get { return UtileriasCore.ObtenerRutaActual() + "\\configDefault.json"; }
        }

        /// <summary>
        /// Configuración actual; se lee de configDefault.json la primera vez. Sin archivo (o con uno
        /// que no se puede leer) es una configuración nueva. Nunca es null.
        /// </summary>
        public static ConfiguracionSAC ObtenerConfiguracion()
        {
            lock (lockConfiguracion)
            {
                if (configuracion == null)
                {
                    configuracion = new ConfiguracionSAC();
                    if (File.Exists(RutaArchivoConfiguracion))
                    {
                        try
                        {
                            configuracion = JsonConvert.DeserializeObject<ConfiguracionSAC>(File.ReadAllText(RutaArchivoConfiguracion)) ?? configuracion;
                        }
                        catch (Exception ex)
                        {
                            UtileriasSAC.LogearAArchivo(ex, "No se pudo leer " + RutaArchivoConfiguracion);
                        }
                    }
                }
                return configuracion;
            }
        }

        /// <summary>
        /// Guarda la configuración en configDefault.json y la deja como la actual.
        /// </summary>
        public static bool GuardarConfiguracionDefault(ConfiguracionSAC configuracionP)
        {
            try
            {
                lock (lockConfiguracion)
                {
                    configuracion = configuracionP;
                    File.WriteAllText(RutaArchivoConfiguracion, JsonConvert.SerializeObject(configuracionP, Formatting.Indented));
                }
                return true;
            }
            catch (Exception ex)
            {
                UtileriasSAC.LogearAArchivo(ex, "No se pudo guardar " + RutaArchivoConfiguracion);
                return false;
            }
        }

        public static bool ActualizarConfiguracionSAC(Func<ConfiguracionSAC, ConfiguracionSAC> actualizar)
        {
            return GuardarConfiguracionDefault(actualizar(ObtenerConfiguracion()));
        }

        /// <summary>
        /// Configuración local de la app; una nueva (sin guardar) si aún no tiene.
        /// </summary>
        public static ConfigAppInfoLocal ObtenerConfiguracionLocal(int idAppInfo)
        {
            return ObtenerConfiguracion().ConfigsApps?.FirstOrDefault(item => item.idAppInfo == idAppInfo)
                ?? new ConfigAppInfoLocal() { idAppInfo = idAppInfo };
        }

        /// <summary>
        /// Aplica el cambio a la configuración local de la app (creándola si no existe) y guarda.
        /// </summary>
        public static bool ActualizarConfiguracionLocal(AppInfo app, Func<ConfigAppInfoLocal, ConfigAppInfoLocal> actualizar)
        {
            var configuracionActual = ObtenerConfiguracion();
            var configLocal = actualizar(ObtenerConfiguracionLocal(app.Id));
            configLocal.idAppInfo = app.Id;

            configuracionActual.ConfigsApps ??= new List<ConfigAppInfoLocal>();
            configuracionActual.ConfigsApps.RemoveAll(item => item.idAppInfo == app.Id);
            configuracionActual.ConfigsApps.Add(configLocal);
            return GuardarConfiguracionDefault(configuracionActual);
        }

        public static string PassAdmin
        {
            get { return ObtenerConfiguracion().PassAdmin; }
        }

        /// <summary>
        /// Carpeta de instalación de la app (la de la configuración, o la del argumento --rutainst).
        /// </summary>
        public static string RutaInstalacion
        {
            get { return ObtenerConfiguracion().RutaInstalacion; }
        }

        public static IdentificadorApp IdentificadorApp
        {
            get { return ObtenerConfiguracion().IdentificadorApp; }
        }

        public static void EstablecerIdentificadorAppActual(IdentificadorApp identificadorApp)
        {
            ObtenerConfiguracion().IdentificadorApp = identificadorApp;
        }

        /// <summary>
        /// Muestra el mensaje solo si la configuración tiene Debug.
        /// </summary>
        public static void MostrarMensajeDebug(string mensaje)
        {
            if (ObtenerConfiguracion().Debug)
            {
                MessageBox.Show(mensaje, "PelraNor (Debug)");
            }
        }

        #endregion

        #region Archivos

        /// <summary>
        /// Todos los archivos bajo la carpeta, con Archivo.Carpeta = su carpeta absoluta (sin
        /// diagonal final), tamaño y fecha de modificación.
        /// </summary>
        public static List<AppArchivoVersion> ObtenerArchivosDesdeCarpeta(string carpeta)
        {
            var archivos = new List<AppArchivoVersion>();
            if (!Directory.Exists(carpeta))
            {
                return archivos;
            }
            foreach (var info in new DirectoryInfo(carpeta).EnumerateFiles("*", SearchOption.AllDirectories))
            {
                archivos.Add(new AppArchivoVersion()
                {
                    Archivo = new AppArchivo() { Nombre = info.Name, Carpeta = info.DirectoryName },
                    TamanoEnBytes = info.Length,
                    FechaModificacion = info.LastWriteTime
                });
            }
            return archivos;
        }

        /// <summary>
        /// Deja los archivos que incluyen las condiciones de la app. Sin condiciones, o sin una que
        /// aplique a un archivo, el archivo se incluye. Si aplica alguna con ForzarIncluir se incluye;
        /// si no, decide la más específica (una de archivo antes que una de carpeta, y la carpeta más
        /// profunda antes que la que la contiene).
        /// </summary>
        public static List<AppArchivoVersion> FiltrarArchivosPorCondicionesCarpetasApp(AppInfo app, string carpeta, List<AppArchivoVersion> archivos)
        {
            var condiciones = app?.PropiedadesJson?.CondicionArchivos;
            if (condiciones == null || condiciones.Count == 0)
            {
                return archivos;
            }
            return archivos.Where(archivo =>
            {
                var aplicables = CondicionesAplicables(condiciones, carpeta, archivo);
                return aplicables.Count == 0 || aplicables.Any(item => item.ForzarIncluir) || aplicables.First().Incluir;
            }).ToList();
        }

        /// <summary>
        /// Condiciones que aplican al archivo, de la más específica a la más general.
        /// </summary>
        private static List<CondicionArchivoCarpeta> CondicionesAplicables(List<CondicionArchivoCarpeta> condiciones, string carpetaBase, AppArchivoVersion archivo)
        {
            string carpetaRelativa = Path.GetRelativePath(carpetaBase, archivo.Archivo.Carpeta);
            carpetaRelativa = NormalizarRutaRelativa(carpetaRelativa == "." ? "" : carpetaRelativa);
            string rutaRelativa = carpetaRelativa.TrimEnd('\\') + "\\" + archivo.Archivo.Nombre;

            return condiciones.Where(condicion =>
            {
                string nombre = (condicion.Nombre ?? "").Replace('/', '\\').Trim();
                if (condicion.TipoObjeto == TipoObjetoArchivo.Archivo)
                {
                    // "a.dll" (sin carpeta) aplica a ese nombre en cualquier carpeta; "\bin\a.dll" solo a esa ruta.
                    return nombre.Contains('\\')
                        ? string.Equals(NormalizarRutaRelativa(nombre), rutaRelativa, StringComparison.OrdinalIgnoreCase)
                        : string.Equals(nombre, archivo.Archivo.Nombre, StringComparison.OrdinalIgnoreCase);
                }
                nombre = NormalizarRutaRelativa(nombre);
                return nombre == "\\"
                    || string.Equals(carpetaRelativa, nombre, StringComparison.OrdinalIgnoreCase)
                    || carpetaRelativa.StartsWith(nombre + "\\", StringComparison.OrdinalIgnoreCase);
            })
            .OrderByDescending(condicion => condicion.TipoObjeto == TipoObjetoArchivo.Archivo)
            .ThenByDescending(condicion => NormalizarRutaRelativa(condicion.Nombre).Length)
            .ToList();
        }

        /// <summary>
        /// Ruta relativa a la carpeta base con "\" como separador, empezando con "\" y sin "\" al
        /// final: "" y "\" dan "\", "bin/x\" da "\bin\x".
        /// </summary>
        private static string NormalizarRutaRelativa(string ruta)
        {
            ruta = (ruta ?? "").Replace('/', '\\').Trim().TrimEnd('\\');
            return ruta.StartsWith("\\") ? ruta : "\\" + ruta;
        }

        /// <summary>
        /// Archivos de la carpeta base de la app (CarpetaArchivosApp de su configuración local),
        /// filtrados por sus condiciones, con su hash MD5 y un Guid nuevo cada uno (la clave en S3).
        /// También deja en ArchivosObligatorios los que incluye una condición con ForzarIncluir.
        /// </summary>
        public static async Task<List<AppArchivoVersion>> ObtenerArchivosLocalFiltradosApp(AppInfo app, int idVersion)
        {
            return await Task.Run(() =>
            {
                string carpeta = ObtenerConfiguracionLocal(app.Id).CarpetaArchivosApp;
                var condiciones = app.PropiedadesJson?.CondicionArchivos ?? new List<CondicionArchivoCarpeta>();
                var archivos = FiltrarArchivosPorCondicionesCarpetasApp(app, carpeta, ObtenerArchivosDesdeCarpeta(carpeta));

                foreach (var archivo in archivos)
                {
                    archivo.Archivo.App = app;
                    archivo.Version = new AppVersion() { Id = idVersion, App = app };
                    archivo.HashMD5 = CalcularHashMD5(Path.Combine(archivo.Archivo.Carpeta, archivo.Archivo.Nombre));
                }
                ArchivosObligatorios = archivos.Where(archivo => CondicionesAplicables(condiciones, carpeta, archivo).Any(item => item.ForzarIncluir)).ToList();
                return archivos;
            });
        }

        /// <summary>
        /// Archivos que se suben aunque no tengan cambios: los de la última lectura de
        /// ObtenerArchivosLocalFiltradosApp que incluye una condición con ForzarIncluir (son los
        /// mismos objetos de esa lista).
        /// </summary>
        public static IEnumerable<AppArchivoVersion> ArchivosObligatorios { get; private set; }

        public static bool HayCambioFechaModOTamanioEntreArchivos(AppArchivoVersion archivo1, AppArchivoVersion archivo2)
        {
            return archivo1.TamanoEnBytes != archivo2.TamanoEnBytes || archivo1.FechaModificacion != archivo2.FechaModificacion;
        }

        public static bool HayCambioTamanioOHashMD5EntreArchivos(AppArchivoVersion archivo1, AppArchivoVersion archivo2)
        {
            return archivo1.TamanoEnBytes != archivo2.TamanoEnBytes || !string.Equals(archivo1.HashMD5, archivo2.HashMD5, StringComparison.OrdinalIgnoreCase);
        }

        /// <returns>Hash MD5 del archivo en hexadecimal (minúsculas)</returns>
        public static string CalcularHashMD5(string rutaArchivo)
        {
            using (var stream = File.OpenRead(rutaArchivo))
            {
                return Convert.ToHexString(MD5.HashData(stream)).ToLowerInvariant();
            }
        }

        /// <summary>
        /// Tamaño de todos los archivos bajo la carpeta (0 si no existe); se llama desde timers
        /// mientras se descargan archivos en ella.
        /// </summary>
        public static long ObtenerTamanoCarpetaBytes(string carpeta)
        {
            try
            {
                return Directory.Exists(carpeta)
                    ? new DirectoryInfo(carpeta).EnumerateFiles("*", new EnumerationOptions() { RecurseSubdirectories = true, IgnoreInaccessible = true }).Sum(item => item.Length)
                    : 0;
            }
            catch (IOException)
            {
                return 0;
            }
        }

        /// <summary>
        /// false si el archivo ya está registrado en la versión sin cambios de tamaño ni de hash (no
        /// hay que subirlo). Si está registrado con cambios y eliminarRegistroAnterior, se elimina ese
        /// registro para que lo reemplace el nuevo.
        /// </summary>
        public static async Task<bool> VerificarRequiereSubirOActualizarEnVersion(AppVersion version, AppArchivoVersion archivo, Action<string> notificar, bool eliminarRegistroAnterior)
        {
            var existente = await Task.Run(() => BDHelperSAC.AppArchivoVersion.BuscarPorIdVersionNombreCarpeta(version.Id, archivo.Archivo.Nombre, archivo.Archivo.Carpeta ?? ""));
            if (existente == null)
            {
                return true;
            }
            if (!HayCambioTamanioOHashMD5EntreArchivos(existente, archivo))
            {
                return false;
            }
            if (eliminarRegistroAnterior)
            {
                notificar?.Invoke($"El archivo '{archivo.Archivo.Nombre}' ya estaba en la versión con cambios, se reemplaza...");
                await Task.Run(() => BDHelperSAC.AppArchivoVersion.Eliminar(existente.Guid));
            }
            return true;
        }

        /// <summary>
        /// Registra el archivo (si no existe) y su versión con la URL donde quedó en S3. En error, el
        /// motivo queda en BDHelperSAC.UltimoError.
        /// </summary>
        public static async Task<bool> RegistrarArchivoVersion(AppVersion version, AppArchivoVersion archivo, string url)
        {
            return await Task.Run(() =>
            {
                archivo.Archivo.App ??= version.App;
                archivo.Archivo.Estatus = EstatusArchivo.Activo;
                var archivoBD = BDHelperSAC.AppArchivo.BuscarORegistrar(archivo.Archivo);
                if (archivoBD == null)
                {
                    return false;
                }
                archivo.Archivo.Id = archivoBD.Id;
                archivo.Version = version;
                archivo.Url = url;
                archivo.Estatus = EstatusArchivo.Activo;
                return BDHelperSAC.AppArchivoVersion.Guardar(archivo) > 0;
            });
        }

        #endregion

        #region Instalación

        /// <summary>
        /// Prerequisitos de la app en orden de instalación.
        /// </summary>
        public static List<Prerequisito> ObtenerPrerequisitosApp(AppInfo app)
        {
            return PrerequisitosSEFELPOS.Prerequisitos.OrderBy(item => item.Orden).ToList();
        }

        /// <summary>
        /// Acceso directo en el escritorio (de todos los usuarios) al ejecutable de la app.
        /// </summary>
        public static void CrearAccesoDirectoApp(AppInfo app, string rutaInstalacion)
        {
            string rutaExe = (rutaInstalacion + @"\" + UtileriasSAC.ObtenerEjecutableApp(app)).Replace(@"\\", @"\");
            try
            {
                dynamic shell = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell"));
                dynamic acceso = shell.CreateShortcut(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory), app.Nombre + ".lnk"));
                acceso.TargetPath = rutaExe;
                acceso.WorkingDirectory = rutaInstalacion;
                acceso.IconLocation = rutaExe;
                acceso.Save();
                OnRegistrarBitacora?.Invoke($"Acceso directo a '{rutaExe}' creado");
            }
            catch (Exception ex)
            {
                OnRegistrarBitacora?.Invoke($"No se pudo crear el acceso directo a '{rutaExe}': {ex.Message}");
                UtileriasSAC.LogearAArchivo(ex, "CrearAccesoDirectoApp");
            }
        }

        /// <summary>
        /// Ejecuta instaladores y espera a que terminen. Cuentan como instalado los códigos de salida
        /// 0, 1641 y 3010 (reinicio pendiente) y 1638 (ya está instalada otra versión).
        /// </summary>
        public static class Instalador
        {
            private static readonly int[] codigosCorrectos = { 0, 1638, 1641, 3010 };

            public static bool RunInstallEXE(string comando, string parametros)
            {
                return Ejecutar(new ProcessStartInfo(comando, parametros ?? string.Empty));
            }

            /// <param name="comando">Ruta del .msi</param>
            /// <param name="desatendido">Sin interfaz (/qn)</param>
            /// <param name="parametros">Propiedades extra, p. ej. IACCEPT...="Yes"</param>
            /// <param name="carpetaTempValidacion">Carpeta donde queda la bitácora de msiexec</param>
            public static bool RunInstallMSI(string comando, bool desatendido, string parametros, string carpetaTempValidacion)
            {
                string argumentos = $"/i \"{comando}\" /norestart {parametros}";
                if (desatendido)
                {
                    argumentos += " /qn";
                }
                if (!string.IsNullOrEmpty(carpetaTempValidacion))
                {
                    argumentos += $" /l*v \"{carpetaTempValidacion}\\{Path.GetFileName(comando)}.log\"";
                }
                return Ejecutar(new ProcessStartInfo("msiexec.exe", argumentos));
            }

            private static bool Ejecutar(ProcessStartInfo info)
            {
                try
                {
                    info.UseShellExecute = true;
                    using (var proceso = Process.Start(info))
                    {
                        proceso.WaitForExit();
                        OnRegistrarBitacora?.Invoke($"{info.FileName} {info.Arguments} terminó con el código {proceso.ExitCode}");
                        return codigosCorrectos.Contains(proceso.ExitCode);
                    }
                }
                catch (Exception ex)
                {
                    OnRegistrarBitacora?.Invoke($"No se pudo ejecutar {info.FileName} {info.Arguments}: {ex.Message}");
                    return false;
                }
            }
        }

        #endregion
    }
}
