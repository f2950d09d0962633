using System.Xml.Serialization;

/// <summary>
/// Impuestos de un documento relacionado (pagos 2.0); también se guarda en las propiedades JSON
/// del documento. Un arreglo nulo no escribe su nodo.
/// </summary>
public class PagosPagoDoctoRelacionadoImpuestosDR
{
    private PagosPagoDoctoRelacionadoImpuestosDRRetencionDR[] retencionesDRField;

    private PagosPagoDoctoRelacionadoImpuestosDRTrasladoDR[] trasladosDRField;

    [XmlArrayItem("RetencionDR", IsNullable = false)]
    public PagosPagoDoctoRelacionadoImpuestosDRRetencionDR[] RetencionesDR
    {
        get
        {
            return this.retencionesDRField;
        }
        set
        {
            this.retencionesDRField = value;
        }
    }

    [XmlArrayItem("TrasladoDR", IsNullable = false)]
    public PagosPagoDoctoRelacionadoImpuestosDRTrasladoDR[] TrasladosDR
    {
        get
        {
            return this.trasladosDRField;
        }
        set
        {
            this.trasladosDRField = value;
        }
    }
}
