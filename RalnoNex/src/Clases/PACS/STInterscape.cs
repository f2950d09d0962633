/*
 * Connects one PAC web service to the shared stamping base class. It declares that this PAC needs
 * emitter credentials and that a cancellation does not use up a stamp. The constructor passes the
 * credentials to the base and then sets the endpoint addresses. Timbrar logs any failure under the
 * PAC chosen for the session and rethrows it.
 */
using NLog;
using RalnoNex.Clases.POCOS;
using RalnoNex.Clases.Sistema;
using EmisorCredencial = RalnoNex.Clases.Sistema.EmisorCredencial;
using RalnoNex.Enums;
using RalnoNex.Interfaces;
using System;
using System.Collections.Generic;

namespace RalnoNex.Clases.PACS
{
    /// <summary>
    /// Passes its own type as the generic argument of ServicioTimbrado and also implements
    /// IServicioTimbradoCancelado, so one instance serves both the stamping base and the
    /// cancellation interface.
    /// </summary>
    public class STInterscape : ServicioTimbrado<STInterscape>, IServicioTimbradoCancelado
    {
        private static readonly NLog.Logger log = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Returning true marks this PAC as needing an EmisorCredencial, which the constructor
        /// receives and hands to the base.
        /// </summary>
        public override bool RequiereCredenciales
        {
            get { return true; }
        }

        /// <summary>
        /// False means a cancellation through this PAC is not counted as a consumed stamp.
        /// </summary>
        public override bool CancelacionConsumeTimbre
        {
            get { return false; }
        }

        public bool IgnorarActualizarComprobanteSEFEL { get; set; }

        public override RespuestaWSPAC Timbrar(ref ComprobanteObj comprobante)
        {
            try
            {
                return null;
            }
            catch (Exception ex)
            {
                // The PAC named in the message comes from SesionManager.PACSeleccionado, the
                // session's current choice, rather than from this class.
                log.Error(string.Format("Ocurrió un problema al tratar de realizar la llamada al web service del PAC: {0}", UtileriasCore.DescripcionEnum<PAC>(SesionManager.PACSeleccionado)), ex);
                // A bare throw rethrows the same exception and keeps its original stack trace for
                // the caller.
                throw;
            }
        }

        private RespuestaWSPAC ObtenerResultadoPAC(object resWS)
        {
            RespuestaWSPAC ret = null;
            
            return ret;
        }

        private void VerificarRegistroEmisor(Emisor emisor)
        {
            
        }
        
        public override RespuestaWSPAC Cancelar(ComprobanteObj comprobante, string codigoMotivo, string folioFiscalSustitucion)
        {
            RespuestaWSPAC ret = null;
            
            return ret;
        }

        /// <summary>
        /// The credentials reach the base constructor first, and only then are the inherited URL
        /// properties assigned.
        /// </summary>
        public STInterscape(EmisorCredencial credenciales) : base(credenciales)
        {
            UrlWSDebug = "http://scapebusiness.mx/AppFactura.asmx";
            UrlWSProduccion = string.Empty;
        }

        public RespuestaWSPAC ObtenerEstatusSAT(string xmlTimbrado)
        {
            return null;
        }

        public List<string> ObtenerSolicitudesCancelacionSAT(string rFCReceptor)
        {
            return null;
        }

        public bool AceptarRechazarSolicitudCancelacionSAT(string rfcReceptor, string uuid, string aceptarRechazarStr)
        {
            return false;
        }

        public Tuple<string, List<UUIDEmisorReceptor>, List<UUIDEmisorReceptor>> ObtenerUUIDsRelacionadosCFDISAT(string rfcReceptor, string uuid)
        {
            return null;
        }

        public string ObtenerXMLDesdePACPorUUID(string rfcEmisor, string uuid)
        {
            return null;
        }

        public RespuestaWSPAC ComprobanteCancelacion(ComprobanteObj comprobante)
        {
            return null;
        }

        public Tuple<bool, string, string> ObtenerContrato(DatosEmpresaFirmaContrato datosEmpresaFirmaContrato)
        {
            return null;
        }

        public Tuple<bool, string> FirmarContratoPAC(string rFC, string contrato, string privacidad, string archivoCer)
        {
            return null;
        }

        public bool VerificarRegistroCliente(Emisor emisor)
        {
            return false;
        }
    }
}
