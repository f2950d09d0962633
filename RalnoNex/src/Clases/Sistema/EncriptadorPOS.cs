/*
 * Encrypts and decrypts strings with Rijndael in CBC mode and hashes strings to MD5 hex. Encrypt
 * and Decrypt derive the same 32-byte key from the fixed key string through PasswordDeriveBytes
 * with no salt and use the same fixed vector. Text therefore round-trips only while key,
 * initVector and keysize stay unchanged. Encrypt returns Base64, and Decrypt expects Base64.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace RalnoNex.Clases.Sistema
{
  public static class EncriptadorPOS
  {
    /// <summary>
    /// 16 characters give 16 bytes, the size an IV must have for Rijndael's default 128-bit block.
    /// </summary>
    private const string initVector = "df9e7075e90041fc";
    /// <summary>
    /// Given in bits: keysize / 8 asks PasswordDeriveBytes for 32 bytes, a 256-bit key.
    /// </summary>
    private const int keysize = 256;

    private static string key = "ENCRYPTION_KEY_PLACEHOLDER";

    public static string Encrypt(string Text)
    {
      // Decrypt reads the vector with ASCII. For these hexadecimal-digit characters, ASCII and
      // UTF-8 give identical bytes, so both methods use the same IV.
      byte[] initVectorBytes = Encoding.UTF8.GetBytes(initVector);
      byte[] textBytes = Encoding.UTF8.GetBytes(Text);
			PasswordDeriveBytes password = new PasswordDeriveBytes(key, null);
			byte[] keyBytes = password.GetBytes(keysize / 8);
      RijndaelManaged rijndaelCipher = new RijndaelManaged
      {
        Mode = CipherMode.CBC
      };

			ICryptoTransform encryptor = rijndaelCipher.CreateEncryptor(keyBytes, initVectorBytes);
			MemoryStream memoryStream = new MemoryStream();
			CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);
			cryptoStream.Write(textBytes, 0, textBytes.Length);
			// FlushFinalBlock pads and writes the last block (PKCS7 by default). It must run
			// before ToArray, or the final bytes would be missing from the result.
			cryptoStream.FlushFinalBlock();
			byte[] cipherTextBytes = memoryStream.ToArray();
			memoryStream.Close();
			cryptoStream.Close();
			return System.Convert.ToBase64String(cipherTextBytes);
		}

		public static string Decrypt(string EncryptedText)
    {
      //Declare variables
      string textDecrypted = string.Empty;

      //Set byte[] values
      byte[] initVectorBytes = Encoding.ASCII.GetBytes(initVector);
      // Throws FormatException when the input is not valid Base64.
      byte[] cipherTextbytes = System.Convert.FromBase64String(EncryptedText);

      //Begin decryption
      using (PasswordDeriveBytes password = new PasswordDeriveBytes(key, null))
      {
        byte[] keyBytes = password.GetBytes(keysize / 8);

        using (RijndaelManaged rijndaelCipher = new RijndaelManaged())
        {
          rijndaelCipher.Mode = CipherMode.CBC;
          using (ICryptoTransform decryptor = rijndaelCipher.CreateDecryptor(keyBytes, initVectorBytes))
          {
            using (MemoryStream memoryStream = new MemoryStream(cipherTextbytes))
            {
              using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
              {
                // Decodes as UTF-8 to match Encrypt. A wrong key or altered data usually surfaces
                // here as a CryptographicException from the padding check.
                textDecrypted = new StreamReader(cryptoStream, Encoding.UTF8).ReadToEnd();
                memoryStream.Close();
                cryptoStream.Close();
              }
            }
          }
        }
      }
      return textDecrypted;
    }

    /// <summary>
    /// Encodes with ASCII before hashing, so every non-ASCII character becomes '?', and "á" and "é"
    /// hash alike. The 16-byte digest comes back as 32 lowercase hex characters.
    /// </summary>
    public static string ObtenerMD5(string str)
    {
      MD5 Md5Encrypt;
      Md5Encrypt = MD5.Create();

      ASCIIEncoding Encode;
      Encode = new ASCIIEncoding();

      byte[] Coding;
      Coding = null;

      StringBuilder CadenaBuilder;
      CadenaBuilder = new StringBuilder();

      Coding = Md5Encrypt.ComputeHash(Encode.GetBytes(str));

      for (int i = 0; i < Coding.Length; i++)
      {
        // "x2" writes each byte as two lowercase hex digits with a leading zero, so byte 10
        // becomes "0a".
        CadenaBuilder.AppendFormat("{0:x2}", Coding[i]);
      }

      return CadenaBuilder.ToString();
    }
  }
}
