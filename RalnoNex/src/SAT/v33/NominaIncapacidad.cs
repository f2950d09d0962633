/*
 * Describes one disability entry of a nomina12 payroll complement for XmlSerializer. Days and type
 * are plain attributes. The optional ImporteMonetario amount is stored as a decimal and written
 * through a string attribute. That attribute needs ComprobanteManager.MonedaComprobanteActual to
 * be MXN, USD or XXX, and is left out unless ImporteMonetarioSpecified is true.
 */
using System;

namespace RalnoNex.SAT.v33
{

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.sat.gob.mx/nomina12")]
    public class NominaIncapacidad
    {

        private int diasIncapacidadField;

        private RalnoNex.SAT.v33.CatsNomina.c_TipoIncapacidad tipoIncapacidadField;

        private decimal importeMonetarioField;

        private bool importeMonetarioFieldSpecified;

        /// <summary>
        /// Always written, even when 0, because there is no Specified flag for it.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int DiasIncapacidad
        {
            get
            {
                return this.diasIncapacidadField;
            }
            set
            {
                this.diasIncapacidadField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public RalnoNex.SAT.v33.CatsNomina.c_TipoIncapacidad TipoIncapacidad
        {
            get
            {
                return this.tipoIncapacidadField;
            }
            set
            {
                this.tipoIncapacidadField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public decimal ImporteMonetario
        {
            get
            {
                return this.importeMonetarioField;
            }
            set
            {
                this.importeMonetarioField = value;
            }
        }

        /// <summary>
        /// ImporteMonetario
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("ImporteMonetario")]
        public string ImporteMonetarioFormateadoString
        {
            // Throws when the shared current currency is unset or outside MXN, USD and XXX,
            // whether or not the amount is specified.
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
                            // A null return keeps ImporteMonetario out of the element.
                            if ((this.importeMonetarioFieldSpecified == false))
                                return null;

                            // Two fixed decimals, for example 850 becomes "850.00".
                            return ImporteMonetario.ToString("#0.00");
                        default:
                            throw new System.Exception($"Tipo moneda {(c_Moneda)Clases.Sistema.ComprobanteManager.MonedaComprobanteActual.Value} no registrada en obtener ImporteMonetario");
                    }
                }
                else
                    throw new System.Exception("Tipo moneda no especifado de comprobante actual en comprobanteManager");
            }
            // Parses with the current culture, null gives 0, and the Specified flag is not
            // changed.
            set { this.ImporteMonetario = Convert.ToDecimal(value); }
        }

        /// <summary>
        /// Must be set to true for the amount to be emitted.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public bool ImporteMonetarioSpecified
        {
            get
            {
                return this.importeMonetarioFieldSpecified;
            }
            set
            {
                this.importeMonetarioFieldSpecified = value;
            }
        }
    }
}
