using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AmazonApiHelper;
using Xunit;

namespace RalnoNex.Tests.S3
{
    public class S3HelperTests : IClassFixture<MotoS3Fixture>, IDisposable
    {
        private readonly string carpetaLocal = Directory.CreateTempSubdirectory("s3helper").FullName;
        private readonly ConfigS3 config = new ConfigS3(MotoS3Fixture.Bucket);

        [Fact]
        public async Task SubirComprobarDescargarYEliminar_DosArchivos()
        {
            // Como el administrador de versiones: carpeta = Id de la versión, nombre = Guid del archivo.
            string carpeta = "15";
            var archivos = new[]
            {
                (Guid.NewGuid().ToString(), "<xml>versión 1.0.15 ñ</xml>"u8.ToArray()),
                (Guid.NewGuid().ToString(), new byte[300 * 1024]),
            };
            new Random(7).NextBytes(archivos[1].Item2);

            foreach (var (guid, contenido) in archivos)
            {
                string origen = Path.Combine(carpetaLocal, guid + ".orig");
                File.WriteAllBytes(origen, contenido);
                var porcentajes = new ConcurrentQueue<int>();

                Assert.True(await S3Helper.SubirArchivoAsync(config, carpeta, origen, guid, porcentajes.Enqueue), S3Helper.UltimoError);
                // El SDK avisa el avance desde el ThreadPool: el 100 puede llegar después de que termina la subida
                Assert.True(SpinWait.SpinUntil(() => porcentajes.Contains(100), TimeSpan.FromSeconds(5)));
                Assert.True(await S3Helper.ExisteArchivoSync(config, $"{carpeta}/{guid}"));
            }

            foreach (var (guid, contenido) in archivos)
            {
                string destino = Path.Combine(carpetaLocal, guid + ".bajado");
                Assert.True(await S3Helper.DescargarArchivoAsync(config, carpeta, guid, destino), S3Helper.UltimoError);
                Assert.Equal(contenido, File.ReadAllBytes(destino));
            }

            foreach (var (guid, _) in archivos)
            {
                Assert.True(await S3Helper.EliminarArchivoAsync(config, carpeta, guid), S3Helper.UltimoError);
                Assert.False(await S3Helper.ExisteArchivoSync(config, $"{carpeta}/{guid}"));
            }
        }

        [Fact]
        public async Task ArchivoInexistente_SeReportaComoFaltante()
        {
            string clave = "15/" + Guid.NewGuid();
            string destino = Path.Combine(carpetaLocal, "no-existe.bin");

            Assert.False(await S3Helper.ExisteArchivoSync(config, clave));
            Assert.False(await S3Helper.DescargarArchivoAsync(config, clave, destino));
            Assert.False(string.IsNullOrEmpty(S3Helper.UltimoError));
            Assert.False(File.Exists(destino));
        }

        [Fact]
        public async Task SubirFileStream_RegresaLaUrlConLaClaveEscapada()
        {
            string origen = Path.Combine(carpetaLocal, "mi archivo.xml");
            File.WriteAllText(origen, "<xml/>");

            using (var stream = File.OpenRead(origen))
            {
                Assert.Equal($"https://{MotoS3Fixture.Bucket}.s3.us-west-2.amazonaws.com/15/mi%20archivo.xml",
                    await S3Helper.SubirFileStreamAsync(config, "15", "mi archivo.xml", stream, "text/xml"));
            }
        }

        public void Dispose()
        {
            Directory.Delete(carpetaLocal, true);
        }
    }
}
