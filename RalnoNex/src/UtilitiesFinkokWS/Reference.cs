#pragma warning disable
// Los tipos de resultado no fijan Order: el servicio manda más elementos que los que lee el código y, con Order
// (xs:sequence), XmlSerializer deja de leer en el primer elemento que no conoce.
namespace RalnoNex.UtilitiesFinkokWS {
    using System;
    
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://facturacion.finkok.com/utilities")]
    public class get_xml {
        
        private string usernameField;
        
        private string passwordField;
        
        private string uuidField;
        
        private string taxpayer_idField;
        
        private string invoice_typeField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public string username {
            get {
                return this.usernameField;
            }
            set {
                this.usernameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public string password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
        public string uuid {
            get {
                return this.uuidField;
            }
            set {
                this.uuidField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=3)]
        public string taxpayer_id {
            get {
                return this.taxpayer_idField;
            }
            set {
                this.taxpayer_idField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=4)]
        public string invoice_type {
            get {
                return this.invoice_typeField;
            }
            set {
                this.invoice_typeField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://facturacion.finkok.com/utilities")]
    public class get_xmlResponse {
        
        private GetXmlResult get_xmlResultField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public GetXmlResult get_xmlResult {
            get {
                return this.get_xmlResultField;
            }
            set {
                this.get_xmlResultField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="apps.services.soap.core.views")]
    public class GetXmlResult {
        
        private string xmlField;
        
        private string errorField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string xml {
            get {
                return this.xmlField;
            }
            set {
                this.xmlField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string error {
            get {
                return this.errorField;
            }
            set {
                this.errorField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://facturacion.finkok.com/utilities")]
    public class report_uuid {
        
        private string usernameField;
        
        private string passwordField;
        
        private string taxpayer_idField;
        
        private System.Nullable<System.DateTime> date_fromField;
        
        private System.Nullable<System.DateTime> date_toField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public string username {
            get {
                return this.usernameField;
            }
            set {
                this.usernameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public string password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
        public string taxpayer_id {
            get {
                return this.taxpayer_idField;
            }
            set {
                this.taxpayer_idField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=3)]
        public System.Nullable<System.DateTime> date_from {
            get {
                return this.date_fromField;
            }
            set {
                this.date_fromField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=4)]
        public System.Nullable<System.DateTime> date_to {
            get {
                return this.date_toField;
            }
            set {
                this.date_toField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://facturacion.finkok.com/utilities")]
    public class report_uuidResponse {
        
        private ReportUUIDResult report_uuidResultField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public ReportUUIDResult report_uuidResult {
            get {
                return this.report_uuidResultField;
            }
            set {
                this.report_uuidResultField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="apps.services.soap.core.views")]
    public class ReportUUIDResult {
        
        private ReportUUID[] invoicesField;
        
        private string errorField;
        
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public ReportUUID[] invoices {
            get {
                return this.invoicesField;
            }
            set {
                this.invoicesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string error {
            get {
                return this.errorField;
            }
            set {
                this.errorField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="apps.services.soap.core.views")]
    public class ReportUUID {
        
        private string uuidField;
        
        private string taxpayer_idField;
        
        private System.Nullable<System.DateTime> dateField;
        
        private System.Nullable<decimal> totalField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public string uuid {
            get {
                return this.uuidField;
            }
            set {
                this.uuidField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public string taxpayer_id {
            get {
                return this.taxpayer_idField;
            }
            set {
                this.taxpayer_idField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
        public System.Nullable<System.DateTime> date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=3)]
        public System.Nullable<decimal> total {
            get {
                return this.totalField;
            }
            set {
                this.totalField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="report_uuid", WrapperNamespace="http://facturacion.finkok.com/utilities", IsWrapped=false)]
    public partial class report_uuid1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://facturacion.finkok.com/utilities", Order=0)]
        public RalnoNex.UtilitiesFinkokWS.report_uuid report_uuid;
        
        public report_uuid1() {
        }
        
        public report_uuid1(RalnoNex.UtilitiesFinkokWS.report_uuid report_uuid) {
            this.report_uuid = report_uuid;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="report_uuidResponse", WrapperNamespace="http://facturacion.finkok.com/utilities", IsWrapped=false)]
    public partial class report_uuidResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://facturacion.finkok.com/utilities", Order=0)]
        public RalnoNex.UtilitiesFinkokWS.report_uuidResponse report_uuidResponse;
        
        public report_uuidResponse1() {
        }
        
        public report_uuidResponse1(RalnoNex.UtilitiesFinkokWS.report_uuidResponse report_uuidResponse) {
            this.report_uuidResponse = report_uuidResponse;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="get_xml", WrapperNamespace="http://facturacion.finkok.com/utilities", IsWrapped=false)]
    public partial class get_xml1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://facturacion.finkok.com/utilities", Order=0)]
        public RalnoNex.UtilitiesFinkokWS.get_xml get_xml;
        
        public get_xml1() {
        }
        
        public get_xml1(RalnoNex.UtilitiesFinkokWS.get_xml get_xml) {
            this.get_xml = get_xml;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="get_xmlResponse", WrapperNamespace="http://facturacion.finkok.com/utilities", IsWrapped=false)]
    public partial class get_xmlResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://facturacion.finkok.com/utilities", Order=0)]
        public RalnoNex.UtilitiesFinkokWS.get_xmlResponse get_xmlResponse;
        
        public get_xmlResponse1() {
        }
        
        public get_xmlResponse1(RalnoNex.UtilitiesFinkokWS.get_xmlResponse get_xmlResponse) {
            this.get_xmlResponse = get_xmlResponse;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    public interface ApplicationChannel : RalnoNex.UtilitiesFinkokWS.Application, System.ServiceModel.IClientChannel {
    }
}
#pragma warning restore
