/*
 * Pairs a provider type with client id and client secret strings.
 */
using Newtonsoft.Json;
using RalnoNex.Enums;
using System.Xml.Serialization;

namespace RalnoNex.Clases.POCOS
{
    public class ExternalAuthProvider
    {
        public ExternalAuthProviderType Proveedor { get; set; }
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }

        /// <summary>
        /// Computed from Proveedor and skipped by both JSON and XML serialization, so only the enum
        /// value is stored.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public string ProveedorDescripcion
        {
            get
            {
                return RalnoNex.Clases.Sistema.UtileriasCore.DescripcionEnum(Proveedor);
            }
        }
    }
}
