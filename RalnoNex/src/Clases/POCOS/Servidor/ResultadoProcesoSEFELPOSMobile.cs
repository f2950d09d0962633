/*
 * Records the outcome of one numbered SEFELPOSMobile process run for a server user: its JSON
 * parameters, time, result text and type, and an optional process Guid and plugin id.
 */
using RalnoNex.Enums;
using System;

namespace RalnoNex.Clases.POCOS.Servidor
{
    public class ResultadoProcesoSEFELPOSMobile
    {
        public Guid GuidUsuarioServidor { get; set; }
        public int NumProceso { get; set; }
        public Guid Identificador { get; set; }
        public string ParametrosJson { get; set; }
        public DateTime Fecha { get; set; }
        public string Resultado { get; set; }
        public byte IdTipoResultado { get; set; }
        public Guid? GuidProceso { get; set; }
        public byte? IdPlugin { get; set; }
    }
}
