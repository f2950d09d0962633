/*
 * Describes one file within one app version: its size, MD5 hash string, modification time, URL,
 * status and a typed property bag. Status and properties each exist twice, once as a typed member
 * hidden from XML and JSON serialization and once as a serializable byte or JSON string that
 * converts to and from it. Persisted data therefore flows through IdEstatus and
 * PropiedadesJsonStr.
 */
using Newtonsoft.Json;
using PelraNor.Clases.POCOS;
using PelraNor.Enums;
using System;
using System.Xml.Serialization;

namespace PelraNor.Clases
{
    public class AppArchivoVersion
    {
        private string propiedadesJsonStr;
        private PropiedadesJsonArchivoAppInfo propiedadesJson;

        public int Id { get; set; }
        public Guid Guid { get; set; }
        public AppArchivo Archivo { get; set; }
        public AppVersion Version { get; set; }
        public long TamanoEnBytes { get; set; }
        public String HashMD5 { get; set; }
        public DateTime FechaModificacion { get; set; }
        public String Url { get; set; }

        /// <summary>
        /// Casts straight to and from the enum with no range check, so a stored byte not defined in
        /// EstatusArchivo is kept as is rather than rejected.
        /// </summary>
        public byte IdEstatus
        {
            get { return (byte)Estatus; }
            set { Estatus = (EstatusArchivo)value; }
        }
        [XmlIgnore, JsonIgnore]
        public EstatusArchivo Estatus { get; set; }

        public string PropiedadesJsonStr
        {
            // Re-serializes the typed object on every read, so the text reflects its current
            // state; a null object yields "{}".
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
            set
            {
                // Null or empty text installs a fresh default object, while the literal "{}"
                // leaves it null. A null object therefore survives a round trip: the getter gives
                // "{}" and the setter turns that back into null.
                if (!String.IsNullOrEmpty(value))
                {
                    if (value != "{}")
                    {
                        propiedadesJson = JsonConvert.DeserializeObject<PropiedadesJsonArchivoAppInfo>(value);
                    }
                    else
                    {
                        propiedadesJson = null;
                    }
                }
                else
                {
                    PropiedadesJson = new PropiedadesJsonArchivoAppInfo();
                }
            }
        }

        [XmlIgnore, JsonIgnore]
        public PropiedadesJsonArchivoAppInfo PropiedadesJson
        {
            get
            {
                return propiedadesJson;
            }
            // A null assignment is replaced by a new default instance, so unlike the string setter
            // this path never leaves the object null.
            set
            {
                propiedadesJson = value;
                if (value != null)
                {
                    propiedadesJsonStr = JsonConvert.SerializeObject(PropiedadesJson);
                }
                else
                {
                    propiedadesJson = new PropiedadesJsonArchivoAppInfo();
                }
            }
        }

        public AppArchivoVersion()
        {
            this.Guid = Guid.NewGuid();
        }

        public AppArchivoVersion Clonar()
        {
            // Archivo and Version must be non-null, since both are cloned by calling into them.
            // The properties pass through their JSON string, so the copy gets a separately
            // deserialized object. The copied Guid overwrites the one the constructor generated.
            return new AppArchivoVersion
            {
                Archivo = this.Archivo.Clonar(),
                Version = this.Version.Clonar(),
                Estatus = this.Estatus,
                FechaModificacion = this.FechaModificacion,
                Guid = this.Guid,
                Id = this.Id,
                PropiedadesJsonStr = this.PropiedadesJsonStr,
                TamanoEnBytes = this.TamanoEnBytes,
                HashMD5 = this.HashMD5,
                Url = this.Url
            };
        }
    }
}
