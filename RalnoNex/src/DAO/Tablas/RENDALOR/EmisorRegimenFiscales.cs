/*
 * Declares the columns of a table that pairs IdEmisor with IdRegimenFiscal, for the Tabla base to
 * use. Campos always holds Id, and the three integer columns are appended only when ignorarCampos
 * is false.
 */
using VELDEVAN.Base;
using System.Collections.Generic;
using System.Reflection;

namespace RalnoNex.DAO.Tablas.RENDALOR {
    public class EmisorRegimenFiscales : Tabla {
        public EmisorRegimenFiscales() : this(false) {

        }

        public EmisorRegimenFiscales(bool ignorarCampos) {
            Campos = new List<Campo> {
                new Campo<int>("Id", null, 0, 0, true, true),
            };

            IgnorandoCampos = ignorarCampos;
            if (!ignorarCampos) {
                Campos.AddRange(new List<Campo> {
                    new Campo<int>("IdEmisor"),
                    new Campo<int>("IdRegimenFiscal"),
                    new Campo<int>("IdUsuarioServidor"),
                });
            }
            // Reflection returns the class that declares this constructor, so Nombre is
            // "EmisorRegimenFiscales" even when a subclass is being built.
            Nombre = MethodBase.GetCurrentMethod().DeclaringType.Name;
        }

        public override string ObtenerConstraintsTriggersIndicesDefaults() {
            return string.Empty;
        }
    }
}
