using RalnoNex.DAO;
using RalnoNex.Enums;
using Data = RalnoNex.DAO.BDManager.SEFELServidor.Activacion;

namespace RalnoNex.Clases.Servidor
{
    /// <summary>
    /// Activación (licencia) de un plugin para un usuario servidor, registrada en UsuarioServidorActivacion
    /// </summary>
    public class Activacion : ActivacionBase
    {
        /// <summary>
        /// Orden de pago con la que se adquirió la activación
        /// </summary>
        public UsuarioServidorOrden Orden { get; set; }

        /// <summary>
        /// Guarda la activación; cada guardado inserta un registro nuevo
        /// </summary>
        /// <returns>Id de la activación</returns>
        public override int Guardar(bool esSincronizacion = false)
        {
            base.Guardar(esSincronizacion);
            Id = Data.Guardar(this);
            return Id;
        }

        /// <summary>
        /// Obtiene el id de la activación registrada con la orden dada, 0 si no hay
        /// </summary>
        public static int ObtenerIdPorIdOrden(int idOrden)
        {
            return Data.ObtenerIdPorIdOrden(idOrden);
        }

        /// <summary>
        /// Obtiene la última activación del plugin para el usuario servidor, null si no hay
        /// </summary>
        public static Activacion ObtenerUltima(int idUsuarioServidor, int idPlugin)
        {
            return Data.ObtenerUltima(idUsuarioServidor, idPlugin);
        }

        /// <summary>
        /// Devuelve la cuenta de activaciones del plugin para el usuario servidor
        /// </summary>
        public static int ObtenerConta(int idUsuarioServidor, Plugin pluginAplica)
        {
            return Data.ObtenerConta(idUsuarioServidor, pluginAplica);
        }
    }
}
