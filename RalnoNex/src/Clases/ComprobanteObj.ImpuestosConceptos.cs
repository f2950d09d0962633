/*
 * Builds the invoice-level tax summary from the taxes on each concept. Every transfer and
 * withholding of every concept is merged through SumarImpuestoLista into one running list. That
 * list is then split by tax type into transfer entries (IVA, IEPS) and withholding entries
 * (RetencionIVA, RetencionISR), and each group gets a rounded total. The result is returned as a
 * version 4.0 object, or is rebuilt into the version 3.3 shape when the requested CFDI version is
 * lower.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalnoNex.Clases
{
    public partial class ComprobanteObj : ComprobanteObjBase, Interfaces.IObjetoSAT
    {
        /// <summary>
        /// The return type is dynamic because the result is a ComprobanteImpuestos40, a v33
        /// ComprobanteImpuestos, or null. Concepts are dynamic too, so Impuestos, Traslados and
        /// Retenciones are resolved only at runtime.
        /// </summary>
        public static dynamic ObtenerImpuestosDeConceptos(List<dynamic> conceptos, SAT.v33.c_Moneda moneda, decimal versionCFDI)
        {
            // Stays null when no concept carries Impuestos, and both return branches pass that
            // null on.
            SAT.v40.ComprobanteImpuestos40 impuestosGlobales = null;

            if (conceptos.Any(item => item.Impuestos != null))
            {

                var trasladosGlobales = new List<SAT.v40.ComprobanteImpuestosTraslado40>();
                var retencionesGlobales = new List<SAT.v33.ComprobanteImpuestosRetencion>();

                var impuestosPorConcepto = new List<POCOS.TipoImpuestoBaseImporte>();
                
                foreach (var concepto in conceptos)
                {
                    if (concepto.Impuestos != null)
                    {
                        // The cast to object[] expects Traslados to be an array at runtime, and an
                        // empty array is skipped just like null.
                        if (concepto.Impuestos.Traslados != null && ((object[])concepto.Impuestos.Traslados).Count() > 0)
                        {
                            foreach (var impuesto in concepto.Impuestos.Traslados)
                            {
                                // SumarImpuestoLista returns the updated list, so it is assigned
                                // back on every call. Each amount is passed through TruncarSAT to
                                // 2 decimals before merging, and transfers also pass their Base
                                // and TipoFactor.
                                impuestosPorConcepto = Sistema.ComprobanteManager
                                        .SumarImpuestoLista(impuestosPorConcepto, Sistema.ComprobanteManager.ObtenerTipoImpuestoTrasladoSAT(impuesto.Impuesto), impuesto.TasaOCuota, Sistema.ComprobanteManager.TruncarSAT(impuesto.Importe, 2), impuesto.Base, (int)impuesto.TipoFactor);
                            }
                        }

                        if (concepto.Impuestos.Retenciones != null && ((object[])concepto.Impuestos.Retenciones).Count() > 0)
                        {
                            foreach (var impuesto in concepto.Impuestos.Retenciones)
                            {
                                // Withholdings are merged with only type, rate and truncated
                                // amount; no Base or TipoFactor is passed.
                                impuestosPorConcepto = Sistema.ComprobanteManager
                                        .SumarImpuestoLista(impuestosPorConcepto, Sistema.ComprobanteManager.ObtenerTipoImpuestoRetencionSAT(impuesto.Impuesto), impuesto.TasaOCuota, Sistema.ComprobanteManager.TruncarSAT(impuesto.Importe, 2));
                            }
                        }
                    }
                    
                }

                //Impuestos globales
                var impuestosGlobalesTrasladas = impuestosPorConcepto.Where(item => item.IdTipoImpuesto == (int)Enums.TipoImpuesto.IVA || item.IdTipoImpuesto == (int)Enums.TipoImpuesto.IEPS).ToList();

                // Only IVA and IEPS entries become transfers. An entry whose type id matches
                // neither this filter nor the withholding filter below appears in neither output
                // list.
                if (impuestosGlobalesTrasladas.Count > 0)
                {
                    trasladosGlobales = impuestosGlobalesTrasladas.Select(items =>
                    {
                        // The currency enum is stored as its int value on each entry.
                        return new SAT.v40.ComprobanteImpuestosTraslado40
                        {
                            Impuesto = Sistema.ComprobanteManager.ObtenerTipoImpuestoSAT((Enums.TipoImpuesto)items.IdTipoImpuesto),
                            Importe = items.Importe,
                            TasaOCuota = items.Tasa,
                            Base = items.Base,
                            TipoFactor = items.TipoFactor,
                            c_MonedaComprobante = (int)moneda
                        };
                    }).ToList();
                }

                var impuestosGlobalesRetenidos = impuestosPorConcepto.Where(item => item.IdTipoImpuesto == (int)Enums.TipoImpuesto.RetencionIVA || item.IdTipoImpuesto == (int)Enums.TipoImpuesto.RetencionISR).ToList();

                if (impuestosGlobalesRetenidos.Count > 0)
                {
                    retencionesGlobales = impuestosGlobalesRetenidos.Select(items =>
                    {
                        // A withholding entry copies only the tax code and amount; rate, base and
                        // factor from the merged entry are not carried over.
                        return new SAT.v33.ComprobanteImpuestosRetencion
                        {
                            Impuesto = Sistema.ComprobanteManager.ObtenerTipoImpuestoSAT((Enums.TipoImpuesto)items.IdTipoImpuesto),
                            Importe = items.Importe,
                            c_MonedaComprobante = (int)moneda
                        };
                    }).ToList();
                }


                // An empty group becomes a null array rather than an empty one.
                impuestosGlobales = new SAT.v40.ComprobanteImpuestos40
                {
                    Retenciones = retencionesGlobales.Count > 0 ? retencionesGlobales.ToArray() : null,
                    Traslados = trasladosGlobales.Count > 0 ? trasladosGlobales.ToArray() : null
                };

                if (retencionesGlobales != null && retencionesGlobales.Count > 0)
                {
                    // The total is the sum of the merged amounts, passed once more through
                    // TruncarSAT to 2 decimals.
                    impuestosGlobales.TotalImpuestosRetenidos = Sistema.ComprobanteManager.TruncarSAT(retencionesGlobales.Sum(item => item.Importe), 2);
                }
                else
                {
                    // When there is no withholding, the total is set to zero instead of being left
                    // unset.
                    impuestosGlobales.TotalImpuestosRetenidos = decimal.Zero;
                }

                if (trasladosGlobales != null && trasladosGlobales.Count > 0)
                {
                    impuestosGlobales.TotalImpuestosTrasladados = Sistema.ComprobanteManager.TruncarSAT(trasladosGlobales.Sum(item => item.Importe), 2);
                }
                else
                {
                    impuestosGlobales.TotalImpuestosTrasladados = decimal.Zero;
                }
            }

            // For example, 4.0m returns the v40 object directly, while 3.3m falls through to the
            // conversion.
            if (versionCFDI >= 4.0m)
            {
                return impuestosGlobales;
            }
            else
            {
                SAT.v33.ComprobanteImpuestos impuestosGlobalesAVersion = null;

                if (impuestosGlobales != null)
                {
                    // The Retenciones array is reused as it is, while Traslados are converted by
                    // ConvertirAVersion for the requested version.
                    impuestosGlobalesAVersion = new SAT.v33.ComprobanteImpuestos
                    {
                        Retenciones = impuestosGlobales.Retenciones,
                        Traslados = ConvertirAVersion(impuestosGlobales.Traslados, versionCFDI),
                        c_MonedaComprobante = (int)moneda,
                        TotalImpuestosRetenidos = impuestosGlobales.TotalImpuestosRetenidos,
                        TotalImpuestosTrasladados = impuestosGlobales.TotalImpuestosTrasladados
                    };
                }


                // This is null when no concept had taxes.
                return impuestosGlobalesAVersion;
            }
        }
    }
}
