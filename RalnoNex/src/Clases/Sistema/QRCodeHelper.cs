using QRCoder;
using System;

namespace RalnoNex.Clases.Sistema
{
    public static class QRCodeHelper
    {
        /// <summary>
        /// Returns PNG bytes of a QR code at error-correction level M, with each module
        /// pixelsPorModulo pixels square. Empty or whitespace input throws.
        /// </summary>
        public static byte[] ObtenerQRCode(string datos, int pixelsPorModulo = 10)
        {
            if (String.IsNullOrWhiteSpace(datos))
            {
                throw new ArgumentNullException("datos", "La cadena para el código bidimensional está vacía");
            }
            using (QRCodeGenerator qrGenerator = new QRCodeGenerator())
            using (QRCodeData qrCodeData = qrGenerator.CreateQrCode(datos,QRCodeGenerator.ECCLevel.M))
            using (PngByteQRCode pngQrCode = new PngByteQRCode(qrCodeData))
            return pngQrCode.GetGraphic(pixelsPorModulo);
        }
    }
}
