using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace RalnoNex.UtilitiesFinkokWS
{
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [DebuggerStepThrough()]
    [XmlType(Namespace = "apps.services.soap.core.views")]
    public class ReportTotal
    {
        
        private string totalField;
        
        private string taxpayer_idField;

        [XmlElement(DataType = "integer", IsNullable = true, Order = 0)]
        public string total
        {
            get
            {
                return this.totalField;
            }
            set
            {
                this.totalField = value;
            }
        }
        
        [XmlElement(IsNullable = true, Order = 1)]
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
    }
}
