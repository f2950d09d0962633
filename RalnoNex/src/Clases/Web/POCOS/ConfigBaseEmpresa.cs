/*
 * Carries the two integer ids IdUSRV and IdSUC, both defaulting to 0.
 */
namespace RalnoNex.Clases.Web.POCOS
{
  public class ConfigBaseEmpresa
  {
    public int IdUSRV { get; set; }

    public int IdSUC { get; set;}
  }
}
