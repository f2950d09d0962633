using RalnoNex.Enums;

namespace RalnoNex.Clases.Servidor
{
    /// <summary>
    /// Timbres restantes de un usuario servidor con un PAC
    /// </summary>
    public class PACTimbresRestantes
    {
        public PAC PAC { get; set; }
        public int TimbresRestantes { get; set; }
    }
}
