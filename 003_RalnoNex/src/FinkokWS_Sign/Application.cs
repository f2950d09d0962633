#pragma warning disable
namespace RalnoNex.FinkokWS_Sign {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="https://manifiesto.finkok.com/sign", ConfigurationName="FinkokWS_Sign.Application")]
    public interface Application {
        
        [System.ServiceModel.OperationContractAttribute(Action="get_contracts", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RalnoNex.FinkokWS_Sign.get_contractsResponse1 get_contracts(RalnoNex.FinkokWS_Sign.get_contracts1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="get_contracts", ReplyAction="*")]
        System.Threading.Tasks.Task<RalnoNex.FinkokWS_Sign.get_contractsResponse1> get_contractsAsync(RalnoNex.FinkokWS_Sign.get_contracts1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="get_contracts_signature", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RalnoNex.FinkokWS_Sign.get_contracts_signatureResponse1 get_contracts_signature(RalnoNex.FinkokWS_Sign.get_contracts_signature1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="get_contracts_signature", ReplyAction="*")]
        System.Threading.Tasks.Task<RalnoNex.FinkokWS_Sign.get_contracts_signatureResponse1> get_contracts_signatureAsync(RalnoNex.FinkokWS_Sign.get_contracts_signature1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="sign_contract", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RalnoNex.FinkokWS_Sign.sign_contractResponse1 sign_contract(RalnoNex.FinkokWS_Sign.sign_contract1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="sign_contract", ReplyAction="*")]
        System.Threading.Tasks.Task<RalnoNex.FinkokWS_Sign.sign_contractResponse1> sign_contractAsync(RalnoNex.FinkokWS_Sign.sign_contract1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="get_documents", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RalnoNex.FinkokWS_Sign.get_documentsResponse1 get_documents(RalnoNex.FinkokWS_Sign.get_documents1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="get_documents", ReplyAction="*")]
        System.Threading.Tasks.Task<RalnoNex.FinkokWS_Sign.get_documentsResponse1> get_documentsAsync(RalnoNex.FinkokWS_Sign.get_documents1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="get_contracts_snid", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RalnoNex.FinkokWS_Sign.get_contracts_snidResponse1 get_contracts_snid(RalnoNex.FinkokWS_Sign.get_contracts_snid1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="get_contracts_snid", ReplyAction="*")]
        System.Threading.Tasks.Task<RalnoNex.FinkokWS_Sign.get_contracts_snidResponse1> get_contracts_snidAsync(RalnoNex.FinkokWS_Sign.get_contracts_snid1 request);
    }
}
#pragma warning restore
