/*
 * Declares a link table that holds IdImpuesto and IdImpuestoTraslado pairs. It has no Guid column,
 * so with ignorarCampos true only Id remains.
 */
using VELDEVAN.Base;
using System.Collections.Generic;
using System.Reflection;

namespace RalnoNex.DAO.Tablas.RENDALOR {
    public class Impuesto_ImpuestoTraslado : Tabla {
        public Impuesto_ImpuestoTraslado() : this(false) {

        }

        public Impuesto_ImpuestoTraslado(bool ignorarCampos) {
            Campos = new List<Campo> {
                new Campo<int>("Id", null, 0, 0, true, true),
            };

            IgnorandoCampos = ignorarCampos;
            if (!ignorarCampos) {
                Campos.AddRange(new List<Campo> {
                    new Campo<int>("IdImpuesto"),
                    new Campo<int>("IdImpuestoTraslado"),
                    new Campo<int>("IdUsuarioServidor"),
                });
            }
            Nombre = MethodBase.GetCurrentMethod().DeclaringType.Name;
        }

        /// <summary>
        /// No unique index is declared here, so nothing this class emits refuses duplicate pairs.
        /// </summary>
        public override string ObtenerConstraintsTriggersIndicesDefaults() {
            return string.Empty;
        }
    }
}
