/*
 * Represents an application user: constructors set defaults, enum descriptions are exposed as
 * text, and saving, deleting and lookups by id, by name and password, or by GUID are passed to
 * BDManager.SEFEL.Usuario.
 */
using System;
using System.ComponentModel.DataAnnotations;
using RalnoNex.Clases.Sistema;
using RalnoNex.DAO;
using RalnoNex.Enums;
using RalnoNex.Interfaces;

namespace RalnoNex.Clases
{
    public class Usuario : UsuarioBase
    {
        public string TipoUsuarioDescripcion
        {
            get
            {
                return UtileriasCore.DescripcionEnum(this.TipoUsuario);
            }
        }

        public string EstatusDescripcion
        {
            get
            {
                return UtileriasCore.DescripcionEnum(this.Estatus);
            }
        }

        public override NombreTipoTabla ObtenerTabla()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Empty name, password and full name, with user type Consulta.
        /// </summary>
        public Usuario()
            : this(string.Empty, string.Empty, string.Empty, TipoUsuario.Consulta)
        {
        }

        /// <summary>
        /// New users always start active and not deleted, whatever the arguments.
        /// </summary>
        public Usuario(string nombre, string contrasenia, string nombreCompleto, Enums.TipoUsuario tipoUsuario)
        {
            this.Nombre = nombre;
            this.Contrasenia = contrasenia;
            this.TipoUsuario = tipoUsuario;
            this.NombreCompleto = nombreCompleto;
            this.Estatus = Enums.Estatus.Activo;//Activo Por default
            this.Eliminado = false;
        }

        public override void Cargar(int idObjeto)
        {
            throw new NotImplementedException();
        }

        public override int Guardar(bool esSincronizacion = false)
        {
            // The base save runs first, with false, before the DAO stores the user and returns the
            // Id that is assigned back.
            base.Guardar(false);

            this.Id = BDManager.SEFEL.Usuario.Guardar(this, esSincronizacion);
            return this.Id;
        }

        public override bool Eliminar()
        {
            return BDManager.SEFEL.Usuario.Eliminar(this.Id);
        }

        new public static Usuario Buscar(int idUsuarioCargar)
        {
            return BDManager.SEFEL.Usuario.BuscarPorId(idUsuarioCargar);
        }

        /// <summary>
        /// The lookup is limited to one server user id, and by default only active and non-deleted
        /// users can match.
        /// </summary>
        public static Usuario BuscarPorNombreYContraseniaUsrServidor(int idUsuarioServidor,string usuario, string contrasenia, bool soloActivos = true, bool descartarEliminados = true)
        {
            return BDManager.SEFEL.Usuario.BuscarPorNombreYContraseniaUsrServidor(idUsuarioServidor, usuario, contrasenia, soloActivos, descartarEliminados);
        }

        public static Usuario BuscarPorGuid(int idUsuarioServidor, Guid guidUsuario)
        {
            return BDManager.SEFEL.Usuario.BuscarPorGuid(idUsuarioServidor, guidUsuario);
        }
    }
}
