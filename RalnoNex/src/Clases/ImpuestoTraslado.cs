/*
 * Wraps a ComprobanteImpuestosTraslado so callers can use the local TipoImpuesto enum for
 * transferred taxes. Type, amount and rate all read and write the wrapped object directly, so
 * ObtenerObjetoSAT returns the same instance these setters changed. Guardar runs the base save and
 * then keeps the id returned by the ImpuestoTraslado data access.
 */
using RalnoNex.Clases.Sistema;
using RalnoNex.DAO;
using RalnoNex.Enums;
using RalnoNex.Interfaces;
using RalnoNex.SAT.v33;
using System;
using System.Xml.Serialization;

namespace RalnoNex.Clases
{
    public class ImpuestoTraslado : ObjetoBase<ImpuestoTraslado>, IObjetoSAT
    {
        /// <summary>
        /// Created in the parameterless constructor and never replaced; every property depends on
        /// it being set.
        /// </summary>
        private ComprobanteImpuestosTraslado comprobanteImpuestoTraslado;

        public TipoImpuesto TipoImpuesto
        {
            get
            {
                // Only IVA and IEPS map back. Any other c_Impuesto in the wrapped object throws,
                // including ISR.
                switch (comprobanteImpuestoTraslado.Impuesto)
                {
                    case c_Impuesto.IVA:
                        return TipoImpuesto.IVA;

                    case c_Impuesto.IEPS:
                        return TipoImpuesto.IEPS;
                }

                throw new Exception(string.Format("Tipo de impuesto de traslado '{0}' inválido", comprobanteImpuestoTraslado.Impuesto.ToString()));
            }

            set
            {
                // Accepts only the plain IVA and IEPS values. Retention values such as
                // RetencionIVA throw here, just as transfer values throw in ImpuestoRetencion.
                switch (value)
                {
                    case TipoImpuesto.IVA:
                        comprobanteImpuestoTraslado.Impuesto = c_Impuesto.IVA;
                        break;

                    case TipoImpuesto.IEPS:
                        comprobanteImpuestoTraslado.Impuesto = c_Impuesto.IEPS;
                        break;

                    default:
                        throw new Exception(string.Format("Tipo de impuesto de traslado '{0}' inválido", value.ToString()));
                }
            }
        }

        /// <summary>
        /// Importe del impuesto trasladado.
        /// </summary>
        public decimal Importe
        {
            get { return comprobanteImpuestoTraslado.Importe; }
            set { comprobanteImpuestoTraslado.Importe = value; }
        }

        /// <summary>
        /// Tasa o cuota del impuesto trasladado.
        /// </summary>
        [XmlAttribute]
        public decimal Tasa
        {
            // Reads and writes the wrapped TasaOCuota field, so no separate rate is stored in this
            // class.
            get { return comprobanteImpuestoTraslado.TasaOCuota; }
            set { comprobanteImpuestoTraslado.TasaOCuota = value; }
        }

        public override NombreTipoTabla ObtenerTabla()
        {
            throw new NotImplementedException();
        }

        public ImpuestoTraslado()
        {
            comprobanteImpuestoTraslado = new ComprobanteImpuestosTraslado();
        }

        /// <summary>
        /// this() runs first so the wrapped object exists before the TipoImpuesto setter uses it.
        /// Amount and rate are written straight to the wrapped object, bypassing the properties.
        /// </summary>
        public ImpuestoTraslado(TipoImpuesto tipoImpuesto, decimal importe, decimal tasa) : this()
        {
            TipoImpuesto = tipoImpuesto;
            comprobanteImpuestoTraslado.Importe = importe;
            comprobanteImpuestoTraslado.TasaOCuota = tasa;
        }

        public override void Cargar(int idObjeto)
        {
            throw new NotImplementedException();
        }

        public override int Guardar(bool esSincronizacion = false)
        {
            // The base save always gets false; the data access result replaces Id and is returned.
            base.Guardar(false);
            Id = BDManager.SEFEL.ImpuestoTraslado.Guardar(this, esSincronizacion);
            return Id;
        }

        public override bool Eliminar()
        {
            throw new NotImplementedException();
        }

        public object ObtenerObjetoSAT(decimal? version = null)
        {
            // The version argument is ignored, and the same live instance is returned each time.
            return comprobanteImpuestoTraslado;
        }
    }
}
