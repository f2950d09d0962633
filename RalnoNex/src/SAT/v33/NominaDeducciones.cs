/*
 * Holds the deductions section of a nomina12 payroll complement so XmlSerializer can write and
 * read it. Amounts are stored as decimals that the serializer skips. Each amount is emitted
 * through a paired string attribute property. That property reads the shared
 * ComprobanteManager.MonedaComprobanteActual, accepts only MXN, USD or XXX, and formats the amount
 * with two decimals. ComprobanteManager.MonedaComprobanteActual must therefore be set before
 * serializing. The two totals are optional: their Specified flags make the string getter return
 * null, which leaves the attribute out. Exceptions thrown inside these getters surface from
 * XmlSerializer.Serialize wrapped in an InvalidOperationException.
 */
using System;

namespace RalnoNex.SAT.v33
{

    /// <summary>
    /// AnonymousType means the class maps to an unnamed schema type. Its content is qualified with
    /// the nomina12 namespace.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.sat.gob.mx/nomina12")]
    public class NominaDeducciones
    {

        /// <summary>
        /// Backing array for the individual deduction lines. It may be null, in which case no
        /// Deduccion elements are written.
        /// </summary>
        private NominaDeduccionesDeduccion[] deduccionField;

        private decimal totalOtrasDeduccionesField;

        /// <summary>
        /// Gates whether TotalOtrasDeducciones is written. Because it defaults to false, the total
        /// is omitted until a caller sets TotalOtrasDeduccionesSpecified.
        /// </summary>
        private bool totalOtrasDeduccionesFieldSpecified;

        private decimal totalImpuestosRetenidosField;

        private bool totalImpuestosRetenidosFieldSpecified;

        /// <summary>
        /// Each array item becomes its own repeated Deduccion child element, with no wrapping
        /// element. An empty or null array produces no children.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Deduccion")]
        public NominaDeduccionesDeduccion[] Deduccion
        {
            get
            {
                return this.deduccionField;
            }
            set
            {
                this.deduccionField = value;
            }
        }

        /// <summary>
        /// The raw decimal is kept out of the XML. It reaches the document only through
        /// TotalOtrasDeduccionesFormateadoString.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public decimal TotalOtrasDeducciones
        {
            get
            {
                return this.totalOtrasDeduccionesField;
            }
            set
            {
                this.totalOtrasDeduccionesField = value;
            }
        }

        /// <summary>
        /// TotalOtrasDeducciones
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("TotalOtrasDeducciones")]
        public string TotalOtrasDeduccionesFormateadoString
        {
            // The currency check comes before the Specified check. An unset or unsupported
            // currency therefore throws even when this total would have been omitted.
            get
            {
                // Throws when no current currency is set. The shared value has to be assigned
                // before this object is serialized.
                if (Clases.Sistema.ComprobanteManager.MonedaComprobanteActual != null && Clases.Sistema.ComprobanteManager.MonedaComprobanteActual.HasValue)
                {
                    var monedaComrpobante = (c_Moneda)Clases.Sistema.ComprobanteManager.MonedaComprobanteActual.Value;
                    switch (monedaComrpobante)
                    {
                        case c_Moneda.MXN:
                        case c_Moneda.USD:
                        case c_Moneda.XXX:
                            // Returning null makes XmlSerializer skip the attribute entirely
                            // rather than write an empty value.
                            if ((this.totalOtrasDeduccionesFieldSpecified == false))
                                return null;

                            // The amount is rounded to two places with at least one integer digit.
                            // For example, 1234.5 becomes "1234.50", 0.456 becomes "0.46" and -3
                            // becomes "-3.00". The decimal separator follows the current culture.
                            return TotalOtrasDeducciones.ToString("#0.00");
                        default:
                            // Any c_Moneda other than the three above ends serialization with this
                            // exception. The currency name is included in the message.
                            throw new System.Exception($"Tipo moneda {(c_Moneda)Clases.Sistema.ComprobanteManager.MonedaComprobanteActual.Value} no registrada en obtener TotalOtrasDeducciones");
                    }
                }
                else
                    throw new System.Exception("Tipo moneda no especifado de comprobante actual en comprobanteManager");
            }
            // Used on deserialization. Convert.ToDecimal parses with the current culture, and a
            // null string gives 0. The setter leaves TotalOtrasDeduccionesSpecified unchanged.
            set { this.TotalOtrasDeducciones = Convert.ToDecimal(value); }
        }

        /// <summary>
        /// Controls the null return in the formatted getter. It is separate from the decimal, so
        /// setting an amount alone does not make it appear.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public bool TotalOtrasDeduccionesSpecified
        {
            get
            {
                return this.totalOtrasDeduccionesFieldSpecified;
            }
            set
            {
                this.totalOtrasDeduccionesFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public decimal TotalImpuestosRetenidos
        {
            get
            {
                return this.totalImpuestosRetenidosField;
            }
            set
            {
                this.totalImpuestosRetenidosField = value;
            }
        }

        /// <summary>
        /// TotalImpuestosRetenidos
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("TotalImpuestosRetenidos")]
        public string TotalImpuestosRetenidosFormateadoString
        {
            get
            {
                // Same currency gate as TotalOtrasDeducciones. The switch allows MXN, USD and XXX,
                // and everything else throws.
                if (Clases.Sistema.ComprobanteManager.MonedaComprobanteActual != null && Clases.Sistema.ComprobanteManager.MonedaComprobanteActual.HasValue)
                {
                    var monedaComrpobante = (c_Moneda)Clases.Sistema.ComprobanteManager.MonedaComprobanteActual.Value;
                    switch (monedaComrpobante)
                    {
                        case c_Moneda.MXN:
                        case c_Moneda.USD:
                        case c_Moneda.XXX:
                            // When TotalImpuestosRetenidosSpecified is false the attribute is left
                            // out, but only after the currency check passes.
                            if ((this.totalImpuestosRetenidosFieldSpecified == false))
                                return null;

                            return TotalImpuestosRetenidos.ToString("#0.00");
                        default:
                            throw new System.Exception($"Tipo moneda {(c_Moneda)Clases.Sistema.ComprobanteManager.MonedaComprobanteActual.Value} no registrada en obtener TotalImpuestosRetenidos");
                    }
                }
                else
                    throw new System.Exception("Tipo moneda no especifado de comprobante actual en comprobanteManager");
            }
            // Parses with the current culture and does not set
            // totalImpuestosRetenidosFieldSpecified.
            set { this.TotalImpuestosRetenidos = Convert.ToDecimal(value); }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public bool TotalImpuestosRetenidosSpecified
        {
            get
            {
                return this.totalImpuestosRetenidosFieldSpecified;
            }
            set
            {
                this.totalImpuestosRetenidosFieldSpecified = value;
            }
        }
    }


    /// <summary>
    /// A single deduction line, written as a Deduccion element with all data carried in attributes.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.sat.gob.mx/nomina12")]
    public class NominaDeduccionesDeduccion
    {

        private RalnoNex.SAT.v33.CatsNomina.c_TipoDeduccion tipoDeduccionField;

        private string claveField;

        private string conceptoField;

        private decimal importeField;

        /// <summary>
        /// The enum is written by XmlSerializer's usual enum handling, so it is always present.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public RalnoNex.SAT.v33.CatsNomina.c_TipoDeduccion TipoDeduccion
        {
            get
            {
                return this.tipoDeduccionField;
            }
            set
            {
                this.tipoDeduccionField = value;
            }
        }

        /// <summary>
        /// A null Clave or Concepto string leaves that attribute out.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Clave
        {
            get
            {
                return this.claveField;
            }
            set
            {
                this.claveField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Concepto
        {
            get
            {
                return this.conceptoField;
            }
            set
            {
                this.conceptoField = value;
            }
        }

        /// <summary>
        /// Raw amount, serialized only through ImporteFormateadoString.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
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
        /// Importe
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("Importe")]
        public string ImporteFormateadoString
        {
            // Unlike the totals, Importe has no Specified flag. It is written whenever the
            // currency is accepted, including a value of 0 as "0.00".
            get
            {
                if (Clases.Sistema.ComprobanteManager.MonedaComprobanteActual != null && Clases.Sistema.ComprobanteManager.MonedaComprobanteActual.HasValue)
                {
                    var monedaComrpobante = (c_Moneda)Clases.Sistema.ComprobanteManager.MonedaComprobanteActual.Value;
                    switch (monedaComrpobante)
                    {
                        case c_Moneda.MXN:
                        case c_Moneda.USD:
                        case c_Moneda.XXX:
                            return Importe.ToString("#0.00");
                        default:
                            throw new System.Exception($"Tipo moneda {(c_Moneda)Clases.Sistema.ComprobanteManager.MonedaComprobanteActual.Value} no registrada en obtener Importe");
                    }
                }
                else
                    throw new System.Exception("Tipo moneda no especifado de comprobante actual en comprobanteManager");
            }
            // Current-culture parse; null input yields 0.
            set { this.Importe = Convert.ToDecimal(value); }
        }
    }
}
