/*
 * Holds account data for the recargas-servicios system: login, contact numbers, notification
 * e-mail, a point-of-sale flag and the account request status.
 */
using RalnoNex.Enums;

namespace RalnoNex.Clases.POCOS
{
    public class DatosSistemaRecargasServicios
    {
        /// <summary>
        /// Every string starts as an empty string rather than null, and EsPDV starts true;
        /// EstatusCuenta is not set here and keeps its enum default.
        /// </summary>
        public DatosSistemaRecargasServicios()
        {
            Usuario = string.Empty;
            Contrasenia = string.Empty;
            CelularVentaSMS = string.Empty;
            CorreoNotificaciones = string.Empty;
            Telefono = string.Empty;
            Celular = string.Empty;
            EsPDV = true;
        }

        public string Usuario { get; set; }

        public string Contrasenia { get; set; }

        public string CelularVentaSMS { get; set; }

        public string CorreoNotificaciones { get; set; }

        public string Telefono { get; set; }

        public string Celular { get; set; }

        public bool EsPDV { get; set; }

        public EstatusSolicitudCuentaRecargasServicios EstatusCuenta { get; set; }        
    }
}
