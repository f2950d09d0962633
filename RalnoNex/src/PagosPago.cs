using RalnoNex.Clases.Sistema;
using RalnoNex.SAT.v33;
using System;
using System.Xml.Serialization;

/// <summary>
/// Pago del complemento de pagos 1.0 (CFDI 3.3), dentro de RalnoNex.SAT.v33.Pagos. Los montos se
/// escriben por las propiedades ...FormateadoString; las cadenas opcionales vacías no se escriben.
/// </summary>
[XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/Pagos")]
public class PagosPago
{
    private PagosPagoDoctoRelacionado[] doctoRelacionadoField;

    private DateTime fechaPagoField;

    private c_FormaPago formaDePagoPField;

    private c_Moneda monedaPField;

    private decimal tipoCambioPField;

    private bool tipoCambioPFieldSpecified;

    private decimal montoField;

    private string numOperacionField;

    private string rfcEmisorCtaOrdField;

    private string nomBancoOrdExtField;

    private string ctaOrdenanteField;

    private string rfcEmisorCtaBenField;

    private string ctaBeneficiarioField;

    private c_TipoCadenaPago tipoCadPagoField;

    private bool tipoCadPagoFieldSpecified;

    private byte[] certPagoField;

    private string cadPagoField;

    private byte[] selloPagoField;

    [XmlElement("DoctoRelacionado")]
    public PagosPagoDoctoRelacionado[] DoctoRelacionado
    {
        get
        {
            return this.doctoRelacionadoField;
        }
        set
        {
            this.doctoRelacionadoField = value;
        }
    }

    [XmlIgnore]
    public DateTime FechaPago
    {
        get
        {
            return this.fechaPagoField;
        }
        set
        {
            this.fechaPagoField = value;
        }
    }

    [XmlAttribute("FechaPago")]
    public string FechaPagoFormateadoString
    {
        get
        {
            // yyyy-MM-ddTHH:mm:ss, sin fracciones ni zona horaria.
            return string.Format("{0}T{1}", FechaPago.ToString("yyyy-MM-dd"), FechaPago.ToString("HH:mm:ss"));
        }
        set
        {
            FechaPago = DateTime.Parse(value);
        }
    }

    [XmlAttribute]
    public c_FormaPago FormaDePagoP
    {
        get
        {
            return this.formaDePagoPField;
        }
        set
        {
            this.formaDePagoPField = value;
        }
    }

    [XmlAttribute]
    public c_Moneda MonedaP
    {
        get
        {
            return this.monedaPField;
        }
        set
        {
            this.monedaPField = value;
        }
    }

    [XmlAttribute]
    public decimal TipoCambioP
    {
        get
        {
            return this.tipoCambioPField;
        }
        set
        {
            this.tipoCambioPField = value;
            // Como en el comprobante, sólo un tipo de cambio mayor a uno se escribe.
            this.tipoCambioPFieldSpecified = value > Decimal.One;
        }
    }

    [XmlIgnore]
    public bool TipoCambioPSpecified
    {
        get
        {
            return this.tipoCambioPFieldSpecified;
        }
        set
        {
            this.tipoCambioPFieldSpecified = value;
        }
    }

    [XmlIgnore]
    public decimal Monto
    {
        get
        {
            return this.montoField;
        }
        set
        {
            this.montoField = value;
        }
    }

    [XmlAttribute("Monto")]
    public string MontoFormateadoString
    {
        get
        {
            return ComprobanteManager.TruncarSAT(this.montoField, 2).ToString("#0.00");
        }
        set
        {
            this.montoField = Convert.ToDecimal(value);
        }
    }

    [XmlAttribute]
    public string NumOperacion
    {
        get
        {
            return string.IsNullOrEmpty(this.numOperacionField) ? null : this.numOperacionField;
        }
        set
        {
            this.numOperacionField = value;
        }
    }

    [XmlAttribute]
    public string RfcEmisorCtaOrd
    {
        get
        {
            return string.IsNullOrEmpty(this.rfcEmisorCtaOrdField) ? null : this.rfcEmisorCtaOrdField;
        }
        set
        {
            this.rfcEmisorCtaOrdField = value;
        }
    }

    [XmlAttribute]
    public string NomBancoOrdExt
    {
        get
        {
            return string.IsNullOrEmpty(this.nomBancoOrdExtField) ? null : this.nomBancoOrdExtField;
        }
        set
        {
            this.nomBancoOrdExtField = value;
        }
    }

    [XmlAttribute]
    public string CtaOrdenante
    {
        get
        {
            return string.IsNullOrEmpty(this.ctaOrdenanteField) ? null : this.ctaOrdenanteField;
        }
        set
        {
            this.ctaOrdenanteField = value;
        }
    }

    [XmlAttribute]
    public string RfcEmisorCtaBen
    {
        get
        {
            return string.IsNullOrEmpty(this.rfcEmisorCtaBenField) ? null : this.rfcEmisorCtaBenField;
        }
        set
        {
            this.rfcEmisorCtaBenField = value;
        }
    }

    [XmlAttribute]
    public string CtaBeneficiario
    {
        get
        {
            return string.IsNullOrEmpty(this.ctaBeneficiarioField) ? null : this.ctaBeneficiarioField;
        }
        set
        {
            this.ctaBeneficiarioField = value;
        }
    }

    [XmlAttribute]
    public c_TipoCadenaPago TipoCadPago
    {
        get
        {
            return this.tipoCadPagoField;
        }
        set
        {
            this.tipoCadPagoField = value;
        }
    }

    [XmlIgnore]
    public bool TipoCadPagoSpecified
    {
        get
        {
            return this.tipoCadPagoFieldSpecified;
        }
        set
        {
            this.tipoCadPagoFieldSpecified = value;
        }
    }

    [XmlAttribute(DataType = "base64Binary")]
    public byte[] CertPago
    {
        get
        {
            return this.certPagoField;
        }
        set
        {
            this.certPagoField = value;
        }
    }

    [XmlAttribute]
    public string CadPago
    {
        get
        {
            return string.IsNullOrEmpty(this.cadPagoField) ? null : this.cadPagoField;
        }
        set
        {
            this.cadPagoField = value;
        }
    }

    [XmlAttribute(DataType = "base64Binary")]
    public byte[] SelloPago
    {
        get
        {
            return this.selloPagoField;
        }
        set
        {
            this.selloPagoField = value;
        }
    }
}
