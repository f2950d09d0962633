/*
 * Defines the UsuarioServidorConfiguracion table as Campo columns, with typed accessors for Id,
 * IdParamConfiguracion and IdEstatus looked up by member name, and no extra SQL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using VELDEVAN.Base;

namespace RalnoNex.DAO.Tablas.RENDALORServidor
{
    public class UsuarioServidorConfiguracion: Tabla
    {
        #region Columnas
        // Miembros tipados de las columnas que se usan por nombre (nameof) al guardar
        public Campo<Int32> Id => ObtenerCampo<Int32>(nameof(Id));
        /// <summary>
        /// Both byte accessors correspond to TinyInt columns in the constructor. The generic type
        /// given to ObtenerCampo and the one in Campos are written separately, so changing one
        /// means changing the other.
        /// </summary>
        public Campo<byte> IdParamConfiguracion => ObtenerCampo<byte>(nameof(IdParamConfiguracion));
        public Campo<byte> IdEstatus => ObtenerCampo<byte>(nameof(IdEstatus));
        #endregion

        public UsuarioServidorConfiguracion() : this(false)
        {
            
        }

        public UsuarioServidorConfiguracion(bool ignorarCampos)
        {
            this.Campos = new List<Campo>{new Campo<Int32>("Id", SqlDbType.Int, 0, 0, true, true, false, null, false,null), new Campo<Guid>("Guid", SqlDbType.UniqueIdentifier, 0, 0, false, false, false, null, false,null), };
            this.IgnorandoCampos = ignorarCampos;
            if (ignorarCampos == false)
            {
                // Valor2 is the only column here with the seventh argument true. Id and Guid stay
                // in Campos even when ignorarCampos is true, and in that case the typed
                // IdParamConfiguracion and IdEstatus members name columns that are absent.
                this.Campos.AddRange(new List<Campo>{new Campo<Int32>("IdUsuarioServidor", SqlDbType.Int, 0, 0, false, false, false, null, false,null),new Campo<byte>("IdParamConfiguracion", SqlDbType.TinyInt, 0, 0, false, false, false, null, false,null),new Campo<string>("Valor", SqlDbType.NVarChar, Int32.MaxValue, 0, false, false, false, null, false,null),new Campo<byte>("IdEstatus", SqlDbType.TinyInt, 0, 0, false, false, false, null, false,null),new Campo<DateTime>("FechaActualizacion", SqlDbType.DateTime, 0, 0, false, false, false, null, false,null),new Campo<bool>("Eliminado", SqlDbType.Bit, 0, 0, false, false, false, null, false,null),new Campo<string>("Valor2", SqlDbType.NVarChar, Int32.MaxValue, 0, false, false, true, null, false,null)});
            }
            this.Nombre = MethodBase.GetCurrentMethod().DeclaringType.Name;
        }
        
        public override string ObtenerConstraintsTriggersIndicesDefaults()
        {
            return string.Empty;
        }
    }
}
