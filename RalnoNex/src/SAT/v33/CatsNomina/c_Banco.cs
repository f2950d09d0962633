/*
 * Catalog of financial institutions keyed by numeric code. Each coded member's explicit integer
 * equals its XmlEnum text read as a number. Casting that int therefore gives the member, while
 * XmlSerializer writes the zero-padded three-digit string: value 2 becomes "002". Descriptions
 * hold the institutions' Spanish names and play no part in the XML. Values are unique but have
 * gaps, so Enum.IsDefined returns false for in-between integers such as 3.
 */
namespace RalnoNex.SAT.v33.CatsNomina {
    using System.ComponentModel;
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// Every member sets its integer explicitly, so reordering or inserting entries leaves the
    /// existing values unchanged, along with anything stored as those integers.
    /// </summary>
    public enum c_Banco {
        
        /// <summary>
        /// NoSeleccionado is 0, the default of an unset field. It has no XmlEnum, so if it is
        /// serialized, XmlSerializer writes the literal name NoSeleccionado instead of a numeric
        /// code.
        /// </summary>
        [Description("[No Seleccionado]")]
        NoSeleccionado = 0,
        
        /// <summary>
        /// Coded members start here. The XML form pads to three digits, so 2 is written "002",
        /// while ToString returns the member name rather than either number.
        /// </summary>
        [XmlEnum("002")]
        [Description("Banco Nacional de México, S.A., Institución de BancaMúltiple, Grupo Financiero Banamex")]
        BANAMEX = 2,
        
        /// <summary>
        /// Value 6 skips 3 to 5. An int in such a gap can still be cast to c_Banco but names no
        /// member, and ToString then returns just the digits, for example "4".
        /// </summary>
        [XmlEnum("006")]
        [Description("Banco Nacional de Comercio Exterior, Sociedad Nacionalde Crédito, Institución de Banca de Desarrollo")]
        BANCOMEXT = 6,
        
        [XmlEnum("009")]
        [Description("Banco Nacional de Obras y Servicios Públicos, SociedadNacional de Crédito, Institución de Banca de Desarrollo")]
        BANOBRAS = 9,
        
        /// <summary>
        /// Value 12 is written as "012", and reading XML back matches this exact string, so the
        /// unpadded text "12" matches no XmlEnum value.
        /// </summary>
        [XmlEnum("012")]
        [Description("BANCOMERBBVA Bancomer, S.A., Institución de Banca Múltiple,Grupo Financiero BBVA Bancomer")]
        BBVA = 12,
        
        [XmlEnum("014")]
        [Description("Banco Santander (México), S.A., Institución de BancaMúltiple, Grupo Financiero Santander")]
        SANTANDER = 14,
        
        [XmlEnum("019")]
        [Description("Banco Nacional del Ejército, Fuerza Aérea y Armada,Sociedad Nacional de Crédito, Institución de Banca de Desarrollo")]
        BANJERCITO = 19,
        
        [XmlEnum("021")]
        [Description("HSBC México, S.A., institución De Banca Múltiple, GrupoFinanciero HSBC")]
        HSBC = 21,
        
        [XmlEnum("030")]
        [Description("Banco del Bajío, S.A., Institución de Banca Múltiple")]
        BAJIO = 30,
        
        [XmlEnum("032")]
        [Description("IXE Banco, S.A., Institución de Banca Múltiple, IXE Grupo Financiero")]
        IXE = 32,
        
        [XmlEnum("036")]
        [Description("Banco Inbursa, S.A., Institución de Banca Múltiple, Grupo Financiero Inbursa")]
        INBURSA = 36,
        
        [XmlEnum("037")]
        [Description("Banco Interacciones, S.A., Institución de Banca Múltiple")]
        INTERACCIONES = 37,
        
        [XmlEnum("042")]
        [Description("Banca Mifel, S.A., Institución de Banca Múltiple, Grupo Financiero Mifel")]
        MIFEL = 42,
        
        [XmlEnum("044")]
        [Description("Scotiabank Inverlat, S.A.")]
        SCOTIABANK = 44,
        
        [XmlEnum("058")]
        [Description("Banco Regional de Monterrey, S.A., Institución de Banca Múltiple, Banregio Grupo Financiero")]
        BANREGIO = 58,
        
        [XmlEnum("059")]
        [Description("Banco Invex, S.A., Institución de Banca Múltiple, Invex Grupo Financiero")]
        INVEX = 59,
        
        [XmlEnum("060")]
        [Description("Bansi, S.A., Institución de Banca Múltiple")]
        BANSI = 60,
        
        [XmlEnum("062")]
        [Description("Banca Afirme, S.A., Institución de Banca Múltiple")]
        AFIRME = 62,
        
        /// <summary>
        /// Code 072 is the last two-digit value, so it is the last member whose XML text needs a
        /// leading zero.
        /// </summary>
        [XmlEnum("072")]
        [Description("Banco Mercantil del Norte, S.A., Institución de Banca Múltiple, Grupo Financiero Banorte")]
        BANORTE = 72,
        
        /// <summary>
        /// From 102 upward the XmlEnum text matches the decimal value digit for digit, for example
        /// "102" for 102, so no padding applies.
        /// </summary>
        [XmlEnum("102")]
        [Description("The Royal Bank of Scotland México, S.A., Institución de Banca Múltiple")]
        THEROYALBANK = 102,
        
        [XmlEnum("103")]
        [Description("American Express Bank (México), S.A., Institución de Banca Múltiple")]
        AMERICANEXPRESS = 103,
        
        [XmlEnum("106")]
        [Description("Bank of America México, S.A., Institución de Banca Múltiple, Grupo Financiero Bank of America")]
        BAMSA = 106,
        
        [XmlEnum("108")]
        [Description("Bank of Tokyo-Mitsubishi UFJ (México), S.A.")]
        TOKYO = 108,
        
        [XmlEnum("110")]
        [Description("Banco J.P. Morgan, S.A., Institución de Banca Múltiple, J.P. Morgan Grupo Financiero")]
        JPMORGAN = 110,
        
        [XmlEnum("112")]
        [Description("Banco Monex, S.A., Institución de Banca Múltiple")]
        BMONEX = 112,
        
        [XmlEnum("113")]
        [Description("Banco Ve Por Mas, S.A. Institución de Banca Múltiple")]
        VEPORMAS = 113,
        
        [XmlEnum("116")]
        [Description("ING Bank (México), S.A., Institución de Banca Múltiple, ING Grupo Financiero")]
        ING = 116,
        
        [XmlEnum("124")]
        [Description("Deutsche Bank México, S.A., Institución de Banca Múltiple")]
        DEUTSCHE = 124,
        
        /// <summary>
        /// Codes 126 to 141 form one unbroken run, so every integer in that range casts to a
        /// member. After it, 142 and 144 are unassigned, leaving 143 and 145 isolated.
        /// </summary>
        [XmlEnum("126")]
        [Description("Banco Credit Suisse (México), S.A. Institución de Banca Múltiple, Grupo Financiero Credit Suisse (México)")]
        CREDITSUISSE = 126,
        
        [XmlEnum("127")]
        [Description("Banco Azteca, S.A. Institución de Banca Múltiple.")]
        AZTECA = 127,
        
        [XmlEnum("128")]
        [Description("Banco Autofin México, S.A. Institución de Banca Múltiple")]
        AUTOFIN = 128,
        
        [XmlEnum("129")]
        [Description("Barclays Bank México, S.A., Institución de Banca Múltiple, Grupo Financiero Barclays México")]
        BARCLAYS = 129,
        
        [XmlEnum("130")]
        [Description("Banco Compartamos, S.A., Institución de Banca Múltiple")]
        COMPARTAMOS = 130,
        
        [XmlEnum("131")]
        [Description("Banco Ahorro Famsa, S.A., Institución de Banca Múltiple")]
        BANCOFAMSA = 131,
        
        [XmlEnum("132")]
        [Description("Banco Multiva, S.A., Institución de Banca Múltiple, Multivalores Grupo Financiero")]
        BMULTIVA = 132,
        
        [XmlEnum("133")]
        [Description("Banco Actinver, S.A. Institución de Banca Múltiple, Grupo Financiero Actinver")]
        ACTINVER = 133,
        
        [XmlEnum("134")]
        [Description("Banco Wal-Mart de México Adelante, S.A., Institución de Banca Múltiple")]
        WALMART = 134,
        
        [XmlEnum("135")]
        [Description("Nacional Financiera, Sociedad Nacional de Crédito, Institución de Banca de Desarrollo")]
        NAFIN = 135,
        
        [XmlEnum("136")]
        [Description("Inter Banco, S.A. Institución de Banca Múltiple")]
        INTERBANCO = 136,
        
        [XmlEnum("137")]
        [Description("BanCoppel, S.A., Institución de Banca Múltiple")]
        BANCOPPEL = 137,
        
        [XmlEnum("138")]
        [Description("ABC Capital, S.A., Institución de Banca Múltiple")]
        ABCCAPITAL = 138,
        
        [XmlEnum("139")]
        [Description("UBS Bank México, S.A., Institución de Banca Múltiple, UBS Grupo Financiero")]
        UBSBANK = 139,
        
        [XmlEnum("140")]
        [Description("Consubanco, S.A. Institución de Banca Múltiple")]
        CONSUBANCO = 140,
        
        [XmlEnum("141")]
        [Description("Volkswagen Bank, S.A., Institución de Banca Múltiple")]
        VOLKSWAGEN = 141,
        
        [XmlEnum("143")]
        [Description("CIBanco, S.A.")]
        CIBANCO = 143,
        
        [XmlEnum("145")]
        [Description("Banco Base, S.A., Institución de Banca Múltiple")]
        BBASE = 145,
        
        /// <summary>
        /// 166 and 168 are the last values below 600, and nothing occupies 169 to 599, so integers
        /// in that range never match a member.
        /// </summary>
        [XmlEnum("166")]
        [Description("Banco del Ahorro Nacional y Servicios Financieros, Sociedad Nacional de Crédito, Institución de Banca de Desarrollo")]
        BANSEFI = 166,
        
        [XmlEnum("168")]
        [Description("Sociedad Hipotecaria Federal, Sociedad Nacional de Crédito, Institución de Banca de Desarrollo")]
        HIPOTECARIAFEDERAL = 168,
        
        /// <summary>
        /// The 600 block starts here. By their descriptions these entries include brokerage,
        /// exchange, insurance and fund firms, so the type is not limited to banks.
        /// </summary>
        [XmlEnum("600")]
        [Description("Monex Casa de Bolsa, S.A. de C.V. Monex Grupo Financiero")]
        MONEXCB = 600,
        
        [XmlEnum("601")]
        [Description("GBM Grupo Bursátil Mexicano, S.A. de C.V. Casa de Bolsa")]
        GBM = 601,
        
        [XmlEnum("602")]
        [Description("Masari Casa de Bolsa, S.A.")]
        MASARI = 602,
        
        /// <summary>
        /// 603 and 604 are unassigned, so the 600 block has gaps just like the lower ranges.
        /// </summary>
        [XmlEnum("605")]
        [Description("Value, S.A. de C.V. Casa de Bolsa")]
        VALUE = 605,
        
        [XmlEnum("606")]
        [Description("Estructuradores del Mercado de Valores Casa de Bolsa, S.A. de C.V.")]
        ESTRUCTURADORES = 606,
        
        [XmlEnum("607")]
        [Description("Casa de Cambio Tiber, S.A. de C.V.")]
        TIBER = 607,
        
        [XmlEnum("608")]
        [Description("Vector Casa de Bolsa, S.A. de C.V.")]
        VECTOR = 608,
        
        [XmlEnum("610")]
        [Description("B y B, Casa de Cambio, S.A. de C.V.")]
        BB = 610,
        
        [XmlEnum("614")]
        [Description("Acciones y Valores Banamex, S.A. de C.V., Casa de Bolsa")]
        ACCIVAL = 614,
        
        [XmlEnum("615")]
        [Description("Merrill Lynch México, S.A. de C.V. Casa de Bolsa")]
        MERRILLLYNCH = 615,
        
        [XmlEnum("616")]
        [Description("Casa de Bolsa Finamex, S.A. de C.V.")]
        FINAMEX = 616,
        
        [XmlEnum("617")]
        [Description("Valores Mexicanos Casa de Bolsa, S.A. de C.V.")]
        VALMEX = 617,
        
        [XmlEnum("618")]
        [Description("Unica Casa de Cambio, S.A. de C.V.")]
        UNICA = 618,
        
        [XmlEnum("619")]
        [Description("MAPFRE Tepeyac, S.A.")]
        MAPFRE = 619,
        
        [XmlEnum("620")]
        [Description("Profuturo G.N.P., S.A. de C.V., Afore")]
        PROFUTURO = 620,
        
        [XmlEnum("621")]
        [Description("Actinver Casa de Bolsa, S.A. de C.V.")]
        CBACTINVER = 621,
        
        /// <summary>
        /// 601 and 602 directly follow 600. As everywhere in this enum, the Description is display
        /// text only and the XmlEnum string alone decides the XML.
        /// </summary>
        [XmlEnum("622")]
        [Description("OPERADORA ACTINVER, S.A. DE C.V.")]
        OACTIN = 622,
        
        [XmlEnum("623")]
        [Description("Skandia Vida, S.A. de C.V.")]
        SKANDIAV = 623,
        
        [XmlEnum("626")]
        [Description("Deutsche Securities, S.A. de C.V. CASA DE BOLSA")]
        CBDEUTSCHE = 626,
        
        [XmlEnum("627")]
        [Description("Zurich Compañía de Seguros, S.A.")]
        ZURICH = 627,
        
        [XmlEnum("628")]
        [Description("Zurich Vida, Compañía de Seguros, S.A.")]
        ZURICHVI = 628,
        
        [XmlEnum("629")]
        [Description("Hipotecaria Su Casita, S.A. de C.V. SOFOM ENR")]
        SUCASITA = 629,
        
        [XmlEnum("630")]
        [Description("Intercam Casa de Bolsa, S.A. de C.V.")]
        CBINTERCAM = 630,
        
        [XmlEnum("631")]
        [Description("CI Casa de Bolsa, S.A. de C.V.")]
        CIBOLSA = 631,
        
        [XmlEnum("632")]
        [Description("Bulltick Casa de Bolsa, S.A., de C.V.")]
        BULLTICKCB = 632,
        
        [XmlEnum("633")]
        [Description("Sterling Casa de Cambio, S.A. de C.V.")]
        STERLING = 633,
        
        [XmlEnum("634")]
        [Description("Fincomún, Servicios Financieros Comunitarios, S.A. de C.V.")]
        FINCOMUN = 634,
        
        [XmlEnum("636")]
        [Description("HDI Seguros, S.A. de C.V.")]
        HDISEGUROS = 636,
        
        [XmlEnum("637")]
        [Description("Order Express Casa de Cambio, S.A. de C.V")]
        ORDER = 637,
        
        [XmlEnum("638")]
        [Description("Akala, S.A. de C.V., Sociedad Financiera Popular")]
        AKALA = 638,
        
        [XmlEnum("640")]
        [Description("J.P. Morgan Casa de Bolsa, S.A. de C.V. J.P. Morgan Grupo Financiero")]
        CBJPMORGAN = 640,
        
        [XmlEnum("642")]
        [Description("Operadora de Recursos Reforma, S.A. de C.V., S.F.P.")]
        REFORMA = 642,
        
        [XmlEnum("646")]
        [Description("Sistema de Transferencias y Pagos STP, S.A. de C.V.SOFOM ENR")]
        STP = 646,
        
        [XmlEnum("647")]
        [Description("Telecomunicaciones de México")]
        TELECOMM = 647,
        
        [XmlEnum("648")]
        [Description("Evercore Casa de Bolsa, S.A. de C.V.")]
        EVERCORE = 648,
        
        [XmlEnum("649")]
        [Description("Skandia Operadora de Fondos, S.A. de C.V.")]
        SKANDIAOF = 649,
        
        [XmlEnum("651")]
        [Description("Seguros Monterrey New York Life, S.A de C.V")]
        SEGMTY = 651,
        
        [XmlEnum("652")]
        [Description("Solución Asea, S.A. de C.V., Sociedad Financiera Popular")]
        ASEA = 652,
        
        [XmlEnum("653")]
        [Description("Kuspit Casa de Bolsa, S.A. de C.V.")]
        KUSPIT = 653,
        
        /// <summary>
        /// 654 is unassigned before 655 and 656, and 657 to 658 are unassigned before 659.
        /// </summary>
        [XmlEnum("655")]
        [Description("J.P. SOFIEXPRESS, S.A. de C.V., S.F.P.")]
        SOFIEXPRESS = 655,
        
        [XmlEnum("656")]
        [Description("UNAGRA, S.A. de C.V., S.F.P.")]
        UNAGRA = 656,
        
        /// <summary>
        /// 659 is the highest 600-block value. XmlSerializer writes "659" whatever the member is
        /// called, so renaming this or any coded member leaves the XML output unchanged.
        /// </summary>
        [XmlEnum("659")]
        [Description("OPCIONES EMPRESARIALES DEL NORESTE, S.A. DE C.V., S.F.P.")]
        OPCIONESEMPRESARIALESDELNOROESTE = 659,
        
        /// <summary>
        /// 901 and 902 form a separate 900 block and are declared before 670, so declaration order
        /// here is not numeric order.
        /// </summary>
        [XmlEnum("901")]
        [Description("Cls Bank International")]
        CLS = 901,
        
        [XmlEnum("902")]
        [Description("SD. Indeval, S.A. de C.V.")]
        INDEVAL = 902,
        
        /// <summary>
        /// 670 is declared last, but Enum.GetValues and Enum.GetNames sort by value, so lists built
        /// from them place it between 659 and 901.
        /// </summary>
        [XmlEnum("670")]
        [Description("Libertad Servicios Financieros, S.A. De C.V.")]
        LIBERTAD = 670,
    }
}
