/*
 * Numbers fifteen regions from 1 to 15, so the default value 0 matches no member. Description
 * attributes hold display text with accents and spaces. Antofagasta, Atacama and Coquimbo have no
 * Description attribute, and their display text is whatever DescripcionEnum produces for a plain
 * name.
 */
using System.ComponentModel;

namespace RalnoNex.Enums
{
    public enum CapitalesChile
    {
        [Description("Tarapacá")] Tarapaca = 1,
        Antofagasta = 2,
        Atacama = 3,
        Coquimbo = 4,
        [Description("Valparaíso")]
        Valparaiso = 5,
        [Description("Metropolitana de Santiago")]
        MetropolitanaDeSantiago = 6,
        [Description("El Libertador General Bernardo O'Higgins")]
        ElLibertadorGeneralBernardoOHiggins = 7,
        [Description("El Maule")]
        ElMaule = 8,
        [Description("El Bio bío")]
        ElBiobio = 9,
        [Description("La Araucanía")]
        LaAraucania = 10,
        [Description("Los Lagos")]
        LosLagos = 11,
        [Description("Aisén del General Carlos Ibáñez del Campo")]
        AisenDelGeneralCarlosIbanezDelCampo = 12,
        [Description("Magallanes y la Antártica Chilena")]
        MagallanesYLaAntarticaChilena = 13,
        [Description("Los Ríos")]
        LosRios = 14,
        [Description("Arica y Parinacota")]
        AricaYParinacota = 15
    }
}
