/*
 * Plain data holder for an allowed server: an id, full and short names, and a server type.
 */
using RalnoNex.Enums;

namespace RalnoNex.Clases.Sistema
{
    public class ServidorPermitidoRENDALOR
    {
        public int Id { get; set; }
        public string Nombre { get; set; }
        public string NombreCorto { get; set; }
        public TipoServidorPermitidoRENDALOR TipoServidor { get; set; }
    }
}
