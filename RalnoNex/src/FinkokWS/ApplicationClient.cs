#pragma warning disable
namespace RalnoNex.FinkokWS {
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="stamp", WrapperNamespace="http://facturacion.finkok.com/stamp", IsWrapped=false)]
    public partial class stamp1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://facturacion.finkok.com/stamp", Order=0)]
        public RalnoNex.FinkokWS.stamp stamp;
        
        public stamp1() {
        }
        
        public stamp1(RalnoNex.FinkokWS.stamp stamp) {
            this.stamp = stamp;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="stampResponse", WrapperNamespace="http://facturacion.finkok.com/stamp", IsWrapped=false)]
    public partial class stampResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://facturacion.finkok.com/stamp", Order=0)]
        public RalnoNex.FinkokWS.stampResponse stampResponse;
        
        public stampResponse1() {
        }
        
        public stampResponse1(RalnoNex.FinkokWS.stampResponse stampResponse) {
            this.stampResponse = stampResponse;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    public interface ApplicationChannel : RalnoNex.FinkokWS.Application, System.ServiceModel.IClientChannel {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    public partial class ApplicationClient : System.ServiceModel.ClientBase<RalnoNex.FinkokWS.Application>, RalnoNex.FinkokWS.Application {
        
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
        RalnoNex.FinkokWS.stampResponse1 RalnoNex.FinkokWS.Application.stamp(RalnoNex.FinkokWS.stamp1 request) {
            return base.Channel.stamp(request);
        }
        
        public RalnoNex.FinkokWS.stampResponse stamp(RalnoNex.FinkokWS.stamp stamp1) {
            RalnoNex.FinkokWS.stamp1 inValue = new RalnoNex.FinkokWS.stamp1();
            inValue.stamp = stamp1;
            RalnoNex.FinkokWS.stampResponse1 retVal = ((RalnoNex.FinkokWS.Application)(this)).stamp(inValue);
            return retVal.stampResponse;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RalnoNex.FinkokWS.stampResponse1> RalnoNex.FinkokWS.Application.stampAsync(RalnoNex.FinkokWS.stamp1 request) {
            return base.Channel.stampAsync(request);
        }
        
        public System.Threading.Tasks.Task<RalnoNex.FinkokWS.stampResponse1> stampAsync(RalnoNex.FinkokWS.stamp stamp) {
            RalnoNex.FinkokWS.stamp1 inValue = new RalnoNex.FinkokWS.stamp1();
            inValue.stamp = stamp;
            return ((RalnoNex.FinkokWS.Application)(this)).stampAsync(inValue);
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
                return new System.ServiceModel.EndpointAddress("https://demo-facturacion.finkok.com/servicios/soap/stamp");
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
#pragma warning restore
