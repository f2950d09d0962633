#pragma warning disable
namespace RalnoNex.FinkokRegWS {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://facturacion.finkok.com/registration", ConfigurationName="FinkokRegWS.Application")]
    public interface Application {
        
        [System.ServiceModel.OperationContractAttribute(Action="edit", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RalnoNex.FinkokRegWS.editResponse1 edit(RalnoNex.FinkokRegWS.edit1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="edit", ReplyAction="*")]
        System.Threading.Tasks.Task<RalnoNex.FinkokRegWS.editResponse1> editAsync(RalnoNex.FinkokRegWS.edit1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="add", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RalnoNex.FinkokRegWS.addResponse1 add(RalnoNex.FinkokRegWS.add1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="add", ReplyAction="*")]
        System.Threading.Tasks.Task<RalnoNex.FinkokRegWS.addResponse1> addAsync(RalnoNex.FinkokRegWS.add1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="assign", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RalnoNex.FinkokRegWS.assignResponse1 assign(RalnoNex.FinkokRegWS.assign1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="assign", ReplyAction="*")]
        System.Threading.Tasks.Task<RalnoNex.FinkokRegWS.assignResponse1> assignAsync(RalnoNex.FinkokRegWS.assign1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="switch", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RalnoNex.FinkokRegWS.switchResponse1 @switch(RalnoNex.FinkokRegWS.switch1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="switch", ReplyAction="*")]
        System.Threading.Tasks.Task<RalnoNex.FinkokRegWS.switchResponse1> switchAsync(RalnoNex.FinkokRegWS.switch1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="get", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RalnoNex.FinkokRegWS.getResponse1 get(RalnoNex.FinkokRegWS.get1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="get", ReplyAction="*")]
        System.Threading.Tasks.Task<RalnoNex.FinkokRegWS.getResponse1> getAsync(RalnoNex.FinkokRegWS.get1 request);
    }
}
#pragma warning restore
