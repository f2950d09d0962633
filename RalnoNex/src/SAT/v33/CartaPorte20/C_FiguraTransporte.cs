/*
 * Lists four transport-figure roles, each shown through its Description and written to XML as a
 * two-digit code.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace RalnoNex.SAT.v33.CartaPorte20
{
    [Serializable()]
    public enum c_FiguraTransporte
    {

        /// <summary>
        /// In XML this is "01", not "Item01".
        /// </summary>
        [Description("Operador")]
        [XmlEnum("01")]
        Item01,

        [Description("Propietario")]
        [XmlEnum("02")]
        Item02,

        [Description("Arrendador")]
        [XmlEnum("03")]
        Item03,

        [Description("Notificado")]
        [XmlEnum("04")]
        Item04,
    }
}
