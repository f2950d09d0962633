using RalnoNex.Enums;

namespace RalnoNex.Clases.Servidor
{
    /// <summary>
    /// Precio específico de un servicio para un usuario servidor (UsuarioServidorServicioPrecioEspecifico)
    /// </summary>
    public class PrecioEspecificoServico
    {
        public TipoServicioRENDALOR TipoServicio { get; }
        public int IdPlugin { get; }
        public decimal? PrecioUnitario { get; }

        public PrecioEspecificoServico(TipoServicioRENDALOR tipoServicio, int idPlugin, decimal? precioUnitario)
        {
            TipoServicio = tipoServicio;
            IdPlugin = idPlugin;
            PrecioUnitario = precioUnitario;
        }
    }
}
