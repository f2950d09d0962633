using RalnoNex.Clases.Sistema;
using RalnoNex.SAT.v33;
using System;
using System.Xml.Serialization;

/// <summary>
/// Documento relacionado de un pago 1.0. Los importes opcionales sólo se escriben con su bandera
/// ...Specified encendida (DoctoRelacionadoObj la enciende cuando el importe es positivo).
/// </summary>
[XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/Pagos")]
public class PagosPagoDoctoRelacionado
{
    private string idDocumentoField;

    private string serieField;

    private string folioField;

    private c_Moneda monedaDRField;

    private decimal tipoCambioDRField;

    private bool tipoCambioDRFieldSpecified;

    private c_MetodoPago metodoDePagoDRField;

    private string numParcialidadField;

    private decimal impSaldoAntField;

    private bool impSaldoAntFieldSpecified;

    private decimal impPagadoField;

    private bool impPagadoFieldSpecified;

    private decimal impSaldoInsolutoField;

    private bool impSaldoInsolutoFieldSpecified;

    [XmlAttribute]
    public string IdDocumento
    {
        get
        {
            return this.idDocumentoField;
        }
        set
        {
            this.idDocumentoField = value;
        }
    }

    [XmlAttribute]
    public string Serie
    {
        get
        {
            return this.serieField;
        }
        set
        {
            this.serieField = value;
        }
    }

    [XmlAttribute]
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

    [XmlAttribute]
    public c_Moneda MonedaDR
    {
        get
        {
            return this.monedaDRField;
        }
        set
        {
            this.monedaDRField = value;
        }
    }

    [XmlAttribute]
    public decimal TipoCambioDR
    {
        get
        {
            return this.tipoCambioDRField;
        }
        set
        {
            this.tipoCambioDRField = value;
        }
    }

    [XmlIgnore]
    public bool TipoCambioDRSpecified
    {
        get
        {
            return this.tipoCambioDRFieldSpecified;
        }
        set
        {
            this.tipoCambioDRFieldSpecified = value;
        }
    }

    [XmlAttribute]
    public c_MetodoPago MetodoDePagoDR
    {
        get
        {
            return this.metodoDePagoDRField;
        }
        set
        {
            this.metodoDePagoDRField = value;
        }
    }

    [XmlAttribute]
    public string NumParcialidad
    {
        get
        {
            return this.numParcialidadField;
        }
        set
        {
            this.numParcialidadField = value;
        }
    }

    [XmlIgnore]
    public decimal ImpSaldoAnt
    {
        get
        {
            return this.impSaldoAntField;
        }
        set
        {
            this.impSaldoAntField = value;
        }
    }

    [XmlAttribute("ImpSaldoAnt")]
    public string ImpSaldoAntFormateadoString
    {
        get
        {
            return this.impSaldoAntFieldSpecified ? ComprobanteManager.TruncarSAT(this.impSaldoAntField, 2).ToString("#0.00") : null;
        }
        set
        {
            this.impSaldoAntField = Convert.ToDecimal(value);
            this.impSaldoAntFieldSpecified = true;
        }
    }

    [XmlIgnore]
    public bool ImpSaldoAntSpecified
    {
        get
        {
            return this.impSaldoAntFieldSpecified;
        }
        set
        {
            this.impSaldoAntFieldSpecified = value;
        }
    }

    [XmlIgnore]
    public decimal ImpPagado
    {
        get
        {
            return this.impPagadoField;
        }
        set
        {
            this.impPagadoField = value;
        }
    }

    [XmlAttribute("ImpPagado")]
    public string ImpPagadoFormateadoString
    {
        get
        {
            return this.impPagadoFieldSpecified ? ComprobanteManager.TruncarSAT(this.impPagadoField, 2).ToString("#0.00") : null;
        }
        set
        {
            this.impPagadoField = Convert.ToDecimal(value);
            this.impPagadoFieldSpecified = true;
        }
    }

    [XmlIgnore]
    public bool ImpPagadoSpecified
    {
        get
        {
            return this.impPagadoFieldSpecified;
        }
        set
        {
            this.impPagadoFieldSpecified = value;
        }
    }

    [XmlIgnore]
    public decimal ImpSaldoInsoluto
    {
        get
        {
            return this.impSaldoInsolutoField;
        }
        set
        {
            this.impSaldoInsolutoField = value;
        }
    }

    [XmlAttribute("ImpSaldoInsoluto")]
    public string ImpSaldoInsolutoFormateadoString
    {
        get
        {
            return this.impSaldoInsolutoFieldSpecified ? ComprobanteManager.TruncarSAT(this.impSaldoInsolutoField, 2).ToString("#0.00") : null;
        }
        set
        {
            this.impSaldoInsolutoField = Convert.ToDecimal(value);
            this.impSaldoInsolutoFieldSpecified = true;
        }
    }

    [XmlIgnore]
    public bool ImpSaldoInsolutoSpecified
    {
        get
        {
            return this.impSaldoInsolutoFieldSpecified;
        }
        set
        {
            this.impSaldoInsolutoFieldSpecified = value;
        }
    }
}
