#pragma warning disable
namespace RalnoNex.FinkokWS_Sign {
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    public partial class ApplicationClient : System.ServiceModel.ClientBase<RalnoNex.FinkokWS_Sign.Application>, RalnoNex.FinkokWS_Sign.Application {
        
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
        RalnoNex.FinkokWS_Sign.get_contractsResponse1 RalnoNex.FinkokWS_Sign.Application.get_contracts(RalnoNex.FinkokWS_Sign.get_contracts1 request) {
            return base.Channel.get_contracts(request);
        }
        
        public RalnoNex.FinkokWS_Sign.get_contractsResponse get_contracts(RalnoNex.FinkokWS_Sign.get_contracts get_contracts1) {
            RalnoNex.FinkokWS_Sign.get_contracts1 inValue = new RalnoNex.FinkokWS_Sign.get_contracts1();
            inValue.get_contracts = get_contracts1;
            RalnoNex.FinkokWS_Sign.get_contractsResponse1 retVal = ((RalnoNex.FinkokWS_Sign.Application)(this)).get_contracts(inValue);
            return retVal.get_contractsResponse;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RalnoNex.FinkokWS_Sign.get_contractsResponse1> RalnoNex.FinkokWS_Sign.Application.get_contractsAsync(RalnoNex.FinkokWS_Sign.get_contracts1 request) {
            return base.Channel.get_contractsAsync(request);
        }
        
        public System.Threading.Tasks.Task<RalnoNex.FinkokWS_Sign.get_contractsResponse1> get_contractsAsync(RalnoNex.FinkokWS_Sign.get_contracts get_contracts) {
            RalnoNex.FinkokWS_Sign.get_contracts1 inValue = new RalnoNex.FinkokWS_Sign.get_contracts1();
            inValue.get_contracts = get_contracts;
            return ((RalnoNex.FinkokWS_Sign.Application)(this)).get_contractsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RalnoNex.FinkokWS_Sign.sign_contractResponse1 RalnoNex.FinkokWS_Sign.Application.sign_contract(RalnoNex.FinkokWS_Sign.sign_contract1 request) {
            return base.Channel.sign_contract(request);
        }
        
        public RalnoNex.FinkokWS_Sign.sign_contractResponse sign_contract(RalnoNex.FinkokWS_Sign.sign_contract sign_contract1) {
            RalnoNex.FinkokWS_Sign.sign_contract1 inValue = new RalnoNex.FinkokWS_Sign.sign_contract1();
            inValue.sign_contract = sign_contract1;
            RalnoNex.FinkokWS_Sign.sign_contractResponse1 retVal = ((RalnoNex.FinkokWS_Sign.Application)(this)).sign_contract(inValue);
            return retVal.sign_contractResponse;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RalnoNex.FinkokWS_Sign.sign_contractResponse1> RalnoNex.FinkokWS_Sign.Application.sign_contractAsync(RalnoNex.FinkokWS_Sign.sign_contract1 request) {
            return base.Channel.sign_contractAsync(request);
        }
        
        public System.Threading.Tasks.Task<RalnoNex.FinkokWS_Sign.sign_contractResponse1> sign_contractAsync(RalnoNex.FinkokWS_Sign.sign_contract sign_contract) {
            RalnoNex.FinkokWS_Sign.sign_contract1 inValue = new RalnoNex.FinkokWS_Sign.sign_contract1();
            inValue.sign_contract = sign_contract;
            return ((RalnoNex.FinkokWS_Sign.Application)(this)).sign_contractAsync(inValue);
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
                return new System.ServiceModel.EndpointAddress("https://manifiesto.cfdiquadrum.com.mx/servicios/soap/firmar");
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
