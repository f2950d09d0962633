using MailKit.Net.Smtp;
using MimeKit.Text;
using MimeKit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using NLog;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using RalnoNex;
using MailKit;
using MailKit.Security;
using MimeKit.Utils;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using RalnoNex.Enums;
using MimeKit.Encodings;

namespace RalnoNex.Clases.Sistema
{
    /// <summary>
    /// Clase para manejar el envio de correos
    /// </summary>
    public static class CorreoHelper
    {
        /// <summary>
        /// Logger
        /// </summary>
        static readonly Logger log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Logo stream read by ObtenerTagImagen; while it is null that method returns an empty
        /// string.
        /// </summary>
        private static Stream logo = null;
        /// <summary>
        /// Message of the most recent failure; it is reset to null at the start of each send, so it
        /// is null after a successful send.
        /// </summary>
        public static string UltimoError;
        /// <summary>
        /// Exception of the most recent failure; unlike UltimoError it is not cleared when a send
        /// starts, so after a success it can still hold an older exception.
        /// </summary>
        public static Exception UltimaExcepcion;

        /// <summary>
        /// Returns true once the message has been sent. Throws ValidationException when an
        /// attachment path does not exist, and returns false when any other step fails, including a
        /// null destinatarios breaking the foreach. destinatariosCopia and both attachment lists
        /// may be null. mensaje is HTML, and its embedded images are rewritten before the body is
        /// built, so the sent HTML differs from the argument.
        /// </summary>
        public static bool EnviarCorreoMailKit(List<string> destinatarios, List<string> destinatariosCopia, string nombreDe, string titulo, string mensaje, ConfiguracionCorreo configuracionCorreo, List<Tuple<string, string>> archivosAdjuntos = null, List<Tuple<byte[], string>> archivosAdjuntosByte = null)
        {
            try
            {
                UltimoError = null;
                //https://github.com/jstedfast/MailKit
                var mimeMessage = new MimeMessage();

                // Accented letters become numeric entities in the display name only; the address
                // goes as written.
                var correoEmisor = ReemplazarCaracteresEspeciales(configuracionCorreo.Correo);
                mimeMessage.From.Add(new MailboxAddress(Encoding.UTF8, correoEmisor, configuracionCorreo.Correo ?? ""));
                foreach (var destinatario in destinatarios)
                {
                    var correoDestinatario = ReemplazarCaracteresEspeciales(destinatario);
                    mimeMessage.To.Add(new MailboxAddress(Encoding.UTF8, correoDestinatario, destinatario ?? ""));
                }

                if (destinatariosCopia != null)
                {
                    foreach (var destinatario in destinatariosCopia)
                    {
                        var correoDestinatario = ReemplazarCaracteresEspeciales(destinatario);
                        mimeMessage.Cc.Add(new MailboxAddress(Encoding.UTF8, correoDestinatario, destinatario ?? ""));
                    }
                }

                mimeMessage.Subject = titulo;

                //Obtener imágenes incrustadas
                var imagenesLink = ObtenerImagenesIncrustadas(ref mensaje, true);
                var imagenesBase64 = ObtenerImagenesIncrustadasBase64(ref mensaje, true);
                var bodyPart = new TextPart(TextFormat.Html)
                {
                    Text = mensaje
                };

                // Top-level container: attachments are added to it first, and the HTML body with
                // its linked images is added last.
                Multipart tLSBody = new Multipart("mixed");

                if (archivosAdjuntos != null && archivosAdjuntos.Count > 0)
                {
                    AttachmentCollection attachmentCollection = new AttachmentCollection();
                    foreach (var archivo in archivosAdjuntos)
                    {
                        // Each file is checked before anything is sent; the first missing path
                        // aborts the whole send with a ValidationException, which the outer
                        // handler rethrows rather than turning into false.
                        if (File.Exists(archivo.Item1))
                        {
                            // Item1 is the file path and Item2 the attachment name.
                            attachmentCollection.Add(archivo.Item2, File.ReadAllBytes(archivo.Item1));
                        }
                        else
                        {
                            var mensajeException = $"Archivo Adjunto '{archivo.Item1}' eliminado o no se pudo encontrar";
                            log.Warn(mensajeException);
                            throw new ValidationException(mensajeException);
                        }
                    }

                    foreach (var attachment in attachmentCollection)
                    {
                        tLSBody.Add(attachment);
                    }
                }

                //Necesario para la impresion directa con base64
                if (archivosAdjuntosByte != null && archivosAdjuntosByte.Count > 0)
                {
                    AttachmentCollection attachmentCollection = new AttachmentCollection();
                    foreach (var archivo in archivosAdjuntosByte)
                    {
                        // Here Item1 holds the bytes and Item2 the attachment name, the reverse of
                        // the path list above; MimeKit picks the content type from the name's
                        // extension.
                        attachmentCollection.Add(archivo.Item2, archivo.Item1);
                    }

                    foreach (var attachment in attachmentCollection)
                    {
                        tLSBody.Add(attachment);
                    }
                }

                var builder = new BodyBuilder();

                if (imagenesLink?.Count > 0)
                {
                    foreach (var it in imagenesLink)
                    {
                        // Loads the file from the path found in the HTML and sets its Content-Id
                        // to the GUID that replaced the link, so the cid: reference in the body
                        // resolves to this part.
                        var linkedResource = builder.LinkedResources.Add(it.Item2);
                        linkedResource.ContentId = it.Item1;
                    }
                }
                if (imagenesBase64?.Count > 0)
                {
                    foreach (var it in imagenesBase64)
                    {
                        // Item1, the hyphen-less GUID, serves as both the resource's file name and
                        // its Content-Id.
                        var linkedResource = builder.LinkedResources.Add(it.Item1, it.Item2);
                        linkedResource.ContentId = it.Item1;
                    }
                }

                builder.HtmlBody = mensaje;
                // ToMessageBody wraps the HTML and its linked resources into one part, which
                // follows all attachments in the mixed multipart.
                tLSBody.Add(builder.ToMessageBody());
                mimeMessage.Body = tLSBody;
                // The protocol logger writes the SMTP exchange to standard output.
                using (var smtpClient = new SmtpClient(new MailKit.ProtocolLogger(Console.OpenStandardOutput())))
                {
                    // Accepts the server certificate only when validation reports no policy
                    // errors; any other result fails the connect and sends control to the STARTTLS
                    // retry below.
                    smtpClient.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(
                        delegate (object s, X509Certificate c, X509Chain h, SslPolicyErrors e)
                        { return e == SslPolicyErrors.None; }
                    );
                    try
                    {
                        // SSL connects with SSL from the start, Ninguno connects without it, and
                        // STARTTLS upgrades after connecting. Any other value throws.
                        if (configuracionCorreo.TipoSeguridad == TipoSeguridadCorreo.SSL)
                        {
                            smtpClient.Connect(configuracionCorreo.ServidorSMTP, configuracionCorreo.Puerto, true);//Esto trabaja con puerto seguro 465
                        }
                        else if (configuracionCorreo.TipoSeguridad == TipoSeguridadCorreo.Ninguno)
                        {
                            smtpClient.Connect(configuracionCorreo.ServidorSMTP, configuracionCorreo.Puerto, false);
                        }
                        else if (configuracionCorreo.TipoSeguridad == TipoSeguridadCorreo.STARTTLS)
                        {
                            smtpClient.Connect(configuracionCorreo.ServidorSMTP, configuracionCorreo.Puerto, SecureSocketOptions.StartTls);
                        }
                        else
                        {
                            throw new Exception($"Tipo de seguridad {configuracionCorreo.TipoSeguridad} no registrado en CorreoHelper para envio de correos");
                        }
                    }
                    catch (Exception)
                    {
                        //https://github.com/jstedfast/MailKit/issues/258
                        //error por tls
                        try
                        {
                            // Every failure of the first connect lands here, including the
                            // exception for an unregistered type. For SSL, Ninguno or unknown
                            // types, a second connect is tried with STARTTLS on the same host and
                            // port. When STARTTLS itself failed, nothing is retried; Authenticate
                            // then throws on the unconnected client and the send returns false.
                            if (configuracionCorreo.TipoSeguridad != TipoSeguridadCorreo.STARTTLS)
                            {
                                smtpClient.Connect(configuracionCorreo.ServidorSMTP, configuracionCorreo.Puerto, SecureSocketOptions.StartTls);
                            }
                        }
                        catch
                        {
                            throw;
                        }
                    }
                    // Removing XOAUTH2 makes Authenticate use a mechanism that takes the user name
                    // and password rather than an OAuth token.
                    smtpClient.AuthenticationMechanisms.Remove("XOAUTH2");
                    smtpClient.Authenticate(configuracionCorreo.Usuario, configuracionCorreo.Contrasenia);
                    smtpClient.Send(mimeMessage);
                    // Disconnect(true) sends QUIT before closing the connection.
                    smtpClient.Disconnect(true);
                }

                return true;
            }
            catch (ValidationException exValidation)
            {
                // Records the error and rethrows, so a missing attachment reaches the caller as an
                // exception instead of false.
                UltimoError = exValidation.Message;
                UltimaExcepcion = exValidation;
                throw;
            }
            catch (Exception ex)
            {
                // Every other failure, whether from connecting, authenticating, sending or
                // decoding an image, is logged and reported as false.
                UltimoError = ex.Message;
                UltimaExcepcion = ex;
                log.Error("Error al tratar de enviar el correo mediante mailkit", ex);
                return false;
            }
        }
        public static List<Tuple<string, string>> ObtenerImagenesIncrustadas(ref string mensaje, bool replaces = true)
        {
            var tuplaImagenes = new List<Tuple<string, string>>();
            if (!string.IsNullOrEmpty(mensaje))
            {
                var mensajeGuardado = mensaje;
                // Paths with spaces arrive as %20; decoding them first lets File.Exists find those
                // files, but it rewrites the whole message, not only the links.
                mensaje = mensaje.Replace("%20", " ");
                var idxInicio = 0;
                // A found link is replaced everywhere, so the search can restart from idxInicio.
                // For a missing file, idxInicio moves to the link's closing quote so the same link
                // is not matched again.
                while (mensaje.IndexOf("file://", idxInicio) >= 0)
                {
                    var idx = mensaje.IndexOf("file://", idxInicio);

                    // If no double quote follows the link, this is -1 and Substring throws.
                    var idxQuot = mensaje.IndexOf("\"", idx);
                    var link = mensaje.Substring(idx, idxQuot - idx);

                    var fileName = link.Replace("file:///", string.Empty);
                    if (File.Exists(fileName))
                    {
                        var idImagen = Guid.NewGuid().ToString();
                        tuplaImagenes.Add(new Tuple<string, string>(idImagen, fileName));
                        // Replace swaps every occurrence of the link, so an image used twice gets
                        // one GUID and one entry.
                        mensaje = mensaje.Replace(link, "cid:" + idImagen);
                    }
                    else
                    {
                        idxInicio = idxQuot;
                    }
                }
                if (!replaces)
                {
                    mensaje = mensajeGuardado;
                }
            }
            return tuplaImagenes;
        }
        /// <summary>
        /// Works like ObtenerImagenesIncrustadas but for PNG data URIs. Each payload between the
        /// prefix and the next double quote is decoded and replaced with cid: plus a 32-character
        /// GUID without hyphens. Data URIs of other image types are left in the HTML.
        /// </summary>
        public static List<Tuple<string, byte[]>> ObtenerImagenesIncrustadasBase64(ref string mensaje, bool replaces = true)
        {
            var tuplaImagenes = new List<Tuple<string, byte[]>>();
            if (!string.IsNullOrEmpty(mensaje))
            {
                var mensajeGuardado = mensaje;
                mensaje = mensaje.Replace("%20", " ");
                var contenidoImagen = "data:image/png;base64,";
                // Each pass removes the data URI it found, so the loop ends once no prefix
                // remains; identical images collapse into one entry.
                while (mensaje.Contains(contenidoImagen))
                {
                    var idx = mensaje.IndexOf(contenidoImagen);

                    var idxQuot = mensaje.IndexOf("\"", idx);
                    var link = mensaje.Substring(idx, idxQuot - idx);
                    var imagenBase64 = link.Replace(contenidoImagen, string.Empty);
                    var idImagen = Guid.NewGuid().ToString().Replace("-", "");
                    // Malformed base64 throws FormatException here, and the sender's outer handler
                    // turns it into false.
                    var bytesImagen = Convert.FromBase64String(imagenBase64);
                    tuplaImagenes.Add(new Tuple<string, byte[]>(idImagen, bytesImagen));
                    mensaje = mensaje.Replace(link, "cid:" + idImagen);
                }
                if (!replaces)
                {
                    mensaje = mensajeGuardado;
                }
            }
            return tuplaImagenes;
        }
        /// <summary>
        /// Null or empty input is returned unchanged. Only the six lowercase letters listed are
        /// replaced, each with a numeric entity that has no closing semicolon, so "Peña" becomes
        /// "Pe&amp;#241a"; uppercase accented letters stay as they are.
        /// </summary>
        private static string ReemplazarCaracteresEspeciales(string texto)
        {
            var correoReemplazado = texto;
            if (!string.IsNullOrEmpty(correoReemplazado))
            {
                correoReemplazado = correoReemplazado.Replace("ñ", "&#241");
                correoReemplazado = correoReemplazado.Replace("á", "&#225");
                correoReemplazado = correoReemplazado.Replace("é", "&#233");
                correoReemplazado = correoReemplazado.Replace("í", "&#237");
                correoReemplazado = correoReemplazado.Replace("ó", "&#243");
                correoReemplazado = correoReemplazado.Replace("ú", "&#250");
            }
            return correoReemplazado;
        }
        /// <summary>
        /// Obtiene el tag de la imagen a desplegar en el correo
        /// </summary>
        /// <param name="idImagen">Id de imagen a colocar</param>
        /// <param name="modoAtachImagenes">Modo de adjuntar imagenes</param>
        /// <returns></returns>
        private static string ObtenerTagImagen(string idImagen, ModoAtachImagenesCorreo modoAtachImagenes)
        {
            string tagImagen = string.Empty;

            // Without a logo no tag is produced; otherwise a line break comes before the image.
            if (logo != null)
            {
                tagImagen += "<br>";
                // Both of these modes reference the logo by Content-Id, so a part whose Content-Id
                // is idImagen must also be attached; any other mode embeds the logo as a data URI
                // sized 102 by 38 pixels.
                if (modoAtachImagenes == ModoAtachImagenesCorreo.Atachment || modoAtachImagenes == ModoAtachImagenesCorreo.LinkedResource)
                {
                    tagImagen += "<img src='cid:" + idImagen + "' style='width:102px;height:38px'/>";
                }
                else
                {
                    tagImagen += "<img src=\"" + MakeImageSrcData(logo) + "\" width='102px' height='38px'/>";
                }
            }

            return tagImagen;
        }
        /// <summary>
        /// Reads the whole file and returns it as a data URI labelled image/bmp, whatever the
        /// file's actual format.
        /// </summary>
        private static string MakeImageSrcData(string filename)
        {
            using (var f = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                byte[] data = new byte[f.Length];
                f.Read(data, 0, Convert.ToInt32(f.Length));
                return "data:image/bmp;base64," + Convert.ToBase64String(data, Base64FormattingOptions.None);
            }
        }
        /// <summary>
        /// Reads Length bytes starting at the stream's current position and leaves the stream open.
        /// </summary>
        private static string MakeImageSrcData(Stream streamImagen)
        {
            byte[] data = new byte[streamImagen.Length];
            streamImagen.Read(data, 0, Convert.ToInt32(streamImagen.Length));
            return "data:image/bmp;base64," + Convert.ToBase64String(data, Base64FormattingOptions.None);
        }
        /// <summary>
        /// These three getters delegate to CorreoHelperCore, which builds the configuration.
        /// </summary>
        public static ConfiguracionCorreo ObtenerConfiguracionCorreoPorProveedor(ProveedorDeCorreo proveedor)
        {
            return CorreoHelperCore.ObtenerConfiguracionCorreoPorProveedor(proveedor);
        }
        public static ConfiguracionCorreo ObtenerConfigCorreoSistemaRENDALOR()
        {
            return CorreoHelperCore.ObtenerConfigCorreoSistemaRENDALOR();
        }
        public static ConfiguracionCorreo ObtenerConfigCorreoSistemaSefelposGmail()
        {
            return CorreoHelperCore.ObtenerConfigCorreoSistemaSefelposGmail();
        }
    }

    /// <summary>
    /// Pairs an e-mail address with a selection flag; both are set by the constructor and can be
    /// changed afterwards.
    /// </summary>
    public class CorreoSeleccion
    {
        public string Correo { get; set; }
        public bool Seleccionado { get; set; }
        public CorreoSeleccion(string correo, bool seleccionado)
        {
            Correo = correo;
            Seleccionado = seleccionado;
        }
    }
}
