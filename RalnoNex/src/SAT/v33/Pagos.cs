/*
 * Root element of the payments complement in the Pagos namespace, carrying a Version attribute and
 * the repeated Pago entries.
 */
namespace RalnoNex.SAT.v33
{

    /// <summary>
    /// IsNullable=false means a null root is not written with an xsi:nil marker.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://www.sat.gob.mx/Pagos", IsNullable = false)]
    public class Pagos
    {
        private PagosPago[] pagoField;

        private string versionField;

        public Pagos()
        {
            // A new instance defaults Version to "1.0". Deserialization replaces it only when the
            // XML supplies a Version attribute.
            this.versionField = "1.0";
        }

        /// <summary>
        /// Each PagosPago is written as a repeated Pago child element with no wrapper; a null array
        /// writes none.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Pago")]
        public PagosPago[] Pago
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

        [System.Xml.Serialization.XmlAttributeAttribute()]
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
}
