/*
 * Defines the UsuarioServidorConnectionString table as Campo columns for the Tabla base, with no
 * extra SQL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using VELDEVAN.Base;

namespace RalnoNex.DAO.Tablas.RENDALORServidor
{
    public class UsuarioServidorConnectionString: Tabla
    {
        public UsuarioServidorConnectionString() : this(false)
        {
            
        }

        public UsuarioServidorConnectionString(bool ignorarCampos)
        {
            // Only Id is always present here, with no Guid. IdUsuarioServidor and ConnectionString
            // (third argument 512) are added only when ignorarCampos is false.
            this.Campos = new List<Campo>{new Campo<Int32>("Id", SqlDbType.Int, 0, 0, true, true, false, null, false,null), };
            this.IgnorandoCampos = ignorarCampos;
            if (ignorarCampos == false)
            {
                this.Campos.AddRange(new List<Campo>{new Campo<Int32>("IdUsuarioServidor", SqlDbType.Int, 0, 0, false, false, false, null, false,null),new Campo<string>("ConnectionString", SqlDbType.NVarChar, 512, 0, false, false, false, null, false,null)});
            }
            // Resolves to "UsuarioServidorConnectionString" from the constructor's declaring type.
            this.Nombre = MethodBase.GetCurrentMethod().DeclaringType.Name;
        }
        
        public override string ObtenerConstraintsTriggersIndicesDefaults()
        {
            return string.Empty;
        }
    }
}
