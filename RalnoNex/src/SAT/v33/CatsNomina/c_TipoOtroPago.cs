/*
 * Lists other-payment catalog entries. XmlSerializer uses the three-digit XmlEnum codes, and each
 * Description repeats the code before its label, as in "001-Reintegro…".
 */
namespace RalnoNex.SAT.v33.CatsNomina
{
    using System.ComponentModel;
    using System.Xml.Serialization;

    /// <summary>
    /// Implicit values run from 0 to 7 for codes 001 to 008, one below each code, so an unassigned
    /// field holds 0 and is written as "001".
    /// </summary>
    public enum c_TipoOtroPago {
        
        [XmlEnum("001")]
        [Description("001-Reintegro de ISR pagado en exceso (siempre que no haya sido enterado al SAT).")]
        ReintegrodeISRpagadoenexceso_siemprequenohayasidoenteradoalSAT_,
        
        [XmlEnum("002")]
        [Description("002-Subsidio para el empleo (efectivamente entregado al trabajador).")]
        Subsidioparaelempleo_efectivamenteentregadoaltrabajador_,
        
        [XmlEnum("003")]
        [Description("003-Viáticos (entregados al trabajador).")]
        Viaticos_entregadosaltrabajador_,
        
        [XmlEnum("004")]
        [Description("004-Aplicación de saldo a favor por compensación anual.")]
        Aplicaciondesaldoafavorporcompensacionanual,
        
        [XmlEnum("005")]
        [Description("005-Reintegro de ISR retenido en exceso de ejercicio anterior (siempre que no haya sido enterado al SAT)")]
        ReintegrodeISRretenidoenexcesodeejercicioanterior_siemprequenohayasidoenteradoalSAT_,
        
        [XmlEnum("006")]
        [Description("006-Alimentos en bienes (Servicios de comedor y comida) Art 94 último párrafo LISR")]
        AlimentosEnBienesArt94UltimoParrafoLISR,
        
        [XmlEnum("007")]
        [Description("007-ISR ajustado por subsidio")]
        ISRAjustadoPorSubsidio,
        
        [XmlEnum("008")]
        [Description("008-Subsidio efectivamente entregado que no correspondía (Aplica sólo cuando haya ajuste al cierre de mes en relación con el Apéndice 7 de la guía de llenado de nómina)")]
        SubsidioEfectivamenteEntregadoQueNoCorrespondia,
        
        /// <summary>
        /// This member takes the next implicit value, 8, while being written as "999", so neither
        /// its number nor its position gives its code.
        /// </summary>
        [XmlEnum("999")]
        [Description("999-Pagos distintos a los listados y que no deben considerarse como ingreso por sueldos, salarios o ingresos asimilados")]
        Pagosdistintosaloslistadosyquenodebenconsiderarsecomoingresoporsueldossalariosoingresosasimilados,
    }
}
