using System;
using System.Xml.Serialization;

namespace RalnoNex.SAT.v33
{
    [Serializable]
    [XmlType(Namespace = "http://www.sat.gob.mx/sitio_internet/cfd/catalogos")]
    public enum c_CodigoPostal
    {
        /// <summary>
        /// The code is written as text, so its leading zeros are kept.
        /// </summary>
        [XmlEnum("00000")]
        Item00000,

        // Claves del catálogo de muestra (Resources/c_CodigoPostalSAT.txt); el valor es el número de
        // la clave, que es lo que da Enum.TryParse al leerla.
        [XmlEnum("06700")]
        Item06700 = 6700,

        [XmlEnum("37160")]
        Item37160 = 37160,

        [XmlEnum("38000")]
        Item38000 = 38000
    }
}
