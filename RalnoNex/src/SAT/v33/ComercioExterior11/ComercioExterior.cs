using System;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace RalnoNex.SAT.v33.ComercioExterior11
{
    /// <summary>
    /// Complemento de Comercio Exterior 1.1. Se lee del JSON del comprobante y se escribe como
    /// cce11:ComercioExterior; Complemento.cs lo reconoce por el nombre del tipo. Las claves de
    /// domicilio (colonia, municipio, estado, código postal) van como texto.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/ComercioExterior11")]
    [XmlRoot(Namespace = "http://www.sat.gob.mx/ComercioExterior11", IsNullable = false)]
    public class ComercioExterior
    {
        private c_MotivoTraslado motivoTrasladoField;

        private c_ClavePedimento claveDePedimentoField;

        private int certificadoOrigenField;

        private c_INCOTERM incotermField;

        private int subdivisionField;

        private decimal tipoCambioUSDField;

        private decimal totalUSDField;

        public ComercioExterior()
        {
            Version = "1.1";
        }

        public ComercioExteriorEmisor Emisor { get; set; }

        [XmlElement("Propietario")]
        public ComercioExteriorPropietario[] Propietario { get; set; }

        public ComercioExteriorReceptor Receptor { get; set; }

        [XmlElement("Destinatario")]
        public ComercioExteriorDestinatario[] Destinatario { get; set; }

        [XmlArrayItem("Mercancia", IsNullable = false)]
        public ComercioExteriorMercancia[] Mercancias { get; set; }

        [XmlAttribute]
        public string Version { get; set; }

        [XmlAttribute]
        public c_MotivoTraslado MotivoTraslado { get => motivoTrasladoField; set { motivoTrasladoField = value; MotivoTrasladoSpecified = true; } }

        [XmlIgnore]
        public bool MotivoTrasladoSpecified { get; set; }

        [XmlAttribute]
        public c_TipoOperacion TipoOperacion { get; set; }

        [XmlAttribute]
        public c_ClavePedimento ClaveDePedimento { get => claveDePedimentoField; set { claveDePedimentoField = value; ClaveDePedimentoSpecified = true; } }

        [XmlIgnore]
        public bool ClaveDePedimentoSpecified { get; set; }

        [XmlAttribute]
        public int CertificadoOrigen { get => certificadoOrigenField; set { certificadoOrigenField = value; CertificadoOrigenSpecified = true; } }

        [XmlIgnore]
        public bool CertificadoOrigenSpecified { get; set; }

        [XmlAttribute]
        public string NumCertificadoOrigen { get; set; }

        [XmlAttribute]
        public string NumeroExportadorConfiable { get; set; }

        [XmlAttribute]
        public c_INCOTERM Incoterm { get => incotermField; set { incotermField = value; IncotermSpecified = true; } }

        [XmlIgnore]
        public bool IncotermSpecified { get; set; }

        [XmlAttribute]
        public int Subdivision { get => subdivisionField; set { subdivisionField = value; SubdivisionSpecified = true; } }

        [XmlIgnore]
        public bool SubdivisionSpecified { get; set; }

        [XmlAttribute]
        public string Observaciones { get; set; }

        [XmlAttribute]
        public decimal TipoCambioUSD { get => tipoCambioUSDField; set { tipoCambioUSDField = value; TipoCambioUSDSpecified = true; } }

        [XmlIgnore]
        public bool TipoCambioUSDSpecified { get; set; }

        [XmlAttribute]
        public decimal TotalUSD { get => totalUSDField; set { totalUSDField = value; TotalUSDSpecified = true; } }

        [XmlIgnore]
        public bool TotalUSDSpecified { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/ComercioExterior11")]
    public class ComercioExteriorEmisor
    {
        public ComercioExteriorDomicilio Domicilio { get; set; }

        [XmlAttribute]
        public string Curp { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/ComercioExterior11")]
    public class ComercioExteriorDomicilio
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
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/ComercioExterior11")]
    public class ComercioExteriorPropietario
    {
        [XmlAttribute]
        public string NumRegIdTrib { get; set; }

        [XmlAttribute]
        public c_Pais ResidenciaFiscal { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/ComercioExterior11")]
    public class ComercioExteriorReceptor
    {
        public ComercioExteriorDomicilio Domicilio { get; set; }

        [XmlAttribute]
        public string NumRegIdTrib { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/ComercioExterior11")]
    public class ComercioExteriorDestinatario
    {
        [XmlElement("Domicilio")]
        public ComercioExteriorDomicilio[] Domicilio { get; set; }

        [XmlAttribute]
        public string NumRegIdTrib { get; set; }

        [XmlAttribute]
        public string Nombre { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/ComercioExterior11")]
    public class ComercioExteriorMercancia
    {
        private decimal cantidadAduanaField;

        private c_UnidadAduana unidadAduanaField;

        private decimal valorUnitarioAduanaField;

        [XmlElement("DescripcionesEspecificas")]
        public ComercioExteriorMercanciaDescripcionesEspecificas[] DescripcionesEspecificas { get; set; }

        [XmlAttribute]
        public string NoIdentificacion { get; set; }

        [XmlAttribute]
        public string FraccionArancelaria { get; set; }

        [XmlAttribute]
        public decimal CantidadAduana { get => cantidadAduanaField; set { cantidadAduanaField = value; CantidadAduanaSpecified = true; } }

        [XmlIgnore]
        public bool CantidadAduanaSpecified { get; set; }

        [XmlAttribute]
        public c_UnidadAduana UnidadAduana { get => unidadAduanaField; set { unidadAduanaField = value; UnidadAduanaSpecified = true; } }

        [XmlIgnore]
        public bool UnidadAduanaSpecified { get; set; }

        [XmlAttribute]
        public decimal ValorUnitarioAduana { get => valorUnitarioAduanaField; set { valorUnitarioAduanaField = value; ValorUnitarioAduanaSpecified = true; } }

        [XmlIgnore]
        public bool ValorUnitarioAduanaSpecified { get; set; }

        [XmlAttribute]
        public decimal ValorDolares { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/ComercioExterior11")]
    public class ComercioExteriorMercanciaDescripcionesEspecificas
    {
        [XmlAttribute]
        public string Marca { get; set; }

        [XmlAttribute]
        public string Modelo { get; set; }

        [XmlAttribute]
        public string SubModelo { get; set; }

        [XmlAttribute]
        public string NumeroSerie { get; set; }
    }
}
