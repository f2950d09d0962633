using RalnoNex.Clases.Sistema;

namespace RalnoNex.Clases
{
  public class ComprobanteObjBase : ObjetoBase<ComprobanteObjBase>
  {
  }
}
