/*
 * Holds helper routines for CFDI comprobantes. A diagnostic deserializes a 3.3 XML, totals the
 * amounts and taxes of its concepts, and prints those totals to the console beside the
 * comprobante's own figures, grouping taxes through SumarImpuestoLista. Tolerance bounds for tax
 * and line amounts are built from half-unit margins, using GetDecimals and TruncateDecimal.
 * Payment comprobantes (type P) are assembled from a single payment or a payment complement, then
 * resolve emisor and receptor IDs by RFC and save on a background task. Small lookups cover
 * cancellation reasons, currency decimals, seniority in weeks and country parsing.
 */
using Microsoft.Win32;
using MimeKit;
using NLog;
using QRCoder;
using RalnoNex.Clases.POCOS;
using RalnoNex.SAT.v33;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace RalnoNex.Clases.Sistema
{
    public static partial class ComprobanteManager
    {
        static void InspeccionarXMlComp(ref ComprobanteObj compTimbrar, string strXml, bool recalcularConBaseXML)
        {
            var inspeccion = string.Empty;
            try
            {
                SAT.v33.Comprobante33 comprobante = null;
                inspeccion += "<<<<<<<<<<<<<<<<<<<<<<<<<<<<< INICIA INSPECCION DE COMPROBANTE >>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>" + Environment.NewLine;

                var xmlserializer = new XmlSerializer(typeof(SAT.v33.Comprobante33));
                using (TextReader reader = new StringReader(strXml))
                {
                    // A malformed XML throws here and lands in the outer catch, which only logs
                    // the message; the header already in inspeccion is still printed at the end.
                    comprobante = (SAT.v33.Comprobante33)xmlserializer.Deserialize(reader);
                }
                if (comprobante != null)
                {
                    Decimal importesConceptos = 0;
                    Decimal totalRetencionesConceptos = 0;
                    Decimal totalTraslados = 0;

                    var listaImpuestosGrobales = new List<TipoImpuestoBaseImporte>();

                    inspeccion += "-------------- Importes de los conceptos ---------------------------" + Environment.NewLine;
                    inspeccion += "Importe\ttraslados\tRetenciones" + Environment.NewLine;

                    // Each concept has its own try, so one bad concept appends an error line and
                    // the loop continues; the running sums keep whatever that concept added before
                    // it failed.
                    foreach (var concepto in comprobante.Conceptos)
                    {
                        try
                        {
                            // The comprobante currency is copied onto the concept before its
                            // formatted import is read in the following lines.
                            concepto.c_MonedaComprobante = Convert.ToInt32(comprobante.Moneda);

                            inspeccion += concepto.ImporteFormateadoString + "\t0\t0" + Environment.NewLine;
                            // The concept sum is taken from the formatted text, converted back
                            // with Convert.ToDecimal under the current culture, rather than from a
                            // raw decimal amount.
                            importesConceptos += Convert.ToDecimal(concepto.ImporteFormateadoString);

                            if (concepto.Impuestos != null)
                            {
                                if (concepto.Impuestos.Retenciones != null && concepto.Impuestos.Retenciones.Length > 0)
                                {
                                    foreach (var retencion in concepto.Impuestos.Retenciones)
                                    {
                                        retencion.c_MonedaComprobante = Convert.ToInt32(comprobante.Moneda);

                                        totalRetencionesConceptos += retencion.Importe;
                                        // A zero or negative retention prints as "0.00" in the
                                        // report, but its real value is still added to the total
                                        // above.
                                        inspeccion += "0\t0\t" + (retencion.Importe > 0 ? retencion.ImporteFormateadoString : "0.00") + Environment.NewLine;

                                        // Groups the retention by tax type and rate; base and
                                        // factor take their defaults (0), so every retention of
                                        // the same type and rate merges into one entry.
                                        listaImpuestosGrobales = SumarImpuestoLista(listaImpuestosGrobales, ObtenerTipoImpuestoRetencionSAT(retencion.Impuesto), retencion.TasaOCuota, retencion.Importe);
                                    }
                                }
                                if (concepto.Impuestos.Traslados != null && concepto.Impuestos.Traslados.Length > 0)
                                {
                                    foreach (var traslado in concepto.Impuestos.Traslados)
                                    {
                                        traslado.c_MonedaComprobante = Convert.ToInt32(comprobante.Moneda);

                                        totalTraslados += traslado.Importe;
                                        inspeccion += "0\t" + (traslado.Importe > 0 ? traslado.ImporteFormateadoString : "0.00") + "\t0" + Environment.NewLine;

                                        listaImpuestosGrobales = SumarImpuestoLista(listaImpuestosGrobales, ObtenerTipoImpuestoTrasladoSAT(traslado.Impuesto), traslado.TasaOCuota, traslado.Importe);
                                    }
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            inspeccion += "Problema en verificar conceptos:" + exc.Message + Environment.NewLine;
                        }
                    }

                    inspeccion += $"Suma retenciones desde conceptos:{totalRetencionesConceptos}" + Environment.NewLine;
                    inspeccion += $"Suma traslados desde conceptos:{totalTraslados}" + Environment.NewLine;

                    // Written straight to the console, so it appears before the accumulated
                    // report, which is only printed at the very end.
                    Console.WriteLine("-------------- Fin Importes de los conceptos ---------------------------");

                    inspeccion += $"Suma Conceptos: {importesConceptos}" + Environment.NewLine;

                    inspeccion += "--------" + Environment.NewLine;
                    inspeccion += "Subtotal: " + comprobante.SubtotalFormateadoString + Environment.NewLine;
                    if (comprobante.Impuestos != null)
                    {
                        // Net taxes are traslados minus retenciones, e.g. 160.00 trasladados and
                        // 40.00 retenidos print as 120.00.
                        inspeccion += $"Impuestos: {comprobante.Impuestos.TotalImpuestosTrasladados - comprobante.Impuestos.TotalImpuestosRetenidos}" + Environment.NewLine;
                    }
                    else
                    {
                        inspeccion += $"Impuestos: 0 (null)" + Environment.NewLine;
                    }
                    inspeccion += $"Total: {comprobante.Total}" + Environment.NewLine;

                    if (comprobante.Impuestos != null)
                    {
                        inspeccion += "-------------- << IMPUESTOS >> ---------------------------" + Environment.NewLine;

                        // Three figures are shown side by side: the sum gathered concept by
                        // concept, the sum of the comprobante-level entries, and the declared
                        // total.
                        if (comprobante.Impuestos.Retenciones != null && comprobante.Impuestos.Retenciones.Length > 0)
                        {
                            inspeccion += $"suma retenciones concepto por concepto:{totalRetencionesConceptos}" + Environment.NewLine;
                            inspeccion += $"suma retenciones en comprobante:{comprobante.Impuestos.Retenciones.Sum(item => { return item.Importe; })}" + Environment.NewLine;
                            inspeccion += $"Retenciones en comprobante:{comprobante.Impuestos.TotalImpuestosRetenidos}" + Environment.NewLine;
                        }

                        if (comprobante.Impuestos.Traslados != null && comprobante.Impuestos.Traslados.Length > 0)
                        {
                            inspeccion += $"suma traslados concepto por concepto:{totalTraslados}" + Environment.NewLine;
                            inspeccion += $"suma traslados en comprobante:{comprobante.Impuestos.Traslados.Sum(item => { return item.Importe; })}" + Environment.NewLine;
                            inspeccion += $"traslados en comprobante:{comprobante.Impuestos.TotalImpuestosTrasladados}" + Environment.NewLine;
                        }
                        inspeccion += "-------------- FIN << IMPUESTOS >> ---------------------------" + Environment.NewLine;
                    }
                }

                inspeccion += " <<<<<<<<<<<<<<<<<<<< TERMINA INSPECCION DE COMPROBANTE >>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>" + Environment.NewLine;

            }
            catch (Exception exc)
            {
                log.Error(exc.Message);
            }
            // Runs after the try/catch, so the partial report is printed even when deserialization
            // or a later step fails.
            Console.WriteLine(inspeccion);
        }

        /// <summary>
        /// Returns a new list on each call holding four fixed code/description pairs, "01" to "04",
        /// in that order.
        /// </summary>
        public static List<KeyValuePair<string, string>> ObtenerMotivosCancela()
        {
            var motivos_S_Cancelacion = new List<KeyValuePair<string, string>>();
            motivos_S_Cancelacion.Add(new KeyValuePair<string, string>("01", "Comprobante emitido con errores con relación"));
            motivos_S_Cancelacion.Add(new KeyValuePair<string, string>("02", "Comprobante emitido con errores sin relación"));
            motivos_S_Cancelacion.Add(new KeyValuePair<string, string>("03", "No se llevó a cabo la operación"));
            motivos_S_Cancelacion.Add(new KeyValuePair<string, string>("04", "Operación nominativa relacionada en una factura global"));

            return motivos_S_Cancelacion;
        }

        /// <summary>
        /// Finds the entry matching tax type, rate and factor, or starts one at zero. It adds the
        /// import and the processed base, then removes every matching entry and appends the updated
        /// one. The same list instance is mutated and returned. Example: an existing IVA 0.16 entry
        /// with import 10 plus import 5 becomes 15 and moves to the end of the list. If several
        /// entries already shared a key, only the first one's totals survive.
        /// </summary>
        public static List<TipoImpuestoBaseImporte> SumarImpuestoLista(List<TipoImpuestoBaseImporte> sumaTipoImpuestos, Enums.TipoImpuesto tipoImpuesto, decimal tasaOCuota, decimal importe, decimal baseImp = 0m, int idTipoFactor = 0)
        {
            var optReturn = sumaTipoImpuestos;

            var itemEncontrado = optReturn.Where(item => item.IdTipoImpuesto == (int)tipoImpuesto && item.Tasa == tasaOCuota && (int)item.TipoFactor == idTipoFactor).FirstOrDefault();

            if (itemEncontrado == null)
            {
                itemEncontrado = new TipoImpuestoBaseImporte()
                {
                    IdTipoImpuesto = (int)tipoImpuesto,
                    Tasa = tasaOCuota,
                    Importe = 0,
                    Base = 0,
                    TipoFactor = (c_TipoFactor)idTipoFactor
                };
            }
            itemEncontrado.Importe += importe;
            // The base goes through TruncarSAT to 2 places before being added, while the import is
            // added as given.
            itemEncontrado.Base += TruncarSAT(baseImp, 2);

            optReturn.RemoveAll(item => item.IdTipoImpuesto == (int)tipoImpuesto && item.Tasa == tasaOCuota && (int)item.TipoFactor == idTipoFactor);
            optReturn.Add(itemEncontrado);

            return optReturn;
        }

        /// <summary>
        /// Lower bound: the base minus half a unit of its own last decimal place, times the rate,
        /// truncated. Example: base 100.5 has 1 decimal, so the unit is 0.1 and (100.45 × 0.16) =
        /// 16.072 truncates to 16.07. An integer base of 100 gives 99.5 × 0.16 = 15.92.
        /// </summary>
        public static decimal ObtenerLimiteInferiorImpuestoTrasladado(decimal @base, decimal tasaOCuota, int numDecimales)
        {
            double decimalesBase = GetDecimals(@base, 0);
            var unidadBase = (decimal)Math.Pow(10, -decimalesBase);

            return TruncateDecimal((@base - unidadBase / 2) * tasaOCuota, numDecimales);
        }

        /// <summary>
        /// Upper bound: here the half unit comes from the import's decimal count, not the base's,
        /// and 1e-12 is subtracted so the margin stays just below a full half unit. Example: base
        /// 100.5, rate 0.16, 2 decimals gives (100.505 − 1e-12) × 0.16 ≈ 16.0808, which rounds to
        /// 16.08.
        /// </summary>
        public static decimal ObtenerLimiteSuperiorImpuestoTrasladado(decimal @base, decimal tasaOCuota, int numDecimales)
        {
            var unidadImporte = (decimal)Math.Pow(10, -numDecimales);
            var minimo = (decimal)Math.Pow(10, -12);

            return Math.Round((@base + unidadImporte / 2 - minimo) * tasaOCuota, numDecimales);
        }

        /// <summary>
        /// Returns whole weeks between the two dates as an ISO 8601 duration. The weeks are
        /// formatted to four decimals and the text is cut at '.', which drops the fraction without
        /// rounding up. Example: 370 days gives 52.857142…, then "52.8571", then "52", then "P52W".
        /// </summary>
        public static string ObtenerAntiguedad(DateTime fechaBase, DateTime fechaInicio)
        {
            var semanas = (fechaBase - fechaInicio).TotalDays / 7;
            var semanasTexto = semanas.ToString("#0.0000");
            semanasTexto = semanasTexto.Substring(0, semanasTexto.IndexOf('.', 0));
            semanas = (double)Convert.ToDecimal(semanasTexto);
            var numSemanas = Convert.ToInt32(semanas);

            return $"P{numSemanas}W";
        }

        /// <summary>
        /// Lower bound for cantidad × valorUnitario, with half a unit taken off both factors: the
        /// quantity's own last decimal and the currency's decimal place. Example: cantidad 2, valor
        /// 10.50, 2 decimals gives 1.5 × 10.495 = 15.7425, which truncates to 15.74.
        /// </summary>
        public static decimal ObtenerLimiteInferiorValorUnitario(decimal cantidad, decimal valorUnitario, int numDecimales)
        {
            double decimalesCantidad = GetDecimals(cantidad, 0);
            var unidadImporte = (decimal)Math.Pow(10, -numDecimales);
            var unidadCantidad = (decimal)Math.Pow(10, -decimalesCantidad);

            return TruncateDecimal((cantidad - unidadCantidad / 2) * (valorUnitario - unidadImporte / 2), numDecimales);
        }

        /// <summary>
        /// Upper counterpart: half a unit is added to each factor, minus 1e-12, and the product is
        /// rounded. Example: cantidad 2, valor 10.50 gives just under 2.5 × 10.505 = 26.2625, so
        /// the result rounds to 26.26.
        /// </summary>
        public static decimal ObtenerLimiteSuperiorValorUnitario(decimal cantidad, decimal valorUnitario, int numDecimales)
        {
            double decimalesCantidad = GetDecimals(cantidad, 0);
            var unidadImporte = (decimal)Math.Pow(10, -numDecimales);
            var unidadCantidad = (decimal)Math.Pow(10, -decimalesCantidad);
            var minimo = (decimal)Math.Pow(10, -12);

            return Math.Round((cantidad + unidadCantidad / 2 - minimo) * (valorUnitario + unidadImporte / 2 - minimo), numDecimales);
        }

        /// <summary>
        /// Truncates toward zero by scaling. Example: 16.072 × 100 = 1607.2 truncates to 1607,
        /// giving 16.07; −1.239 gives −1.23.
        /// </summary>
        public static decimal TruncateDecimal(decimal value, int precision)
        {
            var factor = (decimal)Math.Pow(10, precision);
            return Math.Truncate(factor * value) / factor;
        }

        /// <summary>
        /// Counts decimal places recursively: it scales by 10^i through double until the value has
        /// no fraction. Example: 2.125 fails at i = 0, 1 and 2 and succeeds at 3 (2125), so it
        /// returns 3. The double round trip means the count reflects the double representation of
        /// d.
        /// </summary>
        private static int GetDecimals(decimal d, int i = 0)
        {
            var valor = (decimal)((double)d * Math.Pow(10, i));
            if (Math.Round(valor) == valor)
            {
                return i;
            }
            return GetDecimals(d, i + 1);
        }

        /// <summary>
        /// Only MXN, USD and XXX are known, each with 2 decimals; any other currency throws.
        /// </summary>
        public static int ObtenerNumDecimalesMoneda(c_Moneda tipoMoneda)
        {
            switch (tipoMoneda)
            {
                case c_Moneda.MXN:
                case c_Moneda.USD:
                case c_Moneda.XXX:
                    return 2;
                default:
                    throw new Exception($"Tipo moneda {tipoMoneda} no registrada en obtener ObtenerNumDecimalesMoneda");
            }
        }

        /// <summary>
        /// Uses the payment's own Comprobante as the source and skips creating a new one, so that
        /// same object is reset in place.
        /// </summary>
        public static async Task<ComprobanteObj> RegistrarComprobantePago(PagosPagoObj pagosPago)
        {
            return await RegistrarComprobantePago(pagosPago.Comprobante, pagosPago, true);
        }

        /// <summary>
        /// Builds a type P comprobante: zero subtotal and total, currency XXX, usage P01, a single
        /// "Pago" concept with fixed keys, the receptor and expedition place taken from the source,
        /// and this payment as its only entry in Pagos.
        /// </summary>
        public static async Task<ComprobanteObj> RegistrarComprobantePago(ComprobanteObj comprobantePagar, PagosPagoObj pagosPago, bool ignorarAsignarComprobante = false)
        {
            if (!ignorarAsignarComprobante)
            {
                // A fresh comprobante is built from the source's emisor only when the caller has
                // not asked to keep the existing one.
                pagosPago.Comprobante = new ComprobanteObj(comprobantePagar.Emisor);
            }
            pagosPago.Comprobante.Id = 0;
            // The date is the current time, while the ComplementoPagoObj overload takes its date
            // from the complement.
            pagosPago.Comprobante.Fecha = DateTime.Now;
            pagosPago.Comprobante.Subtotal = 0;
            pagosPago.Comprobante.Moneda = c_Moneda.XXX;
            pagosPago.Comprobante.Total = 0;
            pagosPago.Comprobante.TipoDeComprobante = c_TipoDeComprobante.P;
            pagosPago.Comprobante.LugarExpedicion = comprobantePagar.LugarExpedicion;
            pagosPago.Comprobante.Folio = pagosPago.Folio;
            pagosPago.Comprobante.Serie = pagosPago.Serie;
            pagosPago.Comprobante.Receptor = comprobantePagar.Receptor;
            pagosPago.Comprobante.TipoDocumento = Enums.TipoDocumento.Pago;
            pagosPago.Comprobante.UsoCFDI = c_UsoCFDI.P01;
            // Appends to the concepts the comprobante already holds; the complement overload
            // replaces the list instead.
            pagosPago.Comprobante.Conceptos.Add(new Concepto(1, null, "Pago", 0, 0) { ClaveProdServ = "84111506", ClaveUnidad = "ACT" });
            pagosPago.Comprobante.Pagos = new List<PagosPagoObj>() { pagosPago };

            // RFC lookups and the save run on the thread pool. A ValidationException thrown inside
            // surfaces to the caller through the await, and the save is reached only after both
            // lookups pass.
            await Task.Run(() =>
            {
                pagosPago.Comprobante.Emisor.Id = Emisor.ObtenerIdPorRFC(comprobantePagar.Emisor.RFC);
                if (comprobantePagar.Emisor.Id == 0)
                {
                    throw new ValidationException("Emisor con RFC = '" + comprobantePagar.Emisor.RFC + "' no encontrado");
                }
                pagosPago.Comprobante.Receptor.Id = Receptor.ObtenerIdPorRFC(comprobantePagar.Receptor.RFC);
                if (comprobantePagar.Receptor.Id == 0)
                {
                    throw new ValidationException("Receptor con RFC = '" + comprobantePagar.Receptor.RFC + "' no encontrado");
                }
                // The value returned by Guardar(false) becomes the payment's Id.
                pagosPago.Id = pagosPago.Guardar(false);
            });

            return pagosPago.Comprobante;
        }

        /// <summary>
        /// Same in-place variant as the single-payment overload, but for a complement holding
        /// several payments.
        /// </summary>
        public static async Task<ComprobanteObj> RegistrarComprobantePago(ComplementoPagoObj compPago)
        {
            return await RegistrarComprobantePago(compPago.Comprobante, compPago, true);
        }

        public static async Task<ComprobanteObj> RegistrarComprobantePago(ComprobanteObj comprobantePagar, ComplementoPagoObj compPago, bool ignorarAsignarComprobante = false)
        {
            if (!ignorarAsignarComprobante)
            {
                compPago.Comprobante = new ComprobanteObj(comprobantePagar.Emisor);
            }
            compPago.Comprobante.Id = 0;
            compPago.Comprobante.Fecha = compPago.Fecha;
            compPago.Comprobante.Subtotal = 0;
            compPago.Comprobante.Moneda = c_Moneda.XXX;
            compPago.Comprobante.Total = 0;
            compPago.Comprobante.TipoDeComprobante = c_TipoDeComprobante.P;
            compPago.Comprobante.LugarExpedicion = comprobantePagar.LugarExpedicion;
            compPago.Comprobante.Folio = compPago.Folio;
            compPago.Comprobante.Serie = compPago.Serie;
            compPago.Comprobante.Receptor = comprobantePagar.Receptor;
            compPago.Comprobante.TipoDocumento = Enums.TipoDocumento.Pago;
            compPago.Comprobante.UsoCFDI = c_UsoCFDI.P01;
            // Replaces any existing concepts with the single "Pago" concept.
            compPago.Comprobante.Conceptos = new List<Concepto>() { new Concepto(1, null, "Pago", 0, 0) { ClaveProdServ = "84111506", ClaveUnidad = "ACT" } };
            compPago.Comprobante.ComplementoPago = compPago;
            // The complement is attached to the new comprobante, and each payment inside it has
            // its own Comprobante reference cleared.
            compPago.Comprobante.ComplementoPago.Pagos.ForEach(pago => { pago.Comprobante = null; });

            await Task.Run(() =>
            {
                compPago.Comprobante.Emisor.Id = Emisor.ObtenerIdPorRFC(comprobantePagar.Emisor.RFC);
                if (comprobantePagar.Emisor.Id == 0)
                {
                    throw new ValidationException("Emisor con RFC = '" + comprobantePagar.Emisor.RFC + "' no encontrado");
                }
                compPago.Comprobante.Receptor.Id = Receptor.ObtenerIdPorRFC(comprobantePagar.Receptor.RFC);
                if (comprobantePagar.Receptor.Id == 0)
                {
                    throw new ValidationException("Receptor con RFC = '" + comprobantePagar.Receptor.RFC + "' no encontrado");
                }
                // Here the result of Guardar(false) is stored as the complement's Guid rather than
                // an Id.
                compPago.Guid = compPago.Guardar(false);
            });

            return compPago.Comprobante;
        }

        /// <summary>
        /// First tries the text as an exact enum name. Otherwise it scans the enum's descriptions
        /// for one starting with the text, ignoring case, and takes the first match. If nothing
        /// matches, the result is MEX.
        /// </summary>
        public static c_Pais ObtenerEnumPaisPorString(string pais)
        {
            c_Pais paisEncontrado;
            if (!Enum.TryParse<c_Pais>(pais, out paisEncontrado))
            {
                paisEncontrado = c_Pais.MEX;
                foreach (var paisLista in Utilerias.EnumALista<c_Pais>(null, false, false, false))
                {
                    if (paisLista.Value.ToLower().StartsWith(pais.ToLower()))
                    {
                        paisEncontrado = paisLista.Key;
                        break;
                    }
                }
            }
            return paisEncontrado;
        }
    }
}
