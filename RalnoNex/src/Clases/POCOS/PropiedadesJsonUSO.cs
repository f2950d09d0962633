/*
 * Carries only the Guid of one comprobante.
 */
using System;

namespace RalnoNex.Clases.POCOS
{
    public class PropiedadesJsonUSO
    {
        public Guid GuidComprobante { get; set; }
    }
}
