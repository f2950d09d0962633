/*
 * Builds the connection string for the RENDALORServidor database, inserting a password fetched at
 * call time, and returns whatever ConstantesDAO.ApuntarServidorBD makes of it.
 */
using PelraNor;

namespace PelraNor.Clases.Sistema
{
    public static class Configuracion
    {
        public static string CadenaConexion()
        {
            string password = RalnoNex.Clases.Sistema.Constantes.ObtenerContraseniaRendalorServidor();

            return VELDEVAN.Clases.ConstantesDAO.ApuntarServidorBD("Data Source=dbserver.example;Initial Catalog=RENDALORServidor;Integrated Security=False;Persist Security Info=True;User ID=dbuser@dbserver;Password=\"" + password + "\";Connect Timeout=30");
        }
    }
}
