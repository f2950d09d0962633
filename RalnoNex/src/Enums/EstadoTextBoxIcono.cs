namespace RalnoNex.Enums
{
    /// <summary>
    /// Icon state of a text box.
    /// </summary>
    public enum EstadoTextBoxIcono
    {
        /// <summary>
        /// Oculta icono.
        /// </summary>
        Ninguno = 0,
        /// <summary>
        /// Inicial.
        /// </summary>
        Inicial = 1,
        /// <summary>
        /// Vacio/Opcional
        /// </summary>
        Vacio = 2,
        /// <summary>
        /// Alerta
        /// </summary>
        Alerta = 3,
        /// <summary>
        /// Error.
        /// </summary>
        Error = 4
    }
}
