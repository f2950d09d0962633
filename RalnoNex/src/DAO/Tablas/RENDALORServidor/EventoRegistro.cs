/*
 * Describes the EventoRegistro table as a list of Campo column definitions that the Tabla base
 * works from, and adds no extra SQL for constraints, triggers, indexes or defaults.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using VELDEVAN.Base;

namespace RalnoNex.DAO.Tablas.RENDALORServidor
{
    public class EventoRegistro: Tabla
    {
        public EventoRegistro() : this(false)
        {
            
        }

        /// <summary>
        /// Id always goes into Campos. The six other columns are added only when ignorarCampos is
        /// false, so passing true leaves a one-column definition. The parameterless constructor
        /// passes false.
        /// </summary>
        public EventoRegistro(bool ignorarCampos)
        {
            this.Campos = new List<Campo>{new Campo<Int32>("Id", SqlDbType.Int, 0, 0, true, true, false, null, false,null), };
            this.IgnorandoCampos = ignorarCampos;
            if (ignorarCampos == false)
            {
                this.Campos.AddRange(new List<Campo>{new Campo<Guid>("GuidUsuarioServidor", SqlDbType.UniqueIdentifier, 0, 0, false, false, false, null, false,null),new Campo<Int32>("IdEvento", SqlDbType.Int, 0, 0, false, false, false, null, false,null),new Campo<DateTime>("Fecha", SqlDbType.DateTime, 0, 0, false, false, false, null, false,null),new Campo<bool>("Atendido", SqlDbType.Bit, 0, 0, false, false, false, null, false,null),new Campo<bool>("Eliminado", SqlDbType.Bit, 0, 0, false, false, false, null, false,null),new Campo<string>("Observaciones", SqlDbType.NVarChar, Int32.MaxValue, 0, false, false, false, null, false,null)});
            }
            // GetCurrentMethod here is this constructor, so Nombre is always "EventoRegistro",
            // even for a derived class.
            this.Nombre = MethodBase.GetCurrentMethod().DeclaringType.Name;
        }
        
        public override string ObtenerConstraintsTriggersIndicesDefaults()
        {
            return string.Empty;
        }
    }
}
