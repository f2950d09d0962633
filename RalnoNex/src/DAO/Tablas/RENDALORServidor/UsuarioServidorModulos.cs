/*
 * Defines the UsuarioServidorModulos table as Campo columns for the Tabla base, with no extra SQL,
 * and a nested Columnas class that pairs the IdEstatus column with its Estatus property name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using VELDEVAN.Base;

namespace RalnoNex.DAO.Tablas.RENDALORServidor
{
    public class UsuarioServidorModulos: Tabla
    {
        /// <summary>
        /// Columnas con el nombre de su propiedad en el objeto de negocio.
        /// </summary>
        public static class Columnas
        {
            /// <summary>
            /// The column string must match the IdEstatus entry added in the constructor, and that
            /// entry is absent when ignorarCampos is true.
            /// </summary>
            public static readonly Columna Estatus = new Columna("IdEstatus", "Estatus");
        }

        public UsuarioServidorModulos() : this(false)
        {
            
        }

        public UsuarioServidorModulos(bool ignorarCampos)
        {
            // Id and Guid are always kept. IdUsuarioServidor, ModulosJson, IdEstatus,
            // FechaActualizacion and Eliminado come only with a full definition.
            this.Campos = new List<Campo>{new Campo<Int32>("Id", SqlDbType.Int, 0, 0, true, true, false, null, false,null), new Campo<Guid>("Guid", SqlDbType.UniqueIdentifier, 0, 0, false, false, false, null, false,null), };
            this.IgnorandoCampos = ignorarCampos;
            if (ignorarCampos == false)
            {
                this.Campos.AddRange(new List<Campo>{new Campo<Int32>("IdUsuarioServidor", SqlDbType.Int, 0, 0, false, false, false, null, false,null),new Campo<string>("ModulosJson", SqlDbType.NVarChar, Int32.MaxValue, 0, false, false, false, null, false,null),new Campo<byte>("IdEstatus", SqlDbType.TinyInt, 0, 0, false, false, false, null, false,null),new Campo<DateTime>("FechaActualizacion", SqlDbType.DateTime, 0, 0, false, false, false, null, false,null),new Campo<bool>("Eliminado", SqlDbType.Bit, 0, 0, false, false, false, null, false,null)});
            }
            this.Nombre = MethodBase.GetCurrentMethod().DeclaringType.Name;
        }
        
        /// <summary>
        /// Returns an empty script, so nothing beyond the columns is added for this table.
        /// </summary>
        public override string ObtenerConstraintsTriggersIndicesDefaults()
        {
            return string.Empty;
        }
    }
}
