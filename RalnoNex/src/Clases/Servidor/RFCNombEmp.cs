namespace RalnoNex.Clases.Servidor
{
    /// <summary>
    /// RFC y nombre de una empresa
    /// </summary>
    public class RFCNombEmp
    {
        public string RFC { get; set; }
        public string Nombre { get; set; }

        /// <summary>
        /// Example: Nombre "Acme", RFC "XAXX010101000" gives "Acme [XAXX010101000]"; a null part
        /// renders as empty.
        /// </summary>
        public string Descripcion { get => string.Format("{0} [{1}]", Nombre, RFC); }
    }
}
