/*
 * Declares the Concepto table with an identity Id and a Guid that are present in both forms. In
 * the full form it adds quantities, amounts, descriptive text and status columns. Its
 * PropiedadesJson default is given on the Campo itself through ValorPorDefecto rather than by an
 * ALTER TABLE script, so ObtenerConstraintsTriggersIndicesDefaults returns an empty string.
 */
using VELDEVAN.Base;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Reflection;

namespace RalnoNex.DAO.Tablas.SEFEL
{
    public class Concepto : Tabla
    {
        public Concepto() : this(false)
        {
        }

        public Concepto(bool ignorarCampos)
        {
            Campos = new List<Campo>
        {
            new Campo<int>("Id", Id: true, Identidad: true),
            new Campo<Guid>("Guid")
        };

            IgnorandoCampos = ignorarCampos;

            if (!ignorarCampos)
            {
                // Cantidad, Importe, ValorUnitario, TasaDescuento and Descuento all use precision
                // 18 and scale 4. Unidad states Null: false explicitly, and Items and
                // JPropiedadesComplemento are the only columns here marked nullable.
                Campos.AddRange(new List<Campo>
                {
                    new Campo<decimal>("Cantidad", Precision: 18, Escala: 4),
                    new Campo<decimal>("Importe", Precision: 18, Escala: 4),
                    new Campo<string>("Descripcion", Tamano: Int32.MaxValue),
                    new Campo<string>("Items", Null: true, Tamano: 255),
                    new Campo<string>("NoIdentificacion", Tamano: 100),
                    new Campo<string>("Unidad", Null: false, Tamano: 20),
                    new Campo<decimal>("ValorUnitario", Precision: 18, Escala: 4),
                    new Campo<byte>("IdEstatus"),
                    new Campo<DateTime>("FechaActualizacion"),
                    new Campo<bool>("Eliminado"),
                    new Campo<decimal>("TasaDescuento", Precision: 18, Escala: 4),
                    new Campo<int>("IdUsuarioServidor"),
                    new Campo<string>("ClaveUnidad", Tamano: 10),
                    new Campo<string>("ClaveProdServ", Tamano: 15),
                    new Campo<decimal>("Descuento", Precision: 18, Escala: 4),
                    new Campo<string>("JPropiedadesComplemento", Tamano: Int32.MaxValue, Null: true),
                    new Campo<bool>("DescartarImpuestos"),
                    new Campo<string>("PropiedadesJson", Tamano: Int32.MaxValue, ValorPorDefecto: "{}")
                });
            }

            // Set last, once Campos is complete. The value is Concepto.
            Nombre = MethodBase.GetCurrentMethod().DeclaringType.Name;
        }

        public override string ObtenerConstraintsTriggersIndicesDefaults()
        {
            return string.Empty;
        }
    }
}
