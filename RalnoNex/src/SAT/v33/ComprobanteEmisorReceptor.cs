using System.Xml.Serialization;

namespace RalnoNex.SAT.v33
{
    /// <summary>
    /// Emisor del comprobante. Lo usan el 3.3 y el 4.0, por eso no fija espacio de nombres: toma
    /// el de la raíz que lo contiene.
    /// </summary>
    public class ComprobanteEmisor
    {
        private string rfcField;

        private string nombreField;

        private c_RegimenFiscal regimenFiscalField;

        [XmlAttribute]
        public string Rfc
        {
            get
            {
                return this.rfcField;
            }
            set
            {
                this.rfcField = value;
            }
        }

        [XmlAttribute]
        public string Nombre
        {
            get
            {
                return this.nombreField;
            }
            set
            {
                this.nombreField = value;
            }
        }

        [XmlAttribute]
        public c_RegimenFiscal RegimenFiscal
        {
            get
            {
                return this.regimenFiscalField;
            }
            set
            {
                this.regimenFiscalField = value;
            }
        }
    }

    /// <summary>
    /// Receptor del CFDI 3.3.
    /// </summary>
    public class ComprobanteReceptor : Interfaces.IReceptor
    {
        private string rfcField;

        private string nombreField;

        private c_Pais residenciaFiscalField;

        private bool residenciaFiscalFieldSpecified;

        private string numRegIdTribField;

        private c_UsoCFDI usoCFDIField;

        [XmlAttribute]
        public string Rfc
        {
            get
            {
                return this.rfcField;
            }
            set
            {
                this.rfcField = value;
            }
        }

        [XmlAttribute]
        public string Nombre
        {
            get
            {
                return this.nombreField;
            }
            set
            {
                this.nombreField = value;
            }
        }

        [XmlAttribute]
        public c_Pais ResidenciaFiscal
        {
            get
            {
                return this.residenciaFiscalField;
            }
            set
            {
                this.residenciaFiscalField = value;
            }
        }

        [XmlIgnore]
        public bool ResidenciaFiscalSpecified
        {
            get
            {
                return this.residenciaFiscalFieldSpecified;
            }
            set
            {
                this.residenciaFiscalFieldSpecified = value;
            }
        }

        [XmlAttribute]
        public string NumRegIdTrib
        {
            get
            {
                // Vacío se devuelve nulo para que no se escriba el atributo.
                if (!string.IsNullOrEmpty(this.numRegIdTribField))
                {
                    return this.numRegIdTribField;
                }

                return null;
            }
            set
            {
                this.numRegIdTribField = value;
            }
        }

        [XmlAttribute]
        public c_UsoCFDI UsoCFDI
        {
            get
            {
                return this.usoCFDIField;
            }
            set
            {
                this.usoCFDIField = value;
            }
        }
    }
}
