namespace RalnoNex.SAT.v33.CartaPorte20 {
    using System;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;


    [Serializable]
    [GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [XmlTypeAttribute(Namespace="http://www.sat.gob.mx/sitio_internet/cfd/catalogos/CartaPorte")]
    public enum c_TipoDeServicio {
        TS01,

        TS02,

        TS03,

        TS04,
    }
}
