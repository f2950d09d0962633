/*
 * Links a tax record to one of its ImpuestoTraslado entries, scoped by server user.
 */
using System.Xml.Serialization;

namespace RalnoNex.Clases.POCOS
{
    public class Impuesto_ImpuestoTraslado
    {
        public int Id { get; set; }

        public int IdImpuesto { get; set; }

        public int IdImpuestoTraslado { get; set; }

        public int IdUsuarioServidor { get; set; }
    }
}
