namespace VELDEVAN.Base
{
    /// <summary>
    /// Describe una columna de una tabla: su nombre en la BD y el nombre de la propiedad que le
    /// corresponde en el objeto de negocio
    /// Ejemplo: new Columna("IdEstatus", "Estatus")
    /// </summary>
    public class Columna
    {
        /// <summary>
        /// Nombre de la columna en la tabla
        /// </summary>
        public string Nombre { get; }

        /// <summary>
        /// Nombre de la propiedad en el objeto de negocio
        /// </summary>
        public string NombreEnObjetoNegocio { get; }

        /// <summary>
        /// Constructor de la clase Columna
        /// </summary>
        /// <param name="nombre">Nombre de la columna en la tabla</param>
        /// <param name="nombreEnObjetoNegocio">Nombre de la propiedad en el objeto de negocio, si es nulo es el mismo de la columna</param>
        public Columna(string nombre, string nombreEnObjetoNegocio = null)
        {
            Nombre = nombre;
            NombreEnObjetoNegocio = nombreEnObjetoNegocio ?? nombre;
        }
    }
}
