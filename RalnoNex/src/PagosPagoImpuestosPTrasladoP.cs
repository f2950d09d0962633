/*
 * Holds one payment-level transferred tax and maps it to XML attributes. Decimals sit behind
 * XmlIgnore properties, while string properties carry the attributes, formatting on write and
 * parsing on read. The rate and the amount are written only when their flag is set and TipoFactorP
 * is not Exento; a null string drops the attribute. The base, tax and factor type are written
 * unconditionally.
 */
using RalnoNex.Clases.Sistema;
using RalnoNex.SAT.v33;
using System;
using System.Xml.Serialization;
/// <summary>
/// One transferred tax at payment level; unlike the related-document type, its decimal setters
/// never set the specified flags.
/// </summary>
public class PagosPagoImpuestosPTrasladoP
{

    private decimal basePField;


    private c_Impuesto impuestoPField;

    private c_TipoFactor tipoFactorPField;

    private decimal tasaOCuotaPField;

    private bool tasaOCuotaPFieldSpecified;

    private decimal importePField;

    private bool importePFieldSpecified;

    [XmlIgnore]
    public decimal BaseP
    {
        get
        {
            return this.basePField;
        }
        set
        {
            this.basePField = value;
        }
    }

    [System.Xml.Serialization.XmlAttribute("BaseP")]
    public string BasePFormateadoString
    {
        get
        {
            // The format string fixes the output at two decimals, so 10.5 is written as "10.50".
            return ComprobanteManager.TruncarSAT(this.basePField, 6).ToString("#0.00");
        }
        set
        {
            this.basePField = Convert.ToDecimal(value);
        }
    }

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

    [XmlAttributeAttribute()]
    public c_TipoFactor TipoFactorP
    {
        get
        {
            return this.tipoFactorPField;
        }
        set
        {
            this.tipoFactorPField = value;
        }
    }

    [XmlIgnore]
    public decimal TasaOCuotaP
    {
        get
        {
            return this.tasaOCuotaPField;
        }
        set
        {
            // Because the flag stays unchanged, a rate assigned here is not written until
            // TasaOCuotaPSpecified is set to true.
            this.tasaOCuotaPField = value;
        }
    }

    [System.Xml.Serialization.XmlAttribute("TasaOCuotaP")]
    public string TasaOCuotaPFormateadoString
    {
        get
        {
            if (this.tasaOCuotaPFieldSpecified && this.TipoFactorP != c_TipoFactor.Exento)
            {
                // Writes six fixed decimals, so 0.16 becomes "0.160000".
                return ComprobanteManager.TruncarSAT(this.tasaOCuotaPField, 6).ToString("#0.000000");
            }
            else
            {
                return null;
            }
        }

        set
        { 
            this.tasaOCuotaPField = Convert.ToDecimal(value);
            // Values read by the serializer pass through here, so a rate read from XML is marked
            // present and round-trips.
            this.tasaOCuotaPFieldSpecified = true;
        }
    }

    [XmlIgnore]
    public bool TasaOCuotaPSpecified
    {
        get
        {
            return this.tasaOCuotaPFieldSpecified;
        }
        set
        {
            this.tasaOCuotaPFieldSpecified = value;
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
            // Like the rate, an amount assigned here stays unwritten until ImportePSpecified is
            // set to true.
            this.importePField = value;
        }
    }

    [System.Xml.Serialization.XmlAttribute("ImporteP")]
    public string ImportePFormateadoString
    {
        get
        {
            // An Exento transfer writes neither the rate nor the amount, only the base, tax and
            // factor type.
            if (this.importePFieldSpecified && this.TipoFactorP != c_TipoFactor.Exento)
            {
                return ComprobanteManager.TruncarSAT(this.importePField, 2).ToString("#0.00");
            }
            else
            {
                return null;
            }

        }
        set
        {
            this.importePField = Convert.ToDecimal(value);
            this.importePFieldSpecified = true;
        }
    }

    [XmlIgnore]
    public bool ImportePSpecified
    {
        get
        {
            return this.importePFieldSpecified;
        }
        set
        {
            this.importePFieldSpecified = value;
        }
    }
}
