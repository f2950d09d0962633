using System;
using System.ComponentModel;

namespace RalnoNex.SAT.v33.CartaPorte20
{
    [Serializable()]
    public enum c_ConfigAutotransporte
    {
        /// <summary>
        /// Camión Unitario (2 llantas en el eje delantero y 4 llantas en el eje trasero)
        /// </summary>
        [Description("Camión Unitario (2 llantas en el eje delantero y 4 llantas en el eje trasero)")]
        C2,

        /// <summary>
        /// Camión Unitario (2 llantas en el eje delantero y 6 o 8 llantas en los dos ejes traseros)
        /// </summary>
        [Description("Camión Unitario (2 llantas en el eje delantero y 6 o 8 llantas en los dos ejes traseros)")]
        C3,

        /// <summary>
        /// Camión-Remolque (6 llantas en el camión y 8 llantas en remolque)
        /// </summary>
        [Description("Camión-Remolque (6 llantas en el camión y 8 llantas en remolque)")]
        C2R2,

        /// <summary>
        /// Camión-Remolque (10 llantas en el camión y 8 llantas en remolque)
        /// </summary>
        [Description("Camión-Remolque (10 llantas en el camión y 8 llantas en remolque)")]
        C3R2,

        /// <summary>
        /// Camión-Remolque (6 llantas en el camión y 12 llantas en remolque)
        /// </summary>
        [Description("Camión-Remolque (6 llantas en el camión y 12 llantas en remolque)")]
        C2R3,

        /// <summary>
        /// Camión-Remolque (10 llantas en el camión y 12 llantas en remolque)
        /// </summary>
        [Description("Camión-Remolque (10 llantas en el camión y 12 llantas en remolque)")]
        C3R3,

        /// <summary>
        /// Tractocamión Articulado (6 llantas en el tractocamión, 4 llantas en el semirremolque)
        /// </summary>
        [Description("Tractocamión Articulado (6 llantas en el tractocamión, 4 llantas en el semirremolque)")]
        T2S1,

        /// <summary>
        /// Tractocamión Articulado (6 llantas en el tractocamión, 8 llantas en el semirremolque)
        /// </summary>
        [Description("Tractocamión Articulado (6 llantas en el tractocamión, 8 llantas en el semirremolque)")]
        T2S2,

        /// <summary>
        /// Tractocamión Articulado (6 llantas en el tractocamión, 12 llantas en el semirremolque)
        /// </summary>
        [Description("Tractocamión Articulado (6 llantas en el tractocamión, 12 llantas en el semirremolque)")]
        T2S3,

        /// <summary>
        /// Tractocamión Articulado (10 llantas en el tractocamión, 4 llantas en el semirremolque)
        /// </summary>
        [Description("Tractocamión Articulado (10 llantas en el tractocamión, 4 llantas en el semirremolque)")]
        T3S1,

        /// <summary>
        /// Tractocamión Articulado (10 llantas en el tractocamión, 8 llantas en el semirremolque)
        /// </summary>
        [Description("Tractocamión Articulado (10 llantas en el tractocamión, 8 llantas en el semirremolque)")]
        T3S2,

        /// <summary>
        /// Tractocamión Articulado (10 llantas en el tractocamión, 12 llantas en el semirremolque)
        /// </summary>
        [Description("Tractocamión Articulado (10 llantas en el tractocamión, 12 llantas en el semirremolque)")]
        T3S3,

        /// <summary>
        /// Tractocamión Semirremolque-Remolque (6 llantas en el tractocamión, 4 llantas en el semirremolque y 8 llantas en el remolque)
        /// </summary>
        [Description("Tractocamión Semirremolque-Remolque (6 llantas en el tractocamión, 4 llantas en el semirremolque y 8 llantas en el remolque)")]
        T2S1R2,

        /// <summary>
        /// Tractocamión Semirremolque-Remolque (6 llantas en el tractocamión, 8 llantas en el semirremolque y 8 llantas en el remolque)
        /// </summary>
        [Description("Tractocamión Semirremolque-Remolque (6 llantas en el tractocamión, 8 llantas en el semirremolque y 8 llantas en el remolque)")]
        T2S2R2,

        /// <summary>
        /// Tractocamión Semirremolque-Remolque (6 llantas en el tractocamión, 4 llantas en el semirremolque y 12 llantas en el remolque)
        /// </summary>
        [Description("Tractocamión Semirremolque-Remolque (6 llantas en el tractocamión, 4 llantas en el semirremolque y 12 llantas en el remolque)")]
        T2S1R3,

        /// <summary>
        /// Tractocamión Semirremolque-Remolque (10 llantas en el tractocamión, 4 llantas en el semirremolque y 8 llantas en el remolque)
        /// </summary>
        [Description("Tractocamión Semirremolque-Remolque (10 llantas en el tractocamión, 4 llantas en el semirremolque y 8 llantas en el remolque)")]
        T3S1R2,

        /// <summary>
        /// Tractocamión Semirremolque-Remolque (10 llantas en el tractocamión, 4 llantas en el semirremolque y 12 llantas en el remolque)
        /// </summary>
        [Description("Tractocamión Semirremolque-Remolque (10 llantas en el tractocamión, 4 llantas en el semirremolque y 12 llantas en el remolque)")]
        T3S1R3,

        /// <summary>
        /// Tractocamión Semirremolque-Remolque (10 llantas en el tractocamión, 8 llantas en el semirremolque y 8 llantas en el remolque)
        /// </summary>
        [Description("Tractocamión Semirremolque-Remolque (10 llantas en el tractocamión, 8 llantas en el semirremolque y 8 llantas en el remolque)")]
        T3S2R2,

        /// <summary>
        /// Tractocamión Semirremolque-Remolque (10 llantas en el tractocamión, 8 llantas en el semirremolque y 12 llantas en el remolque)
        /// </summary>
        [Description("Tractocamión Semirremolque-Remolque (10 llantas en el tractocamión, 8 llantas en el semirremolque y 12 llantas en el remolque)")]
        T3S2R3,

        /// <summary>
        /// Tractocamión Semirremolque-Remolque (10 llantas en el tractocamión, 8 llantas en el semirremolque y 16 llantas en el remolque)
        /// </summary>
        [Description("Tractocamión Semirremolque-Remolque (10 llantas en el tractocamión, 8 llantas en el semirremolque y 16 llantas en el remolque)")]
        T3S2R4,

        /// <summary>
        /// Tractocamión Semirremolque-Semirremolque (6 llantas en el tractocamión, 8 llantas en el semirremolque delantero y 8 llantas en el semirremolque trasero)
        /// </summary>
        [Description("Tractocamión Semirremolque-Semirremolque (6 llantas en el tractocamión, 8 llantas en el semirremolque delantero y 8 llantas en el semirremolque trasero)")]
        T2S2S2,

        /// <summary>
        /// Tractocamión Semirremolque-Semirremolque (10 llantas en el tractocamión, 8 llantas en el semirremolque delantero y 8 llantas en el semirremolque trasero)
        /// </summary>
        [Description("Tractocamión Semirremolque-Semirremolque (10 llantas en el tractocamión, 8 llantas en el semirremolque delantero y 8 llantas en el semirremolque trasero)")]
        T3S2S2,

        /// <summary>
        /// Tractocamión Semirremolque-Semirremolque (10 llantas en el tractocamión, 12 llantas en el semirremolque delantero y 8 llantas en el semirremolque trasero)
        /// </summary>
        [Description("Tractocamión Semirremolque-Semirremolque (10 llantas en el tractocamión, 12 llantas en el semirremolque delantero y 8 llantas en el semirremolque trasero)")]
        T3S3S2,

        /// <summary>
        /// Especializado de Voluminoso
        /// </summary>
        [Description("Especializado de Voluminoso")]
        OTROEV,

        /// <summary>
        /// Especializado de Gran Peso
        /// </summary>
        [Description("Especializado de Gran Peso")]
        OTROEGP,

        /// <summary>
        /// Servicio de Grúas
        /// </summary>
        [Description("Servicio de Grúas")]
        OTROSG,

        /// <summary>
        /// Vehículo ligero de carga (2 llantas en el eje delantero y 2 llantas en el eje trasero)
        /// </summary>
        [Description("Vehículo ligero de carga (2 llantas en el eje delantero y 2 llantas en el eje trasero)")]
        VL,

        /// <summary>
        /// Especializado de carga Voluminosa y/o Gran Peso
        /// </summary>
        [Description("Especializado de carga Voluminosa y/o Gran Peso")]
        OTROEVGP,

        /// <summary>
        /// Grúa de Pluma Tipo A
        /// </summary>
        [Description("Grúa de Pluma Tipo A")]
        GPLUTA,

        /// <summary>
        /// Grúa de Pluma Tipo B
        /// </summary>
        [Description("Grúa de Pluma Tipo B")]
        GPLUTB,

        /// <summary>
        /// Grúa de Pluma Tipo C
        /// </summary>
        [Description("Grúa de Pluma Tipo C")]
        GPLUTC,

        /// <summary>
        /// Grúa de Pluma Tipo D
        /// </summary>
        [Description("Grúa de Pluma Tipo D")]
        GPLUTD,

        /// <summary>
        /// Grúa de Plataforma Tipo A
        /// </summary>
        [Description("Grúa de Plataforma Tipo A")]
        GPLATA,

        /// <summary>
        /// Grúa de Plataforma Tipo B
        /// </summary>
        [Description("Grúa de Plataforma Tipo B")]
        GPLATB,

        /// <summary>
        /// Grúa de Plataforma Tipo C
        /// </summary>
        [Description("Grúa de Plataforma Tipo C")]
        GPLATC,

        /// <summary>
        /// Grúa de Plataforma Tipo D
        /// </summary>
        [Description("Grúa de Plataforma Tipo D")]
        GPLATD,
    }
}
