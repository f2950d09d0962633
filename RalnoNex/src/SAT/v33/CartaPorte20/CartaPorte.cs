using System;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace RalnoNex.SAT.v33.CartaPorte20
{
    /// <summary>
    /// Complemento Carta Porte 2.0. Se lee del JSON del comprobante (JPreComplemento) y se escribe
    /// dentro del Complemento como cartaporte20:CartaPorte; Complemento.cs lo reconoce por el nombre
    /// del tipo, que debe quedar "CartaPorte". Los atributos opcionales de tipo valor se escriben sólo
    /// si se les asignó algo (la asignación enciende su ...Specified); las fechas se escriben
    /// yyyy-MM-ddTHH:mm:ss por su gemelo de texto, que no pasa por el JSON.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte20")]
    [XmlRoot(Namespace = "http://www.sat.gob.mx/CartaPorte20", IsNullable = false)]
    public class CartaPorte
    {
        private CartaPorteEntradaSalidaMerc entradaSalidaMercField;

        private c_Pais paisOrigenDestinoField;

        private c_CveTransporte viaEntradaSalidaField;

        private decimal totalDistRecField;

        public CartaPorte()
        {
            Version = "2.0";
        }

        [XmlArrayItem("Ubicacion", IsNullable = false)]
        public CartaPorteUbicacion[] Ubicaciones { get; set; }

        public CartaPorteMercancias Mercancias { get; set; }

        [XmlArrayItem("TiposFigura", IsNullable = false)]
        public CartaPorteTiposFigura[] FiguraTransporte { get; set; }

        [XmlAttribute]
        public string Version { get; set; }

        [XmlAttribute]
        public CartaPorteTranspInternac TranspInternac { get; set; }

        [XmlAttribute]
        public CartaPorteEntradaSalidaMerc EntradaSalidaMerc { get => entradaSalidaMercField; set { entradaSalidaMercField = value; EntradaSalidaMercSpecified = true; } }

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
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte20")]
    public class CartaPorteUbicacion
    {
        private c_Pais residenciaFiscalField;

        private CartaPorteUbicacionNavegacionTrafico navegacionTraficoField;

        private c_TipoEstacion tipoEstacionField;

        private decimal distanciaRecorridaField;

        public CartaPorteDomicilio Domicilio { get; set; }

        [XmlAttribute]
        public CartaPorteUbicacionTipoUbicacion TipoUbicacion { get; set; }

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
        public CartaPorteUbicacionNavegacionTrafico NavegacionTrafico { get => navegacionTraficoField; set { navegacionTraficoField = value; NavegacionTraficoSpecified = true; } }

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
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte20")]
    public class CartaPorteDomicilio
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
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte20")]
    public class CartaPorteMercancias
    {
        private decimal pesoNetoTotalField;

        private decimal cargoPorTasacionField;

        [XmlElement("Mercancia")]
        public CartaPorteMercanciasMercancia[] Mercancia { get; set; }

        public CartaPorteMercanciasAutotransporte Autotransporte { get; set; }

        public CartaPorteMercanciasTransporteMaritimo TransporteMaritimo { get; set; }

        public CartaPorteMercanciasTransporteAereo TransporteAereo { get; set; }

        public CartaPorteMercanciasTransporteFerroviario TransporteFerroviario { get; set; }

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
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte20")]
    public class CartaPorteMercanciasMercancia
    {
        private CartaPorteMercanciasMercanciaMaterialPeligroso materialPeligrosoField;

        private decimal valorMercanciaField;

        private c_Moneda monedaField;

        [XmlElement("Pedimentos")]
        public CartaPorteMercanciasMercanciaPedimentos[] Pedimentos { get; set; }

        [XmlElement("GuiasIdentificacion")]
        public CartaPorteMercanciasMercanciaGuiasIdentificacion[] GuiasIdentificacion { get; set; }

        [XmlElement("CantidadTransporta")]
        public CartaPorteMercanciasMercanciaCantidadTransporta[] CantidadTransporta { get; set; }

        public CartaPorteMercanciasMercanciaDetalleMercancia DetalleMercancia { get; set; }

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
        public CartaPorteMercanciasMercanciaMaterialPeligroso MaterialPeligroso { get => materialPeligrosoField; set { materialPeligrosoField = value; MaterialPeligrosoSpecified = true; } }

        [XmlIgnore]
        public bool MaterialPeligrosoSpecified { get; set; }

        [XmlAttribute]
        public string CveMaterialPeligroso { get; set; }

        [XmlAttribute]
        public string Embalaje { get; set; }

        [XmlAttribute]
        public string DescripEmbalaje { get; set; }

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
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte20")]
    public class CartaPorteMercanciasMercanciaPedimentos
    {
        [XmlAttribute]
        public string Pedimento { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte20")]
    public class CartaPorteMercanciasMercanciaGuiasIdentificacion
    {
        [XmlAttribute]
        public string NumeroGuiaIdentificacion { get; set; }

        [XmlAttribute]
        public string DescripGuiaIdentificacion { get; set; }

        [XmlAttribute]
        public decimal PesoGuiaIdentificacion { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte20")]
    public class CartaPorteMercanciasMercanciaCantidadTransporta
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
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte20")]
    public class CartaPorteMercanciasMercanciaDetalleMercancia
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
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte20")]
    public class CartaPorteMercanciasAutotransporte
    {
        public CartaPorteMercanciasAutotransporteIdentificacionVehicular IdentificacionVehicular { get; set; }

        public CartaPorteMercanciasAutotransporteSeguros Seguros { get; set; }

        [XmlArrayItem("Remolque", IsNullable = false)]
        public CartaPorteMercanciasAutotransporteRemolque[] Remolques { get; set; }

        [XmlAttribute]
        public c_TipoPermiso PermSCT { get; set; }

        [XmlAttribute]
        public string NumPermisoSCT { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte20")]
    public class CartaPorteMercanciasAutotransporteIdentificacionVehicular
    {
        [XmlAttribute]
        public c_ConfigAutotransporte ConfigVehicular { get; set; }

        [XmlAttribute]
        public string PlacaVM { get; set; }

        [XmlAttribute]
        public int AnioModeloVM { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte20")]
    public class CartaPorteMercanciasAutotransporteSeguros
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
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte20")]
    public class CartaPorteMercanciasAutotransporteRemolque
    {
        [XmlAttribute]
        public c_SubTipoRem SubTipoRem { get; set; }

        [XmlAttribute]
        public string Placa { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte20")]
    public class CartaPorteMercanciasTransporteMaritimo
    {
        private c_TipoPermiso permSCTField;

        private int anioEmbarcacionField;

        private decimal esloraField;

        private decimal mangaField;

        private decimal caladoField;

        [XmlElement("Contenedor")]
        public CartaPorteMercanciasTransporteMaritimoContenedor[] Contenedor { get; set; }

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
        public string NumCertITC { get; set; }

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
        public string LineaNaviera { get; set; }

        [XmlAttribute]
        public string NombreAgenteNaviero { get; set; }

        [XmlAttribute]
        public string NumAutorizacionNaviero { get; set; }

        [XmlAttribute]
        public string NumViaje { get; set; }

        [XmlAttribute]
        public string NumConocEmbarc { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte20")]
    public class CartaPorteMercanciasTransporteMaritimoContenedor
    {
        [XmlAttribute]
        public string MatriculaContenedor { get; set; }

        [XmlAttribute]
        public c_ContenedorMaritimo TipoContenedor { get; set; }

        [XmlAttribute]
        public string NumPrecinto { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte20")]
    public class CartaPorteMercanciasTransporteAereo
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
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte20")]
    public class CartaPorteMercanciasTransporteFerroviario
    {
        [XmlElement("DerechosDePaso")]
        public CartaPorteMercanciasTransporteFerroviarioDerechosDePaso[] DerechosDePaso { get; set; }

        [XmlElement("Carro")]
        public CartaPorteMercanciasTransporteFerroviarioCarro[] Carro { get; set; }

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
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte20")]
    public class CartaPorteMercanciasTransporteFerroviarioDerechosDePaso
    {
        [XmlAttribute]
        public c_DerechosDePaso TipoDerechoDePaso { get; set; }

        [XmlAttribute]
        public decimal KilometrajePagado { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte20")]
    public class CartaPorteMercanciasTransporteFerroviarioCarro
    {
        [XmlElement("Contenedor")]
        public CartaPorteMercanciasTransporteFerroviarioCarroContenedor[] Contenedor { get; set; }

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
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte20")]
    public class CartaPorteMercanciasTransporteFerroviarioCarroContenedor
    {
        [XmlAttribute]
        public c_Contenedor TipoContenedor { get; set; }

        [XmlAttribute]
        public decimal PesoContenedorVacio { get; set; }

        [XmlAttribute]
        public decimal PesoNetoMercancia { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte20")]
    public class CartaPorteTiposFigura
    {
        private c_Pais residenciaFiscalFiguraField;

        [XmlElement("PartesTransporte")]
        public CartaPorteTiposFiguraPartesTransporte[] PartesTransporte { get; set; }

        public CartaPorteDomicilio Domicilio { get; set; }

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
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte20")]
    public class CartaPorteTiposFiguraPartesTransporte
    {
        [XmlAttribute]
        public c_ParteTransporte ParteTransporte { get; set; }
    }
}
