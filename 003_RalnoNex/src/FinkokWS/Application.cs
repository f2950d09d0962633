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
        
        [System.ServiceModel.OperationContractAttribute(Action="sign_stamp", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RalnoNex.FinkokWS.sign_stampResponse1 sign_stamp(RalnoNex.FinkokWS.sign_stamp1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="sign_stamp", ReplyAction="*")]
        System.Threading.Tasks.Task<RalnoNex.FinkokWS.sign_stampResponse1> sign_stampAsync(RalnoNex.FinkokWS.sign_stamp1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="stamped", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RalnoNex.FinkokWS.stampedResponse1 stamped(RalnoNex.FinkokWS.stamped1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="stamped", ReplyAction="*")]
        System.Threading.Tasks.Task<RalnoNex.FinkokWS.stampedResponse1> stampedAsync(RalnoNex.FinkokWS.stamped1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="quick_stamp", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RalnoNex.FinkokWS.quick_stampResponse1 quick_stamp(RalnoNex.FinkokWS.quick_stamp1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="quick_stamp", ReplyAction="*")]
        System.Threading.Tasks.Task<RalnoNex.FinkokWS.quick_stampResponse1> quick_stampAsync(RalnoNex.FinkokWS.quick_stamp1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="query_pending", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RalnoNex.FinkokWS.query_pendingResponse1 query_pending(RalnoNex.FinkokWS.query_pending1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="query_pending", ReplyAction="*")]
        System.Threading.Tasks.Task<RalnoNex.FinkokWS.query_pendingResponse1> query_pendingAsync(RalnoNex.FinkokWS.query_pending1 request);
    }
}
#pragma warning restore
