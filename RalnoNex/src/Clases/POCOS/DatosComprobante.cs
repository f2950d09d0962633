/*
 * Summarizes one fiscal document: its id, UUID, series and folio, the emitter and receiver RFC,
 * the total kept as a string, and its document type.
 */
using RalnoNex.Clases.Sistema;

namespace RalnoNex.Clases.POCOS
{
    public class DatosComprobante
    {
        public int Id { get; set; }

        public string UUID { get; set; }

        public string Serie { get; set; }

        public string Folio { get; set; }

        public string EmisorRFC { get; set; }

        public string ReceptorRFC { get; set; }

        public string Total { get; set; }

        public Enums.TipoDocumento TipoDocumento { get; set; }
    }
}
