// Stand-in for the PAC web services (Finkok SOAP 1.1: stamp, cancel, registration, utilities and the contract
// signing service) that STFinkok and ComprobanteManagerNetX call. HTTP on 127.0.0.1; any path is accepted and the
// operation is taken from the element inside soap:Body (the same names the SOAPAction header carries).
// The work itself is in ServicioPac.cs (what it holds and answers) and Sellos.cs (cadena original, seals).
// Usage: Pac <puerto> [carpetaSAT]   (puerto 0 takes a free one; the line "Pac escuchando en
// http://127.0.0.1:<puerto>/" tells which, once it accepts requests. carpetaSAT holds v33/ and v40/ with the
// library's cadena original XSLT; by default the library's source folder RalnoNex/src/SAT.)
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;

namespace Pac
{
    public static class Program
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static ServicioPac servicio;

        public static async Task<int> Main(string[] args)
        {
            if (args.Length < 1 || args.Length > 2 || !int.TryParse(args[0], out int puerto))
            {
                Console.Error.WriteLine("Uso: Pac <puerto> [carpetaSAT]");
                return 2;
            }
            string carpetaSAT = args.Length == 2 ? Path.GetFullPath(args[1]) : BuscarCarpetaSATDeLaLibreria();
            Sellos.CargarXslt(carpetaSAT);
            servicio = new ServicioPac();

            if (puerto == 0)
            {
                var libre = new TcpListener(IPAddress.Loopback, 0);
                libre.Start();
                puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
                libre.Stop();
            }
            var escucha = new HttpListener();
            escucha.Prefixes.Add($"http://127.0.0.1:{puerto}/");
            escucha.Start();
            Console.WriteLine($"Pac escuchando en http://127.0.0.1:{puerto}/ (XSLT de {carpetaSAT})");
            while (true)
            {
                HttpListenerContext contexto = await escucha.GetContextAsync();
                _ = Task.Run(() => Atender(contexto));
            }
        }

        /// <summary>
        /// Sube desde la carpeta del programa hasta encontrar RalnoNex/src/SAT
        /// </summary>
        private static string BuscarCarpetaSATDeLaLibreria()
        {
            for (var carpeta = new DirectoryInfo(AppContext.BaseDirectory); carpeta != null; carpeta = carpeta.Parent)
            {
                string candidata = Path.Combine(carpeta.FullName, "RalnoNex", "src", "SAT");
                if (Directory.Exists(candidata))
                    return candidata;
            }
            throw new DirectoryNotFoundException("No se encontró la carpeta SAT de la librería; indíquela como segundo argumento");
        }

        private static void Atender(HttpListenerContext contexto)
        {
            string respuesta;
            int estatus = 200;
            try
            {
                XDocument sobre;
                using (var lector = new StreamReader(contexto.Request.InputStream, Encoding.UTF8))
                {
                    sobre = XDocument.Parse(lector.ReadToEnd());
                }
                XElement operacion = sobre.Root.Element(Soap + "Body").Elements().First();
                respuesta = Sobre(servicio.Atender(operacion));
            }
            catch (Exception ex)
            {
                Console.WriteLine($"falla: {ex.Message}");
                estatus = 500;
                respuesta = Sobre(new XElement(Soap + "Fault",
                    new XElement("faultcode", "soap:Server"),
                    new XElement("faultstring", ex.Message)));
            }

            byte[] bytes = Encoding.UTF8.GetBytes(respuesta);
            contexto.Response.StatusCode = estatus;
            contexto.Response.ContentType = "text/xml; charset=utf-8";
            contexto.Response.ContentLength64 = bytes.Length;
            contexto.Response.OutputStream.Write(bytes, 0, bytes.Length);
            contexto.Response.OutputStream.Close();
        }

        private static string Sobre(XElement cuerpo)
        {
            var sobre = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap.NamespaceName),
                new XElement(Soap + "Body", cuerpo));
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + sobre.ToString(SaveOptions.DisableFormatting);
        }
    }
}
