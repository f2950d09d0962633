/*
 * Models one other-payment entry of a nomina12 payroll complement plus its two optional child
 * elements, for XmlSerializer. The entry's own fields are attributes. SubsidioAlEmpleo and
 * CompensacionSaldosAFavor are nested elements, written only when their references are non-null.
 * Amounts inside the nested types go through string properties that read the shared
 * ComprobanteManager.MonedaComprobanteActual and format with two decimals. The entry's own Importe
 * is a decimal attribute serialized directly.
 */
using System;

namespace RalnoNex.SAT.v33
{

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.sat.gob.mx/nomina12")]
    public class NominaOtroPago
    {

        /// <summary>
        /// Null by default, so the SubsidioAlEmpleo element is absent until an instance is
        /// assigned.
        /// </summary>
        private NominaOtroPagoSubsidioAlEmpleo subsidioAlEmpleoField;

        /// <summary>
        /// Null by default, so the CompensacionSaldosAFavor element is absent until an instance is
        /// assigned.
        /// </summary>
        private NominaOtroPagoCompensacionSaldosAFavor compensacionSaldosAFavorField;

        private RalnoNex.SAT.v33.CatsNomina.c_TipoOtroPago tipoOtroPagoField;

        private string claveField;

        private string conceptoField;

        private decimal importeField;

        /// <summary>
        /// Having no XML attribute, this property is serialized as a child element named
        /// SubsidioAlEmpleo.
        /// </summary>
        public NominaOtroPagoSubsidioAlEmpleo SubsidioAlEmpleo
        {
            get
            {
                return this.subsidioAlEmpleoField;
            }
            set
            {
                this.subsidioAlEmpleoField = value;
            }
        }

        /// <summary>
        /// Also serialized as a child element. It can coexist with SubsidioAlEmpleo, since nothing
        /// here lets only one of the two be set.
        /// </summary>
        public NominaOtroPagoCompensacionSaldosAFavor CompensacionSaldosAFavor
        {
            get
            {
                return this.compensacionSaldosAFavorField;
            }
            set
            {
                this.compensacionSaldosAFavorField = value;
            }
        }

        /// <summary>
        /// Written through XmlSerializer's standard enum conversion.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public RalnoNex.SAT.v33.CatsNomina.c_TipoOtroPago TipoOtroPago
        {
            get
            {
                return this.tipoOtroPagoField;
            }
            set
            {
                this.tipoOtroPagoField = value;
            }
        }

        /// <summary>
        /// Null strings leave the Clave and Concepto attributes out.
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
        /// This amount is a decimal attribute, so it bypasses the currency check and the "#0.00"
        /// format. XmlSerializer writes it with invariant culture and keeps the value's own scale,
        /// so 1500m gives "1500" and 1500.50m gives "1500.50".
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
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
    }

    /// <summary>
    /// The subsidy detail, holding a single amount attribute.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.sat.gob.mx/nomina12")]
    public class NominaOtroPagoSubsidioAlEmpleo
    {

        private decimal subsidioCausadoField;

        [System.Xml.Serialization.XmlIgnore()]
        public decimal SubsidioCausado
        {
            get
            {
                return this.subsidioCausadoField;
            }
            set
            {
                this.subsidioCausadoField = value;
            }
        }

        /// <summary>
        /// SubsidioCausado
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("SubsidioCausado")]
        public string SubsidioCausadoFormateadoString
        {
            // Requires the current currency to be MXN, USD or XXX, otherwise throws. With no
            // Specified flag, SubsidioCausado is always written, for example 0 as "0.00".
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
                            return SubsidioCausado.ToString("#0.00");
                        default:
                            throw new System.Exception($"Tipo moneda {(c_Moneda)Clases.Sistema.ComprobanteManager.MonedaComprobanteActual.Value} no registrada en obtener SubsidioCausado");
                    }
                }
                else
                    throw new System.Exception("Tipo moneda no especifado de comprobante actual en comprobanteManager");
            }
            // Parses with the current culture; a null string sets 0.
            set { this.SubsidioCausado = Convert.ToDecimal(value); }
        }
    }

    /// <summary>
    /// The balance-compensation detail: two formatted amounts and a year attribute.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.sat.gob.mx/nomina12")]
    public class NominaOtroPagoCompensacionSaldosAFavor
    {
        private decimal saldoAFavorField;

        private short añoField;

        private decimal remanenteSalFavField;

        [System.Xml.Serialization.XmlIgnore()]
        public decimal SaldoAFavor
        {
            get
            {
                return this.saldoAFavorField;
            }
            set
            {
                this.saldoAFavorField = value;
            }
        }

        /// <summary>
        /// SaldoAFavor
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("SaldoAFavor")]
        public string SaldoAFavorFormateadoString
        {
            // Same currency gate as the other amounts; SaldoAFavor is always written when the gate
            // passes. For example, 2500.755 rounds to "2500.76".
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
                            return SaldoAFavor.ToString("#0.00");
                        default:
                            throw new System.Exception($"Tipo moneda {(c_Moneda)Clases.Sistema.ComprobanteManager.MonedaComprobanteActual.Value} no registrada en obtener SaldoAFavor");
                    }
                }
                else
                    throw new System.Exception("Tipo moneda no especifado de comprobante actual en comprobanteManager");
            }
            // Current-culture parse of the incoming attribute text.
            set { this.SaldoAFavor = Convert.ToDecimal(value); }
        }

        /// <summary>
        /// A short holds values up to 32767. XmlSerializer writes it as a plain integer, always
        /// present.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public short Año
        {
            get
            {
                return this.añoField;
            }
            set
            {
                this.añoField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public decimal RemanenteSalFav
        {
            get
            {
                return this.remanenteSalFavField;
            }
            set
            {
                this.remanenteSalFavField = value;
            }
        }

        /// <summary>
        /// RemanenteSalFav
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("RemanenteSalFav")]
        public string RemanenteSalFavFormateadoString
        {
            // Always written when the currency check passes; a zero remainder appears as "0.00".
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
                            return RemanenteSalFav.ToString("#0.00");
                        default:
                            throw new System.Exception($"Tipo moneda {(c_Moneda)Clases.Sistema.ComprobanteManager.MonedaComprobanteActual.Value} no registrada en obtener RemanenteSalFav");
                    }
                }
                else
                    throw new System.Exception("Tipo moneda no especifado de comprobante actual en comprobanteManager");
            }
            // Null input sets 0.
            set { this.RemanenteSalFav = Convert.ToDecimal(value); }
        }
    }
}
