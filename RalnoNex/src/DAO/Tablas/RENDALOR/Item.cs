/*
 * Declares the columns of the Item table. Id and Guid are always present. When ignorarCampos is
 * false, NoIdentificacion, Descripcion, Unidad and ValorUnitario are added, followed by the
 * status, date, deletion and user columns.
 */
using VELDEVAN.Base;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace RalnoNex.DAO.Tablas.RENDALOR {
    public class Item : Tabla {
        public Item() : this(false) {

        }

        public Item(bool ignorarCampos) {
            Campos = new List<Campo> {
                new Campo<int>("Id", null, 0, 0, true, true),
                new Campo<Guid>("Guid", null, 0, 0, false, false),
            };

            IgnorandoCampos = ignorarCampos;
            if (!ignorarCampos) {
                // The third argument of these string columns is 100 for NoIdentificacion, 255 for
                // Descripcion and 20 for Unidad. These are the sizes the columns are declared
                // with, so longer values would not fit.
                Campos.AddRange(new List<Campo> {
                    new Campo<string>("NoIdentificacion", null, 100, 0, false, false),
                    new Campo<string>("Descripcion", null, 255, 0, false, false),
                    new Campo<string>("Unidad", null, 20, 0, false, false),
                    new Campo<decimal>("ValorUnitario", null, 18, 4, false, false),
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
