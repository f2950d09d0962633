using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace RalnoNex.Tests
{
    /// <summary>
    /// Un sustituto de stubs/ (se compila junto con las pruebas) corriendo como proceso hijo: se arranca con sus
    /// argumentos, se espera la línea con la que avisa que escucha y se detiene al desecharlo.
    /// </summary>
    public sealed class Sustituto : IDisposable
    {
        private readonly Process proceso;
        private readonly List<string> bitacora = new List<string>();

        /// <summary>
        /// Lo que captura el primer grupo de la expresión de la línea de aviso (el puerto o la URL)
        /// </summary>
        public string Escucha { get; }

        public Sustituto(string nombre, string lineaListo, params string[] argumentos)
        {
            var raiz = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(raiz.FullName, "Program.sln")))
                raiz = raiz.Parent ?? throw new DirectoryNotFoundException("No se encontró Program.sln arriba de " + AppContext.BaseDirectory);
            string configuracion = typeof(Sustituto).Assembly.GetCustomAttribute<AssemblyConfigurationAttribute>().Configuration;
            string dll = Path.Combine(raiz.FullName, "stubs", nombre, "bin", configuracion, "net10.0", nombre + ".dll");

            var inicio = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            inicio.ArgumentList.Add(dll);
            foreach (string argumento in argumentos)
                inicio.ArgumentList.Add(argumento);
            proceso = Process.Start(inicio);

            var listo = new TaskCompletionSource<string>();
            proceso.OutputDataReceived += (_, e) =>
            {
                if (e.Data == null)
                    return;
                lock (bitacora)
                    bitacora.Add(e.Data);
                Match escucha = Regex.Match(e.Data, lineaListo);
                if (escucha.Success)
                    listo.TrySetResult(escucha.Groups[1].Value);
            };
            proceso.ErrorDataReceived += (_, e) => { lock (bitacora) bitacora.Add(e.Data); };
            proceso.Exited += (_, _) => listo.TrySetException(new InvalidOperationException("terminó"));
            proceso.EnableRaisingEvents = true;
            proceso.BeginOutputReadLine();
            proceso.BeginErrorReadLine();
            try
            {
                if (!listo.Task.Wait(TimeSpan.FromSeconds(60)))
                    throw new TimeoutException();
            }
            catch (Exception)
            {
                Dispose();
                throw new InvalidOperationException($"El sustituto {nombre} no arrancó ({dll}): " + string.Join(Environment.NewLine, Bitacora()));
            }
            Escucha = listo.Task.Result;
        }

        /// <summary>
        /// Lo que el sustituto ha escrito hasta ahora
        /// </summary>
        public List<string> Bitacora()
        {
            lock (bitacora)
                return bitacora.Where(linea => linea != null).ToList();
        }

        public void Dispose()
        {
            if (!proceso.HasExited)
            {
                proceso.Kill(entireProcessTree: true);
                proceso.WaitForExit();
            }
            proceso.Dispose();
        }
    }
}
