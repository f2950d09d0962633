/*
 * Pairs a TipoVariableApp kind with its value stored as text.
 */
using RalnoNex.Enums;

namespace RalnoNex.Clases.POCOS
{
    public class VariableApp
    {
        public TipoVariableApp TipoVariable { get; set; }
        public string Valor { get; set; }
    }
}
