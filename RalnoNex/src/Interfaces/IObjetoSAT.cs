/*
 * Implementers return a SAT object, optionally for a requested version.
 */
namespace RalnoNex.Interfaces
{
    public interface IObjetoSAT
    {
        object ObtenerObjetoSAT(decimal? version = null);
    }
}
