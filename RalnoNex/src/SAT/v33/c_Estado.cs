using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace RalnoNex.SAT.v33
{
    /// <summary>
    /// Estados de México con su clave del SAT como nombre del miembro: es lo que se escribe en el
    /// XML y lo que Enum.TryParse lee del catálogo c_EstadoSAT.
    /// </summary>
    [XmlType(Namespace = "http://www.sat.gob.mx/sitio_internet/cfd/catalogos")]
    [Serializable]
    public enum c_Estado
    {
        [Description("Aguascalientes")]
        AGU,

        [Description("Baja California")]
        BCN,

        [Description("Baja California Sur")]
        BCS,

        [Description("Campeche")]
        CAM,

        [Description("Chiapas")]
        CHP,

        [Description("Chihuahua")]
        CHH,

        [Description("Ciudad de México")]
        CMX,

        [Description("Coahuila")]
        COA,

        [Description("Colima")]
        COL,

        [Description("Ciudad de México")]
        DIF,

        [Description("Durango")]
        DUR,

        [Description("Guanajuato")]
        GUA,

        [Description("Guerrero")]
        GRO,

        [Description("Hidalgo")]
        HID,

        [Description("Jalisco")]
        JAL,

        [Description("Estado de México")]
        MEX,

        [Description("Michoacán")]
        MIC,

        [Description("Morelos")]
        MOR,

        [Description("Nayarit")]
        NAY,

        [Description("Nuevo León")]
        NLE,

        [Description("Oaxaca")]
        OAX,

        [Description("Puebla")]
        PUE,

        [Description("Querétaro")]
        QUE,

        [Description("Quintana Roo")]
        ROO,

        [Description("San Luis Potosí")]
        SLP,

        [Description("Sinaloa")]
        SIN,

        [Description("Sonora")]
        SON,

        [Description("Tabasco")]
        TAB,

        [Description("Tamaulipas")]
        TAM,

        [Description("Tlaxcala")]
        TLA,

        [Description("Veracruz")]
        VER,

        [Description("Yucatán")]
        YUC,

        [Description("Zacatecas")]
        ZAC,
    }
}
