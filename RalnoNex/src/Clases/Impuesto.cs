/*
 * Collects a document's transferred (Traslados) and withheld (Retenciones) taxes and keeps their
 * totals in a wrapped ComprobanteImpuestos. The list setters compute the totals using the currency
 * chosen at construction. ObtenerObjetoSAT(c_Moneda) converts each item to its SAT form and groups
 * equal taxes, truncating each amount to two decimals. It then recomputes the totals on that
 * result and returns the same wrapped object. Guardar stores the header through the DAO;
 * GuardarRetenciones and GuardarTraslados then store the lists under the Id it returned.
 */
using RalnoNex.Clases.Sistema;
using RalnoNex.Interfaces;
using RalnoNex.SAT;
using RalnoNex.SAT.v33;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalnoNex.Clases
{
    public class Impuesto : ObjetoBase<Impuesto>, IObjetoSAT
    {
        private ComprobanteImpuestos comprobanteImpuesto;
        private List<ImpuestoRetencion> retenciones;
        private List<ImpuestoTraslado> traslados;

        /// <summary>
        /// Given a list, XXX leaves the total unchanged, and MXN and USD sum the raw amounts and
        /// truncate the sum to two decimals. Any other currency throws before the list is stored,
        /// and null sets the total to 0. For example, 10.456 and 5.559 sum to 16.015 before
        /// truncation.
        /// </summary>
        public List<ImpuestoRetencion> Retenciones { get => retenciones; set { if (value != null) { switch (tipoMoneda) { case c_Moneda.XXX: {break;}; case c_Moneda.MXN: case c_Moneda.USD: { TotalImpuestosRetenidos = ComprobanteManager.TruncarSAT(value.Sum(item => item.Importe), 2); break; }; default: throw new Exception($"Tipo moneda {tipoMoneda} no registrado en calculo de total de impuestos"); } } else TotalImpuestosRetenidos = 0;retenciones = value; } }
        /// <summary>
        /// Same rules as Retenciones, but the sum stays untruncated here; ObtenerObjetoSAT
        /// truncates it later.
        /// </summary>
        public List<ImpuestoTraslado> Traslados { get => traslados; set { if (value != null) { switch (tipoMoneda) { case c_Moneda.XXX: { break; }; case c_Moneda.MXN: case c_Moneda.USD: { TotalImpuestosTrasladados = value.Sum(item => item.Importe); break; }; default: throw new Exception($"Tipo moneda {tipoMoneda} no registrado en calculo de total de impuestos"); } } else TotalImpuestosTrasladados = 0; traslados = value; } }
        private decimal TotalImpuestosRetenidos { get => comprobanteImpuesto.TotalImpuestosRetenidos; set => comprobanteImpuesto.TotalImpuestosRetenidos = value; }
        private decimal TotalImpuestosTrasladados { get => comprobanteImpuesto.TotalImpuestosTrasladados; set => comprobanteImpuesto.TotalImpuestosTrasladados = value; }

        public override NombreTipoTabla ObtenerTabla()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Read by both list setters and by ObtenerObjetoSAT. Its initializer runs before the
        /// constructor body.
        /// </summary>
        private c_Moneda tipoMoneda = c_Moneda.XXX;

        public Impuesto(List<ImpuestoTraslado> impuestosTraslados = null, List<ImpuestoRetencion> impuestosRetenciones = null, c_Moneda tipoMoneda = c_Moneda.XXX)
        {
            comprobanteImpuesto = new ComprobanteImpuestos();
            // The currency must be set before the lists, because their setters pick the totaling
            // rule from it.
            this.tipoMoneda = tipoMoneda;
            // An empty list is stored as null, so its total becomes 0.
            Retenciones = impuestosRetenciones != null && impuestosRetenciones.Count > 0 ? impuestosRetenciones : null;
            Traslados = impuestosTraslados != null && impuestosTraslados.Count > 0 ? impuestosTraslados : null;
        }

        public override void Cargar(int idObjeto)
        {
            throw new NotImplementedException();
        }

        public override int Guardar(bool esSincronizacion = false)
        {
            base.Guardar(false);
            Id = RalnoNex.DAO.BDManager.SEFEL.Impuesto.Guardar(this, esSincronizacion);
            return Id;
        }

        public override bool Eliminar()
        {
            throw new NotImplementedException();
        }

        public bool GuardarRetenciones()
        {
            // Uses Id, so call this only after Guardar has assigned it.
            return RalnoNex.DAO.BDManager.SEFEL.Impuesto.GuardarRetenciones(Id, retenciones);
        }
        public bool GuardarTraslados()
        {
            return RalnoNex.DAO.BDManager.SEFEL.Impuesto.GuardarTraslados(Id, traslados);
        }

        public object ObtenerObjetoSAT(decimal? version = null)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// tMoneda is passed to the helpers, but the total rules below follow the currency fixed at
        /// construction.
        /// </summary>
        public object ObtenerObjetoSAT(c_Moneda tMoneda)
        {
            comprobanteImpuesto.Traslados = ObtenerTrasladosSAT(tMoneda);
            comprobanteImpuesto.Retenciones = ObtenerRetencionesSAT(tMoneda);

            if (comprobanteImpuesto.Traslados != null && comprobanteImpuesto.Traslados.Count() > 0)
            {
                switch (tipoMoneda)
                {
                    case c_Moneda.XXX:
                        {
                            break;
                        }
                    case c_Moneda.MXN:
                    case c_Moneda.USD:
                        {
                            // Truncates the total the Traslados setter computed from the raw item
                            // amounts, not a sum of the grouped entries.
                            TotalImpuestosTrasladados = ComprobanteManager.TruncarSAT(comprobanteImpuesto.TotalImpuestosTrasladados, 2);
                            break;
                        }
                    default:
                        throw new Exception($"Tipo moneda {tipoMoneda} no registrado en calculo de total de impuestos");
                }
            }
            else
                TotalImpuestosTrasladados = 0;

            if (comprobanteImpuesto.Retenciones != null && comprobanteImpuesto.Retenciones.Count() > 0)
            {
                switch (tipoMoneda)
                {
                    case c_Moneda.XXX:
                        {
                            break;
                        }
                    case c_Moneda.MXN:
                    case c_Moneda.USD:
                        {
                            // Unlike transfers, the withheld total is rebuilt from the grouped
                            // entries. Each ImporteFormateadoString is parsed with
                            // Convert.ToDecimal, which uses the current culture.
                            TotalImpuestosRetenidos = comprobanteImpuesto.Retenciones.Sum(item => Convert.ToDecimal(item.ImporteFormateadoString));
                            break;
                        }
                    default:
                        throw new Exception($"Tipo moneda {tipoMoneda} no registrado en calculo de total de impuestos");
                }
            }
            else
                TotalImpuestosRetenidos = 0;

            return comprobanteImpuesto;

        }

        private ComprobanteImpuestosRetencion[] ObtenerRetencionesSAT(c_Moneda tMoneda)
        {
            if (this.retenciones != null)
            {
                var re = this.retenciones.Select(item => item.ObtenerObjetoSAT()).Where(items => items != null).ToList();
                if (re != null && re.Count() > 0)
                {
                    // Groups by tax only and truncates each amount before summing. For example,
                    // two entries of one tax with 1.239 and 2.005 contribute the truncation of
                    // each, not of 3.244.
                    return re.GroupBy(item => new { ((ComprobanteImpuestosRetencion)item).Impuesto }).Select(elem => new ComprobanteImpuestosRetencion
                    {
                        Impuesto = elem.Key.Impuesto,
                        Importe = elem.Sum(ites => ComprobanteManager.TruncarSAT(((ComprobanteImpuestosRetencion)ites).Importe, 2)),
                    }).ToArray();
                }
            }
            // Returns null when there are no retentions or every item converted to null.
            return null;
        }

        public static decimal ObtenerImporteConDecimalesMoneda(decimal importe, c_Moneda tMoneda)
        {
            switch (tMoneda)
            {
                case c_Moneda.MXN:
                case c_Moneda.USD:
                case c_Moneda.XXX:
                    {
                        // Math.Round without a mode uses banker's rounding, so 2.345 becomes 2.34
                        // and 2.355 becomes 2.36. Every other currency throws.
                        return Math.Round(importe, 2);
                    }
                default: throw new Exception($"Tipo moneda '{tMoneda}' no registrada en obtener ObtenerImporteConDecimalesMoneda");
            }
        }

        private ComprobanteImpuestosTraslado[] ObtenerTrasladosSAT(c_Moneda tMoneda)
        {
            if (this.traslados != null)
            {
                var result = traslados.Select(item => item.ObtenerObjetoSAT()).Where(items => items != null).ToList();

                if (result != null && result.Count() > 0)
                {
                    for (int i = 0; i <= result.Count() - 1; i++)
                    {
                        // Each rate is divided by 100 once, for example 16 becomes 0.16. The
                        // Dividido flag stops a second division if the same object is processed
                        // again.
                        if (!((ComprobanteImpuestosTraslado)result[i]).Dividido)
                        {
                            ((ComprobanteImpuestosTraslado)result[i]).TasaOCuota = ((ComprobanteImpuestosTraslado)result[i]).TasaOCuota / 100;
                            ((ComprobanteImpuestosTraslado)result[i]).Dividido = true;
                        }
                    }
                    // Grouping uses the already divided rate, giving one line per tax, factor type
                    // and rate, with amounts truncated per item before summing.
                    return result.GroupBy(item => new
                    {
                        ((ComprobanteImpuestosTraslado)item).Impuesto,
                        ((ComprobanteImpuestosTraslado)item).TipoFactor,
                        ((ComprobanteImpuestosTraslado)item).TasaOCuota
                    })
                        .Select(elem => new ComprobanteImpuestosTraslado
                        {
                            Impuesto = elem.Key.Impuesto,
                            TipoFactor = elem.Key.TipoFactor,
                            TasaOCuota = elem.Key.TasaOCuota,
                            Importe = elem.Sum(ites => ComprobanteManager.TruncarSAT(((ComprobanteImpuestosTraslado)ites).Importe, 2))
                        }).ToArray();
                }
            }
            return null;
        }
    }
}
