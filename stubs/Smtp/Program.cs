// Stand-in for the SMTP server that CorreoHelper.EnviarCorreoMailKit (MailKit) sends through
// (ConfiguracionCorreo.ServidorSMTP/Puerto). Plain SMTP on 127.0.0.1: EHLO/HELO, AUTH PLAIN and LOGIN
// (any account is accepted), MAIL/RCPT/DATA/RSET/NOOP/QUIT, no STARTTLS. Each message received is
// written, as received, to an .eml file in the output folder.
// Usage: Smtp <puerto> <carpeta>   (puerto 0 takes a free one; the line "Smtp escuchando en
// 127.0.0.1:<puerto>" tells which, once it accepts connections).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Smtp
{
    public static class Program
    {
        private static string carpeta;
        private static int contador;

        public static async Task<int> Main(string[] args)
        {
            if (args.Length != 2 || !int.TryParse(args[0], out int puerto))
            {
                Console.Error.WriteLine("Uso: Smtp <puerto> <carpeta>");
                return 2;
            }
            carpeta = Path.GetFullPath(args[1]);
            Directory.CreateDirectory(carpeta);

            var escucha = new TcpListener(IPAddress.Loopback, puerto);
            escucha.Start();
            Console.WriteLine($"Smtp escuchando en 127.0.0.1:{((IPEndPoint)escucha.LocalEndpoint).Port}, mensajes en {carpeta}");
            while (true)
            {
                TcpClient cliente = await escucha.AcceptTcpClientAsync();
                _ = Task.Run(() => AtenderAsync(cliente));
            }
        }

        private static async Task AtenderAsync(TcpClient cliente)
        {
            using (cliente)
            using (NetworkStream red = cliente.GetStream())
            {
                var lector = new LectorLineas(red);
                async Task Responder(string texto)
                {
                    byte[] bytes = Encoding.ASCII.GetBytes(texto + "\r\n");
                    await red.WriteAsync(bytes, 0, bytes.Length);
                }

                string remitente = null;
                var destinatarios = new List<string>();
                try
                {
                    await Responder("220 127.0.0.1 ESMTP Smtp");
                    string linea;
                    while ((linea = await lector.LeerLineaAsync()) != null)
                    {
                        string[] partes = linea.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                        string comando = partes.Length > 0 ? partes[0].ToUpperInvariant() : "";
                        switch (comando)
                        {
                            case "EHLO":
                                remitente = null;
                                destinatarios.Clear();
                                await Responder("250-127.0.0.1\r\n250-AUTH PLAIN LOGIN\r\n250 8BITMIME");
                                break;
                            case "HELO":
                                remitente = null;
                                destinatarios.Clear();
                                await Responder("250 127.0.0.1");
                                break;
                            case "AUTH":
                                string mecanismo = partes.Length > 1 ? partes[1].ToUpperInvariant() : "";
                                if (mecanismo == "PLAIN")
                                {
                                    if (partes.Length < 3)
                                    {
                                        await Responder("334 ");
                                        await lector.LeerLineaAsync();
                                    }
                                }
                                else if (mecanismo == "LOGIN")
                                {
                                    if (partes.Length < 3)
                                    {
                                        await Responder("334 VXNlcm5hbWU6");
                                        await lector.LeerLineaAsync();
                                    }
                                    await Responder("334 UGFzc3dvcmQ6");
                                    await lector.LeerLineaAsync();
                                }
                                else
                                {
                                    await Responder("504 5.5.4 Mecanismo no soportado");
                                    break;
                                }
                                await Responder("235 2.7.0 Autenticado");
                                break;
                            case "MAIL":
                                remitente = linea.Substring(linea.IndexOf(':') + 1).Trim();
                                destinatarios.Clear();
                                await Responder("250 2.1.0 OK");
                                break;
                            case "RCPT":
                                if (remitente == null)
                                {
                                    await Responder("503 5.5.1 Falta MAIL");
                                    break;
                                }
                                destinatarios.Add(linea.Substring(linea.IndexOf(':') + 1).Trim());
                                await Responder("250 2.1.5 OK");
                                break;
                            case "DATA":
                                if (destinatarios.Count == 0)
                                {
                                    await Responder("503 5.5.1 Falta RCPT");
                                    break;
                                }
                                await Responder("354 Termine con <CRLF>.<CRLF>");
                                string archivo = await GuardarMensajeAsync(lector);
                                remitente = null;
                                destinatarios.Clear();
                                await Responder("250 2.0.0 OK " + Path.GetFileName(archivo));
                                break;
                            case "RSET":
                                remitente = null;
                                destinatarios.Clear();
                                await Responder("250 2.0.0 OK");
                                break;
                            case "NOOP":
                                await Responder("250 2.0.0 OK");
                                break;
                            case "QUIT":
                                await Responder("221 2.0.0 Adios");
                                return;
                            default:
                                await Responder("502 5.5.1 Comando no implementado");
                                break;
                        }
                    }
                }
                catch (IOException)
                {
                    // El cliente cerró la conexión.
                }
            }
        }

        /// <summary>
        /// Lee el DATA hasta la línea ".", quita el punto de relleno de las líneas que empiezan con
        /// "..", y lo escribe tal cual en un .eml nuevo de la carpeta.
        /// </summary>
        private static async Task<string> GuardarMensajeAsync(LectorLineas lector)
        {
            var mensaje = new MemoryStream();
            byte[] linea;
            while ((linea = await lector.LeerBytesLineaAsync()) != null)
            {
                if (linea.Length == 1 && linea[0] == (byte)'.')
                    break;
                int inicio = linea.Length > 0 && linea[0] == (byte)'.' ? 1 : 0;
                mensaje.Write(linea, inicio, linea.Length - inicio);
                mensaje.Write(new byte[] { (byte)'\r', (byte)'\n' }, 0, 2);
            }
            string nombre = $"{DateTime.Now:yyyyMMdd-HHmmss-fff}-{Interlocked.Increment(ref contador)}.eml";
            string ruta = Path.Combine(carpeta, nombre);
            // Se escribe con otro nombre y se renombra, para que nadie lea un .eml a medias.
            await File.WriteAllBytesAsync(ruta + ".tmp", mensaje.ToArray());
            File.Move(ruta + ".tmp", ruta);
            return ruta;
        }

        /// <summary>
        /// Lee líneas terminadas en CRLF (o LF) como bytes, sin el fin de línea.
        /// </summary>
        private class LectorLineas
        {
            private readonly Stream flujo;
            private readonly byte[] bufer = new byte[8192];
            private int posicion;
            private int largo;

            public LectorLineas(Stream flujo)
            {
                this.flujo = flujo;
            }

            public async Task<string> LeerLineaAsync()
            {
                byte[] linea = await LeerBytesLineaAsync();
                return linea == null ? null : Encoding.UTF8.GetString(linea);
            }

            public async Task<byte[]> LeerBytesLineaAsync()
            {
                var linea = new MemoryStream();
                while (true)
                {
                    if (posicion == largo)
                    {
                        largo = await flujo.ReadAsync(bufer, 0, bufer.Length);
                        posicion = 0;
                        if (largo == 0)
                            return null;
                    }
                    byte b = bufer[posicion++];
                    if (b == (byte)'\n')
                    {
                        byte[] bytes = linea.ToArray();
                        int fin = bytes.Length > 0 && bytes[bytes.Length - 1] == (byte)'\r' ? bytes.Length - 1 : bytes.Length;
                        return bytes.AsSpan(0, fin).ToArray();
                    }
                    linea.WriteByte(b);
                }
            }
        }
    }
}
