/*
 * Holds one row linking a comprobante to a complemento, scoped by a server-user id.
 */
using System.Xml.Serialization;

namespace RalnoNex.Clases.POCOS
{
    public class Comprobante_Complemento
    {
        public int Id { get; set; }

        public int IdComprobante { get; set; }

        public int IdUsuarioServidor { get; set; }
    }
}
