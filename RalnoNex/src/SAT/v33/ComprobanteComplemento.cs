using System.Xml;
using System.Xml.Serialization;

namespace RalnoNex.SAT.v33
{
    /// <summary>
    /// Nodo Complemento: cada complemento (timbre, pagos, carta porte...) va como elemento XML
    /// ya serializado en Any.
    /// </summary>
    public class ComprobanteComplemento
    {
        private XmlElement[] anyField;

        [XmlAnyElement]
        public XmlElement[] Any
        {
            get
            {
                return this.anyField;
            }
            set
            {
                this.anyField = value;
            }
        }
    }

    public class ComprobanteAddenda
    {
        private XmlElement[] anyField;

        [XmlAnyElement]
        public XmlElement[] Any
        {
            get
            {
                return this.anyField;
            }
            set
            {
                this.anyField = value;
            }
        }
    }

    /// <summary>
    /// CFDI relacionados; también se lee de las propiedades JSON del comprobante.
    /// </summary>
    public class ComprobanteCfdiRelacionados
    {
        private ComprobanteCfdiRelacionadosCfdiRelacionado[] cfdiRelacionadoField;

        private c_TipoRelacion tipoRelacionField;

        [XmlElement("CfdiRelacionado")]
        public ComprobanteCfdiRelacionadosCfdiRelacionado[] CfdiRelacionado
        {
            get
            {
                return this.cfdiRelacionadoField;
            }
            set
            {
                this.cfdiRelacionadoField = value;
            }
        }

        [XmlAttribute]
        public c_TipoRelacion TipoRelacion
        {
            get
            {
                return this.tipoRelacionField;
            }
            set
            {
                this.tipoRelacionField = value;
            }
        }
    }

    public class ComprobanteCfdiRelacionadosCfdiRelacionado
    {
        private string uUIDField;

        [XmlAttribute]
        public string UUID
        {
            get
            {
                return this.uUIDField;
            }
            set
            {
                this.uUIDField = value;
            }
        }
    }
}
