/*
 * Lists workday types with numbers that match their codes: Diurna is 1 ("01") through PorTurnos at
 * 8 ("08"), and OtraJornada is set to 99. NoSeleccionado, the default 0, has no XmlEnum, so
 * XmlSerializer writes its member name instead of a code.
 */
namespace RalnoNex.SAT.v33.CatsNomina
{
    using System.ComponentModel;
    using System.Xml.Serialization;

    public enum c_TipoJornada {
        
        [Description("[No Seleccionado]")]
        NoSeleccionado,
        
        [XmlEnum("01")]
        Diurna,
        
        [XmlEnum("02")]
        Nocturna,
        
        [XmlEnum("03")]
        Mixta,
        
        [Description("Por Hora")]
        [XmlEnum("04")]
        PorHora,
        
        [XmlEnum("05")]
        Reducida,
        
        [XmlEnum("06")]
        Continuada,
        
        [XmlEnum("07")]
        Partida,
        
        [Description("Por Turnos")]
        [XmlEnum("08")]
        PorTurnos,
        
        [Description("Otra Jornada")]
        [XmlEnum("99")]
        OtraJornada = 99,
    }
}
