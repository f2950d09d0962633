using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using RalnoNex.Clases.Sistema;
using Data = RalnoNex.DAO.BDManager.SEFELServidor.RegistroTimbre;

namespace RalnoNex.Clases.Servidor
{
    /// <summary>
    /// Clase que representa un registro de timbre
    /// </summary>
    public class RegistroTimbre : ObjetoBase<RegistroTimbre>
    {
        private UsuarioServidor usuarioServidor;
        private RalnoNex.Clases.UsuarioServidorOrden usuarioServidorOrden;
        private Enums.PAC pAC;
        private int timbresAdquiridos;
        private DateTime fechaAdquisicion;

        /// <summary>
        /// Obtiene o establece el cliente servidor registrado por el usuario
        /// </summary>
        [Required(ErrorMessage = "Usuario de servidor requerido no proporcionado.")]
        public UsuarioServidor UsuarioServidor { get => usuarioServidor; set => usuarioServidor = value; }
        /// <summary>
        /// Obtiene o establece la objeto de usuario con la cantidad de timbres adquiridos
        /// </summary>
        public UsuarioServidorOrden Orden { get => usuarioServidorOrden; set => usuarioServidorOrden = value; }
        /// <summary>
        /// Obtiene o establece el PAC a través del cual se adquirieron el registro de timbre
        /// </summary>
        public Enums.PAC PAC { get => pAC; set => pAC = value; }
        /// <summary>
        /// Obtiene o establece la cantidad de timbres adquiridos
        /// </summary>
        [Required(ErrorMessage = "Timbres adquiridos no proporcionado.")]
        [Range(1, int.MaxValue, ErrorMessage = "Cantidad de timbres adquiridos de usuario inválido")]
        public int TimbresAdquiridos { get => timbresAdquiridos; set => timbresAdquiridos = value; }
        public DateTime FechaAdquisicion { get => fechaAdquisicion; set => fechaAdquisicion = value; }

        public string EstatusDescripcion { get => UtileriasCore.DescripcionEnum(Estatus); }
        public string PACDescripcion { get => UtileriasCore.DescripcionEnum(PAC); }

        public RegistroTimbre() : base()
        {
            Estatus = Enums.Estatus.Activo;
            Eliminado = false;
        }

        /// <summary>
        /// esSincronizacion is passed only to the data layer; base.Guardar() is always called with
        /// its default. Returns the Id assigned by the data layer and stores it on this object.
        /// </summary>
        public override int Guardar(bool esSincronizacion = false)
        {
            base.Guardar();
            Id = Data.Guardar(this, esSincronizacion);
            return Id;
        }

        public override bool Eliminar()
        {
            // Deletion is delegated by Id only, so an unsaved record (Id not yet assigned) depends
            // on how the data layer treats that value.
            return Data.Eliminar(Id);
        }

        public override NombreTipoTabla ObtenerTabla()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// idUsuarioServidor = 0 is passed through unchanged; how it filters is decided by the data
        /// layer.
        /// </summary>
        public static List<RegistroTimbre> ObtenerListaUltimos(int numRegistros, int idUsuarioServidor = 0)
        {
            return Data.ObtenerListaUltimos(numRegistros, idUsuarioServidor);
        }

        public static int ObtenerIdPorIdOrden(int idOrden)
        {
            return Data.ObtenerIdPorIdOrden(idOrden);
        }

        /// <summary>
        /// Devuelve la cuenta de registros de timbre de un usuario
        /// </summary>
        /// <param name="idUsuarioServidor">Identificador de usuario</param>
        /// <returns>Cuenta de registros de timbre</returns>
        public static int ObtenerConta(int idUsuarioServidor)
        {
            return Data.ObtenerConta(idUsuarioServidor);
        }
    }
}
