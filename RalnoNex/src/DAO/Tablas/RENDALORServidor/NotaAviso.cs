/*
 * Defines the NotaAviso table as Campo columns for the Tabla base, with no extra SQL. NotaAvisoCol
 * pairs some of its column names with the names used on the business object.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using VELDEVAN.Base;

namespace RalnoNex.DAO.Tablas.RENDALORServidor
{
    public class NotaAviso: Tabla
    {
        public NotaAviso() : this(false)
        {
            
        }

        public NotaAviso(bool ignorarCampos)
        {
            // Id and Guid are always in Campos. The ten other columns are added only when
            // ignorarCampos is false.
            this.Campos = new List<Campo>{new Campo<Int32>("Id", SqlDbType.Int, 0, 0, true, true, false, null, false,null), new Campo<Guid>("Guid", SqlDbType.UniqueIdentifier, 0, 0, false, false, false, null, false,null), };
            this.IgnorandoCampos = ignorarCampos;
            if (ignorarCampos == false)
            {
                this.Campos.AddRange(new List<Campo>{new Campo<string>("Titulo", SqlDbType.NVarChar, 255, 0, false, false, false, null, false,null),new Campo<string>("Descripcion", SqlDbType.NVarChar, Int32.MaxValue, 0, false, false, false, null, false,null),new Campo<string>("Url", SqlDbType.NVarChar, Int32.MaxValue, 0, false, false, false, null, false,null),new Campo<Int16>("IdTipoNotaAviso", SqlDbType.SmallInt, 0, 0, false, false, false, null, false,null),new Campo<DateTime>("FechaAlta", SqlDbType.DateTime, 0, 0, false, false, false, null, false,null),new Campo<byte>("IdEstatus", SqlDbType.TinyInt, 0, 0, false, false, false, null, false,null),new Campo<DateTime>("FechaActualizacion", SqlDbType.DateTime, 0, 0, false, false, false, null, false,null),new Campo<string>("PropiedadesJson", SqlDbType.NVarChar, Int32.MaxValue, 0, false, false, false, null, false,null),new Campo<Int16>("Orden", SqlDbType.SmallInt, 0, 0, false, false, false, null, false,null),new Campo<string>("Html", SqlDbType.NVarChar, Int32.MaxValue, 0, false, false, false, null, false,null)});
            }
            // Takes the name from the type that declares this constructor, so Nombre is
            // "NotaAviso" whatever the runtime type.
            this.Nombre = MethodBase.GetCurrentMethod().DeclaringType.Name;
        }
        
        public override string ObtenerConstraintsTriggersIndicesDefaults()
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Columnas de NotaAviso con el nombre de su propiedad en el objeto de negocio.
    /// </summary>
    public static class NotaAvisoCol
    {
        /// <summary>
        /// The first string must match a column name in the NotaAviso constructor, such as
        /// IdEstatus, and the second is the property name, so renaming either side means updating
        /// this pair.
        /// </summary>
        public static readonly Columna Estatus = new Columna("IdEstatus", "Estatus");
        public static readonly Columna TipoNotaAviso = new Columna("IdTipoNotaAviso", "TipoNotaAviso");
        /// <summary>
        /// PropiedadesJson is given only a column name.
        /// </summary>
        public static readonly Columna PropiedadesJson = new Columna("PropiedadesJson");
    }
}
