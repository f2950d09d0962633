/*
 * Lists the transport unit kinds PT01 to PT12. Each kind carries a Spanish display name in its
 * Description attribute. There are no XmlEnum attributes, so XmlSerializer writes each value as
 * its member name.
 */
namespace RalnoNex.SAT.v33.CartaPorte20 {
    using System;
    using System.ComponentModel;


    [Serializable]
    public enum c_ParteTransporte {
        [Description("Camión unitario")]
        PT01,

        [Description("Camión")]
        PT02,

        [Description("Tractocamión")]
        PT03,

        [Description("Remolque")]
        PT04,

        [Description("Semirremolque")]
        PT05,

        [Description("Vehículo ligero de carga")]
        PT06,

        [Description("Grúa")]
        PT07,

        [Description("Aeronave")]
        PT08,

        [Description("Barco o buque")]
        PT09,

        [Description("Carro o vagón")]
        PT10,

        [Description("Contenedor")]
        PT11,

        [Description("Locomotora")]
        PT12,
    }
}
