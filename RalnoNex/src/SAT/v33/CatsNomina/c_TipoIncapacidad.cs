/*
 * Maps disability-type codes "01" to "04" to members with implicit values 0 to 3, one below each
 * code, so an unassigned field is serialized as "01" (Riesgodetrabajo).
 */
namespace RalnoNex.SAT.v33.CatsNomina
{
    using System.ComponentModel;
    using System.Xml.Serialization;

    public enum c_TipoIncapacidad {
        
        [XmlEnum("01")]
        [Description("Riesgo de trabajo")]
        Riesgodetrabajo,
        
        [XmlEnum("02")]
        [Description("Enfermedad en general")]
        Enfermedadengeneral,
        
        [XmlEnum("03")]
        [Description("Maternidad")]
        Maternidad,
        
        [XmlEnum("04")]
        [Description("Licencia por cuidados médicos de hijos diagnosticados con cáncer")]
        LicenciaPorCuidadosMedicosDeHijosDiagnosticadosConCancer,
    }
}
