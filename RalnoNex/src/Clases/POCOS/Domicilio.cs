/*
 * An address held as plain strings with no validation: street, exterior and interior numbers,
 * reference, postal code, and country, state, municipality, locality and colonia. Each of these
 * last five has a C_ field beside its text field.
 */
namespace RalnoNex.Clases.POCOS
{
    public class Domicilio
    {
        public string C_Pais { get; set; }
        public string C_Estado { get; set; }
        public string CodigoPostal { get; set; }
        public string C_Colonia { get; set; }
        public string Pais { get; set; }
        public string Estado { get; set; }
        public string Municipio { get; set; }
        public string C_Municipio { get; set; }
        public string Referencia { get; set; }
        public string Localidad { get; set; }
        public string C_Localidad { get; set; }
        public string Colonia { get; set; }
        public string Calle { get; set; }
        public string NoExterior { get; set; }
        public string NoInterior { get; set; }
    }
}
