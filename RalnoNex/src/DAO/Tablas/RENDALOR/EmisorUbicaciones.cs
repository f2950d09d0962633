/*
 * Declares the columns of a table that pairs IdEmisor with IdUbicacion, shaped like the other link
 * tables: Id always, then the integer columns unless ignorarCampos is true.
 */
using VELDEVAN.Base;
using System.Collections.Generic;
using System.Reflection;

namespace RalnoNex.DAO.Tablas.RENDALOR {
    public class EmisorUbicaciones : Tabla {
        /// <summary>
        /// This form passes false, so callers get the full column list by default.
        /// </summary>
        public EmisorUbicaciones() : this(false) {

        }

        public EmisorUbicaciones(bool ignorarCampos) {
            Campos = new List<Campo> {
                new Campo<int>("Id", null, 0, 0, true, true),
            };

            IgnorandoCampos = ignorarCampos;
            if (!ignorarCampos) {
                Campos.AddRange(new List<Campo> {
                    new Campo<int>("IdEmisor"),
                    new Campo<int>("IdUbicacion"),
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
