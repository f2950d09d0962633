/*
 * Maps station kinds to the XML codes 01 to 03 through XmlEnum; the Item prefix is there because
 * C# identifiers cannot start with a digit.
 */
namespace RalnoNex.SAT.v33.CartaPorte20 {
    using System;
    using System.ComponentModel;
    using System.Xml.Serialization;


    [Serializable]
    public enum c_TipoEstacion {
        [Description("01 - Origen Nacional")]
        [XmlEnum("01")]
        Item01,

        [Description("02 - Intermedia")]
        [XmlEnum("02")]
        Item02,

        [Description("03 - Destino Final Nacional")]
        [XmlEnum("03")]
        Item03,
    }
}
