/*
 * Plain name, RFC, address and email strings for a company, with no validation.
 */
namespace RalnoNex.Clases.POCOS
{
    public class DatosEmpresaFirmaContrato
    {
        public string Nombre { get; set; }
        public string RFC { get; set; }
        public string Direccion { get; set; }
        public string Correo { get; set; }
    }
}
