using System;
using System.Globalization;
using System.Linq;
using RalnoNex.Clases;
using RalnoNex.Clases.POCOS;
using RalnoNex.Enums;
using RalnoNex.SAT.v33;
using Xunit;
using static RalnoNex.Tests.Core.EscenarioCFDI;

namespace RalnoNex.Tests.Core
{
    /// <summary>
    /// Armado del XML del CFDI desde un ComprobanteObj (ActualizarTotalesEImpuestos + GenerarXML)
    /// y las reglas de importes, impuestos y receptor en las que descansa.
    /// </summary>
    [Collection(ColeccionNucleoCFDI.Nombre)]
    public class ComprobanteObjTests
    {
        private static decimal Importe(string texto) => decimal.Parse(texto, CultureInfo.InvariantCulture);

        [Theory]
        [InlineData("4.0")]
        [InlineData("3.3")]
        public void FacturaDosConceptosConIVA_XMLConTotalesImpuestosEImportesFormateados(string version)
        {
            var comprobante = CrearFacturaDosConceptosConIVA(decimal.Parse(version, CultureInfo.InvariantCulture));

            var xml = Cargar(comprobante.GenerarXML());

            Assert.Equal(version == "4.0" ? "http://www.sat.gob.mx/cfd/4" : "http://www.sat.gob.mx/cfd/3", xml.DocumentElement.NamespaceURI);
            Assert.Equal(version, Atributo(xml, "/cfdi:Comprobante", "Version"));
            Assert.Equal("299.99", Atributo(xml, "/cfdi:Comprobante", "SubTotal"));
            Assert.Equal("347.99", Atributo(xml, "/cfdi:Comprobante", "Total"));
            Assert.Equal("MXN", Atributo(xml, "/cfdi:Comprobante", "Moneda"));
            Assert.Equal("64000", Atributo(xml, "/cfdi:Comprobante", "LugarExpedicion"));
            Assert.Equal("601", Atributo(xml, "/cfdi:Comprobante/cfdi:Emisor", "RegimenFiscal"));
            Assert.Equal("G03", Atributo(xml, "/cfdi:Comprobante/cfdi:Receptor", "UsoCFDI"));
            Assert.Equal(new[] { "2.000000", "3.000000" }, Valores(xml, "//cfdi:Concepto", "Cantidad"));
            Assert.Equal(new[] { "100.000000", "33.330000" }, Valores(xml, "//cfdi:Concepto", "ValorUnitario"));
            Assert.Equal(new[] { "200.00", "99.99" }, Valores(xml, "//cfdi:Concepto", "Importe"));
            Assert.Equal(new[] { "32.00", "16.00" }, Valores(xml, "//cfdi:Concepto/cfdi:Impuestos/cfdi:Traslados/cfdi:Traslado", "Importe"));
            Assert.Equal(new[] { "0.160000", "0.160000" }, Valores(xml, "//cfdi:Concepto/cfdi:Impuestos/cfdi:Traslados/cfdi:Traslado", "TasaOCuota"));
            Assert.Equal("48.00", Atributo(xml, "/cfdi:Comprobante/cfdi:Impuestos", "TotalImpuestosTrasladados"));
            Assert.Equal(new[] { "48.00" }, Valores(xml, "/cfdi:Comprobante/cfdi:Impuestos/cfdi:Traslados/cfdi:Traslado", "Importe"));
            if (version == "4.0")
            {
                Assert.Equal("299.99", Atributo(xml, "/cfdi:Comprobante/cfdi:Impuestos/cfdi:Traslados/cfdi:Traslado", "Base"));
                Assert.Equal(new[] { "02", "02" }, Valores(xml, "//cfdi:Concepto", "ObjetoImp"));
                Assert.Equal("601", Atributo(xml, "/cfdi:Comprobante/cfdi:Receptor", "RegimenFiscalReceptor"));
                Assert.Equal("62661", Atributo(xml, "/cfdi:Comprobante/cfdi:Receptor", "DomicilioFiscalReceptor"));
            }
            Assert.Equal(299.99m, comprobante.Subtotal);
            Assert.Equal(347.99m, comprobante.Total);
            Assert.Equal(48.00m, comprobante.TotalImpuestos);
        }

        [Fact]
        public void ImpuestosDeVariasTasasYRetenciones_SeAgrupanPorTasaYElTotalCuadra()
        {
            var comprobante = CrearFactura(4.0m);
            comprobante.Conceptos.Add(CrearConcepto(1, 100m, "Honorarios", (TipoImpuesto.IVA, 16m), (TipoImpuesto.RetencionIVA, 10.6667m), (TipoImpuesto.RetencionISR, 10m)));
            comprobante.Conceptos.Add(CrearConcepto(1, 50m, "Venta en frontera", (TipoImpuesto.IVA, 8m)));
            comprobante.Conceptos.Add(CrearConcepto(3, 0.335m, "Tornillo", (TipoImpuesto.IVA, 16m)));
            comprobante.Conceptos.Add(CrearConcepto(1, 10.129m, "Servicio", (TipoImpuesto.IVA, 16m), (TipoImpuesto.RetencionIVA, 10.6667m)));
            comprobante.ActualizarTotalesEImpuestos();

            var xml = Cargar(comprobante.GenerarXML());

            // Un traslado global por tasa, con la suma de importes y bases de sus conceptos
            const string trasladosGlobales = "/cfdi:Comprobante/cfdi:Impuestos/cfdi:Traslados/cfdi:Traslado";
            var tasas = Valores(xml, trasladosGlobales, "TasaOCuota");
            Assert.Equal(new[] { "0.080000", "0.160000" }, tasas.OrderBy(tasa => tasa));
            Assert.Equal("17.78", Valores(xml, trasladosGlobales, "Importe")[Array.IndexOf(tasas, "0.160000")]);
            Assert.Equal("111.14", Valores(xml, trasladosGlobales, "Base")[Array.IndexOf(tasas, "0.160000")]);
            Assert.Equal("4.00", Valores(xml, trasladosGlobales, "Importe")[Array.IndexOf(tasas, "0.080000")]);
            Assert.Equal("50.00", Valores(xml, trasladosGlobales, "Base")[Array.IndexOf(tasas, "0.080000")]);
            // Una retención global por impuesto (002 IVA, 001 ISR)
            const string retencionesGlobales = "/cfdi:Comprobante/cfdi:Impuestos/cfdi:Retenciones/cfdi:Retencion";
            var impuestos = Valores(xml, retencionesGlobales, "Impuesto");
            Assert.Equal(new[] { "001", "002" }, impuestos.OrderBy(impuesto => impuesto));
            Assert.Equal("11.75", Valores(xml, retencionesGlobales, "Importe")[Array.IndexOf(impuestos, "002")]);
            Assert.Equal("10.00", Valores(xml, retencionesGlobales, "Importe")[Array.IndexOf(impuestos, "001")]);
            Assert.Equal("21.78", Atributo(xml, "/cfdi:Comprobante/cfdi:Impuestos", "TotalImpuestosTrasladados"));
            Assert.Equal("21.75", Atributo(xml, "/cfdi:Comprobante/cfdi:Impuestos", "TotalImpuestosRetenidos"));

            // Lo escrito cuadra: SubTotal = suma de importes; Total = SubTotal + traslados - retenciones
            var subTotal = Importe(Atributo(xml, "/cfdi:Comprobante", "SubTotal"));
            Assert.Equal(Valores(xml, "//cfdi:Concepto", "Importe").Sum(Importe), subTotal);
            Assert.Equal(Valores(xml, "//cfdi:Concepto//cfdi:Traslado", "Importe").Sum(Importe), Importe(Atributo(xml, "/cfdi:Comprobante/cfdi:Impuestos", "TotalImpuestosTrasladados")));
            Assert.Equal(Valores(xml, "//cfdi:Concepto//cfdi:Retencion", "Importe").Sum(Importe), Importe(Atributo(xml, "/cfdi:Comprobante/cfdi:Impuestos", "TotalImpuestosRetenidos")));
            Assert.Equal(subTotal + 21.78m - 21.75m, Importe(Atributo(xml, "/cfdi:Comprobante", "Total")));
            Assert.Equal(comprobante.Total, Importe(Atributo(xml, "/cfdi:Comprobante", "Total")));
        }

        [Fact]
        public void ConceptoConDescuento_ElIVASeCalculaSobreImporteMenosDescuento()
        {
            var comprobante = CrearFactura(4.0m);
            var concepto = CrearConcepto(2, 100m, "Producto A", (TipoImpuesto.IVA, 16m));
            concepto.Descuento = 20m;
            comprobante.Conceptos.Add(concepto);
            comprobante.ActualizarTotalesEImpuestos();

            var xml = Cargar(comprobante.GenerarXML());

            Assert.Equal("20.00", Atributo(xml, "/cfdi:Comprobante", "Descuento"));
            Assert.Equal("20.00", Atributo(xml, "//cfdi:Concepto", "Descuento"));
            Assert.Equal("180.00", Atributo(xml, "//cfdi:Concepto//cfdi:Traslado", "Base"));
            Assert.Equal("28.80", Atributo(xml, "//cfdi:Concepto//cfdi:Traslado", "Importe"));
            Assert.Equal("200.00", Atributo(xml, "/cfdi:Comprobante", "SubTotal"));
            Assert.Equal("208.80", Atributo(xml, "/cfdi:Comprobante", "Total"));
            Assert.Equal(208.80m, comprobante.Total);
        }

        [Fact]
        public void ConceptoConPrecioAsignadoDespuesDeCrearlo_ElIVASeCalculaSobreEsePrecio()
        {
            var comprobante = CrearFactura(4.0m);
            var concepto = new Concepto { Cantidad = 2, ValorUnitario = 50m, Descripcion = "Producto", ClaveProdServ = "01010101", ClaveUnidad = "H87" };
            concepto.TasasImpuesto.Add(Tuple.Create(TipoImpuesto.IVA, 16m, 0m));
            comprobante.Conceptos.Add(concepto);
            comprobante.ActualizarTotalesEImpuestos();

            var xml = Cargar(comprobante.GenerarXML());

            Assert.Equal("100.00", Atributo(xml, "//cfdi:Concepto//cfdi:Traslado", "Base"));
            Assert.Equal("16.00", Atributo(xml, "//cfdi:Concepto//cfdi:Traslado", "Importe"));
            Assert.Equal("116.00", Atributo(xml, "/cfdi:Comprobante", "Total"));
        }

        [Fact]
        public void ConceptoConIVAEIEPS_ElIEPSSeCalculaSobreElSubtotalSinIVA()
        {
            var comprobante = CrearFactura(4.0m);
            comprobante.Conceptos.Add(CrearConcepto(2, 50m, "Bebida saborizada", (TipoImpuesto.IVA, 16m), (TipoImpuesto.IEPS, 8m)));
            comprobante.ActualizarTotalesEImpuestos();

            var xml = Cargar(comprobante.GenerarXML());

            const string traslados = "//cfdi:Concepto//cfdi:Traslado";
            var impuestos = Valores(xml, traslados, "Impuesto");
            Assert.Equal("100.00", Valores(xml, traslados, "Base")[Array.IndexOf(impuestos, "003")]);
            Assert.Equal("8.00", Valores(xml, traslados, "Importe")[Array.IndexOf(impuestos, "003")]);
        }

        [Theory]
        [InlineData("4.0")]
        [InlineData("3.3")]
        public void DescuentoTotalConImporteDeTresDecimales_SeTruncaIgualQueElImporte(string version)
        {
            var comprobante = CrearFactura(decimal.Parse(version, CultureInfo.InvariantCulture));
            var concepto = CrearConcepto(1, 10.555m, "Producto A", (TipoImpuesto.IVA, 16m));
            concepto.Descuento = 10.555m;
            comprobante.Conceptos.Add(concepto);
            comprobante.ActualizarTotalesEImpuestos();

            var xml = Cargar(comprobante.GenerarXML());

            Assert.Equal("10.55", Atributo(xml, "//cfdi:Concepto", "Importe"));
            Assert.Equal("10.55", Atributo(xml, "//cfdi:Concepto", "Descuento"));
            Assert.Equal("10.55", Atributo(xml, "/cfdi:Comprobante", "SubTotal"));
            Assert.Equal("10.55", Atributo(xml, "/cfdi:Comprobante", "Descuento"));
            Assert.Equal("0.00", Atributo(xml, "/cfdi:Comprobante", "Total"));
        }

        [Theory]
        [InlineData(c_Moneda.MXN, null)]
        [InlineData(c_Moneda.USD, "17.1234")]
        public void MonedaDelComprobante_TipoCambioSoloFueraDePesos(c_Moneda moneda, string tipoCambioEsperado)
        {
            var comprobante = CrearFactura(4.0m);
            comprobante.Moneda = moneda;
            comprobante.TipoCambio = 17.1234m;
            comprobante.Conceptos.Add(CrearConcepto(1, 10.5m, "Producto", (TipoImpuesto.IVA, 16m)));
            comprobante.ActualizarTotalesEImpuestos();

            var xml = Cargar(comprobante.GenerarXML());

            Assert.Equal(moneda.ToString(), Atributo(xml, "/cfdi:Comprobante", "Moneda"));
            Assert.Equal(tipoCambioEsperado, Atributo(xml, "/cfdi:Comprobante", "TipoCambio"));
            Assert.Equal("10.50", Atributo(xml, "/cfdi:Comprobante", "SubTotal"));
            Assert.Equal("12.18", Atributo(xml, "/cfdi:Comprobante", "Total"));
        }

        [Fact]
        public void ReceptorPublicoEnGeneral_CFDI40LlevaInformacionGlobalRegimen616YCPDeExpedicion()
        {
            var comprobante = CrearFactura(4.0m);
            comprobante.Receptor.RFC = "XAXX010101000";
            comprobante.Receptor.Nombre = "PUBLICO EN GENERAL";
            comprobante.PropiedadesJson.InformacionGlobalFG = new InformacionGlobalFG { Periodicidad = SAT.v40.c_Periodicidad.Item04, Meses = SAT.v40.c_Meses.Item03, Anio = 2025 };
            comprobante.Conceptos.Add(CrearConcepto(1, 10m, "Venta de mostrador", (TipoImpuesto.IVA, 16m)));
            comprobante.ActualizarTotalesEImpuestos();

            var xml = Cargar(comprobante.GenerarXML());

            Assert.Equal("04", Atributo(xml, "/cfdi:Comprobante/cfdi:InformacionGlobal", "Periodicidad"));
            Assert.Equal("03", Atributo(xml, "/cfdi:Comprobante/cfdi:InformacionGlobal", "Meses"));
            Assert.Equal("2025", Atributo(xml, "/cfdi:Comprobante/cfdi:InformacionGlobal", "Año"));
            Assert.Equal("616", Atributo(xml, "/cfdi:Comprobante/cfdi:Receptor", "RegimenFiscalReceptor"));
            Assert.Equal("S01", Atributo(xml, "/cfdi:Comprobante/cfdi:Receptor", "UsoCFDI"));
            Assert.Equal("64000", Atributo(xml, "/cfdi:Comprobante/cfdi:Receptor", "DomicilioFiscalReceptor"));
        }

        /// <summary>
        /// Recepción de pagos: 3.3 (Pagos 1.0) pide P01 y 4.0 (Pagos 2.0) CP01. Traslado: 3.3 pide
        /// P01 y 4.0 S01 (cada catálogo solo tiene esas).
        /// </summary>
        [Theory]
        [InlineData("3.3", c_TipoDeComprobante.P, "P01")]
        [InlineData("4.0", c_TipoDeComprobante.P, "CP01")]
        [InlineData("3.3", c_TipoDeComprobante.T, "P01")]
        [InlineData("4.0", c_TipoDeComprobante.T, "S01")]
        public void PagoYTraslado_UsoCFDIDelCatalogoDeSuVersion(string version, c_TipoDeComprobante tipo, string usoEsperado)
        {
            var comprobante = CrearFactura(decimal.Parse(version, CultureInfo.InvariantCulture));
            comprobante.TipoDeComprobante = tipo;
            if (tipo == c_TipoDeComprobante.P)
            {
                // Como lo arma ComprobanteManager.RegistrarComprobantePago
                comprobante.Moneda = c_Moneda.XXX;
                comprobante.UsoCFDI = c_UsoCFDI.P01;
                comprobante.ComplementoPago = new ComplementoPagoObj();
                comprobante.Conceptos.Add(new Concepto(1, null, "Pago", 0, 0) { ClaveProdServ = "84111506", ClaveUnidad = "ACT" });
            }
            else
            {
                comprobante.Conceptos.Add(CrearConcepto(1, 10m, "Mercancía en tránsito"));
            }
            comprobante.ActualizarTotalesEImpuestos();

            var xml = Cargar(comprobante.GenerarXML());

            Assert.Equal(tipo.ToString(), Atributo(xml, "/cfdi:Comprobante", "TipoDeComprobante"));
            Assert.Equal(usoEsperado, Atributo(xml, "/cfdi:Comprobante/cfdi:Receptor", "UsoCFDI"));
            Assert.Null(Atributo(xml, "/cfdi:Comprobante", "MetodoPago"));
        }

        [Fact]
        public void FacturaDeExportacion_CFDI40LlevaLaClaveDeExportacion()
        {
            var comprobante = CrearFactura(4.0m);
            comprobante.PropiedadesJson.Exportacion = nameof(SAT.v40.c_Exportacion.Item02);
            comprobante.Conceptos.Add(CrearConcepto(1, 10m, "Mercancía exportada"));
            comprobante.ActualizarTotalesEImpuestos();

            var xml = Cargar(comprobante.GenerarXML());

            Assert.Equal("02", Atributo(xml, "/cfdi:Comprobante", "Exportacion"));
        }

        [Fact]
        public void PagoTotalDeFacturaConRetencion_LosImpuestosDelDocumentoRelacionadoSonLosDeLaFactura()
        {
            var comprobante = CrearFactura(4.0m);
            var concepto = CrearConcepto(1, 100m, "Honorarios", (TipoImpuesto.IVA, 16m), (TipoImpuesto.RetencionISR, 10m));
            comprobante.Conceptos.Add(concepto);
            comprobante.ActualizarTotalesEImpuestos();
            var conceptosSAT = new System.Collections.Generic.List<dynamic> { concepto.ObtenerObjetoSAT((int)c_Moneda.MXN, 4.0m) };

            var impuestosDR = ComprobanteObj.ObtenerImpuestosDeConceptosDR(comprobante.Total, conceptosSAT, c_Moneda.MXN, 4.0m);

            Assert.Equal(106m, comprobante.Total);
            Assert.Equal((100m, 16m), (impuestosDR.TrasladosDR[0].BaseDR, impuestosDR.TrasladosDR[0].ImporteDR));
            Assert.Equal((100m, 10m), (impuestosDR.RetencionesDR[0].BaseDR, impuestosDR.RetencionesDR[0].ImporteDR));
        }
    }
}
