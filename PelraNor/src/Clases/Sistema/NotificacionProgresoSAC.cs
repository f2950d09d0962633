/*
 * A plain data carrier for one progress update, holding an identifier, title, message and
 * percentage, and flags marking the final update and whether an error occurred.
 */
using PelraNor.Enums;

namespace PelraNor.Clases.Sistema
{
    public class NotificacionProgresoSAC
    {
        public string Identificador { get; set; }
        public string Mensaje { get; set; }
        public decimal Porcentaje { get; set; }
        public bool EsFinalizacion { get; set; }
        public bool HuboError { get; set; }
        public string Titulo { get; set; }
    }
}
