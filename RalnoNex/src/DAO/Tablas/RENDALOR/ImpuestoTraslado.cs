/*
 * Declares the columns of the ImpuestoTraslado table. It starts with the Id and Guid pair, then
 * adds Importe, Tasa and IdTipoImpuesto ahead of the status, date, deletion and user columns
 * shared with the other Impuesto tables.
 */
using VELDEVAN.Base;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace RalnoNex.DAO.Tablas.RENDALOR {
    public class ImpuestoTraslado : Tabla {
        public ImpuestoTraslado() : this(false) {

        }

        public ImpuestoTraslado(bool ignorarCampos) {
            Campos = new List<Campo> {
                new Campo<int>("Id", null, 0, 0, true, true),
                new Campo<Guid>("Guid", null, 0, 0, false, false),
            };

            IgnorandoCampos = ignorarCampos;
            if (!ignorarCampos) {
                // Importe and Tasa each pass 18 and 4 on their own. A change of scale for one
                // would not carry over to the other or to ImpuestoTasa.Tasa.
                Campos.AddRange(new List<Campo> {
                    new Campo<decimal>("Importe", null, 18, 4, false, false),
                    new Campo<decimal>("Tasa", null, 18, 4, false, false),
                    new Campo<byte>("IdTipoImpuesto"),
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
