using System;
using RalnoNex.DAO;
using RalnoNex.Enums;
using VELDEVAN.Base;
using Xunit;
using static RalnoNex.Tests.DAO.BDSinServidor;
using UsuarioServidor = RalnoNex.Clases.Servidor.UsuarioServidor;
using TablaUsuarioServidor = RalnoNex.DAO.Tablas.RENDALORServidor.UsuarioServidor;

namespace RalnoNex.Tests.DAO
{
    [Collection("BD sin servidor")]
    public class UsuarioServidorDAOTests
    {
        [Fact]
        public void Buscar_ConsultaLaCuentaPorIdEnLaBaseDelServidor()
        {
            var (consulta, baseDatos) = Enviado(() => UsuarioServidor.Buscar(7));

            Assert.Equal("RENDALORServidor", baseDatos);
            Assert.Equal($"select top 1 {BDHelper.ObtenerCamposStr(new TablaUsuarioServidor())} from UsuarioServidor (nolock) where Id = 7", consulta);
        }

        [Fact]
        public void ObtenerLista_FiltraActivosNoEliminadosPadreYEscapaElFiltro()
        {
            var (consulta, _) = Enviado(() => UsuarioServidor.ObtenerLista(true, true, " O'Brien ", 5));

            Assert.Contains("where 1 = 1 and usr.IdEstatus = 1 and usr.Eliminado = 0 and ( usr.Nombre like '%O''Brien%' or", consulta);
            Assert.Contains("usrcfg.ConnectionString like '%O''Brien%' ) and usr.idUsuarioServidorPadre = 5 select * from UsuarioServidor", consulta);
        }

        [Fact]
        public void ObtenerObjetoUsuario_LeeEnumsDeSusColumnasIdYNulos()
        {
            var guid = Guid.NewGuid();
            var tabla = new TablaUsuarioServidor();
            var fila = Fila(tabla, ("Id", 7), ("Guid", guid), ("Nombre", "Empresa"), ("NombreUsuario", "admin"), ("IdEstatus", (byte)5),
                ("IdTipoUsuario", 2), ("IdIdentificadorApp", 3), ("IdUsuarioServidorPadre", 1), ("EsSEFELClub", true), ("PropiedadesJson", null));

            var usuario = BDManager.SEFELServidor.UsuarioServidor.ObtenerObjetoUsuario(BDHelper.ObtenerInstanciaPorFila(fila, tabla));

            Assert.Equal((7, guid, "Empresa", "admin", 1), (usuario.Id, usuario.Guid, usuario.Nombre, usuario.Usuario, usuario.IdUsuarioServidorPadre));
            Assert.Equal((Estatus.Oculto, TipoUsuario.Cajero, IdentificadorApp.SEFELite), (usuario.Estatus, usuario.TipoUsuario, usuario.IdentificadorApp));
            Assert.True(usuario.EsRENDALORClub);
            // Columnas de texto en NULL: texto vacío, y las propiedades quedan con sus valores por omisión.
            Assert.Equal(("", ""), (usuario.Correo, usuario.RFC));
            Assert.NotNull(usuario.PropiedadesJson);
        }
    }
}
