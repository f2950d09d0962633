/*
 * Models a dated event with title, type, recurrence and a reference to another record, plus a list
 * of per-date EventoRegistro entries from which its attended and deleted states are derived. Those
 * states and the JSON-backed extra properties are computed lazily and cached in private members,
 * so reading a property can change the object. IgnorarPropiedadesJson turns the extra properties
 * off: the string form becomes "{}" and the object becomes null.
 */
using Newtonsoft.Json;
using RalnoNex.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using Sistema = RalnoNex.Clases.Sistema;

namespace RalnoNex.Clases.Servidor
{
    public class Evento
    {
        /// <summary>
        /// Cache for Eliminado. Once it is true it is never recomputed, so later changes to
        /// Registros cannot turn it back off; only the setter can.
        /// </summary>
        private bool eliminado { get; set; }

        /// <summary>
        /// While the cache is false, scans Registros for an entry on the same calendar day as Fecha
        /// that is marked deleted. Any throws ArgumentNullException if Registros is null.
        /// </summary>
        public bool Eliminado
        {
            get
            {
                if (!eliminado)
                {
                    eliminado = Registros.Any(item => item.Fecha.Date == this.Fecha.Date && item.Eliminado == true);
                }
                return eliminado;
            }
            set { eliminado = value; }
        }

        private bool atendido { get; set; }

        /// <summary>
        /// Follows the same lazy rule as Eliminado, matching entries on Fecha's day. The setter
        /// also copies the value into AtendidoPrincipal.
        /// </summary>
        public bool Atendido
        {
            get
            {
                if (!atendido)
                {
                    atendido = Registros.Any(item => item.Fecha.Date == this.Fecha.Date && item.Atendido == true);
                }
                return atendido;
            }
            set
            {
                atendido = value;
                AtendidoPrincipal = atendido;
            }
        }

        /// <summary>
        /// Matches entries dated today instead of on Fecha's day, but it shares the atendido cache
        /// with Atendido, so once either returns true both return true until one of them is set
        /// back.
        /// </summary>
        public bool AtendidoHoy
        {
            get
            {
                if (!atendido)
                {
                    atendido = Registros.Any(item => item.Fecha.Date == DateTime.Now.Date && item.Atendido == true);
                }
                return atendido;
            }
            set
            {
                atendido = value;
                AtendidoPrincipal = atendido;
            }
        }

        public bool IgnorarPropiedadesJson;

        /// <summary>
        /// The getter serializes through PropiedadesJson, which creates a default object if there
        /// is none. The setter deserializes a non-empty value straight into the cached object. A
        /// null or empty value goes through the PropiedadesJson setter, which also stores the
        /// serialized text.
        /// </summary>
        public string PropiedadesJsonStr
        {
            get
            {
                if (IgnorarPropiedadesJson)
                {
                    return "{}";
                }
                else
                {
                    return JsonConvert.SerializeObject(PropiedadesJson);
                }
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    propiedadesJson = JsonConvert.DeserializeObject<PropiedadesJsonEvento>(value);
                }
                else
                {
                    PropiedadesJson = new PropiedadesJsonEvento();
                }
            }
        }

        private string propiedadesJsonStr;
        private PropiedadesJsonEvento propiedadesJson;

        [JsonIgnore]
        public PropiedadesJsonEvento PropiedadesJson
        {
            // On first read, builds the object from the stored text, or creates a default object
            // and stores its text. While IgnorarPropiedadesJson is true the cache is cleared and
            // null is returned, so the object is rebuilt from the stored text once the flag is
            // turned off.
            get
            {
                if (IgnorarPropiedadesJson == false)
                {
                    if (propiedadesJson == null)
                    {
                        if (!string.IsNullOrEmpty(propiedadesJsonStr))
                        {
                            propiedadesJson = JsonConvert.DeserializeObject<PropiedadesJsonEvento>(propiedadesJsonStr);
                        }
                        else
                        {
                            propiedadesJson = new PropiedadesJsonEvento();
                            propiedadesJsonStr = JsonConvert.SerializeObject(propiedadesJson);
                        }
                    }
                }
                else
                {
                    propiedadesJson = null;
                }
                return propiedadesJson;
            }
            // Assigning null stores a new default object instead, and does not refresh the stored
            // text.
            set
            {
                propiedadesJson = value;
                if (value != null)
                {
                    propiedadesJsonStr = JsonConvert.SerializeObject(PropiedadesJson);
                }
                else
                {
                    propiedadesJson = new PropiedadesJsonEvento();
                }
            }
        }

        public int Id { get; set; }
        public Guid GuidUsuarioServidor { get; set; }
        public DateTime Fecha { get; set; }

        public DateTime FechaInicio { get; set; }
        public DateTime FechaFinal { get; set; }

        public string Titulo { get; set; }
        public string Descripcion { get; set; }
        public TipoEvento TipoEvento { get; set; }
        public TipoRecurrencia TipoRecurrencia { get; set; }

        public TipoRegistroReferencia TipoRegistroReferencia { get; set; }
        public Guid GuidRegistroReferencia { get; set; }

        public string TipoEventoDescripcion
        {
            get
            {
                return Sistema.UtileriasCore.DescripcionEnum(TipoEvento);
            }
        }

        public string TipoRecurrenciaDescripcion
        {
            get
            {
                return Sistema.UtileriasCore.DescripcionEnum(TipoRecurrencia);
            }
        }

        /// <summary>
        /// Reads the cache fields rather than the properties, so it shows Eliminado or Atendido
        /// only after those have been read or set. Atendido wins when both are true.
        /// </summary>
        public string EstatusDescripcion
        {
            get
            {
                string estatus = "Activo";
                if (eliminado)
                {
                    estatus = "Eliminado";
                }
                if (atendido)
                {
                    estatus = "Atendido";
                }

                return estatus;
            }
        }

        /// <summary>
        /// The "/" in the format is replaced by the current culture's date separator.
        /// </summary>
        public string FechaDescripcion { get { return Fecha.ToString("dd/MM/yyyy"); } }
        public string FechaDescripcionDiasRestantes { get { return $"{Fecha.ToString("dd/MM/yyyy")}({DiasRestantes})"; } }

        public List<EventoRegistro> Registros { get; set; }

        public bool AtendidoPrincipal { get; set; }

        /// <summary>
        /// Rounds the fractional days until Fecha to the nearest integer, with halves going to the
        /// even number: 2.5 gives 2 and 3.5 gives 4. Past dates give negative values.
        /// </summary>
        public int DiasRestantes
        {
            get
            {
                return Convert.ToInt32((this.Fecha - DateTime.Now).TotalDays);
            }
        }

        /// <summary>
        /// The copy shares the same Registros list, so an entry added to one shows up in both.
        /// Atendido and Eliminado are read through their getters, which may compute and cache them
        /// on the source. Setting Atendido also sets the copy's AtendidoPrincipal to that value.
        /// IgnorarPropiedadesJson and the stored JSON text are not copied.
        /// </summary>
        public Evento Clonar()
        {
            return new Evento()
            {
                Atendido = this.Atendido,
                Descripcion = this.Descripcion,
                Eliminado = this.Eliminado,
                Fecha = this.Fecha,
                FechaInicio = this.FechaInicio,
                FechaFinal = this.FechaFinal,
                GuidUsuarioServidor = this.GuidUsuarioServidor,
                Id = this.Id,
                Registros = this.Registros,
                TipoEvento = this.TipoEvento,
                TipoRecurrencia = this.TipoRecurrencia,
                Titulo = this.Titulo,
                GuidRegistroReferencia = this.GuidRegistroReferencia,
                TipoRegistroReferencia = this.TipoRegistroReferencia,
                propiedadesJson = this.propiedadesJson
            };
        }

        /// <summary>
        /// Starts with an empty list so the lazy getters can scan it, with type Interno and no
        /// recurrence.
        /// </summary>
        public Evento()
        {
            Registros = new List<EventoRegistro>();
            TipoEvento = TipoEvento.Interno;
            TipoRecurrencia = TipoRecurrencia.Ninguno;
        }
    }
}
