#pragma warning disable
namespace RalnoNex.FinkokWS_Cancel {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://facturacion.finkok.com/cancel", ConfigurationName="FinkokWS_Cancel.Application")]
    public interface Application {
        [System.ServiceModel.OperationContractAttribute(Action="get_pending", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RalnoNex.FinkokWS_Cancel.get_pendingResponse1 get_pending(RalnoNex.FinkokWS_Cancel.get_pending1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="get_pending", ReplyAction="*")]
        System.Threading.Tasks.Task<RalnoNex.FinkokWS_Cancel.get_pendingResponse1> get_pendingAsync(RalnoNex.FinkokWS_Cancel.get_pending1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="get_sat_status", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RalnoNex.FinkokWS_Cancel.get_sat_statusResponse1 get_sat_status(RalnoNex.FinkokWS_Cancel.get_sat_status1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="get_sat_status", ReplyAction="*")]
        System.Threading.Tasks.Task<RalnoNex.FinkokWS_Cancel.get_sat_statusResponse1> get_sat_statusAsync(RalnoNex.FinkokWS_Cancel.get_sat_status1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="get_related", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RalnoNex.FinkokWS_Cancel.get_relatedResponse1 get_related(RalnoNex.FinkokWS_Cancel.get_related1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="get_related", ReplyAction="*")]
        System.Threading.Tasks.Task<RalnoNex.FinkokWS_Cancel.get_relatedResponse1> get_relatedAsync(RalnoNex.FinkokWS_Cancel.get_related1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="query_pending_cancellation", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RalnoNex.FinkokWS_Cancel.query_pending_cancellationResponse1 query_pending_cancellation(RalnoNex.FinkokWS_Cancel.query_pending_cancellation1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="query_pending_cancellation", ReplyAction="*")]
        System.Threading.Tasks.Task<RalnoNex.FinkokWS_Cancel.query_pending_cancellationResponse1> query_pending_cancellationAsync(RalnoNex.FinkokWS_Cancel.query_pending_cancellation1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="get_receipt", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RalnoNex.FinkokWS_Cancel.get_receiptResponse1 get_receipt(RalnoNex.FinkokWS_Cancel.get_receipt1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="get_receipt", ReplyAction="*")]
        System.Threading.Tasks.Task<RalnoNex.FinkokWS_Cancel.get_receiptResponse1> get_receiptAsync(RalnoNex.FinkokWS_Cancel.get_receipt1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="cancel", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RalnoNex.FinkokWS_Cancel.cancelResponse1 cancel(RalnoNex.FinkokWS_Cancel.cancel1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="cancel", ReplyAction="*")]
        System.Threading.Tasks.Task<RalnoNex.FinkokWS_Cancel.cancelResponse1> cancelAsync(RalnoNex.FinkokWS_Cancel.cancel1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="accept_reject", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RalnoNex.FinkokWS_Cancel.accept_rejectResponse1 accept_reject(RalnoNex.FinkokWS_Cancel.accept_reject1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="accept_reject", ReplyAction="*")]
        System.Threading.Tasks.Task<RalnoNex.FinkokWS_Cancel.accept_rejectResponse1> accept_rejectAsync(RalnoNex.FinkokWS_Cancel.accept_reject1 request);
    }
}
#pragma warning restore
