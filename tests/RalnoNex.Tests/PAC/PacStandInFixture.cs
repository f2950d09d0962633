using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using RalnoNex.Clases;
using RalnoNex.Clases.POCOS;
using RalnoNex.Clases.Sistema;
using RalnoNex.Enums;
using RalnoNex.Tests.Core;
using Xunit;

namespace RalnoNex.Tests.Pac
{
    /// <summary>
    /// Las pruebas del PAC comparten el stand-in y el estado estático de la sesión: corren solas, una tras otra.
    /// </summary>
    [CollectionDefinition(Nombre, DisableParallelization = true)]
    public class PacStandInColeccion : ICollectionFixture<PacStandInFixture>
    {
        public const string Nombre = "PAC stand-in";
    }

    /// <summary>
    /// Arranca el stand-in del PAC (stubs/Pac) en un puerto libre de 127.0.0.1 con las hojas XSLT de la salida de la
    /// librería, guarda el CSD de prueba del emisor en .pfx y deja la sesión como la deja quien usa la librería, con
    /// ComprobanteManager.UrlBasePAC apuntando al stand-in.
    /// </summary>
    public class PacStandInFixture : IDisposable
    {
        public const string RfcEmisor = CSDPrueba.RFC;
        public const string RfcReceptor = "URE180429TM6";
        public const string UsuarioPAC = "usuario.pruebas@correo.example";
        public const string ContraseniaPAC = "CONTRASENIA_PRUEBAS";

        private readonly Sustituto pac;
        private int folio;

        public string Url { get; }

        /// <summary>
        /// El CSD de prueba del emisor (CSDPrueba) en .pfx sin contraseña, como lo pide la firma del contrato
        /// </summary>
        public string RutaPfxEmisor { get; }

        public PacStandInFixture()
        {
            pac = new Sustituto("Pac", @"^Pac escuchando en (http://127\.0\.0\.1:\d+)/", "0", Path.Combine(AppContext.BaseDirectory, "SAT"));
            Url = pac.Escucha;

            RutaPfxEmisor = Path.Combine(Path.GetTempPath(), $"csd-{Guid.NewGuid()}.pfx");
            File.WriteAllBytes(RutaPfxEmisor, CSDPrueba.Instancia.Certificado.Export(X509ContentType.Pkcs12));

            EstablecerSesion();
        }

        /// <summary>
        /// Sesión de un usuario que trabaja con el PAC Finkok en producción, con los servicios en el stand-in
        /// </summary>
        public void EstablecerSesion()
        {
            SesionManager.EstablecerConfiguracion(new ConfiguracionPrueba { ModoDebug = false, Entorno = Entorno.Produccion, Usuario = new Usuario { IdUsuarioServidor = 1 } });
            ComprobanteManager.VersionCFDIActual = 4.0m;
            ComprobanteManager.UrlBasePAC = Url;
            ComprobanteManager.FuncionObtenerEstatusSATEspecialSTFinkok = null;
            ComprobanteManager.FuncionObtenerXMLDesdePACPorUUIDEspecialSTFinkok = null;
            ComprobanteManager.FuncionObtenerSolicitudesCancelacionSATFinkok = null;
            ComprobanteManager.FuncionObtenerContratoEspecialSTFinkok = null;
            ComprobanteManager.FuncionFirmarContratoEspecialSTFinkok = null;
        }

        /// <summary>
        /// Líneas que el stand-in escribió ("operación dato detalle") que contienen el texto dado. Su salida se lee
        /// aparte y llega después de la respuesta: se espera (hasta 10 s) a que haya al menos las esperadas.
        /// </summary>
        public List<string> Bitacora(string texto, int esperadas)
        {
            var limite = DateTime.UtcNow.AddSeconds(10);
            List<string> lineas;
            while ((lineas = pac.Bitacora().Where(linea => linea.Contains(texto)).ToList()).Count < esperadas && DateTime.UtcNow < limite)
                Thread.Sleep(20);
            return lineas;
        }

        /// <summary>
        /// Un CFDI 4.0 del emisor al receptor por el total dado, sellado con el CSD del emisor sobre la cadena original
        /// que arma la librería; con alterarTrasSellar el total se cambia después de sellar, y con sustituyeA el CFDI
        /// lleva la relación 04 (sustitución) al UUID dado.
        /// </summary>
        public string CfdiSellado(decimal total, bool alterarTrasSellar = false, string sustituyeA = null)
        {
            decimal subTotal = Math.Round(total / 1.16m, 2);
            string xml = Plantilla
                .Replace("{Relacionados}", sustituyeA == null ? "" : $"<cfdi:CfdiRelacionados TipoRelacion=\"04\"><cfdi:CfdiRelacionado UUID=\"{sustituyeA}\"/></cfdi:CfdiRelacionados>")
                .Replace("{Folio}", Interlocked.Increment(ref folio).ToString())
                .Replace("{Fecha}", DateTime.Now.AddMinutes(-5).ToString("yyyy-MM-ddTHH:mm:ss"))
                .Replace("{NoCertificado}", CSDPrueba.NoCertificado)
                .Replace("{Certificado}", Convert.ToBase64String(CSDPrueba.Instancia.Certificado.RawData))
                .Replace("{RfcEmisor}", RfcEmisor)
                .Replace("{RfcReceptor}", RfcReceptor)
                .Replace("{SubTotal}", subTotal.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture))
                .Replace("{Iva}", (total - subTotal).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture))
                .Replace("{Total}", total.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));

            string cadena = ComprobanteManager.GenerarCadenaOriginalCadenaXML(xml, Path.Combine(AppContext.BaseDirectory, "SAT", "v40", "cadenaoriginal.xslt"));
            using (RSA llave = CSDPrueba.Instancia.Certificado.GetRSAPrivateKey())
            {
                string sello = Convert.ToBase64String(llave.SignData(Encoding.UTF8.GetBytes(cadena), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
                xml = xml.Replace("Sello=\"\"", $"Sello=\"{sello}\"");
            }
            if (alterarTrasSellar)
                xml = xml.Replace($"Total=\"{total.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture)}\"", $"Total=\"{(total + 1).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture)}\"");
            return xml;
        }

        /// <summary>
        /// Timbra con ComprobanteManagerNetX.TimbrarFinkok (registro del emisor y stamp), lo que la aplicación de
        /// escritorio delega al servidor; el camino de ComprobanteManager.Timbrar sella con openssl (.bat) en 4.0.
        /// </summary>
        public RespuestaWSPACBase Timbrar(decimal total, bool alterarTrasSellar = false, string sustituyeA = null)
        {
            return ComprobanteManagerNetX.TimbrarFinkok(Encoding.UTF8.GetBytes(CfdiSellado(total, alterarTrasSellar, sustituyeA)), UsuarioPAC, ContraseniaPAC, RfcEmisor);
        }

        /// <summary>
        /// El certificado y la llave del emisor como los deja el .bat de openssl de STFinkok para cancelar: el
        /// certificado en PEM precedido de la llave pública (x509 -pubkey) y la llave cifrada con 3DES con la
        /// contraseña de la cuenta del PAC (rsa -des3).
        /// </summary>
        public (byte[] Cer, byte[] Key) CerKeyPemEmisor()
        {
            using (RSA llave = CSDPrueba.Instancia.Certificado.GetRSAPrivateKey())
            {
                string cer = llave.ExportSubjectPublicKeyInfoPem() + "\n" + CSDPrueba.Instancia.Certificado.ExportCertificatePem() + "\n";
                string key = llave.ExportEncryptedPkcs8PrivateKeyPem(ContraseniaPAC, new PbeParameters(PbeEncryptionAlgorithm.TripleDes3KeyPkcs12, HashAlgorithmName.SHA1, 2048));
                return (Encoding.UTF8.GetBytes(cer), Encoding.UTF8.GetBytes(key));
            }
        }

        public void Dispose()
        {
            pac.Dispose();
            File.Delete(RutaPfxEmisor);
            ComprobanteManager.UrlBasePAC = null;
        }

        private const string Plantilla = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"
            + "<cfdi:Comprobante xmlns:cfdi=\"http://www.sat.gob.mx/cfd/4\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\""
            + " xsi:schemaLocation=\"http://www.sat.gob.mx/cfd/4 http://www.sat.gob.mx/sitio_internet/cfd/4/cfdv40.xsd\""
            + " Version=\"4.0\" Serie=\"PAC\" Folio=\"{Folio}\" Fecha=\"{Fecha}\" Sello=\"\" FormaPago=\"01\" NoCertificado=\"{NoCertificado}\""
            + " Certificado=\"{Certificado}\" SubTotal=\"{SubTotal}\" Moneda=\"MXN\" Total=\"{Total}\" TipoDeComprobante=\"I\""
            + " Exportacion=\"01\" MetodoPago=\"PUE\" LugarExpedicion=\"20000\">{Relacionados}"
            + "<cfdi:Emisor Rfc=\"{RfcEmisor}\" Nombre=\"ESCUELA KEMPER URGATE\" RegimenFiscal=\"601\"/>"
            + "<cfdi:Receptor Rfc=\"{RfcReceptor}\" Nombre=\"UNIVERSIDAD ROBOTICA ESPANOLA\" DomicilioFiscalReceptor=\"86991\" RegimenFiscalReceptor=\"601\" UsoCFDI=\"G03\"/>"
            + "<cfdi:Conceptos><cfdi:Concepto ClaveProdServ=\"84111506\" Cantidad=\"1\" ClaveUnidad=\"E48\" Descripcion=\"Servicio de facturacion\""
            + " ValorUnitario=\"{SubTotal}\" Importe=\"{SubTotal}\" ObjetoImp=\"02\"><cfdi:Impuestos><cfdi:Traslados>"
            + "<cfdi:Traslado Base=\"{SubTotal}\" Impuesto=\"002\" TipoFactor=\"Tasa\" TasaOCuota=\"0.160000\" Importe=\"{Iva}\"/>"
            + "</cfdi:Traslados></cfdi:Impuestos></cfdi:Concepto></cfdi:Conceptos>"
            + "<cfdi:Impuestos TotalImpuestosTrasladados=\"{Iva}\"><cfdi:Traslados>"
            + "<cfdi:Traslado Base=\"{SubTotal}\" Impuesto=\"002\" TipoFactor=\"Tasa\" TasaOCuota=\"0.160000\" Importe=\"{Iva}\"/>"
            + "</cfdi:Traslados></cfdi:Impuestos></cfdi:Comprobante>";
    }
}
