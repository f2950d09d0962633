/*
 * Declares the columns of the PagosPago table and the SQL defaults it needs once created. The
 * constructor keeps Id and Guid in every case. When ignorarCampos is false, it appends the
 * remaining columns, which include two binary columns, the shared status and deletion columns,
 * GuidComplementoPago, Numero and PropiedadesJsonStr. ObtenerConstraintsTriggersIndicesDefaults
 * returns the ALTER TABLE text that gives GuidComplementoPago and Numero their defaults.
 */
using VELDEVAN.Base;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace RalnoNex.DAO.Tablas.RENDALOR {
    public class PagosPago : Tabla {
        public PagosPago() : this(false) {

        }

        public PagosPago(bool ignorarCampos) {
            Campos = new List<Campo> {
                new Campo<int>("Id", null, 0, 0, true, true),
                new Campo<Guid>("Guid", null, 0, 0, false, false),
            };

            IgnorandoCampos = ignorarCampos;
            if (!ignorarCampos) {
                // CertPago and SelloPago are the only columns here given an explicit SqlDbType,
                // VarBinary, with int.MaxValue as size and a seventh argument of true. Numero is a
                // byte, so it holds 0 to 255.
                Campos.AddRange(new List<Campo> {
                    new Campo<int>("IdComprobante"),
                    new Campo<DateTime>("FechaPago"),
                    new Campo<string>("FormaDePago", null, 10, 0, false, false),
                    new Campo<string>("Moneda", null, 10, 0, false, false),
                    new Campo<decimal>("Monto", null, 18, 4, false, false),
                    new Campo<decimal>("TipoCambio", null, 18, 4, false, false),
                    new Campo<string>("NumOperacion", null, 120, 0, false, false),
                    new Campo<string>("RfcEmisorCtaOrd", null, 25, 0, false, false),
                    new Campo<string>("NomBancoOrdExt", null, 350, 0, false, false),
                    new Campo<string>("CtaOrdenante", null, 100, 0, false, false),
                    new Campo<string>("RfcEmisorCtaBen", null, 25, 0, false, false),
                    new Campo<string>("CtaBeneficiario", null, 100, 0, false, false),
                    new Campo<string>("TipoCadPago", null, 10, 0, false, false),
                    new Campo<Byte[]>("CertPago", System.Data.SqlDbType.VarBinary, int.MaxValue, 0, false, false, true),
                    new Campo<string>("CadPago", null, 1024, 0, false, false),
                    new Campo<Byte[]>("SelloPago", System.Data.SqlDbType.VarBinary, int.MaxValue, 0, false, false, true),
                    new Campo<DateTime>("FechaActualizacion"),
                    new Campo<bool>("Eliminado"),
                    new Campo<byte>("IdEstatus"),
                    new Campo<int>("IdUsuarioServidor"),
                    new Campo<Guid>("GuidComplementoPago", null, 0, 0, false, false),
                    new Campo<byte>("Numero", null, 0, 0, false, false),
                    new Campo<string>("PropiedadesJsonStr", null, int.MaxValue, 0, false, false),
                });
            }
            Nombre = MethodBase.GetCurrentMethod().DeclaringType.Name;
        }

        /// <summary>
        /// The table name is written out as [dbo].[PagosPago] rather than taken from Nombre, so
        /// renaming the class would leave these statements aimed at the old table. Neither default
        /// constraint is named, so SQL Server generates the names.
        /// </summary>
        public override string ObtenerConstraintsTriggersIndicesDefaults() {
            return @"
                        ALTER TABLE [dbo].[PagosPago] ADD  DEFAULT ('00000000-0000-0000-0000-000000000000') FOR [GuidComplementoPago]

                        ALTER TABLE [dbo].[PagosPago] ADD  DEFAULT ((0)) FOR [Numero]
                ";
        }
    }
}
