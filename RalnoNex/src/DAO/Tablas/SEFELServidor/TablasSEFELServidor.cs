/*
 * Defines four more Tabla column layouts, plus EventoCol, a static set of Columna names for
 * Evento. The tables are built in the same constructor order as the other table classes: base
 * columns first, then IgnorandoCampos, then the optional columns when ignorarCampos is false, and
 * Nombre last. The base columns differ from table to table. Evento and
 * ConfiguracionRegistroTimbres start with Id, DocumentoImpresionEditando starts with an indexed
 * Guid, and EmpresaFolio starts with none.
 */
using VELDEVAN.Base;
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace RalnoNex.DAO.Tablas.SEFELServidor
{
    public class ConfiguracionRegistroTimbres : Tabla
    {
        public ConfiguracionRegistroTimbres() : this(false)
        {

        }

        public ConfiguracionRegistroTimbres(bool ignorarCampos)
        {
            Campos = new List<Campo>()
                    {
                        new Campo<Int32>("Id", SqlDbType.Int, 0,0, true, true),
                    };

            IgnorandoCampos = ignorarCampos;

            if (!ignorarCampos)
            {
                // PorcientoIva is the only Decimal column in either file. Apart from Id's 0,0, it
                // is also the only column that passes two numbers after its type: 8 and 2.
                Campos.AddRange(new List<Campo>()
                    {
                        new Campo<String>("Cuenta", SqlDbType.VarChar, 255),
                        new Campo<String>("CorreoDestino", SqlDbType.VarChar, 255),
                        new Campo<String>("NombreComprobante", SqlDbType.VarChar, 255),
                        new Campo<String>("RFCComprobante", SqlDbType.VarChar, 25),
                        new Campo<Byte>("IdEstatus", SqlDbType.TinyInt),
                        new Campo<Boolean>("Eliminado", SqlDbType.Bit),
                        new Campo<DateTime>("FechaActualizacion", SqlDbType.DateTime),
                        new Campo<Decimal>("PorcientoIva", SqlDbType.Decimal, 8, 2),
                        new Campo<String>("CadenaConexionEmpresaSEFELPOS", SqlDbType.VarChar, 1024),
                        new Campo<Int32>("IdUsuarioServidorSEFELPOS", SqlDbType.Int),
                        new Campo<String>("PropiedadesJsonStr", SqlDbType.VarChar, Int32.MaxValue),
                    });
            }

            Nombre = MethodBase.GetCurrentMethod().DeclaringType.Name;
        }

        /// <summary>
        /// Gives CadenaConexionEmpresaSEFELPOS a default of '' and IdUsuarioServidorSEFELPOS a
        /// default of 0. An INSERT that leaves out either column therefore stores those values.
        /// </summary>
        public override string ObtenerConstraintsTriggersIndicesDefaults()
        {
            return @"
                        ALTER TABLE [dbo].[ConfiguracionRegistroTimbres] ADD  DEFAULT ('') FOR [CadenaConexionEmpresaSEFELPOS]

                        ALTER TABLE [dbo].[ConfiguracionRegistroTimbres] ADD  DEFAULT ((0)) FOR [IdUsuarioServidorSEFELPOS]
                ";
        }
    }
    
    /// <summary>
    /// This table has no Id column. Its only base column is Guid, passed with esIndice: true, so
    /// the reduced layout is that single column. It does not override
    /// ObtenerConstraintsTriggersIndicesDefaults, so it keeps the version from Tabla.
    /// </summary>
    public class DocumentoImpresionEditando : Tabla
    {
        public DocumentoImpresionEditando() : this(false)
        {

        }

        public DocumentoImpresionEditando(bool ignorarCampos)
        {
            Campos = new List<Campo>()
                    {
                        new Campo<Guid>("Guid", SqlDbType.UniqueIdentifier, esIndice: true),
                    };

            IgnorandoCampos = ignorarCampos;

            if (!ignorarCampos)
            {
                Campos.AddRange(new List<Campo>()
                    {
                        new Campo<Int16>("IdTipoDocumentoImpresion", SqlDbType.SmallInt),
                        new Campo<DateTime>("FechaActualizacion", SqlDbType.DateTime),
                        new Campo<String>("Html", SqlDbType.VarChar, Int32.MaxValue),
                        new Campo<Byte>("IdEstatusDocumentoImpresion", SqlDbType.TinyInt),
                        new Campo<Int32>("IdUsuarioServidor", SqlDbType.Int),
                    });
            }

            Nombre = MethodBase.GetCurrentMethod().DeclaringType.Name;
        }
    }
    
    /// <summary>
    /// The base list starts empty, so with ignorarCampos true this table ends up with no columns at
    /// all. Its three columns pass null where the other tables pass a SqlDbType, and Folio passes
    /// only its name.
    /// </summary>
    public class EmpresaFolio : Tabla
    {
        public EmpresaFolio() : this(false)
        {

        }

        public EmpresaFolio(bool ignorarCampos)
        {
            Campos = new List<Campo>()
                    {
                    };

            IgnorandoCampos = ignorarCampos;

            if (!ignorarCampos)
            {
                Campos.AddRange(new List<Campo>()
                    {
                        new Campo<String>("RFC", null, 50),
                        new Campo<String>("Serie", null, 20),
                        new Campo<Int32>("Folio"),
                    });
            }

            Nombre = MethodBase.GetCurrentMethod().DeclaringType.Name;
        }

        public override string ObtenerConstraintsTriggersIndicesDefaults()
        {
            return String.Empty;
        }
    }
    
    /// <summary>
    /// Only Id is in the base list. GuidUsuarioServidor and GuidRegistroReferencia are added with
    /// the optional columns, so the reduced layout holds Id alone. The full layout has thirteen
    /// columns.
    /// </summary>
    public class Evento : Tabla
    {
        public Evento() : this(false)
        {

        }

        public Evento(bool ignorarCampos)
        {
            Campos = new List<Campo>()
                    {
                        new Campo<Int32>("Id", SqlDbType.Int, 0,0, true, true),
                    };

            IgnorandoCampos = ignorarCampos;

            if (!ignorarCampos)
            {
                Campos.AddRange(new List<Campo>()
                    {
                        new Campo<Guid>("GuidUsuarioServidor", SqlDbType.UniqueIdentifier),
                        new Campo<DateTime>("FechaInicio", SqlDbType.DateTime),
                        new Campo<DateTime>("FechaFinal", SqlDbType.DateTime),
                        new Campo<String>("Titulo", SqlDbType.VarChar, 255),
                        new Campo<String>("Descripcion", SqlDbType.VarChar, Int32.MaxValue),
                        new Campo<Byte>("IdTipoEvento", SqlDbType.TinyInt),
                        new Campo<Byte>("IdTipoRecurrencia", SqlDbType.TinyInt),
                        new Campo<Boolean>("Atendido", SqlDbType.Bit),
                        new Campo<Boolean>("Eliminado", SqlDbType.Bit),
                        new Campo<String>("PropiedadesJsonStr", SqlDbType.VarChar, Int32.MaxValue),
                        new Campo<Int16>("IdTipoRegistroReferencia", SqlDbType.SmallInt),
                        new Campo<Guid>("GuidRegistroReferencia", SqlDbType.UniqueIdentifier),
                    });
            }

            Nombre = MethodBase.GetCurrentMethod().DeclaringType.Name;
        }

        public override string ObtenerConstraintsTriggersIndicesDefaults()
        {
            return String.Empty;
        }
    }

    /// <summary>
    /// Columnas de Evento con el nombre de su propiedad en el objeto de negocio.
    /// </summary>
    public static class EventoCol
    {
        /// <summary>
        /// EventoCol covers five of Evento's thirteen columns, and each first argument is spelled
        /// exactly as in Evento's Campos list. Id and PropiedadesJsonStr take a single name.
        /// </summary>
        public static readonly Columna Id = new Columna("Id");
        /// <summary>
        /// The three Id-prefixed type columns take a second name, which is the column name with the
        /// leading "Id" removed. For example, IdTipoEvento becomes TipoEvento.
        /// </summary>
        public static readonly Columna TipoEvento = new Columna("IdTipoEvento", "TipoEvento");
        public static readonly Columna TipoRecurrencia = new Columna("IdTipoRecurrencia", "TipoRecurrencia");
        public static readonly Columna TipoRegistroReferencia = new Columna("IdTipoRegistroReferencia", "TipoRegistroReferencia");
        public static readonly Columna PropiedadesJsonStr = new Columna("PropiedadesJsonStr");
    }
}
