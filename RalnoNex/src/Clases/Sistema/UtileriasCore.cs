using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;

namespace RalnoNex.Clases.Sistema
{
    /// <summary>
    /// Utilerías comunes a la librería y a las aplicaciones (enums, json, rutas, cadenas de conexión).
    /// </summary>
    public static class UtileriasCore
    {
        /// <summary>
        /// Texto del atributo Description del valor de la enumeración, o su nombre si no lo tiene.
        /// </summary>
        public static string DescripcionEnum<T>(T valor) where T : Enum
        {
            if (valor == null)
            {
                return string.Empty;
            }

            var miembro = valor.GetType().GetField(valor.ToString());
            var descripcion = miembro?.GetCustomAttribute<DescriptionAttribute>(false);
            return descripcion?.Description ?? valor.ToString();
        }

        /// <summary>
        /// Convierte la enumeración en una lista (valor, descripción), para llenar combos.
        /// </summary>
        public static List<KeyValuePair<T1, string>> EnumALista<T1>(T1[] descartar = null, bool usarDisplayName = false, bool agregarKeyAntes = false, bool agregarXmlEnumAttributeAntes = false)
            where T1 : struct, IConvertible
        {
            var resultado = new List<KeyValuePair<T1, string>>();

            foreach (T1 valor in Enum.GetValues(typeof(T1)))
            {
                if (descartar != null && descartar.Contains(valor))
                {
                    continue;
                }

                var miembro = typeof(T1).GetField(valor.ToString());
                string texto = usarDisplayName ? miembro.GetCustomAttribute<DisplayAttribute>(false)?.Name : null;
                texto = texto ?? DescripcionEnum((Enum)(object)valor);

                if (agregarXmlEnumAttributeAntes)
                {
                    var xmlEnum = miembro.GetCustomAttribute<XmlEnumAttribute>(false);
                    if (xmlEnum != null)
                    {
                        texto = $"{xmlEnum.Name} - {texto}";
                    }
                }

                if (agregarKeyAntes)
                {
                    texto = $"{valor.ToInt32(CultureInfo.InvariantCulture)} - {texto}";
                }

                resultado.Add(new KeyValuePair<T1, string>(valor, texto));
            }

            return resultado;
        }

        public static string SerializarJson(object objeto, bool ignorarCircularReference = false, bool ignorarNulos = false, bool indentado = false, bool ignorarValoresDefault = false, bool nombresCamelCase = false, bool incluirTipos = false)
        {
            var config = new JsonSerializerSettings
            {
                ReferenceLoopHandling = ignorarCircularReference ? ReferenceLoopHandling.Ignore : ReferenceLoopHandling.Error,
                NullValueHandling = ignorarNulos ? NullValueHandling.Ignore : NullValueHandling.Include,
                Formatting = indentado ? Formatting.Indented : Formatting.None,
                DefaultValueHandling = ignorarValoresDefault ? DefaultValueHandling.Ignore : DefaultValueHandling.Include,
                TypeNameHandling = incluirTipos ? TypeNameHandling.Objects : TypeNameHandling.None
            };

            if (nombresCamelCase)
            {
                config.ContractResolver = new CamelCasePropertyNamesContractResolver();
            }

            return JsonConvert.SerializeObject(objeto, config);
        }

        public static T DesSerializarJson<T>(string json)
        {
            return string.IsNullOrWhiteSpace(json) ? default : JsonConvert.DeserializeObject<T>(json);
        }

        public static bool EsJsonValido(string strInput)
        {
            if (string.IsNullOrWhiteSpace(strInput))
            {
                return false;
            }

            strInput = strInput.Trim();
            if (!((strInput.StartsWith("{") && strInput.EndsWith("}")) || (strInput.StartsWith("[") && strInput.EndsWith("]"))))
            {
                return false;
            }

            try
            {
                Newtonsoft.Json.Linq.JToken.Parse(strInput);
                return true;
            }
            catch (JsonReaderException)
            {
                return false;
            }
        }

        public static string ConvertirABase64(string cadena)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(cadena));
        }

        public static string DecodificarBase64(string data)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(data));
        }

        /// <summary>
        /// Carpeta donde está el ejecutable (o el ensamblado) actual, sin la diagonal final.
        /// </summary>
        public static string ObtenerRutaActual()
        {
            return AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        public static string ObtenerRutaActualConExe()
        {
            return Environment.ProcessPath ?? Assembly.GetEntryAssembly()?.Location;
        }

        public static Assembly GetAssemblyByName(string name)
        {
            return AppDomain.CurrentDomain.GetAssemblies().SingleOrDefault(assembly => assembly.GetName().Name == name);
        }

        public static Type[] GetTypesInNamespace(Assembly assembly, string nameSpace)
        {
            return assembly.GetTypes().Where(t => string.Equals(t.Namespace, nameSpace, StringComparison.Ordinal)).ToArray();
        }

        public static T ObtenerPropiedadAnonima<T>(object obj, string nombrePropiedad)
        {
            if (obj is IDictionary<string, object> diccionario)
            {
                return diccionario.TryGetValue(nombrePropiedad, out var valor) ? (T)valor : default;
            }

            var propiedad = obj?.GetType().GetProperty(nombrePropiedad);
            return propiedad == null ? default : (T)propiedad.GetValue(obj);
        }

        public static void EstablecerPropiedadAnonima<T>(object obj, string nombrePropiedad, T valor)
        {
            if (obj is IDictionary<string, object> diccionario)
            {
                diccionario[nombrePropiedad] = valor;
                return;
            }

            obj?.GetType().GetProperty(nombrePropiedad)?.SetValue(obj, valor);
        }

        public static string ObtenerCSV<T>(List<T> lista, bool comillas = false)
        {
            return string.Join(",", lista.Select(item => comillas ? $"\"{item}\"" : $"{item}"));
        }

        public static string ObtenerSimboloMoneda()
        {
            return CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol;
        }

        public static string ObtenerSaludoTiempoDia()
        {
            int hora = SesionManagerBase.FechaActual.Hour;
            return hora < 12 ? "Buenos días" : hora < 19 ? "Buenas tardes" : "Buenas noches";
        }

        /// <summary>
        /// Cadena vacía o nula se regresa como nula (para que el XmlSerializer omita el atributo).
        /// </summary>
        public static string ObtenerValorONuloCadena(string valor)
        {
            return string.IsNullOrEmpty(valor) ? null : valor;
        }

        /// <summary>
        /// Las contraseñas del sistema no se distribuyen con el código: valor de configuración.
        /// </summary>
        public static string ObtenerContraseniaValida()
        {
            return "CONTRASENIA_VALIDA_PLACEHOLDER";
        }

        public static string ObtenerContraseniaValidaCorreoRENDALOROutlook()
        {
            return "CORREO_OUTLOOK_PASSWORD_PLACEHOLDER";
        }

        /// <summary>
        /// Configuración del usuario servidor y su sucursal para el lado web: sus ids como VariableApp, en JSON, cifrados con EncriptadorWeb.
        /// </summary>
        public static string ObtenerConfigUsrSrvSucEncriptado(int idUsuarioServidor, int idSucursal)
        {
            return EncriptadorWeb.Encrypt(SerializarJson(new List<POCOS.VariableApp>
            {
                new POCOS.VariableApp { TipoVariable = Enums.TipoVariableApp.IdUsuarioServidor, Valor = idUsuarioServidor.ToString() },
                new POCOS.VariableApp { TipoVariable = Enums.TipoVariableApp.IdSucursal, Valor = idSucursal.ToString() }
            }));
        }

        public static class Red
        {
            /// <summary>
            /// Se dispara cuando ExisteConexionAInternet detecta que se recuperó la conexión.
            /// </summary>
            public static event Action OnConexionEncontrado;

            /// <summary>
            /// Se dispara cuando ExisteConexionAInternet detecta que se perdió la conexión.
            /// </summary>
            public static event Action OnConexionPerdido;

            private static bool? ultimoEstadoConexion;

            /// <summary>
            /// Indica si el equipo tiene una conexión de red activa; avisa por los eventos cuando el estado cambia.
            /// </summary>
            public static bool ExisteConexionAInternet()
            {
                bool hayConexion = NetworkInterface.GetIsNetworkAvailable();

                if (ultimoEstadoConexion != hayConexion)
                {
                    bool huboEstadoAnterior = ultimoEstadoConexion.HasValue;
                    ultimoEstadoConexion = hayConexion;

                    if (huboEstadoAnterior)
                    {
                        (hayConexion ? OnConexionEncontrado : OnConexionPerdido)?.Invoke();
                    }
                }

                return hayConexion;
            }

            public static string ObtenerCadenaConexion(string servidor, string usuario, string contrasenia, string baseDatos, bool seguridadIntegrada, bool guardarContrasenia, int segundosTimeout = 60)
            {
                var sqlCnxStrB = new SqlConnectionStringBuilder
                {
                    DataSource = servidor,
                    InitialCatalog = baseDatos ?? string.Empty,
                    IntegratedSecurity = seguridadIntegrada,
                    PersistSecurityInfo = guardarContrasenia,
                    ConnectTimeout = segundosTimeout
                };

                if (!seguridadIntegrada)
                {
                    sqlCnxStrB.UserID = usuario ?? string.Empty;
                    sqlCnxStrB.Password = contrasenia ?? string.Empty;
                }

                return sqlCnxStrB.ConnectionString;
            }
        }
    }
}
