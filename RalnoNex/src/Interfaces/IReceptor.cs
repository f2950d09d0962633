/*
 * Receptor fields; ResidenciaFiscalSpecified tells XmlSerializer whether to write
 * ResidenciaFiscal.
 */
using RalnoNex.SAT.v33;

namespace RalnoNex.Interfaces
{
    public interface IReceptor
    {
        c_UsoCFDI UsoCFDI { get; set; }
        string NumRegIdTrib { get; set; }
        c_Pais ResidenciaFiscal { get; set; }
		bool ResidenciaFiscalSpecified { get; set; }

	}
}
