using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;

namespace RalnoNex.UtilitiesFinkokWS
{
    [System.Diagnostics.DebuggerStepThrough()]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    public class ApplicationClient : ClientBase<Application>, Application
    {
        
        public enum EndpointConfiguration
        {
            Application,
        }
        
        public ApplicationClient() : 
                base(ApplicationClient.GetDefaultBinding(), ApplicationClient.GetDefaultEndpointAddress())
        {
            this.Endpoint.Name = EndpointConfiguration.Application.ToString();
        }
        
        public ApplicationClient(EndpointConfiguration endpointConfiguration) : 
                base(ApplicationClient.GetBindingForEndpoint(endpointConfiguration), ApplicationClient.GetEndpointAddress(endpointConfiguration))
        {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public ApplicationClient(EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(ApplicationClient.GetBindingForEndpoint(endpointConfiguration), new EndpointAddress(remoteAddress))
        {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public ApplicationClient(EndpointConfiguration endpointConfiguration, EndpointAddress remoteAddress) : 
                base(ApplicationClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress)
        {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public ApplicationClient(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress) : 
                base(binding, remoteAddress)
        {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        UtilitiesFinkokWS.report_uuidResponse1 UtilitiesFinkokWS.Application.report_uuid(UtilitiesFinkokWS.report_uuid1 request)
        {
            return base.Channel.report_uuid(request);
        }
        
        public UtilitiesFinkokWS.report_uuidResponse report_uuid(UtilitiesFinkokWS.report_uuid report_uuid1)
        {
            UtilitiesFinkokWS.report_uuid1 inValue = new UtilitiesFinkokWS.report_uuid1();
            inValue.report_uuid = report_uuid1;
            UtilitiesFinkokWS.report_uuidResponse1 retVal = ((UtilitiesFinkokWS.Application)(this)).report_uuid(inValue);
            return retVal.report_uuidResponse;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<UtilitiesFinkokWS.report_uuidResponse1> UtilitiesFinkokWS.Application.report_uuidAsync(UtilitiesFinkokWS.report_uuid1 request)
        {
            return base.Channel.report_uuidAsync(request);
        }
        
        public System.Threading.Tasks.Task<UtilitiesFinkokWS.report_uuidResponse1> report_uuidAsync(UtilitiesFinkokWS.report_uuid report_uuid)
        {
            UtilitiesFinkokWS.report_uuid1 inValue = new UtilitiesFinkokWS.report_uuid1();
            inValue.report_uuid = report_uuid;
            return ((UtilitiesFinkokWS.Application)(this)).report_uuidAsync(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        UtilitiesFinkokWS.get_xmlResponse1 UtilitiesFinkokWS.Application.get_xml(UtilitiesFinkokWS.get_xml1 request)
        {
            return base.Channel.get_xml(request);
        }
        
        public UtilitiesFinkokWS.get_xmlResponse get_xml(UtilitiesFinkokWS.get_xml get_xml1)
        {
            UtilitiesFinkokWS.get_xml1 inValue = new UtilitiesFinkokWS.get_xml1();
            inValue.get_xml = get_xml1;
            UtilitiesFinkokWS.get_xmlResponse1 retVal = ((UtilitiesFinkokWS.Application)(this)).get_xml(inValue);
            return retVal.get_xmlResponse;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<UtilitiesFinkokWS.get_xmlResponse1> UtilitiesFinkokWS.Application.get_xmlAsync(UtilitiesFinkokWS.get_xml1 request)
        {
            return base.Channel.get_xmlAsync(request);
        }
        
        public System.Threading.Tasks.Task<UtilitiesFinkokWS.get_xmlResponse1> get_xmlAsync(UtilitiesFinkokWS.get_xml get_xml)
        {
            UtilitiesFinkokWS.get_xml1 inValue = new UtilitiesFinkokWS.get_xml1();
            inValue.get_xml = get_xml;
            return ((UtilitiesFinkokWS.Application)(this)).get_xmlAsync(inValue);
        }
        
        public virtual System.Threading.Tasks.Task OpenAsync()
        {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }
        
        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration)
        {
            if ((endpointConfiguration == EndpointConfiguration.Application))
            {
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
        
        private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration)
        {
            if ((endpointConfiguration == EndpointConfiguration.Application))
            {
                return new System.ServiceModel.EndpointAddress("https://facturacion.finkok.com/servicios/soap/utilities");
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private static System.ServiceModel.Channels.Binding GetDefaultBinding()
        {
            return ApplicationClient.GetBindingForEndpoint(EndpointConfiguration.Application);
        }
        
        private static System.ServiceModel.EndpointAddress GetDefaultEndpointAddress()
        {
            return ApplicationClient.GetEndpointAddress(EndpointConfiguration.Application);
        }
    }
}
