/*
 * Declares the Comprobante_ComplementoItems table. In its full form it holds IdComplemento,
 * IdItem, a TipoItem text of up to 150 characters and IdUsuarioServidor beside the identity key
 * Id. Passing true to the constructor keeps only Id.
 */
using VELDEVAN.Base;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Reflection;

namespace RalnoNex.DAO.Tablas.SEFEL
{
    public class Comprobante_ComplementoItems : Tabla
    {
        public Comprobante_ComplementoItems() : this(false)
        {
        }

        public Comprobante_ComplementoItems(bool ignorarCampos)
        {
            Campos = new List<Campo>
        {
            new Campo<int>("Id", Id: true, Identidad: true)
        };

            IgnorandoCampos = ignorarCampos;

            if (!ignorarCampos)
            {
                Campos.AddRange(new List<Campo>
                { 
                    new Campo<int>("IdComplemento"),
                    new Campo<int>("IdItem"),
                    new Campo<string>("TipoItem", Tamano: 150),
                    new Campo<int>("IdUsuarioServidor")
                });
            }

            Nombre = MethodBase.GetCurrentMethod().DeclaringType.Name;
        }
        /// <summary>
        /// Returns an empty string because no extra constraints, triggers, indexes or defaults are
        /// declared for this table.
        /// </summary>
        public override string ObtenerConstraintsTriggersIndicesDefaults()
        {
            return string.Empty;
        }
    }
}
