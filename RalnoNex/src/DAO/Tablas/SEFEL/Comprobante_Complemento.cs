/*
 * Declares the Comprobante_Complemento table: an identity key Id and, in the full form,
 * IdComprobante and IdUsuarioServidor. The table name is taken from the declaring class, and
 * ObtenerConstraintsTriggersIndicesDefaults returns an empty string.
 */
using VELDEVAN.Base;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Reflection;

namespace RalnoNex.DAO.Tablas.SEFEL
{
    public class Comprobante_Complemento : Tabla
    {
        public Comprobante_Complemento() : this(false)
        {
        }

        public Comprobante_Complemento(bool ignorarCampos)
        {
            // No Guid column is declared here, so the reduced form holds only Id.
            Campos = new List<Campo>
        {
            new Campo<int>("Id", Id: true, Identidad: true)
        };

            IgnorandoCampos = ignorarCampos;

            if (!ignorarCampos)
            {
                Campos.AddRange(new List<Campo>
                { 
                    new Campo<int>("IdComprobante"),
                    new Campo<int>("IdUsuarioServidor")
                });
            }

            Nombre = MethodBase.GetCurrentMethod().DeclaringType.Name;
        }
        public override string ObtenerConstraintsTriggersIndicesDefaults()
        {
            return string.Empty;
        }
    }
}
