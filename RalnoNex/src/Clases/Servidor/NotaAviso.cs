using System.Collections.Generic;
using RalnoNex.DAO;
using RalnoNex.Enums;

namespace RalnoNex.Clases.Servidor
{
    /// <summary>
    /// Nota de aviso que se muestra a los usuarios
    /// </summary>
    public class NotaAviso : NotaAvisoBase
    {
        /// <summary>
        /// Obtiene las notas de aviso de un plugin
        /// </summary>
        /// <param name="plugin">Plugin del que se obtienen las notas</param>
        /// <param name="soloActivos">Indica si solo se obtienen las notas activas</param>
        /// <returns>Lista de notas de aviso, null si no se pudo obtener</returns>
        public static List<NotaAviso> ObtenerLista(Plugin plugin, bool soloActivos)
        {
            return BDManager.SEFELServidor.NotaAviso.ObtenerLista(plugin, soloActivos);
        }
    }
}
