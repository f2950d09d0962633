/*
 * Three values from 0 to 2. Desarrollo, being zero, is the default.
 */
namespace RalnoNex.Enums
{
    public enum Entorno
    {
        Desarrollo = 0,
        Produccion = 1,
        Demo = 2
    }
}
