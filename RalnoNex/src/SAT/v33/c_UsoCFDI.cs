using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace RalnoNex.SAT.v33
{
    /// <summary>
    /// Uso del CFDI. Los nombres de los miembros son las claves del SAT y son lo que se escribe en
    /// el XML. Los usos de 3.3 van primero y los que agregó el 4.0 (S01, CP01, CN01) al final, para
    /// no mover el valor entero de los que ya se guardaban.
    /// </summary>
    [XmlType(Namespace = "http://www.sat.gob.mx/sitio_internet/cfd/catalogos")]
    [Serializable]
    public enum c_UsoCFDI
    {
        [Description("Adquisición de mercancías")]
        G01,

        [Description("Devoluciones, descuentos o bonificaciones")]
        G02,

        [Description("Gastos en general")]
        G03,

        [Description("Construcciones")]
        I01,

        [Description("Mobiliario y equipo de oficina por inversiones")]
        I02,

        [Description("Equipo de transporte")]
        I03,

        [Description("Equipo de computo y accesorios")]
        I04,

        [Description("Dados, troqueles, moldes, matrices y herramental")]
        I05,

        [Description("Comunicaciones telefónicas")]
        I06,

        [Description("Comunicaciones satelitales")]
        I07,

        [Description("Otra maquinaria y equipo")]
        I08,

        [Description("Honorarios médicos, dentales y gastos hospitalarios")]
        D01,

        [Description("Gastos médicos por incapacidad o discapacidad")]
        D02,

        [Description("Gastos funerales")]
        D03,

        [Description("Donativos")]
        D04,

        [Description("Intereses reales efectivamente pagados por créditos hipotecarios (casa habitación)")]
        D05,

        [Description("Aportaciones voluntarias al SAR")]
        D06,

        [Description("Primas por seguros de gastos médicos")]
        D07,

        [Description("Gastos de transportación escolar obligatoria")]
        D08,

        [Description("Depósitos en cuentas para el ahorro, primas que tengan como base planes de pensiones")]
        D09,

        [Description("Pagos por servicios educativos (colegiaturas)")]
        D10,

        [Description("Por definir")]
        P01,

        [Description("Sin efectos fiscales")]
        S01,

        [Description("Pagos")]
        CP01,

        [Description("Nómina")]
        CN01,
    }
}
