using Amazon;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.S3.Transfer;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Security;

namespace AmazonApiHelper.Clases
{
    /// <summary>
    /// HTTP client factory for the S3 SDK that forces HTTP/1.1 connections.
    /// </summary>
    public class NoHttp2ClientFactory : HttpClientFactory
    {
        public override HttpClient CreateHttpClient(IClientConfig clientConfig)
        {
            HttpMessageHandler handler;

            if (SocketsHttpHandler.IsSupported)
            {
                var socketsHandler = new SocketsHttpHandler();

                // Forzar que NO se creen múltiples conexiones HTTP/2
                try
                {
                    socketsHandler.EnableMultipleHttp2Connections = false;
                    
                }
                catch
                {
                    // Propiedad no disponible en runtimes antiguos de netstandard2.0 -> ignoramos
                }

                // Manejar descompresión automática si está disponible
                try
                {
                    socketsHandler.AutomaticDecompression = System.Net.DecompressionMethods.All;
                }
                catch
                {
                    // ignore
                }

                // Configurar SSL para que hable solo HTTP/1.1 (evita negociación HTTP/2)
                try
                {
                    // Offers only HTTP/1.1 during the TLS handshake, so the server cannot choose
                    // HTTP/2.
                    socketsHandler.SslOptions = new SslClientAuthenticationOptions
                    {
                        ApplicationProtocols = new System.Collections.Generic.List<SslApplicationProtocol>()
                        {
                            SslApplicationProtocol.Http11
                        }
                    };
                }
                catch
                {
                    // algunas versiones no exponen SslOptions en el handler; ignoramos
                }

                handler = socketsHandler;
            }
            else
            {
                // HttpClientHandler: no tiene (en .NET Framework antiguo) la propiedad EnableMultipleHttp2Connections
                var hch = new HttpClientHandler();
                try
                {
                    hch.AutomaticDecompression = System.Net.DecompressionMethods.All;
                }
                catch
                {
                    // ignore
                }
                handler = hch;
            }

            // Disposing the client also disposes the handler.
            var client = new HttpClient(handler, disposeHandler: true);

            // Forzar HTTP/1.1 en las peticiones también (si el framework lo permite)
            try
            {
                // Also makes each request ask for 1.1 at the HTTP level.
                client.DefaultRequestVersion = System.Net.HttpVersion.Version11;
            }
            catch
            {
                // Si por la versión del TFM no existe, simplemente lo ignoramos.
            }

            return client;
        }
    }
}
