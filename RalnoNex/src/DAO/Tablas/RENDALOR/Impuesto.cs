/*
 * Declares the columns of the Impuesto table for the Tabla base. Id and Guid are kept in every
 * case. The totals, their Specified flags and the status, date, deletion and user columns follow
 * only when ignorarCampos is false, and no extra constraints or defaults are emitted.
 */
using VELDEVAN.Base;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace RalnoNex.DAO.Tablas.RENDALOR {
    public class Impuesto : Tabla {
        public Impuesto() : this(false) {

        }

        public Impuesto(bool ignorarCampos) {
            Campos = new List<Campo> {
                new Campo<int>("Id", null, 0, 0, true, true),
                new Campo<Guid>("Guid", null, 0, 0, false, false),
            };

            IgnorandoCampos = ignorarCampos;
            if (!ignorarCampos) {
                // Both totals pass 18 and 2, whereas the other decimal columns in these tables
                // pass 18 and 4. Each total is paired with a bool Specified column.
                Campos.AddRange(new List<Campo> {
                    new Campo<decimal>("TotalImpuestosRetenidos", null, 18, 2, false, false),
                    new Campo<bool>("TotalImpuestosRetenidosSpecified"),
                    new Campo<decimal>("TotalImpuestosTrasladados", null, 18, 2, false, false),
                    new Campo<bool>("TotalImpuestosTrasladadosSpecified"),
                    new Campo<byte>("IdEstatus"),
                    new Campo<DateTime>("FechaActualizacion"),
                    new Campo<bool>("Eliminado"),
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
