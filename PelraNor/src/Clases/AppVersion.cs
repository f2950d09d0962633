/*
 * Describes one release of an application: name, integer code, description, date, release status,
 * a typed property bag and a list of change entries. The status and property bag are serialized
 * only through their byte and JSON string forms. Clonar builds a copy with its own property object
 * and its own change list, but it still points at the same app and the same change entries.
 */
using Newtonsoft.Json;
using PelraNor.Clases.POCOS;
using PelraNor.Clases.Sistema;
using PelraNor.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace PelraNor.Clases
{
    public class AppVersion
    {
        private string propiedadesJsonStr;
        private PropiedadesJsonAppVersion propiedadesJson;
        private List<AppVersionCambio> cambios;

        public int Id { get; set; }
        public AppInfo App { get; set; }
        public string Nombre { get; set; }
        public int Codigo { get; set; }
        public string Descripcion { get; set; }
        public DateTime Fecha { get; set; }
        
        /// <summary>
        /// Raw cast both ways; undefined byte values are kept rather than rejected.
        /// </summary>
        public byte IdEstatusVersion
        {
            get { return (byte)EstatusVersion; }
            set { EstatusVersion = (EstatusVersion)value; }
        }

        [XmlIgnore, JsonIgnore]
        public EstatusVersion EstatusVersion { get; set; }

        [XmlIgnore, JsonIgnore]
        public string EstatusVersionDescripcion
        {
            get
            {
                return RalnoNex.Clases.Sistema.UtileriasCore.DescripcionEnum(EstatusVersion);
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
            // Example: setting "{}" leaves PropiedadesJson null, setting "" makes it a new empty
            // PropiedadesJsonAppVersion, and any other text is parsed into a new object.
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    if (value != "{}")
                    {
                        propiedadesJson = JsonConvert.DeserializeObject<PropiedadesJsonAppVersion>(value);
                    }
                    else
                    {
                        propiedadesJson = null;
                    }
                }
                else
                {
                    PropiedadesJson = new PropiedadesJsonAppVersion();
                }
            }
        }

        [XmlIgnore, JsonIgnore]
        public PropiedadesJsonAppVersion PropiedadesJson
        {
            get
            {
                return propiedadesJson;
            }
            set
            {
                propiedadesJson = value;
                if (value != null)
                {
                    propiedadesJsonStr = JsonConvert.SerializeObject(PropiedadesJson);
                }
                else
                {
                    propiedadesJson = new PropiedadesJsonAppVersion();
                }
            }
        }

        public List<AppVersionCambio> Cambios
        {
            get
            {
                return cambios;
            }
            set
            {
                cambios = value;
            }
        }

        /// <summary>
        /// Starts with an empty change list so callers can add entries without creating one.
        /// </summary>
        public AppVersion()
        {
            cambios = new List<AppVersionCambio>();
        }

        /// <summary>
        /// Cambios must be non-null, since it is copied with ToArray. The constructor's empty list
        /// is replaced by a shallow copy of this one. PropiedadesJsonStr is read and written back,
        /// so the copy deserializes an independent property object.
        /// </summary>
        public AppVersion Clonar()
        {
            return new AppVersion
            {
                Id = this.Id,
                App = this.App,
                Nombre = this.Nombre,
                Codigo = this.Codigo,
                Descripcion = this.Descripcion,
                Fecha = this.Fecha,
                EstatusVersion = this.EstatusVersion,
                PropiedadesJsonStr = this.PropiedadesJsonStr,
                cambios = this.cambios.ToArray().ToList()
            };
        }
    }
}
