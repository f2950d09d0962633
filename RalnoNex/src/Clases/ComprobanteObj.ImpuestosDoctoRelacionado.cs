/*
 * Works out the tax breakdown that a payment assigns to one related document. The amount paid
 * becomes a share of the document's payable total, and each item's transferred and withheld taxes
 * are scaled by that share. ObtenerImpuestosDeConceptosDR reads the items through dynamic, scales
 * each base and amount, passes them through TruncarSAT and gathers them with SumarImpuestoLista
 * into one consolidated list. That list is then split by tax id into transfer and withholding
 * entries, with exempt transfers added last and carrying no rate or amount. The result is returned
 * only when the CFDI version is 4.0 or above.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalnoNex.Clases.POCOS;
using RalnoNex.Clases.Sistema;
using RalnoNex.Enums;
using RalnoNex.Interfaces;
using RalnoNex.SAT.v33;
using v33 = RalnoNex.SAT.v33;
using CFDv40 = RalnoNex.SAT.v40;
using Newtonsoft.Json;

namespace RalnoNex.Clases
{
    public partial class ComprobanteObj : ComprobanteObjBase, IObjetoSAT
    {
        /// <summary>
        /// Returns null when no item carries Impuestos. Items whose Traslados or Retenciones are
        /// present must expose them as dynamic arrays with Base, Importe, Impuesto and TasaOCuota,
        /// and transfers also need TipoFactor.
        /// </summary>
        public static PagosPagoDoctoRelacionadoImpuestosDR ObtenerImpuestosDeConceptosDR(decimal impPagado, List<dynamic> conceptos, v33.c_Moneda moneda, decimal versionCFDI)
        {
            PagosPagoDoctoRelacionadoImpuestosDR impuestosDocumento = null;

            // The item amounts are read through dynamic, so every item must expose Importe and
            // Descuento convertible to decimal. An empty list gives zero here.
            var totalBase = conceptos.Sum(c => (decimal)c.Importe - (decimal)c.Descuento);

            // Only the sums of these flattened lists are used; they feed the divisor below, not
            // the per-tax output.
            var trasladosGlobales = conceptos.Where(c => c.Impuestos?.Traslados != null).SelectMany(c => (dynamic[])c.Impuestos.Traslados);
            var totalImpuestosTraslados = trasladosGlobales.Sum(t => (decimal)t.Importe);

            var retencionesGlobales = conceptos.Where(c => c.Impuestos?.Retenciones != null).SelectMany(c => (dynamic[])c.Impuestos.Retenciones);
            var totalImpuestosRetenciones = retencionesGlobales.Sum(r => (decimal)r.Importe);

            // Withholdings are subtracted from the divisor, so the share is measured against the
            // amount actually payable.
            var subTotal = totalBase + totalImpuestosTraslados - totalImpuestosRetenciones;

            decimal porcentaje = 0.0M;
            // Example: a base of 1000 with IVA of 160 gives a subtotal of 1160, so a payment of
            // 580 yields a share of 0.5. A subtotal of zero or less leaves the share at zero, so
            // every scaled base and amount below becomes zero instead of dividing by zero.
            if (subTotal > 0.0M) porcentaje = impPagado / subTotal;

            // Without any item taxes this block is skipped, and the method yields null for version
            // 4.0 or later.
            if (conceptos.Any(item => item.Impuestos != null))
            {
                var trasladosDoc = new List<PagosPagoDoctoRelacionadoImpuestosDRTrasladoDR>();
                var retencionesDoc = new List<PagosPagoDoctoRelacionadoImpuestosDRRetencionDR>();

                var impuestosConsolidados = new List<TipoImpuestoBaseImporte>();
                foreach (var concepto in conceptos)
                {
                    if (concepto.Impuestos != null)
                    {
                        if (concepto.Impuestos.Traslados != null && ((dynamic[])concepto.Impuestos.Traslados).Count() > 0)
                        {
                            foreach (var traslado in concepto.Impuestos.Traslados)
                            {
                                // With the share 0.5, a transfer with base 1000 and amount 160
                                // goes into the consolidation as base 500 and amount 80, after
                                // TruncarSAT with 2 digits.
                                decimal baseImporte = 0.0M;
                                decimal importe = 0.0M;

                                // Exempt transfers keep a scaled base, but their amount is forced
                                // to zero.
                                if (traslado.TipoFactor == v33.c_TipoFactor.Exento)
                                {
                                    baseImporte = ComprobanteManager.TruncarSAT(traslado.Base * porcentaje, 2);
                                    importe = 0.0M;
                                }
                                else
                                {
                                    baseImporte = ComprobanteManager.TruncarSAT(traslado.Base * porcentaje, 2);
                                    importe = ComprobanteManager.TruncarSAT(traslado.Importe * porcentaje, 2);
                                }

                                // Exempt and non-exempt transfers go to SumarImpuestoLista with a
                                // different last argument, 2 versus 0. Later, the exempt entries
                                // are told apart by the TipoFactor on each consolidated entry.
                                if (traslado.TipoFactor != v33.c_TipoFactor.Exento)
                                    impuestosConsolidados = ComprobanteManager.SumarImpuestoLista
                                        (impuestosConsolidados, ComprobanteManager.ObtenerTipoImpuestoTrasladoSAT(traslado.Impuesto), traslado.TasaOCuota, ComprobanteManager.TruncarSAT(importe, 2), baseImporte, 0);
                                else
                                    impuestosConsolidados = ComprobanteManager.SumarImpuestoLista
                                        (impuestosConsolidados, ComprobanteManager.ObtenerTipoImpuestoTrasladoSAT(traslado.Impuesto), traslado.TasaOCuota, ComprobanteManager.TruncarSAT(importe, 2), baseImporte, 2);
                            }
                        }

                        if (concepto.Impuestos.Retenciones != null && ((dynamic[])concepto.Impuestos.Retenciones).Count() > 0)
                        {
                            foreach (var retencion in concepto.Impuestos.Retenciones)
                            {
                                // Withholdings are scaled by the same share and consolidated
                                // through the call form that omits the last argument.
                                decimal baseImporte = ComprobanteManager.TruncarSAT(retencion.Base * porcentaje, 2);
                                decimal importe = ComprobanteManager.TruncarSAT(retencion.Importe * porcentaje, 2);

                                impuestosConsolidados = ComprobanteManager.SumarImpuestoLista
                                    (impuestosConsolidados, ComprobanteManager.ObtenerTipoImpuestoRetencionSAT(retencion.Impuesto), retencion.TasaOCuota, importe, baseImporte);
                            }
                        }
                    }
                }

                // Transfers (IVA, IEPS) and withholdings (withheld IVA, ISR) are split by the tax
                // ids that SumarImpuestoLista stored above.
                var impuestosTraslados = impuestosConsolidados.Where(item => item.IdTipoImpuesto == (int)TipoImpuesto.IVA || item.IdTipoImpuesto == (int)TipoImpuesto.IEPS).ToList();
                if (impuestosTraslados.Count > 0)
                {
                    // Every non-exempt consolidated transfer is written with TipoFactorDR Tasa.
                    // Its amount goes through ValidarLimitesTruncarYFormatearStringSAT with its
                    // base and rate, then is parsed back to decimal.
                    trasladosDoc = impuestosTraslados.Where(itemf => itemf.TipoFactor != v33.c_TipoFactor.Exento).Select(items =>
                            new PagosPagoDoctoRelacionadoImpuestosDRTrasladoDR()
                            {
                                BaseDR = items.Base,
                                TasaOCuotaDR = items.Tasa,
                                TipoFactorDR = v33.c_TipoFactor.Tasa,
                                ImpuestoDR = ((TipoImpuesto)items.IdTipoImpuesto).ObtenerTipoImpuestoSAT(),
                                ImporteDR = Convert.ToDecimal(items.Importe.ValidarLimitesTruncarYFormatearStringSAT(items.Base, items.Tasa, 2, 2))
                            }).ToList();

                    if (impuestosTraslados.Any(item => item.TipoFactor == v33.c_TipoFactor.Exento))
                    {
                        if (trasladosDoc == null) trasladosDoc = new List<PagosPagoDoctoRelacionadoImpuestosDRTrasladoDR>();

                        // Exempt entries carry only base and tax, with rate and amount flagged as
                        // unspecified, and are appended after the rate entries.
                        var otros = impuestosTraslados.Where(itemf => itemf.TipoFactor == v33.c_TipoFactor.Exento).Select(items =>
                            new PagosPagoDoctoRelacionadoImpuestosDRTrasladoDR()
                            {
                                BaseDR = items.Base,
                                TasaOCuotaDRSpecified = false,
                                TipoFactorDR = v33.c_TipoFactor.Exento,
                                ImpuestoDR = ((TipoImpuesto)items.IdTipoImpuesto).ObtenerTipoImpuestoSAT(),
                                ImporteDRSpecified = false,
                            }).ToList();

                        trasladosDoc.AddRange(otros);
                    }
                }

                // Withholdings are chosen by the withheld IVA and ISR ids only, so a consolidated
                // entry with any other id lands in neither list.
                var impuestosRetenciones = impuestosConsolidados.Where(item => item.IdTipoImpuesto == (int)TipoImpuesto.RetencionIVA || item.IdTipoImpuesto == (int)TipoImpuesto.RetencionISR).ToList();
                if (impuestosRetenciones.Count > 0)
                    retencionesDoc = impuestosRetenciones.Select(items =>
                            new PagosPagoDoctoRelacionadoImpuestosDRRetencionDR()
                            {
                                BaseDR = items.Base,
                                TasaOCuotaDR = items.Tasa,
                                TipoFactorDR = v33.c_TipoFactor.Tasa,
                                ImpuestoDR = ((TipoImpuesto)items.IdTipoImpuesto).ObtenerTipoImpuestoSAT(),
                                ImporteDR = Convert.ToDecimal(items.Importe.ValidarLimitesTruncarYFormatearStringSAT(items.Base, items.Tasa, 2, 2))
                            }).ToList();


                // An empty list becomes a null array rather than an empty one, so items with only
                // transfers leave RetencionesDR null.
                impuestosDocumento = new PagosPagoDoctoRelacionadoImpuestosDR()
                {
                    RetencionesDR = retencionesDoc.Count > 0 ? retencionesDoc.ToArray() : null,
                    TrasladosDR = trasladosDoc.Count > 0 ? trasladosDoc.ToArray() : null,
                };
            }

            // The version is checked only after all the work is done. Any version below 4.0
            // throws, even when the result would be null.
            if (versionCFDI >= 4.0M)
                return impuestosDocumento;
            else
                throw new Exception("Versión no soportada para PagosPagoDoctoRelacionadoImpuestosDR");
        }
    }
}
