using System;
using RalnoNex.Clases.Sistema;
using RalnoNex.DAO;

namespace RalnoNex.Clases.Servidor
{
    /// <summary>
    /// Configuración única del registro de timbres: empresa SEFELPOS de la que se toman los
    /// productos a vender y el porcentaje de IVA que se les aplica
    /// </summary>
    public class ConfiguracionRegistroTimbres : ObjetoBase<ConfiguracionRegistroTimbres>
    {
        /// <summary>
        /// Cadena de conexión a la BD de la empresa SEFELPOS que tiene los artículos
        /// </summary>
        public string CadenaConexionEmpresaSEFELPOS { get; set; }

        /// <summary>
        /// Porcentaje (tasa) de IVA que se aplica a los artículos
        /// </summary>
        public decimal PorcientoIva { get; set; }

        /// <summary>
        /// Obtiene la configuración única registrada en el servidor
        /// </summary>
        /// <returns>La configuración, o null si no hay ninguna</returns>
        public static ConfiguracionRegistroTimbres BuscarUnico()
        {
            return BDManager.SEFELServidor.ConfiguracionRegistroTimbres.BuscarUnico();
        }

        public override NombreTipoTabla ObtenerTabla()
        {
            throw new NotImplementedException();
        }
    }
}
