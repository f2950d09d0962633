/*
 * Adapts a stamping provider to the ServicioTimbrado base and IServicioTimbradoCancelado,
 * requiring issuer credentials and not charging a stamp for cancellation. ObtenerResultadoPAC
 * turns the provider's XML reply into a RespuestaWSPAC. On success it carries the stamp text; on
 * failure it carries the error code, the message and the whole reply. The nested Cancelacion and
 * Folio classes use XmlSerializer attributes to describe the shape of a cancellation request.
 * Timbrar and Cancelar log any exception with the session's selected PAC and rethrow it, and the
 * constructor sets the debug endpoint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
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
    /// Servicio de timbrado de facturadorElectrónico.com
    /// </summary>
    public class STFacturadorElectronico : ServicioTimbrado<STFacturadorElectronico>, IServicioTimbradoCancelado
    {
        #region Propiedades de sólo lectura

        public override bool RequiereCredenciales
        {
            get { return true; }
        }

        public override bool CancelacionConsumeTimbre
        {
            get { return false; }
        }

        public bool IgnorarActualizarComprobanteSEFEL { get; set; }

        #endregion Propiedades de sólo lectura
        #region Propiedades privadas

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
                // Logs with the description of SesionManager.PACSeleccionado; the bare throw then
                // rethrows the same exception and keeps its stack trace.
                log.Error($"Ocurrió un problema al tratar de realizar la llamada al web service del PAC: {UtileriasCore.DescripcionEnum(SesionManager.PACSeleccionado)}", ex);
                throw;
            }
        }

        /// <summary>
        /// Reads the esValido attribute of the reply; if that attribute is absent, reading Value on
        /// null throws NullReferenceException. Any value other than "false", such as "true", "1" or
        /// an empty string, is treated as success.
        /// </summary>
        private RespuestaWSPAC ObtenerResultadoPAC(XElement respuesta)
        {
            var huboError = true;
            string resultado = string.Empty;
            string resultadoCodigo = string.Empty;
            string timbre = string.Empty;
            RespuestaWSPAC respuestaPAC = null;
            // huboError is true only when esValido reads "false" in any letter case.
            huboError = (respuesta.Attribute("esValido").Value.ToString().ToLower() == "false");
            if (!huboError)
            {
                // On success, the stamp is the serialized first child node of the reply, whatever
                // kind of node it is, with code "0". XmlComprobante stays null on this path.
                timbre = respuesta.FirstNode.ToString();
                respuestaPAC = new RespuestaWSPAC(huboError, "0", "Timbrado correctamente", timbre);
                respuestaPAC.XmlComprobante = null;
            }
            else
            {
                // On failure, the error sits two levels down, as the first child of the reply's
                // first child element. For example, <r esValido="false"><e><i codigo="301"
                // mensaje="x"/></e></r> gives code "301" and message "x". A non-element first
                // child throws InvalidCastException, and an empty one makes First throw
                // InvalidOperationException. A missing codigo or mensaje attribute throws
                // NullReferenceException.
                XNode resultadoTimbrado = ((XElement)respuesta.FirstNode).Nodes().First();
                resultadoCodigo = ((XElement)resultadoTimbrado).Attribute("codigo").Value;
                resultado = ((XElement)resultadoTimbrado).Attribute("mensaje").Value;
                respuestaPAC = new RespuestaWSPAC(huboError, resultadoCodigo, resultado, timbre);
                // The failure response keeps the full reply XML, while the stamp passed to it
                // stays an empty string.
                respuestaPAC.XmlComprobante = respuesta.ToString();
            }
            return respuestaPAC;
        }
        /// <summary>
        /// XmlSerializer shape of a cancellation request. The three string properties become
        /// attributes of a Cancelacion element, and Folios becomes a child element wrapping one
        /// Folio element per list entry.
        /// </summary>
        public class Cancelacion
        {
            [XmlAttribute]
            public string rfcEmisor { get; set; }

            [XmlAttribute]
            public string certificado { get; set; }

            [XmlAttribute]
            public string llaveCertificado { get; set; }

            public List<Folio> Folios { get; set; }
        }
        /// <summary>
        /// Each entry serializes as a Folio element whose only content is its UUID attribute.
        /// </summary>
        public class Folio
        {
            [XmlAttribute]
            public string UUID { get; set; }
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
                // Same log-then-rethrow path as Timbrar, with identical message text.
                log.Error($"Ocurrió un problema al tratar de realizar la llamada al web service del PAC: {UtileriasCore.DescripcionEnum(SesionManager.PACSeleccionado)}", ex);
                throw;
            }
        }

        #endregion Implementaciones
        #region Constructores y destructores

        public STFacturadorElectronico(EmisorCredencial credenciales) :
            base(credenciales)
        {
            // Only the debug endpoint gets an address; production is left as an empty string.
            UrlWSDebug = "https://pruebas.facturadorelectronico.com/wstimbrado/Timbrado.asmx";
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
