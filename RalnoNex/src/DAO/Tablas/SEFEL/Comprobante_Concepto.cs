/*
 * Declares the Comprobante_Concepto table, whose full form pairs IdComprobante with IdConcepto and
 * records IdUsuarioServidor beside the identity key Id. Both forms leave the constraints script
 * empty.
 */
using VELDEVAN.Base;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Reflection;

namespace RalnoNex.DAO.Tablas.SEFEL
{
    public class Comprobante_Concepto : Tabla
    {
        public Comprobante_Concepto() : this(false)
        {
        }

        public Comprobante_Concepto(bool ignorarCampos)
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
                    new Campo<int>("IdComprobante"),
                    new Campo<int>("IdConcepto"),
                    new Campo<int>("IdUsuarioServidor")
                });
            }

            // The name comes from the constructor's declaring type, so it reads
            // Comprobante_Concepto with the underscore included.
            Nombre = MethodBase.GetCurrentMethod().DeclaringType.Name;
        }
        public override string ObtenerConstraintsTriggersIndicesDefaults()
        {
            return string.Empty;
        }
    }
}
