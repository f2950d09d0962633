/*
 * Holds a notice with title, description, link, type, order, HTML and a set of extra properties
 * kept as JSON. The JSON string and the PropiedadesJsonNotaAviso object convert into each other
 * through the paired properties, and IdPluginAplica reaches into that object for its list of
 * plugin numbers.
 */
using Newtonsoft.Json;
using RalnoNex.Clases.POCOS;
using RalnoNex.Enums;
using RalnoNex.SAT.v40;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using Generales = RalnoNex.Clases.Sistema;

namespace RalnoNex.Clases.Servidor
{
    public class NotaAvisoBase : Generales.ObjetoBase<NotaAvisoBase>
    {
        private string titulo;
        private string descripcion;
        private string url;
        private TipoNotaAviso tipoNotaAviso;
        private DateTime fechaAlta;
        private string propiedadesJsonStr;
        private PropiedadesJsonNotaAviso propiedadesJson;
        private short orden;
        private string html;

        public string Titulo
        {
            get { return titulo; }
            set { titulo = value; }
        }

        public string Descripcion
        {
            get { return descripcion; }
            set { descripcion = value; }
        }

        public string Url
        {
            get { return url; }
            set { url = value; }
        }

        public TipoNotaAviso TipoNotaAviso
        {
            get { return tipoNotaAviso; }
            set { tipoNotaAviso = value; }
        }

        public DateTime FechaAlta
        {
            get { return fechaAlta; }
            set { fechaAlta = value; }
        }

        /// <summary>
        /// Null properties serialize to "{}", and setting "{}" restores null, so a notice without
        /// properties round-trips. A null or empty string instead goes through the PropiedadesJson
        /// setter and produces a default object with an empty plugin list.
        /// </summary>
        public string PropiedadesJsonStr
        {
            get
            {
                if (this.PropiedadesJson != null)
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
                if (!string.IsNullOrEmpty(value))
                {
                    if (value != "{}")
                    {
                        propiedadesJson = JsonConvert.DeserializeObject<PropiedadesJsonNotaAviso>(value);
                    }
                    else
                    {
                        propiedadesJson = null;
                    }
                }
                else
                {
                    this.PropiedadesJson = new PropiedadesJsonNotaAviso();
                }
            }
        }

        [XmlIgnore]
        [JsonIgnore]
        public PropiedadesJsonNotaAviso PropiedadesJson
        {
            get { return propiedadesJson; }
            // Assigning null stores a new default object, so through this setter the properties
            // are never null. Only the string setter with "{}" leaves them null.
            set
            {
                propiedadesJson = value;
                if (value != null)
                {
                    propiedadesJsonStr = JsonConvert.SerializeObject(PropiedadesJson);
                }
                else
                {
                    propiedadesJson = new PropiedadesJsonNotaAviso();
                }
            }
        }

        [XmlIgnore]
        [JsonIgnore]
        public List<int> IdPluginAplica
        {
            get { return propiedadesJson != null ? propiedadesJson.IdPluginAplica : null; }
            set { if (propiedadesJson != null) { propiedadesJson.IdPluginAplica = value; } }
        }

        public short Orden
        {
            get { return orden; }
            set { orden = value; }
        }

        public string Html
        {
            get { return html; }
            set { html = value; }
        }

        public override Generales.NombreTipoTabla ObtenerTabla()
        {
            throw new NotImplementedException();
        }
    }
}
