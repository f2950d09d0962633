using System;
using System.Xml.Serialization;
using Newtonsoft.Json;
using RalnoNex.SAT.v33.ComercioExterior11;

namespace RalnoNex.SAT.v40.ComercioExterior20
{
    // Nodos de ComercioExterior20 (propietario, receptor, destinatario y mercancías).

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/ComercioExterior20")]
    public class ComercioExteriorPropietario20
    {
        [XmlAttribute]
        public string NumRegIdTrib { get; set; }

        [XmlAttribute]
        public v33.c_Pais ResidenciaFiscal { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/ComercioExterior20")]
    public class ComercioExteriorReceptor20
    {
        public ComercioExteriorDomicilio20 Domicilio { get; set; }

        [XmlAttribute]
        public string NumRegIdTrib { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/ComercioExterior20")]
    public class ComercioExteriorDestinatario20
    {
        [XmlElement("Domicilio")]
        public ComercioExteriorDomicilio20[] Domicilio { get; set; }

        [XmlAttribute]
        public string NumRegIdTrib { get; set; }

        [XmlAttribute]
        public string Nombre { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/ComercioExterior20")]
    public class ComercioExteriorDomicilio20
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
        public v33.c_Pais Pais { get; set; }

        [XmlAttribute]
        public string CodigoPostal { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/ComercioExterior20")]
    public class ComercioExteriorMercancia20
    {
        private decimal cantidadAduanaField;

        private c_UnidadAduana unidadAduanaField;

        private decimal valorUnitarioAduanaField;

        [XmlElement("DescripcionesEspecificas")]
        public ComercioExteriorMercanciaDescripcionesEspecificas20[] DescripcionesEspecificas { get; set; }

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
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/ComercioExterior20")]
    public class ComercioExteriorMercanciaDescripcionesEspecificas20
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
