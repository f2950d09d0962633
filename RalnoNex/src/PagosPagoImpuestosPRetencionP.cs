/*
 * Holds one payment-level withheld tax. The tax code serializes directly as an attribute. The
 * amount is kept as a decimal behind ImporteP and reaches XML through a string property.
 */
using RalnoNex.Clases.Sistema;
using RalnoNex.SAT.v33;
using System;
using System.Xml.Serialization;
public class PagosPagoImpuestosPRetencionP
{
    private c_Impuesto impuestoPField;

    private decimal importePField;

    [XmlAttributeAttribute()]
    public c_Impuesto ImpuestoP
    {
        get
        {
            return this.impuestoPField;
        }
        set
        {
            this.impuestoPField = value;
        }
    }

    [XmlIgnore]
    public decimal ImporteP
    {
        get
        {
            return this.importePField;
        }
        set
        {
            this.importePField = value;
        }
    }


    [System.Xml.Serialization.XmlAttribute("ImporteP")]
    public string ImportePFormateadoString
    {
        get
        {
            // The amount is written on every serialization with two fixed decimals, so 0 becomes
            // "0.00" and is never omitted.
            return ComprobanteManager.TruncarSAT(this.importePField, 2).ToString("#0.00");
        }
        set
        {
            this.importePField = Convert.ToDecimal(value);
        }
    }
}
