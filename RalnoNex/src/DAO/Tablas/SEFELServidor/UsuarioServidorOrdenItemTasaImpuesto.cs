/*
 * Defines a table holding a Tasa decimal keyed by UsuarioServidorOrdenItemId and IdTipoImpuesto,
 * with those three columns added only when ignorarCampos is false. Two of the keys have typed
 * accessors, and the constraint script is empty.
 */
using VELDEVAN.Base;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace RalnoNex.DAO.Tablas.SEFELServidor
{
    public class UsuarioServidorOrdenItemTasaImpuesto : Tabla
    {
        #region Columnas
        // Miembros tipados de las columnas que se usan por nombre (nameof) al guardar
        public Campo<int> Id => ObtenerCampo<int>(nameof(Id));
        public Campo<int> UsuarioServidorOrdenItemId => ObtenerCampo<int>(nameof(UsuarioServidorOrdenItemId));
        /// <summary>
        /// IdTipoImpuesto is declared as Campo&lt;int&gt; in the constructor, so the accessor uses
        /// int as well.
        /// </summary>
        public Campo<int> IdTipoImpuesto => ObtenerCampo<int>(nameof(IdTipoImpuesto));
        #endregion

        public UsuarioServidorOrdenItemTasaImpuesto() : this(false)
        {
        }

        public UsuarioServidorOrdenItemTasaImpuesto(System.Boolean ignorarCampos)
        {
            Campos = new List<Campo>() { new Campo<int>("Id", null, 0, 0, true, true) };

            IgnorandoCampos = ignorarCampos;
            if (!ignorarCampos)
            {
                Campos.AddRange(new List<Campo>() { 
                    new Campo<int>("UsuarioServidorOrdenItemId")
                    , new Campo<int>("IdTipoImpuesto")
                    , new Campo<decimal>("Tasa", null, 8, 4)
            });
            }           

            Nombre = MethodBase.GetCurrentMethod().DeclaringType.Name;
        }//end of constructor()

        public override string ObtenerConstraintsTriggersIndicesDefaults()
        {
            // Returns string.Empty, so this table supplies no default or constraint statement.
            return string.Empty;
        }
    }
}
