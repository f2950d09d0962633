using System;
using System.Security.Cryptography;
using RalnoNex.Clases.Sistema;
using Xunit;

namespace RalnoNex.Tests.Base
{
    public class EncriptadoresTests
    {
        [Fact]
        public void EncriptadorPOS_CifraYDescifraLaMismaCadena()
        {
            string cifrado = EncriptadorPOS.Encrypt("Llave de licencia ñáé 123");

            Assert.NotEqual("Llave de licencia ñáé 123", cifrado);
            Assert.Equal("Llave de licencia ñáé 123", EncriptadorPOS.Decrypt(cifrado));
        }

        [Fact]
        public void EncriptadorWeb_CifraYDescifraLaMismaCadena()
        {
            string cifrado = EncriptadorWeb.Encrypt("{\"IdUsuarioServidor\":15}");

            Assert.Equal("{\"IdUsuarioServidor\":15}", EncriptadorWeb.Decrypt(cifrado));
            Assert.NotEqual(EncriptadorPOS.Encrypt("{\"IdUsuarioServidor\":15}"), cifrado);
        }

        [Fact]
        public void Descifrar_EntradaInvalida_Falla()
        {
            Assert.Throws<FormatException>(() => EncriptadorPOS.Decrypt("esto no es base64!"));
            string cifradoAjeno = Convert.ToBase64String(new byte[16]);
            Assert.ThrowsAny<CryptographicException>(() => EncriptadorWeb.Decrypt(cifradoAjeno));
        }
    }
}
