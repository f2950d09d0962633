using System;
using System.Linq;
using PelraNor.Clases;
using PelraNor.Clases.Sistema;
using PelraNor.Enums;
using RalnoNex.Enums;
using RalnoNex.Tests.BD;
using Xunit;

namespace PelraNor.Tests.BD
{
    /// <summary>El sustituto de SQL Server con el esquema [App] de PelraNor (Scripts/App.sql) en la BD del servidor.</summary>
    public class SqlServerAppFixture : SqlServerFixture
    {
        public SqlServerAppFixture()
        {
            EjecutarScript("App.sql", CadenaServidor);
        }
    }

    [CollectionDefinition(Nombre, DisableParallelization = true)]
    public class ColeccionBDApp : ICollectionFixture<SqlServerAppFixture>
    {
        public const string Nombre = "BD App";
    }

    /// <summary>
    /// Catálogo de apps, versiones y archivos del administrador de versiones (BDHelperSAC, A1) y la consulta de los
    /// últimos archivos de una app que comparte con la biblioteca (BDHelperSACCore, A2).
    /// </summary>
    [Collection(ColeccionBDApp.Nombre)]
    public class BDHelperSACTests
    {
        public BDHelperSACTests(SqlServerAppFixture bd)
        {
            bd.EstablecerSesionApp();
        }

        [Fact]
        public void AppVersionesYArchivos_SeGuardanYSeLeenLosUltimosDeCadaArchivo()
        {
            var app = new AppInfo
            {
                Nombre = "SEFELPOS", Identificador = IdentificadorApp.SEFELPOS, Descripcion = "Punto de venta", DescripcionCorta = "POS",
                BucketS3 = "pelranor-pruebas", Estatus = EstatusApp.Activo,
            };
            Assert.True(BDHelperSAC.AppInfo.Guardar(app) > 0, BDHelperSAC.UltimoError);
            Assert.Equal("Punto de venta", BDHelperSAC.AppInfo.BuscarPorIdentificador(IdentificadorApp.SEFELPOS).Descripcion);
            Assert.Equal(app.Id, BDHelperSAC.AppInfo.ObtenerIdPorIdentificador(IdentificadorApp.SEFELPOS));

            var v1 = NuevaVersion(app, "1.0.0", 100, new DateTime(2024, 5, 1));
            var v2 = NuevaVersion(app, "1.1.0", 110, new DateTime(2024, 6, 1));
            Assert.True(BDHelperSAC.AppVersionCambio.Guardar(new AppVersionCambio { Version = v2, Descripcion = "Corte de caja", TipoCambio = TipoCambio.NuevaFuncion }) > 0, BDHelperSAC.UltimoError);

            var ultima = BDHelperSAC.AppVersion.ObtenerUltimaVersion(app);
            Assert.Equal(v2.Id, ultima.Id);
            Assert.Equal("Corte de caja", Assert.Single(ultima.Cambios).Descripcion);

            var exe = BDHelperSAC.AppArchivo.BuscarORegistrar(new AppArchivo { App = app, Nombre = "SEFELPOS.exe", Carpeta = "", Estatus = EstatusArchivo.Activo });
            var dll = BDHelperSAC.AppArchivo.BuscarORegistrar(new AppArchivo { App = app, Nombre = "RalnoNex.dll", Carpeta = "lib", Estatus = EstatusArchivo.Activo });
            // Un archivo ya registrado se encuentra, no se duplica.
            Assert.Equal(exe.Id, BDHelperSAC.AppArchivo.BuscarORegistrar(new AppArchivo { App = app, Nombre = "SEFELPOS.exe", Carpeta = "", Estatus = EstatusArchivo.Activo }).Id);
            Assert.Equal(2, BDHelperSAC.AppArchivo.ObtenerLista($"and IdApp = {app.Id}").Count);

            GuardarArchivoVersion(exe, v1, 1000, new DateTime(2024, 5, 1));
            GuardarArchivoVersion(dll, v1, 2000, new DateTime(2024, 5, 1));
            var exeV2 = GuardarArchivoVersion(exe, v2, 1100, new DateTime(2024, 6, 1));

            var ultimos = BDHelperSAC.AppArchivoVersion.ObtenerUltimosActualizados(app.Id);
            Assert.Equal(new[] { ("RalnoNex.dll", 2000L), ("SEFELPOS.exe", 1100L) }, ultimos.Select(a => (a.Archivo.Nombre, a.TamanoEnBytes)).OrderBy(a => a.Nombre));
            var cambiados = BDHelperSAC.AppArchivoVersion.ObtenerUltimosActualizados(app.Id, new DateTime(2024, 5, 15));
            Assert.Equal(exeV2.Guid, Assert.Single(cambiados).Guid);
            Assert.Equal(exeV2.Id, BDHelperSAC.AppArchivoVersion.BuscarPorIdVersionNombreCarpeta(v2.Id, "SEFELPOS.exe", "").Id);

            Assert.True(BDHelperSAC.AppVersion.Eliminar(v2.Id));
            Assert.Null(BDHelperSAC.AppVersion.Buscar(v2.Id));
            Assert.Equal(v1.Id, BDHelperSAC.AppVersion.ObtenerUltimaVersion(app).Id);
            Assert.Equal(1000L, BDHelperSAC.AppArchivoVersion.ObtenerUltimosActualizados(app.Id).Single(a => a.Archivo.Nombre == "SEFELPOS.exe").TamanoEnBytes);
        }

        [Fact]
        public void PelraNorHelper_AppDeLaCuentaUltimaVersionYUltimoArchivo()
        {
            var pos = new AppInfo { Nombre = "SEFELREST", Identificador = IdentificadorApp.SEFELREST, Descripcion = "", DescripcionCorta = "", BucketS3 = "b", Estatus = EstatusApp.Activo };
            var club = new AppInfo { Nombre = "SEFELCLUB", Identificador = IdentificadorApp.SEFELCLUB, Descripcion = "", DescripcionCorta = "", BucketS3 = "b", Estatus = EstatusApp.Activo };
            Assert.True(BDHelperSAC.AppInfo.Guardar(pos) > 0, BDHelperSAC.UltimoError);
            Assert.True(BDHelperSAC.AppInfo.Guardar(club) > 0, BDHelperSAC.UltimoError);
            var cuenta = new RalnoNex.Clases.Servidor.UsuarioServidor
            {
                Nombre = "Restaurante", RFC = "RES010101AB1", Correo = "restaurante@example.com", Telefono = "", Usuario = "admin", Contrasenia = "admin",
                Estatus = Estatus.Activo, IdentificadorApp = IdentificadorApp.SEFELCLUB, TipoUsuario = TipoUsuario.Administrador,
            };
            Assert.True(cuenta.Guardar() > 0);

            Assert.Equal(club.Id, RalnoNex.Clases.Servidor.PelraNorHelper.AppInfo.ObtenerIdAppPorIdUsuarioServidor(cuenta.Id));

            foreach (var app in new[] { pos, club })
            {
                var version = NuevaVersion(app, "2.0.0", 200, new DateTime(2024, 7, 1));
                var archivo = BDHelperSAC.AppArchivo.BuscarORegistrar(new AppArchivo { App = app, Nombre = "Actualizador.exe", Carpeta = "act", Estatus = EstatusArchivo.Activo });
                GuardarArchivoVersion(archivo, version, app == pos ? 10 : 20, new DateTime(2024, 7, 1));
            }
            var ultimaClub = RalnoNex.Clases.Servidor.PelraNorHelper.AppVersion.ObtenerIdCodigoUltimaVersion(IdentificadorApp.SEFELCLUB);
            Assert.Equal(200, ultimaClub.Item2);
            Assert.Equal(BDHelperSAC.AppVersion.ObtenerUltimaVersion(club).Id, ultimaClub.Item1);

            // El archivo de cada app es el suyo, aunque otra app tenga uno con la misma carpeta y nombre.
            Assert.Equal(10, RalnoNex.Clases.Servidor.PelraNorHelper.AppInfo.ObtenerInfoArchivoUltimaVersion(pos.Id, "act", "Actualizador.exe").Tamanio);
            Assert.Equal(20, RalnoNex.Clases.Servidor.PelraNorHelper.AppInfo.ObtenerInfoArchivoUltimaVersion(club.Id, "act", "Actualizador.exe").Tamanio);
            Assert.Null(RalnoNex.Clases.Servidor.PelraNorHelper.AppInfo.ObtenerInfoArchivoUltimaVersion(club.Id, "act", "NoExiste.exe"));
        }

        private static AppVersion NuevaVersion(AppInfo app, string nombre, int codigo, DateTime fecha)
        {
            var version = new AppVersion { App = app, Nombre = nombre, Codigo = codigo, Descripcion = "Versión " + nombre, Fecha = fecha, EstatusVersion = EstatusVersion.Disponible };
            Assert.True(BDHelperSAC.AppVersion.Guardar(version) > 0, BDHelperSAC.UltimoError);
            return version;
        }

        private static AppArchivoVersion GuardarArchivoVersion(AppArchivo archivo, AppVersion version, long tamano, DateTime fecha)
        {
            var archivoVersion = new AppArchivoVersion
            {
                Guid = Guid.NewGuid(), Archivo = archivo, Version = version, TamanoEnBytes = tamano, FechaModificacion = fecha,
                Url = $"{version.Id}/{archivo.Nombre}", Estatus = EstatusArchivo.Activo, HashMD5 = "",
            };
            Assert.True(BDHelperSAC.AppArchivoVersion.Guardar(archivoVersion) > 0, BDHelperSAC.UltimoError);
            return archivoVersion;
        }
    }
}
