/*
 * Describes the columns of the Comprobante table as a list of Campo definitions and supplies SQL
 * that adds default constraints to it. The constructor starts the list with the identity key Id
 * and a Guid column. Unless asked to ignore fields, it then appends the remaining columns in a
 * fixed order. It records which form was built in IgnorandoCampos and sets Nombre from the class.
 * ObtenerConstraintsTriggersIndicesDefaults returns a separate script whose column names must
 * match the ones declared here.
 */
using VELDEVAN.Base;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Reflection;

namespace RalnoNex.DAO.Tablas.SEFEL
{
    public class Comprobante : Tabla
    {
        /// <summary>
        /// The parameterless form builds the full column list by passing false.
        /// </summary>
        public Comprobante() : this(false)
        {
        }

        public Comprobante(bool ignorarCampos)
        {
            // Id and Guid are listed before the flag is checked, so the reduced form still carries
            // the key column and the Guid.
            Campos = new List<Campo>
        {
            new Campo<int>("Id", Id: true, Identidad: true),
            new Campo<Guid>("Guid")
        };

            IgnorandoCampos = ignorarCampos;

            if (!ignorarCampos)
            {
                // These columns follow Id and Guid, so their position in Campos is this order.
                // Decimal amounts use precision 18 and scale 4, which leaves 14 digits before the
                // point and 4 after, so 99999999999999.9999 is the largest value SubTotal or Total
                // can hold.
                Campos.AddRange(new List<Campo>
                { 
                    new Campo<int>("IdEmisor"),
                    new Campo<int>("IdReceptor"),
                    new Campo<int>("IdImpuesto"),
                    new Campo<string>("Version", Tamano: 10),
                    new Campo<string>("Serie", Null: true, Tamano: 10),
                    new Campo<string>("Folio", Null: true, Tamano: 20),
                    new Campo<DateTime>("Fecha"),
                    new Campo<string>("Sello", Null: true, Tamano: 512),
                    new Campo<string>("FormaDePago", Null: true, Tamano: 50),
                    new Campo<string>("NoCertificado", Null: true, Tamano: 255),
                    new Campo<string>("Certificado", Null: true, Tamano: Int32.MaxValue),
                    new Campo<string>("CondicionesDePago", Null: true, Tamano: 255),
                    new Campo<decimal>("SubTotal", Precision: 18, Escala: 4),
                    new Campo<decimal>("Descuento", Precision: 18, Escala: 4),
                    new Campo<bool>("DescuentoSpecified"),
                    new Campo<decimal>("TipoCambio", Precision: 18, Escala: 4),
                    new Campo<byte>("Moneda"),
                    new Campo<decimal>("Total", Precision: 18, Escala: 4),
                    new Campo<byte>("IdTipoDeComprobante"),
                    new Campo<string>("MetodoDePago", Null: true, Tamano: 50),
                    new Campo<int>("LugarExpedicion"),
                    new Campo<string>("NumCtaPago", Null: true, Tamano: 20),
                    new Campo<bool>("FechaFolioFiscalOrigSpecified"),
                    new Campo<bool>("MontoFolioFiscalOrigSpecified"),
                    new Campo<byte>("IdEstatus"),
                    new Campo<DateTime>("FechaActualizacion"),
                    new Campo<bool>("Eliminado"),
                    new Campo<string>("CadenaOriginal", Null: true, Tamano: Int32.MaxValue),
                    new Campo<byte>("IdTipoDocumento"),
                    new Campo<string>("XmlTimbrado", Null: true, Tamano: Int32.MaxValue),
                    new Campo<DateTime>("FechaCancelacion"),
                    new Campo<bool>("CorreoEnviado"),
                    new Campo<string>("Observaciones", Null: true, Tamano: Int32.MaxValue),
                    new Campo<int>("IdUsuarioServidor"),
                    new Campo<byte>("IdEstatusComprobante"),
                    new Campo<string>("XmlComprobanteCancelacion", Tamano: Int32.MaxValue),
                    new Campo<string>("UsoCFDI", Tamano: 20),
                    new Campo<string>("JPreComplemento", Null: true, Tamano: Int32.MaxValue),
                    new Campo<int>("IdTipoComplemento"),
                    new Campo<string>("NumRegIdTribReceptor", Tamano: 128),
                    new Campo<string>("ResidenciaFiscalReceptor", Tamano: 24),
                    new Campo<string>("PropiedadesJsonStr", Tamano: Int32.MaxValue)
                });
            }

            // GetCurrentMethod returns this constructor, so DeclaringType is Comprobante itself
            // rather than the runtime type. The name stays Comprobante even for a derived
            // instance, and it has to agree with the [dbo].[Comprobante] name hard-coded in the
            // script below.
            Nombre = MethodBase.GetCurrentMethod().DeclaringType.Name;
        }
        public override string ObtenerConstraintsTriggersIndicesDefaults()
        {
            // Nine ALTER TABLE statements each add one default. Two of them carry DF_Comprobante_
            // names, and SQL Server names the other seven itself. An insert that omits one of
            // these columns gets '', 0, 'P01' or '{}' instead. The statements rely on whitespace
            // alone to separate them and must only run after the table and every listed column
            // exist.
            return @"
                        ALTER TABLE [dbo].[Comprobante] ADD  CONSTRAINT [DF_Comprobante_CadenaOriginal]  DEFAULT ('') FOR [CadenaOriginal]

                        ALTER TABLE [dbo].[Comprobante] ADD  DEFAULT ((0)) FOR [IdTipoDocumento]

                        ALTER TABLE [dbo].[Comprobante] ADD  CONSTRAINT [DF_Comprobante_CorreoEnviado]  DEFAULT ((0)) FOR [CorreoEnviado]

                        ALTER TABLE [dbo].[Comprobante] ADD  DEFAULT ('') FOR [XmlComprobanteCancelacion]

                        ALTER TABLE [dbo].[Comprobante] ADD  DEFAULT ('P01') FOR [UsoCFDI]

                        ALTER TABLE [dbo].[Comprobante] ADD  DEFAULT ((0)) FOR [IdTipoComplemento]

                        ALTER TABLE [dbo].[Comprobante] ADD  DEFAULT ('') FOR [NumRegIdTribReceptor]

                        ALTER TABLE [dbo].[Comprobante] ADD  DEFAULT ('') FOR [ResidenciaFiscalReceptor]

                        ALTER TABLE [dbo].[Comprobante] ADD  DEFAULT ('{}') FOR [PropiedadesJsonStr]
                ";
        }
    }
}
