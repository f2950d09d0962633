/*
 * Lists permit kinds by code, each with a Spanish Description of what the permit covers. By their
 * descriptions, the TPAF codes are road freight permits, TPTM01 is a temporary cabotage navigation
 * permit, TPTA01 to TPTA04 are air service permits, and TPXX00 is a permit outside the catalog.
 * There are no XmlEnum attributes, so member names are the serialized text, and values are
 * implicit from 0 in declaration order.
 */
namespace RalnoNex.SAT.v33.CartaPorte20 {
    using System;
    using System.ComponentModel;


    [Serializable]
    public enum c_TipoPermiso {
        /// <summary>
        /// TPAF01 has value 0, so it is what any unset field of this type holds by default.
        /// </summary>
        [Description("Autotransporte Federal de carga general.")]
        TPAF01,

        [Description("Transporte privado de carga.")]
        TPAF02,

        [Description("Autotransporte Federal de Carga Especializada de materiales y residuos peligrosos.")]
        TPAF03,

        [Description("Transporte de automóviles sin rodar en vehículo tipo góndola.")]
        TPAF04,

        [Description("Transporte de carga de gran peso y/o volumen de hasta 90 toneladas.")]
        TPAF05,

        [Description("Transporte de carga especializada de gran peso y/o volumen de más 90 toneladas.")]
        TPAF06,

        [Description("Transporte Privado de materiales y residuos peligrosos.")]
        TPAF07,

        [Description("Autotransporte internacional de carga de largo recorrido.")]
        TPAF08,

        [Description("Autotransporte internacional de carga especializada de materiales y residuos peligrosos de largo recorrido.")]
        TPAF09,

        [Description("Autotransporte Federal de Carga General cuyo ámbito de aplicación comprende la franja fronteriza con Estados Unidos.")]
        TPAF10,

        [Description("Autotransporte Federal de Carga Especializada cuyo ámbito de aplicación comprende la franja fronteriza con Estados Unidos.")]
        TPAF11,

        [Description("Servicio auxiliar de arrastre en las vías generales de comunicación.")]
        TPAF12,

        [Description("Servicio auxiliar de servicios de arrastre, arrastre y salvamento, y depósito de vehículos en las vías generales de comunicación.")]
        TPAF13,

        [Description("Servicio de paquetería y mensajería en las vías generales de comunicación.")]
        TPAF14,

        [Description("Transporte especial para el tránsito de grúas industriales con peso máximo de 90 toneladas.")]
        TPAF15,

        [Description("Servicio federal para empresas arrendadoras servicio público federal.")]
        TPAF16,

        [Description("Empresas trasladistas de vehículos nuevos.")]
        TPAF17,

        [Description("Empresas fabricantes o distribuidoras de vehículos nuevos.")]
        TPAF18,

        [Description("Autorización expresa para circular en los caminos y puentes de jurisdicción federal con configuraciones de tractocamión doblemente articulado.")]
        TPAF19,

        /// <summary>
        /// TPAF20 ends the road-permit group at value 19, so for every TPAF member the code suffix
        /// is one above the integer.
        /// </summary>
        [Description("Autotransporte Federal de Carga Especializada de fondos y valores.")]
        TPAF20,

        /// <summary>
        /// TPTM01 gets value 20 only by position, so from here on the suffix says nothing about the
        /// integer, and casting an int to this enum selects by position, not by code.
        /// </summary>
        [Description("Permiso temporal para navegación de cabotaje")]
        TPTM01,

        /// <summary>
        /// TPTA01 to TPTA04 take values 21 to 24 in order.
        /// </summary>
        [Description("Concesión y/o autorización para el servicio regular nacional y/o internacional para empresas mexicanas")]
        TPTA01,

        [Description("Permiso para el servicio aéreo regular de empresas extranjeras")]
        TPTA02,

        [Description("Permiso para el servicio nacional e internacional no regular de fletamento")]
        TPTA03,

        [Description("Permiso para el servicio nacional e internacional no regular de taxi aéreo")]
        TPTA04,

        /// <summary>
        /// TPXX00 is declared last with value 25; its description marks it as the entry for permits
        /// absent from the catalog.
        /// </summary>
        [Description("Permiso no contemplado en el catálogo.")]
        TPXX00,
    }
}
