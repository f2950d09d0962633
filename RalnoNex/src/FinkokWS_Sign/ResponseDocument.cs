using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace RalnoNex.FinkokWS_Sign
{
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [DebuggerStepThrough()]
    [XmlType(Namespace = "agreement.apps.services.soap.contract.views")]
    public class ResponseDocument
    {

        private Nullable<bool> successField;

        private bool successFieldSpecified;

        private string privacyField;

        private string contractField;

        private string errorField;

        [XmlElement(IsNullable = true, Order = 0)]
        public Nullable<bool> success
        {
            get
            {
                return this.successField;
            }
            set
            {
                this.successField = value;
            }
        }

        [XmlIgnore()]
        public bool successSpecified
        {
            get
            {
                return this.successFieldSpecified;
            }
            set
            {
                this.successFieldSpecified = value;
            }
        }

        [XmlElement(IsNullable = true, Order = 1)]
        public string privacy
        {
            get
            {
                return this.privacyField;
            }
            set
            {
                this.privacyField = value;
            }
        }

        [XmlElement(IsNullable = true, Order = 2)]
        public string contract
        {
            get
            {
                return this.contractField;
            }
            set
            {
                this.contractField = value;
            }
        }

        [XmlElement(IsNullable = true, Order = 3)]
        public string error
        {
            get
            {
                return this.errorField;
            }
            set
            {
                this.errorField = value;
            }
        }
    }
}
