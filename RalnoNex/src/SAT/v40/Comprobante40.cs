using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;
using RalnoNex.Clases.Sistema;
using RalnoNex.SAT.v33;
using RalnoNex.SAT.v40.ComercioExterior20;

namespace RalnoNex.SAT.v40
{
    [XmlRoot(Namespace = "http://www.sat.gob.mx/cfd/4", IsNullable = false, ElementName = "Comprobante")]
    public class Comprobante40
    {
        private ComprobanteInformacionGlobal informacionGlobalField;

        private ComprobanteCfdiRelacionados cfdiRelacionadosField;

        private ComprobanteEmisor emisorField;

        private ComprobanteReceptor40 receptorField;

        private ComprobanteConcepto40[] conceptosField;

        private ComprobanteImpuestos40 impuestosField;

        private ComprobanteComplemento[] complementoField;

        private ComprobanteAddenda addendaField;

        private string versionField;

        private string serieField;

        private string folioField;

        private DateTime fechaField;

        private string selloField;

        private c_FormaPago formaPagoField;

        private bool formaPagoFieldSpecified;

        private string noCertificadoField;

        private string certificadoField;

        private string condicionesDePagoField;

        private Decimal subTotalField;

        private Decimal descuentoField;

        private bool descuentoFieldSpecified;

        private c_Moneda monedaField;

        private Decimal tipoCambioField;

        private bool tipoCambioFieldSpecified;

        private Decimal totalField;

        private c_TipoDeComprobante tipoDeComprobanteField;

        private c_Exportacion exportacionField;

        private c_MetodoPago metodoPagoField;

        private bool metodoPagoFieldSpecified;

        private int lugarExpedicionField;

        private string confirmacionField;

        /// <summary>
        /// Version starts at "4.0" so a new instance serializes with that attribute; when
        /// deserializing, the value found in the XML replaces it.
        /// </summary>
        public Comprobante40()
        {
            Version = "4.0";
        }

        public ComprobanteInformacionGlobal InformacionGlobal
        {
            get
            {
                return informacionGlobalField;
            }
            set
            {
                informacionGlobalField = value;
            }
        }

        public ComprobanteCfdiRelacionados CfdiRelacionados
        {
            get
            {
                return cfdiRelacionadosField;
            }
            set
            {
                cfdiRelacionadosField = value;
            }
        }

        public ComprobanteEmisor Emisor
        {
            get
            {
                return emisorField;
            }
            set
            {
                emisorField = value;
            }
        }

        public ComprobanteReceptor40 Receptor
        {
            get
            {
                return receptorField;
            }
            set
            {
                receptorField = value;
            }
        }

        [XmlArrayItem("Concepto", IsNullable = false)]
        public ComprobanteConcepto40[] Conceptos
        {
            get
            {
                return conceptosField;
            }
            set
            {
                conceptosField = value;
            }
        }

        public ComprobanteImpuestos40 Impuestos
        {
            get
            {
                return impuestosField;
            }
            set
            {
                impuestosField = value;
            }
        }

        /// <summary>
        /// XmlElement on an array writes each item as its own repeated Complemento element with no
        /// wrapping parent, unlike Conceptos, whose XmlArrayItem puts every Concepto inside one
        /// Conceptos element.
        /// </summary>
        [XmlElement("Complemento")]
        public ComprobanteComplemento[] Complemento
        {
            get
            {
                return complementoField;
            }
            set
            {
                complementoField = value;
            }
        }

        public ComprobanteAddenda Addenda
        {
            get
            {
                return addendaField;
            }
            set
            {
                addendaField = value;
            }
        }

        [XmlAttribute]
        public string Version
        {
            get
            {
                return versionField;
            }
            set
            {
                versionField = value;
            }
        }

        [XmlAttribute]
        public string Serie
        {
            // An empty string is turned into null so XmlSerializer drops the Serie attribute
            // instead of writing an empty one; a Serie set to "" therefore reads back as null.
            get {
                if (!string.IsNullOrEmpty(serieField))
                {
                    return serieField;
                }   
                return null;
            }
            set
            {
                serieField = value;
            }
        }

        [XmlAttribute]
        public string Folio
        {
            get
            {
                return folioField;
            }
            set
            {
                folioField = value;
            }
        }

        /// <summary>
        /// Fecha itself is XmlIgnore, so this string is the only way the date reaches the XML: date
        /// and time are joined with a literal T and no fraction or offset, so a time of 2:05:09.750
        /// PM gives "T14:05:09" and the milliseconds are lost. Reading goes through DateTime.Parse,
        /// so text it cannot read throws.
        /// </summary>
        [XmlAttribute("Fecha")]
        public string fechaFormateadoString
        {
            get
            {
                return string.Format("{0}T{1}", Fecha.ToString("yyyy-MM-dd"), Fecha.ToString("HH:mm:ss"));
            }
            set
            {
                Fecha = DateTime.Parse(value);
            }
        }

        [XmlIgnore]
        public DateTime Fecha
        {
            get
            {
                return fechaField;
            }
            set
            {
                fechaField = value;
            }
        }

        [XmlAttribute]
        public string Sello
        {
            get
            {
                return selloField;
            }
            set
            {
                selloField = value;
            }
        }

        [XmlAttribute]
        public c_FormaPago FormaPago
        {
            get
            {
                return formaPagoField;
            }
            set
            {
                formaPagoField = value;
                // Any assignment, even of the enum's default member, marks FormaPago for output;
                // to leave the attribute out, set FormaPagoSpecified to false after assigning,
                // since a later assignment turns it back on.
                formaPagoFieldSpecified = true;
            }
        }

        [XmlIgnore]
        public bool FormaPagoSpecified
        {
            get
            {
                return formaPagoFieldSpecified;
            }
            set
            {
                formaPagoFieldSpecified = value;
            }
        }

        [XmlAttribute]
        public string NoCertificado
        {
            get
            {
                return noCertificadoField;
            }
            set
            {
                noCertificadoField = value;
            }
        }

        [XmlAttribute]
        public string Certificado
        {
            get
            {
                return certificadoField;
            }
            set
            {
                certificadoField = value;
            }
        }

        [XmlAttribute]
        public string CondicionesDePago
        {
            get
            {
                return condicionesDePagoField;
            }
            set
            {
                condicionesDePagoField = value;
            }
        }

        [XmlIgnore]
        public Decimal SubTotal
        {
            get
            {
                return subTotalField;
            }
            set
            {
                subTotalField = value;
            }
        }

        /// <summary>
        /// The written SubTotal depends on Moneda at serialization time: MXN and USD go through
        /// ComprobanteManager.TruncarSAT with 2 places and then "#0.00", so 5 becomes "5.00" and
        /// 0.5 becomes "0.50"; XXX is written with "#0" and no decimals, without TruncarSAT; any
        /// other currency throws, which stops the whole Comprobante from serializing.
        /// </summary>
        [XmlAttribute("SubTotal")]
        public string SubtotalFormateadoString
        {
            get {
                switch (Moneda)
                {
                    case (c_Moneda.MXN):
                    case (c_Moneda.USD):
                        var subTotal2 = ComprobanteManager.TruncarSAT(SubTotal, 2);
                        return subTotal2.ToString("#0.00");
                    case (c_Moneda.XXX):
                        return SubTotal.ToString("#0");
                    default:
                        throw new Exception($"Tipo moneda {Moneda} no registrada en obtener subtotal");
                }
            }
            set
            {
                // Convert.ToDecimal fills SubTotal when reading XML; the Moneda switch above is
                // used only when writing.
                SubTotal = Convert.ToDecimal(value);
            }
        }

        [XmlIgnore]
        public Decimal Descuento
        {
            get
            {
                return descuentoField;
            }
            set
            {
                descuentoField = value;
                // Only a positive discount is marked for output: 0 or a negative amount clears
                // DescuentoSpecified, so the Descuento attribute is omitted. Setting
                // DescuentoSpecified directly afterwards overrides this.
                descuentoFieldSpecified = value > Decimal.Zero;
            }
        }

        [XmlAttribute("Descuento")]
        public string DescuentoFormateadoString
        {
            get {
                // When DescuentoSpecified is false the getter returns null and XmlSerializer
                // writes no Descuento attribute, whatever the Moneda.
                if (descuentoFieldSpecified)
                {
                    switch (Moneda)
                    {
                        case (c_Moneda.MXN):
                        case (c_Moneda.USD):
                            // Like SubTotal and Total, the discount is truncated to two
                            // decimals, so 10.555 becomes "10.55".
                            var descuento2 = ComprobanteManager.TruncarSAT(Descuento, 2);
                            return descuento2.ToString("#0.00");
                        case (c_Moneda.XXX):
                            return Descuento.ToString("#0");
                        default:
                            throw new Exception($"Tipo moneda {Moneda} no registrada en obtener Descuento");
                    }
                }
                else
                    return null;
            }
            set
            {
                Descuento = Convert.ToDecimal(value);
            }
        }

        [XmlIgnore]
        public bool DescuentoSpecified
        {
            get
            {
                return descuentoFieldSpecified;
            }
            set
            {
                descuentoFieldSpecified = value;
            }
        }

        [XmlAttribute]
        public c_Moneda Moneda
        {
            get
            {
                return monedaField;
            }
            set
            {
                monedaField = value;
            }
        }

        [XmlAttribute]
        public Decimal TipoCambio
        {
            get
            {
                return tipoCambioField;
            }
            set
            {
                tipoCambioField = value;
                // The rate is marked for output only when above 1: a TipoCambio of 1, 0 or 0.5
                // leaves TipoCambioSpecified false and the attribute is skipped, while 17.25 is
                // written. Unlike the amounts, the decimal itself is the XML attribute, so no
                // Moneda formatting applies.
                tipoCambioFieldSpecified = value > Decimal.One;
            }
        }

        [XmlIgnore]
        public bool TipoCambioSpecified
        {
            get
            {
                return tipoCambioFieldSpecified;
            }
            set
            {
                tipoCambioFieldSpecified = value;
            }
        }

        [XmlIgnore]
        public Decimal Total
        {
            get
            {
                return totalField;
            }
            set
            {
                totalField = value;
            }
        }

        /// <summary>
        /// Follows the same Moneda rules as SubTotal: MXN or USD give two decimals after
        /// TruncarSAT, XXX gives a whole number, and any other currency throws during
        /// serialization.
        /// </summary>
        [XmlAttribute("Total")]
        public string TotalFormateadoString
        {
            get
            {
                switch (Moneda)
                {
                    case (c_Moneda.MXN):
                    case (c_Moneda.USD):
                        var total2 = ComprobanteManager.TruncarSAT(Total, 2);
                        return total2.ToString("#0.00");
                    case (c_Moneda.XXX):
                        return Total.ToString("#0");
                    default:
                        throw new Exception($"Tipo moneda {Moneda} no registrada en obtener Total");
                }
            }
            set
            {
                Total = Convert.ToDecimal(value);
            }
        }

        [XmlAttribute]
        public c_TipoDeComprobante TipoDeComprobante
        {
            get
            {
                return tipoDeComprobanteField;
            }
            set
            {
                tipoDeComprobanteField = value;
            }
        }

        [XmlAttribute]
        public c_Exportacion Exportacion
        {
            get
            {
                return exportacionField;
            }
            set
            {
                exportacionField = value;
            }
        }

        [XmlAttribute]
        public c_MetodoPago MetodoPago
        {
            get
            {
                return metodoPagoField;
            }
            set
            {
                metodoPagoField = value;
                // As with FormaPago, assigning any value turns MetodoPagoSpecified on; clear it
                // afterwards to omit the attribute.
                metodoPagoFieldSpecified = true;
            }
        }

        [XmlIgnore]
        public bool MetodoPagoSpecified
        {
            get
            {
                return metodoPagoFieldSpecified;
            }
            set
            {
                metodoPagoFieldSpecified = value;
            }
        }

        [XmlAttribute]
        [XmlIgnore]
        public int LugarExpedicion
        {
            get
            {
                return lugarExpedicionField;
            }
            set
            {
                lugarExpedicionField = value;
            }
        }

        /// <summary>
        /// The "00000" format left-pads the int to five digits, so 1000 is written as "01000";
        /// reading parses back to the int, dropping the leading zeros, which the format restores on
        /// the next write. Values over 99999 are written with all their digits.
        /// </summary>
        [XmlAttribute("LugarExpedicion")]
        public string LugarExpedicionFormateadoString
        {
            get { return LugarExpedicion.ToString("00000"); }
            set { LugarExpedicion = Convert.ToInt32(value); }
        }

        [XmlAttribute]
        public string Confirmacion
        {
            get
            {
                return confirmacionField;
            }
            set
            {
                confirmacionField = value;
            }
        }
    }
}
