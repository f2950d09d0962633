using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MimeKit;

namespace RalnoNex.Tests.Correo
{
    /// <summary>
    /// Arranca el sustituto de SMTP (stubs/Smtp) en un puerto libre de 127.0.0.1 con una carpeta temporal donde deja
    /// cada mensaje recibido como .eml; lo detiene al terminar.
    /// </summary>
    public class SmtpFixture : IDisposable
    {
        private readonly Sustituto smtp;

        public int Puerto { get; }
        public string Carpeta { get; } = Directory.CreateTempSubdirectory("smtp").FullName;

        public SmtpFixture()
        {
            smtp = new Sustituto("Smtp", @"^Smtp escuchando en 127\.0\.0\.1:(\d+)", "0", Carpeta);
            Puerto = int.Parse(smtp.Escucha);
        }

        /// <summary>
        /// Borra los mensajes recibidos hasta ahora
        /// </summary>
        public void Vaciar()
        {
            foreach (string archivo in Directory.GetFiles(Carpeta))
                File.Delete(archivo);
        }

        /// <summary>
        /// Los mensajes recibidos (en el orden en que llegaron), leídos con MimeKit
        /// </summary>
        public List<MimeMessage> Mensajes()
        {
            return Directory.GetFiles(Carpeta, "*.eml").OrderBy(archivo => File.GetLastWriteTimeUtc(archivo)).ThenBy(archivo => archivo)
                .Select(archivo => MimeMessage.Load(archivo)).ToList();
        }

        public void Dispose()
        {
            smtp.Dispose();
            try { Directory.Delete(Carpeta, true); } catch (IOException) { }
        }
    }
}
