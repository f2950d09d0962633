/*
 * Wraps only the PagosTotales block of a payment complement.
 */
using RalnoNex.SAT.v33;

namespace RalnoNex.Clases.POCOS
{
    public class PropiedadesJsonComplementoPago
    {
        public PagosTotales PagosTotales { get; set; }
    }
}
