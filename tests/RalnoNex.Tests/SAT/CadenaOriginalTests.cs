using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using RalnoNex.Clases;
using RalnoNex.Clases.Sistema;
using RalnoNex.Enums;
using RalnoNex.SAT.v33;
using Xunit;
using static RalnoNex.Tests.Core.EscenarioCFDI;

namespace RalnoNex.Tests.Sat
{
    /// <summary>
    /// Cadena original (Anexo 20) por ComprobanteManager.GenerarCadenaOriginalCadenaXML con la ruta de la
    /// hoja que se copia a la salida (SAT/v40). Las cadenas esperadas están armadas a mano con las reglas
    /// del Anexo 20: "||" al inicio y al final, "|" antes de cada dato en el orden del estándar, los
    /// opcionales ausentes se omiten, espacios normalizados, sin Sello, Certificado, Timbre ni Addenda.
    /// </summary>
    [Collection("SAT")]
    public class CadenaOriginalTests
    {
        private static readonly string RutaXslt40 = Path.Combine(AppContext.BaseDirectory, "SAT", "v40", "cadenaoriginal.xslt");

        // Atributos en otro orden que el del estándar, espacios de más, un tabulador y un "&"
        internal const string XmlTimbrado40 = @"<?xml version=""1.0"" encoding=""utf-8""?>
<cfdi:Comprobante xmlns:cfdi=""http://www.sat.gob.mx/cfd/4"" xmlns:tfd=""http://www.sat.gob.mx/TimbreFiscalDigital""
  Total=""1147.50"" SubTotal=""1000.00"" Version=""4.0"" Folio=""15"" Serie=""A"" Fecha=""2024-05-06T07:08:09"" Sello=""U2VsbG9DRkQ=""
  FormaPago=""03"" NoCertificado=""30001000000500003416"" Certificado=""Q2VydGlmaWNhZG8="" Moneda=""MXN"" TipoDeComprobante=""I""
  Exportacion=""01"" MetodoPago=""PUE"" LugarExpedicion=""26015"">
  <cfdi:Emisor Rfc=""EKU9003173C9"" Nombre=""  ESCUELA   KEMPER &amp; URGATE "" RegimenFiscal=""601"" />
  <cfdi:Receptor Rfc=""URE180429TM6"" Nombre=""UNIVERSIDAD ROBOTICA ESPAÑOLA"" DomicilioFiscalReceptor=""86991"" RegimenFiscalReceptor=""601"" UsoCFDI=""G03"" />
  <cfdi:Conceptos>
    <cfdi:Concepto ClaveProdServ=""84111500"" Cantidad=""2.000000"" ClaveUnidad=""E48"" Unidad=""Servicio"" Descripcion=""Asesoría&#9;fiscal   mensual""
      ValorUnitario=""500.000000"" Importe=""1000.00"" ObjetoImp=""02"">
      <cfdi:Impuestos>
        <cfdi:Traslados><cfdi:Traslado Base=""1000.00"" Impuesto=""002"" TipoFactor=""Tasa"" TasaOCuota=""0.160000"" Importe=""160.00"" /></cfdi:Traslados>
        <cfdi:Retenciones><cfdi:Retencion Base=""1000.00"" Impuesto=""001"" TipoFactor=""Tasa"" TasaOCuota=""0.012500"" Importe=""12.50"" /></cfdi:Retenciones>
      </cfdi:Impuestos>
    </cfdi:Concepto>
  </cfdi:Conceptos>
  <cfdi:Impuestos TotalImpuestosTrasladados=""160.00"" TotalImpuestosRetenidos=""12.50"">
    <cfdi:Retenciones><cfdi:Retencion Impuesto=""001"" Importe=""12.50"" /></cfdi:Retenciones>
    <cfdi:Traslados><cfdi:Traslado Base=""1000.00"" Impuesto=""002"" TipoFactor=""Tasa"" TasaOCuota=""0.160000"" Importe=""160.00"" /></cfdi:Traslados>
  </cfdi:Impuestos>
  <cfdi:Complemento>
    <tfd:TimbreFiscalDigital Version=""1.1"" UUID=""6F1B0E3C-2D4A-4B5C-9E8F-7A6B5C4D3E2F"" FechaTimbrado=""2024-05-06T07:10:11"" RfcProvCertif=""SAT970701NN3""
      SelloCFD=""U2VsbG9DRkQ="" NoCertificadoSAT=""30001000000500003456"" SelloSAT=""U2VsbG9TQVQ="" />
  </cfdi:Complemento>
  <cfdi:Addenda><Pedido Numero=""77"" /></cfdi:Addenda>
</cfdi:Comprobante>";

        private const string CadenaXmlTimbrado40 =
            "||4.0|A|15|2024-05-06T07:08:09|03|30001000000500003416|1000.00|MXN|1147.50|I|01|PUE|26015" +
            "|EKU9003173C9|ESCUELA KEMPER & URGATE|601" +
            "|URE180429TM6|UNIVERSIDAD ROBOTICA ESPAÑOLA|86991|601|G03" +
            "|84111500|2.000000|E48|Servicio|Asesoría fiscal mensual|500.000000|1000.00|02" +
            "|1000.00|002|Tasa|0.160000|160.00" +
            "|1000.00|001|Tasa|0.012500|12.50" +
            "|001|12.50|12.50" +
            "|1000.00|002|Tasa|0.160000|160.00|160.00||";

        [Fact]
        public void CadenaOriginal40_DeUnComprobanteTimbrado_SigueElAnexo20()
        {
            Assert.Equal(CadenaXmlTimbrado40, ComprobanteManager.GenerarCadenaOriginalCadenaXML(XmlTimbrado40, RutaXslt40));
        }

        [Fact]
        public void CadenaOriginal_DesdeLaHojaEnMemoriaYDesdeArchivo_NoEscapaCaracteresXml()
        {
            // La versión web (hoja ya leída en CadenaOriginalXSLTString) y la de archivo XML
            const string xml = "<cfdi:Comprobante xmlns:cfdi=\"http://www.sat.gob.mx/cfd/4\" Version=\"4.0\"><cfdi:Emisor Rfc=\"EKU9003173C9\" Nombre=\"A &amp; B &lt;C&gt;\" RegimenFiscal=\"601\" /></cfdi:Comprobante>";
            string rutaXml = Path.Combine(Path.GetTempPath(), "cfdi_" + Guid.NewGuid() + ".xml");
            File.WriteAllText(rutaXml, xml);
            string hojaAnterior = ComprobanteManager.CadenaOriginalXSLTString;
            try
            {
                ComprobanteManager.CadenaOriginalXSLTString = File.ReadAllText(RutaXslt40);

                Assert.EndsWith("|EKU9003173C9|A & B <C>|601||", ComprobanteManager.GenerarCadenaOriginalCadenaXMLCore(xml));
                Assert.EndsWith("|EKU9003173C9|A & B <C>|601||", ComprobanteManager.GenerarCadenaOriginalArchivo(rutaXml, RutaXslt40));
            }
            finally
            {
                ComprobanteManager.CadenaOriginalXSLTString = hojaAnterior;
                File.Delete(rutaXml);
            }
        }

        /// <summary>La factura de EscenarioCFDI (emisor, receptor, serie y folio) con una fecha fija.</summary>
        private static ComprobanteObj FacturaDel6DeMayo()
        {
            var comprobante = CrearFactura(4.0m);
            comprobante.Fecha = new DateTime(2024, 5, 6, 7, 8, 9);
            return comprobante;
        }

        [Fact]
        public void CadenaOriginal40_TrasladoExento_SinTasaNiImporteNiTotalTrasladados()
        {
            var comprobante = FacturaDel6DeMayo();
            comprobante.Conceptos.Add(CrearConcepto(1, 1000m, "Consulta", (TipoImpuesto.Exento, 0m)));
            comprobante.ActualizarTotalesEImpuestos();

            string cadena = ComprobanteManager.GenerarCadenaOriginalCadenaXML(comprobante.GenerarXML(), RutaXslt40);

            Assert.Equal("||4.0|A|15|2024-05-06T07:08:09|01||1000.00|MXN|1000.00|I|01|PUE|64000" +
                "|EKU9003173C9|ESCUELA KEMPER URGATE|601|IIA040805DZ4|INDISTRIA ILUMINADORA DE ALMACENES|62661|601|G03" +
                "|01010101|1.000000|H87|Pieza|Consulta|1000.000000|1000.00|02|1000.00|002|Exento" +
                "|1000.00|002|Exento||", cadena);
        }

        [Fact]
        public void CadenaOriginal40_ConComplementoDePagos20()
        {
            // Armado como ComprobanteManager.RegistrarComprobantePago(ComprobanteObj, ComplementoPagoObj)
            var pago = new PagosPagoObj { FechaPago = new DateTime(2024, 5, 10, 12, 0, 0), FormaDePago = c_FormaPago.TransferenciaElectronica, Moneda = c_Moneda.MXN, Monto = 116m, DoctosRelacionados = new List<DoctoRelacionadoObj>() };
            pago.DoctosRelacionados.Add(new DoctoRelacionadoObj { IdDocumento = "4A1B43E2-1183-4AD4-A3DE-C2DA787AE56A", Serie = "A", Folio = "7", Moneda = c_Moneda.MXN, NumParcialidad = 1, ImporteSaldoAnt = 116m, ImportePagado = 116m, ImporteSaldoInsoluto = 0m });
            var complementoPago = new ComplementoPagoObj { Pagos = new List<PagosPagoObj> { pago }, PropiedadesJsonStr = "{\"PagosTotales\":{\"MontoTotalPagos\":116}}" };
            var comprobante = FacturaDel6DeMayo();
            comprobante.Subtotal = 0;
            comprobante.Moneda = c_Moneda.XXX;
            comprobante.Total = 0;
            comprobante.TipoDeComprobante = c_TipoDeComprobante.P;
            comprobante.UsoCFDI = c_UsoCFDI.P01;
            comprobante.Conceptos = new List<Concepto> { new Concepto(1, null, "Pago", 0, 0) { ClaveProdServ = "84111506", ClaveUnidad = "ACT" } };
            comprobante.ComplementoPago = complementoPago;
            complementoPago.Comprobante = comprobante;

            string xml = comprobante.GenerarXML();
            string cadena = ComprobanteManager.GenerarCadenaOriginalCadenaXML(xml, RutaXslt40);

            Assert.Contains("<pago20:Pagos Version=\"2.0\"><pago20:Totales MontoTotalPagos=\"116.00\" />", xml);
            Assert.StartsWith("||4.0|A|15|2024-05-06T07:08:09||0|XXX|0|P|01|64000|", cadena);
            Assert.EndsWith("|84111506|1|ACT|Pago|0|0|01" +
                "|2.0|116.00" +
                "|2024-05-10T12:00:00|03|MXN|116.00" +
                "|4A1B43E2-1183-4AD4-A3DE-C2DA787AE56A|A|7|MXN|1|1|116.00|116.00|0.00|01||", cadena);
        }

        [Fact]
        public void CadenaOriginal40_ConCartaPorte31()
        {
            var comprobante = FacturaDel6DeMayo();
            var concepto = new Concepto(2, "Pieza", "Tornillo", 200m, 100m) { ClaveProdServ = "31161500", ClaveUnidad = "H87" };
            concepto.TasasImpuesto.Add(new Tuple<TipoImpuesto, decimal, decimal>(TipoImpuesto.IVA, 16m, 0m));
            comprobante.Conceptos.Add(concepto);
            comprobante.TipoComplemento = TipoComplemento.CartaPorte31;
            comprobante.JPreComplemento = JObject.Parse(@"{
  ""Version"": ""3.1"", ""IdCCP"": ""CCC1A2B3-C4D5-4E6F-8A9B-0C1D2E3F4A5B"", ""TranspInternac"": ""No"", ""TotalDistRec"": 120.5,
  ""Ubicaciones"": [
    { ""TipoUbicacion"": ""Origen"", ""IDUbicacion"": ""OR000001"", ""RFCRemitenteDestinatario"": ""EKU9003173C9"", ""FechaHoraSalidaLlegada"": ""2024-05-06T08:00:00"",
      ""Domicilio"": { ""Estado"": ""COA"", ""Pais"": ""MEX"", ""CodigoPostal"": ""26015"" } },
    { ""TipoUbicacion"": ""Destino"", ""IDUbicacion"": ""DE000002"", ""RFCRemitenteDestinatario"": ""URE180429TM6"", ""FechaHoraSalidaLlegada"": ""2024-05-06T18:30:00"", ""DistanciaRecorrida"": 120.5,
      ""Domicilio"": { ""Estado"": ""TAB"", ""Pais"": ""MEX"", ""CodigoPostal"": ""86991"" } } ],
  ""Mercancias"": { ""PesoBrutoTotal"": 25.5, ""UnidadPeso"": ""KGM"", ""NumTotalMercancias"": 1,
    ""Mercancia"": [ { ""BienesTransp"": ""31161500"", ""Descripcion"": ""Tornillo"", ""Cantidad"": 2, ""ClaveUnidad"": ""H87"", ""PesoEnKg"": 25.5 } ],
    ""Autotransporte"": { ""PermSCT"": ""TPAF01"", ""NumPermisoSCT"": ""0X2XTXZ0X5X0X3X2X1X0"",
      ""IdentificacionVehicular"": { ""ConfigVehicular"": ""C2"", ""PesoBrutoVehicular"": 3.5, ""PlacaVM"": ""ABC123"", ""AnioModeloVM"": 2020 },
      ""Seguros"": { ""AseguraRespCivil"": ""SEGUROS SA"", ""PolizaRespCivil"": ""123456"" } } },
  ""FiguraTransporte"": [ { ""TipoFigura"": ""Item01"", ""RFCFigura"": ""VAAM130719H60"", ""NumLicencia"": ""a234567890"", ""NombreFigura"": ""Juan Perez"" } ]
}");

            string cadena = ComprobanteManager.GenerarCadenaOriginalCadenaXML(comprobante.GenerarXML(), RutaXslt40);

            Assert.StartsWith("||4.0|A|15|2024-05-06T07:08:09|01||200.00|MXN|232.00|I|01|PUE|64000|", cadena);
            Assert.EndsWith("|32.00" +
                "|3.1|CCC1A2B3-C4D5-4E6F-8A9B-0C1D2E3F4A5B|No|120.5" +
                "|Origen|OR000001|EKU9003173C9|2024-05-06T08:00:00|COA|MEX|26015" +
                "|Destino|DE000002|URE180429TM6|2024-05-06T18:30:00|120.5|TAB|MEX|86991" +
                "|25.5|KGM|1|31161500|Tornillo|2|H87|25.5" +
                "|TPAF01|0X2XTXZ0X5X0X3X2X1X0|C2|3.5|ABC123|2020|SEGUROS SA|123456" +
                "|01|VAAM130719H60|a234567890|Juan Perez||", cadena);
        }
    }
}
