using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using RalnoNex.Clases;
using RalnoNex.Clases.Sistema;
using RalnoNex.Enums;
using RalnoNex.Interfaces;
using RalnoNex.SAT.v33;
using Xunit;

namespace RalnoNex.Tests.Core
{
    /// <summary>
    /// Las pruebas del núcleo CFDI cambian estado estático de la librería (SesionManager,
    /// ComprobanteManager.VersionCFDIActual): corren juntas y sin otras pruebas en paralelo.
    /// </summary>
    [CollectionDefinition(Nombre, DisableParallelization = true)]
    public class ColeccionNucleoCFDI
    {
        public const string Nombre = "NucleoCFDI";
    }

    /// <summary>
    /// La configuración que el programa que usa la librería le entrega a SesionManager: valores
    /// fijos (modo, entorno y usuario a elección de quien la crea), y lo que SesionManager manda
    /// guardar queda a la vista.
    /// </summary>
    internal sealed class ConfiguracionPrueba : IConfiguracion
    {
        public Usuario Usuario { get; init; }
        public bool ModoDebug { get; init; } = true;
        public Entorno Entorno { get; init; } = Entorno.Desarrollo;
        public PAC PACSeleccionado => PAC.PACFk10852;
        public bool EsConexionLocal => true;
        public string SEFELConnectionString => "Server=127.0.0.1;Database=RENDALOR;User Id=sa;Password=x";
        public string SEFELServidorConnectionString => "Server=127.0.0.1;Database=RENDALORServidor;User Id=sa;Password=x";
        public string SEFELConnectionStringUsuario => null;
        public string SEFELServidorConnectionStringUsuario => null;
        public bool MSDTCConfigurado => true;
        public string EmailContrasenia => "secreto";
        public string EmailCorreo => "facturas@empresa.mx";
        public byte EmailIdModoAtachImagenes => 1;
        public int EmailPuerto => 587;
        public string EmailServidorSMTP => "smtp.empresa.mx";
        public bool EmailSSL => true;
        public string EmailUsuario => "facturas";
        public double TimbresMaximo => 500;
        public double TimbresOptimo => 100;
        public double TimbresMinimo => 10;
        public string TimbresCorreoNotiMinimo => "avisos@empresa.mx";
        public bool TimbresNotificarMinimo => true;
        public string GuidUsuarioServidor => "6f9619ff-8b86-d011-b42d-00c04fc964ff";
        public bool RDLCRepComprobantePredeterminado => true;
        public string ArchivoRepComprobanteRDLC => null;
        public bool RDLCRepPedidoPredeterminado => true;
        public string ArchivoRepPedidoRDLC => null;
        public bool RDLCRepCotizacionPredeterminado => true;
        public string ArchivoRepCotizacionRDLC => null;
        public string ConsumoTimbrePendiente => null;
        public string ConfigWSFEM => null;
        public string CorreoSoporte => "soporte@empresa.mx";

        public object[] DatosCorreoGuardados { get; private set; }

        public void LlenarSesionManager()
        {
            SesionManager.LlenarPropiedades(this);
            SesionManager.Usuario = Usuario;
        }

        public void LlenarSesionManager(object contexto) => LlenarSesionManager();
        public void EstablecerContexto(object contexto) { }
        public void GuardarConfigTimbres(double timbresMaximo, double timbresMinimo, double timbresOptimo, bool notificarTimbresMinimo, string correoNotiTimbresMinimo) { }
        public void GuardarConsumoTimbrePendiente(string consumoTimbrePendiente) { }
        public void GuardarDatosCorreo(string correo, string usuario, string contrasenia, string servidorSMTP, bool sSL, int puerto, byte modoAtachImagenes)
            => DatosCorreoGuardados = new object[] { correo, usuario, contrasenia, servidorSMTP, sSL, puerto, modoAtachImagenes };
        public void GuardarConfigWSFEM(string configWSFEM) { }
        public void GuardarMSDTCConfigurado(bool mSDTCConfigurado) { }
        public void GuardarConexiones(bool esConexionLocal, string cadenaConexion, string cadenaConexionServidor) { }
        public void GuardarConfigUsuarioServidor(string guidUsuarioServidor, PAC pAC) { }
        public void GuardarConfigRDLC(bool rDLCRepComprobantePredeterminado, string archivoRepComprobanteRDLC, bool rDLCRepPedidoPredeterminado, string archivoRepPedidoRDLC, bool rDLCRepCotizacionPredeterminado, string archivoRepCotizacionRDLC, string nombreArchivoComp = null, string nombreArchivoPed = null, string nombreArchivoCot = null) { }
        public void GuardarSEFELConnectionString(string cadenaConexionP) { }
    }

    /// <summary>
    /// CSD de prueba hecho como los del SAT: RSA 2048, el RFC y la CURP en x500UniqueIdentifier
    /// (2.5.4.45) y serialNumber (2.5.4.5) del sujeto, una sucursal en OU, número de serie de 20
    /// dígitos en ASCII; .cer en DER y .key PKCS#8 cifrado en DER.
    /// </summary>
    internal sealed class CSDPrueba
    {
        public const string RFC = "EKU9003173C9";
        public const string Contrasenia = "12345678a";
        public const string NoCertificado = "30001000000500003416";

        public byte[] ArchivoCER { get; }
        public byte[] ArchivoKEY { get; }
        /// <summary>El certificado del .cer con su llave privada.</summary>
        public X509Certificate2 Certificado { get; }
        /// <summary>Un certificado de FIEL de la misma persona: el sujeto sin sucursal (OU).</summary>
        public byte[] ArchivoCERFIEL { get; }

        private static readonly Lazy<CSDPrueba> instancia = new Lazy<CSDPrueba>(() => new CSDPrueba());
        public static CSDPrueba Instancia => instancia.Value;

        private CSDPrueba()
        {
            using (RSA rsa = RSA.Create(2048))
            {
                ArchivoCER = CrearCertificado(rsa, "Sucursal Matriz");
                ArchivoCERFIEL = CrearCertificado(rsa, null);
                ArchivoKEY = rsa.ExportEncryptedPkcs8PrivateKey(Contrasenia, new PbeParameters(PbeEncryptionAlgorithm.Aes256Cbc, HashAlgorithmName.SHA256, 2048));
                using (X509Certificate2 publico = X509CertificateLoader.LoadCertificate(ArchivoCER))
                {
                    Certificado = publico.CopyWithPrivateKey(rsa);
                }
            }
        }

        private static byte[] CrearCertificado(RSA rsa, string sucursal)
        {
            var sujeto = new X500DistinguishedNameBuilder();
            sujeto.AddCommonName("ESCUELA KEMPER URGATE SA DE CV");
            sujeto.AddOrganizationName("ESCUELA KEMPER URGATE SA DE CV");
            sujeto.Add("2.5.4.45", RFC + " / XIQB891116QE4");
            sujeto.Add("2.5.4.5", " / XIQB891116MGRMZR05");
            if (sucursal != null)
            {
                sujeto.AddOrganizationalUnitName(sucursal);
            }
            var nombre = sujeto.Build();
            var solicitud = new CertificateRequest(nombre, rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            using (X509Certificate2 certificado = solicitud.Create(nombre, X509SignatureGenerator.CreateForRSA(rsa, RSASignaturePadding.Pkcs1),
                DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(4), Encoding.ASCII.GetBytes(NoCertificado)))
            {
                return certificado.Export(X509ContentType.Cert);
            }
        }
    }

    /// <summary>
    /// Arma los comprobantes como lo hace quien llama a la librería: sesión establecida, emisor,
    /// receptor y conceptos.
    /// </summary>
    internal static class EscenarioCFDI
    {
        public static string RutaXSLT33 => Path.Combine(AppContext.BaseDirectory, "SAT", "v33", "cadenaoriginal_3_3.xslt");

        /// <summary>
        /// Establece la sesión con la configuración de prueba y fija la versión de CFDI: cada prueba la deja como la
        /// necesita, sea cual sea la que dejó la prueba anterior.
        /// </summary>
        public static void IniciarSesion(decimal versionCFDI)
        {
            SesionManager.EstablecerConfiguracion(new ConfiguracionPrueba());
            ComprobanteManager.VersionCFDIActual = versionCFDI;
        }

        public static Emisor CrearEmisor()
        {
            var emisor = new Emisor(c_RegimenFiscal.GeneralDeLeyPersonasMorales, new Ubicacion(true) { CodigoPostal = "64000" })
            {
                RFC = CSDPrueba.RFC,
                Nombre = "ESCUELA KEMPER URGATE"
            };
            return emisor;
        }

        /// <summary>Factura (I) en MXN a un receptor moral, sin conceptos.</summary>
        public static ComprobanteObj CrearFactura(decimal versionCFDI)
        {
            IniciarSesion(versionCFDI);
            var comprobante = new ComprobanteObj(CrearEmisor());
            comprobante.Receptor.RFC = "IIA040805DZ4";
            comprobante.Receptor.Nombre = "INDISTRIA ILUMINADORA DE ALMACENES";
            comprobante.Receptor.RegimenFiscal = c_RegimenFiscal.GeneralDeLeyPersonasMorales;
            comprobante.Receptor.UsoCFDI = c_UsoCFDI.G03;
            comprobante.Receptor.Domicilio = new Ubicacion { CodigoPostal = "62661" };
            comprobante.UsoCFDI = c_UsoCFDI.G03;
            comprobante.TipoDeComprobante = c_TipoDeComprobante.I;
            comprobante.Serie = "A";
            comprobante.Folio = "15";
            return comprobante;
        }

        public static Concepto CrearConcepto(decimal cantidad, decimal valorUnitario, string descripcion, params (TipoImpuesto tipo, decimal tasa)[] impuestos)
        {
            var concepto = new Concepto(cantidad, "Pieza", descripcion, 0, valorUnitario) { ClaveProdServ = "01010101", ClaveUnidad = "H87" };
            foreach (var impuesto in impuestos)
            {
                concepto.TasasImpuesto.Add(Tuple.Create(impuesto.tipo, impuesto.tasa, 0m));
            }
            return concepto;
        }

        /// <summary>La factura de dos conceptos con IVA 16%: 2 x 100.00 y 3 x 33.33.</summary>
        public static ComprobanteObj CrearFacturaDosConceptosConIVA(decimal versionCFDI)
        {
            var comprobante = CrearFactura(versionCFDI);
            comprobante.Conceptos.Add(CrearConcepto(2, 100m, "Producto A", (TipoImpuesto.IVA, 16m)));
            comprobante.Conceptos.Add(CrearConcepto(3, 33.33m, "Producto B", (TipoImpuesto.IVA, 16m)));
            comprobante.ActualizarTotalesEImpuestos();
            return comprobante;
        }

        public static XmlDocument Cargar(string xml)
        {
            var documento = new XmlDocument();
            documento.LoadXml(xml);
            return documento;
        }

        public static XmlNamespaceManager Prefijos(XmlDocument documento)
        {
            var prefijos = new XmlNamespaceManager(documento.NameTable);
            prefijos.AddNamespace("cfdi", documento.DocumentElement.NamespaceURI);
            return prefijos;
        }

        public static string Atributo(XmlDocument documento, string xpath, string atributo)
        {
            var nodo = (XmlElement)documento.SelectSingleNode(xpath, Prefijos(documento));
            Assert.NotNull(nodo);
            return nodo.HasAttribute(atributo) ? nodo.GetAttribute(atributo) : null;
        }

        public static string[] Valores(XmlDocument documento, string xpath, string atributo)
            => documento.SelectNodes(xpath, Prefijos(documento)).Cast<XmlElement>().Select(nodo => nodo.GetAttribute(atributo)).ToArray();
    }
}
