/*
 * Extra event settings that Evento serializes to and from PropiedadesJsonStr. JSON fields that are
 * missing leave numbers at 0 and strings null.
 */
namespace RalnoNex.Clases.Servidor
{
    public class PropiedadesJsonEvento
    {
        public string MensajeAntesVencimiento { get; set; }
        public string MensajeVencimiento { get; set; }
        public int DiasAntesVencimientoNotificacion { get; set; }
        public string IconoVencido { get; set; }
        public string IconoAntesVencimiento { get; set; }
        public int AnchoPopup { get; set; }
        public int AltoPopup { get; set; }
    }
}
