using Newtonsoft.Json;
using PelraNor.Enums;
using System;

namespace PelraNor.Clases.POCOS
{
    /// <summary>
    /// Regla de una app para incluir o excluir un archivo o una carpeta de sus archivos de versión.
    /// Nombre es relativo a la carpeta base de la app ("\" es la carpeta base, "\Reportes" una
    /// subcarpeta); para un archivo puede ser su ruta relativa ("\Reportes\a.rpt") o solo su nombre.
    /// </summary>
    public class CondicionArchivoCarpeta
    {
        public Guid Guid { get; set; }
        public string Nombre { get; set; }
        public TipoObjetoArchivo TipoObjeto { get; set; }
        /// <summary>
        /// Incluir o excluir lo que coincide; la regla más específica es la que decide.
        /// </summary>
        public bool Incluir { get; set; }
        /// <summary>
        /// Se incluye aunque otra regla lo excluya, y se sube siempre (PelraNorManager.ArchivosObligatorios).
        /// </summary>
        public bool ForzarIncluir { get; set; }

        [JsonIgnore]
        public string TipoObjetoDescripcion
        {
            get { return RalnoNex.Clases.Sistema.UtileriasCore.DescripcionEnum(TipoObjeto); }
        }
    }
}
