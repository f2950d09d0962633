/*
 * Holds net prices used for timbre registration: monthly license prices for three license kinds,
 * and prices for one, 1000 and 10000 timbres.
 */
namespace RalnoNex.Clases.POCOS
{
    public class PropiedadesJsonRegistroTimbres
    {

        public decimal PrecioLicenciaSEFELPOSMesNeto { get; set; }
        public decimal PrecioLicenciaSEFELRESTMesNeto { get; set; }
        public decimal PrecioLicenciaSEFELPOSMovilMesNeto { get; set; }
        public decimal PrecioTimbreNeto { get; set; }
        public decimal Precio1000TimbresNeto { get; set; }
        public decimal Precio10000TimbresNeto { get; set; }       
    }
}
