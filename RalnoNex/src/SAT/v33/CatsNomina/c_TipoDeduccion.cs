/*
 * Lists the payroll deduction catalog as an enum. Its XmlEnum strings are the three-digit codes
 * that XmlSerializer writes and expects when reading, and each Description attribute holds a
 * Spanish label. The members carry no explicit numbers, so each numeric value is one below its
 * code up to code 101, and the last member breaks even that pattern. The code must therefore be
 * taken from the attribute and never derived by casting. Reading any text other than these exact
 * strings, such as "1" for "001", fails in XmlSerializer.
 */
namespace RalnoNex.SAT.v33.CatsNomina
{
    using System.ComponentModel;
    using System.Xml.Serialization;

    /// <summary>
    /// Inserting a member anywhere shifts the numbers of every member after it, while their XML
    /// codes stay the same. For example, adding one before ISR would move ISR from 1 to 2, so any
    /// stored integer would then name a different deduction.
    /// </summary>
    public enum c_TipoDeduccion {
        
        /// <summary>
        /// This member holds 0, the default of any field of this type, so an unassigned deduction
        /// type is written as "001" instead of failing, and it looks the same as a deliberate
        /// choice of this code.
        /// </summary>
        [XmlEnum("001")]
        [Description("Seguridad social")]
        Seguridadsocial,
        
        /// <summary>
        /// The numeric value is 1 but the code is "002", so casting to int gives 1 and the code
        /// string has to come from the XmlEnum attribute.
        /// </summary>
        [XmlEnum("002")]
        [Description("ISR")]
        ISR,
        
        [XmlEnum("003")]
        [Description("Aportaciones a retiro, cesantía en edad avanzada y vejez.")]
        Aportacionesaretirocesantiaenedadavanzadayvejez,
        
        [XmlEnum("004")]
        [Description("Otros")]
        Otros,
        
        [XmlEnum("005")]
        [Description("Aportaciones a Fondo de vivienda")]
        AportacionesaFondodevivienda,
        
        [XmlEnum("006")]
        [Description("Descuento por incapacidad")]
        Descuentoporincapacidad,
        
        [XmlEnum("007")]
        [Description("Pensión alimenticia")]
        Pensionalimenticia,
        
        [XmlEnum("008")]
        [Description("Renta")]
        Renta,
        
        [XmlEnum("009")]
        [Description("Préstamos provenientes del Fondo Nacional de la Vivienda para los Trabajadores")]
        PrestamosprovenientesdelFondoNacionaldelaViviendaparalosTrabajadores,
        
        [XmlEnum("010")]
        [Description("Pago por crédito de vivienda")]
        Pagoporcreditodevivienda,
        
        [XmlEnum("011")]
        [Description("Pago de abonos INFONACOT")]
        PagodeabonosINFONACOT,
        
        [XmlEnum("012")]
        [Description("Anticipo de salarios")]
        Anticipodesalarios,
        
        [XmlEnum("013")]
        [Description("Pagos hechos con exceso al trabajador")]
        Pagoshechosconexcesoaltrabajador,
        
        [XmlEnum("014")]
        [Description("Errores")]
        Errores,
        
        [XmlEnum("015")]
        [Description("Pérdidas")]
        Perdidas,
        
        [XmlEnum("016")]
        [Description("Averías")]
        Averias,
        
        [XmlEnum("017")]
        [Description("Adquisición de artículos producidos por la empresa o establecimiento")]
        Adquisiciondearticulosproducidosporlaempresaoestablecimiento,
        
        [XmlEnum("018")]
        [Description("Cuotas para la constitución y fomento de sociedades cooperativas y de cajas de ahorro")]
        Cuotasparalaconstitucionyfomentodesociedadescooperativasydecajasdeahorro,
        
        [XmlEnum("019")]
        [Description("Cuotas sindicales")]
        Cuotassindicales,
        
        [XmlEnum("020")]
        [Description("Ausencia (Ausentismo)")]
        AusenciaAusentismo,
        
        [XmlEnum("021")]
        [Description("Cuotas obrero patronales")]
        Cuotasobreropatronales,
        
        [XmlEnum("022")]
        [Description("Impuestos Locales")]
        ImpuestosLocales,
        
        /// <summary>
        /// Codes 001 to 023 (values 0 to 22) have no Exento or Gravado form; those suffixes begin
        /// at 024, the next member.
        /// </summary>
        [XmlEnum("023")]
        [Description("Aportaciones voluntarias")]
        Aportacionesvoluntarias,
        
        /// <summary>
        /// The adjustment codes begin here, at value 23 and code "024". From this point most
        /// entries come in Exento and Gravado pairs with consecutive codes, such as 024 and 025,
        /// and the two members are written as different codes.
        /// </summary>
        [XmlEnum("024")]
        [Description("Ajuste en Gratificación Anual (Aguinaldo) Exento")]
        AjusteenGratificacionAnualAguinaldoExento,
        
        [XmlEnum("025")]
        [Description("Ajuste en Gratificación Anual (Aguinaldo) Gravado")]
        AjusteenGratificacionAnualAguinaldoGravado,
        
        [XmlEnum("026")]
        [Description("Ajuste en Participación de los Trabajadores en las Utilidades PTU Exento")]
        AjusteenParticipaciondelosTrabajadoresenlasUtilidadesPTUExento,
        
        [XmlEnum("027")]
        [Description("Ajuste en Participación de los Trabajadores en las Utilidades PTU Gravado")]
        AjusteenParticipaciondelosTrabajadoresenlasUtilidadesPTUGravado,
        
        [XmlEnum("028")]
        [Description("Ajuste en Reembolso de Gastos Médicos Dentales y Hospitalarios Exento")]
        AjusteenReembolsodeGastosMedicosDentalesyHospitalariosExento,
        
        /// <summary>
        /// Code "029" (value 28) has its Gravado counterpart far away at code "082" (value 81), as
        /// do 030/083, 033/084, 034/085, 036/086, 037/087 and 048/088. Code order therefore does
        /// not group related adjustments, so a pair has to be found by name or label, not by
        /// neighbouring codes.
        /// </summary>
        [XmlEnum("029")]
        [Description("Ajuste en Fondo de ahorro Exento")]
        AjusteenFondodeahorroExento,
        
        [XmlEnum("030")]
        [Description("Ajuste en Caja de ahorro Exento")]
        AjusteenCajadeahorroExento,
        
        [XmlEnum("031")]
        [Description("Ajuste en Contribuciones a Cargo del Trabajador Pagadas por el Patrón Exento")]
        AjusteenContribucionesaCargodelTrabajadorPagadasporelPatronExento,
        
        /// <summary>
        /// Code "032" has only a Gravado form, and codes 053 and 078 have no Exento counterpart
        /// either. Codes 028, 031, 035, 051 and 052 have only an Exento form, so not every
        /// adjustment comes in a pair.
        /// </summary>
        [XmlEnum("032")]
        [Description("Ajuste en Premios por puntualidad Gravado")]
        AjusteenPremiosporpuntualidadGravado,
        
        [XmlEnum("033")]
        [Description("Ajuste en Prima de Seguro de vida Exento")]
        AjusteenPrimadeSegurodevidaExento,
        
        [XmlEnum("034")]
        [Description("Ajuste en Seguro de Gastos Médicos Mayores Exento")]
        AjusteenSegurodeGastosMedicosMayoresExento,
        
        [XmlEnum("035")]
        [Description("Ajuste en Cuotas Sindicales Pagadas por el Patrón Exento")]
        AjusteenCuotasSindicalesPagadasporelPatronExento,
        
        [XmlEnum("036")]
        [Description("Ajuste en Subsidios por incapacidad Exento")]
        AjusteenSubsidiosporincapacidadExento,
        
        [XmlEnum("037")]
        [Description("Ajuste en Becas para trabajadores y/o hijos Exento")]
        AjusteenBecasparatrabajadoresyohijosExento,
        
        [XmlEnum("038")]
        [Description("Ajuste en Horas extra Exento")]
        AjusteenHorasextraExento,
        
        [XmlEnum("039")]
        [Description("Ajuste en Horas extra Gravado")]
        AjusteenHorasextraGravado,
        
        [XmlEnum("040")]
        [Description("Ajuste en Prima dominical Exento")]
        AjusteenPrimadominicalExento,
        
        [XmlEnum("041")]
        [Description("Ajuste en Prima dominical Gravado")]
        AjusteenPrimadominicalGravado,
        
        [XmlEnum("042")]
        [Description("Ajuste en Prima vacacional Exento")]
        AjusteenPrimavacacionalExento,
        
        [XmlEnum("043")]
        [Description("Ajuste en Prima vacacional Gravado")]
        AjusteenPrimavacacionalGravado,
        
        [XmlEnum("044")]
        [Description("Ajuste en Prima por antigüedad Exento")]
        AjusteenPrimaporantiguedadExento,
        
        [XmlEnum("045")]
        [Description("Ajuste en Prima por antigüedad Gravado")]
        AjusteenPrimaporantigüedadGravado,
        
        [XmlEnum("046")]
        [Description("Ajuste en Pagos por separación Exento")]
        AjusteenPagosporseparacionExento,
        
        [XmlEnum("047")]
        [Description("Ajuste en Pagos por separación Gravado")]
        AjusteenPagosporseparacionGravado,
        
        [XmlEnum("048")]
        [Description("Ajuste en Seguro de retiro Exento")]
        AjusteenSeguroderetiroExento,
        
        [XmlEnum("049")]
        [Description("Ajuste en Indemnizaciones Exento")]
        AjusteenIndemnizacionesExento,
        
        [XmlEnum("050")]
        [Description("Ajuste en Indemnizaciones Gravado")]
        AjusteenIndemnizacionesGravado,
        
        [XmlEnum("051")]
        [Description("Ajuste en Reembolso por funeral Exento")]
        AjusteenReembolsoporfuneralExento,
        
        [XmlEnum("052")]
        [Description("Ajuste en Cuotas de seguridad social pagadas por el patrón Exento")]
        AjusteenCuotasdeseguridadsocialpagadasporelpatronExento,
        
        [XmlEnum("053")]
        [Description("Ajuste en Comisiones Gravado")]
        AjusteenComisionesGravado,
        
        /// <summary>
        /// Codes 054 to 062 are Exento adjustments whose Gravado forms follow in the same order as
        /// codes 089 to 097. For example, value 53 is written as "054", and its Gravado partner,
        /// value 88, is written as "089".
        /// </summary>
        [XmlEnum("054")]
        [Description("Ajuste en Vales de despensa Exento")]
        AjusteenValesdedespensaExento,
        
        [XmlEnum("055")]
        [Description("Ajuste en Vales de restaurante Exento")]
        AjusteenValesderestauranteExento,
        
        [XmlEnum("056")]
        [Description("Ajuste en Vales de gasolina Exento")]
        AjusteenValesdegasolinaExento,
        
        [XmlEnum("057")]
        [Description("Ajuste en Vales de ropa Exento")]
        AjusteenValesderopaExento,
        
        [XmlEnum("058")]
        [Description("Ajuste en Ayuda para renta Exento")]
        AjusteenAyudapararentaExento,
        
        [XmlEnum("059")]
        [Description("Ajuste en Ayuda para artículos escolares Exento")]
        AjusteenAyudaparaarticulosescolaresExento,
        
        [XmlEnum("060")]
        [Description("Ajuste en Ayuda para anteojos Exento")]
        AjusteenAyudaparaanteojosExento,
        
        [XmlEnum("061")]
        [Description("Ajuste en Ayuda para transporte Exento")]
        AjusteenAyudaparatransporteExento,
        
        [XmlEnum("062")]
        [Description("Ajuste en Ayuda para gastos de funeral Exento")]
        AjusteenAyudaparagastosdefuneralExento,
        
        [XmlEnum("063")]
        [Description("Ajuste en Otros ingresos por salarios Exento")]
        AjusteenOtrosingresosporsalariosExento,
        
        [XmlEnum("064")]
        [Description("Ajuste en Otros ingresos por salarios Gravado")]
        AjusteenOtrosingresosporsalariosGravado,
        
        [XmlEnum("065")]
        [Description("Ajuste en Jubilaciones, pensiones o haberes de retiro Exento")]
        AjusteenJubilacionespensionesohaberesderetiroExento,
        
        [XmlEnum("066")]
        [Description("Ajuste en Jubilaciones, pensiones o haberes de retiro Gravado")]
        AjusteenJubilacionespensionesohaberesderetiroGravado,
        
        /// <summary>
        /// Separation payments are split two ways: 046 and 047 split Exento from Gravado, while 067
        /// and 068 split Acumulable from No acumulable. Retirement pensions are split the same way
        /// at 065/066 and 069/070, so four members, not two, describe each of these perceptions.
        /// </summary>
        [XmlEnum("067")]
        [Description("Ajuste en Pagos por separación Acumulable")]
        AjusteenPagosporseparacionAcumulable,
        
        [XmlEnum("068")]
        [Description("Ajuste en Pagos por separación No acumulable")]
        AjusteenPagosporseparacionNoacumulable,
        
        [XmlEnum("069")]
        [Description("Ajuste en Jubilaciones, pensiones o haberes de retiro Acumulable")]
        AjusteenJubilacionespensionesohaberesderetiroAcumulable,
        
        [XmlEnum("070")]
        [Description("Ajuste en Jubilaciones, pensiones o haberes de retiro No acumulable")]
        AjusteenJubilacionespensionesohaberesderetiroNoacumulable,
        
        /// <summary>
        /// This description repeats the text of code 002 in c_TipoOtroPago, prefixed by "Ajuste
        /// en". In the same way, 079 repeats 999 and 081 repeats 003 of that enum, even though the
        /// codes differ between the two enums.
        /// </summary>
        [XmlEnum("071")]
        [Description("Ajuste en Subsidio para el empleo (efectivamente entregado al trabajador)")]
        AjusteenSubsidioparaelempleoefectivamenteentregadoaltrabajador,
        
        [XmlEnum("072")]
        [Description("Ajuste en Ingresos en acciones o títulos valor que representan bienes Exento")]
        AjusteenIngresosenaccionesotitulosvalorquerepresentanbienesExento,
        
        [XmlEnum("073")]
        [Description("Ajuste en Ingresos en acciones o títulos valor que representan bienes Gravado")]
        AjusteenIngresosenaccionesotitulosvalorquerepresentanbienesGravado,
        
        [XmlEnum("074")]
        [Description("Ajuste en Alimentación Exento")]
        AjusteenAlimentacionExento,
        
        [XmlEnum("075")]
        [Description("Ajuste en Alimentación Gravado")]
        AjusteenAlimentacionGravado,
        
        [XmlEnum("076")]
        [Description("Ajuste en Habitación Exento")]
        AjusteenHabitacionExento,
        
        [XmlEnum("077")]
        [Description("Ajuste en Habitación Gravado")]
        AjusteenHabitacionGravado,
        
        /// <summary>
        /// Code 078 (value 77) has neither an Exento nor a Gravado suffix, unlike its neighbours.
        /// </summary>
        [XmlEnum("078")]
        [Description("Ajuste en Premios por asistencia")]
        AjusteenPremiosporasistencia,
        
        [XmlEnum("079")]
        [Description("Ajuste en Pagos distintos a los listados y que no deben considerarse como ingreso por sueldos, salarios o ingresos asimilados.")]
        AjusteenPagosdistintosaloslistadosyquenodebenconsiderarsecomoingresoporsueldosalariosoingresosasimilados,
        
        /// <summary>
        /// Viáticos appear as three separate adjustments: gravados at 080 (value 79), entregados at
        /// 081 (value 80) and exentos at 100 (value 99), so the three are not adjacent.
        /// </summary>
        [XmlEnum("080")]
        [Description("Ajuste en Viáticos gravados")]
        AjusteenViaticosgravados,
        
        [XmlEnum("081")]
        [Description("Ajuste en Viáticos (entregados al trabajador)")]
        AjusteenViaticosentregadosaltrabajador,
        
        [XmlEnum("082")]
        [Description("Ajuste en Fondo de ahorro Gravado")]
        AjusteenFondodeahorroGravado,
        
        [XmlEnum("083")]
        [Description("Ajuste en Caja de ahorro Gravado")]
        AjusteenCajadeahorroGravado,
        
        [XmlEnum("084")]
        [Description("Ajuste en Prima de Seguro de vida Gravado")]
        AjusteenPrimadeSegurodevidaGravado,
        
        [XmlEnum("085")]
        [Description("Ajuste en Seguro de Gastos Médicos Mayores Gravado")]
        AjusteenSegurodeGastosMedicosMayoresGravado,
        
        [XmlEnum("086")]
        [Description("Ajuste en Subsidios por incapacidad Gravado")]
        AjusteenSubsidiosporincapacidadGravado,
        
        [XmlEnum("087")]
        [Description("Ajuste en Becas para trabajadores y/o hijos Gravado")]
        AjusteenBecasparatrabajadoresyohijosGravado,
        
        [XmlEnum("088")]
        [Description("Ajuste en Seguro de retiro Gravado")]
        AjusteenSeguroderetiroGravado,
        
        [XmlEnum("089")]
        [Description("Ajuste en Vales de despensa Gravado")]
        AjusteenValesdedespensaGravado,
        
        [XmlEnum("090")]
        [Description("Ajuste en Vales de restaurante Gravado")]
        AjusteenValesderestauranteGravado,
        
        [XmlEnum("091")]
        [Description("Ajuste en Vales de gasolina Gravado")]
        AjusteenValesdegasolinaGravado,
        
        [XmlEnum("092")]
        [Description("Ajuste en Vales de ropa Gravado")]
        AjusteenValesderopaGravado,
        
        [XmlEnum("093")]
        [Description("Ajuste en Ayuda para renta Gravado")]
        AjusteenAyudapararentaGravado,
        
        [XmlEnum("094")]
        [Description("Ajuste en Ayuda para artículos escolares Gravado")]
        AjusteenAyudaparaarticulosescolaresGravado,
        
        [XmlEnum("095")]
        [Description("Ajuste en Ayuda para anteojos Gravado")]
        AjusteenAyudaparaanteojosGravado,
        
        [XmlEnum("096")]
        [Description("Ajuste en Ayuda para transporte Gravado")]
        AjusteenAyudaparatransporteGravado,
        
        [XmlEnum("097")]
        [Description("Ajuste en Ayuda para gastos de funeral Gravado")]
        AjusteenAyudaparagastosdefuneralGravado,
        
        /// <summary>
        /// Codes 098 and 099 (values 97 and 98) name whole income classes rather than a single
        /// perception, and their labels use "Ajuste a" instead of "Ajuste en".
        /// </summary>
        [XmlEnum("098")]
        [Description("Ajuste a ingresos asimilados a salarios gravados")]
        Ajusteaingresosasimiladosasalariosgravados,
        
        [XmlEnum("099")]
        [Description("Ajuste a ingresos por sueldos y salarios gravados")]
        Ajusteaingresosporsueldosysalariosgravados,
        
        [XmlEnum("100")]
        [Description("Ajuste en Viáticos exentos")]
        AjusteenViaticosexentos,
        
        /// <summary>
        /// Value 100 is written as "101"; this is the last member whose number is exactly one below
        /// its code.
        /// </summary>
        [XmlEnum("101")]
        [Description("ISR Retenido de ejercicio anterior")]
        ISRRetenidodeejercicioanterior,
        
        /// <summary>
        /// The enum defines no codes between 101 and 107. With no explicit number, this member
        /// takes the next implicit value, 101, while being written as "107". A member added after
        /// it would get 102 whatever its code.
        /// </summary>
        [XmlEnum("107")]
        [Description("Ajuste al Subsidio Causado")]
        AjusteAlSubsidioCausado,
    }
}
