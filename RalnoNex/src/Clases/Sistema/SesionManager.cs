/*
 * Holds process-wide session settings as static state: database connection strings, the selected
 * PAC, email delivery data, stamp thresholds, report file choices and a few service strings. Many
 * values live in SesionManagerBase and are reached through pass-through properties, while the rest
 * sit in private fields whose getters throw until Instanciado is true. EstablecerConfiguracion
 * must run first: it stores the IConfiguracion object, raises Instanciado and calls that object's
 * LlenarSesionManager, and most Establecer methods then write the new value into memory and
 * persist it through the same object. LlenarPropiedades and LlenarPropiedadesWEB load the fields
 * either from a configuration object or from per-server-user configuration rows. The static
 * constructor hooks network events so that pending stamp consumptions are retried when a
 * connection is found and the cached stamp counts are dropped when it is lost.
 */
using NLog;
using RalnoNex.Clases.Servidor;
using RalnoNex.Enums;
using RalnoNex.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Transactions;

namespace RalnoNex.Clases.Sistema
{
    /// <summary>
    /// Contiene informacion acerca de la sesion, algunos datos se llenan en automatico y otros se pueden llenar de forma manual
    /// </summary>
    public static class SesionManager
    {
        #region "Atributos Que Guarda Sesion"

        /// <summary>
        /// Used by the static constructor's connection handler, which logs failures here instead of
        /// letting them escape the network event.
        /// </summary>
        private static readonly Logger log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Set by EstablecerConfiguracion or the ObjConfiguracion setter. Every Establecer method
        /// that persists a value calls into it, so it must be assigned before any of them runs,
        /// otherwise a NullReferenceException is thrown after the in-memory field has already
        /// changed.
        /// </summary>
        private static IConfiguracion objConfiguracion;

        /// <summary>
        /// Email delivery settings, filled by LlenarPropiedades, LlenarPropiedadesWEB or
        /// EstablecerDatosCorreo and read only through the guarded Email properties below.
        /// </summary>
        private static string emailContrasenia;
        private static string emailCorreo;
        private static byte emailIdModoAtachImagenes;
        private static int emailPuerto;
        private static string emailServidorSMTP;
        private static bool emailSSL;
        private static string emailUsuario;

        /// <summary>
        /// Stamp thresholds are stored and handed out exactly as given; no ordering between
        /// maximum, optimum and minimum is enforced in this class.
        /// </summary>
        private static double timbresMaximo;
        private static double timbresOptimo;
        private static double timbresMinimo;
        /// <summary>
        /// Cached remaining-stamp counts. Null means not queried yet or discarded, which happens on
        /// connection loss and in EstablecerConfigTimbres; ActualizarTimbresActual is the only
        /// place that fills them.
        /// </summary>
        private static double? timbresActual = null;
        private static double? timbresActualPACSeleccionado = null;
        /// <summary>
        /// Read back through TimbresCorreoNotiMinimo and TimbresNotificarMinimo; this class stores
        /// them without acting on them.
        /// </summary>
        private static string timbresCorreoNotiMinimo;
        private static bool timbresNotificarMinimo;


        /// <summary>
        /// Report settings come in pairs, each bool followed by its Archivo string; the strings may
        /// hold a joined "file||name" value built by EstablecerConfigRDLC or LlenarPropiedadesWEB.
        /// </summary>
        private static bool rDLCRepComprobantePredeterminado;
        private static string archivoRepComprobanteRDLC;
        private static bool rDLCRepPedidoPredeterminado;
        private static string archivoRepPedidoRDLC;
        private static bool rDLCRepCotizacionPredeterminado;
        private static string archivoRepCotizacionRDLC;

        /// <summary>
        /// Plain strings passed to and from the configuration object; nothing in this class parses
        /// them.
        /// </summary>
        private static string consumoTimbrePendiente;
        private static string configWSFEM;
        private static string correoSoporte;

        #endregion
        /// <summary>
        /// Configuracion de SEFEL Web
        /// </summary>
        public static IConfiguracion ObjConfiguracion
        {
            get
            {
                return SesionManager.objConfiguracion;
            }
            // Assigning here does not by itself raise Instanciado or load any field, unlike
            // EstablecerConfiguracion, so the guarded getters keep throwing unless Instanciado is
            // set some other way.
            set
            {
                SesionManager.objConfiguracion = value;
            }
        }

        /// <summary>
        /// TRUE si la aplicación está corriendo en Internet Information Server, es decir es una aplicación Web (DEPRECATED)
        /// </summary>
        public static bool EsWeb
        {
            get
            {
                // The value is kept in SesionManagerBase, so these pass-through properties and any
                // direct use of SesionManagerBase see the same state.
                return SesionManagerBase.EsWeb;
            }
            set
            {
                SesionManagerBase.EsWeb = value;
            }
        }

        /// <summary>
        /// TRUE si se ha llamado a EstablecerConfiguracion
        /// </summary>
        public static bool Instanciado
        {
            get
            {
                // Read by every guarded getter below. EstablecerConfiguracion sets it to true;
                // setting it directly instead unlocks the getters without loading anything, and
                // they then return field defaults such as null, 0 or false.
                return SesionManagerBase.Instanciado;
            }
            set
            {
                SesionManagerBase.Instanciado = value;
            }
        }



        /// <summary>
        /// TRUE si la aplicación se está usando en modo de debug, es decir, en el IDE del programador
        /// </summary>
        public static bool ModoDebug
        {
            get
            {
                // Written by LlenarPropiedades from the configuration object; LlenarPropiedadesWEB
                // leaves it alone.
                return SesionManagerBase.ModoDebug;
            }
            set
            {
                SesionManagerBase.ModoDebug = value;
            }
        }

        /// <summary>
        /// El entorno en el que se está ejecutando la aplicación
        /// </summary>
        public static RalnoNex.Enums.Entorno Entorno
        {
            get
            {
                // Written by LlenarPropiedades; the EstablecerConfiguracionBasica and
                // EstablecerConfiguracionEntornoModoDebug methods pass their entorno to
                // SesionManagerBase instead of using this setter.
                return SesionManagerBase.Entorno;
            }
            set
            {
                SesionManagerBase.Entorno = value;
            }
        }

        /// <summary>
        /// El PAC que se haya seleccionado
        /// </summary>
        public static PAC PACSeleccionado
        {
            get
            {
                // Read-only here; the selection changes only through EstablecerPAC,
                // EstablecerConfigUsuarioServidor, LlenarPropiedades or LlenarPropiedadesWEB, each
                // of which calls SesionManagerBase.EstablecerPACSeleccionado.
                return SesionManagerBase.PACSeleccionado;
            }
        }

        public static bool EsConexionLocal
        {
            get
            {
                // Written by EstablecerConexiones and LlenarPropiedades.
                return SesionManagerBase.EsConexionLocal;
            }
            set
            {
                SesionManagerBase.EsConexionLocal = value;
            }
        }

        /// <summary>
        /// Este valor es para notificar en el login que se escogio espeficar la cadena de conexion especial, para poderla seleccionar en la siguiente pantalla, cuando no se tiene permisos de administrador
        /// </summary>
        public static bool EsConexionEspecial
        {
            get
            {
                // No method in this class writes it apart from this setter.
                return SesionManagerBase.EsConexionEspecial;
            }
            set
            {
                SesionManagerBase.EsConexionEspecial = value;
            }
        }


        /// <summary>
        /// Cadena de conexión a la BD de SEFEL, seleccionada por el usuario
        /// </summary>
        public static string SEFELConnectionString
		{
			get
			{
				// The SEFEL properties map onto the RENDALOR members of SesionManagerBase. This
				// pair holds the selected connection strings, while the Usuario pair below holds
				// the strings the user typed, and EstablecerConexiones writes only the Usuario
				// pair.
				return SesionManagerBase.RENDALORConnectionString;
			}
            set
            {
                SesionManagerBase.RENDALORConnectionString = value;
            }
		}

		/// <summary>
		/// Cadena de conexión a la BD de SEFEL Servidor, seleccionada por el usuario
		/// </summary>
		public static string SEFELServidorConnectionString
		{
			get
			{
				return SesionManagerBase.RENDALORServidorConnectionString;
			}
            set
            {
                SesionManagerBase.RENDALORServidorConnectionString = value;
            }
		}

        /// <summary>
        /// Esta es la cadena de conexion que escribe el usuario
        /// </summary>
        public static string SEFELConnectionStringUsuario
        {
            get
            {
                // Filled by EstablecerConexiones, LlenarPropiedades and LlenarPropiedadesWEB; only
                // EstablecerConexiones can persist it.
                return SesionManagerBase.RENDALORConnectionStringUsuario;
            }
            set
            {
                SesionManagerBase.RENDALORConnectionStringUsuario = value;
            }
        }

        /// <summary>
        /// Esta es la cadena de conexion que escribe el usuario
        /// </summary>
        public static string SEFELServidorConnectionStringUsuario
        {
            get
            {
                return SesionManagerBase.RENDALORServidorConnectionStringUsuario;
            }
            set
            {
                SesionManagerBase.RENDALORServidorConnectionStringUsuario = value;
            }
        }

        /// <summary>
        /// TRUE si ya se revisó si MSDTC está configurado en el servidor. No indica si ya se configuró o no.
        /// </summary>
        public static bool MSDTCConfigurado
        {
            get
            {
                // Use EstablecerMSDTCConfigurado when the value must also be saved through the
                // configuration object; this setter changes memory only.
                return SesionManagerBase.MSDTCConfigurado;
            }
            set
            {
                SesionManagerBase.MSDTCConfigurado = value;
            }
        }

        /// <summary>
        /// El usuario de SEFEL que está usando ahora el programa
        /// </summary>
        public static Usuario Usuario
        {
            get
            {
                // The stored user is cast back to Usuario; null passes through as null, while an
                // object of another type raises InvalidCastException.
                return (Usuario)SesionManagerBase.Usuario;
            }
            set
            {
                // LlenarPropiedadesWEB assigns it from the configuration object's Usuario.
                SesionManagerBase.Usuario = value;
            }
        }

        /// <summary>
        /// Establecer la configuracion de la aplicacion (siderar escribir la cadena de conexion con SSPI cuando es conexion confiable para que en reconexiones del usuario ya no se vuelva a pedir)
        /// </summary>
        public static void EstablecerConfiguracion(IConfiguracion objConfiguracionP)
        {
            // The object is stored and Instanciado raised before LlenarSesionManager, so the
            // guarded getters and the persisting Establecer methods already work during that call;
            // if LlenarSesionManager throws, Instanciado stays true with whatever fields were set
            // so far.
            objConfiguracion = objConfiguracionP;

            Instanciado = true;

            objConfiguracionP.LlenarSesionManager();
        }

        /// <summary>
        /// Establecer la configuracion de la aplicacion (siderar escribir la cadena de conexion con SSPI cuando es conexion confiable para que en reconexiones del usuario ya no se vuelva a pedir)
        /// </summary>
        public static void EstablecerConfiguracion(IConfiguracion objConfiguracionP, object contexto)
        {
            // Same steps as the one-argument overload; contexto is only handed on to
            // LlenarSesionManager and is not kept in this class.
            objConfiguracion = objConfiguracionP;

            Instanciado = true;

            objConfiguracionP.LlenarSesionManager(contexto);
        }

        /// <summary>
        /// EmailEmisor        _ si no esta escribir un parámetro nulo
        /// EmailUsuario       _ si no esta escribir un parámetro nulo 
        /// EmailContrasenia   _ si no esta escribir un parámetro nulo 
        /// EmailServidorSMTP  _ si no esta escribir un parámetro nulo 
        /// EmailSSL            _ TRUE si requiere que la comunicación con el servidor SMTP se realice a través de SSL
        /// EmailPuerto        _ Puerto en que se ofrece el servicio SMTP, ponerle 0 si no está configurado
        /// </summary>
        public static void EstablecerDatosCorreo(string correo, string usuario, string contrasenia, string servidorSMTP, bool sSL, int puerto, byte modoAtachImagenes)
        {
            // Memory is updated before persisting, so if GuardarDatosCorreo throws the session
            // already holds the new values. A port of 0 is stored as given.
            emailCorreo = correo;
            emailUsuario = usuario;
            emailContrasenia = contrasenia;
            emailServidorSMTP = servidorSMTP;
            emailSSL = sSL;
            emailPuerto = puerto;
            emailIdModoAtachImagenes = modoAtachImagenes;

            objConfiguracion.GuardarDatosCorreo(correo, usuario, contrasenia, servidorSMTP, sSL, puerto, modoAtachImagenes);
        }

        public static double TimbresMaximo
        {
            get
            {
                // Guard shared by the private-field getters: until Instanciado is true they throw
                // instead of returning unset defaults.
                if (!Instanciado)
                {
                    throw new InvalidOperationException("No se ha instanciado el objeto Sesion Manager");
                }
                return SesionManager.timbresMaximo;
            }
        }

        public static double TimbresOptimo
        {
            get
            {
                if (!Instanciado)
                {
                    throw new InvalidOperationException("No se ha instanciado el objeto Sesion Manager");
                }
                return SesionManager.timbresOptimo;
            }
        }

        public static double TimbresMinimo
        {
            get
            {
                if (!Instanciado)
                {
                    throw new InvalidOperationException("No se ha instanciado el objeto Sesion Manager");
                }
                return SesionManager.timbresMinimo;
            }
        }

        public static double? TimbresActual
        {
            get
            {
                if (!Instanciado)
                {
                    throw new InvalidOperationException("No se ha instanciado el objeto Sesion Manager");
                }
                // Can be null even after initialization, until ActualizarTimbresActual has run.
                return SesionManager.timbresActual;
            }
        }

        public static double? TimbresActualPACSeleccionado
        {
            get
            {
                if (!Instanciado)
                {
                    throw new InvalidOperationException("No se ha instanciado el objeto Sesion Manager");
                }
                // Counts only the stamps for the PAC that was selected when
                // ActualizarTimbresActual last ran.
                return SesionManager.timbresActualPACSeleccionado;
            }
        }

        public static string TimbresCorreoNotiMinimo
        {
            get
            {
                if (!Instanciado)
                {
                    throw new InvalidOperationException("No se ha instanciado el objeto Sesion Manager");
                }
                return SesionManager.timbresCorreoNotiMinimo;
            }
        }

        public static bool TimbresNotificarMinimo
        {
            get
            {
                if (!Instanciado)
                {
                    throw new InvalidOperationException("No se ha instanciado el objeto Sesion Manager");
                }
                return SesionManager.timbresNotificarMinimo;
            }
        }

        public static string EmailContrasenia
        {
            get
            {
                if (!Instanciado)
                {
                    throw new InvalidOperationException("No se ha instanciado el objeto Sesion Manager");
                }
                return SesionManager.emailContrasenia;
            }
        }

        public static string EmailCorreo
        {
            get
            {
                if (!Instanciado)
                {
                    throw new InvalidOperationException("No se ha instanciado el objeto Sesion Manager");
                }
                return SesionManager.emailCorreo;
            }
        }

        public static byte EmailIdModoAtachImagenes
        {
            get
            {
                if (!Instanciado)
                {
                    throw new InvalidOperationException("No se ha instanciado el objeto Sesion Manager");
                }
                // Comes in as a byte from EstablecerDatosCorreo or LlenarPropiedadesWEB, where the
                // text row is converted with Convert.ToByte.
                return SesionManager.emailIdModoAtachImagenes;
            }
        }

        public static int EmailPuerto
        {
            get
            {
                if (!Instanciado)
                {
                    throw new InvalidOperationException("No se ha instanciado el objeto Sesion Manager");
                }
                // ObtenerValorDefaultParam supplies "0" for this setting when no value has been
                // configured.
                return SesionManager.emailPuerto;
            }
        }

        public static string EmailServidorSMTP
        {
            get
            {
                if (!Instanciado)
                {
                    throw new InvalidOperationException("No se ha instanciado el objeto Sesion Manager");
                }
                return SesionManager.emailServidorSMTP;
            }
        }

        public static bool EmailSSL
        {
            get
            {
                if (!Instanciado)
                {
                    throw new InvalidOperationException("No se ha instanciado el objeto Sesion Manager");
                }
                return SesionManager.emailSSL;
            }
        }

        public static string EmailUsuario
        {
            get
            {
                if (!Instanciado)
                {
                    throw new InvalidOperationException("No se ha instanciado el objeto Sesion Manager");
                }
                return SesionManager.emailUsuario;
            }
        }


        /// <summary>
        /// Not guarded by Instanciado; the value comes from SesionManagerBase and is set by
        /// EstablecerConfigUsuarioServidor, LlenarPropiedades or LlenarPropiedadesWEB.
        /// </summary>
        public static string GuidUsuarioServidor
        {
            get
            {
                return SesionManagerBase.GuidUsuarioServidor;
            }
        }

        /// <summary>
        /// Se actualiza el timbre usado
        /// </summary>
        public static void ActualizarTimbresActual()
        {
            // Both queries use the current GuidUsuarioServidor and the second narrows to
            // PACSeleccionado, so after EstablecerPAC the second count still describes the
            // previous PAC until this runs again. No Instanciado check is made here.
            timbresActual = UsuarioServidor.ObtenerTimbresRestantesPorGuidUsuarioServidor(GuidUsuarioServidor);
            timbresActualPACSeleccionado = UsuarioServidor.ObtenerTimbresRestantesPorGuidUsuarioServidorIdPAC(GuidUsuarioServidor, PACSeleccionado);
        }

        public static bool RDLCRepComprobantePredeterminado
        {
            get
            {
                if (!Instanciado)
                {
                    throw new InvalidOperationException("No se ha instanciado el objeto Sesion Manager");
                }
                return SesionManager.rDLCRepComprobantePredeterminado;
            }
        }

        public static string ArchivoRepComprobanteRDLC
        {
            get
            {
                if (!Instanciado)
                {
                    throw new InvalidOperationException("No se ha instanciado el objeto Sesion Manager");
                }
                // May carry a "||" and a name after the file, depending on which method filled it.
                return SesionManager.archivoRepComprobanteRDLC;
            }
        }

        public static bool RDLCRepPedidoPredeterminado
        {
            get
            {
                if (!Instanciado)
                {
                    throw new InvalidOperationException("No se ha instanciado el objeto Sesion Manager");
                }
                return SesionManager.rDLCRepPedidoPredeterminado;
            }
        }

        public static string ArchivoRepPedidoRDLC
        {
            get
            {
                if (!Instanciado)
                {
                    throw new InvalidOperationException("No se ha instanciado el objeto Sesion Manager");
                }
                return SesionManager.archivoRepPedidoRDLC;
            }
        }

        public static bool RDLCRepCotizacionPredeterminado
        {
            get
            {
                if (!Instanciado)
                {
                    throw new InvalidOperationException("No se ha instanciado el objeto Sesion Manager");
                }
                return SesionManager.rDLCRepCotizacionPredeterminado;
            }
        }

        public static string ArchivoRepCotizacionRDLC
        {
            get
            {
                if (!Instanciado)
                {
                    throw new InvalidOperationException("No se ha instanciado el objeto Sesion Manager");
                }
                return SesionManager.archivoRepCotizacionRDLC;
            }
        }

        public static string ConsumoTimbrePendiente
        {
            get
            {
                if (!Instanciado)
                {
                    throw new InvalidOperationException("No se ha instanciado el objeto Sesion Manager");
                }
                // Set by EstablecerConsumoTimbrePendiente or loaded by LlenarPropiedades and
                // LlenarPropiedadesWEB.
                return SesionManager.consumoTimbrePendiente;
            }
        }

        public static string ConfigWSFEM
        {
            get
            {
                if (!Instanciado)
                {
                    throw new InvalidOperationException("No se ha instanciado el objeto Sesion Manager");
                }
                return SesionManager.configWSFEM;
            }
        }

        /// <summary>
        /// Not guarded; LlenarPropiedades and LlenarPropiedadesWEB each overwrite it with a fixed
        /// file under the current application path.
        /// </summary>
        public static string RutaArchivoLogo { get; set; }

        public static string CorreoSoporte
        {
            get
            {
                if (!Instanciado)
                {
                    throw new InvalidOperationException("No se ha instanciado el objeto Sesion Manager");
                }
                // Filled only by LlenarPropiedades; no Establecer method writes it and
                // LlenarPropiedadesWEB leaves it unchanged.
                return SesionManager.correoSoporte;
            }
        }

        public static bool XSLTLocal { get; set; }

        /// <summary>
        /// Runs once, before the first use of any static member of SesionManager, so both network
        /// handlers are attached as soon as the session is touched; using only the nested Cache
        /// class does not trigger it.
        /// </summary>
        static SesionManager()
        {
            // When a connection is found, every stored pending stamp consumption is attempted
            // again.
            UtileriasCore.Red.OnConexionEncontrado += delegate()
            {
                try
                {
                    List<PendienteConsumoTimbre> pendienteConsumoTimbreList = ComprobanteManager.ObtenerPendientesConsumoTimbre();
                    // With nothing pending, no transaction is opened and nothing is saved.
                    if (pendienteConsumoTimbreList.Count > 0)
                    {
                        // RequiresNew keeps this work out of any ambient transaction of the code
                        // that raised the event; the scope reads uncommitted data and times out
                        // after one minute.
                        using (TransactionScope transactionScope = new TransactionScope(TransactionScopeOption.RequiresNew, new TransactionOptions() { IsolationLevel = IsolationLevel.ReadUncommitted, Timeout = TimeSpan.FromMinutes(1) }))
                        {
                            // Gathers only the entries whose ConsumirTimbre call returned false;
                            // for example, three pending with the second failing leaves one entry,
                            // and that single entry is what gets saved back.
                            List<PendienteConsumoTimbre> noConsumidosList = new List<PendienteConsumoTimbre>();
                            foreach (RalnoNex.Clases.Sistema.PendienteConsumoTimbre pendienteConsumoTimbre in pendienteConsumoTimbreList)
                            {
                                if (!Servidor.UsuarioServidor.ConsumirTimbre(pendienteConsumoTimbre.GuidUsuarioServidor, pendienteConsumoTimbre.PAC, pendienteConsumoTimbre.GuidComprobante, pendienteConsumoTimbre.FolioFiscal, pendienteConsumoTimbre.GuidUsuarioActual, pendienteConsumoTimbre.NombreUsuarioActual, pendienteConsumoTimbre.TipoConsumo))
                                {
                                    noConsumidosList.Add(pendienteConsumoTimbre);
                                }
                            }
                            // Saving happens inside the scope and Complete follows it; an
                            // exception before Complete leaves the scope uncompleted, so its
                            // enlisted work is rolled back when it is disposed.
                            ComprobanteManager.GuardarPendientesConsumoTimbre(noConsumidosList);
                            transactionScope.Complete();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, including a scope timeout raised on dispose, is logged and
                    // swallowed, so nothing propagates to the code that raised the network event.
                    log.Error("Ocurrió un error al trata de consumir timbres pendientes", ex);
                }
            };

            UtileriasCore.Red.OnConexionPerdido += delegate()
            {
                // Dropping the cached counts makes TimbresActual and TimbresActualPACSeleccionado
                // read null until ActualizarTimbresActual fetches them again.
                timbresActual = null;
                timbresActualPACSeleccionado = null;
            };
        }

        /// <summary>
        /// maximo - Tamaño max que puede usar el timbre
        /// minimo - Se considera al timbre poco usado
        /// optimo - Tamaño que se considera Optimo
        /// </summary>
        public static void EstablecerConfigTimbres(double timbresMaximoP, double timbresMinimoP, double timbresOptimoP, bool notificarTimbresMinimoP, string correoNotiTimbresMinimoP)
        {
            // Parameters come as maximum, minimum, optimum, an order that differs from the field
            // declarations; the same order is passed on to GuardarConfigTimbres.
            timbresMaximo = timbresMaximoP;
            timbresMinimo = timbresMinimoP;
            timbresOptimo = timbresOptimoP;
            timbresNotificarMinimo = notificarTimbresMinimoP;
            timbresCorreoNotiMinimo = correoNotiTimbresMinimoP;
            // Clearing the cached counts after a threshold change means they must be fetched again
            // through ActualizarTimbresActual.
            timbresActual = null;
            timbresActualPACSeleccionado = null;

            objConfiguracion.GuardarConfigTimbres(timbresMaximoP, timbresMinimoP, timbresOptimoP, notificarTimbresMinimoP, correoNotiTimbresMinimoP);
        }

        public static void EstablecerConsumoTimbrePendiente(string consumoTimbrePendienteP)
        {
            // Stored in memory first, then persisted.
            consumoTimbrePendiente = consumoTimbrePendienteP;

            objConfiguracion.GuardarConsumoTimbrePendiente(consumoTimbrePendienteP);
        }

        /// <summary>
        /// Configuración del Host de configuración
        /// </summary>
        public static void EstablecerConfigWSFEM(string configWSFEMP)
        {
            configWSFEM = configWSFEMP;

            objConfiguracion.GuardarConfigWSFEM(configWSFEM);
        }

        /// <summary>
        /// TRUE si ya se revisó si MSDTC está configurado en el servidor. No indica si ya se configuró o no.
        /// </summary>
        public static void EstablecerMSDTCConfigurado(bool mSDTCConfiguradoP)
        {
            // Goes through the property so the value reaches SesionManagerBase before it is
            // persisted.
            MSDTCConfigurado = mSDTCConfiguradoP;

            objConfiguracion.GuardarMSDTCConfigurado(mSDTCConfiguradoP);
        }

        /// <summary>
        /// Cadena de conexión a la BD de SEFEL, seleccionada por el usuario
        /// </summary>
        public static void EstablecerSEFELConnectionString(string cadenaConexionP)
        {
            // Changes the selected connection string, unlike EstablecerConexiones, which only
            // touches the user-typed pair.
            SEFELConnectionString = cadenaConexionP;

            objConfiguracion.GuardarSEFELConnectionString(cadenaConexionP);
        }

        /// <summary>
        /// Establece las variables de manejo de la base de datos y las guarda en la base de datos (para que a la siguiente entren sin necesidad de que el usuario las reescriba)
        /// </summary>
        public static void EstablecerConexiones(bool esConexionLocalP, string cadenaConexionP, string cadenaConexionServidorP, bool guardarConexiones = true)
        {
            EsConexionLocal = esConexionLocalP;
            SEFELConnectionStringUsuario = cadenaConexionP;
            SEFELServidorConnectionStringUsuario = cadenaConexionServidorP;

            // With guardarConexiones set to false, the values last only in memory for this
            // process.
            if (guardarConexiones)
            {
               objConfiguracion.GuardarConexiones(esConexionLocalP, cadenaConexionP, cadenaConexionServidorP);
            }
        }

        public static void EstablecerConfigUsuarioServidor(string guidUsuarioServidorP, KeyValuePair<PAC,string> pACSeleccionadoP)
        {
            SesionManagerBase.EstablecerPACSeleccionado(pACSeleccionadoP.Key);//En el caso especial de pac seleccionado, si se validó alguna conexion (basê o servidor) y el pac no cuadra con la empresa entonces se resetea. Esto es para que el usuario se de cuenta cuando se logue
            SesionManagerBase.EstablecerGuidUsuarioServidor(guidUsuarioServidorP);

            // The PAC and guid are already set in SesionManagerBase before this call, so the
            // session reflects them even if GuardarConfigUsuarioServidor throws.
            objConfiguracion.GuardarConfigUsuarioServidor(guidUsuarioServidorP, pACSeleccionadoP.Key);
        }

        public static void EstablecerConfigRDLC(bool rDLCRepComprobantePredeterminadoP, string archivoRepComprobanteRDLCP, bool rDLCRepPedidoPredeterminadoP, string archivoRepPedidoRDLCP, bool rDLCRepCotizacionPredeterminadoP, string archivoRepCotizacionRDLCP, string nombreArchivoComp = null, string nombreArchivoPed = null, string nombreArchivoCot = null)
        {
            rDLCRepComprobantePredeterminado = rDLCRepComprobantePredeterminadoP;
            // The in-memory value joins file and name with "||" only when a name is given:
            // ("a.rdlc", "Factura") gives "a.rdlc||Factura", while ("a.rdlc", null) gives
            // "a.rdlc".
            archivoRepComprobanteRDLC = $"{archivoRepComprobanteRDLCP}{(!string.IsNullOrEmpty(nombreArchivoComp) ? "||" : "")}{nombreArchivoComp}";
            rDLCRepPedidoPredeterminado = rDLCRepPedidoPredeterminadoP;
            archivoRepPedidoRDLC = $"{archivoRepPedidoRDLCP}{(!string.IsNullOrEmpty(nombreArchivoPed) ? "||" : "")}{nombreArchivoPed}";
            rDLCRepCotizacionPredeterminado = rDLCRepCotizacionPredeterminadoP;
            archivoRepCotizacionRDLC = $"{archivoRepCotizacionRDLCP}{(!string.IsNullOrEmpty(nombreArchivoCot) ? "||" : "")}{nombreArchivoCot}";

            // Persistence receives each file and name separately, not the joined strings held in
            // memory.
            objConfiguracion.GuardarConfigRDLC(rDLCRepComprobantePredeterminadoP, archivoRepComprobanteRDLCP, rDLCRepPedidoPredeterminadoP, archivoRepPedidoRDLCP, rDLCRepCotizacionPredeterminadoP, archivoRepCotizacionRDLCP, nombreArchivoComp, nombreArchivoPed, nombreArchivoCot);
        }

        public static void LlenarPropiedades(IConfiguracion config)
        {
            // Copies every setting from config, sending base-held values through SesionManagerBase
            // and the rest into private fields. Instanciado and the cached stamp counts are left
            // as they are.
            ModoDebug = config.ModoDebug;
            Entorno = config.Entorno;
            SesionManagerBase.EstablecerPACSeleccionado(config.PACSeleccionado);
            EsConexionLocal = config.EsConexionLocal;
            SEFELConnectionString = config.SEFELConnectionString;
            SEFELConnectionStringUsuario = config.SEFELConnectionStringUsuario;
            SEFELServidorConnectionString = config.SEFELServidorConnectionString;
            SEFELServidorConnectionStringUsuario = config.SEFELServidorConnectionStringUsuario;
            MSDTCConfigurado = config.MSDTCConfigurado;
            emailContrasenia = config.EmailContrasenia;
            emailCorreo = config.EmailCorreo;
            emailIdModoAtachImagenes = config.EmailIdModoAtachImagenes;
            emailPuerto = config.EmailPuerto;
            emailServidorSMTP = config.EmailServidorSMTP;
            emailSSL = config.EmailSSL;
            emailUsuario = config.EmailUsuario;
            timbresMaximo = config.TimbresMaximo;
            timbresOptimo = config.TimbresOptimo;
            timbresMinimo = config.TimbresMinimo;
            timbresCorreoNotiMinimo = config.TimbresCorreoNotiMinimo;
            timbresNotificarMinimo = config.TimbresNotificarMinimo;
            SesionManagerBase.EstablecerGuidUsuarioServidor(config.GuidUsuarioServidor);
            rDLCRepComprobantePredeterminado = config.RDLCRepComprobantePredeterminado;
            // Taken as is, with no "||" joining, so any split between file and name must already
            // be in the configuration value.
            archivoRepComprobanteRDLC = config.ArchivoRepComprobanteRDLC;
            rDLCRepPedidoPredeterminado = config.RDLCRepPedidoPredeterminado;
            archivoRepPedidoRDLC = config.ArchivoRepPedidoRDLC;
            rDLCRepCotizacionPredeterminado = config.RDLCRepCotizacionPredeterminado;
            archivoRepCotizacionRDLC = config.ArchivoRepCotizacionRDLC;
            consumoTimbrePendiente = config.ConsumoTimbrePendiente;
            configWSFEM = config.ConfigWSFEM;
            correoSoporte = config.CorreoSoporte;
            // The logo path is fixed rather than read from config: the current application path
            // plus the Resources subfolder.
            RutaArchivoLogo = Utilerias.ObtenerRutaActual() + @"\Resources\logoDefault.png";
        }

        /// <summary>
        /// Usuario is the only value read from configuracion; ModoDebug, Entorno, EsConexionLocal,
        /// MSDTCConfigurado and CorreoSoporte are not assigned in this method.
        /// </summary>
        public static void LlenarPropiedadesWEB(IConfiguracion configuracion, int idUsuarioServidor)
        {
            // A single query returns the rows for this server user; each parameter below is then
            // found by its own Where and First scan over that list.
            List<Configuracion> configuracionUsuarioServidoresList = Configuracion.ObtenerLista(idUsuarioServidor, true, true);
            // With no rows, every field keeps its previous value, but Usuario and the logo path
            // below are still set.
            if (configuracionUsuarioServidoresList.Count > 0)
            {
                // IdPAC is stored as text, so a Valor of "2" becomes (PAC)2, matching the integer
                // text written by ObtenerValorDefaultParam. First throws InvalidOperationException
                // when a parameter row is missing, leaving the assignments made before it in
                // place.
                SesionManagerBase.EstablecerPACSeleccionado((PAC)Convert.ToUInt32(configuracionUsuarioServidoresList.Where(item => item.ParamConfiguracion == ParamConfiguracion.IdPAC).First().Valor));
                SEFELConnectionStringUsuario = configuracionUsuarioServidoresList.Where(item => item.ParamConfiguracion == ParamConfiguracion.RENDALORConnectionStringUsuario).First().Valor;
                SEFELServidorConnectionStringUsuario = configuracionUsuarioServidoresList.Where(item => item.ParamConfiguracion == ParamConfiguracion.RENDALORServidorConnectionStringUsuario).First().Valor;
                emailContrasenia = configuracionUsuarioServidoresList.Where(item => item.ParamConfiguracion == ParamConfiguracion.EmailContrasenia).First().Valor;
                emailCorreo = configuracionUsuarioServidoresList.Where(item => item.ParamConfiguracion == ParamConfiguracion.EmailCorreo).First().Valor;
                // Numeric and boolean rows go through Convert; text that does not parse, such as
                // "si" for a boolean, throws FormatException partway through the load.
                emailIdModoAtachImagenes = Convert.ToByte(configuracionUsuarioServidoresList.Where(item => item.ParamConfiguracion == ParamConfiguracion.EmailIdModoAtachImagenes).First().Valor);
                emailPuerto = Convert.ToInt32(configuracionUsuarioServidoresList.Where(item => item.ParamConfiguracion == ParamConfiguracion.EmailPuerto).First().Valor);
                emailServidorSMTP = configuracionUsuarioServidoresList.Where(item => item.ParamConfiguracion == ParamConfiguracion.EmailServidorSMTP).First().Valor;
                emailSSL = Convert.ToBoolean(configuracionUsuarioServidoresList.Where(item => item.ParamConfiguracion == ParamConfiguracion.EmailSSL).First().Valor);
                emailUsuario = configuracionUsuarioServidoresList.Where(item => item.ParamConfiguracion == ParamConfiguracion.EmailUsuario).First().Valor;
                timbresMaximo = Convert.ToDouble(configuracionUsuarioServidoresList.Where(item => item.ParamConfiguracion == ParamConfiguracion.TimbresMaximo).First().Valor);
                timbresOptimo = Convert.ToDouble(configuracionUsuarioServidoresList.Where(item => item.ParamConfiguracion == ParamConfiguracion.TimbresOptimo).First().Valor);
                timbresMinimo = Convert.ToDouble(configuracionUsuarioServidoresList.Where(item => item.ParamConfiguracion == ParamConfiguracion.TimbresMinimo).First().Valor);
                timbresCorreoNotiMinimo = configuracionUsuarioServidoresList.Where(item => item.ParamConfiguracion == ParamConfiguracion.TimbresCorreoNotiMinimo).First().Valor;
                timbresNotificarMinimo = Convert.ToBoolean(configuracionUsuarioServidoresList.Where(item => item.ParamConfiguracion == ParamConfiguracion.TimbresNotificarMinimo).First().Valor);
                SesionManagerBase.EstablecerGuidUsuarioServidor(configuracionUsuarioServidoresList.Where(item => item.ParamConfiguracion == ParamConfiguracion.GuidUsuarioServidor).First().Valor);
                rDLCRepComprobantePredeterminado = Convert.ToBoolean(configuracionUsuarioServidoresList.Where(item => item.ParamConfiguracion == ParamConfiguracion.RDLCRepComprobantePredeterminado).First().Valor);
                // Here the "||" separator is always added: Valor "a.rdlc" with a null Valor2 gives
                // "a.rdlc||", whereas EstablecerConfigRDLC drops the separator when no name is
                // given.
                archivoRepComprobanteRDLC = $"{configuracionUsuarioServidoresList.Where(item => item.ParamConfiguracion == ParamConfiguracion.ArchivoRepComprobanteRDLC).First().Valor}||{configuracionUsuarioServidoresList.Where(item => item.ParamConfiguracion == ParamConfiguracion.ArchivoRepComprobanteRDLC).First().Valor2 ?? ""}";
                rDLCRepPedidoPredeterminado = Convert.ToBoolean(configuracionUsuarioServidoresList.Where(item => item.ParamConfiguracion == ParamConfiguracion.RDLCRepPedidoPredeterminado).First().Valor);
                archivoRepPedidoRDLC = $"{configuracionUsuarioServidoresList.Where(item => item.ParamConfiguracion == ParamConfiguracion.ArchivoRepPedidoRDLC).First().Valor}||{configuracionUsuarioServidoresList.Where(item => item.ParamConfiguracion == ParamConfiguracion.ArchivoRepPedidoRDLC).First().Valor2 ?? ""}";
                rDLCRepCotizacionPredeterminado = Convert.ToBoolean(configuracionUsuarioServidoresList.Where(item => item.ParamConfiguracion == ParamConfiguracion.RDLCRepCotizacionPredeterminado).First().Valor);
                archivoRepCotizacionRDLC = $"{configuracionUsuarioServidoresList.Where(item => item.ParamConfiguracion == ParamConfiguracion.ArchivoRepCotizacionRDLC).First().Valor}||{configuracionUsuarioServidoresList.Where(item => item.ParamConfiguracion == ParamConfiguracion.ArchivoRepCotizacionRDLC).First().Valor2 ?? ""}";
                consumoTimbrePendiente = configuracionUsuarioServidoresList.Where(item => item.ParamConfiguracion == ParamConfiguracion.ConsumoTimbrePendiente).First().Valor;
                configWSFEM = configuracionUsuarioServidoresList.Where(item => item.ParamConfiguracion == ParamConfiguracion.ConfigWSFEM).First().Valor;
            }
            Usuario = configuracion.Usuario;

            // The web logo path differs from the one set by LlenarPropiedades.
            RutaArchivoLogo = Utilerias.ObtenerRutaActual() + @"\Imagenes\sefelLogo3.png";
        }

        public static void EstablecerConfiguracionBasicaWeb(bool modoDebugP, Entorno entornoP, string sEFELConnectionStringP, string sEFELServidorConnectionStringP)
        {
            // Pass-through; neither this nor the App variant stores an IConfiguracion or raises
            // Instanciado in this class.
            SesionManagerBase.EstablecerConfiguracionBasicaWeb(modoDebugP, entornoP, sEFELConnectionStringP, sEFELServidorConnectionStringP);
        }

        public static void EstablecerConfiguracionBasicaApp(bool modoDebugP, Entorno entornoP, string sEFELConnectionStringP, string sEFELServidorConnectionStringP)
        {
            SesionManagerBase.EstablecerConfiguracionBasicaApp(modoDebugP, entornoP, sEFELConnectionStringP, sEFELServidorConnectionStringP);
        }

        public static string ObtenerValorDefaultParam(ParamConfiguracion paramConfiguracion, int idUsuarioServidor)
        {
            switch (paramConfiguracion)
            {
                case ParamConfiguracion.ArchivoRepComprobanteRDLC:
                    return $@"";
                case ParamConfiguracion.ArchivoRepPedidoRDLC:
                    return $@"";
                case ParamConfiguracion.ArchivoRepCotizacionRDLC:
                    return $@"";
                case ParamConfiguracion.ConfigWSFEM:
                    return $@"";
                case ParamConfiguracion.ConsumoTimbrePendiente:
                    return $@"";
                case ParamConfiguracion.TimbresCorreoNotiMinimo:
                    return $@"";
                case ParamConfiguracion.EmailContrasenia:
                    return $@"";
                case ParamConfiguracion.EmailCorreo:
                    return $@"";
                case ParamConfiguracion.EmailIdModoAtachImagenes:
                    return $@"0";
                case ParamConfiguracion.EmailPuerto:
                    return $@"0";
                case ParamConfiguracion.EmailServidorSMTP:
                    return $@"";
                case ParamConfiguracion.EmailSSL:
                    return $@"false";
                case ParamConfiguracion.EmailUsuario:
                    return $@"";
                case ParamConfiguracion.GuidUsuarioServidor:
                    // The guid default is looked up by id, so this case needs the server user to
                    // exist; an unknown id throws.
                    UsuarioServidor usuarioServidor = UsuarioServidor.Buscar(idUsuarioServidor);
                    if (usuarioServidor == null)
                    {
                        throw new Exception($"No se encontró el usuario servidor con Id = {idUsuarioServidor} en ObtenerValorDefaultParam");
                    }
                    return usuarioServidor.Guid.ToString();
                case ParamConfiguracion.IdPAC:
                    // Uses the PAC selected at call time as integer text; for example, a PAC whose
                    // underlying value is 3 gives "3".
                    return Convert.ToInt32(PACSeleccionado).ToString();
                case ParamConfiguracion.RDLCRepComprobantePredeterminado:
                    return $@"false";
                case ParamConfiguracion.RDLCRepPedidoPredeterminado:
                    return $@"false";
                case ParamConfiguracion.RDLCRepCotizacionPredeterminado:
                    return $@"false";
                case ParamConfiguracion.RENDALORConnectionStringUsuario:
                    return $@"";
                case ParamConfiguracion.RENDALORServidorConnectionStringUsuario:
                    return $@"";
                case ParamConfiguracion.TimbresMaximo:
                    return $@"0";
                case ParamConfiguracion.TimbresMinimo:
                    return $@"0";
                case ParamConfiguracion.TimbresNotificarMinimo:
                    return $@"false";
                case ParamConfiguracion.TimbresOptimo:
                    return $@"0";
                case ParamConfiguracion.NombreAplicacionMP:
                case ParamConfiguracion.ClientIdMP:
                case ParamConfiguracion.ClientSecretMP:
                case ParamConfiguracion.PublicKeyDebug:
                case ParamConfiguracion.AccessTokenDebug:
                case ParamConfiguracion.PublicKeyProd:
                case ParamConfiguracion.AccessTokenProd:
                    // Las credenciales de Mercado Pago las pone GuardarConfigMercadoLibre; hasta entonces van vacías.
                    return $@"";
                // Any ParamConfiguracion member without a case ends up here, so a new parameter
                // needs its own case before a default is requested for it.
                default:
                    throw new InvalidOperationException(string.Format("Parámetro '{0}' no registrado para obtener el valor default", paramConfiguracion.ToString()));
            }
        }

        /// <summary>
        /// Establecer el contexto de la aplicacion para que solo se registre para los elementos del contexto
        /// </summary>
        public static void EstablecerContexto(object contexto)
        {
            // Forwarded to the stored configuration object; calling before EstablecerConfiguracion
            // throws NullReferenceException.
            objConfiguracion.EstablecerContexto(contexto);
        }

        /// <summary>
        /// Obtiene la fecha actual del servidor
        /// </summary>
        public static DateTime FechaActual
        {
            get
            {
                return SesionManagerBase.FechaActual;
            }
        }

        /// <summary>
        /// Establece el modo debug, entorno y ambiente de ejecucion
        /// </summary>
        public static void EstablecerConfiguracionEntornoModoDebug(bool modoDebugP, Entorno entornoP)
        {
            // Pass-through to SesionManagerBase; nothing is persisted.
            SesionManagerBase.EstablecerConfiguracionEntornoModoDebug(modoDebugP, entornoP);
        }

        public static void EstablecerPAC(PAC pac)
        {
            // Changes only the in-memory selection. Nothing is persisted, and the cached per-PAC
            // stamp count is not refreshed.
            SesionManagerBase.EstablecerPACSeleccionado(pac);
        }

        #region "Cache"

        /// <summary>
        /// Static holder for receptor and item lists, kept apart from the settings above; no method
        /// of SesionManager reads or writes it.
        /// </summary>
        public static class Cache
        {
            private static bool cargado = false;
            private static List<Receptor> receptores;
            private static List<Item> items;

            public static bool Cargado
            {
                get
                {
                    return cargado;
                }

                set
                {
                    cargado = value;
                }
            }

            public static List<Receptor> Receptores
            {
                get
                {
                    return receptores;
                }

                set
                {
                    receptores = value;
                }
            }

            public static List<Item> Items
            {
                get
                {
                    return items;
                }

                set
                {
                    items = value;
                }
            }

            /// <summary>
            /// Marks the cache as not loaded, then sets Cargado to true from a thread-pool task.
            /// Because the method is async void the caller cannot await it, so Cargado may still
            /// read false right after the call returns.
            /// </summary>
            public static async void CargarCache(bool cargarReceptores = true, bool cargarItems = true)
            {
                cargado = false;
                await Task.Run(() =>
                {
                    cargado = true;
                });
            }
        }

        #endregion
    }
}
