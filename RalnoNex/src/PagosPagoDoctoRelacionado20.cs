using RalnoNex.Clases.Sistema;
using RalnoNex.SAT.v33;
using RalnoNex.SAT.v40;
using System;
using System.Xml.Serialization;

/// <summary>
/// Documento relacionado de un pago 2.0. ObjetoImpDR es obligatorio en el esquema: asignar
/// ImpuestosDR lo pone en 02 (sí objeto de impuesto) y quitarlos en 01.
/// </summary>
public class PagosPagoDoctoRelacionado20
{
    private PagosPagoDoctoRelacionadoImpuestosDR impuestosDRField;

    private string idDocumentoField;

    private string serieField;

    private string folioField;

    private c_Moneda monedaDRField;

    private decimal equivalenciaDRField;

    private string numParcialidadField;

    private decimal impSaldoAntField;

    private decimal impPagadoField;

    private decimal impSaldoInsolutoField;

    private c_ObjetoImp objetoImpDRField;

    public PagosPagoDoctoRelacionadoImpuestosDR ImpuestosDR
    {
        get
        {
            return this.impuestosDRField;
        }
        set
        {
            this.impuestosDRField = value;
            this.objetoImpDRField = value != null ? c_ObjetoImp.Item02 : c_ObjetoImp.Item01;
        }
    }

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
            return string.IsNullOrEmpty(this.serieField) ? null : this.serieField;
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
            return string.IsNullOrEmpty(this.folioField) ? null : this.folioField;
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
    public decimal EquivalenciaDR
    {
        get
        {
            return this.equivalenciaDRField;
        }
        set
        {
            this.equivalenciaDRField = value;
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
            return ComprobanteManager.TruncarSAT(this.impSaldoAntField, 2).ToString("#0.00");
        }
        set
        {
            this.impSaldoAntField = Convert.ToDecimal(value);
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
            return ComprobanteManager.TruncarSAT(this.impPagadoField, 2).ToString("#0.00");
        }
        set
        {
            this.impPagadoField = Convert.ToDecimal(value);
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
            return ComprobanteManager.TruncarSAT(this.impSaldoInsolutoField, 2).ToString("#0.00");
        }
        set
        {
            this.impSaldoInsolutoField = Convert.ToDecimal(value);
        }
    }

    [XmlAttribute]
    public c_ObjetoImp ObjetoImpDR
    {
        get
        {
            return this.objetoImpDRField;
        }
        set
        {
            this.objetoImpDRField = value;
        }
    }
}
