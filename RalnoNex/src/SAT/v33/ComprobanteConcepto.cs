using System;
using System.Xml;
using System.Xml.Serialization;
using RalnoNex.Clases.Sistema;

namespace RalnoNex.SAT.v33
{
    /// <summary>
    /// Concepto del CFDI 3.3 (ComprobanteConcepto40.Clonar lo convierte a 4.0). Los importes se
    /// escriben por las propiedades ...FormateadoString según la moneda del comprobante, que se
    /// copia a c_MonedaComprobante antes de serializar.
    /// </summary>
    public class ComprobanteConcepto
    {
        private ComprobanteConceptoImpuestos impuestosField;

        private ComprobanteConceptoInformacionAduanera[] informacionAduaneraField;

        private ComprobanteConceptoCuentaPredial cuentaPredialField;

        private ComprobanteConceptoComplementoConcepto complementoConceptoField;

        private ComprobanteConceptoParte[] parteField;

        private string claveProdServField;

        private string noIdentificacionField;

        private decimal cantidadField;

        private string claveUnidadField;

        private string unidadField;

        private string descripcionField;

        private decimal valorUnitarioField;

        private decimal importeField;

        private decimal descuentoField;

        private bool descuentoFieldSpecified;

        public ComprobanteConceptoImpuestos Impuestos
        {
            get
            {
                return this.impuestosField;
            }
            set
            {
                this.impuestosField = value;
            }
        }

        [XmlElement("InformacionAduanera")]
        public ComprobanteConceptoInformacionAduanera[] InformacionAduanera
        {
            get
            {
                return this.informacionAduaneraField;
            }
            set
            {
                this.informacionAduaneraField = value;
            }
        }

        public ComprobanteConceptoCuentaPredial CuentaPredial
        {
            get
            {
                return this.cuentaPredialField;
            }
            set
            {
                this.cuentaPredialField = value;
            }
        }

        public ComprobanteConceptoComplementoConcepto ComplementoConcepto
        {
            get
            {
                return this.complementoConceptoField;
            }
            set
            {
                this.complementoConceptoField = value;
            }
        }

        [XmlElement("Parte")]
        public ComprobanteConceptoParte[] Parte
        {
            get
            {
                return this.parteField;
            }
            set
            {
                this.parteField = value;
            }
        }

        [XmlAttribute]
        public string ClaveProdServ
        {
            get
            {
                return this.claveProdServField;
            }
            set
            {
                this.claveProdServField = value;
            }
        }

        [XmlAttribute]
        public string NoIdentificacion
        {
            get
            {
                return this.noIdentificacionField;
            }
            set
            {
                this.noIdentificacionField = value;
            }
        }

        [XmlIgnore]
        public decimal Cantidad
        {
            get
            {
                return this.cantidadField;
            }
            set
            {
                this.cantidadField = value;
            }
        }

        [XmlAttribute("Cantidad")]
        public string CantidadFormateadoString
        {
            get
            {
                // El concepto único de pagos (84111506/ACT, cantidad 1) lleva la cantidad sin
                // decimales, igual que en 4.0.
                if (ClaveProdServ == "84111506" && ClaveUnidad == "ACT" && cantidadField == 1m ||
                   ClaveProdServ == "84111505" && ClaveUnidad == "ACT" && cantidadField == 1m)
                    return "1";

                //6 decimales
                return Cantidad.ToString("#0.000000");
            }
            set
            {
                this.Cantidad = Convert.ToDecimal(value);
            }
        }

        [XmlAttribute]
        public string ClaveUnidad
        {
            get
            {
                return this.claveUnidadField;
            }
            set
            {
                this.claveUnidadField = value;
            }
        }

        [XmlAttribute]
        public string Unidad
        {
            get
            {
                return this.unidadField;
            }
            set
            {
                this.unidadField = value;
            }
        }

        [XmlAttribute]
        public string Descripcion
        {
            get
            {
                return this.descripcionField;
            }
            set
            {
                this.descripcionField = value;
            }
        }

        [XmlIgnore]
        public decimal ValorUnitario
        {
            get
            {
                return this.valorUnitarioField;
            }
            set
            {
                this.valorUnitarioField = value;
            }
        }

        [XmlAttribute("ValorUnitario")]
        public string ValorUnitarioFormateadoString
        {
            get
            {
                return this.ValorUnitario > 0m ? ValorUnitario.ToString("#0.000000") : "0";
            }
            set
            {
                this.ValorUnitario = Convert.ToDecimal(value);
            }
        }

        /// <summary>
        /// Importe del concepto sin las reglas de formato del XML.
        /// </summary>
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

        /// <summary>
        /// Importe truncado a los decimales de la moneda para el XML del SAT.
        /// </summary>
        [XmlAttribute("Importe")]
        public string ImporteFormateadoString
        {
            get
            {
                if (c_MonedaComprobante is null)
                    throw new System.Exception("Tipo moneda no especifado al concepto");

                if (Importe > 0)
                {
                    switch ((c_Moneda)c_MonedaComprobante)
                    {
                        case c_Moneda.MXN:
                        case c_Moneda.USD:
                        case c_Moneda.XXX:
                            var TruncarSAT = ComprobanteManager.TruncarSAT(Importe, 2);

                            return TruncarSAT.ToString("#0.00");

                        default:
                            throw new System.Exception($"Tipo moneda {(c_Moneda)c_MonedaComprobante} no registrada en obtener importe");
                    }
                }
                else
                    return string.Format("0");
            }
            set
            {
                this.Importe = Convert.ToDecimal(value);
            }
        }

        [XmlIgnore]
        public decimal Descuento
        {
            get
            {
                return this.descuentoField;
            }
            set
            {
                this.descuentoField = value;
                this.descuentoFieldSpecified = value > 0;
            }
        }

        [XmlAttribute("Descuento")]
        public string DescuentoFormateadoString
        {
            get
            {
                if (descuentoFieldSpecified)
                {
                    if (c_MonedaComprobante is null)
                        throw new System.Exception("Tipo moneda no especifado al concepto");

                    if (Descuento > 0)
                    {
                        switch ((c_Moneda)c_MonedaComprobante)
                        {
                            case c_Moneda.MXN:
                            case c_Moneda.USD:
                            case c_Moneda.XXX:
                                return ComprobanteManager.TruncarSAT(Descuento, 2).ToString("#0.00");

                            default:
                                throw new System.Exception($"Tipo moneda {(c_Moneda)c_MonedaComprobante} no registrada en obtener Descuento");
                        }
                    }
                    else
                        return string.Format("0");
                }

                return null;
            }
            set
            {
                this.Descuento = Convert.ToDecimal(value);
            }
        }

        [XmlIgnore]
        public bool DescuentoSpecified
        {
            get
            {
                return this.descuentoFieldSpecified;
            }
            set
            {
                this.descuentoFieldSpecified = value;
            }
        }

        [XmlIgnore]
        public int? c_MonedaComprobante { get; set; }
    }

    public class ComprobanteConceptoImpuestos
    {
        private ComprobanteConceptoImpuestosTraslado[] trasladosField;

        private ComprobanteConceptoImpuestosRetencion[] retencionesField;

        [XmlArrayItem("Traslado", IsNullable = false)]
        public ComprobanteConceptoImpuestosTraslado[] Traslados
        {
            get
            {
                return this.trasladosField;
            }
            set
            {
                this.trasladosField = value;
            }
        }

        [XmlArrayItem("Retencion", IsNullable = false)]
        public ComprobanteConceptoImpuestosRetencion[] Retenciones
        {
            get
            {
                return this.retencionesField;
            }
            set
            {
                this.retencionesField = value;
            }
        }
    }

    /// <summary>
    /// Traslado de un concepto. Un traslado Exento no lleva TasaOCuota ni Importe.
    /// </summary>
    public class ComprobanteConceptoImpuestosTraslado
    {
        private decimal baseField;

        private c_Impuesto impuestoField;

        private c_TipoFactor tipoFactorField;

        private decimal tasaOCuotaField;

        private bool tasaOCuotaFieldSpecified;

        private decimal importeField;

        private bool importeFieldSpecified;

        [XmlIgnore]
        public int? c_MonedaComprobante { get; set; }

        [XmlIgnore]
        public decimal Base
        {
            get
            {
                return this.baseField;
            }
            set
            {
                this.baseField = value;
            }
        }

        [XmlAttribute("Base")]
        public string BaseFormateadoString
        {
            get
            {
                if (!c_MonedaComprobante.HasValue)
                    throw new System.Exception("Tipo moneda no especifado al ComprobanteConceptoImpuestosTraslado.Base");

                switch ((c_Moneda)c_MonedaComprobante.Value)
                {
                    case (c_Moneda.MXN):
                    case (c_Moneda.USD):
                    case (c_Moneda.XXX):
                        return ComprobanteManager.TruncarSAT(this.Base, 2).ToString("#0.00");
                    default:
                        throw new Exception($"Tipo moneda {(c_Moneda)c_MonedaComprobante.Value} no registrada en obtener ComprobanteConceptoImpuestosTraslado.Base");
                }
            }
            set
            {
                Base = Convert.ToDecimal(value);
            }
        }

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
                // Seis decimales, 0.16 queda "0.160000"; el Exento no lleva tasa.
                if (TipoFactor != c_TipoFactor.Exento)
                    return tasaOCuotaField.ToString("#0.000000");
                else
                    return null;
            }
            set
            {
                tasaOCuotaField = Convert.ToDecimal(value);
            }
        }

        [XmlIgnore]
        public bool TasaOCuotaSpecified
        {
            get
            {
                return this.tasaOCuotaFieldSpecified;
            }
            set
            {
                this.tasaOCuotaFieldSpecified = value;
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
                if (TipoFactor == c_TipoFactor.Exento)
                    return null;

                if (!c_MonedaComprobante.HasValue)
                    throw new System.Exception("Tipo moneda no especifado al ComprobanteConceptoImpuestosTraslado.Importe");

                switch ((c_Moneda)c_MonedaComprobante.Value)
                {
                    case (c_Moneda.MXN):
                    case (c_Moneda.USD):
                    case (c_Moneda.XXX):
                        return ComprobanteManager.TruncarSAT(this.Importe, 2).ToString("#0.00");
                    default:
                        throw new Exception($"Tipo moneda {(c_Moneda)c_MonedaComprobante.Value} no registrada en obtener ComprobanteConceptoImpuestosTraslado.Importe");
                }
            }
            set
            {
                Importe = Convert.ToDecimal(value);
            }
        }

        [XmlIgnore]
        public bool ImporteSpecified
        {
            get
            {
                return this.importeFieldSpecified;
            }
            set
            {
                this.importeFieldSpecified = value;
            }
        }
    }

    /// <summary>
    /// Retención de un concepto; todos sus atributos son obligatorios.
    /// </summary>
    public class ComprobanteConceptoImpuestosRetencion
    {
        private decimal baseField;

        private c_Impuesto impuestoField;

        private c_TipoFactor tipoFactorField;

        private decimal tasaOCuotaField;

        private decimal importeField;

        [XmlIgnore]
        public int? c_MonedaComprobante { get; set; }

        [XmlIgnore]
        public decimal Base
        {
            get
            {
                return this.baseField;
            }
            set
            {
                this.baseField = value;
            }
        }

        [XmlAttribute("Base")]
        public string BaseFormateadoString
        {
            get
            {
                if (!c_MonedaComprobante.HasValue)
                    throw new System.Exception("Tipo moneda no especifado al ComprobanteConceptoImpuestosRetencion.Base");

                switch ((c_Moneda)c_MonedaComprobante.Value)
                {
                    case (c_Moneda.MXN):
                    case (c_Moneda.USD):
                    case (c_Moneda.XXX):
                        return ComprobanteManager.TruncarSAT(this.Base, 2).ToString("#0.00");
                    default:
                        throw new Exception($"Tipo moneda {(c_Moneda)c_MonedaComprobante.Value} no registrada en obtener ComprobanteConceptoImpuestosRetencion.Base");
                }
            }
            set
            {
                Base = Convert.ToDecimal(value);
            }
        }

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
                    throw new System.Exception("Tipo moneda no especifado al ComprobanteConceptoImpuestosRetencion.Importe");

                switch ((c_Moneda)c_MonedaComprobante.Value)
                {
                    case (c_Moneda.MXN):
                    case (c_Moneda.USD):
                    case (c_Moneda.XXX):
                        return ComprobanteManager.TruncarSAT(this.Importe, 2).ToString("#0.00");
                    default:
                        throw new Exception($"Tipo moneda {(c_Moneda)c_MonedaComprobante.Value} no registrada en obtener ComprobanteConceptoImpuestosRetencion.Importe");
                }
            }
            set
            {
                Importe = Convert.ToDecimal(value);
            }
        }
    }

    public class ComprobanteConceptoInformacionAduanera
    {
        private string numeroPedimentoField;

        [XmlAttribute]
        public string NumeroPedimento
        {
            get
            {
                return this.numeroPedimentoField;
            }
            set
            {
                this.numeroPedimentoField = value;
            }
        }
    }

    public class ComprobanteConceptoCuentaPredial
    {
        private string numeroField;

        [XmlAttribute]
        public string Numero
        {
            get
            {
                return this.numeroField;
            }
            set
            {
                this.numeroField = value;
            }
        }
    }

    public class ComprobanteConceptoComplementoConcepto
    {
        private XmlElement[] anyField;

        [XmlAnyElement]
        public XmlElement[] Any
        {
            get
            {
                return this.anyField;
            }
            set
            {
                this.anyField = value;
            }
        }
    }

    public class ComprobanteConceptoParte
    {
        private ComprobanteConceptoInformacionAduanera[] informacionAduaneraField;

        private string claveProdServField;

        private string noIdentificacionField;

        private decimal cantidadField;

        private string unidadField;

        private string descripcionField;

        private decimal valorUnitarioField;

        private bool valorUnitarioFieldSpecified;

        private decimal importeField;

        private bool importeFieldSpecified;

        [XmlElement("InformacionAduanera")]
        public ComprobanteConceptoInformacionAduanera[] InformacionAduanera
        {
            get
            {
                return this.informacionAduaneraField;
            }
            set
            {
                this.informacionAduaneraField = value;
            }
        }

        [XmlAttribute]
        public string ClaveProdServ
        {
            get
            {
                return this.claveProdServField;
            }
            set
            {
                this.claveProdServField = value;
            }
        }

        [XmlAttribute]
        public string NoIdentificacion
        {
            get
            {
                return this.noIdentificacionField;
            }
            set
            {
                this.noIdentificacionField = value;
            }
        }

        [XmlAttribute]
        public decimal Cantidad
        {
            get
            {
                return this.cantidadField;
            }
            set
            {
                this.cantidadField = value;
            }
        }

        [XmlAttribute]
        public string Unidad
        {
            get
            {
                return this.unidadField;
            }
            set
            {
                this.unidadField = value;
            }
        }

        [XmlAttribute]
        public string Descripcion
        {
            get
            {
                return this.descripcionField;
            }
            set
            {
                this.descripcionField = value;
            }
        }

        [XmlAttribute]
        public decimal ValorUnitario
        {
            get
            {
                return this.valorUnitarioField;
            }
            set
            {
                this.valorUnitarioField = value;
                this.valorUnitarioFieldSpecified = true;
            }
        }

        [XmlIgnore]
        public bool ValorUnitarioSpecified
        {
            get
            {
                return this.valorUnitarioFieldSpecified;
            }
            set
            {
                this.valorUnitarioFieldSpecified = value;
            }
        }

        [XmlAttribute]
        public decimal Importe
        {
            get
            {
                return this.importeField;
            }
            set
            {
                this.importeField = value;
                this.importeFieldSpecified = true;
            }
        }

        [XmlIgnore]
        public bool ImporteSpecified
        {
            get
            {
                return this.importeFieldSpecified;
            }
            set
            {
                this.importeFieldSpecified = value;
            }
        }
    }
}
