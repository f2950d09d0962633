/*
 * Tracks the timbres a user has left with one PAC, identified by id and Guid, with a status byte,
 * last update time and soft-delete flag.
 */
using System;

namespace RalnoNex.Clases.POCOS.Servidor
{
    public class UsuarioServidorTimbre
    {
        #region Propiedades

        public int Id { get; set; }

        public Guid Guid { get; set; }

        public int IdUsuario { get; set; }

        public byte IdPAC { get; set; }

        public int TimbresRestantes { get; set; }
       
        public byte IdEstatus { get; set; }
      
        public DateTime FechaActualizacion { get; set; }

        public bool Eliminado { get; set; }
       
        #endregion        
    }
}
