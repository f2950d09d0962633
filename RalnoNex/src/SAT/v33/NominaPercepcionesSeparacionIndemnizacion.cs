/*
 * Maps the severance and indemnity block of nomina12 perceptions for XmlSerializer. Every field is
 * always written, since the class has no Specified flags. The four amounts are stored as decimals
 * and emitted through string attribute properties. Those properties read the shared
 * ComprobanteManager.MonedaComprobanteActual, throw unless it is MXN, USD or XXX, and format with
 * two decimals. NumAñosServicio is a plain integer attribute.
 */
using System;

namespace RalnoNex.SAT.v33
{

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.sat.gob.mx/nomina12")]
    public class NominaPercepcionesSeparacionIndemnizacion
    {

        /// <summary>
        /// The four decimal fields are each written through a matching FormateadoString property,
        /// never directly.
        /// </summary>
        private decimal totalPagadoField;

        private int numAñosServicioField;

        private decimal ultimoSueldoMensOrdField;

        private decimal ingresoAcumulableField;

        private decimal ingresoNoAcumulableField;

        /// <summary>
        /// Kept out of the XML; TotalPagadoFormateadoString carries it.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public decimal TotalPagado
        {
            get
            {
                return this.totalPagadoField;
            }
            set
            {
                this.totalPagadoField = value;
            }
        }

        /// <summary>
        /// TotalPagado
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("TotalPagado")]
        public string TotalPagadoFormateadoString
        {
            // Throws when no currency is set or it is outside MXN, USD and XXX. Serialization of
            // the whole document stops there.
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
                            // For example, 35000.4 becomes "35000.40" and 0 becomes "0.00".
                            return TotalPagado.ToString("#0.00");
                        default:
                            throw new System.Exception($"Tipo moneda {(c_Moneda)Clases.Sistema.ComprobanteManager.MonedaComprobanteActual.Value} no registrada en obtener TotalPagado");
                    }
                }
                else
                    throw new System.Exception("Tipo moneda no especifado de comprobante actual en comprobanteManager");
            }
            // Parses with the current culture; a null attribute string sets 0.
            set { this.TotalPagado = Convert.ToDecimal(value); }
        }

        /// <summary>
        /// Written by XmlSerializer as an integer and always present, including 0.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int NumAñosServicio
        {
            get
            {
                return this.numAñosServicioField;
            }
            set
            {
                this.numAñosServicioField = value;
            }
        }

        /// <summary>
        /// Serialized via UltimoSueldoMensOrdFormateadoString.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public decimal UltimoSueldoMensOrd
        {
            get
            {
                return this.ultimoSueldoMensOrdField;
            }
            set
            {
                this.ultimoSueldoMensOrdField = value;
            }
        }

        /// <summary>
        /// UltimoSueldoMensOrd
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("UltimoSueldoMensOrd")]
        public string UltimoSueldoMensOrdFormateadoString
        {
            // Same currency gate; always returns a value once it passes, for example 18000 as
            // "18000.00".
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
                            return UltimoSueldoMensOrd.ToString("#0.00");
                        default:
                            throw new System.Exception($"Tipo moneda {(c_Moneda)Clases.Sistema.ComprobanteManager.MonedaComprobanteActual.Value} no registrada en obtener UltimoSueldoMensOrd");
                    }
                }
                else
                    throw new System.Exception("Tipo moneda no especifado de comprobante actual en comprobanteManager");
            }
            // Current-culture parse of the attribute text.
            set { this.UltimoSueldoMensOrd = Convert.ToDecimal(value); }
        }

        /// <summary>
        /// Serialized via IngresoAcumulableFormateadoString.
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
            // Required amount: no Specified flag, and formatted with two decimals after the
            // currency check.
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
            // Null input yields 0.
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
            // Required amount under the same currency gate. The decimal separator follows the
            // current culture.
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
            // Current-culture parse; null gives 0.
            set { this.IngresoNoAcumulable = Convert.ToDecimal(value); }
        }
    }
}
