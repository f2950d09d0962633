using System;
using RalnoNex.Clases;
using RalnoNex.DAO;
using RalnoNex.Enums;
using RalnoNex.SAT.v33;
using VELDEVAN.Base;
using Xunit;
using static RalnoNex.Tests.DAO.BDSinServidor;
using TablaComprobante = RalnoNex.DAO.Tablas.SEFEL.Comprobante;

namespace RalnoNex.Tests.DAO
{
    [Collection("BD sin servidor")]
    public class ComprobanteDAOTests
    {
        private static ComprobanteObj ComprobanteConConcepto()
        {
            var comprobante = new ComprobanteObj(new Emisor { Id = 3 })
            {
                Receptor = new Receptor { Id = 4 },
                Impuestos = null,
                LugarExpedicion = new Ubicacion { Id = 9 },
                Serie = "A'1",
                Folio = "10",
                TipoDeComprobante = c_TipoDeComprobante.E,
                FormaDePago = c_FormaPago.TransferenciaElectronica,
                MetodoDePago = c_MetodoPago.PPD,
                UsoCFDI = c_UsoCFDI.G03,
                Moneda = c_Moneda.USD,
                TipoDocumento = TipoDocumento.Egreso,
                EstatusComprobante = EstatusComprobante.Pagado,
                TipoComplemento = TipoComplemento.CartaPorte20,
            };
            comprobante.Conceptos.Add(new Concepto(2.5m, "Caja", "Caja 'grande'", 25m, 10m) { ClaveProdServ = "24112700", ClaveUnidad = "XBX", Estatus = Estatus.Oculto });
            return comprobante;
        }

        [Fact]
        public void Guardar_ArmaElInsertDelComprobanteDesdeElObjeto()
        {
            var comprobante = ComprobanteConConcepto();

            var (consulta, baseDatos) = Enviado(() => comprobante.Guardar());

            Assert.Equal("RENDALOR", baseDatos);
            Assert.EndsWith("select @@IDENTITY", consulta);
            var v = ValoresInsert(consulta, "Comprobante");
            Assert.Equal($"'{comprobante.Guid}'", v["Guid"]);
            Assert.Equal(("3", "4", "0", "9"), (v["IdEmisor"], v["IdReceptor"], v["IdImpuesto"], v["LugarExpedicion"]));
            Assert.Equal("'A''1'", v["Serie"]);
            Assert.Equal("1", v["IdTipoDeComprobante"]);
            Assert.Equal(("'03'", "'PPD'", "'G03'", "148"), (v["FormaDePago"], v["MetodoDePago"], v["UsoCFDI"], v["Moneda"]));
            Assert.Equal(("7", "2", "2", "1"), (v["IdTipoDocumento"], v["IdEstatusComprobante"], v["IdTipoComplemento"], v["IdEstatus"]));
            // Sin fecha de cancelación ni precomplemento: la fecha mínima de SQL Server y texto vacío.
            Assert.Equal(("'1753-01-01 00:00:00.000'", "''"), (v["FechaCancelacion"], v["JPreComplemento"]));
            Assert.Equal(IdUsuarioServidorSesion.ToString(), v["IdUsuarioServidor"]);
        }

        [Fact]
        public void GuardarConcepto_ArmaElInsertDelConcepto()
        {
            var concepto = ComprobanteConConcepto().Conceptos[0];

            var (consulta, baseDatos) = Enviado(() => concepto.Guardar());

            Assert.Equal("RENDALOR", baseDatos);
            var v = ValoresInsert(consulta, "Concepto");
            Assert.Equal($"'{concepto.Guid}'", v["Guid"]);
            Assert.Equal(("2.5", "10", "25"), (v["Cantidad"], v["ValorUnitario"], v["Importe"]));
            Assert.Equal(("'Caja ''grande'''", "'Caja'"), (v["Descripcion"], v["Unidad"]));
            Assert.Equal(("'24112700'", "'XBX'"), (v["ClaveProdServ"], v["ClaveUnidad"]));
            Assert.Equal(("5", "''", "'{}'"), (v["IdEstatus"], v["JPropiedadesComplemento"], v["PropiedadesJson"]));
            Assert.Equal(IdUsuarioServidorSesion.ToString(), v["IdUsuarioServidor"]);
        }

        [Fact]
        public void Buscar_ConsultaElComprobanteConSusConceptos()
        {
            var (consulta, baseDatos) = Enviado(() => ComprobanteObj.Buscar(5));

            Assert.Equal("RENDALOR", baseDatos);
            Assert.StartsWith("declare @ids table (Id int) insert into @ids select top 1 comp.id from Comprobante comp where comp.Id = 5 " +
                "select * from Comprobante --0 where Id in (select Id from @ids)", consulta);
            Assert.Contains("select * from Concepto concep inner join Comprobante_Concepto cc on concep.Id = cc.IdConcepto " +
                "where cc.IdComprobante in (select Id from @ids)", consulta);
            Assert.Contains("select Id,IdConcepto,IdTipoImpuesto,Tasa from ConceptoTasaImpuesto", consulta);
        }

        [Fact]
        public void BuscarPorFolioSerie_RecortaMinusculasYEscapaComillas()
        {
            var (consulta, _) = Enviado(() => ComprobanteObj.BuscarPorFolioSerie(" F'1 ", " A ", Estatus.Cancelado, 8));

            Assert.Contains("where comp.IdUsuarioServidor = 8 and rtrim(ltrim(comp.Folio)) = 'f''1' and rtrim(ltrim(comp.Serie)) = 'a' " +
                "and comp.IdEstatus = 3 select * from Comprobante", consulta);
        }

        [Fact]
        public void ObtenerObjetoComprobante_LeeEnumsDeSusColumnasYNulos()
        {
            var guid = Guid.NewGuid();
            var tabla = new TablaComprobante();
            var fila = Fila(tabla, ("Id", 5), ("Guid", guid), ("IdEmisor", 3), ("IdReceptor", 4), ("IdImpuesto", 6), ("LugarExpedicion", 9),
                ("Serie", null), ("Folio", "10"), ("SubTotal", 100.5m), ("Moneda", (byte)148), ("IdTipoDeComprobante", (byte)1),
                ("FormaDePago", "03"), ("MetodoDePago", "PPD"), ("UsoCFDI", "G03"), ("IdTipoDocumento", (byte)7),
                ("IdEstatusComprobante", (byte)2), ("IdTipoComplemento", 2), ("IdEstatus", (byte)3), ("JPreComplemento", null),
                ("PropiedadesJsonStr", "{}"));

            // Como CompilacionConsultas.SEFEL.Comprobante arma cada comprobante de su primer resultado.
            var comprobante = BDManager.SEFEL.Comprobante.ObtenerObjetoComprobante(BDHelper.ObtenerInstanciasPorDataTable(fila.Table, tabla)[0]);

            Assert.NotNull(comprobante);
            Assert.Equal((5, guid, 100.5m), (comprobante.Id, comprobante.Guid, comprobante.Subtotal));
            Assert.Equal((3, 4, 6, 9), (comprobante.Emisor.Id, comprobante.Receptor.Id, comprobante.Impuestos.Id, comprobante.LugarExpedicion.Id));
            Assert.Equal((c_TipoDeComprobante.E, c_FormaPago.TransferenciaElectronica, c_MetodoPago.PPD, c_UsoCFDI.G03, c_Moneda.USD),
                (comprobante.TipoDeComprobante, comprobante.FormaDePago, comprobante.MetodoDePago, comprobante.UsoCFDI, comprobante.Moneda));
            Assert.Equal((TipoDocumento.Egreso, EstatusComprobante.Pagado, TipoComplemento.CartaPorte20, Estatus.Cancelado),
                (comprobante.TipoDocumento, comprobante.EstatusComprobante, comprobante.TipoComplemento, comprobante.Estatus));
            Assert.Equal((null, "10"), (comprobante.Serie, comprobante.Folio));
            Assert.Null(comprobante.JPreComplemento);
            Assert.Empty(comprobante.Conceptos);
        }
    }
}
