/*
 * Declares the columns of the ImpuestoTasa table, laid out like ImpuestoRetencion but with a Tasa
 * decimal after IdTipoImpuesto in place of Importe.
 */
using VELDEVAN.Base;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace RalnoNex.DAO.Tablas.RENDALOR {
    public class ImpuestoTasa : Tabla {
        public ImpuestoTasa() : this(false) {

        }

        public ImpuestoTasa(bool ignorarCampos) {
            Campos = new List<Campo> {
                new Campo<int>("Id", null, 0, 0, true, true),
                new Campo<Guid>("Guid", null, 0, 0, false, false),
            };

            // IgnorandoCampos records the flag, so whoever reads it can tell that Campos was cut
            // down to Id and Guid.
            IgnorandoCampos = ignorarCampos;
            if (!ignorarCampos) {
                Campos.AddRange(new List<Campo> {
                    new Campo<byte>("IdTipoImpuesto"),
                    new Campo<decimal>("Tasa", null, 18, 4, false, false),
                    new Campo<byte>("IdEstatus"),
                    new Campo<DateTime>("FechaActualizacion"),
                    new Campo<bool>("Eliminado"),
                    new Campo<int>("IdUsuarioServidor"),
                });
            }
            Nombre = MethodBase.GetCurrentMethod().DeclaringType.Name;
        }

        /// <summary>
        /// Returns an empty string, so this table adds nothing beyond its column list.
        /// </summary>
        public override string ObtenerConstraintsTriggersIndicesDefaults() {
            return string.Empty;
        }
    }
}
