/*
 * XmlEnum makes the member serialize as the text 01010101; Description carries its readable label.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace RalnoNex.SAT.v33
{
    [XmlType(Namespace = "http://www.sat.gob.mx/sitio_internet/cfd/catalogos")]
    public enum c_ClaveProdServ
    {
        //No existe en el catálogo
        [XmlEnum("01010101")]
        [Description("No existe en el catálogo")]
        Item01010101,

    }
}
