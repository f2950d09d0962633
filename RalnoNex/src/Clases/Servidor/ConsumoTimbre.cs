using System;
using RalnoNex.Clases.Sistema;
using RalnoNex.Enums;

namespace RalnoNex.Clases.Servidor
{
    /// <summary>
    /// Consumo de timbres de un usuario servidor (UsuarioServidorTimbreConsumo)
    /// </summary>
    public class ConsumoTimbre : ObjetoBase<ConsumoTimbre>
    {
        /// <summary>
        /// Usuario servidor al que se le consumen los timbres
        /// </summary>
        public UsuarioServidor UsuarioServidor { get; set; }
        public PAC PAC { get; set; }
        public int Cantidad { get; set; }
        public TipoConsumo TipoConsumo { get; set; }
        public Guid GuidUsuarioSEFEL { get; set; }
        public string NombreUsuarioSEFEL { get; set; }
        public Guid GuidComprobante { get; set; }
        public string FolioFiscal { get; set; }

        public override NombreTipoTabla ObtenerTabla()
        {
            throw new NotImplementedException();
        }
    }
}
