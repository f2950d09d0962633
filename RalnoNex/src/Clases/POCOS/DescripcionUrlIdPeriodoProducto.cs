/*
 * Display data for a product id, filled by ActivacionBase.ObtenerDescripcionPeriodoUrlProducto.
 * All four values are plain strings.
 */
namespace RalnoNex.Clases.POCOS
{
    public class DescripcionUrlIdPeriodoProducto
    {
        public string IdProducto { get; set; }
        public string Descripcion { get; set; }
        public string UrlImagen { get; set; }
        public string PeriodoLicencia { get; set; }

        public DescripcionUrlIdPeriodoProducto() { }
    }
}
