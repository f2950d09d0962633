/*
 * Exposes the settings as read-only properties: user, environment, selected PAC, connection
 * strings, SMTP mail data, stamp thresholds, report template choices and support mail. Each
 * Guardar method takes the values for one group of those properties. LlenarSesionManager and
 * EstablecerContexto take an untyped context object, so implementations decide what they accept.
 */
using RalnoNex.Enums;

namespace RalnoNex.Interfaces
{
    public interface IConfiguracion
    {
        Clases.Usuario Usuario { get; }
        bool ModoDebug { get; }
        Entorno Entorno { get; }
        PAC PACSeleccionado { get; }
        bool EsConexionLocal { get; }
        string SEFELConnectionString { get; }
        string SEFELServidorConnectionString { get; }
        string SEFELConnectionStringUsuario { get; }
        string SEFELServidorConnectionStringUsuario { get; }
        bool MSDTCConfigurado { get; }
        string EmailContrasenia { get; }
        string EmailCorreo { get; }
        byte EmailIdModoAtachImagenes { get; }
        int EmailPuerto { get; }
        string EmailServidorSMTP { get; }
        bool EmailSSL { get; }
        string EmailUsuario { get; }
        /// <summary>
        /// Read back the three values passed to GuardarConfigTimbres; there the order is maximo,
        /// minimo, optimo, not the order declared here.
        /// </summary>
        double TimbresMaximo { get; }
        double TimbresOptimo { get; }
        double TimbresMinimo { get; }
        string TimbresCorreoNotiMinimo { get; }
        /// <summary>
        /// Pairs with TimbresCorreoNotiMinimo; both are saved by the same GuardarConfigTimbres
        /// call.
        /// </summary>
        bool TimbresNotificarMinimo { get; }
        string GuidUsuarioServidor { get; }
        bool RDLCRepComprobantePredeterminado { get; }
        string ArchivoRepComprobanteRDLC { get; }
        bool RDLCRepPedidoPredeterminado { get; }
        string ArchivoRepPedidoRDLC { get; }
        bool RDLCRepCotizacionPredeterminado { get; }
        string ArchivoRepCotizacionRDLC { get; }
        string ConsumoTimbrePendiente { get; }
        string ConfigWSFEM { get; }
        string CorreoSoporte { get; }

        void LlenarSesionManager();
        void LlenarSesionManager(object contexto);
        void EstablecerContexto(object contexto);
        void GuardarConfigTimbres(double timbresMaximo, double timbresMinimo, double timbresOptimo, bool notificarTimbresMinimo, string correoNotiTimbresMinimo);
        void GuardarConsumoTimbrePendiente(string consumoTimbrePendiente);
        /// <summary>
        /// Parameters map to the Email properties but in a different order: correo, usuario,
        /// contrasenia, servidor, SSL, puerto, modo.
        /// </summary>
        void GuardarDatosCorreo(string correo, string usuario, string contrasenia, string servidorSMTP, bool sSL, int puerto, byte modoAtachImagenes);
        void GuardarConfigWSFEM(string configWSFEM);
        void GuardarMSDTCConfigurado(bool mSDTCConfigurado);
        void GuardarConexiones(bool esConexionLocal, string cadenaConexion, string cadenaConexionServidor);
        void GuardarConfigUsuarioServidor(string guidUsuarioServidor, PAC pAC);
        /// <summary>
        /// The three trailing names default to null, so callers may pass only the six flag and file
        /// arguments.
        /// </summary>
        void GuardarConfigRDLC(bool rDLCRepComprobantePredeterminado, string archivoRepComprobanteRDLC, bool rDLCRepPedidoPredeterminado, string archivoRepPedidoRDLC, bool rDLCRepCotizacionPredeterminado, string archivoRepCotizacionRDLC, string nombreArchivoComp = null, string nombreArchivoPed = null, string nombreArchivoCot = null);
        void GuardarSEFELConnectionString(string cadenaConexionP);
    }
}
