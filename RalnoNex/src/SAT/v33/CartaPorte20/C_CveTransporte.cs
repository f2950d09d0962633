/*
 * Lists five transport codes, each pairing a readable Description label with an XmlEnum value, so
 * XML carries only the two-digit code.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace RalnoNex.SAT.v33.CartaPorte20
{
    [Serializable()]
    public enum c_CveTransporte
    {

        /// <summary>
        /// Item01 is written and read in XML as "01", not as its member name.
        /// </summary>
        [Description("01 - Autotransporte Federal")]
        [XmlEnum("01")]
        Item01,

        [Description("02 - Transporte Marítimo")]
        [XmlEnum("02")]
        Item02,

        [Description("03 - Transporte Aéreo")]
        [XmlEnum("03")]
        Item03,

        [Description("04 - Transporte Ferroviario")]
        [XmlEnum("04")]
        Item04,

        [Description("05 - Ducto")]
        [XmlEnum("05")]
        Item05,
    }
}
