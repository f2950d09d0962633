/*
 * Maps the retirement and pension block of nomina12 perceptions for XmlSerializer. Every amount is
 * stored as a decimal and emitted through a string attribute property. That property reads the
 * shared ComprobanteManager.MonedaComprobanteActual, allows only MXN, USD and XXX, and formats
 * with two decimals. Of the five amounts, TotalUnaExhibicion, TotalParcialidad and MontoDiario are
 * optional. Their string getters return null to drop the attribute unless the matching Specified
 * flag is true, and their string setters turn that flag on. IngresoAcumulable and
 * IngresoNoAcumulable are always written.
 */
using System;

namespace RalnoNex.SAT.v33
{

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.sat.gob.mx/nomina12")]
    public class NominaPercepcionesJubilacionPensionRetiro
    {

        /// <summary>
        /// The three optional amounts each pair a decimal with a bool flag that defaults to false.
        /// Until that flag is set, nothing is emitted for that amount.
        /// </summary>
        private decimal totalUnaExhibicionField;

        private bool totalUnaExhibicionFieldSpecified;

        private decimal totalParcialidadField;

        private bool totalParcialidadFieldSpecified;

        private decimal montoDiarioField;

        private bool montoDiarioFieldSpecified;

        /// <summary>
        /// The two income fields have no flag and are always serialized, so 0 is written as "0.00".
        /// </summary>
        private decimal ingresoAcumulableField;

        private decimal ingresoNoAcumulableField;

        /// <summary>
        /// Raw value, kept out of the XML, and emitted only via TotalUnaExhibicionFormateadoString.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public decimal TotalUnaExhibicion
        {
            get
            {
                return this.totalUnaExhibicionField;
            }
            set
            {
                this.totalUnaExhibicionField = value;
            }
        }

        /// <summary>
        /// TotalUnaExhibicion
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("TotalUnaExhibicion")]
        public string TotalUnaExhibicionFormateadoString
        {
            // The currency gate runs first, so an unset or unsupported currency throws even when
            // this amount would be omitted.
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
                            // A null return removes the TotalUnaExhibicion attribute from the
                            // output.
                            if ((this.totalUnaExhibicionFieldSpecified == false))
                                return null;

                            // For example, 120000 gives "120000.00" and 99.999 rounds to "100.00".
                            // The decimal separator follows the current culture.
                            return TotalUnaExhibicion.ToString("#0.00");
                        default:
                            throw new System.Exception($"Tipo moneda {(c_Moneda)Clases.Sistema.ComprobanteManager.MonedaComprobanteActual.Value} no registrada en obtener TotalUnaExhibicion");
                    }
                }
                else
                    throw new System.Exception("Tipo moneda no especifado de comprobante actual en comprobanteManager");
            }
            // Unlike the deductions totals, this setter also marks the amount as specified. Any
            // value read from XML, even "0", will be written back out.
            set { this.TotalUnaExhibicion = Convert.ToDecimal(value); this.totalUnaExhibicionFieldSpecified = true; }
        }

        /// <summary>
        /// Setting the decimal property directly does not change this flag, so code that assigns
        /// TotalUnaExhibicion must also set this to true for it to appear.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public bool TotalUnaExhibicionSpecified
        {
            get
            {
                return this.totalUnaExhibicionFieldSpecified;
            }
            set
            {
                this.totalUnaExhibicionFieldSpecified = value;
            }
        }

        /// <summary>
        /// Only emitted via TotalParcialidadFormateadoString when totalParcialidadFieldSpecified is
        /// true.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public decimal TotalParcialidad
        {
            get
            {
                return this.totalParcialidadField;
            }
            set
            {
                this.totalParcialidadField = value;
            }
        }

        /// <summary>
        /// TotalParcialidad
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("TotalParcialidad")]
        public string TotalParcialidadFormateadoString
        {
            // Currency check first, then the Specified check, then two-decimal formatting.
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
                            if ((this.totalParcialidadFieldSpecified == false))
                                return null;

                            return TotalParcialidad.ToString("#0.00");
                        default:
                            throw new System.Exception($"Tipo moneda {(c_Moneda)Clases.Sistema.ComprobanteManager.MonedaComprobanteActual.Value} no registrada en obtener TotalParcialidad");
                    }
                }
                else
                    throw new System.Exception("Tipo moneda no especifado de comprobante actual en comprobanteManager");
            }
            // Parses with the current culture and sets totalParcialidadFieldSpecified, so the
            // value is output on the next serialization.
            set { this.TotalParcialidad = Convert.ToDecimal(value); this.totalParcialidadFieldSpecified = true; }
        }

        /// <summary>
        /// Assigning TotalParcialidad directly leaves this unchanged.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public bool TotalParcialidadSpecified
        {
            get
            {
                return this.totalParcialidadFieldSpecified;
            }
            set
            {
                this.totalParcialidadFieldSpecified = value;
            }
        }

        /// <summary>
        /// Raw MontoDiario, serialized through MontoDiarioFormateadoString only when
        /// MontoDiarioSpecified is true.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public decimal MontoDiario
        {
            get
            {
                return this.montoDiarioField;
            }
            set
            {
                this.montoDiarioField = value;
            }
        }

        /// <summary>
        /// MontoDiario
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("MontoDiario")]
        public string MontoDiarioFormateadoString
        {
            // Throws for a missing or unsupported currency. Otherwise it returns null when
            // unspecified, or the value with two decimals, for example 450.5 as "450.50".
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
                            if ((this.montoDiarioFieldSpecified == false))
                                return null;

                            return MontoDiario.ToString("#0.00");
                        default:
                            throw new System.Exception($"Tipo moneda {(c_Moneda)Clases.Sistema.ComprobanteManager.MonedaComprobanteActual.Value} no registrada en obtener MontoDiario");
                    }
                }
                else
                    throw new System.Exception("Tipo moneda no especifado de comprobante actual en comprobanteManager");
            }
            // Also marks MontoDiario as specified; null input parses to 0 and still sets the flag.
            set { this.MontoDiario = Convert.ToDecimal(value); this.montoDiarioFieldSpecified = true; }
        }

        /// <summary>
        /// Decides whether MontoDiario reaches the XML.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public bool MontoDiarioSpecified
        {
            get
            {
                return this.montoDiarioFieldSpecified;
            }
            set
            {
                this.montoDiarioFieldSpecified = value;
            }
        }

        /// <summary>
        /// Mandatory amount with no flag, written through IngresoAcumulableFormateadoString.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public decimal IngresoAcumulable
        {
            get
            {
                return this.ingresoAcumulableField;
            }
            set
            {
                this.ingresoAcumulableField = value;
            }
        }

        /// <summary>
        /// IngresoAcumulable
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("IngresoAcumulable")]
        public string IngresoAcumulableFormateadoString
        {
            // Always returns a string once the currency is accepted, so the attribute is never
            // left out.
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
                            return IngresoAcumulable.ToString("#0.00");
                        default:
                            throw new System.Exception($"Tipo moneda {(c_Moneda)Clases.Sistema.ComprobanteManager.MonedaComprobanteActual.Value} no registrada en obtener IngresoAcumulable");
                    }
                }
                else
                    throw new System.Exception("Tipo moneda no especifado de comprobante actual en comprobanteManager");
            }
            // Current-culture parse; null gives 0.
            set { this.IngresoAcumulable = Convert.ToDecimal(value); }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public decimal IngresoNoAcumulable
        {
            get
            {
                return this.ingresoNoAcumulableField;
            }
            set
            {
                this.ingresoNoAcumulableField = value;
            }
        }

        /// <summary>
        /// IngresoNoAcumulable
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("IngresoNoAcumulable")]
        public string IngresoNoAcumulableFormateadoString
        {
            // Same rules as IngresoAcumulable: required, with the currency gated to MXN, USD and
            // XXX and a "#0.00" format.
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
                            return IngresoNoAcumulable.ToString("#0.00");
                        default:
                            throw new System.Exception($"Tipo moneda {(c_Moneda)Clases.Sistema.ComprobanteManager.MonedaComprobanteActual.Value} no registrada en obtener IngresoNoAcumulable");
                    }
                }
                else
                    throw new System.Exception("Tipo moneda no especifado de comprobante actual en comprobanteManager");
            }
            // Null input sets 0.
            set { this.IngresoNoAcumulable = Convert.ToDecimal(value); }
        }
    }
}
