/*
 * Adds extension methods: DateTime to an XML date-time string through XmlConvert, and enum values
 * to descriptions through UtileriasCore.
 */
using System;
using System.Xml;

namespace RalnoNex.Clases.Sistema
{
    public static class Extensiones
    {
        public static string AFechaXml(this DateTime fecha)
        {
            return XmlConvert.ToString(fecha);
        }

        public static string DescripcionEnum(this Enum valor)
        {
            return UtileriasCore.DescripcionEnum(valor);
        }
    }
}
