using System;
using System.Linq;
using System.Xml.Serialization;
using RalnoNex.Clases.Sistema;

namespace RalnoNex.SAT.v33
{
    /// <summary>
    /// Resumen de impuestos del CFDI 3.3. Los totales se escriben sólo cuando hay traslados o
    /// retenciones que sumar, como en ComprobanteImpuestos40.
    /// </summary>
    public class ComprobanteImpuestos
    {
        private ComprobanteImpuestosRetencion[] retencionesField;

        private ComprobanteImpuestosTraslado[] trasladosField;

        private Decimal totalImpuestosRetenidosField;

        private Decimal totalImpuestosTrasladadosField;

        [XmlIgnore]
        public int? c_MonedaComprobante { get; set; }

        public ComprobanteImpuestos()
        {
            c_MonedaComprobante = (int)c_Moneda.MXN;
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
        public ComprobanteImpuestosTraslado[] Traslados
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
            get
            {
                if (this.TotalImpuestosRetenidosSpecified)
                {
                    if (!c_MonedaComprobante.HasValue)
                        throw new System.Exception("Tipo moneda no especifado al TotalImpuestosRetenidos");

                    switch ((c_Moneda)c_MonedaComprobante.Value)
                    {
                        case (c_Moneda.MXN):
                        case (c_Moneda.USD):
                        case (c_Moneda.XXX):
                            return ComprobanteManager.TruncarSAT(this.TotalImpuestosRetenidos, 2).ToString("#0.00");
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
                return this.Retenciones != null && this.Retenciones.Length > 0;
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
            get
            {
                if (this.TotalImpuestosTrasladadosSpecified)
                {
                    if (!c_MonedaComprobante.HasValue)
                        throw new System.Exception("Tipo moneda no especifado al TotalImpuestosTrasladados");

                    switch ((c_Moneda)c_MonedaComprobante.Value)
                    {
                        case (c_Moneda.MXN):
                        case (c_Moneda.USD):
                        case (c_Moneda.XXX):
                            return ComprobanteManager.TruncarSAT(this.TotalImpuestosTrasladados, 2).ToString("#0.00");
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
                return this.Traslados != null && this.Traslados.Where(item => item.TipoFactor != c_TipoFactor.Exento).Count() > 0;
            }
        }
    }

    /// <summary>
    /// Traslado del resumen del CFDI 3.3 (sin Base, a diferencia de ComprobanteImpuestosTraslado40).
    /// </summary>
    public class ComprobanteImpuestosTraslado
    {
        private c_Impuesto impuestoField;

        private c_TipoFactor tipoFactorField;

        private decimal tasaOCuotaField;

        private decimal importeField;

        [XmlIgnore]
        public int? c_MonedaComprobante { get; set; }

        /// <summary>
        /// Indica si en el xml del cfdi va dividido en su totalidad el impuesto en conceptos
        /// </summary>
        [XmlIgnore]
        public bool Dividido { get; set; }

        [XmlAttribute]
        public c_Impuesto Impuesto
        {
            get
            {
                return this.impuestoField;
            }
            set
            {
                this.impuestoField = value;
            }
        }

        [XmlAttribute]
        public c_TipoFactor TipoFactor
        {
            get
            {
                return this.tipoFactorField;
            }
            set
            {
                this.tipoFactorField = value;
            }
        }

        [XmlIgnore]
        public decimal TasaOCuota
        {
            get
            {
                return this.tasaOCuotaField;
            }
            set
            {
                this.tasaOCuotaField = value;
            }
        }

        [XmlAttribute("TasaOCuota")]
        public string TasaOCuotaFormateadoString
        {
            get
            {
                return tasaOCuotaField.ToString("#0.000000");
            }
            set
            {
                tasaOCuotaField = Convert.ToDecimal(value);
            }
        }

        [XmlIgnore]
        public decimal Importe
        {
            get
            {
                return this.importeField;
            }
            set
            {
                this.importeField = value;
            }
        }

        [XmlAttribute("Importe")]
        public string ImporteFormateadoString
        {
            get
            {
                if (!c_MonedaComprobante.HasValue)
                    throw new System.Exception("Tipo moneda no especifado al ComprobanteImpuestosTraslado");

                switch ((c_Moneda)c_MonedaComprobante.Value)
                {
                    case (c_Moneda.MXN):
                    case (c_Moneda.USD):
                    case (c_Moneda.XXX):
                        return ComprobanteManager.TruncarSAT(this.Importe, 2).ToString("#0.00");
                    default:
                        throw new Exception($"Tipo moneda {(c_Moneda)c_MonedaComprobante.Value} no registrada en obtener ComprobanteImpuestosTraslado.Importe");
                }
            }
            set
            {
                Importe = Convert.ToDecimal(value);
            }
        }
    }

    /// <summary>
    /// Retención del resumen de impuestos; la usan el 3.3 y el 4.0.
    /// </summary>
    public class ComprobanteImpuestosRetencion
    {
        private c_Impuesto impuestoField;

        private decimal importeField;

        [XmlIgnore]
        public int? c_MonedaComprobante { get; set; }

        [XmlAttribute]
        public c_Impuesto Impuesto
        {
            get
            {
                return this.impuestoField;
            }
            set
            {
                this.impuestoField = value;
            }
        }

        [XmlIgnore]
        public decimal Importe
        {
            get
            {
                return this.importeField;
            }
            set
            {
                this.importeField = value;
            }
        }

        [XmlAttribute("Importe")]
        public string ImporteFormateadoString
        {
            get
            {
                if (!c_MonedaComprobante.HasValue)
                    throw new System.Exception("Tipo moneda no especifado al ComprobanteImpuestosRetencion");

                switch ((c_Moneda)c_MonedaComprobante.Value)
                {
                    case (c_Moneda.MXN):
                    case (c_Moneda.USD):
                    case (c_Moneda.XXX):
                        return ComprobanteManager.TruncarSAT(this.Importe, 2).ToString("#0.00");
                    default:
                        throw new Exception($"Tipo moneda {(c_Moneda)c_MonedaComprobante.Value} no registrada en obtener ComprobanteImpuestosRetencion.Importe");
                }
            }
            set
            {
                Importe = Convert.ToDecimal(value);
            }
        }
    }
}
