/*
 * Lists overtime-hour kinds. The implicit values 0 to 2 are written as codes "01" to "03", so
 * Dobles, the default 0, is serialized as "01".
 */
namespace RalnoNex.SAT.v33.CatsNomina
{
    using System.ComponentModel;
    using System.Xml.Serialization;

    public enum c_TipoHoras {
        
        [XmlEnum("01")]
        [Description("Dobles")]
        Dobles,
        
        [XmlEnum("02")]
        [Description("Triples")]
        Triples,
        
        [XmlEnum("03")]
        [Description("Simples")]
        Simples,
    }
}
