using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using PelraNor.Clases;
using PelraNor.Clases.Sistema;
using RalnoNex.Clases.POCOS;
using RalnoNex.Clases.Servidor;
using RalnoNex.Clases.Sistema;
using RalnoNex.Enums;
using Xunit;

// PelraNorManager guarda su configuración en un campo estático y en un solo archivo junto al
// ejecutable: las pruebas no corren a la vez.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelraNor.Tests
{
    /// <summary>
    /// configDefault.json: lo escribe y lo lee el producto (PelraNorHelper, en la biblioteca) y
    /// PelraNor (PelraNorManager). En estas pruebas la carpeta del ejecutable es la de las pruebas.
    /// </summary>
    public class ConfiguracionTests : IDisposable
    {
        private static readonly string carpetaExe = UtileriasCore.ObtenerRutaActual();
        private static readonly string archivoConfig = carpetaExe + "\\configDefault.json";

        public ConfiguracionTests()
        {
            BorrarConfiguracion();
        }

        public void Dispose()
        {
            BorrarConfiguracion();
        }

        /// <summary>
        /// Sin archivo y sin configuración en memoria, como al abrir PelraNor.
        /// </summary>
        internal static void BorrarConfiguracion()
        {
            File.Delete(archivoConfig);
            typeof(PelraNorManager).GetField("configuracion", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        [Fact]
        public async Task ConfigDefault_LoQueEscribePelraNorHelperLoLeePelraNorManager()
        {
            // Sin SesionManager no hay servidor: la app del usuario queda en Ninguno y el archivo se escribe igual.
            await PelraNorHelper.CrearArchivoConfigDefault(1, carpetaExe);

            ConfiguracionSAC configuracion = PelraNorManager.ObtenerConfiguracion();

            Assert.Equal(IdentificadorApp.Ninguno, configuracion.IdentificadorApp);
            Assert.Equal(ModoInicioSAC.Actualizacion, configuracion.ModoInicio);
            Assert.Equal(28, configuracion.IdUltimaVersionInstalada);
            Assert.Equal(0, configuracion.IdUltimaVersionIgnorada);
            Assert.Null(configuracion.UltimoRecordarMasTardePulsado);
            Assert.Equal(carpetaExe, PelraNorManager.RutaInstalacion);
            Assert.Null(PelraNorManager.PassAdmin);
            Assert.Empty(configuracion.ConfigsApps);
        }

        [Fact]
        public void ConfigDefault_LoQueGuardaPelraNorManagerLoLeePelraNorHelper()
        {
            // "Saltar versión" y "Recordar más tarde" (ctrlNuevaVersion) tras una actualización.
            DateTime recordar = new DateTime(2026, 3, 4, 10, 30, 15);
            ConfiguracionSAC configuracion = PelraNorManager.ObtenerConfiguracion();
            configuracion.IdUltimaVersionInstalada = 41;
            configuracion.IdUltimaVersionIgnorada = 42;
            configuracion.UltimoRecordarMasTardePulsado = recordar;

            Assert.True(PelraNorManager.GuardarConfiguracionDefault(configuracion));

            Assert.Equal(41, PelraNorHelper.AppVersion.ObtenerIdUltimaVersionInstalada(carpetaExe));
            Assert.Equal(42, PelraNorHelper.AppVersion.ObtenerIdUltimaVersionIgnorada(carpetaExe));
            Assert.Equal(recordar, PelraNorHelper.AppVersion.ObtenerUltimoRecordarMasTardePulsado(carpetaExe));
        }

        [Fact]
        public void ConfiguracionLocal_SeGuardaPorAppYSeLeeAlVolverAAbrir()
        {
            var app = new AppInfo() { Id = 7, Nombre = "SEFELPOS" };
            PelraNorManager.ActualizarConfiguracionLocal(new AppInfo() { Id = 3 }, cfg => { cfg.CarpetaDevEnv = "devenv3"; return cfg; });
            PelraNorManager.ActualizarConfiguracionLocal(app, cfg => { cfg.RutaArchivoSolucion = Path.Combine("src", "SEFELPOS.sln"); return cfg; });
            PelraNorManager.ActualizarConfiguracionLocal(app, cfg =>
            {
                cfg.CarpetaArchivosApp = "publicacion";
                cfg.ComandosSeleccionados = new List<Tupla2<int, bool>>() { new Tupla2<int, bool>(5, true) };
                return cfg;
            });

            typeof(PelraNorManager).GetField("configuracion", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            var configLocal = PelraNorManager.ObtenerConfiguracionLocal(7);

            Assert.Equal(2, PelraNorManager.ObtenerConfiguracion().ConfigsApps.Count);
            Assert.Equal("publicacion", configLocal.CarpetaArchivosApp);
            Assert.Equal("src", configLocal.RutaCarpetaSolucion);
            Assert.Equal("SEFELPOS.sln", configLocal.NombreArchivoSolucion);
            Assert.True(configLocal.ComandosSeleccionados.Exists(item => item.Item1 == 5 && item.Item2));
            Assert.Equal("devenv3", PelraNorManager.ObtenerConfiguracionLocal(3).CarpetaDevEnv);
            // Una app sin configuración local recibe una nueva, nunca null.
            Assert.Null(PelraNorManager.ObtenerConfiguracionLocal(99).CarpetaArchivosApp);
        }
    }
}
