/*
 * Holds a receptor's fiscal regime and CFDI usage code. The constructor sets the regime to no
 * fiscal obligations and picks the usage code from the current CFDI version, so every new instance
 * starts with these defaults.
 */
using RalnoNex.Clases.Sistema;
using RalnoNex.SAT.v33;
using System;

namespace RalnoNex.Clases.POCOS
{
    public class PropiedadesJsonReceptor
    {
        public c_RegimenFiscal RegimenFiscal { get; set; }
        public c_UsoCFDI UsoCFDI { get; set; }

        public PropiedadesJsonReceptor()
        {
            this.RegimenFiscal = c_RegimenFiscal.SinObligacionesFiscales;
            // Versions 4.0 and later get S01 and earlier ones get G01.
            if (ComprobanteManager.VersionCFDIActual >= 4.0m)
            {
                this.UsoCFDI = c_UsoCFDI.S01;
            }
            else
            {
                this.UsoCFDI = c_UsoCFDI.G01;
            }
        }
    }
}
