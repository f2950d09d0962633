using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using VELDEVAN.Base;
using Xunit;

namespace RalnoNex.Tests.Base
{
    public class BDHelperQuerysTests
    {
        public class Articulo : Tabla
        {
            public Articulo()
            {
                Campos = new List<Campo>
                {
                    new Campo<int>("Id", null, 0, 0, true, true),
                    new Campo<Guid>("Guid"),
                    new Campo<string>("Nombre", null, 50),
                    new Campo<decimal>("Precio", null, 18, 4),
                    new Campo<bool>("Eliminado", null, 0, 0, false, false, false, "0"),
                    new Campo<DateTime?>("FechaActualizacion", null, 0, 0, false, false, true),
                };
                Nombre = MethodBase.GetCurrentMethod().DeclaringType.Name;
            }
        }

        private static string Normalizar(string sql) => Regex.Replace(sql, @"\s+", " ").Trim();

        private static Articulo ArticuloConValores()
        {
            var articulo = new Articulo();
            articulo.EstablecerValorCampo("Id", 7);
            articulo.EstablecerValorCampo("Guid", Guid.Parse("0f8fad5b-d9cb-469f-a165-70867728950e"));
            articulo.EstablecerValorCampo("Nombre", "Café O'Neill");
            articulo.EstablecerValorCampo("Precio", 12.5m);
            return articulo;
        }

        [Fact]
        public void QueryInsert_OmiteIdentityYEscapaComillas()
        {
            Assert.Equal(
                "INSERT INTO [dbo].[Articulo] ( Guid, Nombre, Precio, Eliminado, FechaActualizacion ) VALUES ( '0f8fad5b-d9cb-469f-a165-70867728950e', 'Café O''Neill', 12.5, 0, null )",
                Normalizar(BDHelper.ObtenerQueryInsert(ArticuloConValores())));
        }

        [Fact]
        public void QueryUpdate_PorIdYPorGuid()
        {
            var articulo = ArticuloConValores();

            Assert.Equal(
                "update [dbo].[Articulo] set Guid='0f8fad5b-d9cb-469f-a165-70867728950e', Nombre='Café O''Neill', Precio=12.5, Eliminado=0, FechaActualizacion=null where Id = 7",
                Normalizar(BDHelper.ObtenerQueryUpdate(articulo)));
            Assert.EndsWith("where [Guid] = '0f8fad5b-d9cb-469f-a165-70867728950e'", Normalizar(BDHelper.ObtenerQueryUpdate(articulo, porGuid: true)));
        }

        [Fact]
        public void QueryUpdate_PorCampoIndiceQueNoEsId()
        {
            // DocumentoImpresionEditando no tiene columna Id: su campo índice es el Guid.
            var documento = new RalnoNex.DAO.Tablas.SEFELServidor.DocumentoImpresionEditando(true);
            documento.EstablecerValorCampo("Guid", Guid.Parse("0f8fad5b-d9cb-469f-a165-70867728950e"));

            Assert.Equal(
                "update [dbo].[DocumentoImpresionEditando] set IdEstatusDocumentoImpresion=1 where Guid = '0f8fad5b-d9cb-469f-a165-70867728950e'",
                Normalizar(BDHelper.ObtenerQueryUpdate(documento, new List<Campo> { new Campo<byte>("IdEstatusDocumentoImpresion") { Valor = 1 } })));
        }

        [Fact]
        public void QueryUpdate_Int64SinValorSeEscribeCero()
        {
            var orden = new RalnoNex.DAO.Tablas.SEFELServidor.UsuarioServidorOrden(true);
            orden.EstablecerValorCampo("Id", 3);

            Assert.Equal(
                "update [dbo].[UsuarioServidorOrden] set MPPaymentId=0 where Id = 3",
                Normalizar(BDHelper.ObtenerQueryUpdate(orden, new List<Campo> { new Campo<long>("MPPaymentId") })));
        }

        [Fact]
        public void QueryConsulta_ConTopCondicionYOrden()
        {
            var articulo = new Articulo { Alias = "a" };

            Assert.Equal(
                "select top 5 a.Id,a.Guid,a.Nombre,a.Precio,a.Eliminado,a.FechaActualizacion from Articulo (nolock) as a where a.Eliminado = 0 order by a.Nombre",
                Normalizar(BDHelper.ObtenerQueryPorITabla(5, articulo, null, "a.Eliminado = 0", "a.Nombre")));
            var sinAlias = new Articulo();
            Assert.Equal(
                "select Id,Nombre from Articulo (nolock) where 1=1",
                Normalizar(BDHelper.ObtenerQueryPorITabla(null, sinAlias, new List<Campo> { sinAlias.Campos[0], sinAlias.Campos[2] })));
        }

        [Fact]
        public void QueryCreateTable_TiposLongitudesLlaveYDefault()
        {
            Assert.Equal(
                "if not exists((select 0 from information_schema.tables where table_name ='Articulo')) begin " +
                "CREATE TABLE [dbo].[Articulo]([Id] [Int] IDENTITY(1,1) NOT NULL , " +
                "[Guid] [UniqueIdentifier] NOT NULL , " +
                "[Nombre] [VarChar](50) NOT NULL , " +
                "[Precio] [Money] NOT NULL , " +
                "[Eliminado] [Bit] NOT NULL default (0), " +
                "[FechaActualizacion] [DateTime] NULL " +
                "CONSTRAINT [PK_Articulo] PRIMARY KEY CLUSTERED ( [Id] ASC ) ) end",
                Normalizar(new Articulo().ObtenerCreateTable(false, true)));
        }
    }
}
