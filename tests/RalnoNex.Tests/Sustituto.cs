using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace RalnoNex.Tests
{
    /// <summary>
    /// Un sustituto de stubs/ (se compila junto con las pruebas) o moto_server corriendo como proceso hijo: se arranca
    /// con sus argumentos, se espera la línea con la que avisa que escucha y se detiene al desecharlo.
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
            : this(InicioDll(nombre, argumentos), nombre, lineaListo)
        {
        }

        /// <summary>
        /// Un sustituto que no es de stubs/ (moto_server): el programa de inicio tal cual; la línea de aviso se
        /// busca en su salida estándar y en la de errores.
        /// </summary>
        public Sustituto(ProcessStartInfo inicio, string nombre, string lineaListo)
        {
            inicio.RedirectStandardOutput = true;
            inicio.RedirectStandardError = true;
            inicio.UseShellExecute = false;
            proceso = Process.Start(inicio);

            var listo = new TaskCompletionSource<string>();
            DataReceivedEventHandler leer = (_, e) =>
            {
                if (e.Data == null)
                    return;
                lock (bitacora)
                    bitacora.Add(e.Data);
                Match escucha = Regex.Match(e.Data, lineaListo);
                if (escucha.Success)
                    listo.TrySetResult(escucha.Groups[1].Value);
            };
            proceso.OutputDataReceived += leer;
            proceso.ErrorDataReceived += leer;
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
                throw new InvalidOperationException($"El sustituto {nombre} no arrancó ({inicio.FileName} {inicio.Arguments}{string.Join(" ", inicio.ArgumentList)}): "
                    + string.Join(Environment.NewLine, Bitacora()));
            }
            Escucha = listo.Task.Result;
        }

        /// <summary>
        /// El .dll del sustituto de stubs/ compilado con la misma configuración que las pruebas, con dotnet
        /// </summary>
        private static ProcessStartInfo InicioDll(string nombre, string[] argumentos)
        {
            var raiz = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(raiz.FullName, "Program.sln")))
                raiz = raiz.Parent ?? throw new DirectoryNotFoundException("No se encontró Program.sln arriba de " + AppContext.BaseDirectory);
            string configuracion = typeof(Sustituto).Assembly.GetCustomAttribute<AssemblyConfigurationAttribute>().Configuration;

            var inicio = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet");
            inicio.ArgumentList.Add(Path.Combine(raiz.FullName, "stubs", nombre, "bin", configuracion, "net10.0", nombre + ".dll"));
            foreach (string argumento in argumentos)
                inicio.ArgumentList.Add(argumento);
            return inicio;
        }

        /// <summary>
        /// Un puerto de 127.0.0.1 en el que nadie escucha (el sistema lo da libre y se suelta enseguida)
        /// </summary>
        public static int PuertoLibre()
        {
            var escucha = new TcpListener(IPAddress.Loopback, 0);
            escucha.Start();
            int puerto = ((IPEndPoint)escucha.LocalEndpoint).Port;
            escucha.Stop();
            return puerto;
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
