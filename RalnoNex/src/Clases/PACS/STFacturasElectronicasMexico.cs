/*
 * Adapts a stamping provider to IServicioTimbradoCancelado through the ServicioTimbrado base,
 * declaring that it needs issuer credentials and that a cancellation does not use up a stamp. The
 * constructor passes the credentials to the base class and sets only the debug WSDL endpoint.
 * Timbrar and Cancelar share one error path: any exception is logged with the description of the
 * PAC selected in SesionManager and then rethrown unchanged.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Schema;
using System.Xml.Serialization;
using NLog;

using System.Security.Cryptography;
using ThoughtWorks.QRCode;
using System.Xml.XPath;
using System.Drawing.Imaging;
using System.Xml.Xsl;
using RalnoNex.Clases.POCOS;
using RalnoNex.Clases.Sistema;
using EmisorCredencial = RalnoNex.Clases.Sistema.EmisorCredencial;
using RalnoNex.Enums;
using RalnoNex.Interfaces;
using QRCoder;

namespace RalnoNex.Clases.PACS
{
    /// <summary>
    /// Servicio de timbrado de Facturas Electrónicas México
    /// </summary>
    public class STFacturasElectronicasMexico : ServicioTimbrado<STFacturacionModerna>, IServicioTimbradoCancelado
    {
        #region Propiedades de sólo lectura

        /// <summary>
        /// Fixed at true, like the other credential-based providers shown.
        /// </summary>
        public override bool RequiereCredenciales
        {
            get { return true; }
        }

        /// <summary>
        /// Fixed at false, the same as every provider shown except STCertifac.
        /// </summary>
        public override bool CancelacionConsumeTimbre
        {
            get { return false; }
        }

        /// <summary>
        /// Auto-property that starts as false and holds whatever value callers assign.
        /// </summary>
        public bool IgnorarActualizarComprobanteSEFEL { get; set; }

        #endregion Propiedades de sólo lectura
        #region Propiedades privadas

        /// <summary>
        /// Static NLog logger named after this class and shared across instances.
        /// </summary>
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        #endregion Propiedades privadas
        #region Implementaciones

        public override RespuestaWSPAC Timbrar(ref ComprobanteObj comprobante)
        {
            try
            {
                RespuestaWSPAC respuesta = null;
                return respuesta;
            }
            catch (Exception ex)
            {
                // The message names the PAC from SesionManager.PACSeleccionado, not necessarily
                // this class. The bare throw rethrows with the original stack trace.
                log.Error($"Ocurrió un problema al tratar de realizar la llamada al web service del PAC: {UtileriasCore.DescripcionEnum(SesionManager.PACSeleccionado)}", ex);
                throw;
            }
        }
        private void VerificarRegistroEmisor(Emisor emisor)
        {
        }

        public override RespuestaWSPAC Cancelar(ComprobanteObj comprobante, string codigoMotivo, string folioFiscalSustitucion)
        {
            try
            {
                RespuestaWSPAC respuesta = null;

                return respuesta;
            }
            catch (Exception ex)
            {
                // The text matches the one in Timbrar; the attached exception and its stack trace
                // show which of the two calls failed.
                log.Error($"Ocurrió un problema al tratar de realizar la llamada al web service del PAC: {UtileriasCore.DescripcionEnum(SesionManager.PACSeleccionado)}", ex);
                throw;
            }
        }

        #endregion Implementaciones
        #region Constructores y destructores

        /// <summary>
        /// Forwards the credentials to the base constructor, then sets the debug WSDL endpoint and
        /// leaves the production one empty.
        /// </summary>
        public STFacturasElectronicasMexico(EmisorCredencial credenciales) :
            base(credenciales)
        {
            UrlWSDebug = "http://203.0.113.20/servicioIntegracionpruebas/timbrado.asmx?wsdl";
            UrlWSProduccion = string.Empty;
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

        public string ObtenerXMLDesdePACPorUUID(string rfcEmisor,string uuid)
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
