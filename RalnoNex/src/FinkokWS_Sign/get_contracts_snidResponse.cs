using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace RalnoNex.FinkokWS_Sign
{
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [DebuggerStepThrough()]
    [XmlType(Namespace="https://manifiesto.finkok.com/sign")]
    public class get_contracts_snidResponse
    {
        
        private ResponseDocument get_contracts_snidResultField;
        
        [XmlElement(IsNullable = true, Order = 0)]
        public ResponseDocument get_contracts_snidResult
        {
            get
            {
                return this.get_contracts_snidResultField;
            }
            set
            {
                this.get_contracts_snidResultField = value;
            }
        }
    }
}
