using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using Amazon.S3;
using Amazon.S3.Model;
using RalnoNex.Clases.Sistema;

namespace RalnoNex.Tests.S3
{
    /// <summary>
    /// Arranca moto_server (Python moto) en un puerto libre de 127.0.0.1, apunta el SDK de AWS a él
    /// con AWS_ENDPOINT_URL_S3 y crea el bucket de las pruebas.
    /// </summary>
    public class MotoS3Fixture : IDisposable
    {
        public const string Bucket = "pelranor-pruebas";

        private readonly Sustituto moto;

        public MotoS3Fixture()
        {
            var inicio = new ProcessStartInfo("moto_server", $"-H 127.0.0.1 -p {Sustituto.PuertoLibre()}");
            // Where .ci/run had to supply flask_cors (.ci/moto-python), moto's Python is shown it here too.
            for (var carpeta = new DirectoryInfo(AppContext.BaseDirectory); carpeta != null; carpeta = carpeta.Parent)
            {
                string motoPython = Path.Combine(carpeta.FullName, ".ci", "moto-python");
                if (Directory.Exists(motoPython))
                {
                    inicio.Environment["PYTHONPATH"] = motoPython + Path.PathSeparator + Environment.GetEnvironmentVariable("PYTHONPATH");
                    break;
                }
            }
            try
            {
                moto = new Sustituto(inicio, "moto_server", @"Running on (http://127\.0\.0\.1:\d+)");
            }
            catch (Win32Exception e)
            {
                throw new InvalidOperationException("No se encontró moto_server (Python moto); ver README, sección Stand-ins: " + e.Message, e);
            }
            Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_S3", moto.Escucha);

            using (var cliente = new AmazonS3Client(Constantes.S3_AccessKeyID, Constantes.S3_SecretAccessKey, Amazon.RegionEndpoint.USWest2))
            {
                cliente.PutBucketAsync(new PutBucketRequest { BucketName = Bucket, BucketRegionName = "us-west-2" }).GetAwaiter().GetResult();
            }
        }

        public void Dispose()
        {
            moto.Dispose();
        }
    }
}
