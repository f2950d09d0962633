/*
 * Holds one tax's type id, rate, amount and base, together with its SAT c_TipoFactor.
 */
using RalnoNex.Clases.Sistema;
using RalnoNex.SAT.v33;

namespace RalnoNex.Clases.POCOS
{
    public class TipoImpuestoBaseImporte
    {
        public int IdTipoImpuesto { get; set; }
        public decimal Tasa { get; set; }
        public decimal Importe { get; set; }
        public decimal Base { get; set; }
        public c_TipoFactor TipoFactor { get; set; }
    }
}
