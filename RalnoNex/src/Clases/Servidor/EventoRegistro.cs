/*
 * One dated entry of an Evento, linked by IdEvento. Evento reads Atendido and Eliminado from the
 * entries whose date matches its own.
 */
using System;

namespace RalnoNex.Clases.Servidor
{
    public class EventoRegistro
    {
        public int Id { get; set; }
        public Guid GuidUsuarioServidor { get; set; }
        public int IdEvento { get; set; }
        public DateTime Fecha { get; set; }
        public bool Atendido { get; set; }
        public bool Eliminado { get; set; }
        public string Observaciones { get; set; }
        public EventoRegistro() { }
    }
}
