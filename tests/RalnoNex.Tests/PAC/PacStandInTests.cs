using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml.Linq;
using RalnoNex.Clases;
using RalnoNex.Clases.PACS;
using RalnoNex.Clases.POCOS;
using RalnoNex.Clases.Sistema;
using RalnoNex.Tests.Core;
using Xunit;

namespace RalnoNex.Tests.Pac
{
    /// <summary>
    /// Los trabajos del PAC que corren aquí, contra el stand-in stubs/Pac, como los llama quien usa la librería.
    /// El timbrado y la cancelación van por ComprobanteManagerNetX (lo que el escritorio delega al servidor): en
    /// ComprobanteManager/STFinkok ambos pasan antes por openssl con archivos .bat, que sólo corren en Windows.
    /// </summary>
    [Collection(PacStandInColeccion.Nombre)]
    public class PacStandInTests
    {
        private static readonly XNamespace Tfd = "http://www.sat.gob.mx/TimbreFiscalDigital";
        private readonly PacStandInFixture pac;

        public PacStandInTests(PacStandInFixture pac)
        {
            this.pac = pac;
            pac.EstablecerSesion();
        }

        private static string Uuid(string xmlTimbrado)
        {
            return (string)XDocument.Parse(xmlTimbrado).Descendants(Tfd + "TimbreFiscalDigital").Single().Attribute("UUID");
        }

        [Fact]
        public void VerificarRegistroCliente_DaDeAltaElRFCDesconocidoYDespuesLoEncuentra()
        {
            var emisor = new Emisor { RFC = "IIA040805DZ4" };

            Assert.True(ComprobanteManager.VerificarRegistroCliente(emisor));
            Assert.True(ComprobanteManager.VerificarRegistroCliente(emisor));

            Assert.Equal(new[] { "get IIA040805DZ4 no registrado", "add IIA040805DZ4 Account Created successfully", "get IIA040805DZ4 registrado" },
                pac.Bitacora("IIA040805DZ4", 3));
        }

        [Fact]
        public void TimbrarFinkok_AgregaElTimbreFiscalDigitalAlCFDISellado()
        {
            RespuestaWSPACBase respuesta = pac.Timbrar(580m);

            Assert.False(respuesta.HuboError, respuesta.Mensaje);
            XDocument timbrado = XDocument.Parse(respuesta.XmlComprobante);
            XElement timbre = timbrado.Descendants(Tfd + "TimbreFiscalDigital").Single();
            Assert.Equal("1.1", (string)timbre.Attribute("Version"));
            Assert.True(Guid.TryParse((string)timbre.Attribute("UUID"), out _));
            Assert.Equal((string)timbrado.Root.Attribute("Sello"), (string)timbre.Attribute("SelloCFD"));
            Assert.False(string.IsNullOrEmpty((string)timbre.Attribute("SelloSAT")));
        }

        [Fact]
        public void TimbrarFinkok_SelloQueNoVerifica_RegresaLaIncidencia302()
        {
            RespuestaWSPACBase respuesta = pac.Timbrar(580m, alterarTrasSellar: true);

            Assert.True(respuesta.HuboError);
            Assert.Equal("302", respuesta.NumeroError);
            Assert.Equal("Sello mal formado o inválido", respuesta.Mensaje);
            Assert.True(string.IsNullOrEmpty(respuesta.XmlComprobante));
        }

        [Fact]
        public void ObtenerEstatusSAT_DeUnCFDITimbrado_EsVigenteYCancelableSinAceptacion()
        {
            string xml = pac.Timbrar(580m).XmlComprobante;

            RespuestaWSPAC estatus = ComprobanteManager.ObtenerEstatusSAT(xml);

            Assert.False(estatus.HuboError, estatus.Mensaje);
            Assert.Equal("Vigente", estatus.Estado);
            Assert.Equal("Cancelable sin aceptación", estatus.EsCancelable);
            // En producción STFinkok consulta antes la cola de cancelación del PAC
            Assert.Contains($"query_pending_cancellation {Uuid(xml)} sin solicitud", pac.Bitacora(Uuid(xml), 3));
        }

        [Fact]
        public void ObtenerEstatusSAT_UUIDQueElPACNoConoce_RegresaElError602()
        {
            string xml = pac.Timbrar(580m).XmlComprobante;
            string desconocido = xml.Replace(Uuid(xml), Guid.NewGuid().ToString().ToUpper());

            RespuestaWSPAC estatus = ComprobanteManager.ObtenerEstatusSAT(desconocido);

            Assert.True(estatus.HuboError);
            Assert.Equal("N - 602: Comprobante no encontrado.", estatus.NumeroError);
        }

        [Fact]
        public void ObtenerXMLDesdePACPorUUID_RegresaElXMLTimbrado()
        {
            string xml = pac.Timbrar(580m).XmlComprobante;

            Assert.Equal(xml, ComprobanteManager.ObtenerXMLDesdePACPorUUID(PacStandInFixture.RfcEmisor, Uuid(xml)));
        }

        [Fact]
        public void ObtenerXMLDesdePACPorUUID_CFDIRecibido_LoEncuentraComoRecibido()
        {
            string xml = pac.Timbrar(580m).XmlComprobante;

            Assert.Equal(xml, ComprobanteManager.ObtenerXMLDesdePACPorUUID(PacStandInFixture.RfcReceptor, Uuid(xml)));
            Assert.Equal(xml, ComprobanteManagerNetX.ObtenerXMLDesdePACPorUUIDSTFinkok(Uuid(xml), PacStandInFixture.RfcReceptor, PacStandInFixture.UsuarioPAC, PacStandInFixture.ContraseniaPAC));
        }

        [Fact]
        public void ObtenerXMLDesdePACPorUUID_UUIDQueElPACNoConoce_RegresaNulo()
        {
            Assert.Null(ComprobanteManager.ObtenerXMLDesdePACPorUUID(PacStandInFixture.RfcEmisor, Guid.NewGuid().ToString().ToUpper()));
        }

        [Fact]
        public void CancelarFinkok_SinAceptacion_ElEstatusQuedaCancelado()
        {
            string xml = pac.Timbrar(580m).XmlComprobante;
            var (cer, key) = pac.CerKeyPemEmisor();
            string datos = UtileriasCore.SerializarJson(new DatosComprobante { Id = 15, Serie = "PAC", Folio = "15", TipoDocumento = Enums.TipoDocumento.Factura, EmisorRFC = PacStandInFixture.RfcEmisor, UUID = Uuid(xml) });

            RespuestaWSPACBase cancelacion = ComprobanteManagerNetX.CancelarFinkok(datos, "02", null, PacStandInFixture.UsuarioPAC, PacStandInFixture.ContraseniaPAC, cer, key);

            Assert.False(cancelacion.HuboError, cancelacion.Mensaje);
            Assert.Equal($"Folio '{Uuid(xml)}' cancelado correctamente", cancelacion.Mensaje);
            Assert.Contains("<Acuse", cancelacion.XmlTimbre);
            Assert.Equal("cancelado", ComprobanteManager.ObtenerEstatusSAT(xml).Estado);
        }

        [Fact]
        public void ComprobanteCancelacion_DeUnCFDICancelado_RespaldaElAcuse()
        {
            string xml = pac.Timbrar(580m).XmlComprobante;
            var (cer, key) = pac.CerKeyPemEmisor();
            string datos = UtileriasCore.SerializarJson(new DatosComprobante { Id = 18, Serie = "PAC", Folio = "18", TipoDocumento = Enums.TipoDocumento.Factura, EmisorRFC = PacStandInFixture.RfcEmisor, UUID = Uuid(xml) });
            Assert.False(ComprobanteManagerNetX.CancelarFinkok(datos, "02", null, PacStandInFixture.UsuarioPAC, PacStandInFixture.ContraseniaPAC, cer, key).HuboError);
            var comprobante = new ComprobanteObj(new Emisor { RFC = PacStandInFixture.RfcEmisor }) { Id = 18, Serie = "PAC", Folio = "18", TipoDocumento = Enums.TipoDocumento.Factura, Estatus = Enums.Estatus.Cancelado };
            comprobante.Complemento = new Complemento(comprobante) { Items = new List<object> { new TimbreFiscalDigitalObj { UUID = Uuid(xml) } } };

            RespuestaWSPAC respuesta = new STFinkok(null).ComprobanteCancelacion(comprobante);

            Assert.False(respuesta.HuboError, respuesta.Mensaje);
            Assert.Contains("<Acuse", respuesta.XmlComprobante);
            Assert.Equal(respuesta.XmlComprobante, File.ReadAllText(Utilerias.ObtenerRutaActual() + "\\XMLComprobantes\\ComprobanteCancelación_Factura_Usr1_PAC-18.xml"));
        }

        [Fact]
        public void CancelarFinkok_Motivo01_ConElCFDIQueLoSustituye_ElEstatusQuedaCancelado()
        {
            string xml = pac.Timbrar(580m).XmlComprobante;
            string sustituto = Uuid(pac.Timbrar(580m, sustituyeA: Uuid(xml)).XmlComprobante);
            var (cer, key) = pac.CerKeyPemEmisor();
            string datos = UtileriasCore.SerializarJson(new DatosComprobante { Id = 17, Serie = "PAC", Folio = "17", TipoDocumento = Enums.TipoDocumento.Factura, EmisorRFC = PacStandInFixture.RfcEmisor, UUID = Uuid(xml) });

            RespuestaWSPACBase cancelacion = ComprobanteManagerNetX.CancelarFinkok(datos, "01", sustituto, PacStandInFixture.UsuarioPAC, PacStandInFixture.ContraseniaPAC, cer, key);

            Assert.False(cancelacion.HuboError, cancelacion.Mensaje);
            Assert.Equal("cancelado", ComprobanteManager.ObtenerEstatusSAT(xml).Estado);
        }

        [Fact]
        public void TimbrarFinkok_CFDI33CuyoXMLSeGeneroAntesDeSellar_SeTimbraConElXMLSellado()
        {
            var comprobante = SelladoTests.CrearFacturaConCSD(CSDPrueba.Contrasenia);
            comprobante.GenerarXML();
            comprobante.PrepararTimbrado(EscenarioCFDI.RutaXSLT33);
            pac.EstablecerSesion();

            RespuestaWSPACBase respuesta = ComprobanteManagerNetX.TimbrarFinkok(comprobante.GenerarXMLBase64ByteArray(), PacStandInFixture.UsuarioPAC, PacStandInFixture.ContraseniaPAC, PacStandInFixture.RfcEmisor);

            Assert.False(respuesta.HuboError, respuesta.Mensaje);
            Assert.Equal(comprobante.Sello, (string)XDocument.Parse(respuesta.XmlComprobante).Root.Attribute("Sello"));
        }

        [Fact]
        public void Timbrar_CFDI40QueYaTraeSuSello_ConservaSuCadenaOriginal()
        {
            var comprobante = EscenarioCFDI.CrearFacturaDosConceptosConIVA(4.0m);
            comprobante.Certificado = Convert.ToBase64String(CSDPrueba.Instancia.ArchivoCER);
            comprobante.NoCertificado = CSDPrueba.NoCertificado;
            comprobante.CadenaOriginal = ComprobanteManager.GenerarCadenaOriginalCadenaXML(comprobante.GenerarXML(forzarActualizacion: true),
                Path.Combine(AppContext.BaseDirectory, "SAT", "v40", "cadenaoriginal.xslt"));
            using (RSA llave = CSDPrueba.Instancia.Certificado.GetRSAPrivateKey())
                comprobante.Sello = Convert.ToBase64String(llave.SignData(Encoding.UTF8.GetBytes(comprobante.CadenaOriginal), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
            comprobante.GenerarXML(forzarActualizacion: true);
            string cadena = comprobante.CadenaOriginal;
            pac.EstablecerSesion();

            RespuestaWSPAC respuesta = new STFinkok(null) { IgnorarActualizarComprobanteSEFEL = true }.Timbrar(ref comprobante);

            Assert.False(respuesta.HuboError, respuesta.Mensaje);
            Assert.Equal(cadena, comprobante.CadenaOriginal);
        }

        [Fact]
        public void ObtenerSolicitudesCancelacionSAT_ListaLaCancelacionQueEsperaAlReceptor()
        {
            ComprobanteManager.VerificarRegistroCliente(new Emisor { RFC = PacStandInFixture.RfcReceptor });
            string xml = pac.Timbrar(2320m).XmlComprobante;
            var (cer, key) = pac.CerKeyPemEmisor();
            string datos = UtileriasCore.SerializarJson(new DatosComprobante { Id = 16, Serie = "PAC", Folio = "16", TipoDocumento = Enums.TipoDocumento.Factura, EmisorRFC = PacStandInFixture.RfcEmisor, UUID = Uuid(xml) });
            Assert.False(ComprobanteManagerNetX.CancelarFinkok(datos, "02", null, PacStandInFixture.UsuarioPAC, PacStandInFixture.ContraseniaPAC, cer, key).HuboError);

            Assert.Contains(Uuid(xml), ComprobanteManager.ObtenerSolicitudesCancelacionSAT(PacStandInFixture.RfcReceptor));
        }

        [Fact]
        public void ObtenerSolicitudesCancelacionSAT_RFCNoRegistradoEnElPAC_LanzaElErrorDelPAC()
        {
            var error = Assert.Throws<Exception>(() => ComprobanteManager.ObtenerSolicitudesCancelacionSAT("XOJI740919U48"));

            Assert.Equal("Error de PAC: El RFC del receptor no se encuentra registrado", error.Message);
        }

        [Fact]
        public void GenerarReporte_CuentaLosTimbresDelEmisorEnElPeriodo()
        {
            ComprobanteManager.VerificarRegistroCliente(new Emisor { RFC = PacStandInFixture.RfcEmisor });
            var finkok = new STFinkok(null);
            DateTime desde = DateTime.Today, hasta = DateTime.Now.AddMinutes(5);
            int antes = finkok.GenerarReporte(desde, hasta, PacStandInFixture.RfcEmisor, out string error).Length;
            Assert.Equal(string.Empty, error);

            string uuid = Uuid(pac.Timbrar(580m).XmlComprobante);
            pac.Timbrar(1160m);

            var filas = finkok.GenerarReporte(desde, hasta, PacStandInFixture.RfcEmisor, out error);
            Assert.Equal(antes + 2, filas.Length);
            var fila = Assert.Single(filas, f => f.uuid == uuid);
            Assert.Equal((PacStandInFixture.RfcEmisor, 580m), (fila.taxpayer_id, fila.total));
            Assert.InRange(fila.date.Value, desde, hasta);
        }

        [Fact]
        public void ObtenerYFirmarContratoPAC_ElPACAceptaElContratoFirmadoConElCertificadoDelEmisor()
        {
            var empresa = new DatosEmpresaFirmaContrato { Nombre = "ESCUELA KEMPER URGATE", RFC = PacStandInFixture.RfcEmisor, Direccion = "Avenida Universidad 100, Aguascalientes" };

            Tuple<bool, string, string> contrato = ComprobanteManager.ObtenerContratoPAC(empresa);
            Assert.True(contrato.Item1, contrato.Item2);
            Assert.Contains(PacStandInFixture.RfcEmisor, contrato.Item2);

            Tuple<bool, string> firma = ComprobanteManager.FirmarContratoPAC(PacStandInFixture.RfcEmisor, contrato.Item2, contrato.Item3, pac.RutaPfxEmisor);
            Assert.True(firma.Item1, firma.Item2);
            Assert.Equal($"Contrato firmado correctamente para el RFC {PacStandInFixture.RfcEmisor}", firma.Item2);
        }
    }
}
