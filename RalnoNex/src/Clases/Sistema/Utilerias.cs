/*
 * Collects the desktop program's Windows and data helpers in one static class; many public members
 * forward to UtileriasCore, and the rest call Win32, the registry, service control, LocalDB, SMO,
 * GDI+ and the file system. ChecarMSDTC runs the transaction-coordinator setup in order: it finds
 * the MSDTC service, tests its registry flags, rewrites them through ConfigurarMSDTC and
 * RegistrarMSDTCAdministrador, starts the service, then sets automatic start. LocalDB helpers list
 * databases, attach missing .mdf/.ldf files and recycle the default instance through batch files
 * under Temporal. Nested classes hold connection and backup work (Red), a HEAD check (Web), an
 * upload (FTP) and catalogue loaders (SAT) that share the static flag ExisteArchivoSAT.
 */
using Newtonsoft.Json;
using RalnoNex.Clases.POCOS;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Dynamic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.ServiceProcess;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using System.Drawing;
using System.Xml;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using RalnoNex.Clases.Sistema;
using Microsoft.Win32;
using System.Transactions;
using MailKit.Search;
using MimeKit;
using QRCoder;
using RalnoNex.DAO;
using ThoughtWorks.QRCode.Codec;
using RalnoNex.SAT.v33;
using MailKit.Net.Imap;
using MailKit;
using MailKit.Security;

namespace RalnoNex.Clases.Sistema
{
    /// <summary>
    /// Declared static and top-level because it hosts extension methods such as SingleInstance and
    /// GetXmlEnumAttributeValueFromEnum, which C# only allows in a non-generic, non-nested static
    /// class; making it non-static or nesting it would break every call written in extension form.
    /// </summary>
    public static class Utilerias
    {
        /// <summary>
        /// Win32 show-window command that restores a minimized window; it is public for use as the
        /// nCmdShow argument of ShowWindow declared below.
        /// </summary>
        public const int SW_RESTORE = 9;

        /// <summary>
        /// Access masks for the samDesired argument of RegOpenKeyEx; the two WOW64 flags pick the
        /// 64-bit or 32-bit registry view and are combined with a read or write mask rather than
        /// used on their own.
        /// </summary>
        private const int KEY_READ = 0x20019;
        private const int KEY_WRITE = 0x20006;
        private const int KEY_QUERY_VALUE = 0x1;
        private const int KEY_SET_VALUE = 0x2;
        private const int KEY_WOW64_64KEY = 0x100;
        private const int KEY_WOW64_32KEY = 0x200;

        /// <summary>
        /// Value-type codes as reported through the lpType output of RegQueryValueEx, letting a
        /// caller tell, for example, a REG_DWORD from a REG_SZ before decoding lpData.
        /// </summary>
        private const int REG_NONE = 0;
        private const int REG_SZ = 1;
        private const int REG_EXPAND_SZ = 2;
        private const int REG_BINARY = 3;
        private const int REG_DWORD = 4;
        private const int REG_DWORD_BIG_ENDIAN = 5;
        private const int REG_LINK = 6;
        private const int REG_MULTI_SZ = 7;
        private const int REG_RESOURCE_LIST = 8;
        private const int REG_FULL_RESOURCE_DESCRIPTOR = 9;
        private const int REG_RESOURCE_REQUIREMENTS_LIST = 10;
        private const int REG_QWORD = 11;

        /// <summary>
        /// Predefined root handles for the raw registry calls. The unchecked int cast makes each
        /// value negative, and IntPtr(int) sign-extends it in a 64-bit process, which matches how
        /// Windows defines these handles as sign-extended 32-bit values.
        /// </summary>
        private static readonly IntPtr HKEY_CLASSES_ROOT = new IntPtr(unchecked((int)0x80000000));
        private static readonly IntPtr HKEY_CURRENT_USER = new IntPtr(unchecked((int)0x80000001));
        private static readonly IntPtr HKEY_LOCAL_MACHINE = new IntPtr(unchecked((int)0x80000002));
        private static readonly IntPtr HKEY_USERS = new IntPtr(unchecked((int)0x80000003));
        private static readonly IntPtr HKEY_PERFORMANCE_DATA = new IntPtr(unchecked((int)0x80000004));
        private static readonly IntPtr HKEY_CURRENT_CONFIG = new IntPtr(unchecked((int)0x80000005));
        private static readonly IntPtr HKEY_DYN_DATA = new IntPtr(unchecked((int)0x80000006));

        /// <summary>
        /// Wide-character import of RegOpenKeyExW; it returns a Win32 error code, 0 on success, and
        /// the handle it writes to phkResult stays open until RegCloseKey is called on it.
        /// </summary>
        [DllImport("Advapi32.dll", EntryPoint = "RegOpenKeyExW", CharSet = CharSet.Unicode)]
        private static extern int RegOpenKeyEx(IntPtr hKey, [In] string lpSubKey, int ulOptions, int samDesired, out IntPtr phkResult);

        /// <summary>
        /// Window-management imports from User32: SetForegroundWindow brings a window to the front,
        /// ShowWindow applies a show command such as SW_RESTORE, and IsIconic reports whether a
        /// window is minimized.
        /// </summary>
        [DllImport("User32")]
        public static extern int SetForegroundWindow(IntPtr hwnd);

        [DllImport("User32.DLL")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        public static extern bool IsIconic(IntPtr hWnd);

        /// <summary>
        /// lpcbData is in/out: on entry it holds the size of lpData in bytes, on return the number
        /// of bytes written or needed, so a buffer can be sized from a first call and filled on a
        /// second.
        /// </summary>
        [DllImport("Advapi32.dll", EntryPoint = "RegQueryValueExW", CharSet = CharSet.Unicode)]
        private static extern int RegQueryValueEx(IntPtr hKey, [In] string lpValueName, IntPtr lpReserved, out int lpType, [Out] byte[] lpData, ref int lpcbData);

        /// <summary>
        /// Releases a handle obtained from RegOpenKeyEx; each successful open needs a matching
        /// close.
        /// </summary>
        [DllImport("advapi32.dll")]
        private static extern int RegCloseKey(IntPtr hKey);

        /// <summary>
        /// The value name is marshaled as an ANSI string and the data travels as a raw pointer with
        /// its byte count in cbData, so the caller owns that buffer and must keep it valid for the
        /// length of the call.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern uint RegSetValueEx(UIntPtr hKey, [MarshalAs(UnmanagedType.LPStr)] string lpValueName, int Reserved, RegistryValueKind dwType, IntPtr lpData, int cbData);

        /// <summary>
        /// Turns base64 text carrying UTF-8 JSON into an ExpandoObject whose members are read
        /// dynamically; for example "eyJhIjoxfQ==" decodes to {"a":1} and yields an object whose a
        /// member is 1. Text that is not valid base64 throws FormatException, and malformed JSON
        /// throws from Json.NET.
        /// </summary>
        public static ExpandoObject ObtenerDynamicDeStrBase64(string cadenaBase64)
        {
            byte[] data = Convert.FromBase64String(cadenaBase64);
            // ASCIIEncoding.UTF8 is the static Encoding.UTF8 reached through a derived class, so
            // the bytes are decoded as UTF-8, not ASCII, and accented characters in the JSON
            // survive.
            var json = System.Text.ASCIIEncoding.UTF8.GetString(data);
            var obj = JsonConvert.DeserializeObject<ExpandoObject>(json);
            return obj;
        }

        /// <summary>
        /// Leaves the current process running and ends every other process that carries the same
        /// process name, through the SingleInstance extension below.
        /// </summary>
        public static void CerrarProcesoDuplicadoActual()
        {
            Process currentProcess = Process.GetCurrentProcess();
            currentProcess.SingleInstance();
        }

        /// <summary>
        /// Matches by ProcessName, the executable name without path or extension, so a copy started
        /// from another folder matches too; the Id comparison is what spares the calling process.
        /// </summary>
        public static void SingleInstance(this Process thisProcess)
        {
            foreach (var process in Process.GetProcessesByName(thisProcess.ProcessName))
            {
                if (process.Id != thisProcess.Id)
                {
                    process.Kill();
                }
            }
        }


        /// <summary>
        /// Returns false when fecha equals any of four boundary values, DateTime.MinValue,
        /// DateTime.MaxValue or the two database limits exposed by BDManager, and true for every
        /// other date.
        /// </summary>
        public static bool FechaEspecificada(DateTime fecha)
        {
            if (fecha != DateTime.MinValue && fecha != DateTime.MaxValue && fecha != BDManager.MinFechaBD && fecha != BDManager.MaxFechaBD)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Convierte una cadena csv a un array de c#
        /// </summary>
        /// <param name="cadenaCSV"></param>
        /// <returns></returns>
        public static string[] CadenaAArray(string cadenaCSV)
        {
            // RemoveEmptyEntries drops empty fields but does not trim, so "a,,b, c," gives ["a",
            // "b", " c"]; a null argument throws NullReferenceException.
            return cadenaCSV.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// The cast to dynamic defers overload resolution of UtileriasCore.SerializarJson to run
        /// time, so the overload is chosen by the object's actual type rather than by object.
        /// </summary>
        public static string SerializarJson(object objeto, bool ignorarCircularReference = false)
        {
            return UtileriasCore.SerializarJson((dynamic)objeto, ignorarCircularReference);
        }

        /// <summary>
        /// Convierte un array de c# a una cadena csv
        /// </summary>
        /// <param name="array"></param>
        /// <returns></returns>
        public static string ArrayACadena(string[] array)
        {
            // Builds the text by concatenating one formatted piece per element; an empty array
            // gives an empty string and a null array throws NullReferenceException when Length is
            // read.
            string cadena = string.Empty;
            for (int i = 0; i <= array.Length - 1; i++)
            {
                if (i != array.Length)
                {
                    cadena += string.Format("{0},", array[i]);
                }
                else
                {
                    cadena += string.Format("{0}", array[i]);
                }
            }

            return cadena;
        }

        public static List<KeyValuePair<T1, string>> EnumALista<T1>
        (T1[] descartar = null, bool usarDisplayName = false, bool agregarKeyAntes = false, bool agregarXmlEnumAttributeAntes = false)
        where T1 : struct, IConvertible
        {
            // Forwards every argument unchanged to UtileriasCore.EnumALista, which builds the
            // list.
            return UtileriasCore.EnumALista<T1>(descartar, usarDisplayName, agregarKeyAntes, agregarXmlEnumAttributeAntes);
        }

        public static bool EsJsonValido(string strInput)
        {
            return UtileriasCore.EsJsonValido(strInput);
        }

        /// <summary>
        /// Método para convertir una cadena a base 64
        /// </summary>
        /// <param name="cadena"></param>
        /// <returns></returns>
        public static string ConvertirABase64(string cadena)
        {
            return UtileriasCore.ConvertirABase64(cadena);
        }

        /// <summary>
        /// Decodifca una cadena codificada en base 64.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string DecodificarBase64(string data)
        {
            return UtileriasCore.DecodificarBase64(data);
        }

        /// <summary>
        /// Recupera el valor del atributo XmlEnum para un valor de enumeración (Función de extensión para enums)
        /// </summary>
        /// <typeparam name="TEnum">The enum type.</typeparam>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static string GetXmlEnumAttributeValueFromEnum<TEnum>(this TEnum value) where TEnum : struct, IConvertible
        {
            // Reads the XmlEnum name declared on an enum member, e.g. a member declared
            // [XmlEnum("01")] Efectivo returns "01". value.ToString() yields a member name only
            // for a single defined member, so an undefined number or a combination of flags finds
            // no member and returns null, as do non-enum types and members without the attribute.
            var type = typeof(TEnum);
            if (!type.IsEnum) { return null; }

            var memberInfo = type.GetMember(value.ToString()).FirstOrDefault();
            if (memberInfo == null) { return null; }

            var attribute = memberInfo.GetCustomAttributes(false).OfType<XmlEnumAttribute>().FirstOrDefault();
            if (attribute == null) { return null; }
            return attribute.Name;
        }

        /// <summary>
        /// Obtiene el valor de la enumeración a partir del valor del atributo xmlenum.
        /// </summary>
        /// <typeparam name="TEnum">El tipo enum.</typeparam>
        /// <param name="attributeValue">El valor que se busca que exista en el valor del atributo del enum.</param>
        /// <returns></returns>
        public static TEnum GetEnumValueFromXmlEnumAttributeValue<TEnum>(string attributeValue) where TEnum : struct, IConvertible
        {
            // Reverse of GetXmlEnumAttributeValueFromEnum: walks the public fields in declaration
            // order and returns the first member whose XmlEnum name equals attributeValue in an
            // exact, case-sensitive comparison. The enum's instance field value__ carries no
            // attribute, so only members can match, and GetValue(null) works because members are
            // static fields. No match throws ArgumentException instead of returning a default.
            var type = typeof(TEnum);
            if (!type.IsEnum)
            {
                throw new ArgumentException("TEnum debe ser un tipo enum.");
            }

            foreach (var field in type.GetFields())
            {
                var xmlEnumAttrib = field.GetCustomAttributes(typeof(XmlEnumAttribute), false).FirstOrDefault() as XmlEnumAttribute;
                if (xmlEnumAttrib != null && xmlEnumAttrib.Name == attributeValue)
                {
                    return (TEnum)field.GetValue(null);
                }
            }

            throw new ArgumentException("No se encontró un valor de enum compatible para el valor del atributo proporcionado.");
        }

        /// <summary>
        /// Runs the registry setup only when SesionManager.MSDTCConfigurado is false or configurar
        /// is true, returning what RegistrarMSDTCAdministrador returns; otherwise it returns false
        /// without touching the registry, so false means either skipped or failed. It reads the
        /// session flag but does not update it. Exceptions are logged, at Warn for access denial
        /// and Error otherwise, then rethrown unchanged.
        /// </summary>
        public static bool ConfigurarMSDTC(string rutaArchivoReg, string nombreArchivoReg, bool configurar = false)
        {
            try
            {
                // Concatenating null with null gives "" in C#, so this throws only when both parts
                // are null or empty; one non-empty part is enough to pass.
                if (string.IsNullOrEmpty(rutaArchivoReg + nombreArchivoReg))
                {
                    throw new Exception("No se especificó la ruta del archivo .reg de configuración del MSDTC.");
                }

                if (!SesionManager.MSDTCConfigurado || configurar)
                {
                    return RegistrarMSDTCAdministrador(rutaArchivoReg, nombreArchivoReg);
                }

                return false;
            }
            catch (UnauthorizedAccessException ex)
            {
                log.Warn("Problema de autorización de acceso al tratar de configurar el msdtc", ex);
                throw;
            }
            catch (Exception ex)
            {
                log.Error("Error al tratar de configurar el msdtc", ex);
                throw;
            }

        }

        /// <summary>
        /// Checks and repairs MSDTC step by step, reporting through onFinalizado. The steps run in
        /// sequence whatever the earlier results: a missing service still leads to the registry
        /// check, the start attempt and the auto-start step. The first callback argument is true
        /// for problem and action notices and false for the auto-start confirmation and the closing
        /// "Verificación de MSDTC Terminada" message, which is the last call when nothing throws.
        /// mostrarMensajeAlerta gates only the not-installed notice.
        /// </summary>
        public static async Task ChecarMSDTC(Action<bool, string> onFinalizado = null, bool mostrarMensajeAlerta = true)
        {
            bool encontrado = false;
            ServiceControllerStatus estatusMSDTC = ServiceControllerStatus.Stopped;

            // The scan runs on the thread pool, keeping the caller's thread free while services
            // are enumerated; the captured locals are written inside the lambda and read after the
            // await, which orders those accesses. Names compare case-sensitively, and if MSDTC is
            // absent estatusMSDTC keeps its initial Stopped value, so the start attempt below
            // still runs.
            await Task.Run(() =>
            {
                foreach (ServiceController sc in ServiceController.GetServices())
                {
                    if (sc.ServiceName == "MSDTC")
                    {
                        encontrado = true;
                        estatusMSDTC = sc.Status;
                    }
                }
            });

            if (!encontrado)
            {
                if (mostrarMensajeAlerta)
                {
                    onFinalizado?.Invoke(true, "No se encontró instalado el MSDTC");
                }
            }
            // MSDTCConfiguradoWindows has no catch of its own, so a missing key or a registry
            // value of another type throws out of this method here, before the start step.
            if (!MSDTCConfiguradoWindows())
            {
                onFinalizado?.Invoke(true, "MSDTC no está configurado correctamentel, a continuación se procederá a realizar la configuración");

                // Forces the write with configurar true even if the session flag already says
                // MSDTC is configured; the path pieces are the application folder plus
                // "\Resources" and "\msdtc.reg".
                var result = ConfigurarMSDTC(ObtenerRutaActual() + "\\Resources", "\\msdtc.reg", true);

                if (!result)
                {
                    onFinalizado?.Invoke(true, "MSDTC no configurado, no se pudo configurar automáticamente, favor de configurarlo manualmente en 'Panel de control->Herramientas Administrativas->Servicios de Componentes->DTC Local'");
                }
            }

            // Uses the status captured before the registry step, so the service is started only if
            // it was not running at scan time.
            if (estatusMSDTC != ServiceControllerStatus.Running)
            {
                if (await IniciarMSDTC())
                {
                    onFinalizado?.Invoke(true, "Se inició el servicio de MSDTC Correctamente");
                }
                else
                {
                    onFinalizado?.Invoke(true, "No se pudo iniciar el servicio de MSDTC");
                }
            }

            // The && short-circuits, so ConfigurarAutoStartServicioMSDTC runs only when the start
            // type reads as 0, not automatic; an unreadable start type returns -1 and is left
            // alone.
            if (AutoStartServicioMSDTCConfigurado() == 0 && ConfigurarAutoStartServicioMSDTC())
            {
                onFinalizado?.Invoke(false, "Se estableció el servicio de MSDTC con incio automático");
            }

            onFinalizado?.Invoke(false, "Verificación de MSDTC Terminada");
        }
        /// <summary>
        /// Rebuilds the default LocalDB instance by writing a batch file that stops, deletes,
        /// recreates and starts MSSQLLocalDB, then launching it with the "runas" verb. Deleting the
        /// instance discards the database registrations it held, after which
        /// RevisarCrearRegistroLocalDB can attach the .mdf/.ldf files again. The Temporal folder
        /// under the application path has to exist, otherwise WriteAllText throws
        /// DirectoryNotFoundException.
        /// </summary>
        public static async Task RegenerarLocalDB()
        {
            var rutaTemporal = ObtenerRutaActual() + "\\Temporal";
            var nombreArchivoBAT = rutaTemporal + "\\recrearMSSQLLocalDB.bat";
            var scriptBAT = string.Empty;

            scriptBAT += $"sqllocaldb stop MSSQLLocalDB{Environment.NewLine}";
            scriptBAT += $"sqllocaldb delete MSSQLLocalDB{Environment.NewLine}";
            scriptBAT += $"sqllocaldb create MSSQLLocalDB{Environment.NewLine}";
            scriptBAT += $"sqllocaldb start MSSQLLocalDB{Environment.NewLine}";
            // The trailing "timeout 4" keeps the batch alive about four seconds after the restart,
            // while the wait below gives up after 4000 ms, so the method can return before the
            // script ends. The file name is fixed, so each call overwrites the previous script.
            scriptBAT += $"timeout 4 >nul";

            await Task.Run(() =>
            {
                File.WriteAllText(nombreArchivoBAT, scriptBAT);

                // The path is wrapped in quotes so a folder name with spaces still reaches the
                // shell as one file name.
                var processInfo = new ProcessStartInfo("\"" + nombreArchivoBAT + "\"")
                {
                    CreateNoWindow = false,
                    Verb = "runas",
                };
                // Process.Start can return null when no new process is created, hence the null
                // test before waiting.
                Process process = Process.Start(processInfo);

                if (process != null && !process.HasExited)
                {
                    process.WaitForExit(4000);
                }
            });
        }

        /// <summary>
        /// Verifica si existe el registro de la BD en localdb, sino lo crea a partir del archivo .mdf/log.ldf
        /// </summary>
        /// <param name="nombreBD"></param>
        /// <param name="carpeta">Con prefijo de la unidad osea 'C', el slash final no se incluye, y el back slash puede o no incluirse.</param>
        /// <returns></returns>
        public static async Task<bool> RevisarCrearRegistroLocalDB(string nombreBD, string carpeta)
        {
            // Returns true when the database is already registered in LocalDB, comparing names
            // case-insensitively, or when attaching it from carpeta succeeds; e.g. nombreBD
            // "Ventas" with "ventas" listed returns true without touching files. A null list,
            // meaning the query failed, counts as not found, so an attach is still attempted.
            bool ret = false;

            var databases = ObtenerBasesDeDatosLocal();

            if (databases != null)
            {
                foreach (var db in databases)
                {
                    if (db.Name.ToLower() == nombreBD.ToLower())
                    {
                        ret = true;
                    }
                }
            }

            if (!ret)
            {
                return CrearRegistroLocalDB(nombreBD, carpeta);
            }

            return ret;
        }

        /// <summary>
        /// Método para obtener los nombres de las bases de datos que existen actualmente.
        /// </summary>
        /// <returns></returns>
        private static List<DatabaseInfo> ObtenerBasesDeDatosLocal()
        {
            // Lists every database name on the default LocalDB instance using Windows
            // authentication, system databases such as master included. On any failure, such as an
            // instance that cannot be reached, it logs and returns null, so callers must tell null
            // (unknown) apart from an empty list.
            string connectionString = @"Server=(localdb)\mssqllocaldb;Integrated Security=true;";
            string query = @"SELECT name FROM sys.databases";

            List<DatabaseInfo> ret = new List<DatabaseInfo>();

            try
            {
                using (SqlConnection connection = new SqlConnection(connectionString))
                {
                    connection.Open();

                    using (SqlCommand command = new SqlCommand(query, connection))
                    {
                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                ret.Add(new DatabaseInfo() { Name = reader["name"].ToString() });
                            }
                        }
                    }
                }

                return ret;
            }
            catch (Exception ex)
            {
                log.Error(ex, "No se pudieron cargar las bases de datos: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="databaseName"></param>
        /// <param name="carpeta">Con prefijo de la unidad osea 'C', el slash final no se incluye, y el back slash puede o no incluirse.</param>
        private static bool CrearRegistroLocalDB(string databaseName, string carpeta)
        {
            // Attaches existing files as a database of the default LocalDB instance. Paths come
            // from templates: carpeta "C:\Datos" and databaseName "Ventas" give
            // "C:\Datos\Ventas.mdf" and "C:\Datos\Ventas_log.ldf". Returns false with a log entry
            // when either file is missing or the attach throws, and true once the statement has
            // run.
            string connectionString = $"Server=(localdb)\\mssqllocaldb;Integrated Security=true;";
            var rutaArchivoMDF = "{carpeta}\\{databaseName}.mdf";
            var rutaArchivoLDF = "{carpeta}\\{databaseName}_log.ldf";

            rutaArchivoMDF = rutaArchivoMDF.Replace("{carpeta}", carpeta).Replace("{databaseName}", databaseName);
            rutaArchivoLDF = rutaArchivoLDF.Replace("{carpeta}", carpeta).Replace("{databaseName}", databaseName);

            // FOR ATTACH registers the given files instead of creating new ones. The name sits in
            // brackets with "]" doubled and the paths sit in quoted literals with "'" doubled, so
            // names and paths containing those characters still parse as one identifier or
            // literal.
            string query = $@"
            CREATE DATABASE [{databaseName?.Replace("]", "]]")}] ON 
            (FILENAME = '{rutaArchivoMDF.Replace("'", "''")}'), 
            (FILENAME = '{rutaArchivoLDF.Replace("'", "''")}')
            FOR ATTACH;";


            try
            {
                // Both files are checked before any connection is opened, so a missing file costs
                // no SQL round trip.
                if (!File.Exists(rutaArchivoMDF))
                {
                    log.Error($"No se puede crear el registro de base de datos ({databaseName}) porque no existe el archivo '{rutaArchivoMDF}'");
                    return false;
                }
                else if (!File.Exists(rutaArchivoLDF))
                {
                    log.Error($"No se puede crear el registro de base de datos ({databaseName}) porque no existe el archivo '{rutaArchivoLDF}'");
                    return false;
                }

                using (SqlConnection connection = new SqlConnection(connectionString))
                {
                    connection.Open();

                    // Crear comando SQL
                    SqlCommand command = new SqlCommand(query, connection);
                    command.ExecuteNonQuery();

                    Console.WriteLine($"Base de datos '{databaseName}' adjuntada exitosamente.");
                }

                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Ocurrió un error: " + ex.Message);
                log.Error(ex, $"No se pudo crear el registrola base de datos local {databaseName}, ruta: {rutaArchivoMDF}");
                return false;
            }
        }

        /// <summary>
        /// Sets the MSDTC service start type to automatic by writing Start = 2 under Services\MSDTC
        /// in HKLM. It first applies an access rule granting the current user FullControl on that
        /// key, which needs administrator rights; any failure, including a null key or denied
        /// access, is logged as a warning and returns false. On 64-bit Windows the key is reopened
        /// through the 64-bit view so the native key is written whatever the process bitness.
        /// </summary>
        private static bool ConfigurarAutoStartServicioMSDTC()
        {
            try
            {
                string username = Environment.UserDomainName + "\\" + Environment.UserName;

                RegistrySecurity rs = new RegistrySecurity();

                RegistryKey regKey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\MSDTC", RegistryKeyPermissionCheck.ReadWriteSubTree,
                                                          RegistryRights.QueryValues | RegistryRights.EnumerateSubKeys | RegistryRights.Notify |
                                                          RegistryRights.ReadPermissions | RegistryRights.ChangePermissions | RegistryRights.SetValue);

                rs.AddAccessRule(new RegistryAccessRule(username, RegistryRights.FullControl, AccessControlType.Allow));

                regKey.SetAccessControl(rs);

                if (!Environment.Is64BitOperatingSystem)
                {
                    if (regKey != null)
                    {
                        regKey.SetValue("Start", 2, RegistryValueKind.DWord);
                        return true;
                    }
                }
                else
                {
                    using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                    {
                        using (RegistryKey regKeyRef = baseKey.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\MSDTC", true))
                        {
                            regKeyRef.SetAccessControl(rs);
                            regKeyRef.SetValue("Start", 2, RegistryValueKind.DWord);
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                log.Warn("No se pudo establecer como auto start al servicio de MSDTC", e);
            }
            return false;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns>0 si no está auto start, 1 si lo está y -1 si no se pudo determinar</returns>
        private static int AutoStartServicioMSDTCConfigurado()
        {
            // Reads the MSDTC service's Start value: 2 (automatic) returns 1 and any other value
            // returns 0, for example 3 (manual); a missing Start value defaults to -1 and also
            // returns 0. A missing key or a value that is not an integer throws inside the try and
            // returns -1.
            try
            {
                bool configurado = false;

                if (!Environment.Is64BitOperatingSystem)
                {
                    configurado = (int)Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\MSDTC").GetValue("Start", -1) == 2;
                }
                else
                {
                    using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                    {
                        using (RegistryKey regKeyRef = baseKey.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\MSDTC"))
                        {
                            configurado = (int)regKeyRef.GetValue("Start", -1) == 2;
                        }
                    }
                }

                return configurado ? 1 : 0;
            }
            catch (Exception e)
            {
                log.Warn("No se pudo verificar el estado del tipo de inicio del servicio de MSDTC", e);
                return -1;
            }
        }

        /// <summary>
        /// Starts the MSDTC service on a worker thread and waits only 250 ms for Running. If it
        /// takes longer, WaitForStatus throws a timeout exception and the method returns false even
        /// though the service may finish starting afterwards; starting a service that is already
        /// running also throws and returns false.
        /// </summary>
        public static async Task<bool> IniciarMSDTC()
        {
            bool resultado = false;

            try
            {
                await Task.Run(() =>
                {
                    ServiceController sc = new ServiceController("MSDTC");
                    sc.Start();
                    sc.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromMilliseconds(250));
                    resultado = true;
                });
            }
            catch (Exception e)
            {
                log.Warn("Error al tratar de iniciar el servicio de msdtc", e);
                return false;
            }

            return resultado;
        }

        #region Métodos privados úticapara MSDTC

        /// <summary>
        /// Returns true only when TurnOffRpcSecurity is 1 on the MSDTC key and XaTransactions,
        /// LuTransactions, NetworkDtcAccessInbound, NetworkDtcAccessOutbound,
        /// NetworkDtcAccessAdmin, NetworkDtcAccessClients and NetworkDtcAccess are all 1 under its
        /// Security subkey. Each value is read only if the previous one passed, and a missing value
        /// reads as -1, failing the test. RegistrarMSDTCAdministrador writes each of these as 1, so
        /// after a successful write this check passes.
        /// </summary>
        private static bool MSDTCConfiguradoWindows()
        {
            bool resultado = false;

            // On 64-bit Windows the Registry64 view is opened so the 64-bit keys are read whatever
            // the process bitness; on 32-bit Windows the default view is already the native one.
            if (!Environment.Is64BitOperatingSystem)
            {
                var hostOnlyRelaxSecurityKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\MSDTC");
                if (hostOnlyRelaxSecurityKey != null)
                {
                    resultado = (int)hostOnlyRelaxSecurityKey.GetValue("TurnOffRpcSecurity", -1) == 1;
                }

                if (resultado)
                {
                    //Checar que esté correctamente configurado
                    var securityKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\MSDTC\Security");
                    resultado = (int)securityKey.GetValue("XaTransactions", -1) == 1;
                    if (resultado)
                    {
                        resultado = (int)securityKey.GetValue("LuTransactions", -1) == 1;
                        if (resultado)
                        {
                            resultado = (int)securityKey.GetValue("NetworkDtcAccessInbound", -1) == 1;
                            if (resultado)
                            {
                                resultado = (int)securityKey.GetValue("NetworkDtcAccessOutbound", -1) == 1;
                                if (resultado)
                                {
                                    resultado = (int)securityKey.GetValue("NetworkDtcAccessAdmin", -1) == 1;
                                    if (resultado)
                                    {
                                        resultado = (int)securityKey.GetValue("NetworkDtcAccessClients", -1) == 1;
                                        if (resultado)
                                        {
                                            resultado = (int)securityKey.GetValue("NetworkDtcAccess", -1) == 1;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                {
                    using (var hostOnlyRelaxSecurityKey = baseKey.OpenSubKey(@"SOFTWARE\Microsoft\MSDTC"))
                    {
                        resultado = (int)hostOnlyRelaxSecurityKey.GetValue("TurnOffRpcSecurity", -1) == 1;

                        if (resultado)
                        {
                            //Checar que esté correctamente configurado
                            using (var securityKey = baseKey.OpenSubKey(@"SOFTWARE\Microsoft\MSDTC\Security"))
                            {
                                resultado = (int)securityKey.GetValue("XaTransactions", -1) == 1;
                                if (resultado)
                                {
                                    resultado = (int)securityKey.GetValue("LuTransactions", -1) == 1;
                                    if (resultado)
                                    {
                                        resultado = (int)securityKey.GetValue("NetworkDtcAccessInbound", -1) == 1;
                                        if (resultado)
                                        {
                                            resultado = (int)securityKey.GetValue("NetworkDtcAccessOutbound", -1) == 1;
                                            if (resultado)
                                            {
                                                resultado = (int)securityKey.GetValue("NetworkDtcAccessAdmin", -1) == 1;
                                                if (resultado)
                                                {
                                                    resultado = (int)securityKey.GetValue("NetworkDtcAccessClients", -1) == 1;
                                                    if (resultado)
                                                    {
                                                        resultado = (int)securityKey.GetValue("NetworkDtcAccess", -1) == 1;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return resultado;
        }

        /// <summary>
        /// Reads a whole text file even while another process holds it open for writing, because
        /// the stream is opened with FileShare.ReadWrite. Lines are joined with no separator, so
        /// line breaks disappear: a file holding "a" and "b" on two lines returns "ab". A missing
        /// file throws FileNotFoundException when enumeration starts.
        /// </summary>
        public static string LeerAchivoNoLock(string rutaArchivo)
        {
            return string.Join(string.Empty, LeerAchivoNoLockPrivate(rutaArchivo).ToArray());
        }

        /// <summary>
        /// Iterator method: nothing is opened until the first MoveNext, and the using blocks close
        /// the file when enumeration finishes or the enumerator is disposed. StreamReader still
        /// honours a byte-order mark, so a file with a UTF-16 BOM is decoded as UTF-16 despite the
        /// UTF-8 argument.
        /// </summary>
        private static IEnumerable<string> LeerAchivoNoLockPrivate(string rutaArchivo)
        {
            using (FileStream fs = new FileStream(rutaArchivo, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 4096, FileOptions.SequentialScan))
            {
                using (StreamReader sr = new StreamReader(fs, System.Text.Encoding.UTF8))
                {
                    string line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        yield return line;
                    }
                }
            }
        }

        /// <summary>
        /// One NLog logger serves the whole class; the nested Red class reaches it too, because
        /// nested types can use private members of the type that contains them.
        /// </summary>
        private static readonly NLog.Logger log = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Writes the MSDTC settings that MSDTCConfiguradoWindows later checks: on the MSDTC key
        /// TurnOffRpcSecurity 1 with AllowOnlySecureRpcCalls and FallbackToUnsecureRPCIfNecessary
        /// 0, and under Security the transaction and network-access flags set to 1. Before writing
        /// it applies an access rule granting the current user FullControl on each key it writes,
        /// which requires an elevated process. Any exception is logged and turned into false; true
        /// means the method reached its end.
        /// </summary>
        private static bool RegistrarMSDTCAdministrador(string rutaReg, string NombreArchivoReg)
        {
            try
            {
                log.Info("!!!!!!!!!!!!!!!!!!!!!!!!!!!antes config msdtc");
                string username = Environment.UserDomainName + "\\" + Environment.UserName;

                RegistrySecurity rs = new RegistrySecurity();

                RegistryKey regKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\MSDTC", RegistryKeyPermissionCheck.ReadWriteSubTree,
                                                          RegistryRights.QueryValues | RegistryRights.EnumerateSubKeys | RegistryRights.Notify |
                                                          RegistryRights.ReadPermissions | RegistryRights.ChangePermissions | RegistryRights.SetValue);

                rs.AddAccessRule(new RegistryAccessRule(username, RegistryRights.FullControl, AccessControlType.Allow));

                regKey.SetAccessControl(rs);


                // On 32-bit Windows a null regKey skips only the three values on the MSDTC key;
                // the Security subkey is still opened and written.
                if (!Environment.Is64BitOperatingSystem)
                {
                    if (regKey != null)
                    {
                        regKey.SetValue("TurnOffRpcSecurity", 1, RegistryValueKind.DWord);
                        regKey.SetValue("AllowOnlySecureRpcCalls", 0, RegistryValueKind.DWord);
                        regKey.SetValue("FallbackToUnsecureRPCIfNecessary", 0, RegistryValueKind.DWord);
                    }

                    var securityKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\MSDTC\Security", true);
                    securityKey.SetAccessControl(rs);
                    securityKey.SetValue("XaTransactions", 1, RegistryValueKind.DWord);
                    securityKey.SetValue("LuTransactions", 1, RegistryValueKind.DWord);
                    securityKey.SetValue("NetworkDtcAccessInbound", 1, RegistryValueKind.DWord);
                    securityKey.SetValue("NetworkDtcAccessOutbound", 1, RegistryValueKind.DWord);
                    securityKey.SetValue("NetworkDtcAccessAdmin", 1, RegistryValueKind.DWord);
                    securityKey.SetValue("NetworkDtcAccessClients", 1, RegistryValueKind.DWord);
                    securityKey.SetValue("NetworkDtcAccessTip", 1, RegistryValueKind.DWord);
                    securityKey.SetValue("NetworkDtcAccessTransactions", 1, RegistryValueKind.DWord);
                    securityKey.SetValue("FallbackToUnsecureRPCIfNecessary", 0, RegistryValueKind.DWord);
                    securityKey.SetValue("DomainControllerState", 0, RegistryValueKind.DWord);
                    securityKey.SetValue("NetworkDtcAccess", 1, RegistryValueKind.DWord);
                    securityKey.SetValue("AllowOnlySecureRpcCalls", 0, RegistryValueKind.DWord);
                    securityKey.SetValue("TurnOffRpcSecurity", 1, RegistryValueKind.DWord);
                }
                else
                {
                    // The 64-bit view is opened explicitly so a 32-bit process writes the same
                    // native keys that MSDTCConfiguradoWindows reads through that view.
                    using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                    {
                        // The ACL is applied to the subkeys of the 64-bit view.

                        using (var hostOnlyRelaxSecurityKey = baseKey.OpenSubKey(@"SOFTWARE\Microsoft\MSDTC", true))
                        {
                            hostOnlyRelaxSecurityKey.SetAccessControl(rs);
                            hostOnlyRelaxSecurityKey.SetValue("TurnOffRpcSecurity", 1, RegistryValueKind.DWord);
                            hostOnlyRelaxSecurityKey.SetValue("AllowOnlySecureRpcCalls", 0, RegistryValueKind.DWord);
                            hostOnlyRelaxSecurityKey.SetValue("FallbackToUnsecureRPCIfNecessary", 0, RegistryValueKind.DWord);

                            using (var securityKey = baseKey.OpenSubKey(@"SOFTWARE\Microsoft\MSDTC\Security", true))
                            {
                                securityKey.SetAccessControl(rs);
                                securityKey.SetValue("XaTransactions", 1, RegistryValueKind.DWord);
                                securityKey.SetValue("LuTransactions", 1, RegistryValueKind.DWord);
                                securityKey.SetValue("NetworkDtcAccessInbound", 1, RegistryValueKind.DWord);
                                securityKey.SetValue("NetworkDtcAccessOutbound", 1, RegistryValueKind.DWord);
                                securityKey.SetValue("NetworkDtcAccessAdmin", 1, RegistryValueKind.DWord);
                                securityKey.SetValue("NetworkDtcAccessClients", 1, RegistryValueKind.DWord);
                                securityKey.SetValue("NetworkDtcAccessTip", 1, RegistryValueKind.DWord);
                                securityKey.SetValue("NetworkDtcAccessTransactions", 1, RegistryValueKind.DWord);
                                securityKey.SetValue("FallbackToUnsecureRPCIfNecessary", 0, RegistryValueKind.DWord);
                                securityKey.SetValue("DomainControllerState", 0, RegistryValueKind.DWord);
                                securityKey.SetValue("NetworkDtcAccess", 1, RegistryValueKind.DWord);
                                securityKey.SetValue("AllowOnlySecureRpcCalls", 0, RegistryValueKind.DWord);
                                securityKey.SetValue("TurnOffRpcSecurity", 1, RegistryValueKind.DWord);
                            }
                        }
                    }
                }
                log.Info("!!!!!!!!!!!!!!!!!!!!!!!!!!!PAsa config msdtc");
                return true;
            }
            catch (Exception e)
            {
                log.Error("Error al tratar de registrar msdtc modo administrador", e);
                return false;
            }
        }

        /// <summary>
        /// Ejecuta un comando de dos direcciones dentro de la máquina local.
        /// </summary>
        /// <param name="comando">Ej. "reinicar.exe" o "reinicar.exe ", "cls" etc</param>
        /// <param name="carpeta"></param>
        /// <returns>Una cadena que indica el resultado de la operación</returns>
        /// <example>
        /// string Resultado = Utilerias.EjecutarComando(@"ipconfig /all");
        /// </example>
        public static async Task<Tuple<string, bool>> EjecutarComando(string comando, string carpeta = "")
        {
            // Runs comando through cmd.exe /c in a hidden window and waits on a worker thread
            // until it exits, with no timeout, so a command that never ends keeps the task
            // pending. Output is not captured, so the first item of the tuple is empty after a
            // normal run; EjecutarComandoConOutput returns the text. carpeta, when given, becomes
            // the working directory.
            var output = string.Empty;
            try
            {
                Process p = new Process();
                p.StartInfo = new ProcessStartInfo("cmd.exe", "/c \"" + comando + "\"");
                if (!string.IsNullOrEmpty(carpeta))
                {
                    p.StartInfo.WorkingDirectory = carpeta;
                }
                p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.Verb = "runas";
                p.Start();

                await Task.Run(() => p.WaitForExit());
                return new Tuple<string, bool>(output, true);
            }
            catch (Exception e)
            {
                log.Warn("Problema al ejecutar comando:" + comando, e);
                return new Tuple<string, bool>("No se pudo ejecutar el comando:" + output + ", Excepcion: " + e.Message, true);
            }
        }
        public static async Task<Tuple<string, bool>> EjecutarComandoConOutput(string comando, string carpeta = "")
        {
            // Runs comando through cmd.exe /c with stdout and stderr redirected. The result is
            // (stdout, true) when nothing reached stderr, otherwise (stderr, false) with a warning
            // logged; the exit code is not examined, so a command that writes only warnings to
            // stderr still yields false. Exceptions raised while starting or reading are logged
            // and returned as text.
            var output = string.Empty;
            try
            {
                Process p = new Process();

                p.StartInfo = new ProcessStartInfo("cmd.exe", "/c \"" + comando + "\"");
                if (!string.IsNullOrEmpty(carpeta))
                {
                    p.StartInfo.WorkingDirectory = carpeta;
                }
                p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardError = true;

                p.StartInfo.Verb = "runas";
                p.EnableRaisingEvents = false;
                p.StartInfo.ErrorDialog = false;
                p.Start();

                var errorTask = p.StandardError.ReadToEndAsync();
                // ReadToEndAsync completes only when stdout closes, which happens when the process
                // ends or closes that stream.
                output = await p.StandardOutput.ReadToEndAsync();
                while (!p.StandardOutput.EndOfStream)
                {
                    string result = output = p.StandardOutput.ReadLine();
                    Console.WriteLine(result);
                }

                // stderr is read concurrently with stdout, so a full stderr pipe cannot block
                // the process.
                string error = await errorTask;
                // Waiting and Close run on the thread pool; by now both streams have reached their
                // end, so WaitForExit cannot stall on a full pipe, and Close frees the process
                // resources.
                await Task.Run(() =>
                {
                    p.WaitForExit();
                    p.Close();
                });

                if (string.IsNullOrEmpty(error))
                {
                    return new Tuple<string, bool>(output, true);
                }
                else
                {
                    log.Warn(error);
                    return new Tuple<string, bool>(error, false);
                }
            }
            catch (Exception e)
            {
                log.Warn("Problema al ejecutar comando:" + comando, e);
                return new Tuple<string, bool>("No se pudo ejecutar el comando:" + output + ", Excepcion: " + e.Message, true);
            }
        }
        private delegate void FuncionDelegate(object obj, EventArgs evt);

        /// <summary>
        /// Sets DontShowUI = 1 under the Windows Error Reporting key in HKLM, which tells Windows
        /// not to show its error-reporting dialog on this machine. Like the MSDTC helpers it first
        /// applies an access rule granting the current user FullControl, needs administrator
        /// rights, and turns any exception into a logged false.
        /// </summary>
        public static bool RegistrarNoMostrarErrorPopupWindows()
        {
            try
            {
                string username = Environment.UserDomainName + "\\" + Environment.UserName;

                RegistrySecurity rs = new RegistrySecurity();

                RegistryKey regKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\Windows Error Reporting", RegistryKeyPermissionCheck.ReadWriteSubTree,
                                                          RegistryRights.QueryValues | RegistryRights.EnumerateSubKeys | RegistryRights.Notify |
                                                          RegistryRights.ReadPermissions | RegistryRights.ChangePermissions);

                rs.AddAccessRule(new RegistryAccessRule(username, RegistryRights.FullControl, AccessControlType.Allow));

                regKey.SetAccessControl(rs);


                if (!Environment.Is64BitOperatingSystem)
                {
                    if (regKey != null)
                    {
                        regKey.SetValue("DontShowUI", 1, RegistryValueKind.DWord);
                    }
                }
                else
                {
                    // On 64-bit Windows the value is written through the 64-bit view so the native
                    // key changes whatever the process bitness.
                    using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                    {
                        baseKey.SetAccessControl(rs);

                        using (var claveErrorReporting = baseKey.OpenSubKey(@"SOFTWARE\Microsoft\Windows\Windows Error Reporting", true))
                        {
                            claveErrorReporting.SetAccessControl(rs);
                            claveErrorReporting.SetValue("DontShowUI", 1, RegistryValueKind.DWord);
                        }
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                log.Error("Error al tratar de registrar msdtc modo administrador", e);
                return false;
            }
        }

        public static Assembly GetAssemblyByName(string name)
        {
            return UtileriasCore.GetAssemblyByName(name);            
        }

        public static Type[] GetTypesInNamespace(Assembly assembly, string nameSpace)
        {
            return UtileriasCore.GetTypesInNamespace(assembly, nameSpace);           
        }

        /// <summary>
        /// Replaces only lowercase vowels with an acute accent: "Canción" gives "Cancion", while
        /// "Á", "ü" and "ñ" are kept; null throws NullReferenceException.
        /// </summary>
        public static string QuitarAcentos(string cadena)
        {
            return cadena.Replace('á', 'a').Replace('é', 'e').Replace('í', 'i').Replace('ó', 'o').Replace('ú', 'u');
        }

        /// <summary>
        /// True only when the current Windows token holds the Administrators role; under UAC a
        /// non-elevated process of an administrator account gets false.
        /// </summary>
        private static bool EsAdministrador()
        {
            return (new WindowsPrincipal(WindowsIdentity.GetCurrent())).IsInRole(WindowsBuiltInRole.Administrator);
        }

        public static string ObtenerRutaActual()
        {
            return UtileriasCore.ObtenerRutaActual();
        }

        public static string ObtenerRutaActualConExe()
        {
            return UtileriasCore.ObtenerRutaActualConExe();
        }

        // Establece el valor de una clave del registro de Windows
        private static void ChangeKey(Microsoft.Win32.RegistryView registryView, string Key, string SubKey, string Value)
        {
            // Abre la clave
            var localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, registryView);
            #region opciones
            if (localKey != null)
            {
                //Valor a insertar
                if (localKey != null)
                {
                    localKey.SetValue(SubKey, Value, RegistryValueKind.DWord);
                    Console.WriteLine("Key : " + Key + " SubKey : " + SubKey + " saved successfully.");
                }
                else
                {
                    Console.WriteLine("Key : " + Key + " SubKey : " + SubKey + " Is not available in " + registryView.ToString() + " & " + Microsoft.Win32.RegistryHive.LocalMachine.ToString());
                }
            }
            else
            {
                Console.WriteLine("Key : " + Key + " Is not available in " + registryView.ToString() + " & " + Microsoft.Win32.RegistryHive.LocalMachine.ToString());
            }
            #endregion
            Console.WriteLine("");
        }

        /// <summary>
        /// When SesionManager.MSDTCConfigurado is false it forces ConfigurarMSDTC with the
        /// "\Resources\msdtc.reg" path and ignores the returned value; exceptions rethrown by
        /// ConfigurarMSDTC reach the caller.
        /// </summary>
        public static void VerificarYConfigurarMSDTC()
        {
            if (!SesionManager.MSDTCConfigurado)
            {
                ConfigurarMSDTC(ObtenerRutaActual(), "\\Resources\\msdtc.reg", true);
            }
        }

        /// <summary>
        /// Métodos para serializar y deserializar objetos
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="objeto"></param>
        /// <returns>cadena serializada u objeto de tipo genérico deserializado</returns>

        public static string Serializar<T>(T objeto)
        {
            // Serializes objeto to XML text with an XmlSerializer built for typeof(T); null input
            // returns null. Writing through a StringWriter makes the declaration name utf-16, and
            // the Replace mirrors the rewrite deserializarObjetoDeCadenaXML applies before
            // parsing.
            if (objeto == null)
            {
                return null;
            }

            XmlSerializer xs = new XmlSerializer(typeof(T));

            using (var sww = new StringWriter())
            {
                using (XmlWriter writer = XmlWriter.Create(sww))
                {
                    xs.Serialize(writer, objeto);
                }
                return sww.ToString().Replace("utf-8", "utf-16");
            }
        }

        /// <summary>
        /// Runs "sqllocaldb info" through cmd and returns true when the captured output mentions
        /// MSSQLLocalDB in any letter case; empty output returns false. stdout is read to its end
        /// before WaitForExit so a full pipe cannot stall the child, and the call blocks its caller
        /// with no timeout.
        /// </summary>
        public static bool SqlLocalDBInstalado()
        {
            Process process = new Process
            {
                StartInfo =
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    FileName = "cmd.exe",
                    Arguments = "/C sqllocaldb info",
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden
                }
            };

            process.Start();

            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();

            if (output == null || output.Trim().Length == 0 || output.Contains("not recognized"))
            {
                return false;
            }
            else if (output.ToLower().Contains("mssqllocaldb"))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Returns the deserialized T boxed as object, so callers cast it; xmlRoot, when given,
        /// overrides the root element the serializer expects.
        /// </summary>
        public static object DesSerializar<T>(string cadenaXMLObjeto, XmlRootAttribute xmlRoot = null)
        {
            return deserializarObjetoDeCadenaXML<T>(cadenaXMLObjeto, xmlRoot);
        }

        /// <summary>
        /// Null or empty text returns default(T), which is null for reference types. Before
        /// parsing, "utf-8" becomes "utf-16" to match Serializar, and "&gt;&lt;&lt;" collapses to
        /// "&gt;&lt;", so "&lt;a&gt;&lt;&lt;b/&gt;&lt;/a&gt;" reads as
        /// "&lt;a&gt;&lt;b/&gt;&lt;/a&gt;". XML that does not fit T throws
        /// InvalidOperationException from Deserialize.
        /// </summary>
        private static T deserializarObjetoDeCadenaXML<T>(string objectData, XmlRootAttribute xmlRoot = null)
        {
            if (string.IsNullOrEmpty(objectData))
                return default(T);

            objectData = objectData.Replace("utf-8", "utf-16");
            objectData = objectData.Replace("><<", "><");
            XmlSerializer serializer = new XmlSerializer(typeof(T), xmlRoot);
            XmlReaderSettings settings = new XmlReaderSettings();
            using (StringReader textReader = new StringReader(objectData))
            {
                using (XmlReader xmlReader = XmlReader.Create(textReader, settings))
                {
                    return (T)serializer.Deserialize(xmlReader);
                }
            }
        }

        /// <summary>
        /// Null throws ArgumentNullException; an empty array gives an empty string.
        /// </summary>
        public static string Base64(byte[] bytesArray)
        {
            return Convert.ToBase64String(bytesArray);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="pais"></param>
        public static void EstablecerCultureInfoPorNombrePais(string pais)
        {
            // Sets the culture of the current thread and, through DefaultThreadCurrentCulture, of
            // threads created later; the default UI culture for new threads is not changed. The
            // name is trimmed, lowered and stripped of acute accents, so " Bolivia " selects es-BO
            // and every other non-empty name selects es-MX; null or empty leaves the culture
            // untouched.
            if (!string.IsNullOrEmpty(pais))
            {
                string linguajeISO = "es-MX";

                pais = pais.Trim().ToLower().Replace("á", "a").Replace("é", "e").Replace("í", "i").Replace("ó", "o").Replace("ú", "u");

                if (pais == "bolivia")
                {
                    linguajeISO = "es-BO";
                }

                CultureInfo culturaConfigurada = new CultureInfo(linguajeISO);
                System.Threading.Thread.CurrentThread.CurrentCulture = culturaConfigurada;
                System.Threading.Thread.CurrentThread.CurrentUICulture = culturaConfigurada;
                CultureInfo.DefaultThreadCurrentCulture = culturaConfigurada;
            }
        }

        /// <summary>
        /// Parsea un enum type a partir de un int
        /// </summary>
        /// <typeparam name="T">El tipo al que deseamos convertir input</typeparam>
        /// <param name="input">Int que deseamos convertir</param>
        /// <param name="throwException">Indica si queremos que la función lance una excepción en caso que la conversión fallara. (opcional) , default: True</param>
        /// <returns>Objeto de tipo T convetido a partir del parametro input</returns>
        /// <example>
        /// Utilerias.ParseEnum<eCompras>(intGrid)
        /// Utilerias.ParseEnum<estadoPedidoCompras>(2)
        /// </example>
        public static T ParseEnum<T>(int input, bool throwException = true) where T : struct
        {
            // Shorthand for the overload below with default(T) as the fallback value.
            return Utilerias.ParseEnum<T>(input, default(T), throwException);
        }

        /// <summary> 
        /// Parsea un enum type a partir de un int, invocando la función con valor por default se evitaría lanzar la excepción. 
        /// </summary> 
        /// <typeparam name="T">El tipo al que deseamos convertir input</typeparam> 
        /// <param name="input">Int que deseamos convertir</param>
        /// <param name="defaultValue">Valor por default en caso de que la conversión falle</param> 
        /// <param name="throwException">Indica si queremos que la función lance una excepción en caso que la conversión fallara. (opcional) , default: False</param> 
        /// <returns>Objeto de tipo T convetido a partir del parametro input</returns> 
        /// <example>
        /// Utilerias.ParseEnum<eCompras>(intGrid, eCompras.Ninguno)
        /// Utilerias.ParseEnum<estadoPedidoCompras>(-2, estadoPedidoCompras.PedidoDeComprasCreado)
        /// </example>

        public static T ParseEnum<T>(int input, T defaultValue, bool throwException = false) where T : struct
        {
            // Enum.ToObject accepts any integer, including one no member defines: for an enum with
            // members 0 to 2, input 99 returns (T)99 with no exception. A non-enum T throws
            // InvalidOperationException.
            T retorno = defaultValue;

            if (!typeof(T).IsEnum)
            {
                throw new InvalidOperationException("Invalid Enum Type. " + typeof(T).ToString() + "  must be an Enum");
            }

            retorno = (T)Enum.ToObject(typeof(T), input);

            return retorno;
        }

        /// <summary>
        /// Parsea un enum type a partir de una cadena
        /// </summary>
        /// <typeparam name="T">El tipo al que deseamos convertir input</typeparam>
        /// <param name="inString">La cadena a convertir, debe coincidir con un elemento del enum type T</param>
        /// <param name="ignoreCase">Indica si la conversión se toma o no en cuenta el caso (Mayúsculas o Minúsculas) opcional, default: True</param>
        /// <param name="throwException">Indica si queremos que la función lance una excepción en caso que la conversión fallara. (opcional) , default: True</param>
        /// <returns>Objeto de tipo T convetido a partir del parametro inString</returns>
        /// <example>
        /// Utilerias.ParseEnum<eCompras>("Creado")
        /// Utilerias.ParseEnum<estadoPedidoCompras>("Terminado")
        /// </example>

        public static T ParseEnum<T>(string inString, bool ignoreCase = true, bool throwException = true) where T : struct
        {
            // Shorthand for the overload below with default(T) as the fallback value;
            // throwException defaults to true on this overload.
            return Utilerias.ParseEnum<T>(inString, default(T), ignoreCase, throwException);
        }

        /// <summary>
        /// Parsea un enum type a partir de una cadena, proporcionar un defaultValue nos evitaría lanzar la excepción en caso de que la conversión falle.
        /// </summary>
        /// <typeparam name="T">El tipo al que deseamos convertir input</typeparam>
        /// <param name="inString">La cadena a convertir, debe coincidir con un elemento del enum type T</param>
        /// <param name="defaultValue">Valor por default en caso de que la conversión falle</param>
        /// <param name="ignoreCase">Indica si la conversión se toma o no en cuenta el caso (Mayúsculas o Minúsculas) opcional, default: True</param>
        /// <param name="throwException">Indica si queremos que la función lance una excepción en caso que la conversión fallara. (opcional) , default: False</param>
        /// <returns>Objeto de tipo T convetido a partir del parametro inString</returns>
        /// <example>
        /// Utilerias.ParseEnum<eCompras>("Creado", eCompras.Ninguno)
        /// Utilerias.ParseEnum<estadoPedidoCompras>("Terminado", estadoPedidoCompras.PedidoDeComprasCreado)
        /// </example>
        public static T ParseEnum<T>(string inString, T defaultValue, bool ignoreCase = true, bool throwException = false) where T : struct
        {
            // Resolves a member from its name, case-insensitively unless ignoreCase is false;
            // Enum.TryParse also accepts numeric text, so "2" returns (T)2 even if no member has
            // that value. Null or empty text and a non-enum T throw before parsing, whatever
            // defaultValue is. A name that matches nothing returns defaultValue, or throws
            // "Invalid Cast" when throwException is true, and the catch wraps that throw in a
            // second exception with the same message.
            T retorno = defaultValue;

            if (!typeof(T).IsEnum || string.IsNullOrEmpty(inString))
            {
                throw new InvalidOperationException("Invalid Enum Type or Input String 'inString'. " + typeof(T).ToString() + "  must be an Enum");
            }

            try
            {
                // TryParse writes default(T) into retorno on failure, so the supplied defaultValue
                // is restored in that case.
                var result = Enum.TryParse<T>(inString, ignoreCase, out retorno);
                if (!result)
                {
                    retorno = defaultValue;
                }

                if (result == false && throwException)
                {
                    throw new InvalidOperationException("Invalid Cast");
                }
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Invalid Cast", ex);
            }

            return retorno;
        }

        /// <summary>
        /// True only for a non-empty string made entirely of characters char.IsDigit accepts, which
        /// include Unicode decimal digits beyond 0-9; "123" passes, while "-1", "1.5" and " 1"
        /// fail.
        /// </summary>
        public static bool SoloNumerosStr(string str)
        {
            if (!string.IsNullOrEmpty(str))
                return str.All(char.IsDigit);
            else
                return false;
        }

        /// <summary>
        /// Encodes the image as GIF whatever its source format, so colours are limited to a
        /// 256-entry palette in the returned bytes.
        /// </summary>
        public static byte[] imagenAByteArray(Image imageIn)
        {
            MemoryStream ms = new MemoryStream();
            imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Gif);
            return ms.ToArray();
        }

        /// <summary>
        /// Draws bmp1 stretched to tamanio onto a new bitmap first cleared to target, so
        /// transparent areas come out in that colour; the aspect ratio follows tamanio, not the
        /// source. The caller owns the returned bitmap and disposes it.
        /// </summary>
        public static Bitmap Transparent2Color(Bitmap bmp1, Color target, Size tamanio)
        {
            Bitmap bmp2 = new Bitmap(tamanio.Width, tamanio.Height);
            Rectangle r = new Rectangle(Point.Empty, tamanio);

            using (Graphics gfx = Graphics.FromImage(bmp2))
            {
                gfx.Clear(target);
                gfx.DrawImage(bmp1, r);
            }
            return bmp2;
        }

        public static Image byteArrayAImagen(byte[] byteArrayIn)
        {
            // The MemoryStream is left open; GDI+ needs the source stream alive for the image's
            // lifetime, so closing it here would break later use of the image.
            return Image.FromStream(new MemoryStream(byteArrayIn));
        }

        public static string ObtenerVersion()
        {
            // When deployed but ClickOnce_CurrentVersion is unset, GetEnvironmentVariable returns
            // null and that null is returned instead of the placeholder.
            string version = string.Empty;

            // Without a ClickOnce deployment, a fixed placeholder text is returned. On .NET the
            // ClickOnce launcher hands its deployment to the process in environment variables.
            if (bool.TryParse(Environment.GetEnvironmentVariable("ClickOnce_IsNetworkDeployed"), out bool desplegadoClickOnce) && desplegadoClickOnce)
            {
                version = Environment.GetEnvironmentVariable("ClickOnce_CurrentVersion");
            }
            else
            {
                version = "[Sin Control de Versión]";
            }

            return version;
        }

        public static string ObtenerCSV<T>(List<T> lista, bool comillas = false)
        {
            return UtileriasCore.ObtenerCSV<T>(lista, comillas);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sourceDirName"></param>
        /// <param name="destDirName"></param>
        /// <param name="copySubDirs"></param>
        public static void CopiarCarpeta(string sourceDirName, string destDirName, bool copySubDirs, bool sobreescribir = false)
        {
            // Copies every file in sourceDirName to destDirName, creating the destination when
            // needed, and recurses into subfolders only when copySubDirs is true. A file that
            // cannot be copied, such as an existing one while sobreescribir is false, is logged
            // and skipped so the copy continues; errors outside the per-file try, such as a
            // missing source, reach the caller.
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);
            DirectoryInfo[] dirs = dir.GetDirectories();
            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException(
                    "Source directory does not exist or could not be found: " + sourceDirName);
            }

            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                string tempPath = Path.Combine(destDirName, file.Name);

                try
                {
                    file.CopyTo(tempPath, sobreescribir);
                }
                catch (Exception ex)
                {
                    log.Warn("Archivo " + file.Name + " existente en uso", ex);
                }
            }

            if (copySubDirs)
            {
                foreach (DirectoryInfo subdir in dirs)
                {
                    string tempPath = Path.Combine(destDirName, subdir.Name);
                    CopiarCarpeta(subdir.FullName, tempPath, copySubDirs, sobreescribir);
                }
            }
        }

        public static Image resizeImage(Image imgToResize, Size size)
        {
            // Bitmap(Image, Size) rescales to exactly size, so proportions follow size rather than
            // the source.
            return new Bitmap(imgToResize, size);
        }

        public static T ObtenerPropiedadAnonima<T>(object obj, string nombrePropiedad)
        {
            // The cast to dynamic makes the UtileriasCore call dispatch at run time by the
            // object's actual type; the setter below does the same.
            return UtileriasCore.ObtenerPropiedadAnonima<T>((dynamic)obj, nombrePropiedad);            
        }

        public static void EstablecerPropiedadAnonima<T>(object obj, string nombrePropiedad, T valor)
        {
            UtileriasCore.EstablecerPropiedadAnonima<T>((dynamic)obj, nombrePropiedad, valor);            
        }

        /// <summary>
        /// Writes a QR code for codigoBarras to the image file rutaImgCB with the ThoughtWorks
        /// encoder. Settings are fixed: byte mode, 4 pixels per module, symbol version 2 and
        /// error-correction level Q, so the text must fit a version-2 symbol at that level. Any
        /// exception, from encoding or saving, is logged and returns false.
        /// </summary>
        public static bool GenerarCBBidimensional(string codigoBarras, string rutaImgCB)
        {
            try
            {
                string textoCBBi = codigoBarras;
                /*
                Codificar el texto
                Se definen los parámetros de conversión
                */
                QRCodeEncoder encoder = new QRCodeEncoder
                {
                    QRCodeEncodeMode = QRCodeEncoder.ENCODE_MODE.BYTE
                };

                int scale = 4;
                encoder.QRCodeScale = scale;
                int version = 2;
                encoder.QRCodeVersion = version;
                encoder.QRCodeErrorCorrect = QRCodeEncoder.ERROR_CORRECTION.Q;

                //SE GENERA EL CODIGO DE BARRAS BIDIMENSIONAL
                var barCode = encoder.Encode(textoCBBi);
                barCode.Save(rutaImgCB);

                return true;
            }
            catch (Exception e)
            {
                log.Error("Error al intentar generar el código de barras", e);
                return false;
            }
        }

        /// <summary>
        /// Uppercases only the first character under the current culture and leaves the rest as is:
        /// "hola Mundo" gives "Hola Mundo"; null or empty gives "".
        /// </summary>
        public static string CapitalizaCadena(string cadena)
        {
            if (string.IsNullOrEmpty(cadena))
                return string.Empty;

            return char.ToUpper(cadena[0]) + cadena.Substring(1);
        }

        public static string ObtenerSimboloMoneda()
        {
            return UtileriasCore.ObtenerSimboloMoneda();
        }

        /// <summary>
        /// Convierte la lista a pila (FIFO) para que se lean los elementos en el orden en el que se agrega.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="listaElementos"></param>
        /// <returns></returns>
        public static Queue<T> ListaAPila<T>(List<T> listaElementos)
        {
            // Copies the list into a Queue so items come out in insertion order; the list itself
            // is not changed, and null throws ArgumentNullException.
            return new Queue<T>(listaElementos);
        }

        /// <summary>
        /// Obtiene como máximo 'count' elementos de la lista y los elimina de ella a medida de que se van obteniendo. 
        /// El orden en el que cotiene los elementos es mediante FIFO.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="listaElementos"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static IEnumerable<T> TomarYRemover<T>(ref List<T> listaElementos, int count)
        {
            //Se convierte a Pila para obtener los elementos en el orden en el que se agregaron
            var pila = ListaAPila<T>(listaElementos);

            // Takes up to count items from the front and replaces the caller's reference with a
            // new list holding the rest: [a, b, c, d, e] with count 2 returns [a, b] and leaves
            // [c, d, e]. A count above the length empties the list, and 0 or less returns nothing.
            // Other references to the original list object still see all five items.
            List<T> resultado = new List<T>();

            for (int i = 0; i < count && pila.Count > 0; i++)
            {
                resultado.Add(pila.Dequeue());
            }

            listaElementos = pila.ToList();

            return resultado;
        }

        /// <summary>
        /// Checa si el archivo puede ser abierto para escritura
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public static bool ArchivoBloqueado(FileInfo file)
        {
            // Reports whether the file can be opened for exclusive read/write. A missing file is
            // created empty first, so the check leaves a file behind. Only IOException counts as
            // locked; UnauthorizedAccessException reaches the caller. The finally closes the probe
            // stream, so a successful check releases the file at once.
            FileStream stream = null;
            try
            {
                if (!file.Exists)
                {
                    // Dispose closes the handle from Create right away; left open, it would make
                    // the exclusive open below fail against this same process.
                    file.Create().Dispose();
                }
                stream = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException)
            {
                //the file is unavailable because it is:
                //still being written to
                //or being processed by another thread
                //or does not exist (has already been processed)
                return true;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }

            //file is not locked
            return false;
        }

        /// <summary>
        /// Borrar desde la carpeta que se indica hasta las subcarpetas que contenga.
        /// </summary>
        /// <param name="carpeta"></param>
        public static void LimpiarCarpeta(string carpeta)
        {
            // Empties carpeta but keeps the folder: each subfolder is emptied recursively and then
            // deleted with its contents, after which the top-level files listed at the start are
            // deleted. Failed file deletions are ignored, while a subfolder that cannot be deleted
            // throws; a missing folder does nothing.
            if (Directory.Exists(carpeta))
            {
                string[] files = Directory.GetFiles(carpeta);

                DirectoryInfo di = new DirectoryInfo(carpeta);
                foreach (DirectoryInfo dir in di.GetDirectories())
                {
                    LimpiarCarpeta(dir.FullName);
                    dir.Delete(true);
                }

                foreach (string fileName in files)
                {
                    try
                    {
                        File.Delete(fileName);
                    }
                    catch (Exception e)
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Borra los archivos o carpetas de la ruta indicada más antiguos que la fecha mínima
        /// </summary>
        /// <param name="carpeta">La carpeta de la cual se eliminarán los archivos o carpetas antiguas</param>
        /// <param name="fechaMinima">La fecha mínima para decidir el borrado</param>
        /// <param name="borrarCarpetas">Si vale false, solo borrará archivos antiguos, si vale verdadero también borrará carpetas antiguas (no vacías) </param>
        /// <param name="minNumArchivosConservar">El número mínimo de archivos a conservar, toma en cuenta todos los archivos que sean reciente para no bajar de esta cantidad, unicamente cuenta como archivos los de la raíz de la carpeta, ignorando archivos de sub-carpetas</param>
        /// <param name="carpetasIgnorar">La lista del nombre de carpetas a ignorar, las cuales no serán borradas</param>
        public static void LimpiarCarpetaAntiguos(string carpeta, DateTime fechaMinima, bool borrarCarpetas = true, int minNumArchivosConservar = 0, List<string> carpetasIgnorar = null, int nivel = 0)
        {
            // Deletes files, and optionally folders, last written before fechaMinima; subfolders
            // go first, one nivel deeper each. Files at a level are touched only when that level
            // holds more than minNumArchivosConservar files, new and old, and then every old one
            // goes: with 3, a folder of 3 files keeps all, a folder of 4 old files loses all 4. A
            // folder is removed only when borrarCarpetas is true, nivel > 0, carpetasIgnorar is
            // non-empty and excludes its name, and it is old. Errors are ignored.
            if (Directory.Exists(carpeta))
            {
                string[] files = Directory.GetFiles(carpeta);

                DirectoryInfo di = new DirectoryInfo(carpeta);
                var dirs = di.GetDirectories();
                if (dirs != null && dirs.Count() > 0)
                {
                    foreach (DirectoryInfo dir in dirs)
                    {
                        // Ignored names compare case-insensitively, and an ignored folder is
                        // skipped whole, so nothing inside it is inspected or deleted.
                        if (carpetasIgnorar == null || !carpetasIgnorar.Any(item => item.ToLower() == dir.Name.ToLower()))
                        {
                            // Each subfolder is visited one level below this one. Any value
                            // above 0 makes a folder eligible for deletion.
                            // carpetasIgnorar is passed into the recursion, so nested folders
                            // apply the ignore check and the deletion rule below.
                            LimpiarCarpetaAntiguos(dir.FullName, fechaMinima, borrarCarpetas, minNumArchivosConservar, carpetasIgnorar, nivel + 1);
                        }
                    }
                }

                if (minNumArchivosConservar < files.Count())
                {
                    foreach (string fileName in files)
                    {
                        try
                        {
                            FileInfo infoArchivo = new FileInfo(fileName);
                            if (infoArchivo.LastWriteTime < fechaMinima)
                            {
                                infoArchivo.Delete();
                            }
                        }
                        catch (Exception e)
                        {

                        }
                    }
                }

                if (borrarCarpetas && nivel > 0 && carpetasIgnorar != null && carpetasIgnorar.Count > 0 &&
                    !carpetasIgnorar.Any(item => item.ToLower() == di.Name.ToLower()) && di.LastWriteTime < fechaMinima)
                {
                    // DirectoryInfo.Delete without recursion throws when the folder still has
                    // content; such a folder is kept, as a file that cannot be deleted is.
                    try
                    {
                        di.Delete();
                    }
                    catch (Exception e)
                    {

                    }
                }
            }
        }

        public static string ObtenerSiguienteClave(string maxconsec)
        {
            // Finds the first run of digits and increments it, keeping its width: "FAC0099" gives
            // "FAC" + "0100". A carry adds a digit ("9" becomes "10"), text with no digits gets
            // "1" appended ("ABC" becomes "ABC1"), and the number is appended at the end, so
            // "A01B" becomes "AB02". More than 18 digits can overflow Convert.ToInt64, and null
            // throws.
            string digitos = System.Text.RegularExpressions.Regex.Match(maxconsec, @"\d+").Value;
            if (!string.IsNullOrEmpty(digitos))
            {
                return maxconsec.Replace(digitos, string.Empty) + (Convert.ToInt64(digitos) + 1).ToString(String.Concat(Enumerable.Repeat("0", digitos.Length)));
            }

            return maxconsec + "1";
        }

        /// <summary>
        /// Borrar desde la raíz a la carpeta que se indica
        /// </summary>
        /// <param name="carpeta"></param>
        public static void BorrarCarpeta(string carpeta)
        {
            // Deletes carpeta and everything in it, bottom-up. Failed file deletions are ignored,
            // but the final non-recursive Delete throws if anything remains, including a file that
            // could not be deleted; a missing folder does nothing.
            if (Directory.Exists(carpeta))
            {
                string[] files = Directory.GetFiles(carpeta);

                DirectoryInfo di = new DirectoryInfo(carpeta);
                foreach (DirectoryInfo dir in di.GetDirectories())
                {
                    BorrarCarpeta(dir.FullName);
                }

                foreach (string fileName in files)
                {
                    try
                    {
                        File.Delete(fileName);
                    }
                    catch (Exception e)
                    {

                    }
                }

                di.Delete();
            }
        }


        public static string ObtenerContraseniaValida()
        {
            return UtileriasCore.ObtenerContraseniaValida();
        }

        public static string ObtenerContraseniaValidaCorreoRENDALOROutlok()
        {
            return UtileriasCore.ObtenerContraseniaValidaCorreoRENDALOROutlook();
        }

        public static object DesSerializarJson<T>(string propsJsonStr)
        {
            return UtileriasCore.DesSerializarJson<T>(propsJsonStr);
        }

        /// <summary>
        /// Convierte una cadena csv a una lista
        /// </summary>
        /// <param name="cadenaCSV"></param>
        /// <returns></returns>
        public static List<string> ObtenerCSVLista(string cadenaCSV)
        {
            // Same splitting as CadenaAArray, but null or empty input returns an empty list
            // instead of throwing.
            if (!string.IsNullOrEmpty(cadenaCSV))
            {
                return cadenaCSV.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList();
            }

            return new List<string>();
        }


        /// <summary>
        /// Size in mebibytes from the byte length, e.g. 1,572,864 bytes gives 1.5; returns -1 for a
        /// missing file or any error, with a console message.
        /// </summary>
        public static double TamanioArchivoEnMB(string rutaArchivo)
        {
            try
            {
                if (File.Exists(rutaArchivo))
                {
                    FileInfo infoArchivo = new FileInfo(rutaArchivo);

                    return infoArchivo.Length / 1024.0 / 1024.0;
                }
                else
                {
                    Console.WriteLine("El archivo no existe.");
                    return -1;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error al obtener el tamaño del archivo: " + ex.Message);
                return -1;
            }
        }

        /// <summary>
        /// Returns the response body as bytes. A non-success status reads the body into the
        /// debugger log and throws. Otherwise the content is buffered, read once as text for
        /// diagnostics, then read as a byte array, and a non-empty array is returned at once. Only
        /// when that array is empty is the stream copied by hand, the one path that reports
        /// progress and honours the token. Debugger.Log output appears only with a debugger
        /// attached.
        /// </summary>
        public static async Task<byte[]> ObtenerArchivoDeResponse(HttpResponseMessage response, Action<double> progress, CancellationToken token)
        {
            if (!response.IsSuccessStatusCode)
            {
                var bodyError = await response.Content.ReadAsStringAsync();
                Debugger.Log(0, "resp", "⚠️ Error HTTP: " + response.StatusCode);
                Debugger.Log(0, "resp", "⚠️ Respuesta del servidor:");
                Debugger.Log(0, "resp", bodyError);
                throw new Exception($"El servidor respondió con error HTTP {response.StatusCode}");
            }

            Debugger.Log(0, "resp", "StatusCode: " + response.StatusCode);
            Debugger.Log(0, "resp", "Content-Length: " + response.Content.Headers.ContentLength);
            Debugger.Log(0, "resp", "Content-Type: " + response.Content.Headers.ContentType);

            // 🔍 FORCE STREAM LOADING
            // Algunas respuestas se quedan "congeladas" si no se llama a
            // LoadIntoBufferAsync() ANTES de leer como stream o bytes.
            await response.Content.LoadIntoBufferAsync();

            // 🔍 Leer primero como texto (para detectar errores JSON o HTML)
            string rawText = await response.Content.ReadAsStringAsync();

            // Si la respuesta es HTML, JSON o un error, imprime todo
            if (!string.IsNullOrWhiteSpace(rawText))
            {
                if (rawText.StartsWith("{") || rawText.StartsWith("<"))
                {
                    Debugger.Log(0, "resp", "⚠️ El servidor devolvió TEXTO en vez de binario:");
                    Debugger.Log(0, "resp", rawText);
                }
            }

            // 🔁 Intentar leer como byte[] nuevamente
            var bytes = await response.Content.ReadAsByteArrayAsync();
            Debugger.Log(0, "resp", $"🔍 ReadAsByteArrayAsync => {bytes.Length} bytes");

            if (bytes.Length > 0)
            {
                return bytes;
            }

            // ⚠️ Aún sigue en 0 → usar stream manual
            Debugger.Log(0, "resp", "⚠️ ReadAsByteArrayAsync regresó 0 bytes. Leyendo stream manualmente…");

            using (var totalBuffer = new MemoryStream())
            using (var stream = await response.Content.ReadAsStreamAsync())
            {
                byte[] buffer = new byte[4096];
                long totalRead = 0;
                int bytesRead;

                long total = response.Content.Headers.ContentLength ?? -1;
                // Progress needs a positive Content-Length and a callback; without the header
                // total is -1 and no progress is reported.
                bool canReport = total > 0 && progress != null;

                while ((bytesRead = await stream.ReadAsync(buffer, 0, buffer.Length, token)) > 0)
                {
                    totalBuffer.Write(buffer, 0, bytesRead);
                    totalRead += bytesRead;

                    if (canReport)
                    {
                        // Percentage of bytes read so far, e.g. 4,096 of 8,192 reports 50.
                        progress((totalRead * 1.0 / total * 1.0) * 100);
                    }
                }

                var final = totalBuffer.ToArray();
                Debugger.Log(0, "resp", $"📄 Stream manual => {final.Length} bytes");

                if (final.Length == 0)
                {
                    Debugger.Log(0, "resp", "❌ Stream vacío.");
                    Debugger.Log(0, "resp", "🔎 Texto del servidor:");
                    Debugger.Log(0, "resp", rawText);
                    Debugger.Log(0, "resp", "🔎 Headers:");
                    Debugger.Log(0, "resp", response.Headers.ToString());
                    Debugger.Log(0, "resp", "🔎 Content Headers:");
                    Debugger.Log(0, "resp", response.Content.Headers.ToString());
                }

                return final;
            }
        }

        /// <summary>
        /// Groups SQL Server connection helpers, SMO database listing and backup, a LocalDB
        /// restart, and exchange-rate and IP lookups.
        /// </summary>
        public static class Red
        {
            #region Invocaciones
            /// <summary>
            /// WebClient whose requests carry a timeout, 30 seconds unless GetWebRequest(Uri,
            /// TimeSpan) sets another.
            /// </summary>
            private class MyWebClient : WebClient
            {
                /// <summary>
                /// Every request this client builds goes through here, so the field's value,
                /// converted to milliseconds (30 s gives 30000), becomes its Timeout.
                /// </summary>
                protected override WebRequest GetWebRequest(Uri uri)
                {
                    WebRequest webRequest = base.GetWebRequest(uri);
                    webRequest.Timeout = Convert.ToInt32(timeout.TotalMilliseconds);
                    return webRequest;
                }

                /// <summary>
                /// Instance field, so a timeout set through GetWebRequest(Uri, TimeSpan) stays in
                /// force for later requests of the same client.
                /// </summary>
                TimeSpan timeout = TimeSpan.FromSeconds(30);

                public WebRequest GetWebRequest(Uri address, TimeSpan timeout)
                {
                    this.timeout = timeout;
                    return GetWebRequest(address);
                }
            }

            /// <summary>
            /// 
            /// </summary>
            /// <param name="conn"></param>
            /// <param name="val"></param>
            /// <returns></returns>
            [DllImport("wininet.dll")]
            public static extern bool InternetGetConnectedState(out int conn, int val);	// true is have connection

            #endregion        

            /// <summary>
            /// Lists the name of every database SMO reports for the server in cadenaConexion;
            /// connection failures surface as exceptions to the caller.
            /// </summary>
            public static List<string> ObtenerBasesDeDatos(string cadenaConexion)
            {
                List<string> resultado = new List<string>();

                var cnn = new Microsoft.Data.SqlClient.SqlConnection(cadenaConexion);
                var servidor = new Microsoft.SqlServer.Management.Smo.Server(new Microsoft.SqlServer.Management.Common.ServerConnection(cnn));

                foreach (Microsoft.SqlServer.Management.Smo.Database bd in servidor.Databases)
                {
                    resultado.Add(bd.Name);
                }

                return resultado;
            }

            /// <summary>
            /// 
            /// </summary>
            /// <param name="servidor"></param>
            /// <param name="usuario"></param>
            /// <param name="contrasenia"></param>
            /// <param name="baseDatos"></param>
            /// <param name="seguridadIntegrada"></param>
            /// <param name="guardarContrasenia"></param>
            /// <param name="segundosTimeout"></param>
            /// <returns></returns>
            public static string ObtenerCadenaConexion(string servidor, string? usuario, string? contrasenia, string baseDatos, bool seguridadIntegrada, bool guardarContrasenia, int segundosTimeout = 60)
            {
                // Forwards to UtileriasCore.Red.ObtenerCadenaConexion; usuario and contrasenia may
                // be null.
                return UtileriasCore.Red.ObtenerCadenaConexion(servidor, usuario, contrasenia, baseDatos, seguridadIntegrada, guardarContrasenia, segundosTimeout);
            }

            /// <summary>
            /// Splits a connection string into DatosConexionBD with SqlConnectionStringBuilder.
            /// Keywords absent from the string come back as builder defaults, such as an empty user
            /// and password, false flags and a 15-second timeout; an unknown keyword throws
            /// ArgumentException.
            /// </summary>
            public static DatosConexionBD ObtenerDatosCadenaConexion(string cadenaConexion)
            {
                SqlConnectionStringBuilder sqlCnxStrB = new SqlConnectionStringBuilder(cadenaConexion);

                var resultado = new DatosConexionBD()
                {
                    Servidor = sqlCnxStrB.DataSource,
                    BaseDatos = sqlCnxStrB.InitialCatalog,
                    SeguridadIntegrada = sqlCnxStrB.IntegratedSecurity,
                    Usuario = sqlCnxStrB.UserID,
                    Contrasenia = sqlCnxStrB.Password,
                    GuardarContrasenia = sqlCnxStrB.PersistSecurityInfo,
                    SegundosTimeout = sqlCnxStrB.ConnectTimeout
                };
                return resultado;
            }

            /// <summary>
            /// Returns true when the connection opens and a count query over sys.objects runs,
            /// false on any exception in between; the connection is closed in finally either way.
            /// It keeps the string's own timeout, while ExistenConexionBD forces 15 seconds.
            /// </summary>
            public static bool ProbarCadenaConexion(string cadenaCnx)
            {
                bool resultado = false;
                SqlCommand Comando = null;

                Comando = new SqlCommand("select count(object_id) from sys.objects");
                Comando.Connection = new SqlConnection(cadenaCnx);
                try
                {
                    Comando.Connection.Open();
                    Comando.ExecuteNonQuery();
                    resultado = true;
                }
                catch (Exception r)
                {
                    resultado = false;
                }
                finally
                {
                    Comando.Connection.Close();
                }

                return resultado;
            }

            /// <summary>
            /// 
            /// </summary>
            /// <param name="carpetaArchivoBak"></param>
            /// <param name="archivoBak"></param>
            /// <param name="nombreBD"></param>
            /// <param name="descripcion"></param>
            /// <param name="onPorcentajeCompletado"></param>
            /// <param name="onCompletado"></param>
            public static void GenerarRespaldoBD(string carpetaArchivoBak, string archivoBak, string nombreBD, string descripcion, string cadenaConexion, Action<object, float> onPorcentajeCompletado, Action<bool, string> onCompletado)
            {
                // Writes a full database backup through SMO to carpetaArchivoBak\archivoBak,
                // creating the folder and deleting an earlier file of that name first, and runs
                // synchronously on the caller's thread. onPorcentajeCompletado receives SMO's
                // percent values; onCompletado gets (false, "") on completion and (true, message)
                // when the backup throws, so its first argument flags an error. Both callbacks are
                // invoked without null checks.
                if (!Directory.Exists(carpetaArchivoBak))
                {
                    Directory.CreateDirectory(carpetaArchivoBak);
                }

                if (File.Exists(string.Format(@"{0}\{1}", carpetaArchivoBak, archivoBak)))
                {
                    File.Delete(string.Format(@"{0}\{1}", carpetaArchivoBak, archivoBak));
                }

                //Backup de la db con SMO usando la cadena de conexión recibida
                var cnn = new Microsoft.Data.SqlClient.SqlConnection(cadenaConexion);

                var servidor = new Microsoft.SqlServer.Management.Smo.Server(new Microsoft.SqlServer.Management.Common.ServerConnection(cnn));

                Microsoft.SqlServer.Management.Smo.Backup ResBD = new Microsoft.SqlServer.Management.Smo.Backup();

                //Action
                ResBD.Action = Microsoft.SqlServer.Management.Smo.BackupActionType.Database;
                //Database
                ResBD.Database = nombreBD;
                ResBD.Devices.AddDevice(string.Format(@"{0}\{1}", carpetaArchivoBak, archivoBak), Microsoft.SqlServer.Management.Smo.DeviceType.File);
                ResBD.BackupSetName = "Respaldo de base de datos " + nombreBD;
                ResBD.BackupSetDescription = descripcion;
                ResBD.Initialize = false;
                ResBD.PercentComplete += new Microsoft.SqlServer.Management.Smo.PercentCompleteEventHandler(
                    (o2, e2) =>
                    {
                        onPorcentajeCompletado(o2, e2.Percent);
                    });
                ResBD.Complete += new Microsoft.SqlServer.Management.Common.ServerMessageEventHandler(
                    (o3, e3) =>
                    {
                        onCompletado(false, "");
                    });
                try
                {
                    ResBD.SqlBackup(servidor);
                }
                catch (Exception e)
                {
                    log.Error("Error al generar el respaldo de la base de datos.", e);
                    onCompletado(true, e.Message);
                }
            }

            public static bool ExisteConexionAInternet()
            {
                return UtileriasCore.Red.ExisteConexionAInternet();
            }

            /// <summary>
            /// Obtiene el valor actual de la tasa de cambio.
            /// </summary>
            /// <returns></returns>
            public static decimal ObtenerTipoCambio(c_Moneda moneda1, c_Moneda moneda2)
            {
                // Downloads a converter page for one unit of moneda1 in moneda2, takes the text of
                // the first uccResultAmount span, removes the moneda2 code and parses the rest as
                // decimal with the current culture. Any failure, in the download or the parse,
                // yields 0, so 0 means the rate is unknown. The WebClient call blocks the caller.
                decimal tipoCambio;
                tipoCambio = default;
                try
                {
                    WebClient client = new WebClient();
                    string consulta = $"https://www.xe.com/currencyconverter/convert/?Amount=1&From={moneda1}&To={moneda2}";
                    var response = client.DownloadString(consulta);

                    Regex myRegex = new Regex("<span class='uccResultAmount'>(.*?)</span>");
                    Decimal.TryParse(myRegex.Match(response).Groups[1].Value.Replace(moneda2.ToString(), "").Trim(), out tipoCambio);
                }
                catch (Exception e)
                {
                    log.Warn("No se pudo obtener el tipo de cambio", e);
                }

                return tipoCambio;
            }


            public static string ObtenerDireccionIP()
            {
                try
                {
                    return Dns.GetHostEntry(Dns.GetHostName()).AddressList.FirstOrDefault(ip => ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)?.ToString() ?? "127.0.0.1";
                }
                catch
                {
                    return "127.0.0.1";
                }
            }

            /// <summary>
            /// Checa que exista conexión con la base de datos.
            /// </summary>
            /// <param name="cadenaCnx"></param>
            /// <returns></returns>
            public static bool ExistenConexionBD(string cadenaCnx)
            {
                // Opens a connection with the connect timeout forced to 15 seconds and reports
                // whether it opened. Only InvalidOperationException and SqlException map to false;
                // a malformed connection string throws from the builder before the try. The
                // finally closes the connection when it opened.
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(cadenaCnx);
                builder.ConnectTimeout = 15;

                using (SqlConnection conn = new SqlConnection(builder.ConnectionString))
                {
                    try
                    {
                        conn.Open();
                        return true;
                    }
                    catch (InvalidOperationException)
                    {
                        return false;
                    }
                    catch (SqlException)
                    {
                        return false;
                    }
                    finally
                    {
                        if (conn.State == System.Data.ConnectionState.Open)
                        {
                            conn.Close();
                        }
                    }
                }
            }

            /// <summary>
            /// Este método junto a ExisteConexionAInternet son de utilidad para usuarios que necesitan sus reportes en linea al momento de estar trabajando.
            /// </summary>
            /// <returns></returns>
            public static string ObtenerDireccionIPPublica()
            {
                try
                {
                    return new StreamReader(WebRequest.Create("http://checkip.dyndns.org").GetResponse().GetResponseStream()).ReadToEnd().Trim().Split(':')[1].Substring(1).Split('<')[0];
                }
                catch (Exception e)
                {
                    return "127.0.0.1";
                }
            }

            /// <summary>
            /// Plain holder for the parts of a SQL Server connection string, filled by
            /// ObtenerDatosCadenaConexion and read by the ObtenerCadenaConexion overload below;
            /// Contrasenia holds the password as plain text.
            /// </summary>
            public class DatosConexionBD
            {
                public string Servidor;
                public string Usuario;
                public string Contrasenia;
                public string BaseDatos;
                public bool SeguridadIntegrada;
                public bool GuardarContrasenia;
                public int SegundosTimeout;
            }

            /// <summary>
            /// Unpacks each field and calls the string-argument overload.
            /// </summary>
            public static string ObtenerCadenaConexion(DatosConexionBD datosCnx)
            {
                return Utilerias.Red.ObtenerCadenaConexion(datosCnx.Servidor, datosCnx.Usuario, datosCnx.Contrasenia, datosCnx.BaseDatos, datosCnx.SeguridadIntegrada, datosCnx.GuardarContrasenia, datosCnx.SegundosTimeout);
            }

            /// <summary>
            /// Restarts the default LocalDB instance without deleting it, through a hidden batch
            /// file that stops and starts MSSQLLocalDB. A GUID in the file name keeps simultaneous
            /// calls from sharing a script, and the file is deleted after a wait of up to 4000 ms.
            /// Errors, a missing Temporal folder included, are logged as warnings and not rethrown.
            /// </summary>
            public static async Task ReiniciarLocalDB()
            {
                try
                {
                    var rutaTemporal = ObtenerRutaActual() + "\\Temporal";
                    var nombreArchivoBAT = $"{rutaTemporal}\\reiniciarMSSQLLocalDB{Guid.NewGuid()}.bat";
                    var scriptBAT = string.Empty;

                    scriptBAT += $"sqllocaldb stop MSSQLLocalDB{Environment.NewLine}";
                    scriptBAT += $"sqllocaldb start MSSQLLocalDB{Environment.NewLine}";

                    await Task.Run(() =>
                    {
                        File.WriteAllText(nombreArchivoBAT, scriptBAT);

                        var processInfo = new ProcessStartInfo("\"" + nombreArchivoBAT + "\"")
                        {
                            CreateNoWindow = true,
                            WindowStyle = ProcessWindowStyle.Hidden,
                            Verb = "runas",
                        };
                        Process process = Process.Start(processInfo);

                        if (process != null && !process.HasExited)
                        {
                            process.WaitForExit(4000);
                        }

                        File.Delete(nombreArchivoBAT);
                    });
                }
                catch (Exception ex)
                {
                    log.Warn(ex, "No se pudo reiniciar SQLLocalDB");
                }

            }
        }

        /// <summary>
        /// Holds a single HTTP existence probe.
        /// </summary>
        public static class Web
        {
            /// <summary>
            /// Sends a HEAD request with a 1.2-second timeout and returns true when a response
            /// arrives; any WebException, such as a 404, a timeout or an unresolved host, gives
            /// false. An invalid URL throws from WebRequest.Create, outside the try.
            /// </summary>
            public static bool ExisteArchivo(string url)
            {
                bool resultado = true;

                WebRequest wRequest = WebRequest.Create(url);
                wRequest.Timeout = 1200; //1.2 segundos
                wRequest.Method = "HEAD";

                try
                {
                    wRequest.GetResponse();
                }
                catch (WebException ex)
                {
                    resultado = false;
                }

                return resultado;
            }
        }

        public static class FTP
        {
            /// <summary>
            /// 
            /// </summary>
            /// <param name="rutaFTP"></param>
            /// <param name="contenidoArchivo"></param>
            /// <param name="nombreArchivo"></param>
            /// <param name="modoPasivo"></param>
            /// <param name="usuario"></param>
            /// <param name="contrasenia"></param>
            /// <returns></returns>
            public static bool SubirArchivo(string rutaFTP, byte[] contenidoArchivo, string nombreArchivo, bool modoPasivo, string usuario, string contrasenia)
            {
                // Uploads the bytes to rutaFTP under the bare file name, so "C:\x\a.txt" is stored
                // as "a.txt". The request uses binary mode, the given passive flag and
                // credentials, and kept-alive connections shared through the "group" connection
                // group. It returns true once the bytes are written; failures throw to the caller.
                string nombreDelArchivo = Path.GetFileName(nombreArchivo);

                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(new Uri(string.Format("{0}/{1}", rutaFTP, nombreDelArchivo).Replace(@"//", @"/")));
                request.Method = WebRequestMethods.Ftp.UploadFile;
                request.UseBinary = true;
                request.UsePassive = modoPasivo;
                request.KeepAlive = true;
                request.Credentials = new NetworkCredential(usuario, contrasenia);
                request.ConnectionGroupName = "group";

                Stream stream = request.GetRequestStream();
                stream.Write(contenidoArchivo, 0, contenidoArchivo.Length);
                stream.Close();
                stream.Flush();
                return true;
            }
        }

        /// <summary>
        /// Loads pipe-delimited catalogue files from the Resources folder. Each public loader
        /// resets ExisteArchivoSAT to false and sets it true when its file exists, so after a call
        /// the flag says whether that file was found. The static flag is shared by all loaders, so
        /// concurrent loads overwrite each other's result.
        /// </summary>
        public static class SAT
        {
            /// <summary>
            /// Reflects the most recent loader call; read it right after awaiting that call.
            /// </summary>
            public static bool ExisteArchivoSAT = false;

            /// <summary>
            /// Two columns from c_ClaveProdServSAT.txt; a missing file returns an empty list and
            /// leaves ExisteArchivoSAT false.
            /// </summary>
            public static async Task<List<Tuple<string, string>>> ObtenerClavesProdSAT()
            {
                var rutaArchivoSAT = Utilerias.ObtenerRutaActual() + @"\Resources\c_ClaveProdServSAT.txt";
                ExisteArchivoSAT = false;

                File.Exists(rutaArchivoSAT);
                if (File.Exists(rutaArchivoSAT))
                {
                    ExisteArchivoSAT = true;
                }

                return await ObtenerClavesArchivoSAT(rutaArchivoSAT);
            }

            /// <summary>
            /// Four columns from c_ClaveProdServCP.txt.
            /// </summary>
            public static async Task<List<Tuple<string, string, string, string>>> ObtenerClavesProdCP()
            {
                var rutaArchivoSAT = Utilerias.ObtenerRutaActual() + @"\Resources\c_ClaveProdServCP.txt";
                ExisteArchivoSAT = false;

                File.Exists(rutaArchivoSAT);
                if (File.Exists(rutaArchivoSAT))
                {
                    ExisteArchivoSAT = true;
                }

                return await ObtenerClavesArchivoSAT4(rutaArchivoSAT);
            }

            /// <summary>
            /// Two columns from c_ClaveUnidadSAT.txt; any further columns in the file are dropped.
            /// </summary>
            public static async Task<List<Tuple<string, string>>> ObtenerClavesUnidadSAT()
            {
                var rutaArchivoSAT = Utilerias.ObtenerRutaActual() + @"\Resources\c_ClaveUnidadSAT.txt";
                ExisteArchivoSAT = false;

                File.Exists(rutaArchivoSAT);
                if (File.Exists(rutaArchivoSAT))
                {
                    ExisteArchivoSAT = true;
                }

                return await ObtenerClavesArchivoSAT(rutaArchivoSAT);
            }

            /// <summary>
            /// Three columns from c_FraccionArancelaria.txt; ObtenerClavesFraccionArancelaria reads
            /// the same file the same way.
            /// </summary>
            public static async Task<List<Tuple<string, string, string>>> ObtenerClavesFraccionArancelariaSAT()
            {
                var rutaArchivoSAT = Utilerias.ObtenerRutaActual() + @"\Resources\c_FraccionArancelaria.txt";
                ExisteArchivoSAT = false;

                File.Exists(rutaArchivoSAT);
                if (File.Exists(rutaArchivoSAT))
                {
                    ExisteArchivoSAT = true;
                }

                return await ObtenerClavesArchivoSAT3(rutaArchivoSAT);
            }

            /// <summary>
            /// Six columns from c_EstacionesSAT.txt, in the order listed on
            /// ObtenerClavesArchivoSAT6.
            /// </summary>
            public static async Task<List<Tuple<string, string, string, string, string, string>>> ObtenerClavesEstacionesSAT()
            {
                var rutaArchivoSAT = Utilerias.ObtenerRutaActual() + @"\Resources\c_EstacionesSAT.txt";
                ExisteArchivoSAT = false;

                File.Exists(rutaArchivoSAT);
                if (File.Exists(rutaArchivoSAT))
                {
                    ExisteArchivoSAT = true;
                }

                return await ObtenerClavesArchivoSAT6(rutaArchivoSAT);
            }

            /// <summary>
            /// Four columns from c_CodigoPostalSAT.txt.
            /// </summary>
            public static async Task<List<Tuple<string, string, string, string>>> ObtenerClavesCodigoPostalSAT()
            {
                var rutaArchivoSAT = Utilerias.ObtenerRutaActual() + @"\Resources\c_CodigoPostalSAT.txt";
                ExisteArchivoSAT = false;

                if (File.Exists(rutaArchivoSAT))
                {
                    ExisteArchivoSAT = true;
                }

                return await ObtenerClavesArchivoSAT4(rutaArchivoSAT);
            }


            /// <summary>
            /// Three columns from c_MunicipioSAT.txt; the locality, state and colony loaders below
            /// follow the same pattern with their own files.
            /// </summary>
            public static async Task<List<Tuple<string, string, string>>> ObtenerClavesMunicipiosSAT()
            {
                var rutaArchivoSAT = Utilerias.ObtenerRutaActual() + @"\Resources\c_MunicipioSAT.txt";
                ExisteArchivoSAT = false;

                if (File.Exists(rutaArchivoSAT))
                {
                    ExisteArchivoSAT = true;
                }

                return await ObtenerClavesArchivoSAT3(rutaArchivoSAT);
            }

            public static async Task<List<Tuple<string, string, string>>> ObtenerClavesLocalidadesSAT()
            {
                var rutaArchivoSAT = Utilerias.ObtenerRutaActual() + @"\Resources\c_LocalidadSAT.txt";
                ExisteArchivoSAT = false;

                if (File.Exists(rutaArchivoSAT))
                {
                    ExisteArchivoSAT = true;
                }

                return await ObtenerClavesArchivoSAT3(rutaArchivoSAT);
            }

            public static async Task<List<Tuple<string, string, string>>> ObtenerClavesEstadosSAT()
            {
                var rutaArchivoSAT = Utilerias.ObtenerRutaActual() + @"\Resources\c_EstadoSAT.txt";
                ExisteArchivoSAT = false;

                if (File.Exists(rutaArchivoSAT))
                {
                    ExisteArchivoSAT = true;
                }

                return await ObtenerClavesArchivoSAT3(rutaArchivoSAT);
            }

            public static async Task<List<Tuple<string, string, string>>> ObtenerClavesColoniasSAT()
            {
                var rutaArchivoSAT = Utilerias.ObtenerRutaActual() + @"\Resources\c_ColoniaSAT.txt";
                ExisteArchivoSAT = false;

                if (File.Exists(rutaArchivoSAT))
                {
                    ExisteArchivoSAT = true;
                }

                return await ObtenerClavesArchivoSAT3(rutaArchivoSAT);
            }

            /// <summary>
            /// Reads archivo as ISO-8859-1 on the thread pool and keeps the first two
            /// pipe-separated fields of each non-empty line containing "|": "A|B|C" becomes ("A",
            /// "B"). Lines without a pipe are skipped, but a header line with pipes is kept as
            /// data. A missing file gives an empty list.
            /// </summary>
            private static async Task<List<Tuple<string, string>>> ObtenerClavesArchivoSAT(string archivo)
            {
                var resultado = new List<Tuple<string, string>>();

                await Task.Run(() =>
                {
                    if (File.Exists(archivo))
                    {
                        ExisteArchivoSAT = true;

                        // ISO-8859-1 maps each byte to exactly one character, so reading never
                        // fails on byte values whatever the file holds.
                        var lineasArchivo = File.ReadAllLines(archivo, Encoding.GetEncoding("ISO-8859-1"));

                        foreach (var linea in lineasArchivo)
                        {
                            if (!string.IsNullOrEmpty(linea) && linea.Contains("|"))
                            {
                                //clave|desc
                                var lineaSplit = linea.Split('|');
                                resultado.Add(new Tuple<string, string>(lineaSplit[0], lineaSplit[1]));
                            }
                        }
                    }
                });

                return resultado;
            }

            /// <summary>
            /// ClaveEstacion|nombreestacion|ClaveTransporte|ClavePais|Referencia|CCMismaEntidad
            /// </summary>
            /// <param name="archivo"></param>
            /// <returns></returns>
            private static async Task<List<Tuple<string, string, string, string, string, string>>> ObtenerClavesArchivoSAT6(string archivo)
            {
                // Six-field version: "a|b|c|d|e|f" becomes one six-item tuple. A line with a pipe
                // but fewer than six fields throws IndexOutOfRangeException, which surfaces from
                // the awaited task.
                var resultado = new List<Tuple<string, string, string, string, string, string>>();

                await Task.Run(() =>
                {
                    if (File.Exists(archivo))
                    {
                        ExisteArchivoSAT = true;

                        var lineasArchivo = File.ReadAllLines(archivo, Encoding.GetEncoding("ISO-8859-1"));

                        foreach (var linea in lineasArchivo)
                        {
                            if (!string.IsNullOrEmpty(linea) && linea.Contains("|"))
                            {
                                var lineaSplit = linea.Split('|');
                                resultado.Add(new Tuple<string, string, string, string, string, string>
                                    (lineaSplit[0], lineaSplit[1], lineaSplit[2], lineaSplit[3], lineaSplit[4], lineaSplit[5]));
                            }
                        }
                    }
                });

                return resultado;
            }
                        
            /// <summary>
            /// claveunidad|name|description|note|symbol|fecha_inicio_de_vigencia|fecha_fin_de_vigencia
            /// </summary>
            /// <param name="archivo"></param>
            /// <returns></returns>
            private static async Task<List<Tuple<string, string, string, string, string>>> ObtenerClavesArchivoSAT5(string archivo)
            {
                // Five-field version; it keeps the first five fields of each line, so the two
                // validity dates in the seven-column layout above are dropped.
                var resultado = new List<Tuple<string, string, string, string, string>>();

                await Task.Run(() =>
                {
                    if (File.Exists(archivo))
                    {
                        ExisteArchivoSAT = true;

                        var lineasArchivo = File.ReadAllLines(archivo, Encoding.GetEncoding("ISO-8859-1"));

                        foreach (var linea in lineasArchivo)
                        {
                            if (!string.IsNullOrEmpty(linea) && linea.Contains("|"))
                            {
                                //clave|desc|descripcion|simbolo|vigencia
                                var lineaSplit = linea.Split('|');
                                resultado.Add(new Tuple<string, string, string, string, string>(lineaSplit[0], lineaSplit[1], lineaSplit[2], lineaSplit[3], lineaSplit[4]));
                            }
                        }
                    }
                });

                return resultado;
            }

            /// <summary>
            /// Four-field version; a line with two or three fields throws IndexOutOfRangeException
            /// from the awaited task.
            /// </summary>
            private static async Task<List<Tuple<string, string, string, string>>> ObtenerClavesArchivoSAT4(string archivo)
            {
                var resultado = new List<Tuple<string, string, string, string>>();

                await Task.Run(() =>
                {
                    if (File.Exists(archivo))
                    {
                        ExisteArchivoSAT = true;

                        var lineasArchivo = File.ReadAllLines(archivo, Encoding.GetEncoding("ISO-8859-1"));

                        foreach (var linea in lineasArchivo)
                        {
                            if (!string.IsNullOrEmpty(linea) && linea.Contains("|"))
                            {
                                //clave|desc|incl_ivatras|incl_ievatras
                                var lineaSplit = linea.Split('|');
                                resultado.Add(new Tuple<string, string, string, string>(lineaSplit[0], lineaSplit[1], lineaSplit[2], lineaSplit[3]));
                            }
                        }
                    }
                });

                return resultado;
            }

            /// <summary>
            /// Three-field version: "A|B|C|D" becomes ("A", "B", "C"), while "A|B" throws
            /// IndexOutOfRangeException from the awaited task.
            /// </summary>
            private static async Task<List<Tuple<string, string, string>>> ObtenerClavesArchivoSAT3(string archivo)
            {
                var resultado = new List<Tuple<string, string, string>>();

                await Task.Run(() =>
                {
                    if (File.Exists(archivo))
                    {
                        ExisteArchivoSAT = true;

                        var lineasArchivo = File.ReadAllLines(archivo, Encoding.GetEncoding("ISO-8859-1"));

                        foreach (var linea in lineasArchivo)
                        {
                            if (!string.IsNullOrEmpty(linea) && linea.Contains("|"))
                            {
                                //clave|desc|vigencia
                                var lineaSplit = linea.Split('|');
                                resultado.Add(new Tuple<string, string, string>(lineaSplit[0], lineaSplit[1], lineaSplit[2]));
                            }
                        }
                    }
                });

                return resultado;
            }

            /// <summary>
            /// versionCCP "3.1" switches to c_MaterialPeligrosoCCP31.txt; any other value, null
            /// included, reads c_MaterialPeligroso.txt, four columns either way.
            /// </summary>
            public static async Task<List<Tuple<string, string, string, string>>> ObtenerClavesMaterialPeligroso(string versionCCP = null)
            {
                var rutaArchivoSAT = Utilerias.ObtenerRutaActual() + @"\Resources\c_MaterialPeligroso.txt";
                ExisteArchivoSAT = false;

                if (versionCCP == "3.1")
                {
                    rutaArchivoSAT = Utilerias.ObtenerRutaActual() + @"\Resources\c_MaterialPeligrosoCCP31.txt";
                }

                File.Exists(rutaArchivoSAT);
                if (File.Exists(rutaArchivoSAT))
                {
                    ExisteArchivoSAT = true;
                }

                return await ObtenerClavesArchivoSAT4(rutaArchivoSAT);
            }

            /// <summary>
            /// Two columns from c_TipoEmbalaje.txt.
            /// </summary>
            public static async Task<List<Tuple<string, string>>> ObtenerClavesTipoEmbalaje()
            {
                var rutaArchivoSAT = Utilerias.ObtenerRutaActual() + @"\Resources\c_TipoEmbalaje.txt";
                ExisteArchivoSAT = false;

                File.Exists(rutaArchivoSAT);
                if (File.Exists(rutaArchivoSAT))
                {
                    ExisteArchivoSAT = true;
                }

                return await ObtenerClavesArchivoSAT(rutaArchivoSAT);
            }

            /// <summary>
            /// Same file and column count as ObtenerClavesFraccionArancelariaSAT.
            /// </summary>
            public static async Task<List<Tuple<string, string, string>>> ObtenerClavesFraccionArancelaria()
            {
                var rutaArchivoSAT = Utilerias.ObtenerRutaActual() + @"\Resources\c_FraccionArancelaria.txt";
                ExisteArchivoSAT = false;

                File.Exists(rutaArchivoSAT);
                if (File.Exists(rutaArchivoSAT))
                {
                    ExisteArchivoSAT = true;
                }

                return await ObtenerClavesArchivoSAT3(rutaArchivoSAT);
            }

            /// <summary>
            /// Two columns from c_ClaveUnidadPeso.txt.
            /// </summary>
            public static async Task<List<Tuple<string, string>>> ObtenerClavesUnidadPeso()
            {
                var rutaArchivoSAT = Utilerias.ObtenerRutaActual() + @"\Resources\c_ClaveUnidadPeso.txt";
                ExisteArchivoSAT = false;

                File.Exists(rutaArchivoSAT);
                if (File.Exists(rutaArchivoSAT))
                {
                    ExisteArchivoSAT = true;
                }

                return await ObtenerClavesArchivoSAT(rutaArchivoSAT);
            }

            /// <summary>
            /// Three columns from c_CodigoTransporteAereo.txt.
            /// </summary>
            public static async Task<List<Tuple<string, string, string>>> ObtenerCodigoTransporteAereo()
            {
                var rutaArchivoSAT = Utilerias.ObtenerRutaActual() + @"\Resources\c_CodigoTransporteAereo.txt";
                ExisteArchivoSAT = false;

                File.Exists(rutaArchivoSAT);
                if (File.Exists(rutaArchivoSAT))
                {
                    ExisteArchivoSAT = true;
                }

                return await ObtenerClavesArchivoSAT3(rutaArchivoSAT);
            }
        }
        #endregion

    }
}
