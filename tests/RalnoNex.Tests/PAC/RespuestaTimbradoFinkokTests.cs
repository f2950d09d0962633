using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.ServiceModel;
using System.Text;
using System.Threading.Tasks;
using RalnoNex.Clases;
using RalnoNex.Clases.PACS;
using RalnoNex.Clases.Sistema;
using RalnoNex.FinkokWS;
using Xunit;

namespace RalnoNex.Tests.Pac
{
    /// <summary>
    /// La respuesta de timbrado de Finkok, de la red a RespuestaWSPAC, como la lleva STFinkok.Timbrar:
    /// el cliente WCF (FinkokWS.ApplicationClient) contra un sobre SOAP servido en 127.0.0.1, luego
    /// STFinkok.ObtenerResultadoPAC y, con éxito, RespuestaWSPAC.AgregarTimbreFiscal.
    /// </summary>
    public class RespuestaTimbradoFinkokTests
    {
        private const string NsVistas = "apps.services.soap.core.views";

        private const string XmlTimbrado =
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
            "<cfdi:Comprobante xmlns:cfdi=\"http://www.sat.gob.mx/cfd/4\" xmlns:tfd=\"http://www.sat.gob.mx/TimbreFiscalDigital\" " +
            "xmlns:implocal=\"http://www.sat.gob.mx/implocal\" Version=\"4.0\" Serie=\"A\" Folio=\"15\" Sello=\"U2VsbG9DRkQ=\" NoCertificado=\"30001000000500003416\">" +
            "<cfdi:Emisor Rfc=\"EKU9003173C9\" Nombre=\"ESCUELA KEMPER URGATE\"/>" +
            "<cfdi:Complemento><implocal:ImpuestosLocales version=\"1.0\" TotaldeRetenciones=\"0.00\" TotaldeTraslados=\"0.00\"/>" +
            "<tfd:TimbreFiscalDigital Version=\"1.1\" UUID=\"5E2D6AFF-2DD7-43D1-83D3-14C1ACA396D9\" FechaTimbrado=\"2024-05-06T10:11:12\" " +
            "RfcProvCertif=\"SPR190613I52\" SelloCFD=\"U2VsbG9DRkQ=\" NoCertificadoSAT=\"30001000000500003456\" SelloSAT=\"U2VsbG9TQVQ=\"/>" +
            "</cfdi:Complemento></cfdi:Comprobante>";

        [Fact]
        public void Timbrar_RespuestaConTimbreFiscal_DaXmlTimbradoYTimbreDelComprobante()
        {
            var respuesta = ResultadoDe(
                $"<v:xml>{WebUtility.HtmlEncode(XmlTimbrado)}</v:xml><v:UUID>5E2D6AFF-2DD7-43D1-83D3-14C1ACA396D9</v:UUID><v:faultstring/>" +
                "<v:Fecha>2024-05-06T10:11:12</v:Fecha><v:CodEstatus>Comprobante timbrado satisfactoriamente</v:CodEstatus><v:faultcode/>" +
                "<v:SatSeal>U2VsbG9TQVQ=</v:SatSeal><v:Incidencias/><v:NoCertificadoSAT>30001000000500003456</v:NoCertificadoSAT>",
                out string accionSoap);

            Assert.Equal("\"stamp\"", accionSoap);
            Assert.False(respuesta.HuboError);
            Assert.Equal(XmlTimbrado, respuesta.XmlComprobante);
            Assert.Equal("Comprobante timbrado satisfactoriamente", respuesta.TipoExcepcion);

            // Sin base de datos: TimbradoDummyLocal deja fuera ActualizarSello y GuardarComplemento.
            ComprobanteObj comprobante;
            ComprobanteManager.TimbradoDummyLocal = true;
            try
            {
                ComprobanteManager.VersionCFDIActual = 4.0m;
                comprobante = respuesta.AgregarTimbreFiscal(new ComprobanteObj(), RalnoNex.Enums.PAC.PACFk10852);
            }
            finally
            {
                ComprobanteManager.TimbradoDummyLocal = false;
            }

            var timbre = Assert.IsType<TimbreFiscalDigitalObj>(Assert.Single(comprobante.Complemento.Items));
            Assert.Equal("5E2D6AFF-2DD7-43D1-83D3-14C1ACA396D9", timbre.UUID);
            Assert.Equal(new DateTime(2024, 5, 6, 10, 11, 12), timbre.FechaTimbrado);
            Assert.Equal("U2VsbG9TQVQ=", timbre.SelloSAT);
            Assert.Equal("30001000000500003456", timbre.NoCertificadoSAT);
            Assert.Equal("SPR190613I52", timbre.RfcProvCertif);
            Assert.Equal("U2VsbG9DRkQ=", timbre.SelloCFD);
            Assert.Equal(RalnoNex.Enums.PAC.PACFk10852, timbre.PAC);
        }

        [Fact]
        public void Timbrar_RespuestaConIncidencias_DaErrorConCodigoYMensajeDeLaPrimera()
        {
            // Forma de Finkok: la incidencia trae más elementos que los que lee el código, intercalados.
            var respuesta = ResultadoDe(
                "<v:xml/><v:Incidencias>" +
                Incidencia("0a1b2c3d-0000-4000-8000-000000000302", "302", "Sello mal formado o inválido", "Revise el certificado") +
                Incidencia("0a1b2c3d-0000-4000-8000-000000000301", "301", "XML mal formado", "") +
                "</v:Incidencias>",
                out _);

            Assert.True(respuesta.HuboError);
            Assert.Equal("302", respuesta.NumeroError);
            Assert.Equal("Sello mal formado o inválido-> Revise el certificado", respuesta.Mensaje);
            Assert.Equal("0a1b2c3d-0000-4000-8000-000000000302", respuesta.TipoExcepcion);
            Assert.Equal("", respuesta.XmlComprobante);
        }

        [Fact]
        public void Timbrar_IncidenciaDeCertificadoVencido_DaSuIdComoCodigo()
        {
            var respuesta = ResultadoDe(
                "<v:Incidencias>" + Incidencia("b8e1c3f6-0cf2-46a8-aadd-bdfea7c66731", "305", "La fecha de emisión no está dentro de la vigencia del CSD", "") + "</v:Incidencias>",
                out _);

            Assert.True(respuesta.HuboError);
            Assert.Equal("b8e1c3f6-0cf2-46a8-aadd-bdfea7c66731", respuesta.NumeroError);
            Assert.Equal("Incidencia de Certificado Vencido", respuesta.Mensaje);
        }

        [Fact]
        public void Timbrar_RespuestaSinXmlNiIncidencias_EsErrorConElFallo()
        {
            // Sin timbre no hay éxito: con HuboError=false, Timbrar respaldaría un XML nulo y
            // ComprobanteManager marcaría el comprobante como timbrado y consumiría un timbre.
            var respuesta = ResultadoDe("<v:faultstring>Error interno del servicio</v:faultstring><v:faultcode>500</v:faultcode>", out _);

            Assert.True(respuesta.HuboError);
            Assert.Equal("500", respuesta.NumeroError);
            Assert.Equal("Error interno del servicio", respuesta.Mensaje);
            Assert.Null(respuesta.XmlComprobante);
        }

        private static string Incidencia(string id, string codigo, string mensaje, string extraInfo) =>
            $"<v:Incidencia><v:IdIncidencia>{id}</v:IdIncidencia><v:RfcEmisor>EKU9003173C9</v:RfcEmisor><v:Uuid/>" +
            $"<v:CodigoError>{codigo}</v:CodigoError><v:WorkProcessId>7c1f</v:WorkProcessId><v:MensajeIncidencia>{mensaje}</v:MensajeIncidencia>" +
            $"<v:ExtraInfo>{extraInfo}</v:ExtraInfo><v:NoCertificadoPac/><v:FechaRegistro>2024-05-06T10:11:12</v:FechaRegistro></v:Incidencia>";

        /// <summary>
        /// Timbra con el cliente de STFinkok contra un responder de una sola petición que devuelve
        /// el stampResult dado, y pasa la respuesta por STFinkok.ObtenerResultadoPAC.
        /// </summary>
        private static RespuestaWSPAC ResultadoDe(string stampResult, out string accionSoap)
        {
            string sobre =
                $"<?xml version=\"1.0\" encoding=\"UTF-8\"?><senv:Envelope xmlns:senv=\"http://schemas.xmlsoap.org/soap/envelope/\" " +
                $"xmlns:tns=\"http://facturacion.finkok.com/stamp\" xmlns:v=\"{NsVistas}\"><senv:Body><tns:stampResponse><tns:stampResult>" +
                stampResult + "</tns:stampResult></tns:stampResponse></senv:Body></senv:Envelope>";

            int puerto = Sustituto.PuertoLibre();
            using var escucha = new HttpListener();
            escucha.Prefixes.Add($"http://127.0.0.1:{puerto}/");
            escucha.Start();
            var atencion = Task.Run(() =>
            {
                var contexto = escucha.GetContext();
                using (var lector = new StreamReader(contexto.Request.InputStream)) lector.ReadToEnd();
                byte[] cuerpo = Encoding.UTF8.GetBytes(sobre);
                contexto.Response.ContentType = "text/xml; charset=utf-8";
                contexto.Response.ContentLength64 = cuerpo.Length;
                contexto.Response.OutputStream.Write(cuerpo, 0, cuerpo.Length);
                contexto.Response.Close();
                return contexto.Request.Headers["SOAPAction"];
            });

            // Igual que STFinkok.Timbrar, salvo http en lugar de https (Security.Mode None).
            var cliente = new ApplicationClient();
            cliente.Endpoint.Address = new EndpointAddress($"http://127.0.0.1:{puerto}/servicios/soap/stamp.wsdl");
            ((BasicHttpBinding)cliente.Endpoint.Binding).Security.Mode = BasicHttpSecurityMode.None;
            stampResponse respuesta = cliente.stamp(new stamp { xml = Encoding.UTF8.GetBytes("<cfdi/>"), username = "usuario", password = "contrasenia" });
            cliente.Close();
            accionSoap = atencion.Result;

            MethodInfo obtenerResultadoPAC = typeof(STFinkok).GetMethod("ObtenerResultadoPAC", BindingFlags.NonPublic | BindingFlags.Instance, new[] { typeof(stampResponse) });
            return (RespuestaWSPAC)obtenerResultadoPAC.Invoke(new STFinkok(null), new object[] { respuesta });
        }
    }
}
