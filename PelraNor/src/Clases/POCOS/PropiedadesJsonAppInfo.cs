using System.Collections.Generic;

namespace PelraNor.Clases.POCOS
{
    /// <summary>
    /// Propiedades extra de una app, guardadas como JSON en [App].[Info].PropiedadesJsonStr.
    /// </summary>
    public class PropiedadesJsonAppInfo
    {
        public List<int> IdsPluginAplica { get; set; } = new List<int>();
        /// <summary>
        /// Condiciones para incluir o excluir archivos y carpetas al subir una versión
        /// (PelraNorManager.FiltrarArchivosPorCondicionesCarpetasApp).
        /// </summary>
        public List<CondicionArchivoCarpeta> CondicionArchivos { get; set; } = new List<CondicionArchivoCarpeta>();
    }
}
