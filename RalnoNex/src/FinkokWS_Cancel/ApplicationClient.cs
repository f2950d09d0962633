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
