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
        byte[] bytes = Encoding.UTF8.GetBytes(initVector);
        byte[] bytes2 = Encoding.UTF8.GetBytes(Text);
        byte[] bytes3 = new PasswordDeriveBytes(key, null).GetBytes(32);
        ICryptoTransform transform = new RijndaelManaged
        {
            Mode = CipherMode.CBC
        }.CreateEncryptor(bytes3, bytes);
        MemoryStream memoryStream = new MemoryStream();
        CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
        cryptoStream.Write(bytes2, 0, bytes2.Length);
        cryptoStream.FlushFinalBlock();
        byte[] inArray = memoryStream.ToArray();
        memoryStream.Close();
        cryptoStream.Close();
        return Convert.ToBase64String(inArray);
    }

    public static string Decrypt(string EncryptedText)
    {
        string result = string.Empty;
        byte[] bytes = Encoding.ASCII.GetBytes(initVector);
        byte[] array = Convert.FromBase64String(EncryptedText);
        using (PasswordDeriveBytes passwordDeriveBytes = new PasswordDeriveBytes(key, null))
        {
            byte[] bytes2 = passwordDeriveBytes.GetBytes(32);
            using (RijndaelManaged rijndaelManaged = new RijndaelManaged
            {
                Mode = CipherMode.CBC
            })
            {
                using (ICryptoTransform transform = rijndaelManaged.CreateDecryptor(bytes2, bytes))
                {
                    using (MemoryStream stream = new MemoryStream(array))
                    {
                        using (CryptoStream stream2 = new CryptoStream(stream, transform, CryptoStreamMode.Read))
                        {
                            result = new StreamReader(stream2, Encoding.UTF8).ReadToEnd();
                            stream.Close();
                            stream2.Close();
                        }
                    }
                }
            }
        }

        return result;
    }

    public static string Base64Decode(string base64EncodedData)
    {
        byte[] bytes = Convert.FromBase64String(base64EncodedData);
        return Encoding.UTF8.GetString(bytes);
    }

    public static string ObtenerMD5(string str)
    {
        MD5 mD = MD5.Create();
        ASCIIEncoding aSCIIEncoding = new ASCIIEncoding();
        byte[] array = null;
        StringBuilder stringBuilder = new StringBuilder();
        array = mD.ComputeHash(aSCIIEncoding.GetBytes(str));
        for (int i = 0; i < array.Length; i++)
        {
            stringBuilder.AppendFormat("{0:x2}", array[i]);
        }

        return stringBuilder.ToString();
    }
}
