using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using RalnoNex.Clases.Sistema;
using RalnoNex.SAT.v33;
using RalnoNex.SAT.v40;
using Xunit;

namespace RalnoNex.Tests.Sat
{
    /// <summary>
    /// Las clases SAT escritas con XmlSerializer y leídas de regreso como lo hace el programa
    /// (ComprobanteManager.DeserializarComprobanteXml, Utilerias.DesSerializar).
    /// </summary>
    [Collection("SAT")]
    public class SerializacionSATTests
    {
        private static readonly XNamespace Cfd4 = "http://www.sat.gob.mx/cfd/4";
        private static readonly XNamespace Cfd3 = "http://www.sat.gob.mx/cfd/3";

        private static string Serializar<T>(T comprobante, XNamespace espacio)
        {
            var namespaces = new XmlSerializerNamespaces();
            namespaces.Add("cfdi", espacio.NamespaceName);
            using (var escritor = new StringWriter())
            {
                new XmlSerializer(typeof(T)).Serialize(escritor, comprobante, namespaces);
                return escritor.ToString();
            }
        }

        private static XmlElement Timbre()
        {
            var documento = new XmlDocument();
            documento.LoadXml("<tfd:TimbreFiscalDigital xmlns:tfd=\"http://www.sat.gob.mx/TimbreFiscalDigital\" Version=\"1.1\" UUID=\"6F1B0E3C-2D4A-4B5C-9E8F-7A6B5C4D3E2F\" FechaTimbrado=\"2024-05-06T07:10:11\" RfcProvCertif=\"SAT970701NN3\" SelloCFD=\"U2VsbG9DRkQ=\" NoCertificadoSAT=\"30001000000500003456\" SelloSAT=\"U2VsbG9TQVQ=\" />");
            return documento.DocumentElement;
        }

        private static void SoloEnElEspacioDelComprobante(XElement raiz, XNamespace espacio)
        {
            Assert.All(raiz.DescendantsAndSelf().Where(e => e.Name.LocalName != "TimbreFiscalDigital"), e => Assert.Equal(espacio, e.Name.Namespace));
        }

        [Fact]
        public void Comprobante40_SeEscribeEnOrdenConImportesTruncadosYClavesSAT_YSeLeeDeRegreso()
        {
            int mxn = (int)c_Moneda.MXN;
            var comprobante = new Comprobante40
            {
                Serie = "A",
                Folio = "15",
                Fecha = new DateTime(2024, 5, 6, 7, 8, 9),
                FormaPago = c_FormaPago.TransferenciaElectronica,
                Moneda = c_Moneda.MXN,
                TipoCambio = 1,
                SubTotal = 1234.565m,
                Total = 1432.095m,
                TipoDeComprobante = c_TipoDeComprobante.I,
                Exportacion = c_Exportacion.Item01,
                MetodoPago = c_MetodoPago.PUE,
                LugarExpedicion = 1000,
                Emisor = new ComprobanteEmisor { Rfc = "EKU9003173C9", Nombre = "ESCUELA KEMPER URGATE", RegimenFiscal = c_RegimenFiscal.GeneralDeLeyPersonasMorales },
                Receptor = new ComprobanteReceptor40 { Rfc = "URE180429TM6", Nombre = "UNIVERSIDAD ROBOTICA ESPAÑOLA", DomicilioFiscalReceptor = "86991", RegimenFiscalReceptor = c_RegimenFiscal.GeneralDeLeyPersonasMorales, UsoCFDI = c_UsoCFDI.G03 },
                Conceptos = new[]
                {
                    new ComprobanteConcepto40
                    {
                        ClaveProdServ = "31161500", Cantidad = 1.5m, ClaveUnidad = "H87", Descripcion = "Tornillo", ValorUnitario = 823.043333m, Importe = 1234.565m,
                        ObjetoImp = c_ObjetoImp.Item02, c_MonedaComprobante = mxn,
                        Impuestos = new ComprobanteConceptoImpuestos
                        {
                            Traslados = new[] { new ComprobanteConceptoImpuestosTraslado { Base = 1234.565m, Impuesto = c_Impuesto.IVA, TipoFactor = c_TipoFactor.Tasa, TasaOCuota = 0.16m, Importe = 197.53m, c_MonedaComprobante = mxn } }
                        }
                    }
                },
                Impuestos = new ComprobanteImpuestos40
                {
                    TotalImpuestosTrasladados = 197.53m,
                    Traslados = new[] { new ComprobanteImpuestosTraslado40 { Base = 1234.565m, Impuesto = c_Impuesto.IVA, TipoFactor = c_TipoFactor.Tasa, TasaOCuota = 0.16m, Importe = 197.53m, c_MonedaComprobante = mxn } }
                },
                Complemento = new[] { new ComprobanteComplemento { Any = new[] { Timbre() } } }
            };

            string xml = Serializar(comprobante, Cfd4);
            XElement raiz = XDocument.Parse(xml).Root;
            XElement concepto = raiz.Element(Cfd4 + "Conceptos").Element(Cfd4 + "Concepto");

            Assert.Equal(Cfd4 + "Comprobante", raiz.Name);
            Assert.Equal(new[] { "Emisor", "Receptor", "Conceptos", "Impuestos", "Complemento" }, raiz.Elements().Select(e => e.Name.LocalName));
            SoloEnElEspacioDelComprobante(raiz, Cfd4);
            // Importes truncados a dos decimales (1234.565 y 1432.095 no suben), lugar con cinco dígitos
            Assert.Equal("1234.56", (string)raiz.Attribute("SubTotal"));
            Assert.Equal("1432.09", (string)raiz.Attribute("Total"));
            Assert.Equal("1234.56", (string)concepto.Attribute("Importe"));
            Assert.Equal("1.500000", (string)concepto.Attribute("Cantidad"));
            Assert.Equal("01000", (string)raiz.Attribute("LugarExpedicion"));
            Assert.Null(raiz.Attribute("TipoCambio"));
            Assert.Null(raiz.Attribute("Descuento"));
            // Catálogos escritos con su clave SAT
            Assert.Equal("03", (string)raiz.Attribute("FormaPago"));
            Assert.Equal("01", (string)raiz.Attribute("Exportacion"));
            Assert.Equal("601", (string)raiz.Element(Cfd4 + "Emisor").Attribute("RegimenFiscal"));
            Assert.Equal("G03", (string)raiz.Element(Cfd4 + "Receptor").Attribute("UsoCFDI"));
            Assert.Equal("02", (string)concepto.Attribute("ObjetoImp"));
            Assert.Equal("002", (string)raiz.Element(Cfd4 + "Impuestos").Element(Cfd4 + "Traslados").Element(Cfd4 + "Traslado").Attribute("Impuesto"));

            var leido = (Comprobante40)ComprobanteManager.DeserializarComprobanteXml(xml);

            Assert.Equal(comprobante.Fecha, leido.Fecha);
            Assert.Equal(1234.56m, leido.SubTotal);
            Assert.Equal(1000, leido.LugarExpedicion);
            Assert.Equal(c_RegimenFiscal.GeneralDeLeyPersonasMorales, leido.Emisor.RegimenFiscal);
            Assert.Equal(c_UsoCFDI.G03, leido.Receptor.UsoCFDI);
            Assert.Equal(1.5m, leido.Conceptos[0].Cantidad);
            Assert.Equal(0.16m, leido.Conceptos[0].Impuestos.Traslados[0].TasaOCuota);
            Assert.Equal(197.53m, leido.Impuestos.TotalImpuestosTrasladados);
            Assert.Equal("TimbreFiscalDigital", leido.Complemento[0].Any[0].LocalName);
        }

        [Fact]
        public void Comprobante33_ReceptorEnOrdenYNodosCompartidosEnCfd3_YSeLeeDeRegreso()
        {
            int usd = (int)c_Moneda.USD;
            var comprobante = new Comprobante33
            {
                Fecha = new DateTime(2021, 3, 4, 5, 6, 7),
                FormaPago = c_FormaPago.Efectivo,
                Moneda = c_Moneda.USD,
                TipoCambio = 17.25m,
                SubTotal = 100m,
                Total = 116m,
                TipoDeComprobante = c_TipoDeComprobante.I,
                MetodoPago = c_MetodoPago.PUE,
                LugarExpedicion = 26015,
                Emisor = new ComprobanteEmisor { Rfc = "EKU9003173C9", Nombre = "ESCUELA KEMPER URGATE", RegimenFiscal = c_RegimenFiscal.PersonasFisicasConActividadesEmpresarialesYProfesionales },
                Receptor = new ComprobanteReceptor { Rfc = "XEXX010101000", Nombre = "CLIENTE EXTRANJERO", UsoCFDI = c_UsoCFDI.P01 },
                Conceptos = new[]
                {
                    new ComprobanteConcepto
                    {
                        ClaveProdServ = "31161500", Cantidad = 1m, ClaveUnidad = "H87", Descripcion = "Tornillo", ValorUnitario = 100m, Importe = 100m, c_MonedaComprobante = usd,
                        Impuestos = new ComprobanteConceptoImpuestos
                        {
                            Traslados = new[] { new ComprobanteConceptoImpuestosTraslado { Base = 100m, Impuesto = c_Impuesto.IVA, TipoFactor = c_TipoFactor.Tasa, TasaOCuota = 0.16m, Importe = 16m, c_MonedaComprobante = usd } }
                        }
                    }
                },
                Impuestos = new ComprobanteImpuestos
                {
                    c_MonedaComprobante = usd,
                    TotalImpuestosTrasladados = 16m,
                    Traslados = new[] { new ComprobanteImpuestosTraslado { Impuesto = c_Impuesto.IVA, TipoFactor = c_TipoFactor.Tasa, TasaOCuota = 0.16m, Importe = 16m, c_MonedaComprobante = usd } }
                },
                Complemento = new[] { new ComprobanteComplemento { Any = new[] { Timbre() } } }
            };

            string xml = Serializar(comprobante, Cfd3);
            XElement raiz = XDocument.Parse(xml).Root;

            Assert.Equal(Cfd3 + "Comprobante", raiz.Name);
            Assert.Equal(new[] { "Emisor", "Receptor", "Conceptos", "Impuestos", "Complemento" }, raiz.Elements().Select(e => e.Name.LocalName));
            // Las clases que comparte con el 4.0 no fijan espacio: dentro del 3.3 todo queda en cfd/3
            SoloEnElEspacioDelComprobante(raiz, Cfd3);
            Assert.Equal("3.3", (string)raiz.Attribute("Version"));
            Assert.Equal("USD", (string)raiz.Attribute("Moneda"));
            Assert.Equal("17.25", (string)raiz.Attribute("TipoCambio"));
            Assert.Equal("116.00", (string)raiz.Attribute("Total"));
            Assert.Equal("P01", (string)raiz.Element(Cfd3 + "Receptor").Attribute("UsoCFDI"));
            Assert.Equal("612", (string)raiz.Element(Cfd3 + "Emisor").Attribute("RegimenFiscal"));

            var leido = (Comprobante33)ComprobanteManager.DeserializarComprobanteXml(xml);

            Assert.Equal("XEXX010101000", leido.Receptor.Rfc);
            Assert.Equal(c_UsoCFDI.P01, leido.Receptor.UsoCFDI);
            Assert.Equal(17.25m, leido.TipoCambio);
            Assert.Equal(c_Moneda.USD, leido.Moneda);
            Assert.Equal(100m, leido.Conceptos[0].Impuestos.Traslados[0].Base);
            Assert.Equal(16m, leido.Impuestos.Traslados[0].Importe);
        }

        [Fact]
        public void Pagos20_LeidoYEscritoDeNuevo_ConservaTasaEImporteDeLosTraslados()
        {
            var pagos = new Pagos20
            {
                Pago = new[]
                {
                    new PagosPago20
                    {
                        FechaPago = new DateTime(2024, 5, 10, 12, 0, 0), FormaDePagoP = c_FormaPago.TransferenciaElectronica, MonedaP = c_Moneda.MXN, Monto = 116m,
                        DoctoRelacionado = new[]
                        {
                            new PagosPagoDoctoRelacionado20
                            {
                                IdDocumento = "4A1B43E2-1183-4AD4-A3DE-C2DA787AE56A", MonedaDR = c_Moneda.MXN, EquivalenciaDR = 1, NumParcialidad = "1", ImpSaldoAnt = 116m, ImpPagado = 116m, ImpSaldoInsoluto = 0m,
                                ImpuestosDR = new PagosPagoDoctoRelacionadoImpuestosDR
                                {
                                    TrasladosDR = new[] { new PagosPagoDoctoRelacionadoImpuestosDRTrasladoDR { BaseDR = 100m, ImpuestoDR = c_Impuesto.IVA, TipoFactorDR = c_TipoFactor.Tasa, TasaOCuotaDR = 0.16m, ImporteDR = 16m } }
                                }
                            }
                        },
                        ImpuestosP = new PagosPagoImpuestosP
                        {
                            TrasladosP = new[] { new PagosPagoImpuestosPTrasladoP { BaseP = 100m, ImpuestoP = c_Impuesto.IVA, TipoFactorP = c_TipoFactor.Tasa, TasaOCuotaP = 0.16m, ImporteP = 16m, TasaOCuotaPSpecified = true, ImportePSpecified = true } }
                        }
                    }
                }
            };

            var leido = (Pagos20)Utilerias.DesSerializar<Pagos20>(Utilerias.Serializar(pagos), null);
            XElement pago = XDocument.Parse(Utilerias.Serializar(leido)).Root.Elements().Single(e => e.Name.LocalName == "Pago");
            XElement trasladoDR = pago.Descendants().Single(e => e.Name.LocalName == "TrasladoDR");
            XElement trasladoP = pago.Descendants().Single(e => e.Name.LocalName == "TrasladoP");

            Assert.Equal("0.160000", (string)trasladoDR.Attribute("TasaOCuotaDR"));
            Assert.Equal("16.00", (string)trasladoDR.Attribute("ImporteDR"));
            Assert.Equal("0.160000", (string)trasladoP.Attribute("TasaOCuotaP"));
            Assert.Equal("16.00", (string)trasladoP.Attribute("ImporteP"));
        }

        [Fact]
        public void TimbreFiscalDigital_SeLeeDelXmlTimbrado_YSuCadenaSigueElTimbre11()
        {
            // Como ComprobanteManager.ConsumirTimbre: el comprobante timbrado, su complemento y el timbre
            var comprobante = (Comprobante40)ComprobanteManager.DeserializarComprobanteXml(CadenaOriginalTests.XmlTimbrado40);
            XmlElement nodo = comprobante.Complemento.SelectMany(c => c.Any).First(e => e.Name.ToLower().Contains("timbrefiscaldigital"));
            var timbre = (TimbreFiscalDigital)Utilerias.DesSerializar<TimbreFiscalDigital>(nodo.OuterXml, null);

            Assert.Equal("1.1", timbre.Version);
            Assert.Equal("6F1B0E3C-2D4A-4B5C-9E8F-7A6B5C4D3E2F", timbre.UUID);
            Assert.Equal(new DateTime(2024, 5, 6, 7, 10, 11), timbre.FechaTimbrado);
            Assert.Equal("SAT970701NN3", timbre.RfcProvCertif);
            Assert.Equal("U2VsbG9DRkQ=", timbre.SelloCFD);
            Assert.Equal("30001000000500003456", timbre.NoCertificadoSAT);
            Assert.Equal("U2VsbG9TQVQ=", timbre.SelloSAT);
            Assert.True(string.IsNullOrEmpty(timbre.Leyenda));

            // Cadena original del complemento de certificación digital del SAT (TFD 1.1): la Leyenda sólo si existe
            Assert.Equal("||1.1|6F1B0E3C-2D4A-4B5C-9E8F-7A6B5C4D3E2F|2024-05-06T07:10:11|SAT970701NN3|U2VsbG9DRkQ=|30001000000500003456||",
                ComprobanteManager.ObtenerCadenaOriginalDelComplementoCDSATTimbre(timbre));
            timbre.Leyenda = "Leyenda del PAC";
            Assert.Equal("||1.1|6F1B0E3C-2D4A-4B5C-9E8F-7A6B5C4D3E2F|2024-05-06T07:10:11|SAT970701NN3|Leyenda del PAC|U2VsbG9DRkQ=|30001000000500003456||",
                ComprobanteManager.ObtenerCadenaOriginalDelComplementoCDSATTimbre(timbre));
        }
    }
}
