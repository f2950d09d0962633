using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace RalnoNex.Clases.PACS
{
    /// <summary>
    /// Firma documentos XML con el certificado del emisor (firma XMLDSig envuelta), para la firma del contrato con el PAC
    /// </summary>
    public static class SignXmlHelper
    {
        /// <summary>
        /// Firma el XML con el certificado indicado y guarda el documento firmado en la carpeta temporal
        /// </summary>
        /// <param name="xml">Documento XML a firmar</param>
        /// <param name="archivoCer">Ruta del certificado que contiene su llave privada (.pfx sin contraseña)</param>
        /// <param name="rutaTemporal">Carpeta donde se guarda el XML firmado</param>
        /// <param name="nombreArchivo">Nombre del archivo del XML firmado</param>
        /// <returns>Ruta del archivo XML firmado</returns>
        public static string FirmarXml(string xml, string archivoCer, string rutaTemporal, string nombreArchivo)
        {
            X509Certificate2 certificado = new X509Certificate2(archivoCer);

            XmlDocument documento = new XmlDocument { PreserveWhitespace = true };
            documento.LoadXml(xml);

            SignedXml firmaXml = new SignedXml(documento) { SigningKey = certificado.GetRSAPrivateKey() };

            Reference referencia = new Reference(string.Empty);
            referencia.AddTransform(new XmlDsigEnvelopedSignatureTransform());
            firmaXml.AddReference(referencia);

            KeyInfo keyInfo = new KeyInfo();
            keyInfo.AddClause(new KeyInfoX509Data(certificado));
            firmaXml.KeyInfo = keyInfo;

            firmaXml.ComputeSignature();
            documento.DocumentElement.AppendChild(documento.ImportNode(firmaXml.GetXml(), true));

            if (!Directory.Exists(rutaTemporal))
            {
                Directory.CreateDirectory(rutaTemporal);
            }

            string rutaArchivo = rutaTemporal + nombreArchivo;
            documento.Save(rutaArchivo);

            return rutaArchivo;
        }
    }
}
