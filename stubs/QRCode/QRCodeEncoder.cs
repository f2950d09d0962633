// Stand-in for ThoughtWorks.QRCode (ThoughtWorks.QRCode.Codec.QRCodeEncoder), which is not served here.
// Only the members that Utilerias.GenerarCBBidimensional calls; the QR is made by QRCoder (PNG).
using System;
using System.IO;
using QRCoder;

namespace ThoughtWorks.QRCode.Codec
{
    public class QRCodeEncoder
    {
        public enum ENCODE_MODE { ALPHA_NUMERIC, NUMERIC, BYTE }

        public enum ERROR_CORRECTION { L, M, Q, H }

        /// <summary>QRCoder chooses the encoding mode from the text itself.</summary>
        public ENCODE_MODE QRCodeEncodeMode { get; set; } = ENCODE_MODE.BYTE;

        /// <summary>Pixels per module.</summary>
        public int QRCodeScale { get; set; } = 4;

        /// <summary>QR version (1 to 40); 0 lets the size follow the text.</summary>
        public int QRCodeVersion { get; set; } = 7;

        public ERROR_CORRECTION QRCodeErrorCorrect { get; set; } = ERROR_CORRECTION.M;

        public QRCodeImagen Encode(string content)
        {
            // Same level names in both libraries.
            QRCodeGenerator.ECCLevel nivel = Enum.Parse<QRCodeGenerator.ECCLevel>(QRCodeErrorCorrect.ToString());

            using (QRCodeGenerator generador = new QRCodeGenerator())
            using (QRCodeData datos = generador.CreateQrCode(content, nivel, requestedVersion: QRCodeVersion > 0 ? QRCodeVersion : -1))
            using (PngByteQRCode png = new PngByteQRCode(datos))
            {
                return new QRCodeImagen(png.GetGraphic(QRCodeScale));
            }
        }
    }

    /// <summary>
    /// The encoded QR (ThoughtWorks returns a Bitmap); callers only save it to a file, as PNG.
    /// </summary>
    public class QRCodeImagen
    {
        private readonly byte[] png;

        public QRCodeImagen(byte[] png)
        {
            this.png = png;
        }

        public void Save(string filename)
        {
            File.WriteAllBytes(filename, png);
        }
    }
}
