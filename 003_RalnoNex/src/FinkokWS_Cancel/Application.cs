#pragma warning disable
namespace RalnoNex.FinkokWS_Cancel {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://facturacion.finkok.com/cancel", ConfigurationName="FinkokWS_Cancel.Application")]
    public interface Application {
        
        [System.ServiceModel.OperationContractAttribute(Action="dmethod", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RalnoNex.FinkokWS_Cancel.dmethodResponse1 dmethod(RalnoNex.FinkokWS_Cancel.dmethod1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="dmethod", ReplyAction="*")]
        System.Threading.Tasks.Task<RalnoNex.FinkokWS_Cancel.dmethodResponse1> dmethodAsync(RalnoNex.FinkokWS_Cancel.dmethod1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="cancel_signature", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RalnoNex.FinkokWS_Cancel.cancel_signatureResponse1 cancel_signature(RalnoNex.FinkokWS_Cancel.cancel_signature1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="cancel_signature", ReplyAction="*")]
        System.Threading.Tasks.Task<RalnoNex.FinkokWS_Cancel.cancel_signatureResponse1> cancel_signatureAsync(RalnoNex.FinkokWS_Cancel.cancel_signature1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="get_out_sat_status", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RalnoNex.FinkokWS_Cancel.get_out_sat_statusResponse1 get_out_sat_status(RalnoNex.FinkokWS_Cancel.get_out_sat_status1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="get_out_sat_status", ReplyAction="*")]
        System.Threading.Tasks.Task<RalnoNex.FinkokWS_Cancel.get_out_sat_statusResponse1> get_out_sat_statusAsync(RalnoNex.FinkokWS_Cancel.get_out_sat_status1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="get_out_pending", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RalnoNex.FinkokWS_Cancel.get_out_pendingResponse1 get_out_pending(RalnoNex.FinkokWS_Cancel.get_out_pending1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="get_out_pending", ReplyAction="*")]
        System.Threading.Tasks.Task<RalnoNex.FinkokWS_Cancel.get_out_pendingResponse1> get_out_pendingAsync(RalnoNex.FinkokWS_Cancel.get_out_pending1 request);
        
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
        
        [System.ServiceModel.OperationContractAttribute(Action="sign_get_related", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RalnoNex.FinkokWS_Cancel.sign_get_relatedResponse1 sign_get_related(RalnoNex.FinkokWS_Cancel.sign_get_related1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="sign_get_related", ReplyAction="*")]
        System.Threading.Tasks.Task<RalnoNex.FinkokWS_Cancel.sign_get_relatedResponse1> sign_get_relatedAsync(RalnoNex.FinkokWS_Cancel.sign_get_related1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="get_related_signature", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RalnoNex.FinkokWS_Cancel.get_related_signatureResponse1 get_related_signature(RalnoNex.FinkokWS_Cancel.get_related_signature1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="get_related_signature", ReplyAction="*")]
        System.Threading.Tasks.Task<RalnoNex.FinkokWS_Cancel.get_related_signatureResponse1> get_related_signatureAsync(RalnoNex.FinkokWS_Cancel.get_related_signature1 request);
        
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
        
        [System.ServiceModel.OperationContractAttribute(Action="accept_reject_signature", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RalnoNex.FinkokWS_Cancel.accept_reject_signatureResponse1 accept_reject_signature(RalnoNex.FinkokWS_Cancel.accept_reject_signature1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="accept_reject_signature", ReplyAction="*")]
        System.Threading.Tasks.Task<RalnoNex.FinkokWS_Cancel.accept_reject_signatureResponse1> accept_reject_signatureAsync(RalnoNex.FinkokWS_Cancel.accept_reject_signature1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="sign_cancel", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RalnoNex.FinkokWS_Cancel.sign_cancelResponse1 sign_cancel(RalnoNex.FinkokWS_Cancel.sign_cancel1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="sign_cancel", ReplyAction="*")]
        System.Threading.Tasks.Task<RalnoNex.FinkokWS_Cancel.sign_cancelResponse1> sign_cancelAsync(RalnoNex.FinkokWS_Cancel.sign_cancel1 request);
        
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
        
        [System.ServiceModel.OperationContractAttribute(Action="get_out_related", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RalnoNex.FinkokWS_Cancel.get_out_relatedResponse1 get_out_related(RalnoNex.FinkokWS_Cancel.get_out_related1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="get_out_related", ReplyAction="*")]
        System.Threading.Tasks.Task<RalnoNex.FinkokWS_Cancel.get_out_relatedResponse1> get_out_relatedAsync(RalnoNex.FinkokWS_Cancel.get_out_related1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="out_cancel", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RalnoNex.FinkokWS_Cancel.out_cancelResponse1 out_cancel(RalnoNex.FinkokWS_Cancel.out_cancel1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="out_cancel", ReplyAction="*")]
        System.Threading.Tasks.Task<RalnoNex.FinkokWS_Cancel.out_cancelResponse1> out_cancelAsync(RalnoNex.FinkokWS_Cancel.out_cancel1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="out_accept_reject", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RalnoNex.FinkokWS_Cancel.out_accept_rejectResponse1 out_accept_reject(RalnoNex.FinkokWS_Cancel.out_accept_reject1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="out_accept_reject", ReplyAction="*")]
        System.Threading.Tasks.Task<RalnoNex.FinkokWS_Cancel.out_accept_rejectResponse1> out_accept_rejectAsync(RalnoNex.FinkokWS_Cancel.out_accept_reject1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="accept_reject", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RalnoNex.FinkokWS_Cancel.accept_rejectResponse1 accept_reject(RalnoNex.FinkokWS_Cancel.accept_reject1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="accept_reject", ReplyAction="*")]
        System.Threading.Tasks.Task<RalnoNex.FinkokWS_Cancel.accept_rejectResponse1> accept_rejectAsync(RalnoNex.FinkokWS_Cancel.accept_reject1 request);
    }
}
#pragma warning restore
