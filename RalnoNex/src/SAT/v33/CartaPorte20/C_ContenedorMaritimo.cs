/*
 * Enumerates codes CM001 through CM009; without XmlEnum, XML serialization writes each member name
 * unchanged.
 */
using System;

namespace RalnoNex.SAT.v33.CartaPorte20
{
    [Serializable()]
    public enum c_ContenedorMaritimo
    {
        CM001,
        CM002,
        CM003,
        CM004,
        CM005,
        CM006,
        CM007,
        CM008,
        CM009,
    }
}
