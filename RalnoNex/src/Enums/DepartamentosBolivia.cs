/*
 * Nine departments numbered from 0, so Beni is the default value. Description attributes add
 * accents and spaces where the name lacks them.
 */
using System.ComponentModel;

namespace RalnoNex.Enums
{
    public enum DepartamentosBolivia
    {
        Beni = 0,
        Chuquisaca = 1,
        Cochabamba = 2,
        [Description("La Paz")]
        LaPaz = 3,
        Oruro = 4,
        Pando = 5,
        [Description("Potosí")]
        Potosi = 6,
        [Description("Santa Cruz")]
        SantaCruz = 7,
        Tarija = 8
    }
}
