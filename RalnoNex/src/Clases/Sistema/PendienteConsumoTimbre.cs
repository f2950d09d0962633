using RalnoNex.Enums;
using System;

namespace RalnoNex.Clases.Sistema
{
    /// <summary>
    /// One pending stamp consumption: the server user, PAC, comprobante and fiscal folio, the user
    /// who caused it, when it happened, and its type. The empty constructor allows deserialization;
    /// the other one sets every property.
    /// </summary>
    public class PendienteConsumoTimbre
    {
        public string GuidUsuarioServidor { get; set; }
        public PAC PAC { get; set; }
        public string GuidComprobante { get; set; }
        public string FolioFiscal { get; set; }
        public string GuidUsuarioActual { get; set; }
        public string NombreUsuarioActual { get; set; }        
        public DateTime Fecha { get; set; }
        public TipoConsumo TipoConsumo { get; set; }
        public PendienteConsumoTimbre() {}
        public PendienteConsumoTimbre(string guidUsuarioServidor, PAC pAC, string guidComprobante, string folioFiscal, string guidUsuarioActual, string nombreUsuarioActual,
                                        DateTime fecha, TipoConsumo tipoConsumo)
        {
            this.GuidUsuarioServidor = guidUsuarioServidor;
            PAC = pAC;
            GuidComprobante = guidComprobante;
            FolioFiscal = folioFiscal;
            GuidUsuarioActual = guidUsuarioActual;
            NombreUsuarioActual = nombreUsuarioActual;
            Fecha = fecha;
            TipoConsumo = tipoConsumo;
        }
    }
}
