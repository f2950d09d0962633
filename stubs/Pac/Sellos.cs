// Stand-in for the PAC's seal work (part of the Finkok stand-in, see Program.cs): the cadena original of a CFDI
// built with the library's own XSLT (RalnoNex/src/SAT, loaded from where the library keeps them, not copied),
// the check of Comprobante/@Sello against the public key of Comprobante/@Certificado, the PAC's own seal
// (SelloSAT of the TimbreFiscalDigital, acuses) with a key of its own, and the check of the PEM certificate and
// encrypted key a cancellation sends (read with BouncyCastle, which takes both openssl's PKCS#8 and legacy forms).
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml.XPath;
using System.Xml.Xsl;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.OpenSsl;

namespace Pac
{
    public static class Sellos
    {
        /// <summary>
        /// Número del certificado con el que el PAC sella (20 dígitos, como los del SAT)
        /// </summary>
        public const string NoCertificadoPAC = "30001000000500003456";

        private static readonly RSA llavePAC = RSA.Create(2048);
        private static XslCompiledTransform xslt33;
        private static XslCompiledTransform xslt40;

        public static void CargarXslt(string carpetaSAT)
        {
            xslt33 = new XslCompiledTransform();
            xslt33.Load(Path.Combine(carpetaSAT, "v33", "cadenaoriginal_3_3.xslt"));
            xslt40 = new XslCompiledTransform();
            xslt40.Load(Path.Combine(carpetaSAT, "v40", "cadenaoriginal.xslt"));
        }

        /// <summary>
        /// Cadena original del comprobante (CFDI 3.3 o 4.0) con la hoja de la librería
        /// </summary>
        public static string CadenaOriginal(string xml, string version)
        {
            XslCompiledTransform xslt = version == "3.3" ? xslt33 : xslt40;
            var salida = new StringWriter();
            xslt.Transform(new XPathDocument(new StringReader(xml)), null, salida);
            return salida.ToString();
        }

        /// <summary>
        /// True si el sello (base64, RSA-SHA256) corresponde a la cadena con la llave pública del certificado
        /// </summary>
        public static bool VerificarSello(string cadena, string selloBase64, X509Certificate2 certificado)
        {
            byte[] sello;
            try
            {
                sello = Convert.FromBase64String(selloBase64 ?? string.Empty);
            }
            catch (FormatException)
            {
                return false;
            }
            using RSA publica = certificado.GetRSAPublicKey();
            return publica != null && sello.Length > 0
                && publica.VerifyData(Encoding.UTF8.GetBytes(cadena), sello, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        }

        /// <summary>
        /// Sello del PAC (base64, RSA-SHA256) sobre el texto dado
        /// </summary>
        public static string SellarPAC(string texto)
        {
            return Convert.ToBase64String(llavePAC.SignData(Encoding.UTF8.GetBytes(texto), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
        }

        /// <summary>
        /// Lee el certificado (texto PEM, puede traer antes la llave pública) y la llave cifrada con la contraseña
        /// de la cuenta del PAC; regresa el certificado si la llave es la suya, null si no.
        /// </summary>
        public static X509Certificate2 LeerCerKey(byte[] cerPem, byte[] keyPem, string contrasenia)
        {
            try
            {
                string textoCer = Encoding.UTF8.GetString(cerPem ?? Array.Empty<byte>());
                int inicio = textoCer.IndexOf("-----BEGIN CERTIFICATE-----", StringComparison.Ordinal);
                if (inicio < 0)
                    return null;
                var certificado = X509Certificate2.CreateFromPem(textoCer.Substring(inicio));

                object leido = new PemReader(new StringReader(Encoding.UTF8.GetString(keyPem ?? Array.Empty<byte>())), new Contrasenia(contrasenia)).ReadObject();
                var privada = (leido as AsymmetricCipherKeyPair)?.Private as RsaKeyParameters ?? leido as RsaKeyParameters;
                if (privada == null)
                    return null;

                RSAParameters publica = certificado.GetRSAPublicKey().ExportParameters(false);
                return privada.Modulus.ToByteArrayUnsigned().SequenceEqual(publica.Modulus) ? certificado : null;
            }
            catch (Exception ex) when (ex is CryptographicException || ex is IOException || ex is InvalidCipherTextException || ex is PemException || ex is ArgumentException)
            {
                return null;
            }
        }

        private class Contrasenia : IPasswordFinder
        {
            private readonly string valor;

            public Contrasenia(string valor)
            {
                this.valor = valor ?? string.Empty;
            }

            public char[] GetPassword()
            {
                return valor.ToCharArray();
            }
        }
    }
}
