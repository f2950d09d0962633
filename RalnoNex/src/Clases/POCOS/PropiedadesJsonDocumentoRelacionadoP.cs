/*
 * Adds tax detail and exempt base totals, both overall and for IVA, to a related payment document.
 */
using RalnoNex.Clases.Sistema;
using RalnoNex.SAT.v33;

namespace RalnoNex.Clases.POCOS
{
    public class PropiedadesJsonDocumentoRelacionadoP
    {
        public PagosPagoDoctoRelacionadoImpuestosDR Impuestos { get; set; }

        public decimal TotalImporteBaseExcento { get; set; }
        public decimal TotalImporteBaseExcentoIVA { get; set; }
    }
}
