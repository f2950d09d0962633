/*
 * Keeps SEFEL settings (connection strings, environment, PAC, user and a few flags) in plain
 * auto-properties that callers assign directly, with no validation or persistence. Reading the
 * IConfiguracion members that have no backing value here, or calling its Guardar and context
 * methods, throws NotImplementedException. Code that holds this object through the interface can
 * only use the settable properties, the parameterless LlenarSesionManager and
 * GuardarMSDTCConfigurado, and the last two do nothing.
 */
using System;
using RalnoNex.Interfaces;

namespace RalnoNex.Clases.Sistema
{
        /// <summary>
        /// Configuraciçon de SEFEL
        /// </summary>
        public class ConfiguracionSEFEL : IConfiguracion
        {
            /// <summary>
            /// Usuario
            /// </summary>
            public Usuario Usuario { get; set; }
            /// <summary>
            /// Modo Debug
            /// </summary>
            public bool ModoDebug { get; set; }
            /// <summary>
            /// Entornbo de SEFEL
            /// </summary>
            public RalnoNex.Enums.Entorno Entorno { get; set; }
            /// <summary>
            /// Selected PAC, the same enum type EmisorCredencial.PAC uses; it keeps the enum's zero
            /// value until assigned.
            /// </summary>
            public Enums.PAC PACSeleccionado { get; set; }
            /// <summary>
            /// Plain flag with no link to the connection-string properties below; nothing in this
            /// class chooses between the local and server strings based on it.
            /// </summary>
            public bool EsConexionLocal { get; set; }
            /// <summary>
            /// Cadena de conexión a SEFEL
            /// </summary>
            public string SEFELConnectionString { get; set; }
            /// <summary>
            /// Cadena de conexión a servidor de SEFEL
            /// </summary>
            public string SEFELServidorConnectionString { get; set; }
            /// <summary>
            /// Cadena de Conexión a SEFEL
            /// </summary>
            public string SEFELConnectionStringUsuario { get; set; }
            /// <summary>
            /// Cadena de conexión a Servidor de SEFEL
            /// </summary>
            public string SEFELServidorConnectionStringUsuario { get; set; }
            /// <summary>
            /// Indica si MSDTC está configurado
            /// </summary>
            public bool MSDTCConfigurado { get; set; }
            /// <summary>
            /// Contraseña del correo
            /// </summary>
            public string EmailContrasenia { get; set; }
            ///<inheritdoc cref="RalnoNex.Interfaces.IConfiguracion.EmailCorreo"/>
            public string EmailCorreo => throw new NotImplementedException();
            ///<inheritdoc cref="RalnoNex.Interfaces.IConfiguracion.EmailIdModoAtachImagenes"/>
            public byte EmailIdModoAtachImagenes => throw new NotImplementedException();
            ///<inheritdoc cref="RalnoNex.Interfaces.IConfiguracion.EmailPuerto"/>
            public int EmailPuerto => throw new NotImplementedException();
            ///<inheritdoc cref="RalnoNex.Interfaces.IConfiguracion.EmailServidorSMTP"/>
            public string EmailServidorSMTP => throw new NotImplementedException();
            ///<inheritdoc cref="RalnoNex.Interfaces.IConfiguracion.EmailSSL"/>
            public bool EmailSSL => throw new NotImplementedException();
            ///<inheritdoc cref="RalnoNex.Interfaces.IConfiguracion.EmailUsuario"/>
            public string EmailUsuario => throw new NotImplementedException();
            ///<inheritdoc cref="RalnoNex.Interfaces.IConfiguracion.TimbresMaximo"/>
            public double TimbresMaximo => throw new NotImplementedException();
            ///<inheritdoc cref="RalnoNex.Interfaces.IConfiguracion.TimbresOptimo"/>
            public double TimbresOptimo => throw new NotImplementedException();
            ///<inheritdoc cref="RalnoNex.Interfaces.IConfiguracion.TimbresMinimo"/>
            public double TimbresMinimo => throw new NotImplementedException();
            ///<inheritdoc cref="RalnoNex.Interfaces.IConfiguracion.TimbresCorreoNotiMinimo"/>
            public string TimbresCorreoNotiMinimo => throw new NotImplementedException();
            ///<inheritdoc cref="RalnoNex.Interfaces.IConfiguracion.TimbresNotificarMinimo"/>
            public bool TimbresNotificarMinimo => throw new NotImplementedException();
            ///<inheritdoc cref="RalnoNex.Interfaces.IConfiguracion.GuidUsuarioServidor"/>
            public string GuidUsuarioServidor => throw new NotImplementedException();
            ///<inheritdoc cref="RalnoNex.Interfaces.IConfiguracion.RDLCRepComprobantePredeterminado"/>
            public bool RDLCRepComprobantePredeterminado => throw new NotImplementedException();
            ///<inheritdoc cref="RalnoNex.Interfaces.IConfiguracion.ArchivoRepComprobanteRDLC"/>
            public string ArchivoRepComprobanteRDLC => throw new NotImplementedException();
            ///<inheritdoc cref="RalnoNex.Interfaces.IConfiguracion.RDLCRepPedidoPredeterminado"/>
            public bool RDLCRepPedidoPredeterminado => throw new NotImplementedException();
            ///<inheritdoc cref="RalnoNex.Interfaces.IConfiguracion.ArchivoRepPedidoRDLC"/>
            public string ArchivoRepPedidoRDLC => throw new NotImplementedException();
            ///<inheritdoc cref="RalnoNex.Interfaces.IConfiguracion.RDLCRepCotizacionPredeterminado"/>
            public bool RDLCRepCotizacionPredeterminado => throw new NotImplementedException();
            ///<inheritdoc cref="RalnoNex.Interfaces.IConfiguracion.ArchivoRepCotizacionRDLC"/>
            public string ArchivoRepCotizacionRDLC => throw new NotImplementedException();
            ///<inheritdoc cref="RalnoNex.Interfaces.IConfiguracion.ConsumoTimbrePendiente"/>
            public string ConsumoTimbrePendiente => throw new NotImplementedException();
            /// <summary>
            /// Configuración de webservice
            /// </summary>
            public string ConfigWSFEM { get; set; }
            /// <summary>
            /// Correo de Soporte
            /// </summary>
            public string CorreoSoporte => throw new NotImplementedException();
            /// <summary>
            /// This parameterless overload has an empty body, so calling it changes no state,
            /// unlike the overload that takes a context object.
            /// </summary>
            public void LlenarSesionManager()
            {
            }

            ///<inheritdoc cref="RalnoNex.Interfaces.IConfiguracion.LlenarSesionManager"/>
            public void LlenarSesionManager(object contexto)
            {
                throw new NotImplementedException();
            }
            ///<inheritdoc cref="RalnoNex.Interfaces.IConfiguracion.EstablecerContexto"/>
            public void EstablecerContexto(object contexto)
            {
                throw new NotImplementedException();
            }
            ///<inheritdoc cref="RalnoNex.Interfaces.IConfiguracion.GuardarConfigTimbres"/>
            public void GuardarConfigTimbres(double timbresMaximo, double timbresMinimo, double timbresOptimo, bool notificarTimbresMinimo, string correoNotiTimbresMinimo)
            {
                throw new NotImplementedException();
            }
            ///<inheritdoc cref="RalnoNex.Interfaces.IConfiguracion.GuardarConsumoTimbrePendiente"/>
            public void GuardarConsumoTimbrePendiente(string consumoTimbrePendiente)
            {
                throw new NotImplementedException();
            }
            ///<inheritdoc cref="RalnoNex.Interfaces.IConfiguracion.GuardarDatosCorreo"/>
            public void GuardarDatosCorreo(string correo, string usuario, string contrasenia, string servidorSMTP, bool sSL, int puerto, byte modoAtachImagenes)
            {
                throw new NotImplementedException();
            }
            ///<inheritdoc cref="RalnoNex.Interfaces.IConfiguracion.GuardarConfigWSFEM"/>
            public void GuardarConfigWSFEM(string configWSFEM)
            {
                throw new NotImplementedException();
            }
            ///<inheritdoc cref="RalnoNex.Interfaces.IConfiguracion.GuardarMSDTCConfigurado"/>
            public void GuardarMSDTCConfigurado(bool mSDTCConfigurado)
            {
            }
            ///<inheritdoc cref="RalnoNex.Interfaces.IConfiguracion.GuardarConexiones"/>
            public void GuardarConexiones(bool esConexionLocal, string cadenaConexion, string cadenaConexionServidor)
            {
                throw new NotImplementedException();
            }
            ///<inheritdoc cref="RalnoNex.Interfaces.IConfiguracion.GuardarConfigUsuarioServidor"/>
            public void GuardarConfigUsuarioServidor(string guidUsuarioServidor, Enums.PAC pAC)
            {
                throw new NotImplementedException();
            }
            ///<inheritdoc cref="RalnoNex.Interfaces.IConfiguracion.GuardarConfigRDLC"/>
            public void GuardarConfigRDLC(bool rDLCRepComprobantePredeterminado, string archivoRepComprobanteRDLC, bool rDLCRepPedidoPredeterminado, string archivoRepPedidoRDLC, bool rDLCRepCotizacionPredeterminado, string archivoRepCotizacionRDLC, string nombreArchivoComp = null, string nombreArchivoPed = null, string nombreArchivoCot = null)
            {
                throw new NotImplementedException();
            }
            ///<inheritdoc cref="RalnoNex.Interfaces.IConfiguracion.GuardarSEFELConnectionString"/>
            public void GuardarSEFELConnectionString(string cadenaConexionP)
            {
                throw new NotImplementedException();
            }
        }
}
