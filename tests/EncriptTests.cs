/*
 * Round-trips a text with accents and ñ through Encript, once with no key given and once with a
 * key and IV that Encriptar returns through out parameters.
 */
using Xunit;
using ZALVIRIO.Tools;

namespace ZALVIRIO.Tests
{
    public class EncriptTests
    {
        private const string Texto = "Contraseña de José: ñandú";

        [Fact]
        public void TextComesBackWithTheAppKey()
        {
            string cifrado = Encript.Encriptar(Texto);
            Assert.NotEqual(Texto, cifrado);
            Assert.Equal(Texto, Encript.Desencriptar(cifrado));
        }

        [Fact]
        public void TextComesBackWithItsOwnKey()
        {
            byte[] key, iv;
            byte[] cifrado = Encript.Encriptar(Texto, out key, out iv);
            Assert.Equal(Texto, Encript.Desencriptar(cifrado, key, iv));
        }
    }
}
