/*
 * Declares the ConceptoTasaImpuesto table. Beside the identity key Id, its full form stores
 * IdConcepto, a byte IdTipoImpuesto, a decimal Tasa and IdUsuarioServidor, and no constraints
 * script is supplied.
 */
using VELDEVAN.Base;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Reflection;

namespace RalnoNex.DAO.Tablas.SEFEL
{
    public class ConceptoTasaImpuesto : Tabla
    {
        public ConceptoTasaImpuesto() : this(false)
        {
        }

        public ConceptoTasaImpuesto(bool ignorarCampos)
        {
            Campos = new List<Campo>
        {
            new Campo<int>("Id", Id: true, Identidad: true)
        };

            IgnorandoCampos = ignorarCampos;

            if (!ignorarCampos)
            {
                // Tasa has scale 4, so a rate such as 0.16 is kept as 0.1600, with four decimal
                // places available.
                Campos.AddRange(new List<Campo>
                { 
                    new Campo<int>("IdConcepto"),
                    new Campo<byte>("IdTipoImpuesto"),
                    new Campo<decimal>("Tasa", Precision: 18, Escala: 4),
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
