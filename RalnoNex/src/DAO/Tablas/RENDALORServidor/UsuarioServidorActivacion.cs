/*
 * Defines the UsuarioServidorActivacion table: its Campo columns, typed accessors for three of
 * them looked up by member name, and a SQL script that gives IdPlugin and UsuarioServidorOrdenId a
 * default of 0.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using VELDEVAN.Base;

namespace RalnoNex.DAO.Tablas.RENDALORServidor
{
    public class UsuarioServidorActivacion: Tabla
    {
        #region Columnas
        // Miembros tipados de las columnas que se usan por nombre (nameof) al guardar
        public Campo<Int32> Id => ObtenerCampo<Int32>(nameof(Id));
        /// <summary>
        /// Each accessor passes its member name to ObtenerCampo, so it must match a column string
        /// in the constructor. When ignorarCampos is true, only Id is present.
        /// </summary>
        public Campo<Int32> IdUsuarioServidor => ObtenerCampo<Int32>(nameof(IdUsuarioServidor));
        public Campo<Int32> UsuarioServidorOrdenId => ObtenerCampo<Int32>(nameof(UsuarioServidorOrdenId));
        #endregion

        public UsuarioServidorActivacion() : this(false)
        {
            
        }

        public UsuarioServidorActivacion(bool ignorarCampos)
        {
            this.Campos = new List<Campo>{new Campo<Int32>("Id", SqlDbType.Int, 0, 0, true, true, false, null, false,null), };
            this.IgnorandoCampos = ignorarCampos;
            if (ignorarCampos == false)
            {
                // Five columns follow Id when ignorarCampos is false.
                this.Campos.AddRange(new List<Campo>{new Campo<Int32>("IdUsuarioServidor", SqlDbType.Int, 0, 0, false, false, false, null, false,null),new Campo<DateTime>("FechaActivacion", SqlDbType.DateTime, 0, 0, false, false, false, null, false,null),new Campo<Int32>("DiasVigencia", SqlDbType.Int, 0, 0, false, false, false, null, false,null),new Campo<Int32>("IdPlugin", SqlDbType.Int, 0, 0, false, false, false, null, false,null),new Campo<Int32>("UsuarioServidorOrdenId", SqlDbType.Int, 0, 0, false, false, false, null, false,null)});
            }
            this.Nombre = MethodBase.GetCurrentMethod().DeclaringType.Name;
        }
        
        public override string ObtenerConstraintsTriggersIndicesDefaults()
        {
            // The two defaults are unnamed, so SQL Server generates their names. Since a column
            // can hold only one default constraint, running the script again on the same table
            // fails.
            return @" 
                    ALTER TABLE [dbo].[UsuarioServidorActivacion] ADD  DEFAULT ((0)) FOR [IdPlugin]

                    ALTER TABLE [dbo].[UsuarioServidorActivacion] ADD  DEFAULT ((0)) FOR [UsuarioServidorOrdenId]
            "; 
        }
    }
}
