namespace RalnoNex.SAT.v33.CatsNomina {
    using System.ComponentModel;
    using System.Xml.Serialization;

    /// <remarks/>
    public enum c_TipoPercepcion {

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("001")]
        [System.ComponentModel.DescriptionAttribute("Sueldos, Salarios  Rayas y Jornales")]
        SueldosSalariosRayasyJornales,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("002")]
        [System.ComponentModel.DescriptionAttribute("Gratificación Anual (Aguinaldo)")]
        GratificacionAnualAguinaldo,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("003")]
        [System.ComponentModel.DescriptionAttribute("Participación de los Trabajadores en las Utilidades PTU")]
        PTU,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("004")]
        [System.ComponentModel.DescriptionAttribute("Reembolso de Gastos Médicos Dentales y Hospitalarios")]
        ReembolsodeGastosMedicosDentalesyHospitalarios,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("005")]
        [System.ComponentModel.DescriptionAttribute("Fondo de Ahorro")]
        FondodeAhorro,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("006")]
        [System.ComponentModel.DescriptionAttribute("Caja de ahorro")]
        Cajadeahorro,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("009")]
        [System.ComponentModel.DescriptionAttribute("Contribuciones a Cargo del Trabajador Pagadas por el Patrón")]
        ContribucionesaCargodelTrabajadorPagadasporelPatron,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("010")]
        [System.ComponentModel.DescriptionAttribute("Premios por puntualidad")]
        Premiosporpuntualidad,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("011")]
        [System.ComponentModel.DescriptionAttribute("Prima de Seguro de vida")]
        PrimadeSegurodevida,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("012")]
        [System.ComponentModel.DescriptionAttribute("Seguro de Gastos Médicos Mayores")]
        SegurodeGastosMedicosMayores,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("013")]
        [System.ComponentModel.DescriptionAttribute("Cuotas Sindicales Pagadas por el Patrón")]
        CuotasSindicalesPagadasporelPatron,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("014")]
        [System.ComponentModel.DescriptionAttribute("Subsidios por incapacidad")]
        Subsidiosporincapacidad,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("015")]
        [System.ComponentModel.DescriptionAttribute("Becas para trabajadores y/o hijos")]
        Becasparatrabajadoresyohijos,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("019")]
        [System.ComponentModel.DescriptionAttribute("Horas extra")]
        Horasextra,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("020")]
        [System.ComponentModel.DescriptionAttribute("Prima dominical")]
        Primadominical,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("021")]
        [System.ComponentModel.DescriptionAttribute("Prima vacacional")]
        Primavacacional,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("022")]
        [System.ComponentModel.DescriptionAttribute("Prima por antigüedad")]
        Primaporantiguedad,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("023")]
        [System.ComponentModel.DescriptionAttribute("Pagos por separación")]
        Pagosporseparacion,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("024")]
        [System.ComponentModel.DescriptionAttribute("Seguro de retiro")]
        Seguroderetiro,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("025")]
        [System.ComponentModel.DescriptionAttribute("Indemnizaciones")]
        Indemnizaciones,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("026")]
        [System.ComponentModel.DescriptionAttribute("Reembolso por funeral")]
        Reembolsoporfuneral,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("027")]
        [System.ComponentModel.DescriptionAttribute("Cuotas de seguridad social pagadas por el patrón")]
        Cuotasdeseguridadsocialpagadasporelpatron,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("028")]
        [System.ComponentModel.DescriptionAttribute("Comisiones")]
        Comisiones,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("029")]
        [System.ComponentModel.DescriptionAttribute("Vales de despensa")]
        Valesdedespensa,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("030")]
        [System.ComponentModel.DescriptionAttribute("Vales de restaurante")]
        Valesderestaurante,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("031")]
        [System.ComponentModel.DescriptionAttribute("Vales de gasolina")]
        Valesdegasolina,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("032")]
        [System.ComponentModel.DescriptionAttribute("Vales de ropa")]
        Valesderopa,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("033")]
        [System.ComponentModel.DescriptionAttribute("Ayuda para renta")]
        Ayudapararenta,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("034")]
        [System.ComponentModel.DescriptionAttribute("Ayuda para artículos escolares")]
        Ayudaparaarticulosescolares,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("035")]
        [System.ComponentModel.DescriptionAttribute("Ayuda para anteojos")]
        Ayudaparaanteojos,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("036")]
        [System.ComponentModel.DescriptionAttribute("Ayuda para transporte")]
        Ayudaparatransporte,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("037")]
        [System.ComponentModel.DescriptionAttribute("Ayuda para gastos de funeral")]
        Ayudaparagastosdefuneral,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("038")]
        [System.ComponentModel.DescriptionAttribute("Otros ingresos por salarios")]
        Otrosingresosporsalarios,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("039")]
        [System.ComponentModel.DescriptionAttribute("Jubilaciones, pensiones o haberes de retiro")]
        Jubilacionespensionesohaberesderetiro,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("044")]
        [System.ComponentModel.DescriptionAttribute("Jubilaciones, pensiones o haberes de retiro en parcialidades")]
        Jubilacionespensionesohaberesderetiroenparcialidades,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("045")]
        [System.ComponentModel.DescriptionAttribute("Ingresos en acciones o títulos valor que representan bienes")]
        Ingresosenaccionesotitulosvalorquerepresentanbienes,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("046")]
        [System.ComponentModel.DescriptionAttribute("Ingresos asimilados a salarios")]
        Ingresosasimiladosasalarios,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("047")]
        [System.ComponentModel.DescriptionAttribute("Alimentación")]
        Alimentacion,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("048")]
        [System.ComponentModel.DescriptionAttribute("Habitación")]
        Habitacion,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("049")]
        [System.ComponentModel.DescriptionAttribute("Premios por asistencia")]
        Premiosporasistencia,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("050")]
        [System.ComponentModel.DescriptionAttribute("Viáticos")]
        Viaticos,
    }

    /// <remarks/>
    public enum c_TipoRegimen {

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("02")]
        [System.ComponentModel.DescriptionAttribute("Sueldos (Incluye ingresos señalados en la fracción I del artículo 94 de LISR)")]
        Sueldos,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("03")]
        [System.ComponentModel.DescriptionAttribute("Jubilados")]
        Jubilados,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("04")]
        [System.ComponentModel.DescriptionAttribute("Pensionados")]
        Pensionados,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("05")]
        [System.ComponentModel.DescriptionAttribute("Asimilados Miembros Sociedades Cooperativas Producción")]
        AsimiladosMiembrosSociedadesCooperativasProduccion,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("06")]
        [System.ComponentModel.DescriptionAttribute("Asimilados Integrantes Sociedades Asociaciones Civiles")]
        AsimiladosIntegrantesSociedadesAsociacionesCiviles,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("07")]
        [System.ComponentModel.DescriptionAttribute("Asimilados Miembros consejos")]
        AsimiladosMiembrosconsejos,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("08")]
        [System.ComponentModel.DescriptionAttribute("Asimilados comisionistas")]
        Asimiladoscomisionistas,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("09")]
        [System.ComponentModel.DescriptionAttribute("Asimilados Honorarios")]
        AsimiladosHonorarios,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("10")]
        [System.ComponentModel.DescriptionAttribute("Asimilados acciones")]
        Asimiladosacciones,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("11")]
        [System.ComponentModel.DescriptionAttribute("Asimilados otros")]
        Asimiladosotros,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("12")]
        [System.ComponentModel.DescriptionAttribute("Jubilados o Pensionados")]
        JubiladosoPensionados,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("99")]
        [System.ComponentModel.DescriptionAttribute("Otro Regimen")]
        OtroRegimen,
    }
}
