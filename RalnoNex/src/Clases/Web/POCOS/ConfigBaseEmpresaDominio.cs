/*
 * Holds the same two ids as ConfigBaseEmpresa plus Dominio, without inheriting from it.
 */
namespace RalnoNex.Clases.Web.POCOS
{
  public class ConfigBaseEmpresaDominio
  {
    public int IdUSRV { get; set; }

    public int IdSUC { get; set; }

    public string Dominio { get; set; }
  }
}
