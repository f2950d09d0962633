/*
 * Stores one emitter's login for a PAC, identified by id and Guid, with a status byte, last update
 * time, soft-delete flag and owning server user.
 */
using System;

namespace RalnoNex.Clases.POCOS
{
    public class EmisorCredencial
    {
        public int Id { get; set; }

        public Guid Guid { get; set; }
        
        public byte IdPAC { get; set; }
        
        public string Usuario { get; set; }
        
        public string Contrasenia { get; set; }

        public byte IdEstatus { get; set; }
        
        public DateTime FechaActualizacion { get; set; }
        
        public bool Eliminado { get; set; }
        
        public int IdUsuarioServidor { get; set; }
    }
}
