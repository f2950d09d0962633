/*
 * Declares a table that ties an IdItem to an IdTipoImpuesto and a Tasa. It holds Id always and the
 * rest only when ignorarCampos is false.
 */
using VELDEVAN.Base;
using System.Collections.Generic;
using System.Reflection;

namespace RalnoNex.DAO.Tablas.RENDALOR {
    public class ItemTasaImpuesto : Tabla {
        public ItemTasaImpuesto() : this(false) {

        }

        public ItemTasaImpuesto(bool ignorarCampos) {
            Campos = new List<Campo> {
                new Campo<int>("Id", null, 0, 0, true, true),
            };

            IgnorandoCampos = ignorarCampos;
            if (!ignorarCampos) {
                // Unlike the other link tables, this one stores a value, Tasa with 18 and 4, next
                // to its keys, and it has no Guid or status columns.
                Campos.AddRange(new List<Campo> {
                    new Campo<int>("IdItem"),
                    new Campo<byte>("IdTipoImpuesto"),
                    new Campo<decimal>("Tasa", null, 18, 4, false, false),
                    new Campo<int>("IdUsuarioServidor"),
                });
            }
            Nombre = MethodBase.GetCurrentMethod().DeclaringType.Name;
        }

        public override string ObtenerConstraintsTriggersIndicesDefaults() {
            return string.Empty;
        }
    }
}
