/*
 * Stores one receiver's FTP login: server URL, user, password and passive-mode flag, plus status,
 * last update time, soft-delete flag and server user.
 */
using System;

namespace RalnoNex.Clases.POCOS
{
    public class ReceptorCredencialFTP
    {
        public int Id { get; set; }

        public Guid Guid { get; set; }

        public string URL { get; set; }

        public string Usuario { get; set; }

        public string Contrasenia { get; set; }

        public bool ModoPasivo { get; set; }

        public byte IdEstatus { get; set; }

        public DateTime FechaActualizacion { get; set; }

        public bool Eliminado { get; set; }

        public int IdUsuarioServidor { get; set; }
    }
}
