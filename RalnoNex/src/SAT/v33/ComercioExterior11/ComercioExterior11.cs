namespace RalnoNex.SAT.v33.ComercioExterior11 {
    using System.ComponentModel;
    using System.Xml.Serialization;

    /// <remarks/>
    [System.SerializableAttribute()]
    public enum c_ClavePedimento {

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("A1")]
        [System.ComponentModel.DescriptionAttribute("IMPORTACION O EXPORTACION DEFINITIVA")]
        A1,
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    public enum c_FraccionArancelaria {

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("01012101")]
        [System.ComponentModel.DescriptionAttribute("Reproductores de Raza Pura")]
        Item01012101,
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    public enum c_INCOTERM {

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("CFR")]
        [System.ComponentModel.DescriptionAttribute("COSTE Y FLETE (PUERTO DE DESTINO CONVENIDO).")]
        CFR,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("CIF")]
        [System.ComponentModel.DescriptionAttribute("COSTE, SEGURO Y FLETE (PUERTO DE DESTINO CONVENIDO).")]
        CIF,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("CPT")]
        [System.ComponentModel.DescriptionAttribute("TRANSPORTE PAGADO HASTA (EL LUGAR DE DESTINO CONVENIDO).")]
        CPT,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("CIP")]
        [System.ComponentModel.DescriptionAttribute("TRANSPORTE Y SEGURO PAGADOS HASTA (LUGAR DE DESTINO CONVENIDO).")]
        CIP,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("DAF")]
        [System.ComponentModel.DescriptionAttribute("ENTREGADA EN FRONTERA (LUGAR CONVENIDO).")]
        DAF,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("DAP")]
        [System.ComponentModel.DescriptionAttribute("ENTREGADA EN LUGAR.")]
        DAP,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("DAT")]
        [System.ComponentModel.DescriptionAttribute("ENTREGADA EN TERMINAL.")]
        DAT,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("DES")]
        [System.ComponentModel.DescriptionAttribute("ENTREGADA SOBRE BUQUE (PUERTO DE DESTINO CONVENIDO).")]
        DES,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("DEQ")]
        [System.ComponentModel.DescriptionAttribute("ENTREGADA EN MUELLE (PUERTO DE DESTINO CONVENIDO).")]
        DEQ,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("DDU")]
        [System.ComponentModel.DescriptionAttribute("ENTREGADA DERECHOS NO PAGADOS (LUGAR DE DESTINO CONVENIDO).")]
        DDU,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("DDP")]
        [System.ComponentModel.DescriptionAttribute("ENTREGADA DERECHOS PAGADOS (LUGAR DE DESTINO CONVENIDO).")]
        DDP,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("DPU")]
        [System.ComponentModel.DescriptionAttribute("ENTREGADA Y DESCARGADA EN LUGAR ACORDADO.")]
        DPU,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("EXW")]
        [System.ComponentModel.DescriptionAttribute("EN FABRICA (LUGAR CONVENIDO).")]
        EXW,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("FCA")]
        [System.ComponentModel.DescriptionAttribute("FRANCO TRANSPORTISTA (LUGAR DESIGNADO).")]
        FCA,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("FAS")]
        [System.ComponentModel.DescriptionAttribute("FRANCO AL COSTADO DEL BUQUE (PUERTO DE CARGA CONVENIDO).")]
        FAS,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("FOB")]
        [System.ComponentModel.DescriptionAttribute("FRANCO A BORDO (PUERTO DE CARGA CONVENIDO).")]
        FOB,
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    public enum c_Localidad {

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("01")]
        Item01,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("02")]
        Item02 = 2,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("07")]
        Item07 = 7,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("09")]
        Item09 = 9,
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    public enum c_MotivoTraslado {

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("00")]
        [System.ComponentModel.DescriptionAttribute("[Ninguno]")]
        Ninguno,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("01")]
        [System.ComponentModel.DescriptionAttribute("Envío de mercancias facturadas con anterioridad ")]
        Enviodemercanciasfacturadasconanterioridad,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("02")]
        [System.ComponentModel.DescriptionAttribute("Reubicación de mercancías propias")]
        Reubicaciondemercanciaspropias,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("03")]
        [System.ComponentModel.DescriptionAttribute("Envío de mercancías objeto de contrato de consignación")]
        Enviodemercanciasobjetodecontratodeconsignacion,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("04")]
        [System.ComponentModel.DescriptionAttribute("Envío de mercancías para posterior enajenación")]
        Enviodemercanciasparaposteriorenajenacion,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("05")]
        [System.ComponentModel.DescriptionAttribute("Envío de mercancías propiedad de terceros")]
        Enviodemercanciaspropiedaddeterceros,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("99")]
        [System.ComponentModel.DescriptionAttribute("Otros")]
        Otros,
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    public enum c_Municipio {

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("001")]
        Item001,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("007")]
        Item007 = 7,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("015")]
        Item015 = 15,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("020")]
        Item020 = 20,
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    public enum c_TipoOperacion {

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        [System.ComponentModel.DescriptionAttribute("Exportación")]
        Exportacion = 2,
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    public enum c_UnidadAduana {

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("00")]
        [System.ComponentModel.DescriptionAttribute("[Ninguno]")]
        Ninguno,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("01")]
        [System.ComponentModel.DescriptionAttribute("KILO")]
        KILO,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("02")]
        [System.ComponentModel.DescriptionAttribute("GRAMO")]
        GRAMO,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("03")]
        [System.ComponentModel.DescriptionAttribute("METRO LINEAL")]
        METROLINEAL,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("04")]
        [System.ComponentModel.DescriptionAttribute("METRO CUADRADO")]
        METROCUADRADO,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("05")]
        [System.ComponentModel.DescriptionAttribute("METRO CUBICO")]
        METROCUBICO,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("06")]
        [System.ComponentModel.DescriptionAttribute("PIEZA")]
        PIEZA,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("07")]
        [System.ComponentModel.DescriptionAttribute("CABEZA")]
        CABEZA,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("08")]
        [System.ComponentModel.DescriptionAttribute("LITRO")]
        LITRO,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("09")]
        [System.ComponentModel.DescriptionAttribute("PAR")]
        PAR,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("10")]
        [System.ComponentModel.DescriptionAttribute("KILOWATT")]
        KILOWATT,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("11")]
        [System.ComponentModel.DescriptionAttribute("MILLAR")]
        MILLAR,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("12")]
        [System.ComponentModel.DescriptionAttribute("JUEGO")]
        JUEGO,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("13")]
        [System.ComponentModel.DescriptionAttribute("KILOWATT/HORA")]
        KILOWATT_HORA,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("14")]
        [System.ComponentModel.DescriptionAttribute("TONELADA")]
        TONELADA,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("15")]
        [System.ComponentModel.DescriptionAttribute("BARRIL")]
        BARRIL,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("16")]
        [System.ComponentModel.DescriptionAttribute("GRAMO NETO")]
        GRAMONETO,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("17")]
        [System.ComponentModel.DescriptionAttribute("DECENAS")]
        DECENAS,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("18")]
        [System.ComponentModel.DescriptionAttribute("CIENTOS")]
        CIENTOS,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("19")]
        [System.ComponentModel.DescriptionAttribute("DOCENAS")]
        DOCENAS,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("20")]
        [System.ComponentModel.DescriptionAttribute("CAJA")]
        CAJA,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("21")]
        [System.ComponentModel.DescriptionAttribute("BOTELLA")]
        BOTELLA,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("99")]
        [System.ComponentModel.DescriptionAttribute("SERVICIO")]
        SERVICIO = 99,
    }

    /// <summary>
    /// Colonia del domicilio del emisor. Como c_Municipio y c_Localidad, lleva las claves del
    /// catálogo de muestra (Resources/c_ColoniaSAT.txt); cada clave vale su número ("0001" vale 1),
    /// que es lo que da Enum.TryParse, y 0 queda para "no encontrada" (ComprobanteManager.BuscarColonia).
    /// </summary>
    [System.SerializableAttribute()]
    public enum c_Colonia {

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("0001")]
        Item0001 = 1,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("0002")]
        Item0002 = 2,
    }
}
