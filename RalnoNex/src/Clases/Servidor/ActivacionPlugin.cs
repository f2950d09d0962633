/*
 * Names a Plugin together with the Lite and SoloMovil boolean options.
 */
using RalnoNex.Enums;

namespace RalnoNex.Clases.Servidor
{
    public class ActivacionPlugin
    {
        public Plugin Plugin { get; set; }
        public bool Lite { get; set; }
        public bool SoloMovil { get; set; }
    }
}
