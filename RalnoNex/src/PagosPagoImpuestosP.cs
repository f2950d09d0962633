/*
 * Groups the payment-level withheld and transferred taxes. Each array serializes as a wrapper
 * element of RetencionP or TrasladoP children.
 */
using System.Xml.Serialization;
public class PagosPagoImpuestosP
{
    private PagosPagoImpuestosPRetencionP[] retencionesPField;
    private PagosPagoImpuestosPTrasladoP[] trasladosPField;

    [XmlArrayItem("RetencionP", IsNullable = false)]
    public PagosPagoImpuestosPRetencionP[] RetencionesP
    {
        get
        {
            return this.retencionesPField;
        }
        set
        {
            this.retencionesPField = value;
        }
    }

    [XmlArrayItem("TrasladoP", IsNullable = false)]
    public PagosPagoImpuestosPTrasladoP[] TrasladosP
    {
        get
        {
            return this.trasladosPField;
        }
        set
        {
            this.trasladosPField = value;
        }
    }
}
