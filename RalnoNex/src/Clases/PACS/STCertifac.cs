/*
 * Adapts a stamping provider to the ServicioTimbrado base and the IServicioTimbradoCancelado
 * interface. It declares that the provider needs no issuer credentials and that a cancellation
 * uses up a stamp. The constructor hands the credentials to the base class and sets the debug
 * endpoint, leaving production empty. Timbrar and Cancelar log any exception through the shared
 * class logger, naming the PAC selected in SesionManager, and then rethrow it.
 * ObtenerXMLCancelacion builds the SAT cancellation request for a list of folios, dated from
 * SesionManager.FechaActual, and returns it as plain text or as Base64.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using NLog;

using System.Security.Cryptography;
using System.Xml.XPath;
using System.Xml.Xsl;
using RalnoNex.Clases.POCOS;
using RalnoNex.Clases.Sistema;
using EmisorCredencial = RalnoNex.Clases.Sistema.EmisorCredencial;
using RalnoNex.Enums;
using RalnoNex.Interfaces;


namespace RalnoNex.Clases.PACS
{
    /// <summary>
    /// Servicio de timbrado mediante certifac
    /// </summary>
    public class STCertifac : ServicioTimbrado<STCertifac>, IServicioTimbradoCancelado
    {
        #region Enumeraciones

        /// <summary>
        /// Members carry explicit numbers, so casting them to int yields the fixed values 1 and 2.
        /// </summary>
        private enum Operacion
        {
            Emision = 1,
            Cancelacion = 2
        }

        /// <summary>
        /// Directo is pinned to 0, so default(TipoEmisor), the value of any unset field of this
        /// type, is Directo.
        /// </summary>
        private enum TipoEmisor
        {
            Directo = 0,
            Proveedor = 1
        }

        /// <summary>
        /// Numbering starts at 1, so default(documentType) is 0 and matches none of the eight named
        /// members.
        /// </summary>
        private enum documentType
        {
            Factura = 1,
            NotaDeCargo = 2,
            NotaDeCredito = 3,
            CartaPorte = 4,
            ReciboDeHonorariosProfesionales = 5,
            ReciboDeHonorariosMedicos = 6,
            ReciboDeArrendamiento = 7,
            ReciboDeDonativo = 8
        }

        #endregion Enumeraciones

        #region Propiedades Publicas

        /// <summary>
        /// Fixed at false, while the other three providers shown return true.
        /// </summary>
        public override bool RequiereCredenciales
        {
            get { return false; }
        }

        /// <summary>
        /// Fixed at true, the reverse of the other providers shown, which all return false.
        /// </summary>
        public override bool CancelacionConsumeTimbre
        {
            get { return true; }
        }

        public bool IgnorarActualizarComprobanteSEFEL { get; set; }

        #endregion Propiedades Publicas
        #region Propiedades Privadas

        private const string RFCProveedor = "CGA030903UC3";
        /// <summary>
        /// One static NLog logger named after this class and shared by every instance.
        /// </summary>
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        #endregion Propiedades Privadas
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
                // The description comes from SesionManager.PACSeleccionado at the moment of
                // failure, not from this class. The bare throw then rethrows the same exception
                // with its original stack trace.
                log.Error($"Ocurrió un problema al tratar de realizar la llamada al web service del PAC: {UtileriasCore.DescripcionEnum(SesionManager.PACSeleccionado)}", ex);
                throw;
            }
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
                // Same log-then-rethrow pattern as Timbrar, with a message that marks the call as
                // a cancellation.
                log.Error($"Ocurrió un problema al tratar de realizar la llamada al web service (cancelación) del PAC: {UtileriasCore.DescripcionEnum(SesionManager.PACSeleccionado)}", ex);
                throw;
            }
        }
        /// <summary>
        /// Returns the SAT cancellation XML for rfcEmisor and every UUID in foliosFiscales, or,
        /// when esBase64 is true, that text's UTF-8 bytes in Base64. A null list makes Select throw
        /// ArgumentNullException, and a null UUID fails at ToUpper. An empty list yields a
        /// Cancelacion element with no Folios children.
        /// </summary>
        private string ObtenerXMLCancelacion(string rfcEmisor, List<string> foliosFiscales, bool esBase64)
        {
            XNamespace satCancelacionXmlNamespace = "http://cancelacfd.sat.gob.mx";
            // Each UUID becomes its own Folios element holding one UUID child, upper-cased, so
            // "ab-12" is sent as "AB-12". Fecha has seconds precision and no zone offset.
            XElement cancelacionElement = new XElement(satCancelacionXmlNamespace + "Cancelacion",
                                                        new XAttribute(XNamespace.Xmlns + "xsi", "http://www.w3.org/2001/XMLSchema-instance"),
                                                        new XAttribute(XNamespace.Xmlns + "xsd", "http://www.w3.org/2001/XMLSchema"),
                                                        new XAttribute("Fecha", SesionManager.FechaActual.ToString("yyyy-MM-ddTHH:mm:ss")),
                                                        new XAttribute("RfcEmisor", rfcEmisor)
                                                        , foliosFiscales.Select(uuid => new XElement(satCancelacionXmlNamespace + "Folios",
                                                                                           new XElement(satCancelacionXmlNamespace + "UUID",
                                                                                                        uuid.ToUpper()))));
            // XElement.ToString writes no XML declaration, so the text is reparsed into an
            // XmlDocument to prepend one. With PreserveWhitespace false, the indentation that
            // ToString added is dropped and OuterXml comes out on one line.
            XmlDocument xmlDotNet = new XmlDocument { PreserveWhitespace = false };
            xmlDotNet.LoadXml(cancelacionElement.ToString());
            XmlDeclaration xmelDeclaration = xmlDotNet.CreateXmlDeclaration("1.0", "UTF-8", null);
            XmlElement root = xmlDotNet.DocumentElement;
            // The declaration has to precede the root element, so it is inserted before
            // DocumentElement rather than appended.
            xmlDotNet.InsertBefore(xmelDeclaration, root);
            // Both forms include the declaration; the Base64 form encodes the text as UTF-8, the
            // same encoding the declaration names.
            if (!esBase64)
                return xmlDotNet.OuterXml;
            else
                return Convert.ToBase64String(UTF8Encoding.UTF8.GetBytes(xmlDotNet.OuterXml));
        }

        #endregion Implementaciones

        #region Constructores y destructores

        public STCertifac(EmisorCredencial credenciales) :
            base(credenciales)
        {
            // Only the debug endpoint gets an address; the production URL is set to an empty
            // string.
            UrlWSDebug = "http://203.0.113.10:9011/managment/certificacion.asmx?wsdl";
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
        #endregion Métodos Públicos
    }
}
