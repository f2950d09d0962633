using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using RalnoNex.Clases.Sistema;
using RalnoNex.DAO;
using RalnoNex.Enums;
using VELDEVAN.Base;
using VELDEVAN.Clases;
using Xunit;

namespace RalnoNex.Tests.BD
{
    /// <summary>
    /// Arranca el sustituto de SQL Server (stubs/SqlServer) en un puerto libre con una carpeta de datos nueva,
    /// apunta las cadenas de conexión a él (RALNONEX_SERVIDOR_BD para ConstantesDAO; SesionManager.EstablecerConfiguracionBasicaApp,
    /// como al iniciar la app, para la BD del cliente y la del servidor) y crea los esquemas con el código del proyecto: las tablas de
    /// Tablas/* con Tabla.ObtenerCreateTable, los scripts Scripts/*.sql de la biblioteca y las migraciones de
    /// ScriptServidorManager.ChecarCambiosBDInicioRENDALOR.
    /// </summary>
    public class SqlServerFixture : IDisposable
    {
        public const string CatalogoCliente = "SEFEL";

        private readonly Process servidor;
        private readonly string carpeta = Directory.CreateTempSubdirectory("sqlserver").FullName;
        private readonly List<string> salida = new List<string>();

        public int Puerto { get; }
        public string CadenaServidor { get; }
        public string CadenaCliente { get; }

        public SqlServerFixture()
        {
            { var c = new NLog.Config.LoggingConfiguration(); c.AddRule(NLog.LogLevel.Warn, NLog.LogLevel.Fatal, new NLog.Targets.MethodCallTarget("c", (e, p) => Console.WriteLine("LOG " + e.LoggerName + " " + e.FormattedMessage + " " + e.Exception + " " + string.Join(" | ", e.Parameters ?? new object[0])))); NLog.LogManager.Configuration = c; }
            servidor = Arrancar(out int puerto);
            Puerto = puerto;

            Environment.SetEnvironmentVariable("RALNONEX_SERVIDOR_BD", $"127.0.0.1,{Puerto}");
            CadenaServidor = ConstantesDAO.CandenaConexionRENDALORServidor;
            CadenaCliente = new SqlConnectionStringBuilder(CadenaServidor) { InitialCatalog = CatalogoCliente }.ConnectionString;
            EstablecerSesionApp();

            try
            {
                CrearTablas(BaseDeDatos.RENDALOR, "RalnoNex.DAO.Tablas.SEFEL", "RalnoNex.DAO.Tablas.RENDALOR");
                EjecutarScript("RENDALOR.sql", CadenaCliente);
                EsperarAsyncVoid(ScriptServidorManager.ChecarCambiosBDInicioRENDALOR);

                CrearTablas(BaseDeDatos.RENDALORServidor, "RalnoNex.DAO.Tablas.SEFELServidor", "RalnoNex.DAO.Tablas.RENDALORServidor");
                EjecutarScript("RENDALORServidor.sql", CadenaServidor);
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        /// <summary>
        /// La sesión como la deja el inicio de la app de escritorio (EstablecerConfiguracionBasicaApp) con un usuario
        /// del servidor 7; las pruebas que cambian la sesión (p. ej. a modo web) la restablecen con esto.
        /// </summary>
        public void EstablecerSesionApp()
        {
            SesionManager.EstablecerConfiguracionBasicaApp(false, Entorno.Produccion, CadenaCliente, CadenaServidor);
            SesionManager.Usuario = new RalnoNex.Clases.Usuario { IdUsuarioServidor = IdUsuarioServidor };
        }

        public const int IdUsuarioServidor = 7;

        private Process Arrancar(out int puerto)
        {
            // bin/<Configuración>/net10.0 de las pruebas → stubs/SqlServer/bin/<Configuración>/net10.0
            var salidaPruebas = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            string configuracion = salidaPruebas.Parent.Name;
            var raiz = salidaPruebas;
            while (raiz != null && !File.Exists(Path.Combine(raiz.FullName, "Program.sln")))
                raiz = raiz.Parent;
            string dll = Path.Combine(raiz?.FullName ?? "", "stubs", "SqlServer", "bin", configuracion, "net10.0", "SqlServer.dll");
            if (!File.Exists(dll))
                throw new InvalidOperationException("No se encontró el sustituto de SQL Server (compilar Program.sln): " + dll);

            var inicio = new ProcessStartInfo("dotnet")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            inicio.ArgumentList.Add(dll);
            inicio.ArgumentList.Add("0");
            inicio.ArgumentList.Add(carpeta);
            var proceso = Process.Start(inicio);
            var listo = new TaskCompletionSourceSimple();
            proceso.OutputDataReceived += (_, e) =>
            {
                if (e.Data == null) return;
                lock (salida) salida.Add(e.Data);
                const string marca = "SqlServer sustituto escuchando en 127.0.0.1:";
                if (e.Data.StartsWith(marca)) listo.Fijar(int.Parse(e.Data.Substring(marca.Length)));
            };
            proceso.ErrorDataReceived += (_, e) => { if (e.Data != null) lock (salida) salida.Add(e.Data); };
            proceso.BeginOutputReadLine();
            proceso.BeginErrorReadLine();
            if (!listo.Esperar(TimeSpan.FromSeconds(60), proceso, out puerto))
            {
                if (!proceso.HasExited) proceso.Kill(true);
                lock (salida)
                    throw new InvalidOperationException("El sustituto de SQL Server no arrancó:\n" + string.Join("\n", salida));
            }
            return proceso;
        }

        private static void CrearTablas(BaseDeDatos baseDeDatos, params string[] espacios)
        {
            var tablas = typeof(Tabla).Assembly.GetTypes()
                .Where(t => t.IsSubclassOf(typeof(Tabla)) && !t.IsAbstract && espacios.Contains(t.Namespace) && t.GetConstructor(Type.EmptyTypes) != null)
                .OrderBy(t => t.FullName);
            foreach (var tipo in tablas)
                ScriptServidorManager.Ejecutar(((Tabla)Activator.CreateInstance(tipo)).ObtenerCreateTable(false, true), baseDeDatos);
        }

        private static void EjecutarScript(string archivo, string cadena)
        {
            string ruta = Path.Combine(AppContext.BaseDirectory, "Scripts", archivo);
            ScriptServidorManager.ExecuteSqlScript(new SqlConnection(cadena), File.ReadAllText(ruta));
        }

        /// <summary>
        /// Corre un método async void y espera a que termine (un SynchronizationContext que cuenta las operaciones).
        /// </summary>
        private static void EsperarAsyncVoid(Action metodo)
        {
            var anterior = SynchronizationContext.Current;
            var contexto = new ContextoEspera();
            SynchronizationContext.SetSynchronizationContext(contexto);
            try
            {
                metodo();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(anterior);
            }
            if (!contexto.Terminado.Wait(TimeSpan.FromMinutes(2)))
                throw new TimeoutException("La operación async void no terminó");
        }

        private sealed class ContextoEspera : SynchronizationContext
        {
            private int pendientes;
            public ManualResetEventSlim Terminado { get; } = new ManualResetEventSlim();
            public override void OperationStarted() => Interlocked.Increment(ref pendientes);
            public override void OperationCompleted()
            {
                if (Interlocked.Decrement(ref pendientes) == 0) Terminado.Set();
            }
            public override void Post(SendOrPostCallback d, object state) => ThreadPool.QueueUserWorkItem(_ =>
            {
                SetSynchronizationContext(this);
                d(state);
            });
        }

        private sealed class TaskCompletionSourceSimple
        {
            private readonly ManualResetEventSlim evento = new ManualResetEventSlim();
            private int valor;
            public void Fijar(int v) { valor = v; evento.Set(); }
            public bool Esperar(TimeSpan limite, Process proceso, out int v)
            {
                var fin = DateTime.UtcNow + limite;
                while (DateTime.UtcNow < fin && !proceso.HasExited)
                    if (evento.Wait(200)) break;
                v = valor;
                return evento.IsSet;
            }
        }

        public void Dispose()
        {
            try
            {
                if (!servidor.HasExited)
                {
                    servidor.Kill(entireProcessTree: true);
                    servidor.WaitForExit();
                }
                servidor.Dispose();
            }
            catch (InvalidOperationException) { }
            SqlConnection.ClearAllPools();
            Environment.SetEnvironmentVariable("RALNONEX_SERVIDOR_BD", null);
            try { Directory.Delete(carpeta, true); } catch (IOException) { }
        }
    }

    /// <summary>
    /// Las pruebas de BD comparten un sustituto y las cadenas de conexión (estáticas en BDManager/SesionManager):
    /// van en una sola colección, que xunit corre en serie.
    /// </summary>
    [CollectionDefinition(Nombre)]
    public class ColeccionBD : ICollectionFixture<SqlServerFixture>
    {
        public const string Nombre = "BD";
    }
}
