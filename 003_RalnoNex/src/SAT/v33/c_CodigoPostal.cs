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
        Item00000
    }
}
