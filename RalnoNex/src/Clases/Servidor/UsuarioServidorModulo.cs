/*
 * Holds a module JSON string for a server user and overrides the base persistence methods. Saving
 * calls the base save with synchronisation forced off and always reports 0. Both delete methods
 * return false. Lookup by user id is delegated to SEFELServidor, while lookup by Guid returns
 * null.
 */
using System;
using RalnoNex.Clases.Sistema;
using RalnoNex.Enums;
using static RalnoNex.DAO.BDManager;

namespace RalnoNex.Clases.Servidor
{
    public class UsuarioServidorModulo : ObjetoBase<UsuarioServidor>
    {
        string modulosJson;

        public string ModulosJson
        {
            get { return modulosJson; }
            set { modulosJson = value; }
        }

        public string EstatusDescripcion
        {
            get 
            {
                // Recomputed from Estatus on every read; nothing is cached.
                return UtileriasCore.DescripcionEnum<Estatus>(Estatus);
            }
        }

        #region Métodos

        public UsuarioServidorModulo()
        {
            
        }

        /// <summary>
        /// Always passes false to the base save, whatever esSincronizacion holds, and always
        /// returns 0 instead of the base result.
        /// </summary>
        public override int Guardar(bool esSincronizacion = false)
        {
            base.Guardar(false);
            return 0;
        }

        /// <summary>
        /// Returns false without doing anything else.
        /// </summary>
        public override bool Eliminar()
        {
            return false;
        }

        public override NombreTipoTabla ObtenerTabla()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Delegates to SEFELServidor; what comes back for an unknown id depends on that call.
        /// </summary>
        public static UsuarioServidorModulo BuscarPorIdUsuarioServidor(int idUsuarioServidorCargar)
        {
            return SEFELServidor.UsuarioServidorModulo.BuscarPorIdUsuarioServidor(idUsuarioServidorCargar);
        }

        /// <summary>
        /// Static overload, separate from the instance Eliminar; it returns false for every id.
        /// </summary>
        public static bool Eliminar(int idUsuarioEliminar)
        {
            return false;
        }

        #endregion

        /// <summary>
        /// Returns null for any Guid, so callers must handle null.
        /// </summary>
        public static UsuarioServidor BuscarPorGuid(Guid guid)
        {

            return null;
        }
    }

}
