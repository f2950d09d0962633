
/*
 * Declares an empty property holder for a server user's CRM account.
 */
namespace RalnoNex.Clases.POCOS.Servidor
{
    public class PropiedadesJsonUsuarioServidorAccountCRM
    {
    }
}
