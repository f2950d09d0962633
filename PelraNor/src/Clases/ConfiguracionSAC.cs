/*
 * Holds local settings as plain properties: an app identifier, a start mode, two version ids, an
 * optional timestamp, an install path, an admin string, the current app id, a debug flag and
 * per-app config entries.
 */
using PelraNor.Clases.POCOS;
using RalnoNex.Enums;
using System;
using System.Collections.Generic;

namespace PelraNor.Clases
{
    public class ConfiguracionSAC
    {
        public IdentificadorApp IdentificadorApp { get; set; }
        public ModoInicioSAC ModoInicio { get; set; }
        public int IdUltimaVersionInstalada { get; set; }
        public int IdUltimaVersionIgnorada { get; set; }
        public DateTime? UltimoRecordarMasTardePulsado { get; set; }
        public string RutaInstalacion { get; set; }
        public string PassAdmin { get; set; }
        public int IdAppInfoActual { get; set; }
        public List<ConfigAppInfoLocal> ConfigsApps { get; set; }
        public bool Debug { get; set; }

        /// <summary>
        /// Creates an empty list so ConfigsApps is non-null after construction.
        /// </summary>
        public ConfiguracionSAC()
        {
            ConfigsApps = new List<ConfigAppInfoLocal>();
        }
    }
}
