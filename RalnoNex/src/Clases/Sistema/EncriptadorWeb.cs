/*
 * Encrypts text to Base64 and decrypts it back with Rijndael in CBC mode, using a key derived from
 * a fixed password and a constant IV, so the same input always gives the same ciphertext. Decrypt
 * only reverses Encrypt because both build the same key and IV the same way. The class also offers
 * plain Base64-to-text decoding and MD5 hashing to lowercase hex.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace RalnoNex.Clases.Sistema;


public static class EncriptadorWeb
{
    private const string initVector = "df6e7075e90042fc";

    private static string key = Constantes.ContraseniaWEB;

    private const int keysize = 256;

    private static int Keysize = 128;

    private static int DerivationIterations = 1000;


    public static string Encrypt(string Text)
    {
        byte[] initVectorBytes = Encoding.UTF8.GetBytes(initVector);
        byte[] textBytes = Encoding.UTF8.GetBytes(Text);
        // With no salt, PasswordDeriveBytes yields the same 32 bytes on every call, giving a
        // 256-bit key that Decrypt can recreate.
        byte[] keyBytes = new PasswordDeriveBytes(key, null).GetBytes(32);
        ICryptoTransform transform = new RijndaelManaged
        {
            Mode = CipherMode.CBC
        }.CreateEncryptor(keyBytes, initVectorBytes);
        MemoryStream memoryStream = new MemoryStream();
        CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
        cryptoStream.Write(textBytes, 0, textBytes.Length);
        // FlushFinalBlock writes the padded last block; without it, ToArray would miss the
        // trailing ciphertext.
        cryptoStream.FlushFinalBlock();
        byte[] cipherTextBytes = memoryStream.ToArray();
        memoryStream.Close();
        cryptoStream.Close();
        return Convert.ToBase64String(cipherTextBytes);
    }

    public static string Decrypt(string EncryptedText)
    {
        string result = string.Empty;
        byte[] initVectorBytes = Encoding.ASCII.GetBytes(initVector);
        // Input that is not valid Base64 throws FormatException here; a wrong key or corrupted
        // data throws when the padding is checked during the read.
        byte[] cipherTextBytes = Convert.FromBase64String(EncryptedText);
        using (PasswordDeriveBytes passwordDeriveBytes = new PasswordDeriveBytes(key, null))
        {
            byte[] keyBytes = passwordDeriveBytes.GetBytes(32);
            using (RijndaelManaged rijndaelManaged = new RijndaelManaged
            {
                Mode = CipherMode.CBC
            })
            {
                using (ICryptoTransform transform = rijndaelManaged.CreateDecryptor(keyBytes, initVectorBytes))
                {
                    using (MemoryStream memoryStream = new MemoryStream(cipherTextBytes))
                    {
                        using (CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Read))
                        {
                            // Reads the decrypted bytes as UTF-8, matching the encoding Encrypt
                            // used for the plaintext.
                            result = new StreamReader(cryptoStream, Encoding.UTF8).ReadToEnd();
                            memoryStream.Close();
                            cryptoStream.Close();
                        }
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Only decodes Base64 to UTF-8 text, with no decryption, so it cannot read Encrypt's output.
    /// </summary>
    public static string Base64Decode(string base64EncodedData)
    {
        byte[] bytes = Convert.FromBase64String(base64EncodedData);
        return Encoding.UTF8.GetString(bytes);
    }

    public static string ObtenerMD5(string str)
    {
        MD5 md5 = MD5.Create();
        ASCIIEncoding asciiEncoding = new ASCIIEncoding();
        byte[] hash = null;
        StringBuilder stringBuilder = new StringBuilder();
        // Hashes the ASCII bytes, so every non-ASCII character becomes '?' and different strings
        // can produce the same hash.
        hash = md5.ComputeHash(asciiEncoding.GetBytes(str));
        for (int i = 0; i < hash.Length; i++)
        {
            // "x2" writes each of the 16 hash bytes as two lowercase hex digits, giving a
            // 32-character result.
            stringBuilder.AppendFormat("{0:x2}", hash[i]);
        }

        return stringBuilder.ToString();
    }
}
