/*
 * Enumerates trailer body subtypes CTR001 through CTR032, each tagged with a Spanish Description.
 * No member sets a value, so the integers run from 0 upward in declaration order, one below the
 * code suffix: CTR001 is 0 and CTR032 is 31. There are no XmlEnum attributes, so the member name
 * itself is the XML text.
 */
namespace RalnoNex.SAT.v33.CartaPorte20 {
    using System;
    using System.ComponentModel;


    [Serializable]
    public enum c_SubTipoRem {
        /// <summary>
        /// CTR001 has value 0, so an unassigned field of this type already holds it and can't be
        /// told apart from an explicit choice of this subtype.
        /// </summary>
        [Description("Caballete")]
        CTR001,

        [Description("Caja")]
        CTR002,

        [Description("Caja Abierta")]
        CTR003,

        [Description("Caja Cerrada")]
        CTR004,

        [Description("Caja De Recolección Con Cargador Frontal")]
        CTR005,

        [Description("Caja Refrigerada")]
        CTR006,

        [Description("Caja Seca")]
        CTR007,

        [Description("Caja Transferencia")]
        CTR008,

        [Description("Cama Baja o Cuello Ganso")]
        CTR009,

        [Description("Chasis Portacontenedor")]
        CTR010,

        [Description("Convencional De Chasis")]
        CTR011,

        [Description("Equipo Especial")]
        CTR012,

        [Description("Estacas")]
        CTR013,

        [Description("Góndola Madrina")]
        CTR014,

        [Description("Grúa Industrial")]
        CTR015,

        [Description("Grúa ")]
        CTR016,

        [Description("Integral")]
        CTR017,

        [Description("Jaula")]
        CTR018,

        [Description("Media Redila")]
        CTR019,

        [Description("Pallet o Celdillas")]
        CTR020,

        [Description("Plataforma")]
        CTR021,

        [Description("Plataforma Con Grúa")]
        CTR022,

        [Description("Plataforma Encortinada")]
        CTR023,

        [Description("Redilas")]
        CTR024,

        [Description("Refrigerador")]
        CTR025,

        [Description("Revolvedora")]
        CTR026,

        [Description("Semicaja")]
        CTR027,

        [Description("Tanque")]
        CTR028,

        [Description("Tolva")]
        CTR029,

        [Description("Tractor")]
        CTR030,

        [Description("Volteo")]
        CTR031,

        [Description("Volteo Desmontable")]
        CTR032,
    }
}
