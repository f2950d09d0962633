using System;
using System.Net;
using System.Security;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

namespace TorroRia {
    /// <summary>
    /// Llaves privadas del emisor (archivo .key del SAT, PKCS#8 cifrado en DER) para el sellado
    /// local.
    /// </summary>
    public static class opensslkey
    {
        /// <summary>
        /// Descifra la llave privada PKCS#8 (DER) con su contraseña. Regresa null si la contraseña
        /// no corresponde o la llave no se puede leer.
        /// </summary>
        public static RSACryptoServiceProvider DecodeEncryptedPrivateKeyInfo(byte[] encpkcs8, SecureString secpswd)
        {
            if (encpkcs8 == null || secpswd == null)
                return null;

            try
            {
                using (RSA rsa = RSA.Create())
                {
                    rsa.ImportEncryptedPkcs8PrivateKey(new NetworkCredential(string.Empty, secpswd).Password, encpkcs8, out _);

                    RSACryptoServiceProvider rsaCsp = new RSACryptoServiceProvider();
                    rsaCsp.ImportParameters(rsa.ExportParameters(true));
                    return rsaCsp;
                }
            }
            catch (CryptographicException)
            {
                return null;
            }
        }

        /// <summary>
        /// Regresa el contenido base64 de una llave privada en formato PEM, sin encabezado, pie ni
        /// saltos de línea.
        /// </summary>
        public static string ObtenerLlavePrivada(string pem)
        {
            if (string.IsNullOrEmpty(pem))
                return string.Empty;

            string sinEncabezados = Regex.Replace(pem, "-----(BEGIN|END)[^-]*-----", string.Empty);
            return Regex.Replace(sinEncabezados, @"\s", string.Empty);
        }
    }
}
