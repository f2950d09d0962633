/*
 * Holds one transferred tax of a related document within a payment and maps it to XML attributes
 * through XmlSerializer. Each amount sits in a decimal behind an XmlIgnore property. A paired
 * string property carries the attribute, formatting the value on write and parsing it with
 * Convert.ToDecimal on read. The rate and the amount are written only when their flag is set and
 * the factor type is not Exento. Returning null lets the serializer drop the attribute.
 */
using RalnoNex.Clases.Sistema;
using RalnoNex.SAT.v33;
using System;
using System.Xml.Serialization;

public class PagosPagoDoctoRelacionadoImpuestosDRTrasladoDR
{

    private decimal baseDRField;

    private c_Impuesto impuestoDRField;

    private c_TipoFactor tipoFactorDRField;

    private decimal tasaOCuotaDRField;

    /// <summary>
    /// The attribute is controlled by this flag through the formatted getter's check, so clearing
    /// it through TasaOCuotaDRSpecified hides the rate even when a value is stored.
    /// </summary>
    private bool tasaOCuotaDRFieldSpecified;

    private decimal importeDRField;

    private bool importeDRFieldSpecified;

    [XmlIgnore]
    public decimal BaseDR
    {
        get
        {
            return this.baseDRField;
        }
        set
        {
            this.baseDRField = value;
        }
    }


    [System.Xml.Serialization.XmlAttribute("BaseDR")]
    public string BaseDRFormateadoString
    {
        get
        {
            // Writes two fixed decimals and at least one integer digit, so 0.5 becomes "0.50".
            // Both this and Convert.ToDecimal in the setter follow the current culture's decimal
            // separator.
            return ComprobanteManager.TruncarSAT(this.baseDRField, 2).ToString("#0.00");
        }
        set
        {
            this.baseDRField = Convert.ToDecimal(value);
        }
    }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public c_Impuesto ImpuestoDR
    {
        get
        {
            return this.impuestoDRField;
        }
        set
        {
            this.impuestoDRField = value;
        }
    }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public c_TipoFactor TipoFactorDR
    {
        get
        {
            return this.tipoFactorDRField;
        }
        set
        {
            this.tipoFactorDRField = value;
        }
    }

    [XmlIgnore]
    public decimal TasaOCuotaDR
    {
        get
        {
            return this.tasaOCuotaDRField;
        }
        set
        {
            this.tasaOCuotaDRField = value;
            // Assigning the rate in code marks it present, so later serialization writes it unless
            // the factor is Exento.
            this.tasaOCuotaDRFieldSpecified = true;
        }
    }


    [System.Xml.Serialization.XmlAttribute("TasaOCuotaDR")]
    public string TasaOCuotaDRFormateadoString
    {
        get
        {
            // Exento suppresses the rate even when the flag is set. For example, a parsed rate of
            // 0.16 with TipoFactorDR Exento is not written back.
            if (this.tasaOCuotaDRFieldSpecified && this.TipoFactorDR != c_TipoFactor.Exento)
            {
                return ComprobanteManager.TruncarSAT(this.tasaOCuotaDRField, 6).ToString("#0.000000");

            }
            else
            {
                return null;
            }

        }
        set
        {
            // Reading XML fills the field and marks the rate as present.
            this.tasaOCuotaDRField = Convert.ToDecimal(value);
            this.tasaOCuotaDRFieldSpecified = true;
        }
    }

    [XmlIgnore]
    public bool TasaOCuotaDRSpecified
    {
        get
        {
            return this.tasaOCuotaDRFieldSpecified;
        }
        set
        {
            this.tasaOCuotaDRFieldSpecified = value;
        }
    }

    [XmlIgnore]
    public decimal ImporteDR
    {
        get
        {
            return this.importeDRField;
        }
        set
        {
            // Passes the incoming value with the base and rate already stored, plus 2 and 2, then
            // parses the returned string. Setting ImporteDR before BaseDR or TasaOCuotaDR uses
            // their old values, which are zero on a new instance.
            this.importeDRField = Convert.ToDecimal(ComprobanteManager.ValidarLimitesTruncarYFormatearStringSAT(value, this.baseDRField, this.tasaOCuotaDRField, 2, 2));
            this.importeDRFieldSpecified = true;
        }
    }


    [System.Xml.Serialization.XmlAttribute("ImporteDR")]

    public string ImporteDRFormateadoString
    {
        get
        {

            if (this.importeDRFieldSpecified && this.TipoFactorDR != c_TipoFactor.Exento)
            {
                return ComprobanteManager.TruncarSAT(this.importeDRField, 2).ToString("#0.00");

            }
            else
            {
                return null;
            }

        }
        set
        {
            this.importeDRField = Convert.ToDecimal(value);
            this.importeDRFieldSpecified = true;

        }
    }

    [XmlIgnore]
    public bool ImporteDRSpecified
    {
        get
        {
            return this.importeDRFieldSpecified;
        }
        set
        {
            this.importeDRFieldSpecified = value;
        }
    }
}
