using System;
using System.Xml.Serialization;
using RalnoNex.Clases.Sistema;

namespace RalnoNex.SAT.v33
{
    /// <summary>
    /// Raíz del CFDI 3.3. Es una clase propia (no deriva de ComprobanteBase) para que el Receptor
    /// se escriba en el orden del esquema: CfdiRelacionados, Emisor, Receptor, Conceptos,
    /// Impuestos, Complemento, Addenda. Las clases de los nodos no fijan espacio de nombres, así
    /// que toman el cfd/3 de esta raíz.
    /// </summary>
    [XmlRoot(Namespace = "http://www.sat.gob.mx/cfd/3", IsNullable = false, ElementName = "Comprobante")]
    public class Comprobante33
    {
        private ComprobanteCfdiRelacionados cfdiRelacionadosField;

        private ComprobanteEmisor emisorField;

        private ComprobanteReceptor receptorField;

        private ComprobanteConcepto[] conceptosField;

        private ComprobanteImpuestos impuestosField;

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

        private c_MetodoPago metodoPagoField;

        private bool metodoPagoFieldSpecified;

        private int lugarExpedicionField;

        private string confirmacionField;

        public Comprobante33()
        {
            // Los comprobantes nuevos nacen en 3.3; al deserializar se sobreescribe con lo que
            // traiga el documento.
            Version = "3.3";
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

        public ComprobanteReceptor Receptor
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
        public ComprobanteConcepto[] Conceptos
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

        public ComprobanteImpuestos Impuestos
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
            get
            {
                // Una Serie vacía se devuelve nula para que no se escriba el atributo vacío.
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

        [XmlAttribute("Fecha")]
        public string fechaFormateadoString
        {
            get
            {
                // yyyy-MM-ddTHH:mm:ss, sin fracciones de segundo ni zona horaria.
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
                // Asignarla la marca para que se escriba; para omitirla se limpia FormaPagoSpecified
                // después de la última asignación.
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

        [XmlAttribute("SubTotal")]
        public string SubtotalFormateadoString
        {
            get
            {
                switch (Moneda)
                {
                    case (c_Moneda.MXN):
                    case (c_Moneda.USD):
                        // POR REQ SAT: se trunca a dos decimales, 1234.567 queda "1234.56".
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
                // Sólo un descuento mayor a cero se escribe.
                descuentoFieldSpecified = value > Decimal.Zero;
            }
        }

        [XmlAttribute("Descuento")]
        public string DescuentoFormateadoString
        {
            get
            {
                if (descuentoFieldSpecified)
                {
                    switch (Moneda)
                    {
                        case (c_Moneda.MXN):
                        case (c_Moneda.USD):
                            // Con los decimales de la moneda (2), igual que en 4.0.
                            return ComprobanteManager.TruncarSAT(Descuento, 2).ToString("#0.00");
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
                // Sólo un tipo de cambio mayor a uno se escribe.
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

        [XmlAttribute("Total")]
        public string TotalFormateadoString
        {
            get
            {
                switch (Moneda)
                {
                    case (c_Moneda.MXN):
                    case (c_Moneda.USD):
                        // POR REQ DEL SAT, se trunca a 2 decimales antes de imprimir.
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
        public c_MetodoPago MetodoPago
        {
            get
            {
                return metodoPagoField;
            }
            set
            {
                metodoPagoField = value;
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
        /// El código postal se guarda como int y se escribe a cinco dígitos, 1000 queda "01000".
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
