using System;
using System.Collections.Generic;
using RalnoNex.Clases.Sistema;
using RalnoNex.DAO;
using RalnoNex.Enums;

namespace RalnoNex.Clases.Servidor
{
    /// <summary>
    /// Parámetro de configuración de un usuario servidor (un renglón de UsuarioServidorConfiguracion)
    /// </summary>
    public class Configuracion : ObjetoBase<Configuracion>
    {
        /// <summary>
        /// Parámetro al que corresponde el valor
        /// </summary>
        public ParamConfiguracion ParamConfiguracion { get; set; }

        /// <summary>
        /// Valor del parámetro
        /// </summary>
        public string Valor { get; set; }

        /// <summary>
        /// Segundo valor del parámetro
        /// </summary>
        public string Valor2 { get; set; }

        /// <summary>
        /// Obtiene los parámetros de configuración del usuario servidor
        /// </summary>
        /// <param name="idUsuarioServidor">Id del usuario servidor</param>
        /// <param name="soloActivos">Indica si solo se obtienen los parámetros activos</param>
        /// <param name="descartarEliminados">Indica si se descartan los eliminados</param>
        /// <returns>Lista de parámetros de configuración</returns>
        public static List<Configuracion> ObtenerLista(int idUsuarioServidor, bool soloActivos = true, bool descartarEliminados = true)
        {
            return BDManager.SEFELServidor.Configuracion.ObtenerLista(idUsuarioServidor, soloActivos, descartarEliminados);
        }

        public override NombreTipoTabla ObtenerTabla()
        {
            throw new NotImplementedException();
        }
    }
}
