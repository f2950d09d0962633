#pragma warning disable
namespace RalnoNex.FinkokWS {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://facturacion.finkok.com/stamp", ConfigurationName="FinkokWS.Application")]
    public interface Application {
        
        [System.ServiceModel.OperationContractAttribute(Action="stamp", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RalnoNex.FinkokWS.stampResponse1 stamp(RalnoNex.FinkokWS.stamp1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="stamp", ReplyAction="*")]
        System.Threading.Tasks.Task<RalnoNex.FinkokWS.stampResponse1> stampAsync(RalnoNex.FinkokWS.stamp1 request);
    }
}
#pragma warning restore
