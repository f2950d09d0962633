#pragma warning disable
namespace RalnoNex.UtilitiesFinkokWS {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://facturacion.finkok.com/utilities", ConfigurationName="UtilitiesFinkokWS.Application")]
    public interface Application {
        
        [System.ServiceModel.OperationContractAttribute(Action="report_uuid", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RalnoNex.UtilitiesFinkokWS.report_uuidResponse1 report_uuid(RalnoNex.UtilitiesFinkokWS.report_uuid1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="report_uuid", ReplyAction="*")]
        System.Threading.Tasks.Task<RalnoNex.UtilitiesFinkokWS.report_uuidResponse1> report_uuidAsync(RalnoNex.UtilitiesFinkokWS.report_uuid1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="get_xml", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RalnoNex.UtilitiesFinkokWS.get_xmlResponse1 get_xml(RalnoNex.UtilitiesFinkokWS.get_xml1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="get_xml", ReplyAction="*")]
        System.Threading.Tasks.Task<RalnoNex.UtilitiesFinkokWS.get_xmlResponse1> get_xmlAsync(RalnoNex.UtilitiesFinkokWS.get_xml1 request);
    }
}
#pragma warning restore
