/*
 * Holds one app file record: its id, owning app, name, folder, a status, and a set of extra
 * properties. The status can be read and set as an enum or as a byte. The properties can be read
 * and set as an object or as JSON text. The enum and object forms are excluded from XML and
 * Newtonsoft serialization, so only the byte and string forms are written. Clonar copies every
 * property and passes the properties through their JSON text.
 */
using Newtonsoft.Json;
using PelraNor.Enums;
using System.Xml.Serialization;
using NJson = Newtonsoft.Json;

namespace PelraNor.Clases
{
    public class AppArchivo
    {
        private string carpeta;
        private string propiedadesJsonStr;
        private POCOS.PropiedadesJsonAppArchivo propiedadesJson = null;

        public int Id { get; set; }
        public AppInfo App { get; set; }
        public string Nombre { get; set; }
        public string Carpeta
        {
            get { return carpeta; }
            set { carpeta = value; }
        }
        public byte IdEstatus
        {
            get { return (byte)Estatus; }
            set { Estatus = (EstatusArchivo)value; }
        }
        [XmlIgnore]
        [NJson.JsonIgnore]
        public EstatusArchivo Estatus { get; set; }
        /// <summary>
        /// The getter serializes the current object, or returns "{}" when it is null. In the
        /// setter, null or empty input builds a new empty object through PropiedadesJson, the
        /// literal "{}" stores null, and any other text is deserialized.
        /// </summary>
        public string PropiedadesJsonStr
        {
            get
            {
                if (PropiedadesJson != null)
                    return NJson.JsonConvert.SerializeObject(PropiedadesJson);
                else
                    return "{}";
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    if (value != "{}")
                        propiedadesJson = NJson.JsonConvert.DeserializeObject<POCOS.PropiedadesJsonAppArchivo>(value);
                    else
                        propiedadesJson = null;
                }
                else
                    PropiedadesJson = new();
            }
        }

        [XmlIgnore]
        [NJson.JsonIgnore]
        public POCOS.PropiedadesJsonAppArchivo PropiedadesJson
        {
            get { return propiedadesJson; }
            // Assigning null stores a new empty instance instead, so a null assigned here does not
            // stay null.
            set
            {
                propiedadesJson = value;
                if (value != null)
                    propiedadesJsonStr = NJson.JsonConvert.SerializeObject(PropiedadesJson);
                else
                    propiedadesJson = new();
            }
        }

        /// <summary>
        /// Because the properties go through the string, the clone gets a newly deserialized object
        /// rather than the same instance. A null source, or one holding "{}", becomes null in the
        /// clone.
        /// </summary>
        public AppArchivo Clonar()
        {
            return new AppArchivo()
            {
                Id = Id,
                App = App,  
                Nombre = Nombre,
                Carpeta = Carpeta,
                Estatus = Estatus,
                PropiedadesJsonStr = PropiedadesJsonStr
            };
        }
    }
}
