/*
 * Holds a c_Periodicidad value, a c_Meses value and a year in Anio.
 */
using RalnoNex.SAT.v40;

namespace RalnoNex.Clases.POCOS
{
    public class InformacionGlobalFG
    {
        public c_Periodicidad Periodicidad { get; set; }
        public c_Meses Meses { get; set; }
        public int Anio { get; set; }
    }
}
