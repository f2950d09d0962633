#pragma warning disable
// Los tipos de resultado no fijan Order: el servicio manda más elementos que los que lee el código y, con Order
// (xs:sequence), XmlSerializer deja de leer en el primer elemento que no conoce.
namespace RalnoNex.FinkokWS_Sign {
    using System;
    
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://manifiesto.finkok.com/sign")]
    public class get_contractsResponse {
        
        private ResponseDocument get_contractsResultField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public ResponseDocument get_contractsResult {
            get {
                return this.get_contractsResultField;
            }
            set {
                this.get_contractsResultField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://manifiesto.finkok.com/sign")]
    public class sign_contract {
        
        private string snidField;
        
        private byte[] contract_xmlField;
        
        private byte[] privacy_xmlField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public string snid {
            get {
                return this.snidField;
            }
            set {
                this.snidField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true, Order=1)]
        public byte[] contract_xml {
            get {
                return this.contract_xmlField;
            }
            set {
                this.contract_xmlField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true, Order=2)]
        public byte[] privacy_xml {
            get {
                return this.privacy_xmlField;
            }
            set {
                this.privacy_xmlField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://manifiesto.finkok.com/sign")]
    public class sign_contractResponse {
        
        private ResponseSign sign_contractResultField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public ResponseSign sign_contractResult {
            get {
                return this.sign_contractResultField;
            }
            set {
                this.sign_contractResultField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="agreement.apps.services.soap.contract.views")]
    public class ResponseSign {
        
        private bool? successField;
        
        private string messageField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public bool? success {
            get {
                return this.successField;
            }
            set {
                this.successField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="get_contracts", WrapperNamespace="https://manifiesto.finkok.com/sign", IsWrapped=false)]
    public partial class get_contracts1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://manifiesto.finkok.com/sign", Order=0)]
        public RalnoNex.FinkokWS_Sign.get_contracts get_contracts;
        
        public get_contracts1() {
        }
        
        public get_contracts1(RalnoNex.FinkokWS_Sign.get_contracts get_contracts) {
            this.get_contracts = get_contracts;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="get_contractsResponse", WrapperNamespace="https://manifiesto.finkok.com/sign", IsWrapped=false)]
    public partial class get_contractsResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://manifiesto.finkok.com/sign", Order=0)]
        public RalnoNex.FinkokWS_Sign.get_contractsResponse get_contractsResponse;
        
        public get_contractsResponse1() {
        }
        
        public get_contractsResponse1(RalnoNex.FinkokWS_Sign.get_contractsResponse get_contractsResponse) {
            this.get_contractsResponse = get_contractsResponse;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="sign_contract", WrapperNamespace="https://manifiesto.finkok.com/sign", IsWrapped=false)]
    public partial class sign_contract1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://manifiesto.finkok.com/sign", Order=0)]
        public RalnoNex.FinkokWS_Sign.sign_contract sign_contract;
        
        public sign_contract1() {
        }
        
        public sign_contract1(RalnoNex.FinkokWS_Sign.sign_contract sign_contract) {
            this.sign_contract = sign_contract;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="sign_contractResponse", WrapperNamespace="https://manifiesto.finkok.com/sign", IsWrapped=false)]
    public partial class sign_contractResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://manifiesto.finkok.com/sign", Order=0)]
        public RalnoNex.FinkokWS_Sign.sign_contractResponse sign_contractResponse;
        
        public sign_contractResponse1() {
        }
        
        public sign_contractResponse1(RalnoNex.FinkokWS_Sign.sign_contractResponse sign_contractResponse) {
            this.sign_contractResponse = sign_contractResponse;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    public interface ApplicationChannel : RalnoNex.FinkokWS_Sign.Application, System.ServiceModel.IClientChannel {
    }
}
#pragma warning restore
