/*
 * Declares the columns of the PagosPagoDoctoRelacionado table for the Tabla base. Id and Guid stay
 * in every case. IdPagosPago, IdDocumento, Serie, Folio, the amount columns, NumParcialidad,
 * PropiedadesJsonStr and XmlCFDI are added only when ignorarCampos is false, and no constraints or
 * defaults are emitted.
 */
using VELDEVAN.Base;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace RalnoNex.DAO.Tablas.RENDALOR {
    public class PagosPagoDoctoRelacionado : Tabla {
        public PagosPagoDoctoRelacionado() : this(false) {

        }

        public PagosPagoDoctoRelacionado(bool ignorarCampos) {
            Campos = new List<Campo> {
                new Campo<int>("Id", null, 0, 0, true, true),
                new Campo<Guid>("Guid", null, 0, 0, false, false),
            };

            IgnorandoCampos = ignorarCampos;
            if (!ignorarCampos) {
                // Columns are appended in this order after Id and Guid. PropiedadesJsonStr and
                // XmlCFDI pass int.MaxValue as their size, as PropiedadesJsonStr does in
                // PagosPago, while every decimal, including ImpSaldoAnt, ImpPagado and
                // ImpSaldoInsoluto, passes 18 and 4.
                Campos.AddRange(new List<Campo> {
                    new Campo<int>("IdPagosPago"),
                    new Campo<string>("IdDocumento", null, 37, 0, false, false),
                    new Campo<string>("Serie", null, 20, 0, false, false),
                    new Campo<string>("Folio", null, 20, 0, false, false),
                    new Campo<string>("MetodoDePago", null, 10, 0, false, false),
                    new Campo<string>("Moneda", null, 10, 0, false, false),
                    new Campo<decimal>("TipoCambio", null, 18, 4, false, false),
                    new Campo<decimal>("Total", null, 18, 4, false, false),
                    new Campo<DateTime>("FechaActualizacion"),
                    new Campo<int>("NumParcialidad"),
                    new Campo<decimal>("ImpSaldoAnt", null, 18, 4, false, false),
                    new Campo<decimal>("ImpPagado", null, 18, 4, false, false),
                    new Campo<decimal>("ImpSaldoInsoluto", null, 18, 4, false, false),
                    new Campo<bool>("Eliminado"),
                    new Campo<byte>("IdEstatus"),
                    new Campo<string>("PropiedadesJsonStr", null, int.MaxValue, 0, false, false),
                    new Campo<string>("XmlCFDI", null, int.MaxValue, 0, false, false),
                });
            }
            // GetCurrentMethod runs inside this constructor, so DeclaringType is this class even
            // when a subclass is constructed. That gives the name PagosPagoDoctoRelacionado.
            Nombre = MethodBase.GetCurrentMethod().DeclaringType.Name;
        }

        public override string ObtenerConstraintsTriggersIndicesDefaults() {
            return string.Empty;
        }
    }
}
