using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace RalnoNex.FinkokWS_Sign
{
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [DebuggerStepThrough()]
    [XmlType(Namespace="https://manifiesto.finkok.com/sign")]
    public class get_contracts
    {
        
        private string nameField;
        
        private string taxpayer_idField;
        
        private string addressField;
        
        private string emailField;
        
        [XmlElement(IsNullable = true, Order = 0)]
        public string name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }
        
        [XmlElement(IsNullable = true, Order = 1)]
        public string taxpayer_id
        {
            get
            {
                return this.taxpayer_idField;
            }
            set
            {
                this.taxpayer_idField = value;
            }
        }
        
        [XmlElement(IsNullable = true, Order = 2)]
        public string address
        {
            get
            {
                return this.addressField;
            }
            set
            {
                this.addressField = value;
            }
        }
        
        [XmlElement(IsNullable = true, Order = 3)]
        public string email
        {
            get
            {
                return this.emailField;
            }
            set
            {
                this.emailField = value;
            }
        }
    }
}
