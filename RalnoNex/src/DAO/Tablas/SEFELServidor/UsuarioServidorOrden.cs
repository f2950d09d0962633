/*
 * Defines the order table as a list of typed column definitions for the Tabla base class, plus a
 * SQL script that adds a default for IdPlugin. Each constructor path starts the column list with
 * Id. It then adds the remaining columns only when ignorarCampos is false, and finally sets Nombre
 * from the class name. Three columns also get typed accessors that look up their Campo by the name
 * nameof produces.
 */
using VELDEVAN.Base;
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace RalnoNex.DAO.Tablas.SEFELServidor
{
    public class UsuarioServidorOrden : Tabla
    {
        #region Columnas
        // Miembros tipados de las columnas que se usan por nombre (nameof) al guardar
        public Campo<int> Id => ObtenerCampo<int>(nameof(Id));
        /// <summary>
        /// Keep the generic argument equal to the Campo&lt;byte&gt; declared for this column in the
        /// constructor, since the lookup pairs this name with that type.
        /// </summary>
        public Campo<byte> IdEstatusUsuarioServidorOrden => ObtenerCampo<byte>(nameof(IdEstatusUsuarioServidorOrden));
        /// <summary>
        /// nameof yields "PropiedadesJson", the exact string used in the column list; renaming the
        /// property without renaming the column would leave the lookup with no matching name.
        /// </summary>
        public Campo<string> PropiedadesJson => ObtenerCampo<string>(nameof(PropiedadesJson));
        #endregion

        /// <summary>
        /// Chains to the main constructor with false, so a default instance carries the full column
        /// set.
        /// </summary>
        public UsuarioServidorOrden() : this(false)
        {
        }

        /// <summary>
        /// With ignorarCampos true the instance holds only the Id column, so Campos has no column
        /// named IdEstatusUsuarioServidorOrden or PropiedadesJson for those accessors to find.
        /// </summary>
        public UsuarioServidorOrden(System.Boolean ignorarCampos)
        {
            // Id is added before the branch, so it is present whatever ignorarCampos says;
            // assigning a new list here replaces whatever Campos held before.
            Campos = new List<Campo>() { new Campo<int>("Id", null, 0, 0, true, true) };

            IgnorandoCampos = ignorarCampos;
            if (!ignorarCampos)
            {
                // The two money columns pass SqlDbType.Money as the second argument. String
                // columns pass null and a number instead: 50 or 25 for the MP id and status
                // columns, and Int32.MaxValue for JSON, URL and free-text columns.
                Campos.AddRange(new List<Campo>() { 
                    new Campo<int>("IdUsuarioServidor")
                    , new Campo<DateTime>("Fecha")
                    , new Campo<DateTime>("FechaPagado")
                    , new Campo<DateTime>("FechaCancelado")
                    , new Campo<DateTime>("FechaActualizacion")
                    , new Campo<string>("Descripcion", null, Int32.MaxValue)
                    , new Campo<string>("DescripcionDetalle", null, Int32.MaxValue)
                    , new Campo<Int64>("MPMerchantOrderId")
                    , new Campo<Int64>("MPMerchantCollectorId")
                    , new Campo<string>("MPPreferenceId", null, 50)
                    , new Campo<string>("MPMerchantStatus", null, 25)
                    , new Campo<bool>("MPMerchantCancelled")
                    , new Campo<Int64>("MPPaymentId")
                    , new Campo<string>("MPPaymentMethodId", null, 50)
                    , new Campo<string>("MPPaymentTypeId", null, 50)
                    , new Campo<string>("MPPaymentStatus", null, 50)
                    , new Campo<string>("MPPaymentStatusDetail", null, 50)
                    , new Campo<string>("MPMerchantOrderJson", null, Int32.MaxValue)
                    , new Campo<string>("MPPaymentJson", null, Int32.MaxValue)
                    , new Campo<string>("MPUrl", null, Int32.MaxValue)
                    , new Campo<bool>("Debug")
                    , new Campo<string>("UrlDocumentoBlobAzure", null, Int32.MaxValue)
                    , new Campo<string>("PropiedadesJson", null, Int32.MaxValue)
                    , new Campo<decimal>("Subtotal", SqlDbType.Money)
                    , new Campo<decimal>("Impuestos", SqlDbType.Money)
                    , new Campo<byte>("IdEstatusUsuarioServidorOrden")
                    , new Campo<int>("IdPlugin")
            });
            }           

            // GetCurrentMethod returns this constructor, so DeclaringType is UsuarioServidorOrden
            // even when a subclass is built. Nombre therefore becomes "UsuarioServidorOrden", the
            // same name the ALTER TABLE script writes literally.
            Nombre = MethodBase.GetCurrentMethod().DeclaringType.Name;
        }//end of constructor()

        public override string ObtenerConstraintsTriggersIndicesDefaults()
        {
            // Rows inserted without a value for IdPlugin get 0 from this default; the table name
            // here is a literal and does not follow a class rename the way Nombre does.
            return @" ALTER TABLE [dbo].[UsuarioServidorOrden] ADD  DEFAULT ((0)) FOR [IdPlugin]  ";
        }
    }
}
