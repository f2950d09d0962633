/*
 * Funding-source codes whose member names serialize directly; IP, at value 0, is the default.
 */
namespace RalnoNex.SAT.v33.CatsNomina {
    using System.ComponentModel;

    
    public enum c_OrigenRecurso {
        
        [Description("Ingresos propios")]
        IP,
        
        [Description("Ingreso federales")]
        IF,
        
        [Description("Ingresos mixtos")]
        IM,
    }
}
