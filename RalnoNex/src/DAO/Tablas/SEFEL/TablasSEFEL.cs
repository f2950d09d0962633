/*
 * Describes the column layout of seven database tables as Tabla subclasses, each one a list of
 * Campo entries that pair a column name with a SqlDbType and, for text columns, a size. Every
 * constructor works in the same order. It first fills Campos with the Id column, plus a Guid
 * column in five of the classes. It then records ignorarCampos in IgnorandoCampos, appends the
 * remaining columns only when ignorarCampos is false, and finally sets Nombre from the class name.
 * Each class also overrides ObtenerConstraintsTriggersIndicesDefaults to return extra table SQL,
 * which is empty except in TimbreFiscalDigital.
 */
using VELDEVAN.Base;
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace RalnoNex.DAO.Tablas.SEFEL
{
    /// <summary>
    /// Receptor is the only table in this file with a typed column accessor. Guid looks up the
    /// column named "Guid" on every read. The Guid column is added before the ignorarCampos check,
    /// so it is present in both the reduced and the full layout.
    /// </summary>
    public class Receptor : Tabla
    {
        #region Columnas
        // Miembros tipados de las columnas que se usan por nombre (nameof) al guardar
        public Campo<System.Guid> Guid => ObtenerCampo<System.Guid>(nameof(Guid));
        #endregion

        /// <summary>
        /// Passes false, so a Receptor built without arguments carries all ten columns: Id, Guid
        /// and the eight data columns.
        /// </summary>
        public Receptor() : this(false)
        {

        }

        /// <summary>
        /// With ignorarCampos true the table holds only Id and Guid. With false, the data columns
        /// follow those two in the order listed, from Nombre through PropiedadesJsonStr.
        /// </summary>
        public Receptor(bool ignorarCampos)
        {
            Campos = new List<Campo>()
                    {
                        new Campo<int>("Id", SqlDbType.Int, 0,0, true, true),
                        new Campo<Guid>("Guid", SqlDbType.UniqueIdentifier),
                    };

            // This is set before the optional columns are appended, so the object keeps a record
            // of which of the two layouts it was built with.
            IgnorandoCampos = ignorarCampos;

            if (!ignorarCampos)
            {
                // The "Nombre" column here is a table column sized 255. It is separate from the
                // inherited Nombre property, which the constructor sets to "Receptor" a few lines
                // below.
                Campos.AddRange(new List<Campo>()
                    {
                        new Campo<String>("Nombre", SqlDbType.VarChar, 255),
                        new Campo<String>("RFC", SqlDbType.VarChar, 50),
                        new Campo<Byte>("IdEstatus", SqlDbType.TinyInt),
                        new Campo<DateTime>("FechaActualizacion", SqlDbType.DateTime),
                        new Campo<Boolean>("Eliminado", SqlDbType.Bit),
                        new Campo<Int32>("IdDomicilio", SqlDbType.Int),
                        new Campo<Int32>("IdUsuarioServidor", SqlDbType.Int),
                        new Campo<String>("PropiedadesJsonStr", SqlDbType.VarChar, Int32.MaxValue),
                    });
            }

            // GetCurrentMethod returns this constructor, so DeclaringType.Name yields "Receptor".
            // A subclass calling this constructor would still get "Receptor", because the lookup
            // follows where the constructor is declared, not the runtime type.
            Nombre = MethodBase.GetCurrentMethod().DeclaringType.Name;
        }

        /// <summary>
        /// Receptor adds no constraints, triggers, indexes or defaults beyond its column list.
        /// </summary>
        public override string ObtenerConstraintsTriggersIndicesDefaults()
        {
            return String.Empty;
        }
    }
    
    /// <summary>
    /// Every column here is an Int32: Id plus three Id-named columns. There is no Guid column, so
    /// ignorarCampos true leaves Id alone. No SQL is returned that ties IdReceptor or
    /// IdCredencialFTP to another table.
    /// </summary>
    public class ReceptorCredencialesFTP : Tabla
    {
        public ReceptorCredencialesFTP() : this(false)
        {

        }

        public ReceptorCredencialesFTP(bool ignorarCampos)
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
                        new Campo<Int32>("IdReceptor", SqlDbType.Int),
                        new Campo<Int32>("IdCredencialFTP", SqlDbType.Int),
                        new Campo<Int32>("IdUsuarioServidor", SqlDbType.Int),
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
    /// The full layout has ten columns: Id, Guid and eight data columns. ModoPasivo and Eliminado
    /// are the two Bit columns.
    /// </summary>
    public class ReceptorCredencialFTP : Tabla
    {
        public ReceptorCredencialFTP() : this(false)
        {

        }

        public ReceptorCredencialFTP(bool ignorarCampos)
        {
            Campos = new List<Campo>()
                    {
                        new Campo<Int32>("Id", SqlDbType.Int, 0,0, true, true),
                        new Campo<Guid>("Guid", SqlDbType.UniqueIdentifier),
                    };

            IgnorandoCampos = ignorarCampos;

            if (!ignorarCampos)
            {
                Campos.AddRange(new List<Campo>()
                    {
                        new Campo<String>("Url", SqlDbType.VarChar, 512),
                        new Campo<String>("Usuario", SqlDbType.VarChar, 100),
                        new Campo<String>("Contrasenia", SqlDbType.VarChar, 100),
                        new Campo<Boolean>("ModoPasivo", SqlDbType.Bit),
                        new Campo<Byte>("IdEstatus", SqlDbType.TinyInt),
                        new Campo<DateTime>("FechaActualizacion", SqlDbType.DateTime),
                        new Campo<Boolean>("Eliminado", SqlDbType.Bit),
                        new Campo<Int32>("IdUsuarioServidor", SqlDbType.Int),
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
    /// The full layout has three columns: Id, IdReceptor and Correo, sized 255. With ignorarCampos
    /// true only Id remains.
    /// </summary>
    public class Receptor_Correos : Tabla
    {
        public Receptor_Correos() : this(false)
        {

        }

        public Receptor_Correos(bool ignorarCampos)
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
                        new Campo<Int32>("IdReceptor", SqlDbType.Int),
                        new Campo<String>("Correo", SqlDbType.VarChar, 255),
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
    /// This is the only table in this file whose ObtenerConstraintsTriggersIndicesDefaults returns
    /// SQL. Its full layout holds fifteen columns, and RfcProvCertif and Leyenda are listed last.
    /// </summary>
    public class TimbreFiscalDigital : Tabla
    {
        public TimbreFiscalDigital() : this(false)
        {

        }

        public TimbreFiscalDigital(bool ignorarCampos)
        {
            Campos = new List<Campo>()
                    {
                        new Campo<Int32>("Id", SqlDbType.Int, 0,0, true, true),
                        new Campo<Guid>("Guid", SqlDbType.UniqueIdentifier),
                    };

            IgnorandoCampos = ignorarCampos;

            if (!ignorarCampos)
            {
                Campos.AddRange(new List<Campo>()
                    {
                        new Campo<String>("Version", SqlDbType.VarChar, 20),
                        new Campo<String>("UUID", SqlDbType.VarChar, 37),
                        new Campo<DateTime>("FechaTimbrado", SqlDbType.DateTime),
                        new Campo<String>("SelloSAT", SqlDbType.VarChar, 1024),
                        new Campo<String>("SelloCFD", SqlDbType.VarChar, 1024),
                        new Campo<String>("NoCertificadoSAT", SqlDbType.VarChar, 255),
                        new Campo<Byte>("IdEstatus", SqlDbType.TinyInt),
                        new Campo<DateTime>("FechaActualizacion", SqlDbType.DateTime),
                        new Campo<Boolean>("Eliminado", SqlDbType.Bit),
                        new Campo<Byte>("IdPAC", SqlDbType.TinyInt),
                        new Campo<Int32>("IdUsuarioServidor", SqlDbType.Int),
                        new Campo<String>("RfcProvCertif", SqlDbType.VarChar, 50),
                        new Campo<String>("Leyenda", SqlDbType.VarChar, 160),
                    });
            }

            Nombre = MethodBase.GetCurrentMethod().DeclaringType.Name;
        }

        public override string ObtenerConstraintsTriggersIndicesDefaults()
        {
            // Two ALTER TABLE statements give RfcProvCertif and Leyenda an empty-string default,
            // so an INSERT that leaves those columns out stores '' in them. The statements are
            // separated only by whitespace, which T-SQL accepts within a single batch.
            return @"
                ALTER TABLE [dbo].[TimbreFiscalDigital] ADD  DEFAULT ('') FOR [RfcProvCertif]

                ALTER TABLE [dbo].[TimbreFiscalDigital] ADD  DEFAULT ('') FOR [Leyenda]
            ";
        }
    }
    
    /// <summary>
    /// Address table whose full layout has seventeen columns: Id, Guid and fifteen data columns.
    /// </summary>
    public class Ubicacion : Tabla
    {
        public Ubicacion() : this(false)
        {

        }

        public Ubicacion(bool ignorarCampos)
        {
            Campos = new List<Campo>()
                    {
                        new Campo<Int32>("Id", SqlDbType.Int, 0,0, true, true),
                        new Campo<Guid>("Guid", SqlDbType.UniqueIdentifier),
                    };

            IgnorandoCampos = ignorarCampos;

            if (!ignorarCampos)
            {
                // NoExterior, NoInterior, Colonia, Localidad and Referencia are the only columns
                // in this file passed esNulleable: true. Calle, Municipio, Estado, Pais and
                // CodigoPostal are left without that flag.
                Campos.AddRange(new List<Campo>()
                    {
                        new Campo<String>("Calle", SqlDbType.VarChar, 512),
                        new Campo<String>("NoExterior", SqlDbType.VarChar, 50, esNulleable: true),
                        new Campo<String>("NoInterior", SqlDbType.VarChar, 50, esNulleable: true),
                        new Campo<String>("Colonia", SqlDbType.VarChar, 150, esNulleable: true),
                        new Campo<String>("Localidad", SqlDbType.VarChar, 150, esNulleable: true),
                        new Campo<String>("Referencia", SqlDbType.VarChar, 255, esNulleable: true),
                        new Campo<String>("Municipio", SqlDbType.VarChar, 150),
                        new Campo<String>("Estado", SqlDbType.VarChar, 50),
                        new Campo<String>("Pais", SqlDbType.VarChar, 50),
                        new Campo<String>("CodigoPostal", SqlDbType.VarChar, 10),
                        new Campo<Boolean>("EsFiscal", SqlDbType.Bit),
                        new Campo<Byte>("IdEstatus", SqlDbType.TinyInt),
                        new Campo<DateTime>("FechaActualizacion", SqlDbType.DateTime),
                        new Campo<Boolean>("Eliminado", SqlDbType.Bit),
                        new Campo<Int32>("IdUsuarioServidor", SqlDbType.Int),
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
    /// The full layout has ten columns. As in Receptor, the "Nombre" column, sized 50 here, is
    /// distinct from the inherited Nombre property, which ends up as "Usuario".
    /// </summary>
    public class Usuario : Tabla
    {
        public Usuario() : this(false)
        {

        }

        public Usuario(bool ignorarCampos)
        {
            Campos = new List<Campo>()
                    {
                        new Campo<Int32>("Id", SqlDbType.Int, 0,0, true, true),
                        new Campo<Guid>("Guid", SqlDbType.UniqueIdentifier),
                    };

            IgnorandoCampos = ignorarCampos;

            if (!ignorarCampos)
            {
                Campos.AddRange(new List<Campo>()
                    {
                        new Campo<String>("Nombre", SqlDbType.VarChar, 50),
                        new Campo<String>("Contrasenia", SqlDbType.VarChar, 20),
                        new Campo<String>("NombreCompleto", SqlDbType.VarChar, 255),
                        new Campo<Byte>("IdTipoUsuario", SqlDbType.TinyInt),
                        new Campo<Byte>("IdEstatus", SqlDbType.TinyInt),
                        new Campo<DateTime>("FechaActualizacion", SqlDbType.DateTime),
                        new Campo<Boolean>("Eliminado", SqlDbType.Bit),
                        new Campo<Int32>("IdUsuarioServidor", SqlDbType.Int),
                    });
            }

            Nombre = MethodBase.GetCurrentMethod().DeclaringType.Name;
        }

        public override string ObtenerConstraintsTriggersIndicesDefaults()
        {
            return String.Empty;
        }
    }
}
