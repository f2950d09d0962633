using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using MimeKit;

namespace RalnoNex.Tests.Correo
{
    /// <summary>
    /// Arranca el sustituto de SMTP (stubs/Smtp) en un puerto libre de 127.0.0.1 con una carpeta temporal donde deja
    /// cada mensaje recibido como .eml; lo detiene al terminar.
    /// </summary>
    public class SmtpFixture : IDisposable
    {
        private readonly Process smtp;
        private readonly List<string> bitacora = new List<string>();

        public int Puerto { get; }
        public string Carpeta { get; } = Directory.CreateTempSubdirectory("smtp").FullName;

        public SmtpFixture()
        {
            var raiz = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(raiz.FullName, "Program.sln")))
                raiz = raiz.Parent ?? throw new DirectoryNotFoundException("No se encontró Program.sln arriba de " + AppContext.BaseDirectory);
            string configuracion = typeof(SmtpFixture).Assembly.GetCustomAttribute<AssemblyConfigurationAttribute>().Configuration;
            string dll = Path.Combine(raiz.FullName, "stubs", "Smtp", "bin", configuracion, "net10.0", "Smtp.dll");

            var inicio = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            inicio.ArgumentList.Add(dll);
            inicio.ArgumentList.Add("0");
            inicio.ArgumentList.Add(Carpeta);
            smtp = Process.Start(inicio);

            var listo = new TaskCompletionSource<int>();
            smtp.OutputDataReceived += (_, e) =>
            {
                if (e.Data == null)
                    return;
                lock (bitacora)
                    bitacora.Add(e.Data);
                Match escucha = Regex.Match(e.Data, @"^Smtp escuchando en 127\.0\.0\.1:(\d+)");
                if (escucha.Success)
                    listo.TrySetResult(int.Parse(escucha.Groups[1].Value));
            };
            smtp.ErrorDataReceived += (_, e) => { lock (bitacora) bitacora.Add(e.Data); };
            smtp.BeginOutputReadLine();
            smtp.BeginErrorReadLine();
            if (!listo.Task.Wait(TimeSpan.FromSeconds(60)))
            {
                smtp.Kill(true);
                lock (bitacora)
                    throw new InvalidOperationException("El sustituto de SMTP no arrancó (" + dll + "): " + string.Join(Environment.NewLine, bitacora));
            }
            Puerto = listo.Task.Result;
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
            if (!smtp.HasExited)
                smtp.Kill(true);
            smtp.WaitForExit();
            smtp.Dispose();
            try { Directory.Delete(Carpeta, true); } catch (IOException) { }
        }
    }
}
