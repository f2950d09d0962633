/*
 * Declares the columns of the ImpuestoRetencion table: Id and Guid always, then Importe,
 * IdTipoImpuesto and the shared status, date, deletion and user columns when ignorarCampos is
 * false.
 */
using VELDEVAN.Base;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace RalnoNex.DAO.Tablas.RENDALOR {
    public class ImpuestoRetencion : Tabla {
        public ImpuestoRetencion() : this(false) {

        }

        public ImpuestoRetencion(bool ignorarCampos) {
            // Id is the only column given true for both trailing flags, and Guid passes false for
            // both. With ignorarCampos true, the list holds just these two.
            Campos = new List<Campo> {
                new Campo<int>("Id", null, 0, 0, true, true),
                new Campo<Guid>("Guid", null, 0, 0, false, false),
            };

            IgnorandoCampos = ignorarCampos;
            if (!ignorarCampos) {
                Campos.AddRange(new List<Campo> {
                    new Campo<decimal>("Importe", null, 18, 4, false, false),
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
