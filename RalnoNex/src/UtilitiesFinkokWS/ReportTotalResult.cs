using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace RalnoNex.UtilitiesFinkokWS
{
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [DebuggerStepThrough()]
    [XmlType(Namespace="apps.services.soap.core.views")]
    public class ReportTotalResult
    {
        
        private ReportTotal[] resultField;
        
        private string errorField;

        [XmlArray(IsNullable = true, Order = 0)]
        public ReportTotal[] result
        {
            get
            {
                return this.resultField;
            }
            set
            {
                this.resultField = value;
            }
        }
        
        [XmlElement(IsNullable = true, Order = 1)]
        public string error
        {
            get
            {
                return this.errorField;
            }
            set
            {
                this.errorField = value;
            }
        }
    }
}
