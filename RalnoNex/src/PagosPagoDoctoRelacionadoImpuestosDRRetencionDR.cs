using RalnoNex.Clases.Sistema;
using RalnoNex.SAT.v33;
using System;
using System.Xml.Serialization;

/// <summary>
/// Una retención de un documento relacionado; todos sus atributos son obligatorios. Los decimales
/// se escriben por sus gemelos de texto con decimales fijos, como en el traslado.
/// </summary>
public class PagosPagoDoctoRelacionadoImpuestosDRRetencionDR
{
    private decimal baseDRField;

    private c_Impuesto impuestoDRField;

    private c_TipoFactor tipoFactorDRField;

    private decimal tasaOCuotaDRField;

    private decimal importeDRField;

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

    [XmlAttribute("BaseDR")]
    public string BaseDRFormateadoString
    {
        get
        {
            return ComprobanteManager.TruncarSAT(this.baseDRField, 2).ToString("#0.00");
        }
        set
        {
            this.baseDRField = Convert.ToDecimal(value);
        }
    }

    [XmlAttribute]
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

    [XmlAttribute]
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
        }
    }

    [XmlAttribute("TasaOCuotaDR")]
    public string TasaOCuotaDRFormateadoString
    {
        get
        {
            return ComprobanteManager.TruncarSAT(this.tasaOCuotaDRField, 6).ToString("#0.000000");
        }
        set
        {
            this.tasaOCuotaDRField = Convert.ToDecimal(value);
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
            this.importeDRField = value;
        }
    }

    [XmlAttribute("ImporteDR")]
    public string ImporteDRFormateadoString
    {
        get
        {
            return ComprobanteManager.TruncarSAT(this.importeDRField, 2).ToString("#0.00");
        }
        set
        {
            this.importeDRField = Convert.ToDecimal(value);
        }
    }
}
