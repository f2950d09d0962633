/*
 * Records one change entry belonging to an app version, with a description and a change type. The
 * type serializes as the byte IdTipoCambio, while the enum and its description stay out of XML and
 * JSON.
 */
using Newtonsoft.Json;
using PelraNor.Clases.Sistema;
using PelraNor.Enums;
using System.Xml.Serialization;

namespace PelraNor.Clases
{
    public class AppVersionCambio
    {
        public int Id { get; set; }
        public AppVersion Version { get; set; }
        public string Descripcion { get; set; }
        public byte IdTipoCambio
        {
            get { return (byte)TipoCambio; }
            set { TipoCambio = (TipoCambio)value; }
        }

        [XmlIgnore,JsonIgnore]
        public TipoCambio TipoCambio { get; set; }

        [XmlIgnore, JsonIgnore]
        public string TipoCambioDescripcion
        {
            get
            {
                return RalnoNex.Clases.Sistema.UtileriasCore.DescripcionEnum(TipoCambio);
            }
        }
    }
}
