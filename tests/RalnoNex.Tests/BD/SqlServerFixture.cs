// System.Data.SqlClient, como el código del proyecto (obsoleto a favor de Microsoft.Data.SqlClient).
#pragma warning disable CS0618
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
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
    /// Las pruebas contra la base de datos comparten el sustituto de SQL Server y las cadenas de conexión (estáticas en
    /// BDManager/SesionManager): van en esta colección, una tras otra.
    /// </summary>
    [CollectionDefinition(Nombre, DisableParallelization = true)]
    public class ColeccionBD : ICollectionFixture<SqlServerFixture>
    {
        public const string Nombre = "BD";
    }

    /// <summary>
    /// Arranca el sustituto de SQL Server (stubs/SqlServer) en un puerto libre de 127.0.0.1 con una carpeta de datos
    /// nueva, apunta a él las cadenas de conexión (RALNONEX_SERVIDOR_BD para la del servidor fijo de ConstantesDAO, y
    /// la sesión y BDManager para la BD del cliente y la del servidor) y crea los esquemas con lo que trae el proyecto:
    /// las tablas de DAO/Tablas/* con Tabla.ObtenerCreateTable, los scripts Scripts/RENDALOR.sql y
    /// Scripts/RENDALORServidor.sql de la librería y las migraciones de ScriptServidorManager.ChecarCambiosBDInicioRENDALOR.
    /// </summary>
    public class SqlServerFixture : IDisposable
    {
        public const string CatalogoCliente = "SEFEL";
        public const int IdUsuarioServidor = 7;

        private readonly Sustituto servidor;
        private readonly string carpeta = Directory.CreateTempSubdirectory("sqlserver").FullName;

        public int Puerto { get; }
        /// <summary>ConstantesDAO.CandenaConexionRENDALORServidor con RALNONEX_SERVIDOR_BD puesta: catálogo RENDALORServidor.</summary>
        public string CadenaServidor { get; }
        /// <summary>La misma cadena con el catálogo de la BD del cliente.</summary>
        public string CadenaCliente { get; }

        public SqlServerFixture()
        {
            servidor = new Sustituto("SqlServer", @"^SqlServer sustituto escuchando en 127\.0\.0\.1:(\d+)", "0", carpeta);
            Puerto = int.Parse(servidor.Escucha);

            Environment.SetEnvironmentVariable("RALNONEX_SERVIDOR_BD", $"127.0.0.1,{Puerto}");
            CadenaServidor = ConstantesDAO.CandenaConexionRENDALORServidor;
            CadenaCliente = new SqlConnectionStringBuilder(CadenaServidor) { InitialCatalog = CatalogoCliente }.ConnectionString;

            try
            {
                EstablecerSesionApp();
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
        /// La sesión como la deja el inicio de la app de escritorio (EstablecerConfiguracionBasicaApp) con un usuario del
        /// servidor 7, y las cadenas de BDManager (CambiarCadenaConexion, SEFELServidorConnectionString) en el sustituto.
        /// Las pruebas que cambian la sesión (p. ej. a modo web) la restablecen con esto.
        /// </summary>
        public void EstablecerSesionApp()
        {
            SesionManager.EstablecerConfiguracionBasicaApp(false, Entorno.Produccion, CadenaCliente, CadenaServidor);
            SesionManager.Usuario = new RalnoNex.Clases.Usuario { IdUsuarioServidor = IdUsuarioServidor };
            BDManager.CambiarCadenaConexion(BaseDeDatos.RENDALOR, CadenaCliente);
            BDManager.SEFELServidorConnectionString = CadenaServidor;
        }

        private static void CrearTablas(BaseDeDatos baseDeDatos, params string[] espacios)
        {
            var tablas = typeof(Tabla).Assembly.GetTypes()
                .Where(t => t.IsSubclassOf(typeof(Tabla)) && !t.IsAbstract && espacios.Contains(t.Namespace) && t.GetConstructor(Type.EmptyTypes) != null)
                .OrderBy(t => t.FullName);
            foreach (var tipo in tablas)
                ScriptServidorManager.Ejecutar(((Tabla)Activator.CreateInstance(tipo)).ObtenerCreateTable(false, true), baseDeDatos);
        }

        /// <summary>Corre un script Scripts/*.sql de la salida (por lotes separados con GO) en la BD de la cadena.</summary>
        public static void EjecutarScript(string archivo, string cadena)
        {
            ScriptServidorManager.ExecuteSqlScript(new SqlConnection(cadena), File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Scripts", archivo)));
        }

        /// <summary>
        /// Corre un método async void y espera a que termine: un SynchronizationContext cuenta sus operaciones.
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
                if (Interlocked.Decrement(ref pendientes) == 0)
                    Terminado.Set();
            }
            public override void Post(SendOrPostCallback d, object state) => ThreadPool.QueueUserWorkItem(_ =>
            {
                SetSynchronizationContext(this);
                d(state);
            });
        }

        public void Dispose()
        {
            servidor.Dispose();
            SqlConnection.ClearAllPools();
            // Sin la variable, sin cadenas en BDManager y con la sesión sin iniciar, las pruebas que siguen no buscan
            // al sustituto ya detenido.
            Environment.SetEnvironmentVariable("RALNONEX_SERVIDOR_BD", null);
            BDManager.SEFELConnectionString = string.Empty;
            BDManager.SEFELServidorConnectionString = string.Empty;
            SesionManager.EstablecerConfiguracionBasicaApp(false, Entorno.Produccion, string.Empty, string.Empty);
            SesionManagerBase.Instanciado = false;
            try { Directory.Delete(carpeta, true); } catch (IOException) { }
        }
    }
}
