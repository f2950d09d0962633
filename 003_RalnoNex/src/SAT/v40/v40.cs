namespace RalnoNex.SAT.v40 {
    using System.ComponentModel;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.sat.gob.mx/sitio_internet/cfd/catalogos")]
    public enum c_Exportacion {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("01")]
        [System.ComponentModel.DescriptionAttribute("No aplica")]
        Item01,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("02")]
        [System.ComponentModel.DescriptionAttribute("Definitiva con clave A1")]
        Item02,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("03")]
        [System.ComponentModel.DescriptionAttribute("Temporal")]
        Item03,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("04")]
        [System.ComponentModel.DescriptionAttribute("Definitiva con clave distinta a A1 o cuando no existe enajenación en términos " +
            "del CFF")]
        Item04,
    }

    /// <remarks/>
    public enum c_ObjetoImp {

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("01")]
        [System.ComponentModel.DescriptionAttribute("No objeto de impuesto.")]
        Item01,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("02")]
        [System.ComponentModel.DescriptionAttribute("Sí objeto de impuesto.")]
        Item02,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("03")]
        [System.ComponentModel.DescriptionAttribute("Sí objeto del impuesto y no obligado al desglose.")]
        Item03,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("04")]
        [System.ComponentModel.DescriptionAttribute("Sí objeto del impuesto y no causa impuesto.")]
        Item04,
    }
}
