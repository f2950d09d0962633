using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace RalnoNex.SAT.v33
{
    /// <summary>
    /// Régimen fiscal. El valor entero de cada miembro es su clave del SAT (la base de datos guarda
    /// IdRegimenFiscal y se convierte con un cast; 0 significa que no se asignó) y XmlEnum es la
    /// clave que se escribe en el XML. Los nombres siguen la descripción del catálogo.
    /// </summary>
    [XmlType(Namespace = "http://www.sat.gob.mx/sitio_internet/cfd/catalogos")]
    [Serializable]
    public enum c_RegimenFiscal
    {
        [XmlEnum("601"), Description("General de Ley Personas Morales")]
        GeneralDeLeyPersonasMorales = 601,

        [XmlEnum("603"), Description("Personas Morales con Fines no Lucrativos")]
        PersonasMoralesConFinesNoLucrativos = 603,

        [XmlEnum("605"), Description("Sueldos y Salarios e Ingresos Asimilados a Salarios")]
        SueldosYSalariosEIngresosAsimiladosASalarios = 605,

        [XmlEnum("606"), Description("Arrendamiento")]
        Arrendamiento = 606,

        [XmlEnum("607"), Description("Régimen de Enajenación o Adquisición de Bienes")]
        RegimenDeEnajenacionOAdquisicionDeBienes = 607,

        [XmlEnum("608"), Description("Demás ingresos")]
        DemasIngresos = 608,

        [XmlEnum("610"), Description("Residentes en el Extranjero sin Establecimiento Permanente en México")]
        ResidentesEnElExtranjeroSinEstablecimientoPermanenteEnMexico = 610,

        [XmlEnum("611"), Description("Ingresos por Dividendos (socios y accionistas)")]
        IngresosPorDividendosSociosYAccionistas = 611,

        [XmlEnum("612"), Description("Personas Físicas con Actividades Empresariales y Profesionales")]
        PersonasFisicasConActividadesEmpresarialesYProfesionales = 612,

        [XmlEnum("614"), Description("Ingresos por intereses")]
        IngresosPorIntereses = 614,

        [XmlEnum("615"), Description("Régimen de los ingresos por obtención de premios")]
        RegimenDeLosIngresosPorObtencionDePremios = 615,

        [XmlEnum("616"), Description("Sin obligaciones fiscales")]
        SinObligacionesFiscales = 616,

        [XmlEnum("620"), Description("Sociedades Cooperativas de Producción que optan por diferir sus ingresos")]
        SociedadesCooperativasDeProduccionQueOptanPorDiferirSusIngresos = 620,

        [XmlEnum("621"), Description("Incorporación Fiscal")]
        IncorporacionFiscal = 621,

        [XmlEnum("622"), Description("Actividades Agrícolas, Ganaderas, Silvícolas y Pesqueras")]
        ActividadesAgricolasGanaderasSilvicolasYPesqueras = 622,

        [XmlEnum("623"), Description("Opcional para Grupos de Sociedades")]
        OpcionalParaGruposDeSociedades = 623,

        [XmlEnum("624"), Description("Coordinados")]
        Coordinados = 624,

        [XmlEnum("625"), Description("Régimen de las Actividades Empresariales con ingresos a través de Plataformas Tecnológicas")]
        RegimenDeLasActividadesEmpresarialesConIngresosATravesDePlataformasTecnologicas = 625,

        [XmlEnum("626"), Description("Régimen Simplificado de Confianza")]
        RegimenSimplificadoDeConfianza = 626,

        [XmlEnum("628"), Description("Hidrocarburos")]
        Hidrocarburos = 628,

        [XmlEnum("629"), Description("De los Regímenes Fiscales Preferentes y de las Empresas Multinacionales")]
        DeLosRegimenesFiscalesPreferentesYDeLasEmpresasMultinacionales = 629,

        [XmlEnum("630"), Description("Enajenación de acciones en bolsa de valores")]
        EnajenacionDeAccionesEnBolsaDeValores = 630,
    }
}
