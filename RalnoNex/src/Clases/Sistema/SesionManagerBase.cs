using Newtonsoft.Json;
using NLog;
using RalnoNex.Enums;
using System;

namespace RalnoNex.Clases.Sistema
{
    public static class SesionManagerBase
    {
        private static readonly NLog.Logger log = NLog.LogManager.GetCurrentClassLogger();

        private static bool instanciado = false;
        private static bool esWeb;
        private static bool modoDebug = false;
        private static Entorno entorno;
        private static bool logDebug = false;
        private static bool esConexionLocal;
        private static bool esConexionEspecial = false;
        private static bool mSDTCConfigurado = false;
        private static string? rendaLorServidorConnectionStringUsuario;
        private static string? rendaLorConnectionString;
        private static string? rendaLorServidorConnectionString;
        private static string? rendaLorConnectionStringUsuario;
        private static UsuarioBase? usuario;

        private static PAC pACSeleccionado;
        private static string? guidUsuarioServidor;

        private static DateTime? fechaActual = null;

        /// <summary>
        ///  El entorno web es diferente al entorno desktop, la bd de las tablas de las sucursales son las mismas porque los datos son de sólo lectura
        /// </summary>
        public static bool EsWeb
        {
            get => esWeb;
            set => esWeb = value;
        }

        public static bool Instanciado
        {
            get => instanciado;
            set => instanciado = value;
        }

        /// <summary>
        /// true para entorno de pruebas *SOBREESCRIBE la propiedad Entorno*
        /// </summary>
        public static bool ModoDebug
        {
            get
            {
                if (!instanciado && !esWeb) { throw new InvalidOperationException("No se ha instanciado el objeto Sesion Manager"); }
                return modoDebug;
            }

            set => modoDebug = value;
        }

        /// <summary>
        /// Entorno de ejecución (producción o demo)
        /// </summary>
        public static Entorno Entorno
        {
            get
            {
                if (!instanciado && !esWeb) { throw new InvalidOperationException("No se ha instanciado el objeto Sesion Manager"); }
                return entorno;
            }

            set => entorno = value;
        }

        public static bool LogDebug { get => logDebug; set => logDebug = value; }

        public static bool EsConexionLocal
        {
            get
            {
                if (!Instanciado && !esWeb) { throw new InvalidOperationException("No se ha instanciado el objeto Sesion Manager"); }
                return esConexionLocal;
            }

            set => esConexionLocal = value;
        }

        public static bool EsConexionEspecial
        {
            get
            {
                if (!Instanciado && !esWeb) { throw new InvalidOperationException("No se ha instanciado el objeto Sesion Manager"); }
                return esConexionEspecial;
            }

            set => esConexionEspecial = value;
        }

        /// <summary>
        /// En caso de haber ejecutado el comando al SO windows indicando que ya se configuró
        /// </summary>
        public static bool MSDTCConfigurado
        {
            get
            {
                if (!instanciado)
                {
                    throw new InvalidOperationException("No se ha instanciado el objeto Sesion Manager");
                }

                return mSDTCConfigurado || ModoDebug;
            }
            set => mSDTCConfigurado = value;
        }

        /// <summary>
        /// // PROPIEDADES DE CONNECTION STRING Y CONNECTION STRING USUARIO
        /// *Se usa la conexión de usuario para bd del Servidor* (Conexión: userRendalorServer)
        /// Conexión local, El Usuario está ejecutando el programa en el mismo equipo que se localiza el repositorio *SQLite*
        /// </summary>
        public static string? RENDALORServidorConnectionStringUsuario
        {
            get
            {
                if (!Instanciado)
                {
                    throw new InvalidOperationException("No se ha instanciado el objeto Sesion Manager");
                }

                return rendaLorServidorConnectionStringUsuario;
            }

            set => rendaLorServidorConnectionStringUsuario = value;
        }

        /// <summary>
        ///  // PROPIEDADES DE CONNECTION STRING Y CONNECTION STRING USUARIO
        ///  //*Se usa la conexión de servidor*  (Conexión: rendalorServer)
        ///  //Es cuando la conexión Usuario ES LAMISMA Servidor
        /// </summary>
        public static string? RENDALORConnectionString
        {
            get
            {
                if (!Instanciado && !esWeb) { throw new InvalidOperationException("No se ha instanciado el objeto Sesion Manager"); }
                return rendaLorConnectionString;
            }

            set => rendaLorConnectionString = value;
        }

        /// <summary>
        /// // PROPIEDADES DE CONNECTION STRING Y CONNECTION STRING USUARIO
        /// //*Se usa la conexión de servidor*  (Conexión: rendalorServer)
        /// //Es cuando la conexión Usuario ES LAMISMA Servidor
        /// </summary>
        public static string? RENDALORServidorConnectionString
        {
            get
            {
                if (!Instanciado && !esWeb) { throw new InvalidOperationException("No se ha instanciado el objeto Sesion Manager"); }
                return rendaLorServidorConnectionString;
            }

            set => rendaLorServidorConnectionString = value;
        }

        /// <summary>
        /// //* Se usa la conexión del servidor* Usuario NO tiene acceso al SO Windows, Está en otro equipo y sistena operativo diferente, EJEMPLO *ACCESS*
        /// Si es conexión local, indica Usuario tiene acceso al SO windows,
        /// Si es conexión remota,Usuario NO tiene acceso al SO Windows, con sistena operativo diferente, EJEMPLO *ACCESS*
        /// </summary>
        public static string? RENDALORConnectionStringUsuario
        {
            get
            {
                if (!Instanciado)
                {
                    throw new InvalidOperationException("No se ha instanciado el objeto Sesion Manager");
                }

                return rendaLorConnectionStringUsuario;
            }

            set => rendaLorConnectionStringUsuario = value;
        }

        /// <summary>
        /// Usuario actual
        /// </summary>
        public static UsuarioBase? Usuario
        {
            get
            {
                return usuario;
            }
            set
            {
                usuario = value;
            }
        }

        public static DateTime FechaActual
        {
            get
            {
                if (EsWeb)
                {
                    if (!ModoDebug || (ModoDebug && Entorno == Entorno.Demo))
                    {
                        // es el timezone de watson
                        TimeZoneInfo timeZone = TimeZoneInfo.FindSystemTimeZoneById("Central Standard Time (Mexico)");
                        fechaActual = TimeZoneInfo.ConvertTime(DateTime.Now, timeZone);
                    }

                    fechaActual ??= DateTime.Now;

                }
                else
                {
                    fechaActual = DateTime.Now;
                }

                return fechaActual.Value;

            }
            set => fechaActual = value;
        }

        /// <summary>
        /// Indica el PAC a utilizar
        /// </summary>
        public static PAC PACSeleccionado
        {
            get
            {
                if (!Instanciado)
                {
                    throw new InvalidOperationException("No se ha instanciado el objeto Sesion Manager");
                }
                return pACSeleccionado;
            }
        }

        /// <summary>
        /// Guid que identifica el usuario en el servidor central (Se guarda en el archivo [guidUsuarioServidorPorUsuarioCentral.json] en carpeta del Usuario.RENDALOR.Appdata)
        /// </summary>
        public static string GuidUsuarioServidor
        {
            get
            {

                if (!Instanciado)
                {
                    throw new InvalidOperationException("No se ha instanciado el objeto Sesion Manager");
                }
                return guidUsuarioServidor;
            }
        }

        /*********************************FUNCIONES**************************************/
        #region FUNCIONES

        public static void EstablecerConfiguracionEntornoModoDebug(bool modoDebugP, Entorno entornoP)
        {
            Entorno = entornoP;
            ModoDebug = modoDebugP;
        }

        /// <summary>
        /// Establece la configuración básica web para el usuario del servidor indicado
        /// </summary>
        public static void EstablecerConfiguracionBasicaWeb(int idUsuarioServidor)
        {
            bool modoDebugP = false;
            Entorno entornoP = Entorno.Produccion;

            var u = new UsuarioBase()
            {
                IdUsuarioServidor = idUsuarioServidor,
            };

            usuario = u;

            EstablecerConfiguracionBasicaWeb(modoDebugP, entornoP, string.Empty, string.Empty);

        }

        /// <summary>
        /// Establece la configuración básica para el entorno web
        /// </summary>
        public static void EstablecerConfiguracionBasicaWeb(bool modoDebugP, Entorno entornoP, string rendaLorConnectionStringP, string rendaLorServidorConnectionStringP)
        {
            esWeb = true;
            EsConexionLocal = true;
            ModoDebug = modoDebugP;
            Entorno = entornoP;

            //manejo de conexiones, en este caso todas son iguales 
            RENDALORConnectionString = rendaLorConnectionStringP;
            RENDALORServidorConnectionString = rendaLorServidorConnectionStringP;

            RENDALORConnectionStringUsuario = rendaLorConnectionStringP;
            RENDALORServidorConnectionStringUsuario = rendaLorServidorConnectionStringP;
            Instanciado = true;
        }

        /// <summary>
        /// Establece la configuración básica para el entorno de aplicación
        /// </summary>
        public static void EstablecerConfiguracionBasicaApp(bool modoDebugP, Entorno entornoP, string rendaLorConnectionStringP, string rendaLorServidorConnectionStringP)
        {
            esWeb = false;
            EsConexionLocal = true;
            ModoDebug = modoDebugP;
            Entorno = entornoP;

            //manejo de conexiones, en este caso todas son iguales 
            RENDALORConnectionString = rendaLorConnectionStringP;
            RENDALORServidorConnectionString = rendaLorServidorConnectionStringP;

            RENDALORConnectionStringUsuario = rendaLorConnectionStringP;
            RENDALORServidorConnectionStringUsuario = rendaLorServidorConnectionStringP;
            Instanciado = true;
        }

        public static void EstablecerPACSeleccionado(PAC key)
        {
            pACSeleccionado = key;
        }


        /// <summary>
        /// Guid que identifica el usuario en el servidor central (Se guarda en el archivo [guidUsuarioServidorPorUsuarioCentral.json] en carpeta del Usuario.RENDALOR.Appdata)
        /// </summary>
        public static void EstablecerGuidUsuarioServidor(string guidUsuarioServidorP)
        {
            guidUsuarioServidor = guidUsuarioServidorP;
        }

        /// <summary>
        /// Escribe mensajes de depuración en el log si LogDebug está activo
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="nivelAlerta"></param>
        public static void DebugMsg(string msg, NivelAlerta nivelAlerta = NivelAlerta.Debug)
        {
            if (LogDebug)
            {
                switch (nivelAlerta)
                {
                    case NivelAlerta.Debug:
                        log.Debug(msg);
                        break;
                    case NivelAlerta.Alerta:
                        log.Warn(msg);
                        break;
                    case NivelAlerta.Info:
                        log.Info(msg);
                        break;
                    case NivelAlerta.Error:
                        log.Error(msg);
                        break;
                    case NivelAlerta.Correcto:
                        log.Info(msg);
                        break;
                    default:
                        log.Info(msg);
                        break;
                }
            }
        }
        #endregion
    }

}
