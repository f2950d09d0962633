#pragma warning disable
// Los tipos de resultado no fijan Order: el servicio manda más elementos que los que lee el código y, con Order
// (xs:sequence), XmlSerializer deja de leer en el primer elemento que no conoce.
namespace RalnoNex.FinkokWS_Cancel {
    using System;
    
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://facturacion.finkok.com/cancel")]
    public class cancel {
        
        private UUID[] uUIDSField;
        
        private string usernameField;
        
        private string passwordField;
        
        private string taxpayer_idField;
        
        private byte[] cerField;
        
        private byte[] keyField;
        
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true, Order=0)]
        public UUID[] UUIDS {
            get {
                return this.uUIDSField;
            }
            set {
                this.uUIDSField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public string username {
            get {
                return this.usernameField;
            }
            set {
                this.usernameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
        public string password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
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
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true, Order=4)]
        public byte[] cer {
            get {
                return this.cerField;
            }
            set {
                this.cerField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true, Order=5)]
        public byte[] key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://facturacion.finkok.com/cancel")]
    public class UUID {
        
        private string uUID1Field;
        
        private string folioSustitucionField;
        
        private string motivoField;
        
        [System.Xml.Serialization.XmlAttributeAttribute("UUID")]
        public string UUID1 {
            get {
                return this.uUID1Field;
            }
            set {
                this.uUID1Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string FolioSustitucion {
            get {
                return this.folioSustitucionField;
            }
            set {
                this.folioSustitucionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Motivo {
            get {
                return this.motivoField;
            }
            set {
                this.motivoField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://facturacion.finkok.com/cancel")]
    public class get_receipt {
        
        private string usernameField;
        
        private string passwordField;
        
        private string taxpayer_idField;
        
        private string uuidField;
        
        private string typeField;
        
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
        public string uuid {
            get {
                return this.uuidField;
            }
            set {
                this.uuidField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=4)]
        public string type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://facturacion.finkok.com/cancel")]
    public class get_sat_status {
        
        private string usernameField;
        
        private string passwordField;
        
        private string taxpayer_idField;
        
        private string rtaxpayer_idField;
        
        private string uuidField;
        
        private string totalField;
        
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
        public string rtaxpayer_id {
            get {
                return this.rtaxpayer_idField;
            }
            set {
                this.rtaxpayer_idField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=4)]
        public string uuid {
            get {
                return this.uuidField;
            }
            set {
                this.uuidField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=5)]
        public string total {
            get {
                return this.totalField;
            }
            set {
                this.totalField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://facturacion.finkok.com/cancel")]
    public class query_pending_cancellation {
        
        private string usernameField;
        
        private string passwordField;
        
        private string uuidField;
        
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
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://facturacion.finkok.com/cancel")]
    public class get_pending {
        
        private string usernameField;
        
        private string passwordField;
        
        private string rtaxpayer_idField;
        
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
        public string rtaxpayer_id {
            get {
                return this.rtaxpayer_idField;
            }
            set {
                this.rtaxpayer_idField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://facturacion.finkok.com/cancel")]
    public class accept_reject {
        
        private UUIDS_AR uUIDS_ARField;
        
        private byte[] cerField;
        
        private byte[] keyField;
        
        private string usernameField;
        
        private string passwordField;
        
        private string rtaxpayer_idField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public UUIDS_AR UUIDS_AR {
            get {
                return this.uUIDS_ARField;
            }
            set {
                this.uUIDS_ARField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true, Order=1)]
        public byte[] cer {
            get {
                return this.cerField;
            }
            set {
                this.cerField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true, Order=2)]
        public byte[] key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=3)]
        public string username {
            get {
                return this.usernameField;
            }
            set {
                this.usernameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=4)]
        public string password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=5)]
        public string rtaxpayer_id {
            get {
                return this.rtaxpayer_idField;
            }
            set {
                this.rtaxpayer_idField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://facturacion.finkok.com/cancel")]
    public class UUIDS_AR {
        
        private UUID_AR[] uuids_arField;
        
        [System.Xml.Serialization.XmlElementAttribute("uuids_ar", Order=0)]
        public UUID_AR[] uuids_ar {
            get {
                return this.uuids_arField;
            }
            set {
                this.uuids_arField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://facturacion.finkok.com/cancel")]
    public class UUID_AR {
        
        private string uuidField;
        
        private string respuestaField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string uuid {
            get {
                return this.uuidField;
            }
            set {
                this.uuidField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string respuesta {
            get {
                return this.respuestaField;
            }
            set {
                this.respuestaField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://facturacion.finkok.com/cancel")]
    public class get_related {
        
        private byte[] cerField;
        
        private byte[] keyField;
        
        private string usernameField;
        
        private string passwordField;
        
        private string rtaxpayer_idField;
        
        private string uuidField;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true, Order=0)]
        public byte[] cer {
            get {
                return this.cerField;
            }
            set {
                this.cerField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true, Order=1)]
        public byte[] key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
        public string username {
            get {
                return this.usernameField;
            }
            set {
                this.usernameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=3)]
        public string password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=4)]
        public string rtaxpayer_id {
            get {
                return this.rtaxpayer_idField;
            }
            set {
                this.rtaxpayer_idField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=5)]
        public string uuid {
            get {
                return this.uuidField;
            }
            set {
                this.uuidField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://facturacion.finkok.com/cancel")]
    public class cancelResponse {
        
        private CancelaCFDResult cancelResultField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public CancelaCFDResult cancelResult {
            get {
                return this.cancelResultField;
            }
            set {
                this.cancelResultField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="apps.services.soap.core.views")]
    public class CancelaCFDResult {
        
        private Folio[] foliosField;
        
        private string acuseField;
        
        private string codEstatusField;
        
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public Folio[] Folios {
            get {
                return this.foliosField;
            }
            set {
                this.foliosField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Acuse {
            get {
                return this.acuseField;
            }
            set {
                this.acuseField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string CodEstatus {
            get {
                return this.codEstatusField;
            }
            set {
                this.codEstatusField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="apps.services.soap.core.views")]
    public class Folio {
        
        private string estatusUUIDField;
        
        private string uUIDField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string EstatusUUID {
            get {
                return this.estatusUUIDField;
            }
            set {
                this.estatusUUIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string UUID {
            get {
                return this.uUIDField;
            }
            set {
                this.uUIDField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://facturacion.finkok.com/cancel")]
    public class get_receiptResponse {
        
        private ReceiptResult get_receiptResultField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public ReceiptResult get_receiptResult {
            get {
                return this.get_receiptResultField;
            }
            set {
                this.get_receiptResultField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="apps.services.soap.core.views")]
    public class ReceiptResult {
        
        private string uuidField;
        
        private bool? successField;
        
        private string receiptField;
        
        private string errorField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string uuid {
            get {
                return this.uuidField;
            }
            set {
                this.uuidField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public bool? success {
            get {
                return this.successField;
            }
            set {
                this.successField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string receipt {
            get {
                return this.receiptField;
            }
            set {
                this.receiptField = value;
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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://facturacion.finkok.com/cancel")]
    public class get_sat_statusResponse {
        
        private SatStatusResult get_sat_statusResultField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public SatStatusResult get_sat_statusResult {
            get {
                return this.get_sat_statusResultField;
            }
            set {
                this.get_sat_statusResultField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="apps.services.soap.core.views")]
    public class SatStatusResult {
        
        private SatStatus satField;
        
        private string errorField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SatStatus sat {
            get {
                return this.satField;
            }
            set {
                this.satField = value;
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
    public class SatStatus {
        
        private string estatusCancelacionField;
        
        private string codigoEstatusField;
        
        private string esCancelableField;
        
        private string estadoField;
        
        private string validacionEFOSField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string EstatusCancelacion {
            get {
                return this.estatusCancelacionField;
            }
            set {
                this.estatusCancelacionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string CodigoEstatus {
            get {
                return this.codigoEstatusField;
            }
            set {
                this.codigoEstatusField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string EsCancelable {
            get {
                return this.esCancelableField;
            }
            set {
                this.esCancelableField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Estado {
            get {
                return this.estadoField;
            }
            set {
                this.estadoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string ValidacionEFOS {
            get {
                return this.validacionEFOSField;
            }
            set {
                this.validacionEFOSField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://facturacion.finkok.com/cancel")]
    public class query_pending_cancellationResponse {
        
        private QueryPendingCancellationResult query_pending_cancellationResultField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public QueryPendingCancellationResult query_pending_cancellationResult {
            get {
                return this.query_pending_cancellationResultField;
            }
            set {
                this.query_pending_cancellationResultField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="apps.services.soap.core.views")]
    public class QueryPendingCancellationResult {
        
        private string statusField;
        
        private string xmlField;
        
        private string uuid_statusField;
        
        private string errorField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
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
        public string uuid_status {
            get {
                return this.uuid_statusField;
            }
            set {
                this.uuid_statusField = value;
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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://facturacion.finkok.com/cancel")]
    public class get_pendingResponse {
        
        private PendingResult get_pendingResultField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public PendingResult get_pendingResult {
            get {
                return this.get_pendingResultField;
            }
            set {
                this.get_pendingResultField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="apps.services.soap.core.views")]
    public class PendingResult {
        
        private string[] uuidsField;
        
        private string errorField;
        
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public string[] uuids {
            get {
                return this.uuidsField;
            }
            set {
                this.uuidsField = value;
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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://facturacion.finkok.com/cancel")]
    public class accept_rejectResponse {
        
        private AcceptRejectResult accept_rejectResultField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public AcceptRejectResult accept_rejectResult {
            get {
                return this.accept_rejectResultField;
            }
            set {
                this.accept_rejectResultField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="apps.services.soap.core.views")]
    public class AcceptRejectResult {
        
        private AcceptRejectItem[] aceptacionField;
        
        private AcceptRejectItem[] rechazoField;
        
        private string errorField;
        
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public AcceptRejectItem[] aceptacion {
            get {
                return this.aceptacionField;
            }
            set {
                this.aceptacionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public AcceptRejectItem[] rechazo {
            get {
                return this.rechazoField;
            }
            set {
                this.rechazoField = value;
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
    public class AcceptRejectItem {
        
        private string statusField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://facturacion.finkok.com/cancel")]
    public class get_relatedResponse {
        
        private RelatedResult get_relatedResultField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public RelatedResult get_relatedResult {
            get {
                return this.get_relatedResultField;
            }
            set {
                this.get_relatedResultField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="apps.services.soap.core.views")]
    public class RelatedResult {
        
        private RelatedItem[] padresField;
        
        private RelatedItem[] hijosField;
        
        private string errorField;
        
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public RelatedItem[] Padres {
            get {
                return this.padresField;
            }
            set {
                this.padresField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public RelatedItem[] Hijos {
            get {
                return this.hijosField;
            }
            set {
                this.hijosField = value;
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
    public class RelatedItem {
        
        private string uuidField;
        
        private string emisorField;
        
        private string receptorField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string uuid {
            get {
                return this.uuidField;
            }
            set {
                this.uuidField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string emisor {
            get {
                return this.emisorField;
            }
            set {
                this.emisorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string receptor {
            get {
                return this.receptorField;
            }
            set {
                this.receptorField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="get_pending", WrapperNamespace="http://facturacion.finkok.com/cancel", IsWrapped=false)]
    public partial class get_pending1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://facturacion.finkok.com/cancel", Order=0)]
        public RalnoNex.FinkokWS_Cancel.get_pending get_pending;
        
        public get_pending1() {
        }
        
        public get_pending1(RalnoNex.FinkokWS_Cancel.get_pending get_pending) {
            this.get_pending = get_pending;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="get_pendingResponse", WrapperNamespace="http://facturacion.finkok.com/cancel", IsWrapped=false)]
    public partial class get_pendingResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://facturacion.finkok.com/cancel", Order=0)]
        public RalnoNex.FinkokWS_Cancel.get_pendingResponse get_pendingResponse;
        
        public get_pendingResponse1() {
        }
        
        public get_pendingResponse1(RalnoNex.FinkokWS_Cancel.get_pendingResponse get_pendingResponse) {
            this.get_pendingResponse = get_pendingResponse;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="get_sat_status", WrapperNamespace="http://facturacion.finkok.com/cancel", IsWrapped=false)]
    public partial class get_sat_status1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://facturacion.finkok.com/cancel", Order=0)]
        public RalnoNex.FinkokWS_Cancel.get_sat_status get_sat_status;
        
        public get_sat_status1() {
        }
        
        public get_sat_status1(RalnoNex.FinkokWS_Cancel.get_sat_status get_sat_status) {
            this.get_sat_status = get_sat_status;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="get_sat_statusResponse", WrapperNamespace="http://facturacion.finkok.com/cancel", IsWrapped=false)]
    public partial class get_sat_statusResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://facturacion.finkok.com/cancel", Order=0)]
        public RalnoNex.FinkokWS_Cancel.get_sat_statusResponse get_sat_statusResponse;
        
        public get_sat_statusResponse1() {
        }
        
        public get_sat_statusResponse1(RalnoNex.FinkokWS_Cancel.get_sat_statusResponse get_sat_statusResponse) {
            this.get_sat_statusResponse = get_sat_statusResponse;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="get_related", WrapperNamespace="http://facturacion.finkok.com/cancel", IsWrapped=false)]
    public partial class get_related1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://facturacion.finkok.com/cancel", Order=0)]
        public RalnoNex.FinkokWS_Cancel.get_related get_related;
        
        public get_related1() {
        }
        
        public get_related1(RalnoNex.FinkokWS_Cancel.get_related get_related) {
            this.get_related = get_related;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="get_relatedResponse", WrapperNamespace="http://facturacion.finkok.com/cancel", IsWrapped=false)]
    public partial class get_relatedResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://facturacion.finkok.com/cancel", Order=0)]
        public RalnoNex.FinkokWS_Cancel.get_relatedResponse get_relatedResponse;
        
        public get_relatedResponse1() {
        }
        
        public get_relatedResponse1(RalnoNex.FinkokWS_Cancel.get_relatedResponse get_relatedResponse) {
            this.get_relatedResponse = get_relatedResponse;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="query_pending_cancellation", WrapperNamespace="http://facturacion.finkok.com/cancel", IsWrapped=false)]
    public partial class query_pending_cancellation1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://facturacion.finkok.com/cancel", Order=0)]
        public RalnoNex.FinkokWS_Cancel.query_pending_cancellation query_pending_cancellation;
        
        public query_pending_cancellation1() {
        }
        
        public query_pending_cancellation1(RalnoNex.FinkokWS_Cancel.query_pending_cancellation query_pending_cancellation) {
            this.query_pending_cancellation = query_pending_cancellation;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="query_pending_cancellationResponse", WrapperNamespace="http://facturacion.finkok.com/cancel", IsWrapped=false)]
    public partial class query_pending_cancellationResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://facturacion.finkok.com/cancel", Order=0)]
        public RalnoNex.FinkokWS_Cancel.query_pending_cancellationResponse query_pending_cancellationResponse;
        
        public query_pending_cancellationResponse1() {
        }
        
        public query_pending_cancellationResponse1(RalnoNex.FinkokWS_Cancel.query_pending_cancellationResponse query_pending_cancellationResponse) {
            this.query_pending_cancellationResponse = query_pending_cancellationResponse;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="get_receipt", WrapperNamespace="http://facturacion.finkok.com/cancel", IsWrapped=false)]
    public partial class get_receipt1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://facturacion.finkok.com/cancel", Order=0)]
        public RalnoNex.FinkokWS_Cancel.get_receipt get_receipt;
        
        public get_receipt1() {
        }
        
        public get_receipt1(RalnoNex.FinkokWS_Cancel.get_receipt get_receipt) {
            this.get_receipt = get_receipt;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="get_receiptResponse", WrapperNamespace="http://facturacion.finkok.com/cancel", IsWrapped=false)]
    public partial class get_receiptResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://facturacion.finkok.com/cancel", Order=0)]
        public RalnoNex.FinkokWS_Cancel.get_receiptResponse get_receiptResponse;
        
        public get_receiptResponse1() {
        }
        
        public get_receiptResponse1(RalnoNex.FinkokWS_Cancel.get_receiptResponse get_receiptResponse) {
            this.get_receiptResponse = get_receiptResponse;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="cancel", WrapperNamespace="http://facturacion.finkok.com/cancel", IsWrapped=false)]
    public partial class cancel1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://facturacion.finkok.com/cancel", Order=0)]
        public RalnoNex.FinkokWS_Cancel.cancel cancel;
        
        public cancel1() {
        }
        
        public cancel1(RalnoNex.FinkokWS_Cancel.cancel cancel) {
            this.cancel = cancel;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="cancelResponse", WrapperNamespace="http://facturacion.finkok.com/cancel", IsWrapped=false)]
    public partial class cancelResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://facturacion.finkok.com/cancel", Order=0)]
        public RalnoNex.FinkokWS_Cancel.cancelResponse cancelResponse;
        
        public cancelResponse1() {
        }
        
        public cancelResponse1(RalnoNex.FinkokWS_Cancel.cancelResponse cancelResponse) {
            this.cancelResponse = cancelResponse;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="accept_reject", WrapperNamespace="http://facturacion.finkok.com/cancel", IsWrapped=false)]
    public partial class accept_reject1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://facturacion.finkok.com/cancel", Order=0)]
        public RalnoNex.FinkokWS_Cancel.accept_reject accept_reject;
        
        public accept_reject1() {
        }
        
        public accept_reject1(RalnoNex.FinkokWS_Cancel.accept_reject accept_reject) {
            this.accept_reject = accept_reject;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="accept_rejectResponse", WrapperNamespace="http://facturacion.finkok.com/cancel", IsWrapped=false)]
    public partial class accept_rejectResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://facturacion.finkok.com/cancel", Order=0)]
        public RalnoNex.FinkokWS_Cancel.accept_rejectResponse accept_rejectResponse;
        
        public accept_rejectResponse1() {
        }
        
        public accept_rejectResponse1(RalnoNex.FinkokWS_Cancel.accept_rejectResponse accept_rejectResponse) {
            this.accept_rejectResponse = accept_rejectResponse;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    public interface ApplicationChannel : RalnoNex.FinkokWS_Cancel.Application, System.ServiceModel.IClientChannel {
    }
}
#pragma warning restore
