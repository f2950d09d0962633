/*
 * Declares an empty holder for payment properties; it has no members.
 */
using RalnoNex.SAT.v33;

namespace RalnoNex.Clases.POCOS
{
    public class PropiedadesJsonPagosPago
    {
       
    }
}
