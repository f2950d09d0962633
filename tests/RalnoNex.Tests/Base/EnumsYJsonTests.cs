using System;
using System.Linq;
using Newtonsoft.Json;
using RalnoNex.Clases.Sistema;
using RalnoNex.Clases.Sistema.JSonConverters;
using RalnoNex.Enums;
using RalnoNex.SAT.v33;
using Xunit;

namespace RalnoNex.Tests.Base
{
    public class EnumsYJsonTests
    {
        [Fact]
        public void EnumALista_DaValorYDescripcion_ConClaveSATYDescartes()
        {
            var lista = UtileriasCore.EnumALista<c_FormaPago>(new[] { c_FormaPago.Cheque }, false, false, true);

            Assert.Equal("01 - Efectivo", lista.First().Value);
            Assert.Equal(c_FormaPago.Efectivo, lista.First().Key);
            Assert.DoesNotContain(lista, item => item.Key == c_FormaPago.Cheque);
            Assert.Equal(Enum.GetValues(typeof(c_FormaPago)).Length - 1, lista.Count);
            // Sin atributo Description, DescripcionEnum da el nombre del miembro
            Assert.Equal("Domicilio", UtileriasCore.DescripcionEnum(TipoOrdenRest.Domicilio));
        }

        [Fact]
        public void EnumHelperREST_TraduceEstatusYTipos()
        {
            Assert.Equal("Mesa Ocupada", EnumHelper.REST.EstatusOrdenDescripcion((int)EstatusOrdenRest.Ocupada));
            Assert.Equal((int)EstatusOrdenRest.Cuenta_Solicitada, EnumHelper.REST.IdEstatusOrden("cuenta solicitada"));
            Assert.Equal("Listo", EnumHelper.REST.EstatusCocinaDescripcion((int)EstatusComandaCocinaOrdenRest.Lista));
            Assert.Equal("Llevar", EnumHelper.REST.TipoOrdenDescripcion((int)TipoOrdenRest.Llevar));
            Assert.Equal("??", EnumHelper.REST.TipoOrdenDescripcion(99));
            Assert.Throws<Exception>(() => EnumHelper.REST.IdEstatusOrden("inexistente"));
        }

        [Fact]
        public void ParseEnum_TextoQueNoEsMiembro_DaElValorPorDefectoDado()
        {
            Assert.Equal(c_Moneda.MXN, Utilerias.ParseEnum("PESOS", c_Moneda.MXN));
            Assert.Equal(c_Moneda.USD, Utilerias.ParseEnum("usd", c_Moneda.MXN));
        }

        private class ConGuidYTexto
        {
            public Guid Guid { get; set; }
            public string Texto { get; set; }
        }

        [Fact]
        public void ConvertidoresJson_EscribenNullParaGuidYTextoVacios()
        {
            var convertidores = new JsonConverter[] { new EmptyGuidConverter(), new EmptyStringConverter() };
            var guid = Guid.Parse("7d3c2b1a-0000-4000-8000-000000000001");

            Assert.Equal("{\"Guid\":null,\"Texto\":null}", JsonConvert.SerializeObject(new ConGuidYTexto { Texto = "" }, convertidores));
            Assert.Equal("{\"Guid\":\"" + guid + "\",\"Texto\":\"a\"}", JsonConvert.SerializeObject(new ConGuidYTexto { Guid = guid, Texto = "a" }, convertidores));
        }
    }
}
