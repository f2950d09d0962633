/*
 * Maps each contract-type catalog code to an enum member. XmlSerializer reads and writes the
 * XmlEnum string, such as "03", instead of the member name, and each member carries a Spanish
 * label in its Description attribute that can be read through reflection.
 */
namespace RalnoNex.SAT.v33.CatsNomina
{
    using System.ComponentModel;
    using System.Xml.Serialization;

    /// <summary>
    /// Numbering starts at 1, so members 01 to 10 have the same number as their code, and
    /// Otrocontrato is set to 99 to keep that match. An unassigned field holds 0, which names no
    /// member, so XmlSerializer cannot write it until a member is assigned.
    /// </summary>
    public enum c_TipoContrato {
        
        [XmlEnum("01")]
        [Description("Contrato de trabajo por tiempo indeterminado")]
        Contratodetrabajoportiempoindeterminado = 1,
        
        [XmlEnum("02")]
        [Description("Contrato de trabajo para obra determinada")]
        Contratodetrabajoparaobradeterminada,
        
        [XmlEnum("03")]
        [Description("Contrato de trabajo por tiempo determinado")]
        Contratodetrabajoportiempdeterminado,
        
        [XmlEnum("04")]
        [Description("Contrato de trabajo por temporada")]
        Contratodetrabajoportemporada,
        
        [XmlEnum("05")]
        [Description("Contrato de trabajo sujeto a prueba")]
        Contratodetrabajosujetoaprueba,
        
        [XmlEnum("06")]
        [Description("Contrato de trabajo con capacitación inicial")]
        Contratodetrabajoconcapacitacioninicial,
        
        [XmlEnum("07")]
        [Description("Modalidad de contratación por pago de hora laborada")]
        Modalidaddecontratacionporpagodehoralaborada,
        
        [XmlEnum("08")]
        [Description("Modalidad de trabajo por comisión laboral")]
        Modalidaddetrabajoporcomisionlaboral,
        
        [XmlEnum("09")]
        [Description("Modalidades de contratación donde no existe relación de trabajo")]
        Modalidadesdecontrataciondondenoexisterelaciondetrabajo,
        
        [XmlEnum("10")]
        [Description("Jubilación, pensión, retiro")]
        Jubilacion_pension_retiro,
        
        [XmlEnum("99")]
        [Description("Otro contrato")]
        Otrocontrato = 99,
    }
}
