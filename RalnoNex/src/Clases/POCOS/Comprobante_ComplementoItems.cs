/*
 * Links a complemento to one item, storing the item's kind as text along with a server-user id.
 */
using System.Xml.Serialization;

namespace RalnoNex.Clases.POCOS
{
    public class Comprobante_ComplementoItems
    {
        public int Id { get; set; }

        public int IdComplemento { get; set; }

        public int IdItem { get; set; }

        public string TipoItem { get; set; }

        public int IdUsuarioServidor { get; set; }
    }
}
