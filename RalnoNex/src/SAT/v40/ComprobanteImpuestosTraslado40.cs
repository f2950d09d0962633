/*
 * Models one transferred-tax Traslado line of CFDI 4.0 for XmlSerializer. Base, TasaOCuota and
 * Importe are kept as decimals marked XmlIgnore and written through string properties; the Base
 * and Importe strings depend on c_MonedaComprobante, which must be set before serializing or they
 * throw. When TipoFactor is Exento the TasaOCuota and Importe strings return null, so those
 * attributes are left out.
 */
using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;
using RalnoNex.Clases.Sistema;
using RalnoNex.SAT.v33;

namespace RalnoNex.SAT.v40
{

    public class ComprobanteImpuestosTraslado40
    {
        private Decimal baseField;

        private c_Impuesto impuestoField;

        private c_TipoFactor tipoFactorField;

        private Decimal tasaOCuotaField;

        private bool tasaOCuotaFieldSpecified;

        private Decimal importeField;

        private bool importeFieldSpecified;

        /// <summary>
        /// Holds the currency as an int that the formatting getters cast to c_Moneda; it starts as
        /// null here, unlike ComprobanteImpuestos40, whose constructor sets it, and any value other
        /// than MXN, USD or XXX makes Base serialization throw.
        /// </summary>
        [XmlIgnore]
        public int? c_MonedaComprobante { get; set; }

        /// <summary>
        /// Indica si en el xml del cfdi va dividido en su totalidad el impuesto en conceptos
        /// </summary>
        [XmlIgnore]
        public bool Dividido { get; set; }

        [XmlIgnore]
        public Decimal Base
        {
            get
            {
                return baseField;
            }
            set
            {
                baseField = value;
            }
        }

        [XmlAttribute("Base")]
        public string BaseFormateadoString
        {
            get
            {
                // Base is written for every factor, Exento included, so a missing currency throws
                // here; each of the three allowed currencies gives two decimals after TruncarSAT,
                // e.g. 1000 becomes "1000.00".
                if (c_MonedaComprobante.HasValue)
                {
                    switch ((c_Moneda)c_MonedaComprobante.Value)
                    {
                        case (c_Moneda.MXN):
                        case (c_Moneda.USD):
                        case (c_Moneda.XXX):
                            var baseField2 = ComprobanteManager.TruncarSAT(this.Base, 2);
                            return baseField2.ToString("#0.00");
                        default:
                            throw new Exception($"Tipo moneda {(c_Moneda)c_MonedaComprobante.Value} no registrada en obtener ComprobanteImpuestosTraslado40.Base");
                    }
                }
                else
                {
                    throw new System.Exception("Tipo moneda no especifado al ComprobanteImpuestosTraslado40.Base");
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
                return impuestoField;
            }
            set
            {
                impuestoField = value;
            }
        }

        [XmlAttribute]
        public c_TipoFactor TipoFactor
        {
            get
            {
                return tipoFactorField;
            }
            set
            {
                tipoFactorField = value;
            }
        }

        [XmlIgnore]
        public Decimal TasaOCuota
        {
            get
            {
                return tasaOCuotaField;
            }
            set
            {
                tasaOCuotaField = value;
            }
        }

        [XmlAttribute("TasaOCuota")]
        public string TasaOCuotaFormateado
        {
            get
            {
                // Exento has no rate, so null drops the attribute; otherwise six decimals are
                // written, e.g. 0.16 becomes "0.160000". Reading stores straight into the field.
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
                return tasaOCuotaFieldSpecified;
            }
            set
            {
                tasaOCuotaFieldSpecified = value;
            }
        }

        [XmlIgnore]
        public Decimal Importe
        {
            get
            {
                // The getter returns the stored amount passed through TruncarSAT with
                // Config.NumDecimales, so every reader of Importe sees that form, while the setter
                // keeps the raw value.
                return ComprobanteManager.TruncarSAT(importeField, Config.NumDecimales);
            }
            set
            {
                importeField = value;
            }
        }

        [XmlAttribute("Importe")]
        public string ImporteFormateadoString
        {
            get {
                // The currency check sits inside the Exento test, so an exempt line serializes
                // without c_MonedaComprobante while any other factor needs it; the value is run
                // through TruncarSAT again with the same places and formatted with
                // Config.FormatoDefault.
                if (TipoFactor != c_TipoFactor.Exento)
                {
                    if (c_MonedaComprobante.HasValue)
                    {
                        switch ((c_Moneda)c_MonedaComprobante.Value)
                        {
                            case (c_Moneda.MXN):
                            case (c_Moneda.USD):
                            case (c_Moneda.XXX):
                                var importeField2 = ComprobanteManager.TruncarSAT(this.Importe, Config.NumDecimales);
                                return importeField2.ToString(Config.FormatoDefault);
                            default:
                                throw new Exception($"Tipo moneda {(c_Moneda)c_MonedaComprobante.Value} no registrada en obtener comprobanteimpustotraslado.Importe");
                        }
                    }
                    else
                    {
                        throw new System.Exception("Tipo moneda no especifado al comprobanteimpustotraslado");
                    }
                }
                else
                    return null;
            }
            set { Importe = Convert.ToDecimal(value); }
        }

        [XmlIgnore]
        public bool ImporteSpecified
        {
            get
            {
                return importeFieldSpecified;
            }
            set
            {
                importeFieldSpecified = value;
            }
        }
    }
}
