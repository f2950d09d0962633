using System;
using System.IO;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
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

        private readonly Process moto;
        private readonly StringBuilder salida = new StringBuilder();

        public MotoS3Fixture()
        {
            var escucha = new TcpListener(IPAddress.Loopback, 0);
            escucha.Start();
            int puerto = ((IPEndPoint)escucha.LocalEndpoint).Port;
            escucha.Stop();

            var inicio = new ProcessStartInfo("moto_server", $"-H 127.0.0.1 -p {puerto}")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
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
                moto = Process.Start(inicio);
            }
            catch (Exception e)
            {
                throw new InvalidOperationException("No se encontró moto_server (Python moto); ver README, sección Stand-ins: " + e.Message, e);
            }
            moto.OutputDataReceived += (_, e) => { lock (salida) salida.AppendLine(e.Data); };
            moto.ErrorDataReceived += (_, e) => { lock (salida) salida.AppendLine(e.Data); };
            moto.BeginOutputReadLine();
            moto.BeginErrorReadLine();

            string url = $"http://127.0.0.1:{puerto}";
            EsperarMoto(url);
            Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_S3", url);

            using (var cliente = new AmazonS3Client(Constantes.S3_AccessKeyID, Constantes.S3_SecretAccessKey, Amazon.RegionEndpoint.USWest2))
            {
                cliente.PutBucketAsync(new PutBucketRequest { BucketName = Bucket, BucketRegionName = "us-west-2" }).GetAwaiter().GetResult();
            }
        }

        private void EsperarMoto(string url)
        {
            using (var http = new HttpClient())
            {
                var limite = DateTime.UtcNow.AddSeconds(60);
                while (DateTime.UtcNow < limite)
                {
                    if (moto.HasExited)
                        break;
                    try
                    {
                        http.GetAsync(url).GetAwaiter().GetResult();
                        return;
                    }
                    catch (HttpRequestException)
                    {
                        Thread.Sleep(250);
                    }
                }
            }
            Dispose();
            lock (salida)
                throw new InvalidOperationException("moto_server no arrancó en " + url + ":\n" + salida);
        }

        public void Dispose()
        {
            if (!moto.HasExited)
            {
                moto.Kill(entireProcessTree: true);
                moto.WaitForExit();
            }
            moto.Dispose();
        }
    }
}
