/*
 * Job risk classes mapped to the XML codes 1 to 5 and 99. NoSeleccionado takes value 0 and is the
 * default, and it has no XmlEnum. Because it holds 0, ClaseI to ClaseV get integers equal to their
 * codes.
 */
namespace RalnoNex.SAT.v33.CatsNomina {
    using System.ComponentModel;
    using System.Xml.Serialization;
    
    
    public enum c_RiesgoPuesto {
        
        [Description("[No Seleccionado]")]
        NoSeleccionado,
        
        [XmlEnum("1")]
        [Description("Clase I")]
        ClaseI,
        
        [XmlEnum("2")]
        [Description("Clase II")]
        ClaseII,
        
        [XmlEnum("3")]
        [Description("Clase III")]
        ClaseIII,
        
        [XmlEnum("4")]
        [Description("Clase IV")]
        ClaseIV,
        
        [XmlEnum("5")]
        [Description("Clase V")]
        ClaseV,

        /// <summary>
        /// NoAplica is value 6 but is written as "99".
        /// </summary>
        [XmlEnum("99")]
        [Description("No Aplica")]
        NoAplica,
    }
}
