/*
 * Extra notice settings that NotaAvisoBase stores as JSON. The constructor starts IdPluginAplica
 * as an empty list rather than null.
 */
using System.Collections.Generic;

namespace RalnoNex.Clases.POCOS
{
    public class PropiedadesJsonNotaAviso
    {
        public List<int> IdPluginAplica { get; set; }
        public PropiedadesJsonNotaAviso()
        {
            IdPluginAplica = new List<int>();
        }
        public int Ancho { get; set; }
        public int Alto { get; set; }
    }
}
