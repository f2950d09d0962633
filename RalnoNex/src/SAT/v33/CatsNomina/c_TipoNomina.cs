/*
 * There is no XmlEnum here, so XmlSerializer writes the names "O" or "E"; O is the default, 0.
 */
namespace RalnoNex.SAT.v33.CatsNomina
{
    using System.ComponentModel;

    public enum c_TipoNomina {

        [Description("Nómina ordinaria")]
        O,
        
        [Description("Nómina extraordinaria")]
        E,
    }
}
