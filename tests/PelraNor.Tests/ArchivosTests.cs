using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using PelraNor.Clases;
using PelraNor.Clases.POCOS;
using PelraNor.Clases.Sistema;
using PelraNor.Enums;
using Xunit;

namespace PelraNor.Tests
{
    /// <summary>
    /// Archivos de una app en una carpeta: lectura, condiciones de inclusión/exclusión y cambios
    /// contra lo registrado (subida) o lo descargado (instalación y actualización).
    /// </summary>
    public class ArchivosTests : IDisposable
    {
        private readonly string carpetaBase = Path.Combine(Path.GetTempPath(), "PelraNorArchivos" + Guid.NewGuid().ToString("N"));
        private readonly AppInfo app;

        public ArchivosTests()
        {
            foreach (var ruta in new[] { "SEFELPOS.exe", "SEFELPOS.pdb", "Reportes/a.rpt", "Reportes/Viejos/b.rpt", "Logs/x.log", "Logs/importante.log", "Logs/SEFELPOS.pdb" })
            {
                string archivo = Path.Combine(carpetaBase, ruta);
                Directory.CreateDirectory(Path.GetDirectoryName(archivo));
                File.WriteAllText(archivo, "hola");
            }
            app = new AppInfo()
            {
                Id = 11,
                Nombre = "SEFELPOS",
                PropiedadesJson = new PropiedadesJsonAppInfo()
                {
                    CondicionArchivos = new List<CondicionArchivoCarpeta>()
                    {
                        Condicion(TipoObjetoArchivo.Carpeta, "\\Logs", incluir: false),
                        Condicion(TipoObjetoArchivo.Archivo, "\\Logs\\importante.log", incluir: false, forzarIncluir: true),
                        Condicion(TipoObjetoArchivo.Carpeta, "\\Reportes", incluir: false),
                        Condicion(TipoObjetoArchivo.Carpeta, "\\Reportes\\Viejos\\", incluir: true),
                        Condicion(TipoObjetoArchivo.Archivo, "SEFELPOS.pdb", incluir: false)
                    }
                }
            };
            ConfiguracionTests.BorrarConfiguracion();
        }

        public void Dispose()
        {
            ConfiguracionTests.BorrarConfiguracion();
            Directory.Delete(carpetaBase, true);
        }

        private static CondicionArchivoCarpeta Condicion(TipoObjetoArchivo tipo, string nombre, bool incluir, bool forzarIncluir = false)
        {
            return new CondicionArchivoCarpeta() { Guid = Guid.NewGuid(), TipoObjeto = tipo, Nombre = nombre, Incluir = incluir, ForzarIncluir = forzarIncluir };
        }

        private string RutaRelativa(AppArchivoVersion archivo)
        {
            return Path.GetRelativePath(carpetaBase, Path.Combine(archivo.Archivo.Carpeta, archivo.Archivo.Nombre)).Replace('\\', '/');
        }

        [Fact]
        public void FiltrarArchivos_LaCondicionMasEspecificaDecideYForzarIncluirGana()
        {
            // ctrlAdminArchivos: vista previa de los archivos de la app desde su carpeta.
            var todos = PelraNorManager.ObtenerArchivosDesdeCarpeta(carpetaBase);
            var filtrados = PelraNorManager.FiltrarArchivosPorCondicionesCarpetasApp(app, carpetaBase, todos);

            Assert.Equal(7, todos.Count);
            Assert.Equal(new[] { "Logs/importante.log", "Reportes/Viejos/b.rpt", "SEFELPOS.exe" }, filtrados.Select(RutaRelativa).OrderBy(item => item, StringComparer.Ordinal));
            var exe = filtrados.Single(item => item.Archivo.Nombre == "SEFELPOS.exe");
            Assert.Equal(carpetaBase, exe.Archivo.Carpeta);
            Assert.Equal(4, exe.TamanoEnBytes);
            // Sin condiciones se incluye todo.
            Assert.Equal(7, PelraNorManager.FiltrarArchivosPorCondicionesCarpetasApp(new AppInfo() { PropiedadesJson = new PropiedadesJsonAppInfo() }, carpetaBase, todos).Count);
        }

        [Fact]
        public async Task ArchivosLocalesFiltrados_TraenMD5YObligatorios()
        {
            // ctrlSubirArchivos: los archivos de la carpeta configurada para la app, por subir.
            PelraNorManager.ActualizarConfiguracionLocal(app, cfg => { cfg.CarpetaArchivosApp = carpetaBase; return cfg; });

            var archivos = await PelraNorManager.ObtenerArchivosLocalFiltradosApp(app, 0);

            Assert.Equal(3, archivos.Count);
            Assert.All(archivos, item => Assert.Equal("4d186321c1a7f0f354b297e8914ab240", item.HashMD5));
            Assert.Equal("importante.log", Assert.Single(PelraNorManager.ArchivosObligatorios).Archivo.Nombre);
        }

        [Fact]
        public void CambiosEntreArchivos_SubidaPorTamanioOMD5_DescargaPorFechaOTamanio()
        {
            string exe = Path.Combine(carpetaBase, "SEFELPOS.exe");
            string reporte = Path.Combine(carpetaBase, "Reportes", "a.rpt");
            var antes = Leer(exe, reporte);

            File.SetLastWriteTime(exe, File.GetLastWriteTime(exe).AddDays(-1));   // solo cambia la fecha
            File.WriteAllText(reporte, "hol4");                                     // mismo tamaño, otro contenido
            var despues = Leer(exe, reporte);

            // Subida (ctrlSubirArchivos): el archivo solo tocado no se vuelve a subir; el de otro contenido sí.
            Assert.False(PelraNorManager.HayCambioTamanioOHashMD5EntreArchivos(antes[0], despues[0]));
            Assert.True(PelraNorManager.HayCambioTamanioOHashMD5EntreArchivos(antes[1], despues[1]));
            // Descarga (instalador, actualizador): se descarga lo que difiere en fecha o tamaño.
            Assert.True(PelraNorManager.HayCambioFechaModOTamanioEntreArchivos(antes[0], despues[0]));
            File.AppendAllText(exe, "!");
            File.SetLastWriteTime(exe, despues[0].FechaModificacion);
            Assert.True(PelraNorManager.HayCambioFechaModOTamanioEntreArchivos(despues[0], Leer(exe)[0]));
            Assert.False(PelraNorManager.HayCambioFechaModOTamanioEntreArchivos(despues[1], Leer(reporte)[0]));
        }

        private static List<AppArchivoVersion> Leer(params string[] rutas)
        {
            return rutas.Select(ruta =>
            {
                var archivo = PelraNorManager.ObtenerArchivosDesdeCarpeta(Path.GetDirectoryName(ruta)).First(item => item.Archivo.Nombre == Path.GetFileName(ruta));
                archivo.HashMD5 = PelraNorManager.CalcularHashMD5(ruta);
                return archivo;
            }).ToList();
        }
    }
}
