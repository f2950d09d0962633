/*
 * Describes an application: name, identifier, short and long descriptions, a storage bucket name,
 * a status and a typed property bag. The status enum and the property object are hidden from XML
 * and JSON serialization. They reach storage through the byte IdEstatus and the JSON string
 * PropiedadesJsonStr, which convert on each access.
 */
using Newtonsoft.Json;
using PelraNor.Clases.POCOS;
using PelraNor.Clases.Sistema;
using PelraNor.Enums;
using RalnoNex.Enums;
using System.Xml.Serialization;

namespace PelraNor.Clases
{
    public class AppInfo
    {
        private string propiedadesJsonStr;
        private PropiedadesJsonAppInfo propiedadesJson;

        public int Id { get; set; }
        public string Nombre { get; set; }
        public IdentificadorApp Identificador { get; set; }
        public string DescripcionCorta { get; set; }
        public string Descripcion { get; set; }
        public string BucketS3 { get; set; }

        public byte IdEstatus
        {
            get { return (byte)Estatus; }
            set { Estatus = (EstatusApp)value; }
        }

        [XmlIgnore, JsonIgnore]
        public EstatusApp Estatus { get; set; }

        /// <summary>
        /// Computed on each read from the current Estatus and never serialized.
        /// </summary>
        [XmlIgnore, JsonIgnore]
        public string EstatusDescripcion
        {
            get
            {
                return RalnoNex.Clases.Sistema.UtileriasCore.DescripcionEnum(Estatus);
            }
        }

        public string PropiedadesJsonStr
        {
            get
            {
                if (PropiedadesJson != null)
                {
                    return JsonConvert.SerializeObject(PropiedadesJson);
                }
                else
                {
                    return "{}";
                }
            }
            // Text "{}" sets the object to null, while null or empty text installs a new default
            // object; any other text is deserialized directly into the backing field.
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    if (value != "{}")
                    {
                        propiedadesJson = JsonConvert.DeserializeObject<PropiedadesJsonAppInfo>(value);
                    }
                    else
                    {
                        propiedadesJson = null;
                    }
                }
                else
                {
                    PropiedadesJson = new PropiedadesJsonAppInfo();
                }
            }
        }

        [XmlIgnore, JsonIgnore]
        public PropiedadesJsonAppInfo PropiedadesJson
        {
            get
            {
                return propiedadesJson;
            }
            // A null assignment is replaced by a new default instance.
            set
            {
                propiedadesJson = value;
                if (value != null)
                {
                    propiedadesJsonStr = JsonConvert.SerializeObject(PropiedadesJson);
                }
                else
                {
                    propiedadesJson = new PropiedadesJsonAppInfo();
                }
            }
        }
    }
}
