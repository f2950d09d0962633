/*
 * Plugs a stamping provider into the ServicioTimbrado base and the IServicioTimbradoCancelado
 * interface. It states that the provider needs issuer credentials and that cancelling does not use
 * up a stamp. Its constructor only forwards the credentials to the base class. Unlike the other
 * providers shown, it sets neither a debug nor a production web-service URL.
 */
using MimeKit;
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
    public class STFacturacionModerna : ServicioTimbrado<STFacturacionModerna>, IServicioTimbradoCancelado
    {
        #region Propiedades de sólo lectura

        /// <summary>
        /// Fixed at true, so this provider is flagged as needing the issuer's credentials, the
        /// opposite of STCertifac.
        /// </summary>
        public override bool RequiereCredenciales
        {
            get { return true; }
        }

        /// <summary>
        /// Fixed at false; among the providers shown, only STCertifac returns true.
        /// </summary>
        public override bool CancelacionConsumeTimbre
        {
            get { return false; }
        }

        /// <summary>
        /// Plain auto-property that starts as false and holds whatever value callers assign.
        /// </summary>
        public bool IgnorarActualizarComprobanteSEFEL { get; set; }

        #endregion Propiedades de sólo lectura
        #region Propiedades privadas

        /// <summary>
        /// Static NLog logger named after this class and shared by all its instances.
        /// </summary>
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        #endregion Propiedades privadas
        #region Implementaciones

        public override RespuestaWSPAC Timbrar(ref ComprobanteObj comprobante)
        {
            return null;
        }

        public override RespuestaWSPAC Cancelar(ComprobanteObj comprobante, string codigoMotivo, string folioFiscalSustitucion)
        {
            return null;
        }

        #endregion Implementaciones

        #region Constructores y destructores

        /// <summary>
        /// Passes the credentials straight to the base constructor and adds nothing of its own.
        /// </summary>
        public STFacturacionModerna(EmisorCredencial credenciales) :
            base(credenciales)
        {
        }

        #endregion Constructores y destructores
        #region Metodos Publicos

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
        #endregion Metodos Publicos
    }
}
