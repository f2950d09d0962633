/*
 * Holds the header data of a tax receipt and maps it to XML attributes and elements for
 * XmlSerializer. Amounts, the date and the place code are kept in typed properties marked
 * XmlIgnore, and paired string properties format them on write and parse them on read. The
 * Subtotal, Total and Descuento strings choose their format from Moneda, so Moneda must be set to
 * MXN, USD or XXX before serializing, or the getters throw. Optional attributes are governed by
 * *Specified flags that some setters raise by themselves. t_Ubicacion is a separate address record
 * written entirely as attributes.
 */
using Newtonsoft.Json;
using System;
using System.Xml.Serialization;
using Microsoft.CSharp;
using SER = Newtonsoft.Json.DefaultValueHandling;
namespace RalnoNex.SAT
{
    /// <summary>
    /// Abstract base for the version-specific receipts; Version selects how Receptor is cast, and
    /// the rest of the shape follows the v33 types.
    /// </summary>
    public abstract class ComprobanteBase
    {

        private RalnoNex.SAT.v33.ComprobanteCfdiRelacionados cfdiRelacionadosField;

        private RalnoNex.SAT.v33.ComprobanteEmisor emisorField;

        private object receptorField;

        private RalnoNex.SAT.v33.ComprobanteConcepto[] conceptosField;

        private RalnoNex.SAT.v33.ComprobanteImpuestos impuestosField;

        private RalnoNex.SAT.v33.ComprobanteComplemento[] complementoField;

        private RalnoNex.SAT.v33.ComprobanteAddenda addendaField;

        private string versionField;

        private string serieField;

        private string folioField;

        private System.DateTime fechaField;

        private string selloField;

        /// <summary>
        /// Paired with formaPagoFieldSpecified, because an enum cannot be null; without the flag
        /// the default member would always be written.
        /// </summary>
        private RalnoNex.SAT.v33.c_FormaPago formaPagoField;

        private bool formaPagoFieldSpecified;

        private string noCertificadoField;

        private string certificadoField;

        private string condicionesDePagoField;

        private decimal subTotalField;

        /// <summary>
        /// Only emitted through DescuentoFormateadoString, which checks descuentoFieldSpecified
        /// rather than this amount.
        /// </summary>
        private decimal descuentoField;

        private bool descuentoFieldSpecified;

        private RalnoNex.SAT.v33.c_Moneda monedaField;

        /// <summary>
        /// A value of 1 or less leaves tipoCambioFieldSpecified false, so the attribute is dropped.
        /// </summary>
        private decimal tipoCambioField;

        private bool tipoCambioFieldSpecified;

        private decimal totalField;

        private RalnoNex.SAT.v33.c_TipoDeComprobante tipoDeComprobanteField;

        private RalnoNex.SAT.v33.c_MetodoPago metodoPagoField;

        private bool metodoPagoFieldSpecified;

        /// <summary>
        /// Held as an int, so leading zeros are lost here and restored by
        /// LugarExpedicionFormateadoString.
        /// </summary>
        private int lugarExpedicionField;

        private string confirmacionField;

        public RalnoNex.SAT.v33.ComprobanteCfdiRelacionados CfdiRelacionados
        {
            get
            {
                return this.cfdiRelacionadosField;
            }
            set
            {
                this.cfdiRelacionadosField = value;
            }
        }

        public RalnoNex.SAT.v33.ComprobanteEmisor Emisor
        {
            get
            {
                return this.emisorField;
            }
            set
            {
                this.emisorField = value;
            }
        }

        /// <summary>
        /// XmlIgnore keeps both Receptor and ReceptorObj out of the serialized XML, so the receptor
        /// must be written by other means.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public object Receptor
        {
            get
            {
                // Any Version other than "3.3" or "4.0", including null, throws here. A stored
                // object of the wrong type for the version fails the cast with
                // InvalidCastException. A null ReceptorObj passes either cast and returns null.
                switch (Version)
                {
                    case "3.3": return (RalnoNex.SAT.v33.ComprobanteReceptor)ReceptorObj;
                    case "4.0": return (RalnoNex.SAT.v40.ComprobanteReceptor40)ReceptorObj;
                    default: throw new Exception("version " + Version + " comprobante no soportado");
                }
            }
            // No type check happens on write; a mismatch with Version only surfaces on the next
            // read of Receptor.
            set
            {
                ReceptorObj = value;
            }
        }
        [System.Xml.Serialization.XmlIgnore]
        public object ReceptorObj { get; set; }
    

        [System.Xml.Serialization.XmlArrayItem("Concepto", IsNullable = false)]
        public RalnoNex.SAT.v33.ComprobanteConcepto[] Conceptos
        {
            get
            {
                return this.conceptosField;
            }
            set
            {
                this.conceptosField = value;
            }
        }

        public RalnoNex.SAT.v33.ComprobanteImpuestos Impuestos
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

        [System.Xml.Serialization.XmlElement("Complemento")]
        public RalnoNex.SAT.v33.ComprobanteComplemento[] Complemento
        {
            get
            {
                return this.complementoField;
            }
            set
            {
                this.complementoField = value;
            }
        }
        public RalnoNex.SAT.v33.ComprobanteAddenda Addenda
        {
            get
            {
                return this.addendaField;
            }
            set
            {
                this.addendaField = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public string Version
        {
            get
            {
                return this.versionField;
            }
            set
            {
                this.versionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public string Serie
        {
            get
            {
                // An empty Serie is turned into null, and XmlSerializer writes no attribute for a
                // null string, so Serie="" never appears.
                if (!string.IsNullOrEmpty(this.serieField))
                {
                    return this.serieField;
                }

                return null;
            }
            set
            {
                this.serieField = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public string Folio
        {
            get
            {
                return this.folioField;
            }
            set
            {
                this.folioField = value;
            }
        }

        /// <summary>
        /// The XML Fecha attribute comes from this string, not from the DateTime, so the output has
        /// whole seconds and no time-zone offset.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("Fecha")]
        public string fechaFormateadoString
        {
            get
            {
                // Each part is formatted from the same Fecha value. For example, a date with time
                // 09:05:07.123 is written as yyyy-MM-ddT09:05:07, with the milliseconds dropped.
                return string.Format("{0}T{1}", this.Fecha.ToString("yyyy-MM-dd"), this.Fecha.ToString("HH:mm:ss"));
            }
            set
            {
                // DateTime.Parse uses the current culture, and a null or malformed attribute
                // throws during deserialization.
                this.Fecha = DateTime.Parse(value);
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public System.DateTime Fecha
        {
            get
            {
                return this.fechaField;
            }
            set
            {
                this.fechaField = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public string Sello
        {
            get
            {
                return this.selloField;
            }
            set
            {
                this.selloField = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public RalnoNex.SAT.v33.c_FormaPago FormaPago
        {
            get
            {
                return this.formaPagoField;
            }
            // Any assignment, even of the enum's default member, marks FormaPago as present.
            // Setting FormaPagoSpecified to false afterwards removes it again.
            set
            {
                this.formaPagoField = value;
                this.formaPagoFieldSpecified = true;
            }
        }

        /// <summary>
        /// XmlSerializer reads this by name to decide whether to write FormaPago and sets it when
        /// the attribute is read. It is not itself serialized.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool FormaPagoSpecified
        {
            get
            {
                return this.formaPagoFieldSpecified;
            }
            set
            {
                this.formaPagoFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public string NoCertificado
        {
            get
            {
                return this.noCertificadoField;
            }
            set
            {
                this.noCertificadoField = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public string Certificado
        {
            get
            {
                return this.certificadoField;
            }
            set
            {
                this.certificadoField = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public string CondicionesDePago
        {
            get
            {
                return this.condicionesDePagoField;
            }
            set
            {
                this.condicionesDePagoField = value;
            }
        }

        /// <summary>
        /// The decimal is not written directly; SubtotalFormateadoString below carries the SubTotal
        /// attribute.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
       
        public decimal SubTotal
        {
            get
            {
                return this.subTotalField;
            }
            set
            {
                this.subTotalField = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute("SubTotal")]
        public string SubtotalFormateadoString
        {
            get
            {
              
                //  POR REQ SAT
                switch (Moneda)
                {
                    // MXN and USD go through ComprobanteManager.TruncarSAT with 2 places, and then
                    // "#0.00" keeps two decimals and at least one integer digit. For example, 0.5
                    // is written as "0.50".
                    case SAT.v33.c_Moneda.MXN:
                    case SAT.v33.c_Moneda.USD:
                        return (Clases.Sistema.ComprobanteManager.TruncarSAT(SubTotal, 2)).ToString("#0.00");
                       
                    // XXX is written with no decimal places, so any fraction is rounded away by
                    // the "#0" format and not truncated.
                    case SAT.v33.c_Moneda.XXX:
                        return SubTotal.ToString("#0");

                    // Any other currency throws, which aborts the whole serialization of the
                    // receipt.
                    default:
                        
                        throw new System.Exception($"Tipo moneda {Moneda} no registrada en obtener subtotal");
                }
             
            }
            set
            {
                // Convert.ToDecimal parses with the current culture. A null string gives 0, and
                // text that is not a number throws.
                this.SubTotal = Convert.ToDecimal(value);
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public decimal Descuento
        {
            get
            {
                return this.descuentoField;
            }
            // Zero or a negative amount clears the flag, and this setter overwrites any earlier
            // manual DescuentoSpecified.
            set
            {
                this.descuentoField = value;
                this.descuentoFieldSpecified = (value > 0m);
            }
        }

        [System.Xml.Serialization.XmlAttribute("Descuento")]
        public string DescuentoFormateadoString
        {
            get
            {
                // This follows the flag, not the amount. If DescuentoSpecified is set true by hand
                // with a zero discount, "0.00" is written for MXN or USD.
                if (descuentoFieldSpecified)
                {
                    switch (Moneda)
                    {
                        case SAT.v33.c_Moneda.MXN:
                        case SAT.v33.c_Moneda.USD:
                            // Like SubTotal and Total, the discount keeps 2 decimals before
                            // formatting.
                            return (Clases.Sistema.ComprobanteManager.TruncarSAT(Descuento, 2)).ToString("#0.00");

                        // XXX is written as a whole number, matching SubTotal and Total.
                        case SAT.v33.c_Moneda.XXX:
                            return Descuento.ToString("#0");

                        default:
                            

                            throw new System.Exception($"Tipo moneda {Moneda} no registrada en obtener Descuento");
                    }
                   
                }

                // A null return leaves the Descuento attribute out of the XML.
                return null;
            }
            // Going through the Descuento property means a parsed "0" also leaves the flag
            // cleared.
            set
            {
                this.Descuento = Convert.ToDecimal(value);
            }
        }
        
        /// <summary>
        /// Because the XML attribute is attached to DescuentoFormateadoString, this flag acts
        /// through that getter and not through the serializer's Specified naming pattern.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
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

        [System.Xml.Serialization.XmlAttribute]
        public RalnoNex.SAT.v33.c_Moneda Moneda
        {
            get
            {
                return this.monedaField;
            }
            set
            {
                this.monedaField = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public decimal TipoCambio
        {
            get
            {
                return this.tipoCambioField;
            }
            // Order matters here. Assigning TipoCambio recomputes the flag, so any earlier
            // TipoCambioSpecified value is lost. For example, 1 gives false and 17.25 gives true.
            set
            {
                this.tipoCambioField = value;
                this.tipoCambioFieldSpecified = (value > 1m);
            }
        }

        /// <summary>
        /// Setting this to true after a value of 1 forces TipoCambio="1" into the XML.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool TipoCambioSpecified
        {
            get
            {
                return this.tipoCambioFieldSpecified;
            }
            set
            {
                this.tipoCambioFieldSpecified = value;
            }
        }

        /// <summary>
        /// The decimal is not written directly; TotalFormateadoString carries the Total attribute.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public decimal Total
        {
            get
            {
                return this.totalField;
            }
            set
            {
                this.totalField = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute("Total")]
        public string TotalFormateadoString
        {
            get
            {

                //   POR REQ DEL SAT , se debe truncar usando 2 decimales antes de imprimir 
                switch (Moneda)
                {
                    // Formatted in the same way as SubtotalFormateadoString. For example, if
                    // TruncarSAT keeps 1234.5 as is, it is written as "1234.50".
                    case SAT.v33.c_Moneda.MXN:
                    case SAT.v33.c_Moneda.USD:

                        return (Clases.Sistema.ComprobanteManager.TruncarSAT(Total,2)).ToString("#0.00");
                        

                    // XXX writes Total as a whole number with no decimal point.
                    case SAT.v33.c_Moneda.XXX:
                        return Total.ToString("#0");


                    // Reading Total with an unlisted currency throws, just as SubTotal does.
                    default:

                        throw new System.Exception($"Tipo moneda {Moneda} no registrada en obtener Total");
                }

            }
            set
            {
                // Uses the same parsing as the SubTotal setter: current culture, null gives 0, and
                // other bad text throws.
                this.Total = Convert.ToDecimal(value);
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public RalnoNex.SAT.v33.c_TipoDeComprobante TipoDeComprobante
        {
            get
            {
                return this.tipoDeComprobanteField;
            }
            set
            {
                this.tipoDeComprobanteField = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public RalnoNex.SAT.v33.c_MetodoPago MetodoPago
        {
            get
            {
                return this.metodoPagoField;
            }
            // As with FormaPago, any assignment marks MetodoPago as present until
            // MetodoPagoSpecified is cleared.
            set
            {
                this.metodoPagoField = value;
                this.metodoPagoFieldSpecified = true;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool MetodoPagoSpecified
        {
            get
            {
                return this.metodoPagoFieldSpecified;
            }
            set
            {
                this.metodoPagoFieldSpecified = value;
            }
        }

        /// <summary>
        /// XmlIgnore keeps this int out of the XML; the attribute named LugarExpedicion is produced
        /// only by LugarExpedicionFormateadoString.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        [System.Xml.Serialization.XmlIgnore]
        public int LugarExpedicion
        {
            get
            {
                return this.lugarExpedicionField;
            }
            set
            {
                this.lugarExpedicionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute("LugarExpedicion")]
        public string LugarExpedicionFormateadoString
        {
            get
            {
                // Pads to five digits, so 1234 is written as "01234" and 12345 stays "12345". A
                // value with more digits is written in full.
                return this.LugarExpedicion.ToString("00000");
            }
            set
            {
                // Parses the padded text back, so "01234" becomes 1234. A null string gives 0,
                // which then writes as "00000".
                this.LugarExpedicion = Convert.ToInt32(value);
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public string Confirmacion
        {
            get
            {
                return this.confirmacionField;
            }
            set
            {
                this.confirmacionField = value;
            }
        }
    }


}

namespace RalnoNex.SAT
{
    /// <summary>
    /// An address record whose members are all written as XML attributes named after the
    /// properties.
    /// </summary>
    public class t_Ubicacion
    {

        private string calleField;

        private string noExteriorField;

        private string noInteriorField;

        private string coloniaField;

        private string localidadField;

        private string referenciaField;

        private string municipioField;

        private string estadoField;

        private string paisField;

        private string codigoPostalField;

        [System.Xml.Serialization.XmlAttribute()]
        public string calle
        {
            get
            {
                // Only calle is passed through UtileriasCore.ObtenerValorONuloCadena. The other
                // getters return the stored string as is.
                return Clases.Sistema.UtileriasCore.ObtenerValorONuloCadena(this.calleField);
            }
            set
            {
                this.calleField = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute()]
        public string noExterior
        {
            get
            {
                return this.noExteriorField;
            }
            set
            {
                this.noExteriorField = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute()]
        public string noInterior
        {
            get
            {
                return this.noInteriorField;
            }
            set
            {
                this.noInteriorField = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute()]
        public string colonia
        {
            get
            {
                return this.coloniaField;
            }
            set
            {
                this.coloniaField = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute()]
        public string localidad
        {
            get
            {
                return this.localidadField;
            }
            set
            {
                this.localidadField = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute()]
        public string referencia
        {
            get
            {
                return this.referenciaField;
            }
            set
            {
                this.referenciaField = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute()]
        public string municipio
        {
            get
            {
                return this.municipioField;
            }
            set
            {
                this.municipioField = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute()]
        public string estado
        {
            get
            {
                return this.estadoField;
            }
            set
            {
                this.estadoField = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute()]
        public string pais
        {
            get
            {
                return this.paisField;
            }
            set
            {
                this.paisField = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute()]
        public string codigoPostal
        {
            get
            {
                return this.codigoPostalField;
            }
            set
            {
                this.codigoPostalField = value;
            }
        }
    }



}
