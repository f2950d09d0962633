/*
 * Declares ComprobanteObjBase as an ObjetoBase specialised on its own type, overriding only
 * ObtenerTabla.
 */
using RalnoNex.Clases.Sistema;

namespace RalnoNex.Clases
{
  public class ComprobanteObjBase : ObjetoBase<ComprobanteObjBase>
  {
    public override NombreTipoTabla ObtenerTabla()
    {
      throw new System.NotImplementedException();
    }
  }
}
