namespace RalnoNex.FinkokWS_Cancel {
    using System;
    
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    public partial class ApplicationClient : System.ServiceModel.ClientBase<Application>, Application {
        
        /// <summary>
        /// Implement this partial method to configure the service endpoint.
        /// </summary>
        /// <param name="serviceEndpoint">The endpoint to configure</param>
        /// <param name="clientCredentials">The client credentials</param>
        static partial void ConfigureEndpoint(System.ServiceModel.Description.ServiceEndpoint serviceEndpoint, System.ServiceModel.Description.ClientCredentials clientCredentials);
        
        public ApplicationClient() : 
                base(ApplicationClient.GetDefaultBinding(), ApplicationClient.GetDefaultEndpointAddress()) {
            this.Endpoint.Name = EndpointConfiguration.Application.ToString();
            ConfigureEndpoint(this.Endpoint, this.ClientCredentials);
        }
        
        public ApplicationClient(EndpointConfiguration endpointConfiguration) : 
                base(ApplicationClient.GetBindingForEndpoint(endpointConfiguration), ApplicationClient.GetEndpointAddress(endpointConfiguration)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
            ConfigureEndpoint(this.Endpoint, this.ClientCredentials);
        }
        
        public ApplicationClient(EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(ApplicationClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
            ConfigureEndpoint(this.Endpoint, this.ClientCredentials);
        }
        
        public ApplicationClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(ApplicationClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress) {
            this.Endpoint.Name = endpointConfiguration.ToString();
            ConfigureEndpoint(this.Endpoint, this.ClientCredentials);
        }
        
        public ApplicationClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        dmethodResponse1 RalnoNex.FinkokWS_Cancel.Application.dmethod(dmethod1 request) {
            return base.Channel.dmethod(request);
        }
        
        public dmethodResponse dmethod(dmethod dmethod1) {
            RalnoNex.FinkokWS_Cancel.dmethod1 inValue = new RalnoNex.FinkokWS_Cancel.dmethod1();
            inValue.dmethod = dmethod1;
            dmethodResponse1 retVal = ((Application)(this)).dmethod(inValue);
            return retVal.dmethodResponse;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<dmethodResponse1> RalnoNex.FinkokWS_Cancel.Application.dmethodAsync(dmethod1 request) {
            return base.Channel.dmethodAsync(request);
        }
        
        public System.Threading.Tasks.Task<dmethodResponse1> dmethodAsync(dmethod dmethod) {
            dmethod1 inValue = new dmethod1();
            inValue.dmethod = dmethod;
            return ((Application)(this)).dmethodAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        cancel_signatureResponse1 RalnoNex.FinkokWS_Cancel.Application.cancel_signature(cancel_signature1 request) {
            return base.Channel.cancel_signature(request);
        }
        
        public cancel_signatureResponse cancel_signature(cancel_signature cancel_signature1) {
            RalnoNex.FinkokWS_Cancel.cancel_signature1 inValue = new RalnoNex.FinkokWS_Cancel.cancel_signature1();
            inValue.cancel_signature = cancel_signature1;
            cancel_signatureResponse1 retVal = ((Application)(this)).cancel_signature(inValue);
            return retVal.cancel_signatureResponse;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<cancel_signatureResponse1> RalnoNex.FinkokWS_Cancel.Application.cancel_signatureAsync(cancel_signature1 request) {
            return base.Channel.cancel_signatureAsync(request);
        }
        
        public System.Threading.Tasks.Task<cancel_signatureResponse1> cancel_signatureAsync(cancel_signature cancel_signature) {
            cancel_signature1 inValue = new cancel_signature1();
            inValue.cancel_signature = cancel_signature;
            return ((Application)(this)).cancel_signatureAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        get_out_sat_statusResponse1 RalnoNex.FinkokWS_Cancel.Application.get_out_sat_status(get_out_sat_status1 request) {
            return base.Channel.get_out_sat_status(request);
        }
        
        public get_out_sat_statusResponse get_out_sat_status(get_out_sat_status get_out_sat_status1) {
            RalnoNex.FinkokWS_Cancel.get_out_sat_status1 inValue = new RalnoNex.FinkokWS_Cancel.get_out_sat_status1();
            inValue.get_out_sat_status = get_out_sat_status1;
            get_out_sat_statusResponse1 retVal = ((Application)(this)).get_out_sat_status(inValue);
            return retVal.get_out_sat_statusResponse;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<get_out_sat_statusResponse1> RalnoNex.FinkokWS_Cancel.Application.get_out_sat_statusAsync(get_out_sat_status1 request) {
            return base.Channel.get_out_sat_statusAsync(request);
        }
        
        public System.Threading.Tasks.Task<get_out_sat_statusResponse1> get_out_sat_statusAsync(get_out_sat_status get_out_sat_status) {
            get_out_sat_status1 inValue = new get_out_sat_status1();
            inValue.get_out_sat_status = get_out_sat_status;
            return ((Application)(this)).get_out_sat_statusAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        get_out_pendingResponse1 RalnoNex.FinkokWS_Cancel.Application.get_out_pending(get_out_pending1 request) {
            return base.Channel.get_out_pending(request);
        }
        
        public get_out_pendingResponse get_out_pending(get_out_pending get_out_pending1) {
            RalnoNex.FinkokWS_Cancel.get_out_pending1 inValue = new RalnoNex.FinkokWS_Cancel.get_out_pending1();
            inValue.get_out_pending = get_out_pending1;
            get_out_pendingResponse1 retVal = ((Application)(this)).get_out_pending(inValue);
            return retVal.get_out_pendingResponse;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<get_out_pendingResponse1> RalnoNex.FinkokWS_Cancel.Application.get_out_pendingAsync(get_out_pending1 request) {
            return base.Channel.get_out_pendingAsync(request);
        }
        
        public System.Threading.Tasks.Task<get_out_pendingResponse1> get_out_pendingAsync(get_out_pending get_out_pending) {
            get_out_pending1 inValue = new get_out_pending1();
            inValue.get_out_pending = get_out_pending;
            return ((Application)(this)).get_out_pendingAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        get_pendingResponse1 RalnoNex.FinkokWS_Cancel.Application.get_pending(get_pending1 request) {
            return base.Channel.get_pending(request);
        }
        
        public get_pendingResponse get_pending(get_pending get_pending1) {
            RalnoNex.FinkokWS_Cancel.get_pending1 inValue = new RalnoNex.FinkokWS_Cancel.get_pending1();
            inValue.get_pending = get_pending1;
            get_pendingResponse1 retVal = ((Application)(this)).get_pending(inValue);
            return retVal.get_pendingResponse;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<get_pendingResponse1> RalnoNex.FinkokWS_Cancel.Application.get_pendingAsync(get_pending1 request) {
            return base.Channel.get_pendingAsync(request);
        }
        
        public System.Threading.Tasks.Task<get_pendingResponse1> get_pendingAsync(get_pending get_pending) {
            get_pending1 inValue = new get_pending1();
            inValue.get_pending = get_pending;
            return ((Application)(this)).get_pendingAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        get_sat_statusResponse1 RalnoNex.FinkokWS_Cancel.Application.get_sat_status(get_sat_status1 request) {
            return base.Channel.get_sat_status(request);
        }
        
        public get_sat_statusResponse get_sat_status(get_sat_status get_sat_status1) {
            RalnoNex.FinkokWS_Cancel.get_sat_status1 inValue = new RalnoNex.FinkokWS_Cancel.get_sat_status1();
            inValue.get_sat_status = get_sat_status1;
            get_sat_statusResponse1 retVal = ((Application)(this)).get_sat_status(inValue);
            return retVal.get_sat_statusResponse;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<get_sat_statusResponse1> RalnoNex.FinkokWS_Cancel.Application.get_sat_statusAsync(get_sat_status1 request) {
            return base.Channel.get_sat_statusAsync(request);
        }
        
        public System.Threading.Tasks.Task<get_sat_statusResponse1> get_sat_statusAsync(get_sat_status get_sat_status) {
            get_sat_status1 inValue = new get_sat_status1();
            inValue.get_sat_status = get_sat_status;
            return ((Application)(this)).get_sat_statusAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        sign_get_relatedResponse1 RalnoNex.FinkokWS_Cancel.Application.sign_get_related(sign_get_related1 request) {
            return base.Channel.sign_get_related(request);
        }
        
        public sign_get_relatedResponse sign_get_related(sign_get_related sign_get_related1) {
            RalnoNex.FinkokWS_Cancel.sign_get_related1 inValue = new RalnoNex.FinkokWS_Cancel.sign_get_related1();
            inValue.sign_get_related = sign_get_related1;
            sign_get_relatedResponse1 retVal = ((Application)(this)).sign_get_related(inValue);
            return retVal.sign_get_relatedResponse;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<sign_get_relatedResponse1> RalnoNex.FinkokWS_Cancel.Application.sign_get_relatedAsync(sign_get_related1 request) {
            return base.Channel.sign_get_relatedAsync(request);
        }
        
        public System.Threading.Tasks.Task<sign_get_relatedResponse1> sign_get_relatedAsync(sign_get_related sign_get_related) {
            sign_get_related1 inValue = new sign_get_related1();
            inValue.sign_get_related = sign_get_related;
            return ((Application)(this)).sign_get_relatedAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        get_related_signatureResponse1 RalnoNex.FinkokWS_Cancel.Application.get_related_signature(get_related_signature1 request) {
            return base.Channel.get_related_signature(request);
        }
        
        public get_related_signatureResponse get_related_signature(get_related_signature get_related_signature1) {
            RalnoNex.FinkokWS_Cancel.get_related_signature1 inValue = new RalnoNex.FinkokWS_Cancel.get_related_signature1();
            inValue.get_related_signature = get_related_signature1;
            get_related_signatureResponse1 retVal = ((Application)(this)).get_related_signature(inValue);
            return retVal.get_related_signatureResponse;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<get_related_signatureResponse1> RalnoNex.FinkokWS_Cancel.Application.get_related_signatureAsync(get_related_signature1 request) {
            return base.Channel.get_related_signatureAsync(request);
        }
        
        public System.Threading.Tasks.Task<get_related_signatureResponse1> get_related_signatureAsync(get_related_signature get_related_signature) {
            get_related_signature1 inValue = new get_related_signature1();
            inValue.get_related_signature = get_related_signature;
            return ((Application)(this)).get_related_signatureAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        get_relatedResponse1 RalnoNex.FinkokWS_Cancel.Application.get_related(get_related1 request) {
            return base.Channel.get_related(request);
        }
        
        public get_relatedResponse get_related(get_related get_related1) {
            RalnoNex.FinkokWS_Cancel.get_related1 inValue = new RalnoNex.FinkokWS_Cancel.get_related1();
            inValue.get_related = get_related1;
            get_relatedResponse1 retVal = ((Application)(this)).get_related(inValue);
            return retVal.get_relatedResponse;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<get_relatedResponse1> RalnoNex.FinkokWS_Cancel.Application.get_relatedAsync(get_related1 request) {
            return base.Channel.get_relatedAsync(request);
        }
        
        public System.Threading.Tasks.Task<get_relatedResponse1> get_relatedAsync(get_related get_related) {
            get_related1 inValue = new get_related1();
            inValue.get_related = get_related;
            return ((Application)(this)).get_relatedAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        query_pending_cancellationResponse1 RalnoNex.FinkokWS_Cancel.Application.query_pending_cancellation(query_pending_cancellation1 request) {
            return base.Channel.query_pending_cancellation(request);
        }
        
        public query_pending_cancellationResponse query_pending_cancellation(query_pending_cancellation query_pending_cancellation1) {
            RalnoNex.FinkokWS_Cancel.query_pending_cancellation1 inValue = new RalnoNex.FinkokWS_Cancel.query_pending_cancellation1();
            inValue.query_pending_cancellation = query_pending_cancellation1;
            query_pending_cancellationResponse1 retVal = ((Application)(this)).query_pending_cancellation(inValue);
            return retVal.query_pending_cancellationResponse;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<query_pending_cancellationResponse1> RalnoNex.FinkokWS_Cancel.Application.query_pending_cancellationAsync(query_pending_cancellation1 request) {
            return base.Channel.query_pending_cancellationAsync(request);
        }
        
        public System.Threading.Tasks.Task<query_pending_cancellationResponse1> query_pending_cancellationAsync(query_pending_cancellation query_pending_cancellation) {
            query_pending_cancellation1 inValue = new query_pending_cancellation1();
            inValue.query_pending_cancellation = query_pending_cancellation;
            return ((Application)(this)).query_pending_cancellationAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        accept_reject_signatureResponse1 RalnoNex.FinkokWS_Cancel.Application.accept_reject_signature(accept_reject_signature1 request) {
            return base.Channel.accept_reject_signature(request);
        }
        
        public accept_reject_signatureResponse accept_reject_signature(accept_reject_signature accept_reject_signature1) {
            RalnoNex.FinkokWS_Cancel.accept_reject_signature1 inValue = new RalnoNex.FinkokWS_Cancel.accept_reject_signature1();
            inValue.accept_reject_signature = accept_reject_signature1;
            accept_reject_signatureResponse1 retVal = ((Application)(this)).accept_reject_signature(inValue);
            return retVal.accept_reject_signatureResponse;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<accept_reject_signatureResponse1> RalnoNex.FinkokWS_Cancel.Application.accept_reject_signatureAsync(accept_reject_signature1 request) {
            return base.Channel.accept_reject_signatureAsync(request);
        }
        
        public System.Threading.Tasks.Task<accept_reject_signatureResponse1> accept_reject_signatureAsync(accept_reject_signature accept_reject_signature) {
            accept_reject_signature1 inValue = new accept_reject_signature1();
            inValue.accept_reject_signature = accept_reject_signature;
            return ((Application)(this)).accept_reject_signatureAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        sign_cancelResponse1 RalnoNex.FinkokWS_Cancel.Application.sign_cancel(sign_cancel1 request) {
            return base.Channel.sign_cancel(request);
        }
        
        public sign_cancelResponse sign_cancel(sign_cancel sign_cancel1) {
            RalnoNex.FinkokWS_Cancel.sign_cancel1 inValue = new RalnoNex.FinkokWS_Cancel.sign_cancel1();
            inValue.sign_cancel = sign_cancel1;
            sign_cancelResponse1 retVal = ((Application)(this)).sign_cancel(inValue);
            return retVal.sign_cancelResponse;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<sign_cancelResponse1> RalnoNex.FinkokWS_Cancel.Application.sign_cancelAsync(sign_cancel1 request) {
            return base.Channel.sign_cancelAsync(request);
        }
        
        public System.Threading.Tasks.Task<sign_cancelResponse1> sign_cancelAsync(sign_cancel sign_cancel) {
            sign_cancel1 inValue = new sign_cancel1();
            inValue.sign_cancel = sign_cancel;
            return ((Application)(this)).sign_cancelAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        get_receiptResponse1 RalnoNex.FinkokWS_Cancel.Application.get_receipt(get_receipt1 request) {
            return base.Channel.get_receipt(request);
        }
        
        public get_receiptResponse get_receipt(get_receipt get_receipt1) {
            RalnoNex.FinkokWS_Cancel.get_receipt1 inValue = new RalnoNex.FinkokWS_Cancel.get_receipt1();
            inValue.get_receipt = get_receipt1;
            get_receiptResponse1 retVal = ((Application)(this)).get_receipt(inValue);
            return retVal.get_receiptResponse;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<get_receiptResponse1> RalnoNex.FinkokWS_Cancel.Application.get_receiptAsync(get_receipt1 request) {
            return base.Channel.get_receiptAsync(request);
        }
        
        public System.Threading.Tasks.Task<get_receiptResponse1> get_receiptAsync(get_receipt get_receipt) {
            get_receipt1 inValue = new get_receipt1();
            inValue.get_receipt = get_receipt;
            return ((Application)(this)).get_receiptAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        cancelResponse1 RalnoNex.FinkokWS_Cancel.Application.cancel(cancel1 request) {
            return base.Channel.cancel(request);
        }
        
        public cancelResponse cancel(cancel cancel1) {
            RalnoNex.FinkokWS_Cancel.cancel1 inValue = new RalnoNex.FinkokWS_Cancel.cancel1();
            inValue.cancel = cancel1;
            cancelResponse1 retVal = ((Application)(this)).cancel(inValue);
            return retVal.cancelResponse;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<cancelResponse1> RalnoNex.FinkokWS_Cancel.Application.cancelAsync(cancel1 request) {
            return base.Channel.cancelAsync(request);
        }
        
        public System.Threading.Tasks.Task<cancelResponse1> cancelAsync(cancel cancel) {
            cancel1 inValue = new cancel1();
            inValue.cancel = cancel;
            return ((Application)(this)).cancelAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        get_out_relatedResponse1 RalnoNex.FinkokWS_Cancel.Application.get_out_related(get_out_related1 request) {
            return base.Channel.get_out_related(request);
        }
        
        public get_out_relatedResponse get_out_related(get_out_related get_out_related1) {
            RalnoNex.FinkokWS_Cancel.get_out_related1 inValue = new RalnoNex.FinkokWS_Cancel.get_out_related1();
            inValue.get_out_related = get_out_related1;
            get_out_relatedResponse1 retVal = ((Application)(this)).get_out_related(inValue);
            return retVal.get_out_relatedResponse;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<get_out_relatedResponse1> RalnoNex.FinkokWS_Cancel.Application.get_out_relatedAsync(get_out_related1 request) {
            return base.Channel.get_out_relatedAsync(request);
        }
        
        public System.Threading.Tasks.Task<get_out_relatedResponse1> get_out_relatedAsync(get_out_related get_out_related) {
            get_out_related1 inValue = new get_out_related1();
            inValue.get_out_related = get_out_related;
            return ((Application)(this)).get_out_relatedAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        out_cancelResponse1 RalnoNex.FinkokWS_Cancel.Application.out_cancel(out_cancel1 request) {
            return base.Channel.out_cancel(request);
        }
        
        public out_cancelResponse out_cancel(out_cancel out_cancel1) {
            RalnoNex.FinkokWS_Cancel.out_cancel1 inValue = new RalnoNex.FinkokWS_Cancel.out_cancel1();
            inValue.out_cancel = out_cancel1;
            out_cancelResponse1 retVal = ((Application)(this)).out_cancel(inValue);
            return retVal.out_cancelResponse;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<out_cancelResponse1> RalnoNex.FinkokWS_Cancel.Application.out_cancelAsync(out_cancel1 request) {
            return base.Channel.out_cancelAsync(request);
        }
        
        public System.Threading.Tasks.Task<out_cancelResponse1> out_cancelAsync(out_cancel out_cancel) {
            out_cancel1 inValue = new out_cancel1();
            inValue.out_cancel = out_cancel;
            return ((Application)(this)).out_cancelAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        out_accept_rejectResponse1 RalnoNex.FinkokWS_Cancel.Application.out_accept_reject(out_accept_reject1 request) {
            return base.Channel.out_accept_reject(request);
        }
        
        public out_accept_rejectResponse out_accept_reject(out_accept_reject out_accept_reject1) {
            RalnoNex.FinkokWS_Cancel.out_accept_reject1 inValue = new RalnoNex.FinkokWS_Cancel.out_accept_reject1();
            inValue.out_accept_reject = out_accept_reject1;
            out_accept_rejectResponse1 retVal = ((Application)(this)).out_accept_reject(inValue);
            return retVal.out_accept_rejectResponse;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<out_accept_rejectResponse1> RalnoNex.FinkokWS_Cancel.Application.out_accept_rejectAsync(out_accept_reject1 request) {
            return base.Channel.out_accept_rejectAsync(request);
        }
        
        public System.Threading.Tasks.Task<out_accept_rejectResponse1> out_accept_rejectAsync(out_accept_reject out_accept_reject) {
            out_accept_reject1 inValue = new out_accept_reject1();
            inValue.out_accept_reject = out_accept_reject;
            return ((Application)(this)).out_accept_rejectAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        accept_rejectResponse1 RalnoNex.FinkokWS_Cancel.Application.accept_reject(accept_reject1 request) {
            return base.Channel.accept_reject(request);
        }
        
        public accept_rejectResponse accept_reject(accept_reject accept_reject1) {
            RalnoNex.FinkokWS_Cancel.accept_reject1 inValue = new RalnoNex.FinkokWS_Cancel.accept_reject1();
            inValue.accept_reject = accept_reject1;
            accept_rejectResponse1 retVal = ((Application)(this)).accept_reject(inValue);
            return retVal.accept_rejectResponse;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<accept_rejectResponse1> RalnoNex.FinkokWS_Cancel.Application.accept_rejectAsync(accept_reject1 request) {
            return base.Channel.accept_rejectAsync(request);
        }
        
        public System.Threading.Tasks.Task<accept_rejectResponse1> accept_rejectAsync(accept_reject accept_reject) {
            accept_reject1 inValue = new accept_reject1();
            inValue.accept_reject = accept_reject;
            return ((Application)(this)).accept_rejectAsync(inValue);
        }
        
        public virtual System.Threading.Tasks.Task OpenAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }
        
        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.Application)) {
                System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
                result.MaxBufferSize = int.MaxValue;
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = 2147483647;
                result.AllowCookies = true;
                result.Security.Mode = System.ServiceModel.BasicHttpSecurityMode.Transport;
                return result;
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.Application)) {
                return new System.ServiceModel.EndpointAddress("https://demo-facturacion.finkok.com/servicios/soap/cancel");
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private static System.ServiceModel.Channels.Binding GetDefaultBinding() {
            return ApplicationClient.GetBindingForEndpoint(EndpointConfiguration.Application);
        }
        
        private static System.ServiceModel.EndpointAddress GetDefaultEndpointAddress() {
            return ApplicationClient.GetEndpointAddress(EndpointConfiguration.Application);
        }
        
        public enum EndpointConfiguration {
            
            Application,
        }
    }
}
