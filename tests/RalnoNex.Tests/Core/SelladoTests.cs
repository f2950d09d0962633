using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using RalnoNex.Clases;
using RalnoNex.Clases.PACS;
using RalnoNex.Clases.Sistema;
using RalnoNex.Enums;
using Xunit;
using static RalnoNex.Tests.Core.EscenarioCFDI;

namespace RalnoNex.Tests.Core
{
    /// <summary>
    /// Sellado en proceso de un CFDI 3.3 (ComprobanteObj.PrepararTimbrado) con el CSD de prueba, y
    /// la lectura del CSD que hace la librería (contraseña, RFC, CSD y no FIEL).
    /// </summary>
    [Collection(ColeccionNucleoCFDI.Nombre)]
    public class SelladoTests
    {
        internal static ComprobanteObj CrearFacturaConCSD(string contrasenia)
        {
            var comprobante = CrearFactura(3.3m);
            var conDescuento = CrearConcepto(2, 100m, "Producto A", (TipoImpuesto.IVA, 16m));
            conDescuento.Descuento = 20m;
            comprobante.Conceptos.Add(conDescuento);
            comprobante.Conceptos.Add(CrearConcepto(3, 33.33m, "Producto B", (TipoImpuesto.IVA, 16m)));
            comprobante.ActualizarTotalesEImpuestos();
            comprobante.Emisor.ArchivoCER = CSDPrueba.Instancia.ArchivoCER;
            comprobante.Emisor.ArchivoKEY = CSDPrueba.Instancia.ArchivoKEY;
            comprobante.Emisor.ContraseniaFIEL = contrasenia;
            return comprobante;
        }

        /// <summary>El comprobante 3.3 sellado en proceso, como lo deja PrepararTimbrado.</summary>
        internal static ComprobanteObj CrearFacturaSellada33()
        {
            var comprobante = CrearFacturaConCSD(CSDPrueba.Contrasenia);
            comprobante.PrepararTimbrado(RutaXSLT33);
            return comprobante;
        }

        [Fact]
        public void SelladoCFDI33_ConCSDDePrueba_ElSelloVerificaConLaLlavePublicaSobreLaCadenaOriginal()
        {
            var comprobante = CrearFacturaSellada33();

            Assert.Equal(CSDPrueba.NoCertificado, comprobante.NoCertificado);
            Assert.Equal(Convert.ToBase64String(CSDPrueba.Instancia.ArchivoCER), comprobante.Certificado);
            Assert.StartsWith("||3.3|A|15|", comprobante.CadenaOriginal);
            Assert.Contains("|" + CSDPrueba.NoCertificado + "|", comprobante.CadenaOriginal);
            using (RSA llavePublica = CSDPrueba.Instancia.Certificado.GetRSAPublicKey())
            {
                Assert.True(llavePublica.VerifyData(Encoding.UTF8.GetBytes(comprobante.CadenaOriginal), Convert.FromBase64String(comprobante.Sello),
                    HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
            }

            // El XML que sale lleva el sello, y su cadena original es la que se selló
            string xmlSellado = comprobante.GenerarXML();
            var xml = Cargar(xmlSellado);
            Assert.Equal(comprobante.Sello, Atributo(xml, "/cfdi:Comprobante", "Sello"));
            Assert.Equal(CSDPrueba.NoCertificado, Atributo(xml, "/cfdi:Comprobante", "NoCertificado"));
            Assert.Equal(comprobante.CadenaOriginal, ComprobanteManager.GenerarCadenaOriginalCadenaXML(xmlSellado, RutaXSLT33));
            // El descuento se resta una sola vez: 299.99 - 20.00 + 44.80
            Assert.Equal("20.00", Atributo(xml, "/cfdi:Comprobante", "Descuento"));
            Assert.Equal("324.79", Atributo(xml, "/cfdi:Comprobante", "Total"));
            Assert.Equal(324.79m, comprobante.Total);
        }

        [Fact]
        public void Sellado_SinLaHojaDeLaCadenaOriginal_FallaSinFirmar()
        {
            var comprobante = CrearFacturaConCSD(CSDPrueba.Contrasenia);
            ComprobanteManager.RutaXSLTActual = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid():N}.xslt");
            try
            {
                Assert.ThrowsAny<Exception>(() => comprobante.PrepararTimbrado(ComprobanteManager.RutaXSLTActual));
                Assert.Null(comprobante.Sello);

                // Sin cadena original no hay qué firmar: falla ahí, sin esperar un sello de openssl
                Exception error = Record.Exception(() => STFinkok.GenerarSelloFinkok(comprobante));
                Assert.NotNull(error);
                Assert.IsNotType<TimeoutException>(error);
            }
            finally
            {
                ComprobanteManager.RutaXSLTActual = null;
            }
        }

        [Fact]
        public void SelloFinkok_SinSelloDeOpenssl_NoDejaLaLlaveEnTemporal()
        {
            var comprobante = CrearFacturaConCSD(CSDPrueba.Contrasenia);
            ComprobanteManager.RutaXSLTActual = RutaXSLT33;
            string llaves = Utilerias.ObtenerRutaActual() + "\\Temporal\\" + CSDPrueba.RFC;
            try
            {
                // Aquí el .bat de openssl no corre: la espera del sello se agota
                Assert.Throws<TimeoutException>(() => STFinkok.GenerarSelloFinkok(comprobante));
                Assert.DoesNotContain(Directory.GetFiles(Path.GetDirectoryName(llaves + ".key")), archivo => archivo.StartsWith(llaves) && archivo.EndsWith(".key"));
            }
            finally
            {
                ComprobanteManager.RutaXSLTActual = null;
            }
        }

        [Fact]
        public void ContraseniaDelCSD_LaIncorrectaSeRechaza()
        {
            Assert.True(ComprobanteManager.ValidarContraseniaSEFEL(CSDPrueba.Contrasenia, CSDPrueba.Instancia.ArchivoKEY));
            Assert.False(ComprobanteManager.ValidarContraseniaSEFEL("otraContrasenia", CSDPrueba.Instancia.ArchivoKEY));

            var comprobante = CrearFacturaConCSD("otraContrasenia");
            Assert.ThrowsAny<Exception>(() => comprobante.PrepararTimbrado(RutaXSLT33));
            Assert.Null(comprobante.Sello);
            Assert.ThrowsAny<Exception>(() => comprobante.ObtenerLlaveCertificado());

            // Con la buena, la llave que se entrega para el sellado 4.0 es la del certificado
            comprobante.Emisor.ContraseniaFIEL = CSDPrueba.Contrasenia;
            using (RSA llave = RSA.Create())
            using (RSA llavePublica = CSDPrueba.Instancia.Certificado.GetRSAPublicKey())
            {
                llave.ImportRSAPrivateKey(Convert.FromBase64String(comprobante.ObtenerLlaveCertificado()), out _);
                Assert.Equal(llavePublica.ExportParameters(false).Modulus, llave.ExportParameters(false).Modulus);
            }
        }

        [Fact]
        public void CertificadoDelCSD_SeReconoceDelRFCYComoCSDNoFIEL()
        {
            string rutaCSD = Path.Combine(Path.GetTempPath(), $"csd_{Guid.NewGuid():N}.cer");
            string rutaFIEL = Path.Combine(Path.GetTempPath(), $"fiel_{Guid.NewGuid():N}.cer");
            try
            {
                File.WriteAllBytes(rutaCSD, CSDPrueba.Instancia.ArchivoCER);
                File.WriteAllBytes(rutaFIEL, CSDPrueba.Instancia.ArchivoCERFIEL);

                Assert.True(ComprobanteManager.VerificarRFCValidoCer(rutaCSD, CSDPrueba.RFC.ToLower()));
                Assert.False(ComprobanteManager.VerificarRFCValidoCer(rutaCSD, "IIA040805DZ4"));
                Assert.True(ComprobanteManager.VerificarCSDYNoFIEL(rutaCSD));
                Assert.False(ComprobanteManager.VerificarCSDYNoFIEL(rutaFIEL));
            }
            finally
            {
                File.Delete(rutaCSD);
                File.Delete(rutaFIEL);
            }
        }
    }
}
