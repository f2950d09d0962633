/*
 * Declares catalog enums for countries, c_TipoCadenaPago, c_TipoDeComprobante, c_TipoFactor,
 * c_TipoRelacion and currencies, all marked for XmlSerializer. XmlSerializer writes a member's
 * name as its XML text unless an XmlEnum attribute supplies another string, which here happens
 * only in c_TipoCadenaPago and c_TipoRelacion, where two-digit codes are written instead.
 * Description attributes carry display text and do not change what XmlSerializer writes or reads.
 * Integer values come from declaration order or an explicit starting value, so reordering or
 * inserting members changes any value stored as a number, while renaming a member without XmlEnum
 * changes the XML text.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Xml.Schema;

namespace RalnoNex.SAT.v33
{
    /// <summary>
    /// Every member carries a Description with the Spanish name, and the member name itself is the
    /// three-letter code written to the XML, so reading "MEX" through XmlSerializer or Enum.Parse
    /// yields MEX. Members are ordered roughly by that Spanish name rather than by code, so a
    /// member's integer can only be found by counting from Ninguno = 0; appending after ZZZ is the
    /// one change that keeps existing integers.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.sat.gob.mx/sitio_internet/cfd/catalogos")]
    [Serializable]
    public enum c_Pais
    {

        /// <summary>
        /// Declared first, so it is 0 and is what default(c_Pais) and any unassigned c_Pais field
        /// hold; XmlSerializer writes it as the text "Ninguno", since no XmlEnum renames it.
        /// </summary>
        [Description("[Ninguno]")]
        Ninguno,

        [Description("Afganistán")]
        AFG,

        [Description("Islas Åland")]
        ALA,

        [Description("Albania")]
        ALB,

        /// <summary>
        /// Order follows the Spanish name: Alemania sorts after Albania, so DEU = 4 sits right
        /// after ALB = 3 even though its code sorts later.
        /// </summary>
        [Description("Alemania")]
        DEU,

        [Description("Andorra")]
        AND,

        [Description("Angola")]
        AGO,

        [Description("Anguila")]
        AIA,

        [Description("Antártida")]
        ATA,

        [Description("Antigua y Barbuda")]
        ATG,

        [Description("Arabia Saudita")]
        SAU,

        [Description("Argelia")]
        DZA,

        [Description("Argentina")]
        ARG,

        [Description("Armenia")]
        ARM,

        [Description("Aruba")]
        ABW,

        [Description("Australia")]
        AUS,

        [Description("Austria")]
        AUT,

        [Description("Azerbaiyán")]
        AZE,

        [Description("Bahamas (las)")]
        BHS,

        [Description("Bangladés")]
        BGD,

        [Description("Barbados")]
        BRB,

        [Description("Baréin")]
        BHR,

        [Description("Bélgica")]
        BEL,

        [Description("Belice")]
        BLZ,

        [Description("Benín")]
        BEN,

        [Description("Bermudas")]
        BMU,

        [Description("Bielorrusia")]
        BLR,

        /// <summary>
        /// This position matches neither the code nor the alphabetical place of the Description,
        /// which is why integers must be counted rather than derived: MMR = 27.
        /// </summary>
        [Description("Myanmar")]
        MMR,

        [Description("Bolivia, Estado Plurinacional de")]
        BOL,

        [Description("Bosnia y Herzegovina")]
        BIH,

        [Description("Botsuana")]
        BWA,

        [Description("Brasil")]
        BRA,

        [Description("Brunéi Darussalam")]
        BRN,

        [Description("Bulgaria")]
        BGR,

        [Description("Burkina Faso")]
        BFA,

        [Description("Burundi")]
        BDI,

        [Description("Bután")]
        BTN,

        [Description("Cabo Verde")]
        CPV,

        [Description("Camboya")]
        KHM,

        [Description("Camerún")]
        CMR,

        [Description("Canadá")]
        CAN,

        [Description("Catar")]
        QAT,

        [Description("Bonaire, San Eustaquio y Saba")]
        BES,

        [Description("Chad")]
        TCD,

        [Description("Chile")]
        CHL,

        [Description("China")]
        CHN,

        [Description("Chipre")]
        CYP,

        [Description("Colombia")]
        COL,

        [Description("Comoras")]
        COM,

        [Description("Corea (la República Democrática Popular de)")]
        PRK,

        [Description("Corea (la República de)")]
        KOR,

        [Description("Côte d'Ivoire")]
        CIV,

        [Description("Costa Rica")]
        CRI,

        [Description("Croacia")]
        HRV,

        [Description("Cuba")]
        CUB,

        [Description("Curaçao")]
        CUW,

        [Description("Dinamarca")]
        DNK,

        [Description("Dominica")]
        DMA,

        [Description("Ecuador")]
        ECU,

        [Description("Egipto")]
        EGY,

        [Description("El Salvador")]
        SLV,

        [Description("Emiratos Árabes Unidos (Los)")]
        ARE,

        [Description("Eritrea")]
        ERI,

        [Description("Eslovaquia")]
        SVK,

        [Description("Eslovenia")]
        SVN,

        [Description("España")]
        ESP,

        /// <summary>
        /// Each entry spans a Description and a member, so counting from Ninguno = 0 gives USA =
        /// 66; code that stores c_Pais as an integer depends on these positions.
        /// </summary>
        [Description("Estados Unidos (los)")]
        USA,

        [Description("Estonia")]
        EST,

        [Description("Etiopía")]
        ETH,

        [Description("Filipinas (las)")]
        PHL,

        [Description("Finlandia")]
        FIN,

        [Description("Fiyi")]
        FJI,

        [Description("Francia")]
        FRA,

        [Description("Gabón")]
        GAB,

        [Description("Gambia (La)")]
        GMB,

        [Description("Georgia")]
        GEO,

        [Description("Ghana")]
        GHA,

        [Description("Gibraltar")]
        GIB,

        [Description("Granada")]
        GRD,

        [Description("Grecia")]
        GRC,

        [Description("Groenlandia")]
        GRL,

        [Description("Guadalupe")]
        GLP,

        [Description("Guam")]
        GUM,

        [Description("Guatemala")]
        GTM,

        [Description("Guayana Francesa")]
        GUF,

        [Description("Guernsey")]
        GGY,

        [Description("Guinea")]
        GIN,

        [Description("Guinea-Bisáu")]
        GNB,

        [Description("Guinea Ecuatorial")]
        GNQ,

        [Description("Guyana")]
        GUY,

        [Description("Haití")]
        HTI,

        [Description("Honduras")]
        HND,

        [Description("Hong Kong")]
        HKG,

        [Description("Hungría")]
        HUN,

        [Description("India")]
        IND,

        [Description("Indonesia")]
        IDN,

        [Description("Irak")]
        IRQ,

        [Description("Irán (la República Islámica de)")]
        IRN,

        [Description("Irlanda")]
        IRL,

        [Description("Isla Bouvet")]
        BVT,

        [Description("Isla de Man")]
        IMN,

        [Description("Isla de Navidad")]
        CXR,

        [Description("Isla Norfolk")]
        NFK,

        [Description("Islandia")]
        ISL,

        [Description("Islas Caimán (las)")]
        CYM,

        [Description("Islas Cocos (Keeling)")]
        CCK,

        [Description("Islas Cook (las)")]
        COK,

        [Description("Islas Feroe (las)")]
        FRO,

        [Description("Georgia del sur y las islas sandwich del sur")]
        SGS,

        [Description("Isla Heard e Islas McDonald")]
        HMD,

        [Description("Islas Malvinas [Falkland] (las)")]
        FLK,

        [Description("Islas Marianas del Norte (las)")]
        MNP,

        [Description("Islas Marshall (las)")]
        MHL,

        [Description("Pitcairn")]
        PCN,

        [Description("Islas Salomón (las)")]
        SLB,

        [Description("Islas Turcas y Caicos (las)")]
        TCA,

        [Description("Islas de Ultramar Menores de Estados Unidos (las)")]
        UMI,

        [Description("Islas Vírgenes (Británicas)")]
        VGB,

        [Description("Islas Vírgenes (EE.UU.)")]
        VIR,

        [Description("Israel")]
        ISR,

        [Description("Italia")]
        ITA,

        [Description("Jamaica")]
        JAM,

        [Description("Japón")]
        JPN,

        [Description("Jersey")]
        JEY,

        [Description("Jordania")]
        JOR,

        [Description("Kazajistán")]
        KAZ,

        [Description("Kenia")]
        KEN,

        [Description("Kirguistán")]
        KGZ,

        [Description("Kiribati")]
        KIR,

        [Description("Kuwait")]
        KWT,

        [Description("Lao, (la) República Democrática Popular")]
        LAO,

        [Description("Lesoto")]
        LSO,

        [Description("Letonia")]
        LVA,

        [Description("Líbano")]
        LBN,

        [Description("Liberia")]
        LBR,

        [Description("Libia")]
        LBY,

        [Description("Liechtenstein")]
        LIE,

        [Description("Lituania")]
        LTU,

        [Description("Luxemburgo")]
        LUX,

        [Description("Macao")]
        MAC,

        [Description("Madagascar")]
        MDG,

        [Description("Malasia")]
        MYS,

        [Description("Malaui")]
        MWI,

        [Description("Maldivas")]
        MDV,

        [Description("Malí")]
        MLI,

        [Description("Malta")]
        MLT,

        [Description("Marruecos")]
        MAR,

        [Description("Martinica")]
        MTQ,

        [Description("Mauricio")]
        MUS,

        [Description("Mauritania")]
        MRT,

        [Description("Mayotte")]
        MYT,

        /// <summary>
        /// MEX = 151 by the same count; XmlSerializer writes and reads it as "MEX".
        /// </summary>
        [Description("México")]
        MEX,

        [Description("Micronesia (los Estados Federados de)")]
        FSM,

        [Description("Moldavia (la República de)")]
        MDA,

        [Description("Mónaco")]
        MCO,

        [Description("Mongolia")]
        MNG,

        [Description("Montenegro")]
        MNE,

        [Description("Montserrat")]
        MSR,

        [Description("Mozambique")]
        MOZ,

        [Description("Namibia")]
        NAM,

        [Description("Nauru")]
        NRU,

        [Description("Nepal")]
        NPL,

        [Description("Nicaragua")]
        NIC,

        [Description("Níger (el)")]
        NER,

        [Description("Nigeria")]
        NGA,

        [Description("Niue")]
        NIU,

        [Description("Noruega")]
        NOR,

        [Description("Nueva Caledonia")]
        NCL,

        [Description("Nueva Zelanda")]
        NZL,

        [Description("Omán")]
        OMN,

        [Description("Países Bajos (los)")]
        NLD,

        [Description("Pakistán")]
        PAK,

        [Description("Palaos")]
        PLW,

        [Description("Palestina, Estado de")]
        PSE,

        [Description("Panamá")]
        PAN,

        [Description("Papúa Nueva Guinea")]
        PNG,

        [Description("Paraguay")]
        PRY,

        [Description("Perú")]
        PER,

        [Description("Polinesia Francesa")]
        PYF,

        [Description("Polonia")]
        POL,

        [Description("Portugal")]
        PRT,

        [Description("Puerto Rico")]
        PRI,

        [Description("Reino Unido (el)")]
        GBR,

        [Description("República Centroafricana (la)")]
        CAF,

        [Description("República Checa (la)")]
        CZE,

        [Description("Macedonia (la antigua República Yugoslava de)")]
        MKD,

        [Description("Congo")]
        COG,

        [Description("Congo (la República Democrática del")]
        COD,

        [Description("República Dominicana (la)")]
        DOM,

        [Description("Reunión")]
        REU,

        [Description("Ruanda")]
        RWA,

        [Description("Rumania")]
        ROU,

        [Description("Rusia, (la) Federación de")]
        RUS,

        [Description("Sahara Occidental")]
        ESH,

        [Description("Samoa")]
        WSM,

        [Description("Samoa Americana")]
        ASM,

        [Description("San Bartolomé")]
        BLM,

        [Description("San Cristóbal y Nieves")]
        KNA,

        [Description("San Marino")]
        SMR,

        [Description("San Martín (parte francesa)")]
        MAF,

        [Description("San Pedro y Miquelón")]
        SPM,

        [Description("San Vicente y las Granadinas")]
        VCT,

        [Description("Santa Helena, Ascensión y Tristán de Acuña")]
        SHN,

        [Description("Santa Lucía")]
        LCA,

        [Description("Santo Tomé y Príncipe")]
        STP,

        [Description("Senegal")]
        SEN,

        [Description("Serbia")]
        SRB,

        [Description("Seychelles")]
        SYC,

        [Description("Sierra leona")]
        SLE,

        [Description("Singapur")]
        SGP,

        [Description("Sint Maarten (parte holandesa)")]
        SXM,

        [Description("Siria, (la) República Árabe")]
        SYR,

        [Description("Somalia")]
        SOM,

        [Description("Sri Lanka")]
        LKA,

        [Description("Suazilandia")]
        SWZ,

        [Description("Sudáfrica")]
        ZAF,

        [Description("Sudán (el)")]
        SDN,

        [Description("Sudán del Sur")]
        SSD,

        [Description("Suecia")]
        SWE,

        [Description("Suiza")]
        CHE,

        [Description("Surinam")]
        SUR,

        [Description("Svalbard y Jan Mayen")]
        SJM,

        [Description("Tailandia")]
        THA,

        [Description("Taiwán (Provincia de China)")]
        TWN,

        [Description("Tanzania, República Unida de")]
        TZA,

        [Description("Tayikistán")]
        TJK,

        [Description("Territorio Británico del Océano Índico (el)")]
        IOT,

        [Description("Territorios Australes Franceses (los)")]
        ATF,

        [Description("Timor-Leste")]
        TLS,

        [Description("Togo")]
        TGO,

        [Description("Tokelau")]
        TKL,

        [Description("Tonga")]
        TON,

        [Description("Trinidad y Tobago")]
        TTO,

        [Description("Túnez")]
        TUN,

        [Description("Turkmenistán")]
        TKM,

        [Description("Turquía")]
        TUR,

        [Description("Tuvalu")]
        TUV,

        [Description("Ucrania")]
        UKR,

        [Description("Uganda")]
        UGA,

        [Description("Uruguay")]
        URY,

        [Description("Uzbekistán")]
        UZB,

        [Description("Vanuatu")]
        VUT,

        [Description("Santa Sede[Estado de la Ciudad del Vaticano] (la)")]
        VAT,

        [Description("Venezuela, República Bolivariana de")]
        VEN,

        [Description("Viet Nam")]
        VNM,

        [Description("Wallis y Futuna")]
        WLF,

        [Description("Yemen")]
        YEM,

        [Description("Yibuti")]
        DJI,

        [Description("Zambia")]
        ZMB,

        [Description("Zimbabue")]
        ZWE,

        /// <summary>
        /// Last member, value 250, giving 251 members including Ninguno; new entries appended after
        /// it leave every earlier integer unchanged.
        /// </summary>
        [Description("Países no declarados")]
        ZZZ,
    }



    /// <summary>
    /// Uses the separate catalogos/Pagos XML namespace, so the type is qualified differently from
    /// the other enums here that use catalogos.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.sat.gob.mx/sitio_internet/cfd/catalogos/Pagos")]
    [Serializable]
    public enum c_TipoCadenaPago
    {

        /// <summary>
        /// XmlEnum makes XmlSerializer read and write "01" instead of "Item01", and the explicit =
        /// 1 makes the integer match that code; default(c_TipoCadenaPago) is therefore 0, which no
        /// member names.
        /// </summary>
        [Description("SPEI")]
        [XmlEnum("01")]
        Item01 = 1
    }



    /// <summary>
    /// Members are single letters that XmlSerializer writes as they stand, so P becomes "P"; the
    /// Descriptions only give display labels. With no explicit values, I = 0 is the default and P =
    /// 4.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.sat.gob.mx/sitio_internet/cfd/catalogos")]
    [Serializable]
    public enum c_TipoDeComprobante
    {

        [Description("Ingreso")]
        I,

        [Description("Egreso")]
        E,

        [Description("Traslado")]
        T,

        [Description("Nómina")]
        N,

        [Description("Pago")]
        P
    }



    /// <summary>
    /// No Description or XmlEnum here, so Tasa, Cuota and Exento are written and parsed by their
    /// exact, case-sensitive names; Tasa = 0 is the default.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.sat.gob.mx/sitio_internet/cfd/catalogos")]
    [Serializable]
    public enum c_TipoFactor
    {

        Tasa,

        Cuota,

        Exento
    }




    /// <summary>
    /// Starts at NotaCred = 1 so each integer equals its two-digit XmlEnum code: NotaDeb follows as
    /// 2 and CFDIPorAplicAnticipo as 7, matching "07". The XML carries only the code, so member
    /// names can change without affecting documents, but the XmlEnum strings cannot.
    /// </summary>
    [XmlTypeAttribute(Namespace = "http://www.sat.gob.mx/sitio_internet/cfd/catalogos")]
    [Serializable]
    public enum c_TipoRelacion
    {

        [Description("01 - Nota de crédito de los documentos relacionados")]
        [XmlEnum("01")]
        NotaCred = 1,

        [Description("02 - Nota de débito de los documentos relacionados")]
        [XmlEnum("02")]
        NotaDeb,

        [Description("03 - Devolución de mercancía sobre facturas o traslados previos")]
        [XmlEnum("03")]
        DEvMercSobTrasPrev,

        [Description("04 - Sustitución de los CFDI previos")]
        [XmlEnum("04")]
        SustCFDISPrevs,

        [Description("05 - Traslados de mercancias facturados previamente")]
        [XmlEnum("05")]
        TraslMercFacsPrev,

        [Description("06 - Factura generada por los traslados previos")]
        [XmlEnum("06")]
        FacGenTrasPrevs,

        /// <summary>
        /// Last code; a member added after it would get the integer 8 and needs its own XmlEnum, or
        /// XmlSerializer writes its member name instead of a code.
        /// </summary>
        [Description("07 - CFDI por aplicación de anticipo")]
        [XmlEnum("07")]
        CFDIPorAplicAnticipo
    }


    /// <summary>
    /// Catálogo de monedas en el orden del catálogo del SAT. El nombre de cada miembro es su clave
    /// ISO y es lo que se escribe en el XML; Enum.Parse de "MXN", "USD"... depende de ello. El
    /// orden fija el valor entero que se guarda (MXN = 99, el valor por defecto de
    /// ComprobanteImpuestos40.c_MonedaComprobante), así que no se deben insertar miembros.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.sat.gob.mx/sitio_internet/cfd/catalogos")]
    [Serializable]
    public enum c_Moneda
    {
        /// <summary>
        /// Declared first and so equal to 0, which makes default(c_Moneda) AED rather than MXN; a
        /// field meant to start as MXN must be set explicitly.
        /// </summary>
        AED,

        AFN,

        ALL,

        AMD,

        ANG,

        AOA,

        ARS,

        AUD,

        AWG,

        AZN,

        BAM,

        BBD,

        BDT,

        BGN,

        BHD,

        BIF,

        BMD,

        BND,

        BOB,

        BOV,

        BRL,

        BSD,

        BTN,

        BWP,

        BYR,

        BZD,

        /// <summary>
        /// Only CAD, EUR, MXN, USD and XXX carry a Description; code reading that attribute from
        /// any other currency finds none and has to fall back to something else, such as the member
        /// name.
        /// </summary>
        [Description("Dolar Canadiense")]
        CAD,

        CDF,

        CHE,

        CHF,

        CHW,

        CLF,

        CLP,

        CNY,

        COP,

        COU,

        CRC,

        CUC,

        CUP,

        CVE,

        CZK,

        DJF,

        DKK,

        DOP,

        DZD,

        EGP,

        ERN,

        ETB,

        [Description("Euro")]
        EUR,

        FJD,

        FKP,

        GBP,

        GEL,

        GHS,

        GIP,

        GMD,

        GNF,

        GTQ,

        GYD,

        HKD,

        HNL,

        HRK,

        HTG,

        HUF,

        IDR,

        ILS,

        INR,

        IQD,

        IRR,

        ISK,

        JMD,

        JOD,

        JPY,

        KES,

        KGS,

        KHR,

        KMF,

        KPW,

        KRW,

        KWD,

        KYD,

        KZT,

        LAK,

        LBP,

        LKR,

        LRD,

        LSL,

        LYD,

        MAD,

        MDL,

        MGA,

        MKD,

        MMK,

        MNT,

        MOP,

        MRO,

        MUR,

        MVR,

        MWK,

        /// <summary>
        /// Counting from AED = 0 gives CAD = 26 and EUR = 48, so any insertion above this member
        /// shifts its value and every later one.
        /// </summary>
        [Description("Peso Mexicano")]
        MXN,

        MXV,

        MYR,

        MZN,

        NAD,

        NGN,

        NIO,

        NOK,

        NPR,

        NZD,

        OMR,

        PAB,

        PEN,

        PGK,

        PHP,

        PKR,

        PLN,

        PYG,

        QAR,

        RON,

        RSD,

        RUB,

        RWF,

        SAR,

        SBD,

        SCR,

        SDG,

        SEK,

        SGD,

        SHP,

        SLL,

        SOS,

        SRD,

        SSP,

        STD,

        SVC,

        SYP,

        SZL,

        THB,

        TJS,

        TMT,

        TND,

        TOP,

        TRY,

        TTD,

        TWD,

        TZS,

        UAH,

        UGX,

        /// <summary>
        /// USD = 148 by the same count; XmlSerializer and Enum.Parse both use the text "USD", so
        /// only stored integers depend on that number.
        /// </summary>
        [Description("Dolar americano")]
        USD,

        USN,

        UYI,

        UYU,

        UZS,

        VEF,

        VND,

        VUV,

        WST,

        XAF,

        XAG,

        XAU,

        XBA,

        XBB,

        XBC,

        XBD,

        XCD,

        XDR,

        XOF,

        XPD,

        XPF,

        XPT,

        XSU,

        XTS,

        XUA,

        /// <summary>
        /// XXX = 173; it is written as "XXX" like any other member, and nothing in the enum treats
        /// it differently from a currency.
        /// </summary>
        [Description("Los códigos asignados para las transacciones en que intervenga ninguna moneda")]
        XXX,

        YER,

        ZAR,

        ZMW,

        /// <summary>
        /// Last member, value 177, for 178 members in all; appending after it keeps every stored
        /// integer valid.
        /// </summary>
        ZWL,
    }
}
