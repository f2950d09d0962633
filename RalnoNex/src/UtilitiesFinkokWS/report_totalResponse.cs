using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace RalnoNex.UtilitiesFinkokWS
{
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [DebuggerStepThrough()]
    [XmlType(Namespace="http://facturacion.finkok.com/utilities")]
    public class report_totalResponse
    {
        
        private ReportTotalResult report_totalResultField;
        
        [XmlElement(IsNullable = true, Order = 0)]
        public ReportTotalResult report_totalResult
        {
            get
            {
                return this.report_totalResultField;
            }
            set
            {
                this.report_totalResultField = value;
            }
        }
    }
}
