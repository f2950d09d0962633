using System;
using System.Collections.Generic;
using RalnoNex.Clases;
using RalnoNex.Clases.Sistema;
using RalnoNex.Enums;
using StbImageSharp;
using Xunit;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

namespace RalnoNex.Tests.Core
{
    /// <summary>
    /// Utilerías de ComprobanteManager que usan la factura y su representación: RFC, código QR,
    /// motivos de cancelación.
    /// </summary>
    [Collection(ColeccionNucleoCFDI.Nombre)]
    public class ComprobanteManagerTests
    {
        [Theory]
        [InlineData("EKU9003173C9", true)]     // persona moral, 12
        [InlineData("XIQB891116QE4", true)]    // persona física, 13
        [InlineData("ÑA&850101AB1", true)]     // Ñ y & en el nombre
        [InlineData("eku9003173c9", false)]    // minúsculas
        [InlineData("EKU900317", false)]       // incompleto
        [InlineData("EKU9003173CB", false)]    // dígito verificador no es número ni A
        [InlineData("EKU900317,C9", false)]    // coma en la homoclave
        [InlineData("EKU9003173C9 ", false)]   // espacio sobrante
        public void RFCValido_AceptaSoloElPatronDelSAT(string rfc, bool esperado)
        {
            Assert.Equal(esperado, ComprobanteManager.RFCValido(rfc));
        }

        private static string LeerQR(byte[] png)
        {
            ImageResult imagen = ImageResult.FromMemory(png, ColorComponents.RedGreenBlueAlpha);
            var fuente = new RGBLuminanceSource(imagen.Data, imagen.Width, imagen.Height, RGBLuminanceSource.BitmapFormat.RGBA32);
            Result resultado = new QRCodeReader().decode(new BinaryBitmap(new HybridBinarizer(fuente)));
            Assert.NotNull(resultado);
            return resultado.Text;
        }

        [Fact]
        public void CodigoQR_ComprobanteTimbrado_ImagenConLaURLDeVerificacionDelSAT()
        {
            var comprobante = SelladoTests.CrearFacturaSellada33();
            const string uuid = "5803EB8D-81CD-4557-8719-26632D2FA434";
            // Lo que deja el timbrado (RespuestaWSPAC.AgregarTimbreFiscal): el TFD en el complemento
            comprobante.Complemento = new Complemento(comprobante)
            {
                Items = new List<object> { new TimbreFiscalDigitalObj { UUID = uuid, PAC = PAC.PACFk10852 } }
            };

            byte[] png = ComprobanteManager.ObtenerQRCodeComprobanteTimbrado(comprobante);

            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png[..4]);
            Assert.Equal("https://verificacfdi.facturaelectronica.sat.gob.mx/default.aspx?id=" + uuid
                + "&re=EKU9003173C9&rr=IIA040805DZ4&tt=324.79&fe=" + comprobante.Sello.Substring(comprobante.Sello.Length - 8),
                LeerQR(png));
            Assert.Equal("https://verificacfdi.facturaelectronica.sat.gob.mx/default.aspx?id=" + Guid.Empty
                + "&re=EKU9003173C9&rr=IIA040805DZ4&tt=1234.5&fe=VLi5SGo%3D",
                ComprobanteManager.ObtenerDatosCodigoQRVistaPrevia("EKU9003173C9", "IIA040805DZ4", 1234.50m));
        }

        [Fact]
        public void MotivosDeCancelacion_LosCuatroDelSATYSuTextoPorCodigo()
        {
            var motivos = ComprobanteManager.ObtenerMotivosCancela();

            Assert.Equal(new[] { "01", "02", "03", "04" }, motivos.ConvertAll(motivo => motivo.Key));
            Assert.Equal("Comprobante emitido con errores con relación", motivos[0].Value);
            Assert.Equal("Operación nominativa relacionada en una factura global", motivos[3].Value);
            Assert.Equal("02 - Comprobante emitido con errores sin relación", ComprobanteManager.ObtenerMotivoCancelacionPorCodigo("02"));
            Assert.Throws<InvalidOperationException>(() => ComprobanteManager.ObtenerMotivoCancelacionPorCodigo("05"));
        }
    }
}
