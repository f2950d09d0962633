using System;
using System.Xml.Serialization;
using Newtonsoft.Json;
using RalnoNex.SAT.v33;
using RalnoNex.SAT.v33.CartaPorte20;

namespace RalnoNex.SAT.v40.CartaPorte30
{
    /// <summary>
    /// Complemento Carta Porte 3.0, con la forma completa del elemento porque se lee del JSON del
    /// comprobante. XmlSerializer lo escribe como cartaporte30:CartaPorte30 y GenerarXMLBase lo
    /// renombra a cartaporte30:CartaPorte. Usa los catálogos de Carta Porte 2.0 que no cambiaron.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte30")]
    [XmlRoot(Namespace = "http://www.sat.gob.mx/CartaPorte30", IsNullable = false)]
    public class CartaPorte30
    {
        private c_RegimenAduanero regimenAduaneroField;

        private CartaPorteEntradaSalidaMerc30 entradaSalidaMercField;

        private c_Pais paisOrigenDestinoField;

        private c_CveTransporte viaEntradaSalidaField;

        private decimal totalDistRecField;

        private CartaPorteRegistroISTMO registroISTMOField;

        private c_RegistroISTMO ubicacionPoloOrigenField;

        private c_RegistroISTMO ubicacionPoloDestinoField;

        public CartaPorte30()
        {
            Version = "3.0";
        }

        [XmlArrayItem("Ubicacion", IsNullable = false)]
        public CartaPorteUbicacion30[] Ubicaciones { get; set; }

        public CartaPorteMercancias30 Mercancias { get; set; }

        [XmlArrayItem("TiposFigura", IsNullable = false)]
        public CartaPorteTiposFigura30[] FiguraTransporte { get; set; }

        [XmlAttribute]
        public string Version { get; set; }

        [XmlAttribute]
        public string IdCCP { get; set; }

        [XmlAttribute]
        public CartaPorteTranspInternac30 TranspInternac { get; set; }

        [XmlAttribute]
        public c_RegimenAduanero RegimenAduanero { get => regimenAduaneroField; set { regimenAduaneroField = value; RegimenAduaneroSpecified = true; } }

        [XmlIgnore]
        public bool RegimenAduaneroSpecified { get; set; }

        [XmlAttribute]
        public CartaPorteEntradaSalidaMerc30 EntradaSalidaMerc { get => entradaSalidaMercField; set { entradaSalidaMercField = value; EntradaSalidaMercSpecified = true; } }

        [XmlIgnore]
        public bool EntradaSalidaMercSpecified { get; set; }

        [XmlAttribute]
        public c_Pais PaisOrigenDestino { get => paisOrigenDestinoField; set { paisOrigenDestinoField = value; PaisOrigenDestinoSpecified = true; } }

        [XmlIgnore]
        public bool PaisOrigenDestinoSpecified { get; set; }

        [XmlAttribute]
        public c_CveTransporte ViaEntradaSalida { get => viaEntradaSalidaField; set { viaEntradaSalidaField = value; ViaEntradaSalidaSpecified = true; } }

        [XmlIgnore]
        public bool ViaEntradaSalidaSpecified { get; set; }

        [XmlAttribute]
        public decimal TotalDistRec { get => totalDistRecField; set { totalDistRecField = value; TotalDistRecSpecified = true; } }

        [XmlIgnore]
        public bool TotalDistRecSpecified { get; set; }

        [XmlAttribute]
        public CartaPorteRegistroISTMO RegistroISTMO { get => registroISTMOField; set { registroISTMOField = value; RegistroISTMOSpecified = true; } }

        [XmlIgnore]
        public bool RegistroISTMOSpecified { get; set; }

        [XmlAttribute]
        public c_RegistroISTMO UbicacionPoloOrigen { get => ubicacionPoloOrigenField; set { ubicacionPoloOrigenField = value; UbicacionPoloOrigenSpecified = true; } }

        [XmlIgnore]
        public bool UbicacionPoloOrigenSpecified { get; set; }

        [XmlAttribute]
        public c_RegistroISTMO UbicacionPoloDestino { get => ubicacionPoloDestinoField; set { ubicacionPoloDestinoField = value; UbicacionPoloDestinoSpecified = true; } }

        [XmlIgnore]
        public bool UbicacionPoloDestinoSpecified { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte30")]
    public class CartaPorteUbicacion30
    {
        private c_Pais residenciaFiscalField;

        private CartaPorteUbicacionNavegacionTrafico30 navegacionTraficoField;

        private c_TipoEstacion tipoEstacionField;

        private decimal distanciaRecorridaField;

        public CartaPorteDomicilio30 Domicilio { get; set; }

        [XmlAttribute]
        public CartaPorteUbicacionTipoUbicacion30 TipoUbicacion { get; set; }

        [XmlAttribute]
        public string IDUbicacion { get; set; }

        [XmlAttribute]
        public string RFCRemitenteDestinatario { get; set; }

        [XmlAttribute]
        public string NombreRemitenteDestinatario { get; set; }

        [XmlAttribute]
        public string NumRegIdTrib { get; set; }

        [XmlAttribute]
        public c_Pais ResidenciaFiscal { get => residenciaFiscalField; set { residenciaFiscalField = value; ResidenciaFiscalSpecified = true; } }

        [XmlIgnore]
        public bool ResidenciaFiscalSpecified { get; set; }

        [XmlAttribute]
        public string NumEstacion { get; set; }

        [XmlAttribute]
        public string NombreEstacion { get; set; }

        [XmlAttribute]
        public CartaPorteUbicacionNavegacionTrafico30 NavegacionTrafico { get => navegacionTraficoField; set { navegacionTraficoField = value; NavegacionTraficoSpecified = true; } }

        [XmlIgnore]
        public bool NavegacionTraficoSpecified { get; set; }

        [XmlIgnore]
        public DateTime FechaHoraSalidaLlegada { get; set; }

        [XmlAttribute("FechaHoraSalidaLlegada"), JsonIgnore]
        public string FechaHoraSalidaLlegadaFormateadoString { get => string.Format("{0}T{1}", FechaHoraSalidaLlegada.ToString("yyyy-MM-dd"), FechaHoraSalidaLlegada.ToString("HH:mm:ss")); set => FechaHoraSalidaLlegada = DateTime.Parse(value); }

        [XmlAttribute]
        public c_TipoEstacion TipoEstacion { get => tipoEstacionField; set { tipoEstacionField = value; TipoEstacionSpecified = true; } }

        [XmlIgnore]
        public bool TipoEstacionSpecified { get; set; }

        [XmlAttribute]
        public decimal DistanciaRecorrida { get => distanciaRecorridaField; set { distanciaRecorridaField = value; DistanciaRecorridaSpecified = true; } }

        [XmlIgnore]
        public bool DistanciaRecorridaSpecified { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte30")]
    public class CartaPorteDomicilio30
    {
        [XmlAttribute]
        public string Calle { get; set; }

        [XmlAttribute]
        public string NumeroExterior { get; set; }

        [XmlAttribute]
        public string NumeroInterior { get; set; }

        [XmlAttribute]
        public string Colonia { get; set; }

        [XmlAttribute]
        public string Localidad { get; set; }

        [XmlAttribute]
        public string Referencia { get; set; }

        [XmlAttribute]
        public string Municipio { get; set; }

        [XmlAttribute]
        public string Estado { get; set; }

        [XmlAttribute]
        public c_Pais Pais { get; set; }

        [XmlAttribute]
        public string CodigoPostal { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte30")]
    public class CartaPorteMercancias30
    {
        private decimal pesoNetoTotalField;

        private decimal cargoPorTasacionField;

        private CartaPorteMercanciasLogisticaInversaRecoleccionDevolucion logisticaInversaRecoleccionDevolucionField;

        [XmlElement("Mercancia")]
        public CartaPorteMercanciasMercancia30[] Mercancia { get; set; }

        public CartaPorteMercanciasAutotransporte30 Autotransporte { get; set; }

        public CartaPorteMercanciasTransporteMaritimo30 TransporteMaritimo { get; set; }

        public CartaPorteMercanciasTransporteAereo30 TransporteAereo { get; set; }

        public CartaPorteMercanciasTransporteFerroviario30 TransporteFerroviario { get; set; }

        [XmlAttribute]
        public decimal PesoBrutoTotal { get; set; }

        [XmlAttribute]
        public string UnidadPeso { get; set; }

        [XmlAttribute]
        public decimal PesoNetoTotal { get => pesoNetoTotalField; set { pesoNetoTotalField = value; PesoNetoTotalSpecified = true; } }

        [XmlIgnore]
        public bool PesoNetoTotalSpecified { get; set; }

        [XmlAttribute]
        public int NumTotalMercancias { get; set; }

        [XmlAttribute]
        public decimal CargoPorTasacion { get => cargoPorTasacionField; set { cargoPorTasacionField = value; CargoPorTasacionSpecified = true; } }

        [XmlIgnore]
        public bool CargoPorTasacionSpecified { get; set; }

        [XmlAttribute]
        public CartaPorteMercanciasLogisticaInversaRecoleccionDevolucion LogisticaInversaRecoleccionDevolucion { get => logisticaInversaRecoleccionDevolucionField; set { logisticaInversaRecoleccionDevolucionField = value; LogisticaInversaRecoleccionDevolucionSpecified = true; } }

        [XmlIgnore]
        public bool LogisticaInversaRecoleccionDevolucionSpecified { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte30")]
    public class CartaPorteMercanciasMercancia30
    {
        private CartaPorteMercanciasMercanciaMaterialPeligroso30 materialPeligrosoField;

        private DateTime fechaCaducidadField;

        private c_FormaFarmaceutica formaFarmaceuticaField;

        private c_CondicionesEspeciales condicionesEspTranspField;

        private decimal valorMercanciaField;

        private c_Moneda monedaField;

        [XmlElement("DocumentacionAduanera")]
        public CartaPorteMercanciasMercanciaDocumentacionAduanera30[] DocumentacionAduanera { get; set; }

        [XmlElement("GuiasIdentificacion")]
        public CartaPorteMercanciasMercanciaGuiasIdentificacion30[] GuiasIdentificacion { get; set; }

        [XmlElement("CantidadTransporta")]
        public CartaPorteMercanciasMercanciaCantidadTransporta30[] CantidadTransporta { get; set; }

        public CartaPorteMercanciasMercanciaDetalleMercancia30 DetalleMercancia { get; set; }

        [XmlAttribute]
        public string BienesTransp { get; set; }

        [XmlAttribute]
        public string ClaveSTCC { get; set; }

        [XmlAttribute]
        public string Descripcion { get; set; }

        [XmlAttribute]
        public decimal Cantidad { get; set; }

        [XmlAttribute]
        public string ClaveUnidad { get; set; }

        [XmlAttribute]
        public string Unidad { get; set; }

        [XmlAttribute]
        public string Dimensiones { get; set; }

        [XmlAttribute]
        public CartaPorteMercanciasMercanciaMaterialPeligroso30 MaterialPeligroso { get => materialPeligrosoField; set { materialPeligrosoField = value; MaterialPeligrosoSpecified = true; } }

        [XmlIgnore]
        public bool MaterialPeligrosoSpecified { get; set; }

        [XmlAttribute]
        public string CveMaterialPeligroso { get; set; }

        [XmlAttribute]
        public string Embalaje { get; set; }

        [XmlAttribute]
        public string DescripEmbalaje { get; set; }

        [XmlAttribute]
        public string SectorCOFEPRIS { get; set; }

        [XmlAttribute]
        public string NombreIngredienteActivo { get; set; }

        [XmlAttribute]
        public string NomQuimico { get; set; }

        [XmlAttribute]
        public string DenominacionGenericaProd { get; set; }

        [XmlAttribute]
        public string DenominacionDistintivaProd { get; set; }

        [XmlAttribute]
        public string Fabricante { get; set; }

        [XmlIgnore]
        public DateTime FechaCaducidad { get => fechaCaducidadField; set { fechaCaducidadField = value; FechaCaducidadSpecified = true; } }

        [XmlAttribute("FechaCaducidad"), JsonIgnore]
        public string FechaCaducidadFormateadoString { get => FechaCaducidadSpecified ? FechaCaducidad.ToString("yyyy-MM-dd") : null; set => FechaCaducidad = DateTime.Parse(value); }

        [XmlIgnore]
        public bool FechaCaducidadSpecified { get; set; }

        [XmlAttribute]
        public string LoteMedicamento { get; set; }

        [XmlAttribute]
        public c_FormaFarmaceutica FormaFarmaceutica { get => formaFarmaceuticaField; set { formaFarmaceuticaField = value; FormaFarmaceuticaSpecified = true; } }

        [XmlIgnore]
        public bool FormaFarmaceuticaSpecified { get; set; }

        [XmlAttribute]
        public c_CondicionesEspeciales CondicionesEspTransp { get => condicionesEspTranspField; set { condicionesEspTranspField = value; CondicionesEspTranspSpecified = true; } }

        [XmlIgnore]
        public bool CondicionesEspTranspSpecified { get; set; }

        [XmlAttribute]
        public string RegistroSanitarioFolioAutorizacion { get; set; }

        [XmlAttribute]
        public string PermisoImportacion { get; set; }

        [XmlAttribute]
        public string FolioImpoVUCEM { get; set; }

        [XmlAttribute]
        public string NumCAS { get; set; }

        [XmlAttribute]
        public string RazonSocialEmpImp { get; set; }

        [XmlAttribute]
        public string NumRegSanPlagCOFEPRIS { get; set; }

        [XmlAttribute]
        public string DatosFabricante { get; set; }

        [XmlAttribute]
        public string DatosFormulador { get; set; }

        [XmlAttribute]
        public string DatosMaquilador { get; set; }

        [XmlAttribute]
        public string UsoAutorizado { get; set; }

        [XmlAttribute]
        public decimal PesoEnKg { get; set; }

        [XmlAttribute]
        public decimal ValorMercancia { get => valorMercanciaField; set { valorMercanciaField = value; ValorMercanciaSpecified = true; } }

        [XmlIgnore]
        public bool ValorMercanciaSpecified { get; set; }

        [XmlAttribute]
        public c_Moneda Moneda { get => monedaField; set { monedaField = value; MonedaSpecified = true; } }

        [XmlIgnore]
        public bool MonedaSpecified { get; set; }

        [XmlAttribute]
        public string FraccionArancelaria { get; set; }

        [XmlAttribute]
        public string UUIDComercioExt { get; set; }

        [XmlAttribute]
        public string TipoMateria { get; set; }

        [XmlAttribute]
        public string DescripcionMateria { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte30")]
    public class CartaPorteMercanciasMercanciaDocumentacionAduanera30
    {
        [XmlAttribute]
        public c_DocumentoAduanero TipoDocumento { get; set; }

        [XmlAttribute]
        public string NumPedimento { get; set; }

        [XmlAttribute]
        public string IdentDocAduanero { get; set; }

        [XmlAttribute]
        public string RFCImpo { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte30")]
    public class CartaPorteMercanciasMercanciaGuiasIdentificacion30
    {
        [XmlAttribute]
        public string NumeroGuiaIdentificacion { get; set; }

        [XmlAttribute]
        public string DescripGuiaIdentificacion { get; set; }

        [XmlAttribute]
        public decimal PesoGuiaIdentificacion { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte30")]
    public class CartaPorteMercanciasMercanciaCantidadTransporta30
    {
        private c_CveTransporte cvesTransporteField;

        [XmlAttribute]
        public decimal Cantidad { get; set; }

        [XmlAttribute]
        public string IDOrigen { get; set; }

        [XmlAttribute]
        public string IDDestino { get; set; }

        [XmlAttribute]
        public c_CveTransporte CvesTransporte { get => cvesTransporteField; set { cvesTransporteField = value; CvesTransporteSpecified = true; } }

        [XmlIgnore]
        public bool CvesTransporteSpecified { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte30")]
    public class CartaPorteMercanciasMercanciaDetalleMercancia30
    {
        private int numPiezasField;

        [XmlAttribute]
        public string UnidadPesoMerc { get; set; }

        [XmlAttribute]
        public decimal PesoBruto { get; set; }

        [XmlAttribute]
        public decimal PesoNeto { get; set; }

        [XmlAttribute]
        public decimal PesoTara { get; set; }

        [XmlAttribute]
        public int NumPiezas { get => numPiezasField; set { numPiezasField = value; NumPiezasSpecified = true; } }

        [XmlIgnore]
        public bool NumPiezasSpecified { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte30")]
    public class CartaPorteMercanciasAutotransporte30
    {
        public CartaPorteMercanciasAutotransporteIdentificacionVehicular30 IdentificacionVehicular { get; set; }

        public CartaPorteMercanciasAutotransporteSeguros30 Seguros { get; set; }

        [XmlArrayItem("Remolque", IsNullable = false)]
        public CartaPorteMercanciasAutotransporteRemolque30[] Remolques { get; set; }

        [XmlAttribute]
        public c_TipoPermiso PermSCT { get; set; }

        [XmlAttribute]
        public string NumPermisoSCT { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte30")]
    public class CartaPorteMercanciasAutotransporteIdentificacionVehicular30
    {
        [XmlAttribute]
        public c_ConfigAutotransporte ConfigVehicular { get; set; }

        [XmlAttribute]
        public decimal PesoBrutoVehicular { get; set; }

        [XmlAttribute]
        public string PlacaVM { get; set; }

        [XmlAttribute]
        public int AnioModeloVM { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte30")]
    public class CartaPorteMercanciasAutotransporteSeguros30
    {
        private decimal primaSeguroField;

        [XmlAttribute]
        public string AseguraRespCivil { get; set; }

        [XmlAttribute]
        public string PolizaRespCivil { get; set; }

        [XmlAttribute]
        public string AseguraMedAmbiente { get; set; }

        [XmlAttribute]
        public string PolizaMedAmbiente { get; set; }

        [XmlAttribute]
        public string AseguraCarga { get; set; }

        [XmlAttribute]
        public string PolizaCarga { get; set; }

        [XmlAttribute]
        public decimal PrimaSeguro { get => primaSeguroField; set { primaSeguroField = value; PrimaSeguroSpecified = true; } }

        [XmlIgnore]
        public bool PrimaSeguroSpecified { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte30")]
    public class CartaPorteMercanciasAutotransporteRemolque30
    {
        [XmlAttribute]
        public c_SubTipoRem SubTipoRem { get; set; }

        [XmlAttribute]
        public string Placa { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte30")]
    public class CartaPorteMercanciasTransporteMaritimo30
    {
        private c_TipoPermiso permSCTField;

        private int anioEmbarcacionField;

        private decimal esloraField;

        private decimal mangaField;

        private decimal caladoField;

        private decimal puntalField;

        [XmlElement("Contenedor")]
        public CartaPorteMercanciasTransporteMaritimoContenedor30[] Contenedor { get; set; }

        [XmlAttribute]
        public c_TipoPermiso PermSCT { get => permSCTField; set { permSCTField = value; PermSCTSpecified = true; } }

        [XmlIgnore]
        public bool PermSCTSpecified { get; set; }

        [XmlAttribute]
        public string NumPermisoSCT { get; set; }

        [XmlAttribute]
        public string NombreAseg { get; set; }

        [XmlAttribute]
        public string NumPolizaSeguro { get; set; }

        [XmlAttribute]
        public c_ConfigMaritima TipoEmbarcacion { get; set; }

        [XmlAttribute]
        public string Matricula { get; set; }

        [XmlAttribute]
        public string NumeroOMI { get; set; }

        [XmlAttribute]
        public int AnioEmbarcacion { get => anioEmbarcacionField; set { anioEmbarcacionField = value; AnioEmbarcacionSpecified = true; } }

        [XmlIgnore]
        public bool AnioEmbarcacionSpecified { get; set; }

        [XmlAttribute]
        public string NombreEmbarc { get; set; }

        [XmlAttribute]
        public c_Pais NacionalidadEmbarc { get; set; }

        [XmlAttribute]
        public decimal UnidadesDeArqBruto { get; set; }

        [XmlAttribute]
        public c_ClaveTipoCarga TipoCarga { get; set; }

        [XmlAttribute]
        public decimal Eslora { get => esloraField; set { esloraField = value; EsloraSpecified = true; } }

        [XmlIgnore]
        public bool EsloraSpecified { get; set; }

        [XmlAttribute]
        public decimal Manga { get => mangaField; set { mangaField = value; MangaSpecified = true; } }

        [XmlIgnore]
        public bool MangaSpecified { get; set; }

        [XmlAttribute]
        public decimal Calado { get => caladoField; set { caladoField = value; CaladoSpecified = true; } }

        [XmlIgnore]
        public bool CaladoSpecified { get; set; }

        [XmlAttribute]
        public decimal Puntal { get => puntalField; set { puntalField = value; PuntalSpecified = true; } }

        [XmlIgnore]
        public bool PuntalSpecified { get; set; }

        [XmlAttribute]
        public string LineaNaviera { get; set; }

        [XmlAttribute]
        public string NombreAgenteNaviero { get; set; }

        [XmlAttribute]
        public string NumAutorizacionNaviero { get; set; }

        [XmlAttribute]
        public string NumViaje { get; set; }

        [XmlAttribute]
        public string NumConocEmbarc { get; set; }

        [XmlAttribute]
        public string PermisoTempNavegacion { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte30")]
    public class CartaPorteMercanciasTransporteMaritimoContenedor30
    {
        private DateTime fechaCertificacionCCPField;

        [XmlArrayItem("RemolqueCCP", IsNullable = false)]
        public CartaPorteMercanciasTransporteMaritimoContenedorRemolqueCCP30[] RemolquesCCP { get; set; }

        [XmlAttribute]
        public c_ContenedorMaritimo TipoContenedor { get; set; }

        [XmlAttribute]
        public string MatriculaContenedor { get; set; }

        [XmlAttribute]
        public string NumPrecinto { get; set; }

        [XmlAttribute]
        public string IdCCPRelacionado { get; set; }

        [XmlAttribute]
        public string PlacaVMCCP { get; set; }

        [XmlIgnore]
        public DateTime FechaCertificacionCCP { get => fechaCertificacionCCPField; set { fechaCertificacionCCPField = value; FechaCertificacionCCPSpecified = true; } }

        [XmlAttribute("FechaCertificacionCCP"), JsonIgnore]
        public string FechaCertificacionCCPFormateadoString { get => FechaCertificacionCCPSpecified ? string.Format("{0}T{1}", FechaCertificacionCCP.ToString("yyyy-MM-dd"), FechaCertificacionCCP.ToString("HH:mm:ss")) : null; set => FechaCertificacionCCP = DateTime.Parse(value); }

        [XmlIgnore]
        public bool FechaCertificacionCCPSpecified { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte30")]
    public class CartaPorteMercanciasTransporteMaritimoContenedorRemolqueCCP30
    {
        [XmlAttribute]
        public c_SubTipoRem SubTipoRemCCP { get; set; }

        [XmlAttribute]
        public string PlacaCCP { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte30")]
    public class CartaPorteMercanciasTransporteAereo30
    {
        private c_Pais residenciaFiscalEmbarcField;

        [XmlAttribute]
        public c_TipoPermiso PermSCT { get; set; }

        [XmlAttribute]
        public string NumPermisoSCT { get; set; }

        [XmlAttribute]
        public string MatriculaAeronave { get; set; }

        [XmlAttribute]
        public string NombreAseg { get; set; }

        [XmlAttribute]
        public string NumPolizaSeguro { get; set; }

        [XmlAttribute]
        public string NumeroGuia { get; set; }

        [XmlAttribute]
        public string LugarContrato { get; set; }

        [XmlAttribute]
        public c_CodigoTransporteAereo CodigoTransportista { get; set; }

        [XmlAttribute]
        public string RFCEmbarcador { get; set; }

        [XmlAttribute]
        public string NumRegIdTribEmbarc { get; set; }

        [XmlAttribute]
        public c_Pais ResidenciaFiscalEmbarc { get => residenciaFiscalEmbarcField; set { residenciaFiscalEmbarcField = value; ResidenciaFiscalEmbarcSpecified = true; } }

        [XmlIgnore]
        public bool ResidenciaFiscalEmbarcSpecified { get; set; }

        [XmlAttribute]
        public string NombreEmbarcador { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte30")]
    public class CartaPorteMercanciasTransporteFerroviario30
    {
        [XmlElement("DerechosDePaso")]
        public CartaPorteMercanciasTransporteFerroviarioDerechosDePaso30[] DerechosDePaso { get; set; }

        [XmlElement("Carro")]
        public CartaPorteMercanciasTransporteFerroviarioCarro30[] Carro { get; set; }

        [XmlAttribute]
        public c_TipoDeServicio TipoDeServicio { get; set; }

        [XmlAttribute]
        public c_TipoDeTrafico TipoDeTrafico { get; set; }

        [XmlAttribute]
        public string NombreAseg { get; set; }

        [XmlAttribute]
        public string NumPolizaSeguro { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte30")]
    public class CartaPorteMercanciasTransporteFerroviarioDerechosDePaso30
    {
        [XmlAttribute]
        public c_DerechosDePaso TipoDerechoDePaso { get; set; }

        [XmlAttribute]
        public decimal KilometrajePagado { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte30")]
    public class CartaPorteMercanciasTransporteFerroviarioCarro30
    {
        [XmlElement("Contenedor")]
        public CartaPorteMercanciasTransporteFerroviarioCarroContenedor30[] Contenedor { get; set; }

        [XmlAttribute]
        public c_TipoCarro TipoCarro { get; set; }

        [XmlAttribute]
        public string MatriculaCarro { get; set; }

        [XmlAttribute]
        public string GuiaCarro { get; set; }

        [XmlAttribute]
        public decimal ToneladasNetasCarro { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte30")]
    public class CartaPorteMercanciasTransporteFerroviarioCarroContenedor30
    {
        [XmlAttribute]
        public c_Contenedor TipoContenedor { get; set; }

        [XmlAttribute]
        public decimal PesoContenedorVacio { get; set; }

        [XmlAttribute]
        public decimal PesoNetoMercancia { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte30")]
    public class CartaPorteTiposFigura30
    {
        private c_Pais residenciaFiscalFiguraField;

        [XmlElement("PartesTransporte")]
        public CartaPorteTiposFiguraPartesTransporte30[] PartesTransporte { get; set; }

        public CartaPorteDomicilio30 Domicilio { get; set; }

        [XmlAttribute]
        public c_FiguraTransporte TipoFigura { get; set; }

        [XmlAttribute]
        public string RFCFigura { get; set; }

        [XmlAttribute]
        public string NumLicencia { get; set; }

        [XmlAttribute]
        public string NombreFigura { get; set; }

        [XmlAttribute]
        public string NumRegIdTribFigura { get; set; }

        [XmlAttribute]
        public c_Pais ResidenciaFiscalFigura { get => residenciaFiscalFiguraField; set { residenciaFiscalFiguraField = value; ResidenciaFiscalFiguraSpecified = true; } }

        [XmlIgnore]
        public bool ResidenciaFiscalFiguraSpecified { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte30")]
    public class CartaPorteTiposFiguraPartesTransporte30
    {
        [XmlAttribute]
        public c_ParteTransporte ParteTransporte { get; set; }
    }
}
