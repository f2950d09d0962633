using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using RalnoNex.SAT.v33.ComercioExterior11;

namespace RalnoNex.SAT.v40.ComercioExterior20
{

    [GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.sat.gob.mx/ComercioExterior20")]
    [XmlRootAttribute("ComercioExterior", Namespace = "http://www.sat.gob.mx/ComercioExterior20", IsNullable = false)]
    public class ComercioExterior20
    {

        private ComercioExteriorEmisor20 emisorField;

        private ComercioExteriorPropietario20[] propietarioField;

        private ComercioExteriorReceptor20 receptorField;

        private ComercioExteriorDestinatario20[] destinatarioField;

        private ComercioExteriorMercancia20[] mercanciasField;

        private string versionField;

        private c_MotivoTraslado motivoTrasladoField;

        private bool motivoTrasladoFieldSpecified;

        private c_ClavePedimento claveDePedimentoField;

        private int certificadoOrigenField;

        private string numCertificadoOrigenField;

        private string numeroExportadorConfiableField;

        private c_INCOTERM incotermField;

        private bool incotermFieldSpecified;

        private string observacionesField;

        private decimal tipoCambioUSDField;

        private decimal totalUSDField;

        public ComercioExterior20()
        {
            this.versionField = ((string)("2.0"));
        }

        public ComercioExteriorEmisor20 Emisor
        {
            get
            {
                return this.emisorField;
            }
            set
            {
                this.emisorField = value;
            }
        }

        [XmlElementAttribute("Propietario")]
        public ComercioExteriorPropietario20[] Propietario
        {
            get
            {
                return this.propietarioField;
            }
            set
            {
                this.propietarioField = value;
            }
        }

        public ComercioExteriorReceptor20 Receptor
        {
            get
            {
                return this.receptorField;
            }
            set
            {
                this.receptorField = value;
            }
        }

        [XmlElementAttribute("Destinatario")]
        public ComercioExteriorDestinatario20[] Destinatario
        {
            get
            {
                return this.destinatarioField;
            }
            set
            {
                this.destinatarioField = value;
            }
        }

        [XmlArrayItemAttribute("Mercancia", IsNullable = false)]
        public ComercioExteriorMercancia20[] Mercancias
        {
            get
            {
                return this.mercanciasField;
            }
            set
            {
                this.mercanciasField = value;
            }
        }

        [XmlAttributeAttribute()]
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

        [XmlAttributeAttribute()]
        public c_MotivoTraslado MotivoTraslado
        {
            get
            {
                return this.motivoTrasladoField;
            }
            set
            {
                this.motivoTrasladoField = value;
            }
        }

        [XmlIgnoreAttribute()]
        public bool MotivoTrasladoSpecified
        {
            get
            {
                return this.motivoTrasladoFieldSpecified;
            }
            set
            {
                this.motivoTrasladoFieldSpecified = value;
            }
        }

        [XmlAttributeAttribute()]
        public c_ClavePedimento ClaveDePedimento
        {
            get
            {
                return this.claveDePedimentoField;
            }
            set
            {
                this.claveDePedimentoField = value;
            }
        }

        [XmlAttributeAttribute()]
        public int CertificadoOrigen
        {
            get
            {
                return this.certificadoOrigenField;
            }
            set
            {
                this.certificadoOrigenField = value;
            }
        }

        [XmlAttributeAttribute()]
        public string NumCertificadoOrigen
        {
            get
            {
                return this.numCertificadoOrigenField;
            }
            set
            {
                this.numCertificadoOrigenField = value;
            }
        }

        [XmlAttributeAttribute()]
        public string NumeroExportadorConfiable
        {
            get
            {
                return this.numeroExportadorConfiableField;
            }
            set
            {
                this.numeroExportadorConfiableField = value;
            }
        }

        [XmlAttributeAttribute()]
        public c_INCOTERM Incoterm
        {
            get
            {
                return this.incotermField;
            }
            set
            {
                this.incotermField = value;
            }
        }

        [XmlIgnoreAttribute()]
        public bool IncotermSpecified
        {
            get
            {
                return this.incotermFieldSpecified;
            }
            set
            {
                this.incotermFieldSpecified = value;
            }
        }

        [XmlAttributeAttribute()]
        public string Observaciones
        {
            get
            {
                return this.observacionesField;
            }
            set
            {
                this.observacionesField = value;
            }
        }

        [XmlAttributeAttribute()]
        public decimal TipoCambioUSD
        {
            get
            {
                return this.tipoCambioUSDField;
            }
            set
            {
                this.tipoCambioUSDField = value;
            }
        }

        [XmlAttributeAttribute()]
        public decimal TotalUSD
        {
            get
            {
                return this.totalUSDField;
            }
            set
            {
                this.totalUSDField = value;
            }
        }
    }

    [GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.sat.gob.mx/ComercioExterior20")]
    public class ComercioExteriorEmisor20
    {
        private ComercioExteriorEmisorDomicilio20 domicilioField;

        private string curpField;

        public ComercioExteriorEmisorDomicilio20 Domicilio
        {
            get
            {
                return this.domicilioField;
            }
            set
            {
                this.domicilioField = value;
            }
        }

        [XmlAttributeAttribute()]
        public string Curp
        {
            get
            {
                return this.curpField;
            }
            set
            {
                this.curpField = value;
            }
        }
    }

    [GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.sat.gob.mx/ComercioExterior20")]
    public class ComercioExteriorEmisorDomicilio20
    {

        private string calleField;

        private string numeroExteriorField;

        private string numeroInteriorField;

        private c_Colonia coloniaField;

        private bool coloniaFieldSpecified;

        private c_Localidad localidadField;

        private bool localidadFieldSpecified;

        private string referenciaField;

        private c_Municipio municipioField;

        private bool municipioFieldSpecified;

        private v33.c_Estado estadoField;

        private v33.c_Pais paisField;

        private v33.c_CodigoPostal codigoPostalField;

        [XmlAttributeAttribute()]
        public string Calle
        {
            get
            {
                return this.calleField;
            }
            set
            {
                this.calleField = value;
            }
        }

        [XmlAttributeAttribute()]
        public string NumeroExterior
        {
            get
            {
                return this.numeroExteriorField;
            }
            set
            {
                this.numeroExteriorField = value;
            }
        }

        [XmlAttributeAttribute()]
        public string NumeroInterior
        {
            get
            {
                return this.numeroInteriorField;
            }
            set
            {
                this.numeroInteriorField = value;
            }
        }

        [XmlAttributeAttribute()]
        public c_Colonia Colonia
        {
            get
            {
                return this.coloniaField;
            }
            set
            {
                this.coloniaField = value;
            }
        }

        [XmlIgnoreAttribute()]
        public bool ColoniaSpecified
        {
            get
            {
                return this.coloniaFieldSpecified;
            }
            set
            {
                this.coloniaFieldSpecified = value;
            }
        }

        [XmlAttributeAttribute()]
        public c_Localidad Localidad
        {
            get
            {
                return this.localidadField;
            }
            set
            {
                this.localidadField = value;
            }
        }

        [XmlIgnoreAttribute()]
        public bool LocalidadSpecified
        {
            get
            {
                return this.localidadFieldSpecified;
            }
            set
            {
                this.localidadFieldSpecified = value;
            }
        }

        [XmlAttributeAttribute()]
        public string Referencia
        {
            get
            {
                return this.referenciaField;
            }
            set
            {
                this.referenciaField = value;
            }
        }

        [XmlAttributeAttribute()]
        public c_Municipio Municipio
        {
            get
            {
                return this.municipioField;
            }
            set
            {
                this.municipioField = value;
            }
        }

        [XmlIgnoreAttribute()]
        public bool MunicipioSpecified
        {
            get
            {
                return this.municipioFieldSpecified;
            }
            set
            {
                this.municipioFieldSpecified = value;
            }
        }

        [XmlAttributeAttribute()]
        public v33.c_Estado Estado
        {
            get
            {
                return this.estadoField;
            }
            set
            {
                this.estadoField = value;
            }
        }

        [XmlAttributeAttribute()]
        public v33.c_Pais Pais
        {
            get
            {
                return this.paisField;
            }
            set
            {
                this.paisField = value;
            }
        }

        [XmlAttributeAttribute()]
        public v33.c_CodigoPostal CodigoPostal
        {
            get
            {
                return this.codigoPostalField;
            }
            set
            {
                this.codigoPostalField = value;
            }
        }
    }
}
