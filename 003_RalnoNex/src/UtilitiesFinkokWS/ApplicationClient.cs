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
        UtilitiesFinkokWS.report_totalResponse1 UtilitiesFinkokWS.Application.report_total(UtilitiesFinkokWS.report_total1 request)
        {
            return base.Channel.report_total(request);
        }
        
        public UtilitiesFinkokWS.report_totalResponse report_total(UtilitiesFinkokWS.report_total report_total1)
        {
            UtilitiesFinkokWS.report_total1 inValue = new UtilitiesFinkokWS.report_total1();
            inValue.report_total = report_total1;
            UtilitiesFinkokWS.report_totalResponse1 retVal = ((UtilitiesFinkokWS.Application)(this)).report_total(inValue);
            return retVal.report_totalResponse;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<UtilitiesFinkokWS.report_totalResponse1> UtilitiesFinkokWS.Application.report_totalAsync(UtilitiesFinkokWS.report_total1 request)
        {
            return base.Channel.report_totalAsync(request);
        }
        
        public System.Threading.Tasks.Task<UtilitiesFinkokWS.report_totalResponse1> report_totalAsync(UtilitiesFinkokWS.report_total report_total)
        {
            UtilitiesFinkokWS.report_total1 inValue = new UtilitiesFinkokWS.report_total1();
            inValue.report_total = report_total;
            return ((UtilitiesFinkokWS.Application)(this)).report_totalAsync(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        UtilitiesFinkokWS.get_moneda_usdResponse1 UtilitiesFinkokWS.Application.get_moneda_usd(UtilitiesFinkokWS.get_moneda_usd1 request)
        {
            return base.Channel.get_moneda_usd(request);
        }
        
        public UtilitiesFinkokWS.get_moneda_usdResponse get_moneda_usd(UtilitiesFinkokWS.get_moneda_usd get_moneda_usd1)
        {
            UtilitiesFinkokWS.get_moneda_usd1 inValue = new UtilitiesFinkokWS.get_moneda_usd1();
            inValue.get_moneda_usd = get_moneda_usd1;
            UtilitiesFinkokWS.get_moneda_usdResponse1 retVal = ((UtilitiesFinkokWS.Application)(this)).get_moneda_usd(inValue);
            return retVal.get_moneda_usdResponse;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<UtilitiesFinkokWS.get_moneda_usdResponse1> UtilitiesFinkokWS.Application.get_moneda_usdAsync(UtilitiesFinkokWS.get_moneda_usd1 request)
        {
            return base.Channel.get_moneda_usdAsync(request);
        }
        
        public System.Threading.Tasks.Task<UtilitiesFinkokWS.get_moneda_usdResponse1> get_moneda_usdAsync(UtilitiesFinkokWS.get_moneda_usd get_moneda_usd)
        {
            UtilitiesFinkokWS.get_moneda_usd1 inValue = new UtilitiesFinkokWS.get_moneda_usd1();
            inValue.get_moneda_usd = get_moneda_usd;
            return ((UtilitiesFinkokWS.Application)(this)).get_moneda_usdAsync(inValue);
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
        UtilitiesFinkokWS.reset_tokenResponse1 UtilitiesFinkokWS.Application.reset_token(UtilitiesFinkokWS.reset_token1 request)
        {
            return base.Channel.reset_token(request);
        }
        
        public UtilitiesFinkokWS.reset_tokenResponse reset_token(UtilitiesFinkokWS.reset_token reset_token1)
        {
            UtilitiesFinkokWS.reset_token1 inValue = new UtilitiesFinkokWS.reset_token1();
            inValue.reset_token = reset_token1;
            UtilitiesFinkokWS.reset_tokenResponse1 retVal = ((UtilitiesFinkokWS.Application)(this)).reset_token(inValue);
            return retVal.reset_tokenResponse;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<UtilitiesFinkokWS.reset_tokenResponse1> UtilitiesFinkokWS.Application.reset_tokenAsync(UtilitiesFinkokWS.reset_token1 request)
        {
            return base.Channel.reset_tokenAsync(request);
        }
        
        public System.Threading.Tasks.Task<UtilitiesFinkokWS.reset_tokenResponse1> reset_tokenAsync(UtilitiesFinkokWS.reset_token reset_token)
        {
            UtilitiesFinkokWS.reset_token1 inValue = new UtilitiesFinkokWS.reset_token1();
            inValue.reset_token = reset_token;
            return ((UtilitiesFinkokWS.Application)(this)).reset_tokenAsync(inValue);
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

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        UtilitiesFinkokWS.datetimeResponse1 UtilitiesFinkokWS.Application.datetime(UtilitiesFinkokWS.datetime1 request)
        {
            return base.Channel.datetime(request);
        }
        
        public UtilitiesFinkokWS.datetimeResponse datetime(UtilitiesFinkokWS.datetime datetime1)
        {
            UtilitiesFinkokWS.datetime1 inValue = new UtilitiesFinkokWS.datetime1();
            inValue.datetime = datetime1;
            UtilitiesFinkokWS.datetimeResponse1 retVal = ((UtilitiesFinkokWS.Application)(this)).datetime(inValue);
            return retVal.datetimeResponse;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<UtilitiesFinkokWS.datetimeResponse1> UtilitiesFinkokWS.Application.datetimeAsync(UtilitiesFinkokWS.datetime1 request)
        {
            return base.Channel.datetimeAsync(request);
        }
        
        public System.Threading.Tasks.Task<UtilitiesFinkokWS.datetimeResponse1> datetimeAsync(UtilitiesFinkokWS.datetime datetime)
        {
            UtilitiesFinkokWS.datetime1 inValue = new UtilitiesFinkokWS.datetime1();
            inValue.datetime = datetime;
            return ((UtilitiesFinkokWS.Application)(this)).datetimeAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        UtilitiesFinkokWS.add_tokenResponse1 UtilitiesFinkokWS.Application.add_token(UtilitiesFinkokWS.add_token1 request)
        {
            return base.Channel.add_token(request);
        }
        
        public UtilitiesFinkokWS.add_tokenResponse add_token(UtilitiesFinkokWS.add_token add_token1)
        {
            UtilitiesFinkokWS.add_token1 inValue = new UtilitiesFinkokWS.add_token1();
            inValue.add_token = add_token1;
            UtilitiesFinkokWS.add_tokenResponse1 retVal = ((UtilitiesFinkokWS.Application)(this)).add_token(inValue);
            return retVal.add_tokenResponse;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<UtilitiesFinkokWS.add_tokenResponse1> UtilitiesFinkokWS.Application.add_tokenAsync(UtilitiesFinkokWS.add_token1 request)
        {
            return base.Channel.add_tokenAsync(request);
        }
        
        public System.Threading.Tasks.Task<UtilitiesFinkokWS.add_tokenResponse1> add_tokenAsync(UtilitiesFinkokWS.add_token add_token)
        {
            UtilitiesFinkokWS.add_token1 inValue = new UtilitiesFinkokWS.add_token1();
            inValue.add_token = add_token;
            return ((UtilitiesFinkokWS.Application)(this)).add_tokenAsync(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        UtilitiesFinkokWS.report_creditResponse1 UtilitiesFinkokWS.Application.report_credit(UtilitiesFinkokWS.report_credit1 request)
        {
            return base.Channel.report_credit(request);
        }
        
        public UtilitiesFinkokWS.report_creditResponse report_credit(UtilitiesFinkokWS.report_credit report_credit1)
        {
            UtilitiesFinkokWS.report_credit1 inValue = new UtilitiesFinkokWS.report_credit1();
            inValue.report_credit = report_credit1;
            UtilitiesFinkokWS.report_creditResponse1 retVal = ((UtilitiesFinkokWS.Application)(this)).report_credit(inValue);
            return retVal.report_creditResponse;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<UtilitiesFinkokWS.report_creditResponse1> UtilitiesFinkokWS.Application.report_creditAsync(UtilitiesFinkokWS.report_credit1 request)
        {
            return base.Channel.report_creditAsync(request);
        }
        
        public System.Threading.Tasks.Task<UtilitiesFinkokWS.report_creditResponse1> report_creditAsync(UtilitiesFinkokWS.report_credit report_credit)
        {
            UtilitiesFinkokWS.report_credit1 inValue = new UtilitiesFinkokWS.report_credit1();
            inValue.report_credit = report_credit;
            return ((UtilitiesFinkokWS.Application)(this)).report_creditAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        UtilitiesFinkokWS.update_tokenResponse1 UtilitiesFinkokWS.Application.update_token(UtilitiesFinkokWS.update_token1 request)
        {
            return base.Channel.update_token(request);
        }
        
        public UtilitiesFinkokWS.update_tokenResponse update_token(UtilitiesFinkokWS.update_token update_token1)
        {
            UtilitiesFinkokWS.update_token1 inValue = new UtilitiesFinkokWS.update_token1();
            inValue.update_token = update_token1;
            UtilitiesFinkokWS.update_tokenResponse1 retVal = ((UtilitiesFinkokWS.Application)(this)).update_token(inValue);
            return retVal.update_tokenResponse;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<UtilitiesFinkokWS.update_tokenResponse1> UtilitiesFinkokWS.Application.update_tokenAsync(UtilitiesFinkokWS.update_token1 request)
        {
            return base.Channel.update_tokenAsync(request);
        }
        
        public System.Threading.Tasks.Task<UtilitiesFinkokWS.update_tokenResponse1> update_tokenAsync(UtilitiesFinkokWS.update_token update_token)
        {
            UtilitiesFinkokWS.update_token1 inValue = new UtilitiesFinkokWS.update_token1();
            inValue.update_token = update_token;
            return ((UtilitiesFinkokWS.Application)(this)).update_tokenAsync(inValue);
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
