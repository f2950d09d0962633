/*
 * Groups extra comprobante data kept beside the SAT types, from related CFDIs and cancellation
 * details to the sale Guids, with GuidVenta acting as a single-value view over GuidVentas.
 */
using RalnoNex.SAT.v33;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalnoNex.Clases.POCOS
{
    public class PropiedadesJsonComprobante
    {
        public ComprobanteCfdiRelacionados CfdiRelacionados;

        public DateTime? FechaPagado;
        public string CodigoMotivoCancelacion;
        public string FolioFiscalSustitucionCancelacion;

        public InformacionGlobalFG InformacionGlobalFG;
        public string Exportacion;
        public string RegimenFiscal;
        public List<Guid> GuidVentas;
        /// <summary>
        /// The getter returns the first entry of GuidVentas, or null when the list is null or
        /// empty.
        /// </summary>
        public  Guid? GuidVenta 
        {
            get
            {
                if (GuidVentas != null && GuidVentas.Count>0)
                {
                    return GuidVentas.First();
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // Setting only creates the list when none exists and the value is a non-empty
                // Guid; later sets, null and Guid.Empty are ignored, so setting A and then B
                // leaves GuidVentas as [A].
                if (GuidVentas == null && value.HasValue && value.Value != Guid.Empty)
                {
                    GuidVentas = new List<Guid>();
                    GuidVentas.Add(value.Value);
                }
            }
        }

        public PropiedadesJsonComprobante()
        {
            this.CfdiRelacionados = null;
            this.InformacionGlobalFG = null;
        }
    }
}
