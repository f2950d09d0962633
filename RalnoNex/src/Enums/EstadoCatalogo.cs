namespace RalnoNex.Enums
{
    /// <summary>
    /// Catalog screen mode.
    /// </summary>
    public enum EstadoCatalogo
    {
        /// <summary>
        /// Habilita solo controles para consultar.
        /// </summary>
        Consulta = 0,
        /// <summary>
        /// Se crea o modifica el elemento.
        /// </summary>
        Nuevo = 1,
        /// <summary>
        /// Se modifica el elemento existente.
        /// </summary>
        Modificacion = 2
    }
}
