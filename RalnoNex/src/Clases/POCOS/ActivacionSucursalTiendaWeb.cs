/*
 * Holds a branch activation: branch id and Guid, domain, expiry date and app type.
 */
using Newtonsoft.Json;
using RalnoNex.Enums;
using System;
using System.Xml.Serialization;

namespace RalnoNex.Clases.POCOS
{
    public class ActivacionSucursalTiendaWeb
    {
        public int IdSucursal { get; set; }
        public Guid GuidSucursal { get; set; }
        public string Dominio { get; set; }
        public DateTime FechaVencimiento { get; set; }
        public TipoApp TipoApp { get; set; }
        /// <summary>
        /// Computed from TipoApp and left out of JSON and XML output, so only TipoApp is stored.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        public string TipoAppDescripcion { get { return RalnoNex.Clases.Sistema.UtileriasCore.DescripcionEnum(TipoApp); } }
    }
}
