using Newtonsoft.Json;
using RalnoNex.Clases.POCOS;
using System.Collections.Generic;
using System.IO;

namespace PelraNor.Clases.POCOS
{
    /// <summary>
    /// Configuración local de una app en esta máquina (ConfiguracionSAC.ConfigsApps), usada por el
    /// administrador de versiones: carpetas, solución a compilar y comandos seleccionados.
    /// </summary>
    public class ConfigAppInfoLocal
    {
        public int idAppInfo { get; set; }
        /// <summary>
        /// Carpeta base de los archivos de la app que se suben en cada versión.
        /// </summary>
        public string CarpetaArchivosApp { get; set; }
        /// <summary>
        /// Carpeta desde la que se ejecutan los comandos de compilación (devenv / MSBuild).
        /// </summary>
        public string CarpetaDevEnv { get; set; }
        public string RutaArchivoSolucion { get; set; }
        public string RutaArchivoClaseVersion { get; set; }
        /// <summary>
        /// Id del comando de compilación y si está seleccionado.
        /// </summary>
        public List<Tupla2<int, bool>> ComandosSeleccionados { get; set; }

        /// <summary>
        /// Carpeta de RutaArchivoSolucion.
        /// </summary>
        [JsonIgnore]
        public string RutaCarpetaSolucion
        {
            get { return string.IsNullOrEmpty(RutaArchivoSolucion) ? string.Empty : Path.GetDirectoryName(RutaArchivoSolucion); }
        }

        /// <summary>
        /// Nombre de archivo de RutaArchivoSolucion.
        /// </summary>
        [JsonIgnore]
        public string NombreArchivoSolucion
        {
            get { return string.IsNullOrEmpty(RutaArchivoSolucion) ? string.Empty : Path.GetFileName(RutaArchivoSolucion); }
        }
    }
}
