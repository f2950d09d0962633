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
        
        [System.ServiceModel.OperationContractAttribute(Action="sign_contract", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RalnoNex.FinkokWS_Sign.sign_contractResponse1 sign_contract(RalnoNex.FinkokWS_Sign.sign_contract1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="sign_contract", ReplyAction="*")]
        System.Threading.Tasks.Task<RalnoNex.FinkokWS_Sign.sign_contractResponse1> sign_contractAsync(RalnoNex.FinkokWS_Sign.sign_contract1 request);
    }
}
#pragma warning restore
