/*
 * Defines the order-item table: an Id column, then UsuarioServidorOrdenId and the item columns,
 * which are added only when ignorarCampos is false. Nombre is taken from the class name, and a SQL
 * script adds literal defaults for ClaveProdServ and ClaveUnidadSAT.
 */
using VELDEVAN.Base;
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace RalnoNex.DAO.Tablas.SEFELServidor
{
    public class UsuarioServidorOrdenItem : Tabla
    {
        #region Columnas
        // Miembros tipados de las columnas que se usan por nombre (nameof) al guardar
        public Campo<int> Id => ObtenerCampo<int>(nameof(Id));
        /// <summary>
        /// Looked up by name through nameof; with ignorarCampos true the list holds only Id, so no
        /// column of this name is present.
        /// </summary>
        public Campo<int> UsuarioServidorOrdenId => ObtenerCampo<int>(nameof(UsuarioServidorOrdenId));
        #endregion

        public UsuarioServidorOrdenItem() : this(false)
        {
        }

        public UsuarioServidorOrdenItem(System.Boolean ignorarCampos)
        {
            Campos = new List<Campo>() { new Campo<int>("Id", null, 0, 0, true, true) };

            IgnorandoCampos = ignorarCampos;
            if (!ignorarCampos)
            {
                // The three decimal columns use two forms: MPQuantity and PrecioUnitario pass null
                // and 18, 4, while MPUnitPrice passes SqlDbType.Money.
                Campos.AddRange(new List<Campo>() { 
                    new Campo<int>("UsuarioServidorOrdenId")
                    , new Campo<string>("MPCurrencyId", null, 50)
                    , new Campo<string>("MPDescription", null, Int32.MaxValue)
                    , new Campo<string>("MPId", null, 50)
                    , new Campo<string>("MPPictureUrl", null, Int32.MaxValue)
                    , new Campo<decimal>("MPQuantity", null, 18, 4)
                    , new Campo<decimal>("PrecioUnitario", null, 18, 4)
                    , new Campo<decimal>("MPUnitPrice", SqlDbType.Money)
                    , new Campo<string>("MPTitle", null, 255)
            , new Campo<string>("ClaveProdServ", null, 20)
            , new Campo<string>("ClaveUnidadSAT", null, 10)
            });
            }           

            // Nombre resolves to "UsuarioServidorOrdenItem", matching the literal table name in
            // the script below.
            Nombre = MethodBase.GetCurrentMethod().DeclaringType.Name;
        }//end of constructor()

        public override string ObtenerConstraintsTriggersIndicesDefaults()
        {
            // Both ALTER statements travel in one string, separated only by whitespace; rows
            // inserted without ClaveProdServ or ClaveUnidadSAT receive these literal values.
            return @" ALTER TABLE [dbo].[UsuarioServidorOrdenItem] ADD  DEFAULT ('01010101') FOR [ClaveProdServ]

                      ALTER TABLE [dbo].[UsuarioServidorOrdenItem] ADD  DEFAULT ('H87') FOR [ClaveUnidadSAT] ";
        }
    }
}
