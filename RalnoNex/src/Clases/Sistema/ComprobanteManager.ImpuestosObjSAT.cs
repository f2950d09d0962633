/*
 * Converts the tax section of a SAT comprobante, received as a dynamic object, into the system's
 * Impuesto model. The Retenciones and Traslados arrays are each walked, null entries are skipped,
 * and each entry becomes an ImpuestoRetencion or ImpuestoTraslado whose tax type comes from
 * ObtenerTipoImpuestoRetencionSAT or ObtenerTipoImpuestoTrasladoSAT. Both lists then go into one
 * Impuesto, and any exception is logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalnoNex.SAT.v33;
using RalnoNex.Clases;
using RalnoNex.Enums;

namespace RalnoNex.Clases.Sistema
{
    public static partial class ComprobanteManager
    {
        #region Codigo Relacionado Crear Impuestos
        /// <summary>
        /// Obteniene la lista de impuestos del comprobante del SAT
        /// </summary>
        /// <param name="comprobanteImpuestos"></param>
        /// <returns></returns>
        public static Impuesto ObtenerImpuestosDeObjSAT(dynamic comprobanteImpuestos)
        {
            try
            {
                // Both lists start empty, so a null input or absent sections still yield an
                // Impuesto with empty lists rather than null.
                List<ImpuestoTraslado> impuestosTrasladoSAT = new List<ImpuestoTraslado>();
                List<ImpuestoRetencion> impuestosRetencionSAT = new List<ImpuestoRetencion>();

                if (comprobanteImpuestos != null)
                {
                    if (comprobanteImpuestos.Retenciones != null)
                    {
                        // The dynamic value is cast to object[] so LINQ Count can be used on it;
                        // an empty array skips the loop.
                        if (((object[])comprobanteImpuestos.Retenciones).Count() > 0)
                        {
                            foreach (var retencion in comprobanteImpuestos.Retenciones)
                            {
                                if (retencion != null)
                                {
                                    // Retentions keep only the amount and the mapped tax type,
                                    // with no rate.
                                    impuestosRetencionSAT.Add(new ImpuestoRetencion()
                                    {
                                        Importe = retencion.Importe,
                                        TipoImpuesto = ObtenerTipoImpuestoRetencionSAT(retencion.Impuesto)
                                    });
                                }
                            }
                        }
                    }
                    if (comprobanteImpuestos.Traslados != null)
                    {
                        if (((object[])comprobanteImpuestos.Traslados).Count() > 0)
                        {
                            foreach (var traslado in comprobanteImpuestos.Traslados)
                            {
                                if (traslado != null)
                                {
                                    // Transfers also copy TasaOCuota into Tasa, unlike retentions.
                                    impuestosTrasladoSAT.Add(new ImpuestoTraslado()
                                    {
                                        Importe = traslado.Importe,
                                        TipoImpuesto = ObtenerTipoImpuestoTrasladoSAT(traslado.Impuesto),
                                        Tasa = traslado.TasaOCuota
                                    });
                                }
                            }
                        }
                    }
                }

                // The currency is always c_Moneda.XXX and is not read from the input.
                Impuesto impuestoToAdd = new Impuesto(impuestosTrasladoSAT, impuestosRetencionSAT, c_Moneda.XXX);

                return impuestoToAdd;
            }
            catch (Exception ex)
            {
                log.Error($"Error al obtener los impuestos de objeto sat impuestos (ObtenerImpuestosDeObjSAT)", ex);
                // A bare throw rethrows the same exception with its original stack trace after
                // logging.
                throw;
            }
        }
        #endregion
    }
}
