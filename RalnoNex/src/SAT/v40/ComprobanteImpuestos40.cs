using System;
using System.CodeDom.Compiler;
using System.Linq;
using System.Xml.Serialization;
using RalnoNex.Clases.Sistema;
using RalnoNex.SAT.v33;

namespace RalnoNex.SAT.v40
{
    [GeneratedCode("xsd", "4.6.1590.0")]
    public class ComprobanteImpuestos40
    {
        private ComprobanteImpuestosRetencion[] retencionesField;

        private ComprobanteImpuestosTraslado40[] trasladosField;

        private Decimal totalImpuestosRetenidosField;

        private bool totalImpuestosRetenidosFieldSpecified;

        private Decimal totalImpuestosTrasladadosField;

        private bool totalImpuestosTrasladadosFieldSpecified;

        [XmlIgnore]
        public int? c_MonedaComprobante { get; set; }

        public ComprobanteImpuestos40()
        {
            c_MonedaComprobante = 99;
        }

        [XmlArrayItem("Retencion", IsNullable = false)]
        public ComprobanteImpuestosRetencion[] Retenciones
        {
            get
            {
                return retencionesField;
            }
            set
            {
                retencionesField = value;
            }
        }

        [XmlArrayItem("Traslado", IsNullable = false)]
        public ComprobanteImpuestosTraslado40[] Traslados
        {
            get
            {
                return trasladosField;
            }
            set
            {
                trasladosField = value;
            }
        }

        [XmlIgnore]
        public Decimal TotalImpuestosRetenidos
        {
            get
            {
                return totalImpuestosRetenidosField;
            }
            set
            {
                totalImpuestosRetenidosField = value;
            }
        }

        [XmlAttribute("TotalImpuestosRetenidos")]
        public string TotalImpuestosRetenidosFormateadoString
        {
            get {
                if (this.TotalImpuestosRetenidosSpecified)
                {
                    if (!c_MonedaComprobante.HasValue)
                        throw new System.Exception("Tipo moneda no especifado al TotalImpuestosRetenidos");

                    switch ((c_Moneda)c_MonedaComprobante.Value)
                    {
                        case (c_Moneda.MXN):
                        case (c_Moneda.USD):
                        case (c_Moneda.XXX):
                            var totalImpuestosRetenidos2 = ComprobanteManager.TruncarSAT(this.TotalImpuestosRetenidos, Config.NumDecimales);
                            return totalImpuestosRetenidos2.ToString(Config.FormatoDefault);
                        default:
                            throw new Exception($"Tipo moneda {(c_Moneda)c_MonedaComprobante.Value} no registrada en obtener TotalImpuestosRetenidos");
                    }
                }
                else
                    return null;
            }
            set
            {
                TotalImpuestosRetenidos = Convert.ToDecimal(value);
            }
        }

        [XmlIgnore]
        public bool TotalImpuestosRetenidosSpecified
        {
            get
            {
                if (this.Retenciones != null && this.Retenciones.Length > 0  )
                {
                    return true; 
                }
                return false;
            }
        }
        

        [XmlIgnore]
        public Decimal TotalImpuestosTrasladados
        {
            get
            {
                return totalImpuestosTrasladadosField;
            }
            set
            {
                totalImpuestosTrasladadosField = value;
            }
        }

        [XmlAttribute("TotalImpuestosTrasladados")]
        public string TotalImpuestosTrasladadosFormateadoString
        {
            get {
                if (this.TotalImpuestosTrasladadosSpecified)
                {
                    if (!c_MonedaComprobante.HasValue)
                        throw new System.Exception("Tipo moneda no especifado al TotalImpuestosTrasladados");

                    switch ((c_Moneda)c_MonedaComprobante.Value)
                    {
                        case (c_Moneda.MXN):
                        case (c_Moneda.USD):
                        case (c_Moneda.XXX):
                            var totalImpuestosTrasladados2 = ComprobanteManager.TruncarSAT(this.TotalImpuestosTrasladados, Config.NumDecimales);
                            return totalImpuestosTrasladados2.ToString(Config.FormatoDefault);
                        default:
                            throw new Exception($"Tipo moneda {(c_Moneda)c_MonedaComprobante.Value} no registrada en obtener TotalImpuestosTrasladados");
                    }
                }
                else
                    return null;
            }
            set
            {
                TotalImpuestosTrasladados = Convert.ToDecimal(value);
            }
        }

        [XmlIgnore]
        public bool TotalImpuestosTrasladadosSpecified
        {
            get
            {
                if (this.Traslados != null && this.Traslados.Where(item => item.TipoFactor != c_TipoFactor.Exento)?.Count() > 0)
                {
                    return true;
                }
                return false;
            }
        }
    }
}
