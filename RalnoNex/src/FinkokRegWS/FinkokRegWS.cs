namespace RalnoNex.FinkokRegWS
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="apps.services.soap.core.views")]
	public class AssingResult
	{
		
		private bool? successField;
		
		private bool successFieldSpecified;
		
		private string creditField;
		
		private string messageField;

		[System.Xml.Serialization.XmlElementAttribute(Order=0, IsNullable=true)]
		public bool? success
		{
			get
			{
				return this.successField;
			}
			set
			{
				this.successField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool successSpecified
		{
			get
			{
				return this.successFieldSpecified;
			}
			set
			{
				this.successFieldSpecified = value;
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute(Order=1, IsNullable=true, DataType="integer")]
		public string credit
		{
			get
			{
				return this.creditField;
			}
			set
			{
				this.creditField = value;
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute(Order=2, IsNullable=true)]
		public string message
		{
			get
			{
				return this.messageField;
			}
			set
			{
				this.messageField = value;
			}
		}
	}
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://facturacion.finkok.com/registration")]
	public class assignResponse
	{
		
		private AssingResult assignResultField;

		[System.Xml.Serialization.XmlElementAttribute(Order=0, IsNullable=true)]
		public AssingResult assignResult
		{
			get
			{
				return this.assignResultField;
			}
			set
			{
				this.assignResultField = value;
			}
		}
	}
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://facturacion.finkok.com/registration")]
	public class assign
	{
		
		private string usernameField;
		
		private string passwordField;
		
		private string taxpayer_idField;
		
		private string creditField;

		[System.Xml.Serialization.XmlElementAttribute(Order=0)]
		public string username
		{
			get
			{
				return this.usernameField;
			}
			set
			{
				this.usernameField = value;
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute(Order=1)]
		public string password
		{
			get
			{
				return this.passwordField;
			}
			set
			{
				this.passwordField = value;
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute(Order=2)]
		public string taxpayer_id
		{
			get
			{
				return this.taxpayer_idField;
			}
			set
			{
				this.taxpayer_idField = value;
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute(Order=3, IsNullable=true, DataType="nonNegativeInteger")]
		public string credit
		{
			get
			{
				return this.creditField;
			}
			set
			{
				this.creditField = value;
			}
		}
	}
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://facturacion.finkok.com/registration")]
	public class addResponse
	{
		
		private RegistrationResult addResultField;

		[System.Xml.Serialization.XmlElementAttribute(Order=0, IsNullable=true)]
		public RegistrationResult addResult
		{
			get
			{
				return this.addResultField;
			}
			set
			{
				this.addResultField = value;
			}
		}
	}
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://facturacion.finkok.com/registration")]
	public class add
	{
		
		private string reseller_usernameField;
		
		private string reseller_passwordField;
		
		private string taxpayer_idField;
		
		private string type_userField;
		
		private string couponField;
		
		private string addedField;
		
		private byte[] cerField;
		
		private byte[] keyField;
		
		private string passphraseField;

		[System.Xml.Serialization.XmlElementAttribute(Order=0, IsNullable=true)]
		public string reseller_username
		{
			get
			{
				return this.reseller_usernameField;
			}
			set
			{
				this.reseller_usernameField = value;
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute(Order=1, IsNullable=true)]
		public string reseller_password
		{
			get
			{
				return this.reseller_passwordField;
			}
			set
			{
				this.reseller_passwordField = value;
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute(Order=2, IsNullable=true)]
		public string taxpayer_id
		{
			get
			{
				return this.taxpayer_idField;
			}
			set
			{
				this.taxpayer_idField = value;
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute(Order=3, IsNullable=true)]
		public string type_user
		{
			get
			{
				return this.type_userField;
			}
			set
			{
				this.type_userField = value;
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute(Order=4, IsNullable=true)]
		public string coupon
		{
			get
			{
				return this.couponField;
			}
			set
			{
				this.couponField = value;
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute(Order=5, IsNullable=true)]
		public string added
		{
			get
			{
				return this.addedField;
			}
			set
			{
				this.addedField = value;
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute(Order=6, IsNullable=true, DataType="base64Binary")]
		public byte[] cer
		{
			get
			{
				return this.cerField;
			}
			set
			{
				this.cerField = value;
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute(Order=7, IsNullable=true, DataType="base64Binary")]
		public byte[] key
		{
			get
			{
				return this.keyField;
			}
			set
			{
				this.keyField = value;
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute(Order=8, IsNullable=true)]
		public string passphrase
		{
			get
			{
				return this.passphraseField;
			}
			set
			{
				this.passphraseField = value;
			}
		}
	}
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="apps.services.soap.core.views")]
	public class RegistrationResult
	{
		
		private string messageField;
		
		private bool? successField;
		
		private bool successFieldSpecified;

		[System.Xml.Serialization.XmlElementAttribute(Order=0, IsNullable=true)]
		public string message
		{
			get
			{
				return this.messageField;
			}
			set
			{
				this.messageField = value;
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute(Order=1, IsNullable=true)]
		public bool? success
		{
			get
			{
				return this.successField;
			}
			set
			{
				this.successField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool successSpecified
		{
			get
			{
				return this.successFieldSpecified;
			}
			set
			{
				this.successFieldSpecified = value;
			}
		}
	}
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://facturacion.finkok.com/registration")]
	public class editResponse
	{
		
		private RegistrationResult editResultField;

		[System.Xml.Serialization.XmlElementAttribute(Order=0, IsNullable=true)]
		public RegistrationResult editResult
		{
			get
			{
				return this.editResultField;
			}
			set
			{
				this.editResultField = value;
			}
		}
	}
}

namespace RalnoNex.FinkokRegWS {

    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="edit", WrapperNamespace="http://facturacion.finkok.com/registration", IsWrapped=false)]
    public partial class edit1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://facturacion.finkok.com/registration", Order=0)]
        public RalnoNex.FinkokRegWS.edit edit;
        
        public edit1() {
        }
        
        public edit1(RalnoNex.FinkokRegWS.edit edit) {
            this.edit = edit;
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="editResponse", WrapperNamespace="http://facturacion.finkok.com/registration", IsWrapped=false)]
    public partial class editResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://facturacion.finkok.com/registration", Order=0)]
        public RalnoNex.FinkokRegWS.editResponse editResponse;
        
        public editResponse1() {
        }
        
        public editResponse1(RalnoNex.FinkokRegWS.editResponse editResponse) {
            this.editResponse = editResponse;
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="add", WrapperNamespace="http://facturacion.finkok.com/registration", IsWrapped=false)]
    public partial class add1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://facturacion.finkok.com/registration", Order=0)]
        public RalnoNex.FinkokRegWS.add @add;
        
        public add1() {
        }
        
        public add1(RalnoNex.FinkokRegWS.add add) {
            this.@add = add;
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addResponse", WrapperNamespace="http://facturacion.finkok.com/registration", IsWrapped=false)]
    public partial class addResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://facturacion.finkok.com/registration", Order=0)]
        public RalnoNex.FinkokRegWS.addResponse addResponse;
        
        public addResponse1() {
        }
        
        public addResponse1(RalnoNex.FinkokRegWS.addResponse addResponse) {
            this.addResponse = addResponse;
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="assign", WrapperNamespace="http://facturacion.finkok.com/registration", IsWrapped=false)]
    public partial class assign1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://facturacion.finkok.com/registration", Order=0)]
        public RalnoNex.FinkokRegWS.assign assign;
        
        public assign1() {
        }
        
        public assign1(RalnoNex.FinkokRegWS.assign assign) {
            this.assign = assign;
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="assignResponse", WrapperNamespace="http://facturacion.finkok.com/registration", IsWrapped=false)]
    public partial class assignResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://facturacion.finkok.com/registration", Order=0)]
        public RalnoNex.FinkokRegWS.assignResponse assignResponse;
        
        public assignResponse1() {
        }
        
        public assignResponse1(RalnoNex.FinkokRegWS.assignResponse assignResponse) {
            this.assignResponse = assignResponse;
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="switch", WrapperNamespace="http://facturacion.finkok.com/registration", IsWrapped=false)]
    public partial class switch1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://facturacion.finkok.com/registration", Order=0)]
        public RalnoNex.FinkokRegWS.@switch @switch;
        
        public switch1() {
        }
        
        public switch1(RalnoNex.FinkokRegWS.@switch @switch) {
            this.@switch = @switch;
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="switchResponse", WrapperNamespace="http://facturacion.finkok.com/registration", IsWrapped=false)]
    public partial class switchResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://facturacion.finkok.com/registration", Order=0)]
        public RalnoNex.FinkokRegWS.switchResponse switchResponse;
        
        public switchResponse1() {
        }
        
        public switchResponse1(RalnoNex.FinkokRegWS.switchResponse switchResponse) {
            this.switchResponse = switchResponse;
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="get", WrapperNamespace="http://facturacion.finkok.com/registration", IsWrapped=false)]
    public partial class get1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://facturacion.finkok.com/registration", Order=0)]
        public RalnoNex.FinkokRegWS.get get;
        
        public get1() {
        }
        
        public get1(RalnoNex.FinkokRegWS.get get) {
            this.get = get;
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getResponse", WrapperNamespace="http://facturacion.finkok.com/registration", IsWrapped=false)]
    public partial class getResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://facturacion.finkok.com/registration", Order=0)]
        public RalnoNex.FinkokRegWS.getResponse getResponse;
        
        public getResponse1() {
        }
        
        public getResponse1(RalnoNex.FinkokRegWS.getResponse getResponse) {
            this.getResponse = getResponse;
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    public interface ApplicationChannel : RalnoNex.FinkokRegWS.Application, System.ServiceModel.IClientChannel {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    public class ApplicationClient : System.ServiceModel.ClientBase<RalnoNex.FinkokRegWS.Application>, RalnoNex.FinkokRegWS.Application {
        
        public ApplicationClient() : 
                base(ApplicationClient.GetDefaultBinding(), ApplicationClient.GetDefaultEndpointAddress()) {
            this.Endpoint.Name = EndpointConfiguration.Application.ToString();
        }
        
        public ApplicationClient(EndpointConfiguration endpointConfiguration) : 
                base(ApplicationClient.GetBindingForEndpoint(endpointConfiguration), ApplicationClient.GetEndpointAddress(endpointConfiguration)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public ApplicationClient(EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(ApplicationClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public ApplicationClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(ApplicationClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public ApplicationClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RalnoNex.FinkokRegWS.editResponse1 RalnoNex.FinkokRegWS.Application.edit(RalnoNex.FinkokRegWS.edit1 request) {
            return base.Channel.edit(request);
        }
        
        public RalnoNex.FinkokRegWS.editResponse edit(RalnoNex.FinkokRegWS.edit edit1) {
            RalnoNex.FinkokRegWS.edit1 inValue = new RalnoNex.FinkokRegWS.edit1();
            inValue.edit = edit1;
            RalnoNex.FinkokRegWS.editResponse1 retVal = ((RalnoNex.FinkokRegWS.Application)(this)).edit(inValue);
            return retVal.editResponse;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RalnoNex.FinkokRegWS.editResponse1> RalnoNex.FinkokRegWS.Application.editAsync(RalnoNex.FinkokRegWS.edit1 request) {
            return base.Channel.editAsync(request);
        }
        
        public System.Threading.Tasks.Task<RalnoNex.FinkokRegWS.editResponse1> editAsync(RalnoNex.FinkokRegWS.edit edit) {
            RalnoNex.FinkokRegWS.edit1 inValue = new RalnoNex.FinkokRegWS.edit1();
            inValue.edit = edit;
            return ((RalnoNex.FinkokRegWS.Application)(this)).editAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RalnoNex.FinkokRegWS.addResponse1 RalnoNex.FinkokRegWS.Application.add(RalnoNex.FinkokRegWS.add1 request) {
            return base.Channel.add(request);
        }
        
        public RalnoNex.FinkokRegWS.addResponse add(RalnoNex.FinkokRegWS.add add1) {
            RalnoNex.FinkokRegWS.add1 inValue = new RalnoNex.FinkokRegWS.add1();
            inValue.add = add1;
            RalnoNex.FinkokRegWS.addResponse1 retVal = ((RalnoNex.FinkokRegWS.Application)(this)).add(inValue);
            return retVal.addResponse;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RalnoNex.FinkokRegWS.addResponse1> RalnoNex.FinkokRegWS.Application.addAsync(RalnoNex.FinkokRegWS.add1 request) {
            return base.Channel.addAsync(request);
        }
        
        public System.Threading.Tasks.Task<RalnoNex.FinkokRegWS.addResponse1> addAsync(RalnoNex.FinkokRegWS.add add) {
            RalnoNex.FinkokRegWS.add1 inValue = new RalnoNex.FinkokRegWS.add1();
            inValue.add = add;
            return ((RalnoNex.FinkokRegWS.Application)(this)).addAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RalnoNex.FinkokRegWS.assignResponse1 RalnoNex.FinkokRegWS.Application.assign(RalnoNex.FinkokRegWS.assign1 request) {
            return base.Channel.assign(request);
        }
        
        public RalnoNex.FinkokRegWS.assignResponse assign(RalnoNex.FinkokRegWS.assign assign1) {
            RalnoNex.FinkokRegWS.assign1 inValue = new RalnoNex.FinkokRegWS.assign1();
            inValue.assign = assign1;
            RalnoNex.FinkokRegWS.assignResponse1 retVal = ((RalnoNex.FinkokRegWS.Application)(this)).assign(inValue);
            return retVal.assignResponse;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RalnoNex.FinkokRegWS.assignResponse1> RalnoNex.FinkokRegWS.Application.assignAsync(RalnoNex.FinkokRegWS.assign1 request) {
            return base.Channel.assignAsync(request);
        }
        
        public System.Threading.Tasks.Task<RalnoNex.FinkokRegWS.assignResponse1> assignAsync(RalnoNex.FinkokRegWS.assign assign) {
            RalnoNex.FinkokRegWS.assign1 inValue = new RalnoNex.FinkokRegWS.assign1();
            inValue.assign = assign;
            return ((RalnoNex.FinkokRegWS.Application)(this)).assignAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RalnoNex.FinkokRegWS.switchResponse1 RalnoNex.FinkokRegWS.Application.@switch(RalnoNex.FinkokRegWS.switch1 request) {
            return base.Channel.@switch(request);
        }
        
        public RalnoNex.FinkokRegWS.switchResponse @switch(RalnoNex.FinkokRegWS.@switch switch1) {
            RalnoNex.FinkokRegWS.switch1 inValue = new RalnoNex.FinkokRegWS.switch1();
            inValue.@switch = switch1;
            RalnoNex.FinkokRegWS.switchResponse1 retVal = ((RalnoNex.FinkokRegWS.Application)(this)).@switch(inValue);
            return retVal.switchResponse;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RalnoNex.FinkokRegWS.switchResponse1> RalnoNex.FinkokRegWS.Application.switchAsync(RalnoNex.FinkokRegWS.switch1 request) {
            return base.Channel.switchAsync(request);
        }
        
        public System.Threading.Tasks.Task<RalnoNex.FinkokRegWS.switchResponse1> switchAsync(RalnoNex.FinkokRegWS.@switch @switch) {
            RalnoNex.FinkokRegWS.switch1 inValue = new RalnoNex.FinkokRegWS.switch1();
            inValue.@switch = @switch;
            return ((RalnoNex.FinkokRegWS.Application)(this)).switchAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RalnoNex.FinkokRegWS.getResponse1 RalnoNex.FinkokRegWS.Application.get(RalnoNex.FinkokRegWS.get1 request) {
            return base.Channel.get(request);
        }
        
        public RalnoNex.FinkokRegWS.getResponse get(RalnoNex.FinkokRegWS.get get1) {
            RalnoNex.FinkokRegWS.get1 inValue = new RalnoNex.FinkokRegWS.get1();
            inValue.get = get1;
            RalnoNex.FinkokRegWS.getResponse1 retVal = ((RalnoNex.FinkokRegWS.Application)(this)).get(inValue);
            return retVal.getResponse;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RalnoNex.FinkokRegWS.getResponse1> RalnoNex.FinkokRegWS.Application.getAsync(RalnoNex.FinkokRegWS.get1 request) {
            return base.Channel.getAsync(request);
        }
        
        public System.Threading.Tasks.Task<RalnoNex.FinkokRegWS.getResponse1> getAsync(RalnoNex.FinkokRegWS.get get) {
            RalnoNex.FinkokRegWS.get1 inValue = new RalnoNex.FinkokRegWS.get1();
            inValue.get = get;
            return ((RalnoNex.FinkokRegWS.Application)(this)).getAsync(inValue);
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
                return new System.ServiceModel.EndpointAddress("https://facturacion.finkok.com/servicios/soap/registration");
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
