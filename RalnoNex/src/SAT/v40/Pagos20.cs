using RalnoNex.Clases.Sistema;
using System;
using System.Xml.Serialization;

/// <summary>
/// Raíz del complemento de pagos 2.0 (CFDI 4.0). Se escribe como pago20:Pagos; los nodos hijos no
/// fijan espacio de nombres y toman el de esta raíz.
/// </summary>
[XmlRoot("Pagos", Namespace = "http://www.sat.gob.mx/Pagos20", IsNullable = false)]
public class Pagos20
{
    private PagosTotales totalesField;

    private PagosPago20[] pagoField;

    private string versionField;

    public Pagos20()
    {
        this.versionField = "2.0";
    }

    public PagosTotales Totales
    {
        get
        {
            return this.totalesField;
        }
        set
        {
            this.totalesField = value;
        }
    }

    [XmlElement("Pago")]
    public PagosPago20[] Pago
    {
        get
        {
            return this.pagoField;
        }
        set
        {
            this.pagoField = value;
        }
    }

    [XmlAttribute]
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
}

/// <summary>
/// Totales del complemento de pagos 2.0. Cada total opcional se escribe sólo si se le asignó un
/// valor (la asignación enciende su bandera ...Specified); MontoTotalPagos siempre se escribe.
/// Los importes se truncan a dos decimales.
/// </summary>
public class PagosTotales
{
    private decimal totalRetencionesIVAField;

    private bool totalRetencionesIVAFieldSpecified;

    private decimal totalRetencionesISRField;

    private bool totalRetencionesISRFieldSpecified;

    private decimal totalRetencionesIEPSField;

    private bool totalRetencionesIEPSFieldSpecified;

    private decimal totalTrasladosBaseIVA16Field;

    private bool totalTrasladosBaseIVA16FieldSpecified;

    private decimal totalTrasladosImpuestoIVA16Field;

    private bool totalTrasladosImpuestoIVA16FieldSpecified;

    private decimal totalTrasladosBaseIVA8Field;

    private bool totalTrasladosBaseIVA8FieldSpecified;

    private decimal totalTrasladosImpuestoIVA8Field;

    private bool totalTrasladosImpuestoIVA8FieldSpecified;

    private decimal totalTrasladosBaseIVA0Field;

    private bool totalTrasladosBaseIVA0FieldSpecified;

    private decimal totalTrasladosImpuestoIVA0Field;

    private bool totalTrasladosImpuestoIVA0FieldSpecified;

    private decimal totalTrasladosBaseIVAExentoField;

    private bool totalTrasladosBaseIVAExentoFieldSpecified;

    private decimal montoTotalPagosField;

    [XmlIgnore]
    public decimal TotalRetencionesIVA
    {
        get
        {
            return this.totalRetencionesIVAField;
        }
        set
        {
            this.totalRetencionesIVAField = value;
            this.totalRetencionesIVAFieldSpecified = true;
        }
    }

    [XmlAttribute("TotalRetencionesIVA")]
    public string TotalRetencionesIVAFormateadoString
    {
        get
        {
            return this.totalRetencionesIVAFieldSpecified ? ComprobanteManager.TruncarSAT(this.totalRetencionesIVAField, 2).ToString("#0.00") : null;
        }
        set
        {
            this.TotalRetencionesIVA = Convert.ToDecimal(value);
        }
    }

    [XmlIgnore]
    public bool TotalRetencionesIVASpecified
    {
        get
        {
            return this.totalRetencionesIVAFieldSpecified;
        }
        set
        {
            this.totalRetencionesIVAFieldSpecified = value;
        }
    }

    [XmlIgnore]
    public decimal TotalRetencionesISR
    {
        get
        {
            return this.totalRetencionesISRField;
        }
        set
        {
            this.totalRetencionesISRField = value;
            this.totalRetencionesISRFieldSpecified = true;
        }
    }

    [XmlAttribute("TotalRetencionesISR")]
    public string TotalRetencionesISRFormateadoString
    {
        get
        {
            return this.totalRetencionesISRFieldSpecified ? ComprobanteManager.TruncarSAT(this.totalRetencionesISRField, 2).ToString("#0.00") : null;
        }
        set
        {
            this.TotalRetencionesISR = Convert.ToDecimal(value);
        }
    }

    [XmlIgnore]
    public bool TotalRetencionesISRSpecified
    {
        get
        {
            return this.totalRetencionesISRFieldSpecified;
        }
        set
        {
            this.totalRetencionesISRFieldSpecified = value;
        }
    }

    [XmlIgnore]
    public decimal TotalRetencionesIEPS
    {
        get
        {
            return this.totalRetencionesIEPSField;
        }
        set
        {
            this.totalRetencionesIEPSField = value;
            this.totalRetencionesIEPSFieldSpecified = true;
        }
    }

    [XmlAttribute("TotalRetencionesIEPS")]
    public string TotalRetencionesIEPSFormateadoString
    {
        get
        {
            return this.totalRetencionesIEPSFieldSpecified ? ComprobanteManager.TruncarSAT(this.totalRetencionesIEPSField, 2).ToString("#0.00") : null;
        }
        set
        {
            this.TotalRetencionesIEPS = Convert.ToDecimal(value);
        }
    }

    [XmlIgnore]
    public bool TotalRetencionesIEPSSpecified
    {
        get
        {
            return this.totalRetencionesIEPSFieldSpecified;
        }
        set
        {
            this.totalRetencionesIEPSFieldSpecified = value;
        }
    }

    [XmlIgnore]
    public decimal TotalTrasladosBaseIVA16
    {
        get
        {
            return this.totalTrasladosBaseIVA16Field;
        }
        set
        {
            this.totalTrasladosBaseIVA16Field = value;
            this.totalTrasladosBaseIVA16FieldSpecified = true;
        }
    }

    [XmlAttribute("TotalTrasladosBaseIVA16")]
    public string TotalTrasladosBaseIVA16FormateadoString
    {
        get
        {
            return this.totalTrasladosBaseIVA16FieldSpecified ? ComprobanteManager.TruncarSAT(this.totalTrasladosBaseIVA16Field, 2).ToString("#0.00") : null;
        }
        set
        {
            this.TotalTrasladosBaseIVA16 = Convert.ToDecimal(value);
        }
    }

    [XmlIgnore]
    public bool TotalTrasladosBaseIVA16Specified
    {
        get
        {
            return this.totalTrasladosBaseIVA16FieldSpecified;
        }
        set
        {
            this.totalTrasladosBaseIVA16FieldSpecified = value;
        }
    }

    [XmlIgnore]
    public decimal TotalTrasladosImpuestoIVA16
    {
        get
        {
            return this.totalTrasladosImpuestoIVA16Field;
        }
        set
        {
            this.totalTrasladosImpuestoIVA16Field = value;
            this.totalTrasladosImpuestoIVA16FieldSpecified = true;
        }
    }

    [XmlAttribute("TotalTrasladosImpuestoIVA16")]
    public string TotalTrasladosImpuestoIVA16FormateadoString
    {
        get
        {
            return this.totalTrasladosImpuestoIVA16FieldSpecified ? ComprobanteManager.TruncarSAT(this.totalTrasladosImpuestoIVA16Field, 2).ToString("#0.00") : null;
        }
        set
        {
            this.TotalTrasladosImpuestoIVA16 = Convert.ToDecimal(value);
        }
    }

    [XmlIgnore]
    public bool TotalTrasladosImpuestoIVA16Specified
    {
        get
        {
            return this.totalTrasladosImpuestoIVA16FieldSpecified;
        }
        set
        {
            this.totalTrasladosImpuestoIVA16FieldSpecified = value;
        }
    }

    [XmlIgnore]
    public decimal TotalTrasladosBaseIVA8
    {
        get
        {
            return this.totalTrasladosBaseIVA8Field;
        }
        set
        {
            this.totalTrasladosBaseIVA8Field = value;
            this.totalTrasladosBaseIVA8FieldSpecified = true;
        }
    }

    [XmlAttribute("TotalTrasladosBaseIVA8")]
    public string TotalTrasladosBaseIVA8FormateadoString
    {
        get
        {
            return this.totalTrasladosBaseIVA8FieldSpecified ? ComprobanteManager.TruncarSAT(this.totalTrasladosBaseIVA8Field, 2).ToString("#0.00") : null;
        }
        set
        {
            this.TotalTrasladosBaseIVA8 = Convert.ToDecimal(value);
        }
    }

    [XmlIgnore]
    public bool TotalTrasladosBaseIVA8Specified
    {
        get
        {
            return this.totalTrasladosBaseIVA8FieldSpecified;
        }
        set
        {
            this.totalTrasladosBaseIVA8FieldSpecified = value;
        }
    }

    [XmlIgnore]
    public decimal TotalTrasladosImpuestoIVA8
    {
        get
        {
            return this.totalTrasladosImpuestoIVA8Field;
        }
        set
        {
            this.totalTrasladosImpuestoIVA8Field = value;
            this.totalTrasladosImpuestoIVA8FieldSpecified = true;
        }
    }

    [XmlAttribute("TotalTrasladosImpuestoIVA8")]
    public string TotalTrasladosImpuestoIVA8FormateadoString
    {
        get
        {
            return this.totalTrasladosImpuestoIVA8FieldSpecified ? ComprobanteManager.TruncarSAT(this.totalTrasladosImpuestoIVA8Field, 2).ToString("#0.00") : null;
        }
        set
        {
            this.TotalTrasladosImpuestoIVA8 = Convert.ToDecimal(value);
        }
    }

    [XmlIgnore]
    public bool TotalTrasladosImpuestoIVA8Specified
    {
        get
        {
            return this.totalTrasladosImpuestoIVA8FieldSpecified;
        }
        set
        {
            this.totalTrasladosImpuestoIVA8FieldSpecified = value;
        }
    }

    [XmlIgnore]
    public decimal TotalTrasladosBaseIVA0
    {
        get
        {
            return this.totalTrasladosBaseIVA0Field;
        }
        set
        {
            this.totalTrasladosBaseIVA0Field = value;
            this.totalTrasladosBaseIVA0FieldSpecified = true;
        }
    }

    [XmlAttribute("TotalTrasladosBaseIVA0")]
    public string TotalTrasladosBaseIVA0FormateadoString
    {
        get
        {
            return this.totalTrasladosBaseIVA0FieldSpecified ? ComprobanteManager.TruncarSAT(this.totalTrasladosBaseIVA0Field, 2).ToString("#0.00") : null;
        }
        set
        {
            this.TotalTrasladosBaseIVA0 = Convert.ToDecimal(value);
        }
    }

    [XmlIgnore]
    public bool TotalTrasladosBaseIVA0Specified
    {
        get
        {
            return this.totalTrasladosBaseIVA0FieldSpecified;
        }
        set
        {
            this.totalTrasladosBaseIVA0FieldSpecified = value;
        }
    }

    [XmlIgnore]
    public decimal TotalTrasladosImpuestoIVA0
    {
        get
        {
            return this.totalTrasladosImpuestoIVA0Field;
        }
        set
        {
            this.totalTrasladosImpuestoIVA0Field = value;
            this.totalTrasladosImpuestoIVA0FieldSpecified = true;
        }
    }

    [XmlAttribute("TotalTrasladosImpuestoIVA0")]
    public string TotalTrasladosImpuestoIVA0FormateadoString
    {
        get
        {
            return this.totalTrasladosImpuestoIVA0FieldSpecified ? ComprobanteManager.TruncarSAT(this.totalTrasladosImpuestoIVA0Field, 2).ToString("#0.00") : null;
        }
        set
        {
            this.TotalTrasladosImpuestoIVA0 = Convert.ToDecimal(value);
        }
    }

    [XmlIgnore]
    public bool TotalTrasladosImpuestoIVA0Specified
    {
        get
        {
            return this.totalTrasladosImpuestoIVA0FieldSpecified;
        }
        set
        {
            this.totalTrasladosImpuestoIVA0FieldSpecified = value;
        }
    }

    [XmlIgnore]
    public decimal TotalTrasladosBaseIVAExento
    {
        get
        {
            return this.totalTrasladosBaseIVAExentoField;
        }
        set
        {
            this.totalTrasladosBaseIVAExentoField = value;
            this.totalTrasladosBaseIVAExentoFieldSpecified = true;
        }
    }

    [XmlAttribute("TotalTrasladosBaseIVAExento")]
    public string TotalTrasladosBaseIVAExentoFormateadoString
    {
        get
        {
            return this.totalTrasladosBaseIVAExentoFieldSpecified ? ComprobanteManager.TruncarSAT(this.totalTrasladosBaseIVAExentoField, 2).ToString("#0.00") : null;
        }
        set
        {
            this.TotalTrasladosBaseIVAExento = Convert.ToDecimal(value);
        }
    }

    [XmlIgnore]
    public bool TotalTrasladosBaseIVAExentoSpecified
    {
        get
        {
            return this.totalTrasladosBaseIVAExentoFieldSpecified;
        }
        set
        {
            this.totalTrasladosBaseIVAExentoFieldSpecified = value;
        }
    }

    [XmlIgnore]
    public decimal MontoTotalPagos
    {
        get
        {
            return this.montoTotalPagosField;
        }
        set
        {
            this.montoTotalPagosField = value;
        }
    }

    [XmlAttribute("MontoTotalPagos")]
    public string MontoTotalPagosFormateadoString
    {
        get
        {
            return ComprobanteManager.TruncarSAT(this.montoTotalPagosField, 2).ToString("#0.00");
        }
        set
        {
            this.montoTotalPagosField = Convert.ToDecimal(value);
        }
    }
}
