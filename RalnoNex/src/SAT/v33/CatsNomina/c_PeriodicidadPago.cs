/*
 * Payment-period catalog whose XmlEnum attributes map readable member names to the two-digit XML
 * codes 01 to 10 and 99. Values are implicit, so for the first ten members the integer sits one
 * below the code: Diario is 0 but is written as "01".
 */
namespace RalnoNex.SAT.v33.CatsNomina {
    using System.ComponentModel;
    using System.Xml.Serialization;

    
    public enum c_PeriodicidadPago {
        
        [XmlEnum("01")]
        [Description("Diario")]
        Diario,
        
        [XmlEnum("02")]
        [Description("Semanal")]
        Semanal,
        
        [XmlEnum("03")]
        [Description("Catorcenal")]
        Catorcenal,
        
        [XmlEnum("04")]
        [Description("Quincenal")]
        Quincenal,
        
        [XmlEnum("05")]
        [Description("Mensual")]
        Mensual,
        
        [XmlEnum("06")]
        [Description("Bimestral")]
        Bimestral,
        
        [XmlEnum("07")]
        [Description("Unidad obra")]
        UnidadDeObra,
        
        [XmlEnum("08")]
        [Description("Comisión")]
        Comision,
        
        [XmlEnum("09")]
        [Description("Precio alzado")]
        PrecioAlzado,
        
        [XmlEnum("10")]
        [Description("Decenal")]
        Decenal,
        
        /// <summary>
        /// OtraPeriodicidad has value 10 yet is written as "99", so here the integer and the code
        /// diverge entirely.
        /// </summary>
        [XmlEnum("99")]
        [Description("Otra Periodicidad")]
        OtraPeriodicidad,
    }
}
