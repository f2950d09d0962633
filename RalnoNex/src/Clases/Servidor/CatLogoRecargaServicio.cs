using System;

namespace RalnoNex.Clases.Servidor
{
    /// <summary>
    /// Logo de un servicio de recarga (catálogo CatLogoRecargaServicio)
    /// </summary>
    public class CatLogoRecargaServicio
    {
        public int Id { get; set; }
        public string Nombre { get; set; }
        /// <summary>
        /// Nombres de los servicios a los que aplica el logo
        /// </summary>
        public string NombresAplica { get; set; }
        /// <summary>
        /// Imagen del logo en base 64
        /// </summary>
        public string LogoBase64 { get; set; }
        public DateTime FechaActualizacion { get; set; }
        public bool Eliminado { get; set; }
    }
}
