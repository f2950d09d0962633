using System;
using System.Xml.Serialization;

namespace RalnoNex.SAT.v33
{
    /// <summary>
    /// Timbre fiscal digital 1.1 (CFDI 3.3 y 4.0). Se lee del XML que regresa el PAC y se vuelve a
    /// escribir dentro del Complemento; Complemento.cs lo reconoce por el nombre del tipo.
    /// </summary>
    [XmlRoot(Namespace = "http://www.sat.gob.mx/TimbreFiscalDigital", IsNullable = false)]
    public class TimbreFiscalDigital
    {
        private string versionField;

        private string uUIDField;

        private DateTime fechaTimbradoField;

        private string rfcProvCertifField;

        private string leyendaField;

        private string selloCFDField;

        private string noCertificadoSATField;

        private string selloSATField;

        public TimbreFiscalDigital()
        {
            this.versionField = "1.1";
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

        [XmlAttribute]
        public string UUID
        {
            get
            {
                return this.uUIDField;
            }
            set
            {
                this.uUIDField = value;
            }
        }

        [XmlIgnore]
        public DateTime FechaTimbrado
        {
            get
            {
                return this.fechaTimbradoField;
            }
            set
            {
                this.fechaTimbradoField = value;
            }
        }

        /// <summary>
        /// yyyy-MM-ddTHH:mm:ss, sin fracciones ni zona horaria, como la Fecha del comprobante.
        /// </summary>
        [XmlAttribute("FechaTimbrado")]
        public string FechaTimbradoFormateadoString
        {
            get
            {
                return string.Format("{0}T{1}", FechaTimbrado.ToString("yyyy-MM-dd"), FechaTimbrado.ToString("HH:mm:ss"));
            }
            set
            {
                FechaTimbrado = DateTime.Parse(value);
            }
        }

        [XmlAttribute]
        public string RfcProvCertif
        {
            get
            {
                return this.rfcProvCertifField;
            }
            set
            {
                this.rfcProvCertifField = value;
            }
        }

        [XmlIgnore]
        public string Leyenda
        {
            get
            {
                return this.leyendaField;
            }
            set
            {
                this.leyendaField = value;
            }
        }

        /// <summary>
        /// Leyenda es opcional: vacía no se escribe en el XML (Leyenda sí la conserva vacía).
        /// </summary>
        [XmlAttribute("Leyenda")]
        public string LeyendaFormateadoString
        {
            get
            {
                return string.IsNullOrEmpty(this.leyendaField) ? null : this.leyendaField;
            }
            set
            {
                this.leyendaField = value;
            }
        }

        [XmlAttribute]
        public string SelloCFD
        {
            get
            {
                return this.selloCFDField;
            }
            set
            {
                this.selloCFDField = value;
            }
        }

        [XmlAttribute]
        public string NoCertificadoSAT
        {
            get
            {
                return this.noCertificadoSATField;
            }
            set
            {
                this.noCertificadoSATField = value;
            }
        }

        [XmlAttribute]
        public string SelloSAT
        {
            get
            {
                return this.selloSATField;
            }
            set
            {
                this.selloSATField = value;
            }
        }
    }
}
