/*
 * Wraps a ComprobanteImpuestosRetencion so callers can use the local TipoImpuesto enum instead of
 * c_Impuesto. Both properties read and write straight through to the wrapped object, so
 * ObtenerObjetoSAT hands back the same instance the setters changed. Guardar runs the base save
 * first and then keeps the id returned by the ImpuestoRetencion data access.
 */
namespace RalnoNex.Clases
{
    using RalnoNex.Clases.Sistema;
    using RalnoNex.DAO;
    using RalnoNex.Enums;
    using RalnoNex.Interfaces;
    using RalnoNex.SAT.v33;
    using System;

    public class ImpuestoRetencion : ObjetoBase<ImpuestoRetencion>, IObjetoSAT
    {
        /// <summary>
        /// Created in the parameterless constructor and never replaced, so it is not null once
        /// construction ends; every property relies on that.
        /// </summary>
        private ComprobanteImpuestosRetencion comprobanteImpuestoRetencion;

        public TipoImpuesto TipoImpuesto
        {
            get
            {
                // Only ISR and IVA map back; any other c_Impuesto held by the wrapped object makes
                // the getter throw.
                switch (comprobanteImpuestoRetencion.Impuesto)
                {
                    case c_Impuesto.ISR:
                        return TipoImpuesto.RetencionISR;

                    case c_Impuesto.IVA:
                        return TipoImpuesto.RetencionIVA;
                }

                throw new Exception(string.Format("Tipo de impuesto de retención '{0}' inválido", comprobanteImpuestoRetencion.Impuesto.ToString()));
            }

            set
            {
                // Inverse mapping: RetencionISR becomes ISR and RetencionIVA becomes IVA. Any
                // other value, including plain IVA, throws and leaves the wrapped value unchanged.
                switch (value)
                {
                    case TipoImpuesto.RetencionISR:
                        comprobanteImpuestoRetencion.Impuesto = c_Impuesto.ISR;
                        break;

                    case TipoImpuesto.RetencionIVA:
                        comprobanteImpuestoRetencion.Impuesto = c_Impuesto.IVA;
                        break;

                    default:
                        throw new Exception(string.Format("Tipo de impuesto de retención '{0}' inválido", value.ToString()));
                }
            }
        }

        /// <summary>
        /// Importe del impuesto retenido.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required(ErrorMessage = "Importe del impuesto retenido requerido no proporcionado.")]
        [System.ComponentModel.DataAnnotations.Range(Double.MinValue, Double.MaxValue, ErrorMessage = "Importe del impuesto retenido  inválido")]
        public decimal Importe
        {
            get { return comprobanteImpuestoRetencion.Importe; }
            set { comprobanteImpuestoRetencion.Importe = value; }
        }

        public override NombreTipoTabla ObtenerTabla()
        {
            throw new NotImplementedException();
        }

        public ImpuestoRetencion()
        {
            comprobanteImpuestoRetencion = new ComprobanteImpuestosRetencion();
        }

        /// <summary>
        /// Chains to this() so the wrapped object exists before the TipoImpuesto setter writes to
        /// it; an unsupported type throws from here.
        /// </summary>
        public ImpuestoRetencion(TipoImpuesto tipoImpuesto, decimal importe) : this()
        {
            TipoImpuesto = tipoImpuesto;
            comprobanteImpuestoRetencion.Importe = importe;
        }

        public override void Cargar(int idObjeto)
        {
            throw new NotImplementedException();
        }

        public override int Guardar(bool esSincronizacion = false)
        {
            // The base save always gets false; esSincronizacion only reaches the data access call.
            base.Guardar(false);
            Id = BDManager.SEFEL.ImpuestoRetencion.Guardar(this, esSincronizacion);
            return Id;
        }

        public override bool Eliminar()
        {
            throw new NotImplementedException();
        }

        public object ObtenerObjetoSAT(decimal? version = null)
        {
            // The version argument is ignored, and the same live instance is returned on every
            // call.
            return comprobanteImpuestoRetencion;
        }
    }
}
