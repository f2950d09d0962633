using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Text;
using MimeKit;
using RalnoNex.Clases;
using RalnoNex.Clases.Sistema;
using RalnoNex.Enums;
using RalnoNex.SAT.v33;
using RalnoNex.Tests.BD;
using RalnoNex.Tests.Core;
using Xunit;

namespace RalnoNex.Tests.Correo
{
    /// <summary>
    /// Envío de un CFDI por correo (J11: ComprobanteManager.EnviarPorCorreo → CorreoHelper.EnviarCorreoMailKit) por el
    /// sustituto de SMTP, con la factura guardada en el sustituto de SQL Server (el envío marca CorreoEnviado en la BD).
    /// </summary>
    [Collection(ColeccionBD.Nombre)]
    public class EnvioCorreoTests : IClassFixture<SmtpFixture>, IDisposable
    {
        private readonly SqlServerFixture bd;
        private readonly SmtpFixture smtp;
        private readonly string carpeta = Directory.CreateTempSubdirectory("correo").FullName;

        public EnvioCorreoTests(SqlServerFixture bd, SmtpFixture smtp)
        {
            this.bd = bd;
            this.smtp = smtp;
            bd.EstablecerSesionApp();
            smtp.Vaciar();
        }

        /// <summary>
        /// La cuenta de correo del usuario apuntada al sustituto, sin seguridad (no ofrece STARTTLS)
        /// </summary>
        private ConfiguracionCorreo Cuenta(string correo = "facturas@empresa.mx") => new ConfiguracionCorreo
        {
            Correo = correo,
            Usuario = "facturas",
            Contrasenia = "secreto",
            ServidorSMTP = "127.0.0.1",
            Puerto = smtp.Puerto,
            TipoSeguridad = TipoSeguridadCorreo.Ninguno,
        };

        private static Ubicacion Domicilio() => new Ubicacion(true)
        {
            Calle = "Juárez", NoExterior = "5", Colonia = "Centro", Municipio = "Aguascalientes", Estado = "AGU", Pais = "MEX", CodigoPostal = "20000",
        };

        /// <summary>
        /// Una factura timbrada guardada con el DAO en la BD del cliente, aún sin enviar por correo
        /// </summary>
        private static ComprobanteObj FacturaGuardada(string folio, string rfcReceptor)
        {
            var emisor = new Emisor(c_RegimenFiscal.GeneralDeLeyPersonasMorales, Domicilio()) { RFC = "EKU9003173C9", Nombre = "ESCUELA KEMPER URGATE" };
            var factura = new ComprobanteObj(emisor)
            {
                Receptor = new Receptor { RFC = rfcReceptor, Nombre = "CLIENTE CORREO", Domicilio = Domicilio() },
                Serie = "F",
                Folio = folio,
                Fecha = new DateTime(2024, 5, 1, 10, 20, 30),
                Subtotal = 100m,
                Total = 116m,
                XmlTimbrado = $"<?xml version=\"1.0\" encoding=\"utf-8\"?><cfdi:Comprobante xmlns:cfdi=\"http://www.sat.gob.mx/cfd/4\" Serie=\"F\" Folio=\"{folio}\" Total=\"116.00\"><cfdi:Emisor Nombre=\"ESCUELA KEMPER URGATE\" /></cfdi:Comprobante>",
            };
            factura.Conceptos.Add(new Concepto(1m, "Servicio", "Asesoría", 100m, 100m) { ClaveProdServ = "80111600", ClaveUnidad = "E48" });
            Assert.True(factura.Guardar(false) > 0);
            Assert.False(ComprobanteObj.Buscar(factura.Id).CorreoEnviado);
            return factura;
        }

        [Fact]
        public void EnviarPorCorreo_FacturaConXmlYPdf_LlegaALosDestinatariosConCopiaYAdjuntos()
        {
            ComprobanteObj factura = FacturaGuardada("201", "CCO010101AB1");
            string rutaPdf = Path.Combine(carpeta, "impresion.pdf");
            byte[] pdf = Encoding.ASCII.GetBytes("%PDF-1.4\n1 0 obj << /Type /Catalog >> endobj\ntrailer << /Root 1 0 R >>\n%%EOF\n");
            File.WriteAllBytes(rutaPdf, pdf);
            byte[] png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==");
            string mensaje = $"<p>Estimado cliente, le enviamos su factura F-201.</p><img src=\"data:image/png;base64,{Convert.ToBase64String(png)}\" />";

            bool enviado = ComprobanteManager.EnviarPorCorreo(factura, new List<string> { "compras@cliente.mx", "peña@cliente.mx" }, new List<string> { "josé.lópez@cliente.mx" },
                "Factura F-201", mensaje, true, rutaPdf, configuracionCorreo: Cuenta("facturación@empresa.mx"));

            Assert.True(enviado, CorreoHelper.UltimoError);
            MimeMessage correo = Assert.Single(smtp.Mensajes());
            // Las direcciones con ñ y acentos van tal cual
            Assert.Equal("facturación@empresa.mx", Assert.Single(correo.From.Mailboxes).Address);
            Assert.Equal(new[] { "compras@cliente.mx", "peña@cliente.mx" }, correo.To.Mailboxes.Select(m => m.Address));
            Assert.Equal("josé.lópez@cliente.mx", Assert.Single(correo.Cc.Mailboxes).Address);
            Assert.Equal("Factura F-201", correo.Subject);
            Assert.Contains("le enviamos su factura F-201", correo.HtmlBody);

            // La imagen en base64 del mensaje viaja como recurso ligado y el HTML la cita por su cid
            Assert.DoesNotContain("base64,", correo.HtmlBody);
            MimePart imagen = correo.BodyParts.OfType<MimePart>().Single(parte => parte.ContentId != null && correo.HtmlBody.Contains("cid:" + parte.ContentId));
            Assert.Equal(png, Contenido(imagen));

            var adjuntos = correo.Attachments.OfType<MimePart>().ToDictionary(parte => parte.FileName);
            Assert.Equal(new[] { "Factura_F-201_01-05-2024.pdf", "Factura_F-201_01-05-2024.xml" }, adjuntos.Keys.OrderBy(nombre => nombre));
            Assert.Equal(pdf, Contenido(adjuntos["Factura_F-201_01-05-2024.pdf"]));
            Assert.Equal(factura.XmlTimbrado, Encoding.UTF8.GetString(Contenido(adjuntos["Factura_F-201_01-05-2024.xml"])));
        }

        [Fact]
        public void EnviarPorCorreo_ConLaCuentaDeLaSesion_GuardaCorreoEnviadoEnLaBD()
        {
            ComprobanteObj factura = FacturaGuardada("202", "CCO010101AB2");
            // La cuenta como la guarda la pantalla de configuración de correo, apuntada al sustituto (sin SSL)
            SesionManager.EstablecerConfiguracion(new ConfiguracionPrueba());
            SesionManager.EstablecerDatosCorreo("facturas@empresa.mx", "facturas", "secreto", "127.0.0.1", false, smtp.Puerto, 0);
            bd.EstablecerSesionApp();

            Assert.True(ComprobanteManager.EnviarPorCorreo(factura, new List<string> { "compras@cliente.mx" }, null, "Factura F-202", "<p>Su factura</p>", true), CorreoHelper.UltimoError);

            Assert.Equal("compras@cliente.mx", Assert.Single(Assert.Single(smtp.Mensajes()).To.Mailboxes).Address);
            Assert.True(factura.CorreoEnviado);
            Assert.True(ComprobanteObj.Buscar(factura.Id).CorreoEnviado);
        }

        [Fact]
        public void EnviarPorCorreo_SinDestinatarios_DevuelveFalseSinEnviarNiMarcar()
        {
            ComprobanteObj factura = FacturaGuardada("203", "CCO010101AB3");

            Assert.False(ComprobanteManager.EnviarPorCorreo(factura, new List<string>(), null, "Factura F-203", "<p>Su factura</p>", true, configuracionCorreo: Cuenta()));

            Assert.Contains("recipients", CorreoHelper.UltimoError);
            Assert.Empty(smtp.Mensajes());
            Assert.False(ComprobanteObj.Buscar(factura.Id).CorreoEnviado);
        }

        [Fact]
        public void EnviarPorCorreo_PdfQueNoExiste_LanzaValidationExceptionSinEnviar()
        {
            ComprobanteObj factura = FacturaGuardada("204", "CCO010101AB4");
            string rutaPdf = Path.Combine(carpeta, "borrado.pdf");

            var error = Assert.Throws<ValidationException>(() => ComprobanteManager.EnviarPorCorreo(factura, new List<string> { "compras@cliente.mx" }, null,
                "Factura F-204", "<p>Su factura</p>", true, rutaPdf, configuracionCorreo: Cuenta()));

            Assert.Equal($"Archivo Adjunto '{rutaPdf}' eliminado o no se pudo encontrar", error.Message);
            Assert.Equal(error.Message, CorreoHelper.UltimoError);
            Assert.Empty(smtp.Mensajes());
            Assert.False(ComprobanteObj.Buscar(factura.Id).CorreoEnviado);
        }

        public void Dispose()
        {
            Directory.Delete(carpeta, true);
        }

        private static byte[] Contenido(MimePart parte)
        {
            using (var contenido = new MemoryStream())
            {
                parte.Content.DecodeTo(contenido);
                return contenido.ToArray();
            }
        }
    }
}
