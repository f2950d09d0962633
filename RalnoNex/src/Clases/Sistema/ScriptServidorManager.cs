/*
 * Keeps SQL Server databases in step with the schema the application expects and runs the
 * server-side jobs around them. A startup pass probes tables, columns and column lengths and
 * creates or alters only what differs. The probes go through the Consultar and Ejecutar overloads,
 * which open and close a connection around each query. Other paths create a LocalDB database from
 * a sqlcmd script, restore .bak files, back up and restore on RDS or full SQL Server, drop a
 * customer database, purge dated records, turn query results into INSERT scripts and upsert CRM
 * account links. UltimoError is static state that several of these paths overwrite, and
 * CrearRespaldo publishes its S3 object name through NombreArchivoRespaldoS3Actual.
 */
using VELDEVAN.Base;
using RalnoNex.Clases.POCOS;
using RalnoNex.Clases.POCOS.Servidor;
using RalnoNex.Clases.Servidor;
using RalnoNex.DAO;
using RalnoNex.Enums;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace RalnoNex.Clases.Sistema
{
    /// <summary>
    /// All members are static, nested classes included, so the properties below are process-wide
    /// values that background tasks and callers read and write alike.
    /// </summary>
    public static class ScriptServidorManager
    {
        /// <summary>
        /// Holds the .bak object name that CrearRespaldo last asked RDS to write: the database
        /// name, an underscore, a GUID without dashes and '.bak'. For database Tienda that is
        /// 'Tienda_' plus 32 hex digits plus '.bak'. It is set before the backup task is submitted,
        /// so it holds a name even when that backup later fails.
        /// </summary>
        public static string NombreArchivoRespaldoS3Actual { get; set; }
        /// <summary>
        /// Forwards to VELDEVAN.ScriptManager.IgnorarLogsQuerys, so setting it here also changes
        /// that shared flag. LlamarInterceptor reads it to decide whether to echo queries to the
        /// console while a debugger is attached.
        /// </summary>
        public static bool IgnorarLogsQuerys
        {
            get { return VELDEVAN.ScriptManager.IgnorarLogsQuerys; }
            set { VELDEVAN.ScriptManager.IgnorarLogsQuerys = value; }
        }
        /// <summary>
        /// Last error message written by CrearBDLocalViaScript, ProcesarBorrarBaseDeDatos or
        /// CompactarBD. Nothing here resets it, so it keeps the previous message after a later
        /// successful call.
        /// </summary>
        public static string UltimoError { get; set; }
        /// <summary>
        /// NLog logger for this class; the nested classes log through it as
        /// ScriptServidorManager.log.
        /// </summary>
        private static readonly NLog.Logger log = NLog.LogManager.GetCurrentClassLogger();

        #region BasedeDatos

        /// <summary>
        /// Chequeo de cambios en la Base de datos al iniciar RENDALOR
        /// </summary>
        public static async void ChecarCambiosBDInicioRENDALOR()
        {
            // The method is async void, so callers cannot await it and never see its exceptions;
            // the caller resumes at this first await while the work continues on a pool thread.
            // Each step probes the RENDALOR schema and changes it only when the probe calls for
            // it, so the pass can run at every start without repeating finished work.
            await Task.Run(() =>
            {
                // One try covers the whole pass. The first exception ends all remaining steps and
                // is only logged, so a failure early on leaves the later tables and columns
                // unchecked until the next start.
                try
                {
                    if (ExisteColumna("Comprobante", "IdUbicacionExpedicion", BaseDeDatos.RENDALOR))
                        Ejecutar($"alter table comprobante drop IdUbicacionExpedicion", BaseDeDatos.RENDALOR);
                    // The link table is created only when missing. A table that already exists is
                    // left as it is, even if its columns differ from this definition, and the same
                    // holds for every CREATE in this pass.
                    if (!ExisteTabla("EmisorUbicaciones", BaseDeDatos.RENDALOR))
                    {
                        Ejecutar($@"
                            CREATE TABLE [dbo].[EmisorUbicaciones](
	                            [Id] [int] IDENTITY(1,1) NOT NULL,
	                            [IdEmisor] [int] NOT NULL,
	                            [IdUbicacion] [int] NOT NULL,
	                            [IdUsuarioServidor] [int] NOT NULL,
                             CONSTRAINT [PK_EmisorUbicaciones] PRIMARY KEY CLUSTERED 
                            (
	                            [Id] ASC
                            )
                            ) ON [PRIMARY]

                        ", BaseDeDatos.RENDALOR);
                    }
                    // VerificarTablasCotizacion runs before the Cotizacion_Adjuntos check further
                    // down and creates that table itself, so on a fresh database the later CREATE
                    // is skipped.
                    VerificarTablasCotizacion();
                    if (!ExisteTabla("Receptor_Correos", BaseDeDatos.RENDALOR))
                    {
                        Ejecutar($@"
                           CREATE TABLE [dbo].[Receptor_Correos](
	                            [Id] [int] IDENTITY(1,1) NOT NULL,
	                            [IdReceptor] [int] NOT NULL,
	                            [Correo] [varchar](255) NOT NULL,
                             CONSTRAINT [PK_Receptor_Correos] PRIMARY KEY CLUSTERED 
                            (
	                            [Id] ASC
                            )
                            ) ON [PRIMARY]
                        ", BaseDeDatos.RENDALOR);
                    }
                    // After Receptor_Correos exists, the single correo column is dropped from
                    // Receptor. This code does not copy its values into the new table first.
                    if (ExisteColumna("Receptor", "correo", BaseDeDatos.RENDALOR))
                        Ejecutar($"alter table receptor drop column correo", BaseDeDatos.RENDALOR);
                    if (!ExisteTabla("Cotizacion_Adjuntos", BaseDeDatos.RENDALOR))
                    {
                        Ejecutar($@"
                            CREATE TABLE [dbo].[Cotizacion_Adjuntos](
	                        [Id] [int] IDENTITY(1,1) NOT NULL,
	                        [IdCotizacion] [int] NOT NULL,
	                        [RutaNombreArchivo] [varchar](512) NOT NULL,
	                        [Nombre] [varchar](255) NOT NULL,
                         CONSTRAINT [PK_Cotizacion_Adjuntos] PRIMARY KEY CLUSTERED 
                        (
	                        [Id] ASC
                        )
                        )
                        ", BaseDeDatos.RENDALOR);
                    }
                    if (!ExisteColumna("Usuario", "NombreCompleto", BaseDeDatos.RENDALOR))
                        Ejecutar($"alter table Usuario add NombreCompleto varchar(255)", BaseDeDatos.RENDALOR);

                    // Creates both FTP credential tables when they are missing; see
                    // VerificarTablasReceptorCredencialesFTP.
                    VerificarTablasReceptorCredencialesFTP();
                    // A NOT NULL column can only be added to a table with rows when it has a
                    // default, so existing comprobante rows get IdEstatusComprobante 0.
                    if (!ExisteColumna("comprobante", "IdEstatusComprobante", BaseDeDatos.RENDALOR))
                        Ejecutar($"alter table comprobante add IdEstatusComprobante tinyint not null default 0", BaseDeDatos.RENDALOR);
                    

                    if (!ExisteTabla("Comprobante_Cotizacion", BaseDeDatos.RENDALOR))
                    {
                        Ejecutar($@"
                            CREATE TABLE [dbo].[Comprobante_Cotizacion](
	                            [Id] [int] IDENTITY(1,1) NOT NULL,
	                            [IdComprobante] [int] NOT NULL,
	                            [IdCotizacion] [int] NOT NULL,
	                            [IdUsuarioServidor] [int] NOT NULL,
                             CONSTRAINT [PK_Comprobante_Cotizacion] PRIMARY KEY CLUSTERED 
                            (
	                            [Id] ASC
                            )
                            ) ON [PRIMARY]

                        ", BaseDeDatos.RENDALOR);
                    }

                    if (!ExisteTabla("CFDIProveedor", BaseDeDatos.RENDALOR))
                    {
                        Ejecutar($@"
                           CREATE TABLE [dbo].[CFDIProveedor](
	                       [Id] [int] IDENTITY(1,1) NOT NULL,
	                        [Guid] [varchar](38) NOT NULL,
	                        [IdEmisor] [int] NOT NULL,
	                        [RFCEmisor] [varchar](50) NOT NULL,
	                        [NombreProveedor] [varchar](512) NOT NULL,
	                        [RFCProveedor] [varchar](50) NOT NULL,
	                        [Serie] [varchar](10) NULL,
	                        [Folio] [varchar](20) NULL,
	                        [Fecha] [datetime] NOT NULL,
	                        [SubTotal] [decimal](18, 4) NOT NULL,
	                        [Total] [decimal](18, 4) NOT NULL,
	                        [IdTipoDeComprobante] [tinyint] NOT NULL,
	                        [FolioFiscal] [varchar](37) NULL,
	                        [IdEstatus] [tinyint] NOT NULL,
	                        [FechaActualizacion] [datetime] NOT NULL,
	                        [Eliminado] [bit] NOT NULL,
	                        [IdTipoDocumento] [tinyint] NOT NULL,
	                        [XmlTimbrado] [varchar](max) NULL,
	                        [FechaCancelacion] [datetime] NOT NULL,
	                        [Observaciones] [varchar](255) NULL,
	                        [IdUsuarioServidor] [int] NOT NULL,
	                        [IdEstatusCFDIProveedor] [tinyint] NOT NULL,
                         CONSTRAINT [PK_CFDIProveedor] PRIMARY KEY CLUSTERED 
                        (
	                        [Id] ASC
                        )
                        ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]

                        ", BaseDeDatos.RENDALOR);
                    }

                    // Reads the declared type of Comprobante.LugarExpedicion. An empty result,
                    // meaning the column is absent, leaves the schema untouched.
                    var dt = Consultar(@$"SELECT DATA_TYPE 
                                                FROM INFORMATION_SCHEMA.COLUMNS
                                                WHERE 
                                                     TABLE_NAME = 'Comprobante' AND 
                                                     COLUMN_NAME = 'LugarExpedicion'", BaseDeDatos.RENDALOR);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        // The type name is trimmed and upper-cased before the comparison, so 'int'
                        // passes. 'varchar' becomes 'VARCHAR', differs from 'INT' and triggers the
                        // change to int not null, which SQL Server applies only if every stored
                        // value converts and none is NULL.
                        if (dt.Rows[0]["DATA_TYPE"].ToString().ToUpper().Trim() != "INT")
                        {
                            Ejecutar($@"alter table comprobante alter column LugarExpedicion int not null ", BaseDeDatos.RENDALOR);
                        }
                    }


                    // ColumnaLongitud returns CHARACTER_MAXIMUM_LENGTH, or -1 when the column is
                    // not found, and each check here only widens. A SelloCFD of varchar(255) gives
                    // 255 < 1024 and becomes varchar(1024); one already at 1024 or wider is left
                    // alone. Each probe gets its own new SqlConnection, which Consultar opens and
                    // closes.
                    if (ColumnaLongitud("timbrefiscaldigital", "SelloCFD", new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR))) < 1024)
                        Ejecutar($"alter table timbrefiscaldigital alter column SelloCFD varchar(1024) not null", BaseDeDatos.RENDALOR);

                    if (ColumnaLongitud("timbrefiscaldigital", "NoCertificadoSAT", new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR))) < 255)
                        Ejecutar($"alter table timbrefiscaldigital alter column NoCertificadoSAT varchar(255)", BaseDeDatos.RENDALOR);

                    if (ColumnaLongitud("Comprobante", "NoCertificado", new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR))) < 255)
                        Ejecutar($"alter table Comprobante alter column NoCertificado varchar(255) null", BaseDeDatos.RENDALOR);

                    if (ColumnaLongitud("Comprobante", "Sello", new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR))) < 512)
                        Ejecutar($"alter table Comprobante alter column Sello varchar(512)", BaseDeDatos.RENDALOR);

                    // The Ubicacion address columns are raised to 50 or 512 characters only when
                    // shorter; a column already wider keeps its size.
                    if (ColumnaLongitud("Ubicacion", "NoExterior", new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR))) < 50)
                        Ejecutar($"alter table Ubicacion alter column NoExterior varchar(50) null", BaseDeDatos.RENDALOR);

                    if (ColumnaLongitud("Ubicacion", "NoInterior", new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR))) < 50)
                        Ejecutar($"alter table Ubicacion alter column NoInterior varchar(50) null", BaseDeDatos.RENDALOR);

                    if (ColumnaLongitud("Ubicacion", "Calle", new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR))) < 512)
                        Ejecutar($"alter table Ubicacion alter column Calle varchar(512) not null", BaseDeDatos.RENDALOR);

                    // A column that is already varchar(max) reports -1 here. -1 < 8000 holds, so
                    // the alter to varchar(max) is issued again on every start and leaves the type
                    // as it was.
                    if (ColumnaLongitud("Concepto", "Descripcion", new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR))) < 8000)
                        Ejecutar($@"alter table concepto  alter column Descripcion varchar(max) not null", BaseDeDatos.RENDALOR);


                    // The default('') lets this NOT NULL column be added to a table that already
                    // holds rows.
                    if (!ExisteColumna("comprobante", "XmlComprobanteCancelacion", BaseDeDatos.RENDALOR))
                        Ejecutar($@"alter table[dbo].[Comprobante] add XmlComprobanteCancelacion varchar(max) not null default('')", BaseDeDatos.RENDALOR);

                    // Existing comprobante rows receive UsoCFDI 'P01' through the default.
                    if (!ExisteColumna("comprobante", "UsoCFDI", BaseDeDatos.RENDALOR))
                        Ejecutar($"alter table comprobante add UsoCFDI varchar(20) not null default('P01')", BaseDeDatos.RENDALOR);

                    // A PagosPagoDoctoRelacionado that lacks Serie or TipoCambio is dropped
                    // together with its rows, so the block below recreates it in the current
                    // shape. The drop must come before that block so its existence check finds the
                    // table missing.
                    if (ExisteTabla("PagosPagoDoctoRelacionado", BaseDeDatos.RENDALOR))
                    {
                        if (!ExisteColumna("PagosPagoDoctoRelacionado", "Serie", BaseDeDatos.RENDALOR) || !ExisteColumna("PagosPagoDoctoRelacionado", "TipoCambio", BaseDeDatos.RENDALOR))
                        {
                            Ejecutar($"drop table PagosPagoDoctoRelacionado", BaseDeDatos.RENDALOR);
                        }
                    }

                    // The table is created without PropiedadesJsonStr and XmlCFDI.
                    // ChecarIntegridadBDSEFEL, called last, adds both through its guarded closing
                    // script.
                    if (!ExisteTabla("PagosPagoDoctoRelacionado", BaseDeDatos.RENDALOR))
                    {
                        Ejecutar($@"CREATE TABLE [dbo].[PagosPagoDoctoRelacionado](
                                    [Id][int] IDENTITY(1, 1) NOT NULL,
                                    [Guid][uniqueidentifier] NOT NULL,
                                    [IdPagosPago][int] NOT NULL,
                                    [IdDocumento][varchar](37) NOT NULL,
                                    [Serie] varchar(20) not null,
									[Folio] varchar(20) not null,
                                    [MetodoDePago][varchar](10) NOT NULL,
                                    [Moneda][varchar](10) NOT NULL,
                                    [TipoCambio][decimal](18, 4) NOT NULL,
                                    [Total][decimal](18, 4) NOT NULL,
                                    [FechaActualizacion][datetime] NOT NULL,
                                    [NumParcialidad][int] NOT NULL,
                                    [ImpSaldoAnt][decimal](18, 4) NOT NULL,
                                    [ImpPagado][decimal](18, 4) NOT NULL,
                                    [ImpSaldoInsoluto][decimal](18, 4) NOT NULL,
                                    [Eliminado][bit] NOT NULL,
                                    [IdEstatus][tinyint] NOT NULL                                    
                                 CONSTRAINT[PK_PagosPagoDoctoRelacionado] PRIMARY KEY CLUSTERED
                                (
                                    [Id] ASC
                                )
                                ) ON[PRIMARY]", BaseDeDatos.RENDALOR);

                    }

                    // The second, older set of checks runs last because its closing script adds
                    // columns to tables this pass may have just created.
                    ChecarIntegridadBDSEFEL();
                }
                catch (Exception ex)
                {
                    // The failure is only logged; the caller of this async void method is never
                    // told.
                    log.Error("Error en función ChecarBDInicio", ex);
                }
            });

        }

        /// <summary>
        /// Pasa rutaScript del script con el DAO
        /// </summary>
        /// <param name="carpetaDAO">Destino creación bd</param>
        /// <param name="rutaScript">Ruta del script a ejecutar</param>
        /// <param name="baseDatos">Nombre de la base de datos</param>
        /// <returns></returns>
        public static bool CrearBDLocalViaScript(string carpetaDAO, string rutaScript, string baseDatos)
        {
            // Everything is staged under the Temporal folder of the current path: the rewritten
            // .sql, a .bat that runs sqlcmd on it, and BitacoraRestauracion.txt with sqlcmd's
            // output.
            string rutaTemporal = Utilerias.ObtenerRutaActual() + "\\Temporal";
            string rutaScriptTemporal = $"{rutaTemporal}\\scriptCREARBD.sql";
            string rutaCMDScript = $"{rutaTemporal}\\scriptCREARBD.bat";
            // The source script is read in full before the try, so a missing or unreadable
            // rutaScript throws to the caller instead of producing false.
            string contenidoScript = File.ReadAllText(rutaScript);

            // Progress is written both to NLog and to the fixed ErrorNoControlado.log file.
            // AppendAllText creates that file when it is absent, but its folder must already
            // exist.
            UtileriasNetX.VerificarExistenciaErrorNoControladoLog();
            File.AppendAllText($@"C:\RENDALOR\POS\ErrorNoControlado.log", $"Entra a crear bd via script{Environment.NewLine}");
            log.Info($"Entra a crear bd via script");

            // Each '{RutaDAO}' placeholder becomes carpetaDAO, so a script line naming
            // '{RutaDAO}\SEFELPOS.MDF' run with carpetaDAO 'C:\App\DAO' points at
            // C:\App\DAO\SEFELPOS.MDF.
            contenidoScript = contenidoScript.Replace("{RutaDAO}", carpetaDAO);

            // Files left from an earlier run are deleted first, so neither the script nor the
            // batch file can carry old content.
            if (File.Exists(rutaScriptTemporal))
                File.Delete(rutaScriptTemporal);
            if (File.Exists(rutaCMDScript))
                File.Delete(rutaCMDScript);

            File.WriteAllText(rutaScriptTemporal, contenidoScript);

            // LocalDB is probed, and rebuilt if unreachable, before sqlcmd tries to connect to
            // (localdb)\MSSQLLocalDB.
            VerificarLocalDBCorrecto();
            bool flagCrearConScript = false;
            try
            {
                string ejecutarQueryScript = string.Empty;

                // The plain SQLCMD name is replaced at once by the full path under the 110 tools
                // folder, so sqlcmd must be installed there. -i feeds the rewritten script, -o
                // sends sqlcmd's messages to BitacoraRestauracion.txt instead of the console, and
                // -I turns quoted identifiers on.
                string rutaSqlCMD = "SQLCMD";
                rutaSqlCMD = @"""C:\Program Files\Microsoft SQL Server\110\Tools\Binn\SQLCMD.exe""";
                ejecutarQueryScript += @$"{rutaSqlCMD} -S (localdb)\MSSQLLocalDB -i ""{rutaScriptTemporal}"" -o ""{rutaTemporal}\BitacoraRestauracion.txt"" -I";

                File.WriteAllText(rutaCMDScript, ejecutarQueryScript);


                string salida = string.Empty;
                // The batch starts without the shell so its standard output can be redirected. The
                // output is read once the process has exited, then logged and appended to the log
                // file.
                ProcessStartInfo processInfo = new ProcessStartInfo($@"""{rutaTemporal}\scriptCREARBD.bat""")
                {
                    Verb = "runas",
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    RedirectStandardOutput = true
                };
                var proceso = Process.Start(processInfo);
                if (proceso != null && !proceso.HasExited)
                    proceso.WaitForExit();

                while (!proceso.StandardOutput.EndOfStream)
                {
                    salida += proceso.StandardOutput.ReadLine()+ Environment.NewLine;
                }
                log.Info("Resultado exec scriptcrearbd.bat:" + salida);
                File.AppendAllText($@"C:\RENDALOR\POS\ErrorNoControlado.log", "Resultado exec scriptcrearbd.bat:" + salida + Environment.NewLine);


                File.AppendAllText($@"C:\RENDALOR\POS\ErrorNoControlado.log", $"Pasa ejecutar script{Environment.NewLine}");


                // The result depends only on whether the database file now exists in carpetaDAO:
                // present gives true, absent gives false. The doubled backslash in the verbatim
                // string yields paths such as C:\App\DAO\\SEFELPOS.MDF, which Windows resolves as
                // if there were one separator.
                if (File.Exists(carpetaDAO + @"\\" + baseDatos + ".MDF"))
                {
                    UltimoError = $"No se creó la base de datos, favor de revisar la bitácora en '{Utilerias.ObtenerRutaActual()}\\Temporal\\BitacoraRestauracion.txt'";
                    log.Warn(UltimoError);

                    flagCrearConScript = true;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                // File and process failures end here: the message goes to UltimoError, NLog and
                // the log file, framed by a timestamp line, and the method returns false.
                log.Error($"Error al CrearBD por Script:" + ex.Message, ex);
                UltimoError = ex.Message;
                File.AppendAllText($@"C:\RENDALOR\POS\ErrorNoControlado.log", $"----------------[{DateTime.Now.ToString()}]--------------{Environment.NewLine}");
                File.AppendAllText($@"C:\RENDALOR\POS\ErrorNoControlado.log", $"Error al CrearBD por Script:" + ex.Message + Environment.NewLine);
                flagCrearConScript = false;

            }

            return flagCrearConScript;
        }

        /// <summary>
        /// Probes the default LocalDB instance with a trivial query on master and a 10-second
        /// connect timeout. If anything throws, it rebuilds the instance with sqllocaldb stop,
        /// delete, create and start and then waits five seconds. Errors during the rebuild are only
        /// logged, so the caller continues either way and meets any remaining problem at its own
        /// connection.
        /// </summary>
        private static void VerificarLocalDBCorrecto()
        {
            var conexionOK = true;
            try
            {
                string consulta = @"
                     
                          SELECT top 1 name FROM master.dbo.sysdatabases                          
                       
                    ";
                Ejecutar(consulta, new SqlConnection("Data Source=(LocalDB)\\MSSQLLocalDB;Initial Catalog=master;Integrated Security=True;Connect Timeout=10"));

            }
            catch 
            {
                conexionOK = false;

            }

            if (!conexionOK)
            {
                try
                {
                    string rutaCMDScript = Utilerias.ObtenerRutaActual() + "\\Temporal" + "\\recrearMSSQLLocalDB.bat";
                    string contenidoBat = string.Empty;
                    contenidoBat += $"sqllocaldb stop MSSQLLocalDB" + Environment.NewLine;
                    contenidoBat += $"sqllocaldb delete MSSQLLocalDB" + Environment.NewLine;
                    contenidoBat += $"sqllocaldb create MSSQLLocalDB" + Environment.NewLine;
                    contenidoBat += $"sqllocaldb start MSSQLLocalDB" + Environment.NewLine;
                    // The pause after the start gives the new instance a moment before the next
                    // connection attempt.
                    contenidoBat += $"timeout 5 >nul" + Environment.NewLine;

                    log.Warn($"Localdb es inaccesible, intentando recrear localdb");


                    File.WriteAllText(rutaCMDScript, contenidoBat);

                    // The rebuild batch is started with the runas verb, and this method blocks
                    // until it exits.
                    ProcessStartInfo processInfo = new ProcessStartInfo($@"""{rutaCMDScript}""")
                    {
                        Verb = "runas"
                    };

                    var proceso = Process.Start(processInfo);
                    if (proceso != null && !proceso.HasExited)
                        proceso.WaitForExit();
                }
                catch(Exception ex)
                {
                    log.Error($"Error al intentar recrear la instancia MSSQLLocalDB de sqllocaldb", ex);

                }
            }
        }

        /// <summary>
        /// Creates the receptor-to-credential link table and the credential table, each only when
        /// absent. The names differ only in Credenciales versus Credencial, so each needs its own
        /// check.
        /// </summary>
        private static void VerificarTablasReceptorCredencialesFTP()
        {
            if (!ExisteTabla("ReceptorCredencialesFTP", BaseDeDatos.RENDALOR))
            {
                Ejecutar($@"
                          CREATE TABLE [dbo].[ReceptorCredencialesFTP](
	                        [Id] [int] IDENTITY(1,1) NOT NULL,
	                        [IdReceptor] [int] NOT NULL,
	                        [IdCredencialFTP] [int] NOT NULL,
	                        [IdUsuarioServidor] [int] NOT NULL,
                         CONSTRAINT [PK_ReceptorCredencialesFTP] PRIMARY KEY CLUSTERED 
                        (
	                        [Id] ASC
                        )
                        ) ON [PRIMARY]

                        ", BaseDeDatos.RENDALOR);

            }

            if (!ExisteTabla("ReceptorCredencialFTP", BaseDeDatos.RENDALOR))
            {
                Ejecutar($@"                         
                        CREATE TABLE [dbo].[ReceptorCredencialFTP](
	                        [Id] [int] IDENTITY(1,1) NOT NULL,
	                        [Guid] [varchar](38) NOT NULL,
	                        [Url] varchar(512) NOT NULL,
	                        [Usuario] [varchar](100) NOT NULL,
	                        [Contrasenia] [varchar](100) NULL,
	                        [ModoPasivo] [bit] not NULL,
	                        [IdEstatus] [tinyint] NOT NULL,
	                        [FechaActualizacion] [datetime] NOT NULL,
	                        [Eliminado] [bit] NOT NULL,
	                        [IdUsuarioServidor] [int] NOT NULL,
                         CONSTRAINT [PK_ReceptorCredencialFTP] PRIMARY KEY CLUSTERED 
                        (
	                        [Id] ASC
                        )
                        ) ON [PRIMARY]
                        ", BaseDeDatos.RENDALOR);

            }
        }

        /// <summary>
        /// Creates each quotation table that is missing, with one ExisteTabla check per table. The
        /// scripts declare no foreign keys, so the order of creation does not matter, and tables
        /// found to exist are not altered.
        /// </summary>
        private static void VerificarTablasCotizacion()
        {
            if (!ExisteTabla("Cotizacion", BaseDeDatos.RENDALOR))
            {
                Ejecutar($@"
                           CREATE TABLE [dbo].[Cotizacion](
	                        [Id] [int] IDENTITY(1,1) NOT NULL,
	                        [Guid] [varchar](38) NOT NULL,
	                        [IdEmisor] [int] NOT NULL,
	                        [IdReceptor] [int] NOT NULL,
	                        [IdImpuestoCot] [int] NOT NULL,
	                        [Folio] [int] NOT NULL,
	                        [Fecha] [datetime] NOT NULL,
	                        [FechaVencimiento] [datetime] NOT NULL,
	                        [FormaDePago] [tinyint] NOT NULL,
	                        [SubTotal] [decimal](18, 4) NOT NULL,
	                        [Descuento] [decimal](18, 4) NOT NULL,
	                        [DescuentoSpecified] [bit] NOT NULL,
	                        [MotivoDescuento] [varchar](255) NULL,
	                        [TipoCambio] [decimal](18, 0) NOT NULL,
	                        [Moneda] [tinyint] NOT NULL,
	                        [Total] [decimal](18, 4) NOT NULL,
	                        [IdTipoDeComprobante] [tinyint] NOT NULL,
	                        [LugarExpedicion] [int] NOT NULL,
	                        [IdTipoDocumento] [tinyint] NOT NULL,
	                        [FechaCancelacion] [datetime] NOT NULL,
	                        [Observaciones] [varchar](255) NULL,
	                        [IdEstatusCotizacion] [tinyint] NOT NULL,
	                        [IdEstatus] [tinyint] NOT NULL,
	                        [FechaActualizacion] [datetime] NOT NULL,
	                        [Eliminado] [bit] NOT NULL,
	                        [IdUsuarioServidor] [int] NOT NULL,
	                        [NumCtaPago] [varchar](20) NULL,
	                        [MetodoDePago] [tinyint] NOT NULL,
                         CONSTRAINT [PK_Cotizacion] PRIMARY KEY CLUSTERED 
                        (
	                        [Id] ASC
                        )
                        ) ON [PRIMARY]
                        ", BaseDeDatos.RENDALOR);

            }
            if (!ExisteTabla("Cotizacion_Adjuntos", BaseDeDatos.RENDALOR))
            {
                Ejecutar($@"
                           CREATE TABLE [dbo].[Cotizacion_Adjuntos](
	                        [Id] [int] IDENTITY(1,1) NOT NULL,
	                        [IdCotizacion] [int] NOT NULL,
	                        [RutaNombreArchivo] [varchar](512) NOT NULL,
	                        [Nombre] [varchar](255) NOT NULL,
                         CONSTRAINT [PK_Cotizacion_Adjuntos] PRIMARY KEY CLUSTERED 
                        (
	                        [Id] ASC
                        )
                        ) ON [PRIMARY]
                        ", BaseDeDatos.RENDALOR);

            }
            if (!ExisteTabla("Cotizacion_ConceptoCot", BaseDeDatos.RENDALOR))
            {
                Ejecutar($@"
                          CREATE TABLE [dbo].[Cotizacion_ConceptoCot](
	                        [Id] [int] IDENTITY(1,1) NOT NULL,
	                        [IdCotizacion] [int] NOT NULL,
	                        [IdConceptoCot] [int] NOT NULL,
	                        [IdUsuarioServidor] [int] NOT NULL,
                         CONSTRAINT [PK_CotizacionConcepto] PRIMARY KEY CLUSTERED 
                        (
	                        [Id] ASC
                        )
                        ) ON [PRIMARY]
                        ", BaseDeDatos.RENDALOR);

            }
            if (!ExisteTabla("Pedido_Cotizacion", BaseDeDatos.RENDALOR))
            {
                Ejecutar($@"
                          CREATE TABLE [dbo].[Pedido_Cotizacion](
	                        [Id] [int] IDENTITY(1,1) NOT NULL,
	                        [IdPedido] [int] NOT NULL,
	                        [IdCotizacion] [int] NOT NULL,
	                        [IdUsuarioServidor] [int] NOT NULL,
                         CONSTRAINT [PK_Pedido_Cotizacion] PRIMARY KEY CLUSTERED 
                        (
	                        [Id] ASC
                        )
                        ) ON [PRIMARY]
                        ", BaseDeDatos.RENDALOR);

            }
            if (!ExisteTabla("ConceptoCot", BaseDeDatos.RENDALOR))
            {
                Ejecutar($@"
                          CREATE TABLE [dbo].[ConceptoCot](
	                        [Id] [int] IDENTITY(1,1) NOT NULL,
	                        [Guid] [varchar](38) NOT NULL,
	                        [Cantidad] [decimal](18, 4) NOT NULL,
	                        [Importe] [decimal](18, 4) NOT NULL,
	                        [Descripcion] [varchar](255) NOT NULL,
	                        [NoIdentificacion] [varchar](20) NOT NULL,
	                        [Unidad] [varchar](20) NOT NULL,
	                        [ValorUnitario] [decimal](18, 4) NOT NULL,
	                        [IdEstatus] [tinyint] NOT NULL,
	                        [FechaActualizacion] [datetime] NOT NULL,
	                        [Eliminado] [bit] NOT NULL,
	                        [TasaDescuento] [decimal](18, 4) NOT NULL,
	                        [IdUsuarioServidor] [int] NOT NULL,
                         CONSTRAINT [PK_ConceptoCot] PRIMARY KEY CLUSTERED 
                        (
	                        [Id] ASC
                        )
                        ) ON [PRIMARY]
                        ", BaseDeDatos.RENDALOR);

                // These defaults are added only right after ConceptoCot is created. Eliminado is a
                // bit, so its -1 default is stored as 1, since any nonzero value converts to bit
                // 1.
                Ejecutar(@$"ALTER TABLE [dbo].[ConceptoCot] ADD  CONSTRAINT [DF_Cotizacion_Eliminado]  DEFAULT ((-1)) FOR [Eliminado]", BaseDeDatos.RENDALOR);
                Ejecutar(@$"ALTER TABLE [dbo].[ConceptoCot] ADD  CONSTRAINT [DF_Cotizacion_TasaDescuento]  DEFAULT ((0)) FOR [TasaDescuento]", BaseDeDatos.RENDALOR);
            }
            if (!ExisteTabla("ConceptoCotTasaImpuesto", BaseDeDatos.RENDALOR))
            {
                Ejecutar($@"
                          CREATE TABLE [dbo].[ConceptoCotTasaImpuesto](
	                        [Id] [int] IDENTITY(1,1) NOT NULL,
	                        [IdConceptoCot] [int] NOT NULL,
	                        [IdTipoImpuesto] [tinyint] NOT NULL,
	                        [Tasa] [decimal](18, 4) NOT NULL,
	                        [IdUsuarioServidor] [int] NOT NULL,
                         CONSTRAINT [PK_ConceptoCotTasaImpuesto] PRIMARY KEY CLUSTERED 
                        (
	                        [Id] ASC
                        )
                        ) ON [PRIMARY]
                        ", BaseDeDatos.RENDALOR);

            }

            if (!ExisteTabla("ImpuestoCot", BaseDeDatos.RENDALOR))
            {
                Ejecutar($@"
                          CREATE TABLE [dbo].[ImpuestoCot](
	                        [Id] [int] IDENTITY(1,1) NOT NULL,
	                        [Guid] [varchar](38) NOT NULL,
	                        [TotalImpuestosRetenidos] [decimal](18, 2) NOT NULL,
	                        [TotalImpuestosRetenidosSpecified] [bit] NOT NULL,
	                        [TotalImpuestosTrasladados] [decimal](18, 2) NOT NULL,
	                        [TotalImpuestosTrasladadosSpecified] [bit] NOT NULL,
	                        [IdEstatus] [tinyint] NOT NULL,
	                        [FechaActualizacion] [datetime] NOT NULL,
	                        [Eliminado] [bit] NOT NULL,
	                        [IdUsuarioServidor] [int] NOT NULL,
                         CONSTRAINT [PK_ImpuestoCot] PRIMARY KEY CLUSTERED 
                        (
	                        [Id] ASC
                        )
                        ) ON [PRIMARY]
                        ", BaseDeDatos.RENDALOR);

            }
            if (!ExisteTabla("ImpuestoCot_ImpuestoCotRetencione", BaseDeDatos.RENDALOR))
            {
                Ejecutar($@"
                          CREATE TABLE [dbo].[ImpuestoCot_ImpuestoCotRetencione](
	                        [Id] [int] IDENTITY(1,1) NOT NULL,
	                        [IdImpuestoCot] [int] NOT NULL,
	                        [IdImpuestoCotRetencion] [int] NOT NULL,
	                        [IdUsuarioServidor] [int] NOT NULL,
                         CONSTRAINT [PK_ImpuestoCotRetenciones] PRIMARY KEY CLUSTERED 
                        (
	                        [Id] ASC
                        )
                        ) ON [PRIMARY]
                        ", BaseDeDatos.RENDALOR);

            }
            if (!ExisteTabla("ImpuestoCot_ImpuestoCotTraslado", BaseDeDatos.RENDALOR))
            {
                Ejecutar($@"
                          CREATE TABLE [dbo].[ImpuestoCot_ImpuestoCotTraslado](
	                        [Id] [int] IDENTITY(1,1) NOT NULL,
	                        [IdImpuestoCot] [int] NOT NULL,
	                        [IdImpuestoCotTraslado] [int] NOT NULL,
	                        [IdUsuarioServidor] [int] NOT NULL,
                         CONSTRAINT [PK_ImpuestoCotTraslados] PRIMARY KEY CLUSTERED 
                        (
	                        [Id] ASC
                        )
                        ) ON [PRIMARY]
                        ", BaseDeDatos.RENDALOR);

            }

            if (!ExisteTabla("ImpuestoCotRetencion", BaseDeDatos.RENDALOR))
            {
                Ejecutar($@"
                          CREATE TABLE [dbo].[ImpuestoCotRetencion](
	                        [Id] [int] IDENTITY(1,1) NOT NULL,
	                        [Guid] [varchar](38) NOT NULL,
	                        [Importe] [decimal](18, 4) NOT NULL,
	                        [IdTipoImpuesto] [tinyint] NOT NULL,
	                        [IdEstatus] [tinyint] NOT NULL,
	                        [FechaActualizacion] [datetime] NOT NULL,
	                        [Eliminado] [bit] NOT NULL,
	                        [IdUsuarioServidor] [int] NOT NULL,
                         CONSTRAINT [PK_ImpuestoCotRetencion] PRIMARY KEY CLUSTERED 
                        (
	                        [Id] ASC
                        )
                        ) ON [PRIMARY]
                        ", BaseDeDatos.RENDALOR);

            }

            if (!ExisteTabla("ImpuestoCotTraslado", BaseDeDatos.RENDALOR))
            {
                Ejecutar($@"
                          CREATE TABLE [dbo].[ImpuestoCotTraslado](
	                        [Id] [int] IDENTITY(1,1) NOT NULL,
	                        [Guid] [varchar](38) NOT NULL,
	                        [Importe] [decimal](18, 4) NOT NULL,
	                        [Tasa] [decimal](18, 4) NOT NULL,
	                        [IdTipoImpuesto] [tinyint] NOT NULL,
	                        [IdEstatus] [tinyint] NOT NULL,
	                        [FechaActualizacion] [datetime] NOT NULL,
	                        [Eliminado] [bit] NOT NULL,
	                        [IdUsuarioServidor] [int] NOT NULL,
                         CONSTRAINT [PK_ImpuestoCotTraslado] PRIMARY KEY CLUSTERED 
                        (
	                        [Id] ASC
                        )
                        ) ON [PRIMARY]
                        ", BaseDeDatos.RENDALOR);

            }

        }

        /// <summary>
        /// Runs a multi-batch script in one transaction. The text is split at each line that starts
        /// with GO, in any case, and each non-empty piece runs in order on the same connection and
        /// transaction: 'A\nGO\nB' gives the pieces 'A\n' and '\nB'. A SqlException in any piece
        /// rolls back the earlier ones. Every failure inside the try is rethrown wrapped in 'Error
        /// al ejecutar el script en el servidor:', and the connection is closed in all cases.
        /// </summary>
        public static void ExecuteSqlScript(SqlConnection connection, string sql)
        {
            var regex = new Regex("^GO", RegexOptions.Multiline | RegexOptions.IgnoreCase);
            var sqlStatements = regex.Split(sql);

            // The whole script is written to the console on every call, whether a debugger is
            // attached or not.
            Console.WriteLine("Ultimo:" + sql);

            if (!LlamarInterceptor(connection.ConnectionString, sql))
                return;

            try
            {
                connection.Open();
                var transaction = connection.BeginTransaction();
                using (var command = connection.CreateCommand())
                {
                    command.Connection = connection;
                    command.Transaction = transaction;
                    foreach (var statement in sqlStatements)
                    {
                        // A script that begins with GO yields an empty first piece. It is skipped
                        // because a command with empty text cannot run.
                        if (statement.Length > 0)
                        {
                            command.CommandText = statement;
                            command.CommandType = CommandType.Text;
                            try
                            {
                                command.ExecuteNonQuery();
                            }
                            catch (SqlException ex)
                            {
                                Console.WriteLine(ex.Message);
                                transaction.Rollback();
                                throw;
                            }
                        }
                    }
                }
                // The commit is reached only after every piece has succeeded.
                transaction.Commit();
            }
            catch (Exception ex)
            {
                throw new Exception("Error al ejecutar el script en el servidor:" + ex.Message, ex);
            }
            finally
            {
                connection.Close();
            }
        }
        /// <summary>
        /// Asks INFORMATION_SCHEMA.TABLES for the name in any schema and converts the single 1/0
        /// cell to a bool. Errors are logged and rethrown as a new exception carrying the table
        /// name and the caught message.
        /// </summary>
        public static bool ExisteTabla(string nombreTabla, SqlConnection connx)
        {
            try
            {
                return Convert.ToInt32(Consultar($@"select case when exists((select * from information_schema.tables where table_name = '{nombreTabla}')) then 1 else 0 end", connx).Rows[0][0]) == 1;
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Error al tratar de comprobar si existe la tabla {0}", nombreTabla), ex);
                throw new Exception(string.Format("Error al tratar de comprobar si existe la tabla {0}:'{1}'", nombreTabla, ex.Message));
            }

        }
        /// <summary>
        /// Same probe as the SqlConnection overload; the connection comes from BDManager for the
        /// named database.
        /// </summary>
        public static bool ExisteTabla(string nombreTabla, BaseDeDatos baseDeDatos)
        {
            try
            {
                return Convert.ToInt32(Consultar($@"select case when exists((select * from information_schema.tables where table_name = '{nombreTabla}')) then 1 else 0 end", baseDeDatos).Rows[0][0]) == 1;
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Error al tratar de comprobar si existe la tabla {0}", nombreTabla), ex);
                throw new Exception(string.Format("Error al tratar de comprobar si existe la tabla {0}:'{1}'", nombreTabla, ex.Message));
            }
        }
        /// <summary>
        /// Looks the column up in sys.columns through the table's OBJECT_ID. For a missing table
        /// OBJECT_ID gives NULL, nothing matches, and the result is false rather than an error.
        /// Name matching follows the database collation, so under a case-insensitive collation
        /// 'comprobante' finds Comprobante.
        /// </summary>
        public static bool ExisteColumna(string nombreTabla, string nombreColumna, BaseDeDatos baseDeDatos)
        {
            try
            {
                return Convert.ToInt32(Consultar($"select case when exists(select * from sys.columns where Name = N'" + nombreColumna + "' and Object_ID = Object_ID(N'" + nombreTabla + "')) then 1 else 0 end", baseDeDatos).Rows[0][0]) == 1;
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Error al tratar de comprobar si existe la columna {1} de la tabla {0}", nombreTabla, nombreColumna), ex);

                throw new Exception(string.Format("Error al tratar de comprobar si existe la tabla {0}{2}:'{1}'", nombreTabla, ex.Message, nombreColumna));
            }

        }
        /// <summary>
        /// Checks sys.indexes for an index with that name on dbo.{table}; tables in other schemas
        /// are not found.
        /// </summary>
        public static bool ExisteIndice(string nombreTabla, string nombreIndice, SqlConnection connx)
        {
            try
            {
                return Convert.ToInt32(Consultar($@"
                IF  EXISTS (SELECT *  FROM sys.indexes  WHERE name='{nombreIndice}' 
                AND object_id = OBJECT_ID('[dbo].[{nombreTabla}]'))
                begin
					  select 1
				end
				else
				begin 
					select 0
				end

                    ", connx).Rows[0][0]) == 1;
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Error al tratar de comprobar si existe el indice {1} de la tabla {0}", nombreTabla, nombreIndice), ex);
                throw new Exception(string.Format("Error al tratar de comprobar si existe el indice {0}{2}:'{1}'", nombreTabla, ex.Message, nombreIndice));
            }
        }

        /// <summary>
        /// Same column probe as the BaseDeDatos overload, but on the given connection and reading
        /// sys.columns with NOLOCK.
        /// </summary>
        public static bool ExisteColumna(string nombreTabla, string nombreColumna, SqlConnection connx)
        {
            try
            {
                return Convert.ToInt32(Consultar($"select case when exists(select * from sys.columns (nolock) where Name = N'" + nombreColumna + "' and Object_ID = Object_ID(N'" + nombreTabla + "')) then 1 else 0 end", connx).Rows[0][0]) == 1;
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Error al tratar de comprobar si existe la columna {1} de la tabla {0}", nombreTabla, nombreColumna), ex);
                throw new Exception(string.Format("Error al tratar de comprobar si existe la tabla {0}{2}:'{1}'", nombreTabla, ex.Message, nombreColumna));
            }
        }
        /// <summary>
        /// True when a dbo object of that name is a scalar, inline or table-valued function, in
        /// T-SQL or CLR form (types FN, IF, TF, FS, FT).
        /// </summary>
        public static bool ExisteFuncion(string nombreFuncion, SqlConnection connx)
        {
            try
            {
                return Convert.ToInt32(Consultar("IF EXISTS (SELECT *\r\n                   FROM   sys.objects\r\n                   WHERE  object_id = OBJECT_ID(N'[dbo].[" + nombreFuncion + "]')\r\n                          AND type IN ( N'FN', N'IF', N'TF', N'FS', N'FT' ))\r\n                        begin\r\n                            select 1\r\n                        end                      \r\n                        else\r\n                        begin\r\n                            select 0\r\n                        end\r\n                        ", connx).Rows[0][0]) == 1;
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Error al tratar de comprobar si existe la función {0} ", nombreFuncion), ex);
                throw new Exception(string.Format("Error al tratar de comprobar si existe la función {0}':{1}", nombreFuncion, ex.Message));
            }

        }

        /// <summary>
        /// True when a dbo object of that name is a T-SQL or CLR stored procedure (types P and PC).
        /// </summary>
        public static bool ExisteProcedimiento(string nombreProcedimiento, SqlConnection connx)
        {
            try
            {
                return Convert.ToInt32(Consultar("IF EXISTS (SELECT *\r\n                   FROM   sys.objects\r\n                   WHERE  object_id = OBJECT_ID(N'[dbo].[" + nombreProcedimiento + "]')\r\n                          AND type IN ( N'P', N'PC' ))\r\n                        begin\r\n                            select 1\r\n                        end                      \r\n                        else\r\n                        begin\r\n                            select 0\r\n                        end\r\n                        ", connx).Rows[0][0]) == 1;
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Error al tratar de comprobar si existe el procedimiento {0} ", nombreProcedimiento), ex);
                throw new Exception(string.Format("Error al tratar de comprobar si existe el procedimiento {0}':{1}", nombreProcedimiento, ex.Message));
            }
        }

        /// <summary>
        /// The comparison with tipo happens in SQL, so 'varchar' against an nvarchar column gives
        /// 0. A column that does not exist returns no rows, Rows[0] throws, and the method rethrows
        /// with the table and column in the message.
        /// </summary>
        public static bool ColumnaEsDeTipo(string tabla, string columna, string tipo, SqlConnection connx)
        {
            try
            {
                return Convert.ToInt32(Consultar(string.Format("select  case DATA_TYPE when '{2}' then 1 else 0 end from INFORMATION_SCHEMA.COLUMNS IC where TABLE_NAME = '{0}' and COLUMN_NAME = '{1}'", tabla, columna, tipo), connx).Rows[0][0]) == 1;
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Error al tratar de comprobar si el tipo de dato  la columna {1} de la tabla {0}", tabla, columna), ex);
                throw new Exception(string.Format("Error al tratar de comprobar si el tipo de dato  la columna {1} de la tabla {0}", tabla, columna), ex);
            }

        }
        /// <summary>
        /// Compares CHARACTER_MAXIMUM_LENGTH exactly. varchar(max) reports -1, so passing -1 asks
        /// whether a column is already max. A non-character column yields DBNull, which
        /// Convert.ToInt32 cannot convert, and a missing column yields no row; both end in the
        /// wrapped exception.
        /// </summary>
        public static bool ColumnaEsDeLongitud(string tabla, string columna, int longitud, SqlConnection connx)
        {
            try
            {
                return Convert.ToInt32(Consultar(string.Format("select CHARACTER_MAXIMUM_LENGTH from INFORMATION_SCHEMA.COLUMNS where TABLE_NAME ='{0}' and COLUMN_NAME = '{1}'", tabla, columna), connx).Rows[0][0]) == longitud;
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Error al tratar de comprobar si la longitud de la columna {1} de la tabla {0}", tabla, columna), ex);
                throw new Exception(string.Format("Error al tratar de comprobar si la longitud de la columna {1} de la tabla {0}", tabla, columna), ex);
            }
        }

        /// <summary>
        /// Returns NUMERIC_PRECISION, for example 18 for decimal(18,4); SubPrecisionColumna below
        /// returns NUMERIC_SCALE, 4 for the same column. Character columns report NULL in both
        /// places, and the conversion then throws.
        /// </summary>
        public static int PrecisionColumna(string tabla, string columna, SqlConnection connx)
        {
            try
            {
                return Convert.ToInt32(Consultar(string.Format("select Numeric_Precision from INFORMATION_SCHEMA.COLUMNS where TABLE_NAME ='{0}' and COLUMN_NAME = '{1}'", tabla, columna), connx).Rows[0][0]);
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Error al tratar de comprobar la precisión de {1} de la tabla {0}", tabla, columna), ex);
                throw new Exception(string.Format("Error al tratar de comprobar la precisión en columna {1} de la tabla {0}", tabla, columna), ex);
            }
        }
        public static int SubPrecisionColumna(string tabla, string columna, SqlConnection connx)
        {
            try
            {
                return Convert.ToInt32(Consultar(string.Format("select Numeric_Scale from INFORMATION_SCHEMA.COLUMNS where TABLE_NAME ='{0}' and COLUMN_NAME = '{1}'", tabla, columna), connx).Rows[0][0]);
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Error al tratar de comprobar la subprecisión de {1} de la tabla {0}", tabla, columna), ex);
                throw new Exception(string.Format("Error al tratar de comprobar la subprecisión en columna {1} de la tabla {0}", tabla, columna), ex);
            }
        }
        #region Consultas
        /// <summary>
        /// Uses the connection and the command timeout carried by the BDConfig.
        /// </summary>
        public static DataTable Consultar(string consulta, VELDEVAN.Base.BDConfig bdConfig)
        {
            return Consultar(consulta, bdConfig.ObtenerConexion(), bdConfig.Timeout);
        }
        /// <summary>
        /// Builds a new SqlConnection for the named database on each call, passing false as
        /// BDManager's second argument, and returns only the first result set. On failure the
        /// message with the query text goes through BDHelper.OcultarContraseniasConexion before it
        /// is logged and thrown, with the caught exception as inner exception.
        /// </summary>
        public static DataTable Consultar(string consulta, BaseDeDatos baseDeDatos, int timeout = 30)
        {
            try
            {
                var conexionSql = new SqlConnection(BDManager.ObtenerConexion(baseDeDatos, false));

                if (!LlamarInterceptor(conexionSql.ConnectionString, consulta))
                    return null;
                DataTable dt = new DataTable();
                SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(consulta, conexionSql);
                sqlDataAdapter.SelectCommand.CommandTimeout = timeout;

                dt = ObtenerDataSet(sqlDataAdapter, conexionSql).Tables[0];
                return dt;
            }
            catch (Exception ex)
            {
                // Under a debugger execution stops here before the error is logged and wrapped.
                if (Debugger.IsAttached) Debugger.Break();
                string msg = BDHelper.OcultarContraseniasConexion("Error al procesar query consultar: " + consulta);
                log.Error(msg, ex);
                throw new Exception(msg, ex);
            }

        }

        /// <summary>
        /// The caller supplies the connection object. ObtenerDataSet opens it around the fill and
        /// leaves it closed afterward. In this overload the interceptor runs only when a debugger
        /// is attached.
        /// </summary>
        public static DataTable Consultar(string consulta, SqlConnection conexionSql, int timeout = 30)
        {
            try
            {
                if (conexionSql == null)
                    throw new ArgumentNullException("conexionSql", "El objeto SqlConnection es nulo. Revisa la configuración de bdConfig.");

                if (Debugger.IsAttached && !LlamarInterceptor(conexionSql.ConnectionString, consulta))
                    return null;
                DataTable dt = new DataTable();
                SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(consulta, conexionSql);
                sqlDataAdapter.SelectCommand.CommandTimeout = timeout;
                dt = ObtenerDataSet(sqlDataAdapter, conexionSql).Tables[0];
                return dt;

            }
            catch (TimeoutException ex)
            {
                // A TimeoutException from ObtenerDataSet is rethrown without wrapping, so callers
                // can tell a timeout from other errors.
                throw ex;
            }
            catch (Exception ex)
            {
                if (Debugger.IsAttached) Debugger.Break();
                // For other errors the message carries the query text and the caught message
                // unmasked, and the exception is kept as inner exception.
                string msg = "Error al procesar query consultar: " + consulta + ", Error: "+ex.Message;
                log.Error(msg, ex);
                throw new Exception(msg, ex);
            }

        }

        //DataSet
        public static DataSet ConsultarDS(string consulta, VELDEVAN.Base.BDConfig bdConfig)
        {
            return ConsultarDS(consulta, bdConfig.ObtenerConexion(), bdConfig.Timeout);
        }
        /// <summary>
        /// Returns every result set. Fill names them dsResultado, dsResultado1 and so on, so a
        /// batch with two SELECTs arrives as Tables[0] and Tables[1].
        /// </summary>
        public static DataSet ConsultarDS(string consulta, SqlConnection conexionSql, int timeout = 30)
        {
            try
            {
                if (!LlamarInterceptor(conexionSql.ConnectionString, consulta))
                    return null;
                SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(consulta, conexionSql);
                sqlDataAdapter.SelectCommand.CommandTimeout = timeout;
                return ObtenerDataSet(sqlDataAdapter, conexionSql);
            }
            catch (Exception ex)
            {
                if (Debugger.IsAttached) Debugger.Break();
                string msg = VELDEVAN.Base.BDHelper.OcultarContraseniasConexion("Error al procesar query consultards: " + consulta);
                log.Error(msg, ex);
                throw new Exception(msg, ex);
            }
        }
        #endregion


        #region Ejecutar

        /// <summary>
        /// Forwards the BDConfig's connection and timeout, passes parametros through, and registers
        /// no per-statement callback.
        /// </summary>
        public static int Ejecutar(string consulta, VELDEVAN.Base.BDConfig bdConfig, object parametros = null)
        {
            return Ejecutar(consulta, bdConfig.ObtenerConexion(), bdConfig.Timeout, null, parametros);
        }
        /// <summary>
        /// Opens a fresh connection for the named database through BDManager's one-argument lookup
        /// and returns what ExecuteNonQuery reports.
        /// </summary>
        public static int Ejecutar(string consulta, BaseDeDatos baseDeDatos, int timeout = 30)
        {
            var conexionSql = new SqlConnection(BDManager.ObtenerConexion(baseDeDatos));

            if (!LlamarInterceptor(conexionSql.ConnectionString, consulta))
                return 0;

            SqlCommand cmd = new SqlCommand(consulta, conexionSql) { CommandTimeout = timeout };
            return ObtenerFilasAfectadas(cmd, conexionSql);

        }

        /// <summary>
        /// Returns true in every case. Its only effect is printing the connection string and the
        /// query to the console when a debugger is attached and IgnorarLogsQuerys is false.
        /// </summary>
        static bool LlamarInterceptor(string cnx, string consulta)
        {
            if (Debugger.IsAttached && !IgnorarLogsQuerys)
            {
                Console.WriteLine("----------- CONSULTA (RALNONEX) (" + cnx + ") ---------------");
                Console.WriteLine(consulta);
                Console.WriteLine("----------- FIN CONSULTA (RALNONEX)  (" + cnx + ")  ---------------");
            }
            return true;
        }
      

        /// <summary>
        /// The general execute path. Optional parameters come from the public properties of
        /// parametros, and an optional callback receives the row count of each statement.
        /// </summary>
        public static int Ejecutar(string consulta, SqlConnection conexionSql, int timeout = 30, Action<int> onStatementCompleted = null, object parametros = null)
        {
            if (!LlamarInterceptor(conexionSql.ConnectionString, consulta))
                return 0;


            SqlCommand cmd = new SqlCommand(consulta, conexionSql);
            cmd.CommandTimeout = timeout;

            // Agregar los parámetros si existen
            if (parametros != null)
            {
                // Each public property becomes a parameter named '@' plus the property name,
                // holding the property's current value. new { Id = 5, Nombre = "x" } supplies @Id
                // = 5 and @Nombre = 'x' to a query that uses those names. AddWithValue infers the
                // SQL types from the values.
                foreach (var prop in parametros.GetType().GetProperties())
                {
                    string paramName = $"@{prop.Name}";
                    object paramValue = prop.GetValue(parametros, null);
                    cmd.Parameters.AddWithValue(paramName, paramValue);
                }
            }

            // StatementCompleted fires once per statement with that statement's RecordCount. For a
            // batch of two UPDATEs touching 3 and 0 rows, the callback receives 3 and then 0,
            // while the method returns what ExecuteNonQuery reports.
            if (onStatementCompleted != null)
            {
                // Aquí adjuntamos el manejador del evento StatementCompleted
                cmd.StatementCompleted += (sender, e) =>
                {
                    onStatementCompleted?.Invoke(e.RecordCount);
                };
            }

            return ObtenerFilasAfectadas(cmd, conexionSql);
        }


        /// <summary>
        /// Wraps ExecuteNonQuery between an open and a close of the given connection; a null
        /// command returns 0 without connecting. A failure is logged with the command text and
        /// rethrown as a new exception holding only the caught message. The connection is closed on
        /// every path.
        /// </summary>
        private static int ObtenerFilasAfectadas(SqlCommand comando, SqlConnection conexionSql)
        {
            int filasAfectadas = 0;
            if (comando != null)
            {
                Conectar(conexionSql);
                try
                {
                    filasAfectadas = comando.ExecuteNonQuery();

                }
                catch (Exception ex)
                {
                    Desconectar(conexionSql);
                    if (Debugger.IsAttached) Debugger.Break();
                    log.Error($"Error al tratar de ejecutar el comando: {comando.CommandText}");
                    throw new Exception(string.Format("Error al tratar de Ejecutar comando: '{0}'", ex.Message));
                }
                finally
                {
                    Desconectar(conexionSql);
                }
            }

            return filasAfectadas;
        }
        /// <summary>
        /// Opens the connection, fills a new DataSet under the table name dsResultado, and closes
        /// the connection again whatever happens.
        /// </summary>
        private static DataSet ObtenerDataSet(SqlDataAdapter adaptador, SqlConnection conexionSql)
        {
            Conectar(conexionSql);
            DataSet ds = new DataSet();
            try
            {
                adaptador.Fill(ds, "dsResultado");

            }
            catch (Exception ex)
            {
                Desconectar(conexionSql);
                if (Debugger.IsAttached) Debugger.Break();

                // A SqlException whose lower-cased message contains either Spanish phrase, the
                // execution-timeout wording or the 'error: 19' connection wording, becomes a
                // TimeoutException so callers can handle it apart. The match is on text, so the
                // same errors reported in another language fall through to the general exception
                // below.
                if (ex is SqlException)
                {
                    if (ex.Message != null && ex.Message.ToLower().Contains("se agotó el tiempo de espera de ejecución")
                        || ex.Message != null && ex.Message.ToLower().Contains("error: 19 - no se puede utilizar la conex")
                        )
                    {
                        log.Warn( ex, $"[Timeout]: {ex.Message}");
                        throw new TimeoutException(string.Format("Error al tratar de obtener el data set de la consulta: '{0}'", ex.Message));
                    }
                }

                // Other failures are logged with the connect timeout and with the connection
                // string passed through BDHelper.OcultarContraseniasConexion, then rethrown with
                // the caught message.
                log.Error(ex, "Error al tratar de obtener el dataset de la consulta,timeout = " + conexionSql.ConnectionTimeout.ToString() + ", cadena = " + BDHelper.OcultarContraseniasConexion(conexionSql.ConnectionString));
                throw new Exception(string.Format("Error al tratar de obtener el data set de la consulta: '{0}'", ex.Message));
            }
            finally
            {
                Desconectar(conexionSql);
            }
            return ds;

        }

        /// <summary>
        /// Closes only when the connection is not already closed, so it can be called repeatedly;
        /// the helpers above call it from both catch and finally.
        /// </summary>
        private static void Desconectar(SqlConnection conexionSql)
        {
            if (conexionSql.State != ConnectionState.Closed)
            {
                conexionSql.Close();
            }
        }

        /// <summary>
        /// Always closes first and then opens, so each query starts on a freshly opened connection
        /// even if the same SqlConnection was left open. A failed open is logged and rethrown with
        /// its message, the connection string passed through BDHelper.OcultarContraseniasConexion,
        /// and the stack trace.
        /// </summary>
        private static void Conectar(SqlConnection conexionSql)
        {
            try
            {
                Desconectar(conexionSql);
                if (conexionSql.State != ConnectionState.Open)
                {
                    conexionSql.Open();
                }
            }
            catch (Exception ex)
            {
                log.Error("Error al tratar de conectase a la base de datos. timeout = " + conexionSql.ConnectionTimeout.ToString() + ", cadena = " + BDHelper.OcultarContraseniasConexion(conexionSql.ConnectionString), ex);
                throw new Exception(string.Format("Error al tratar de conectase a la base de datos: '{0}', cadena= '{1}', stack={2}", ex.Message, BDHelper.OcultarContraseniasConexion(conexionSql.ConnectionString), ex.StackTrace));
            }
        }

        #endregion

        /// <summary>
        /// Returns CHARACTER_MAXIMUM_LENGTH, or -1 when the query returns no row because the table
        /// or column is missing. A varchar(max) column also reports -1, so callers that compare
        /// with '&lt;' treat missing and max columns the same. A non-character column gives DBNull
        /// and the conversion throws.
        /// </summary>
        public static int ColumnaLongitud(string tabla, string columna, SqlConnection connx)
        {
            try
            {
                DataTable dt = Consultar($@"
                                    select  character_maximum_length    
                                    from information_schema.columns  
                                    where table_name = '{tabla}'
                                    and COLUMN_NAME = '{columna}'", connx);
                if (dt != null && dt.Rows.Count > 0)
                    return Convert.ToInt32(dt.Rows[0][0]);
                else
                    return -1;

            }
            catch (Exception ex)
            {
                log.Error(string.Format("Error al tratar de comprobar si el tipo de dato  la columna {1} de la tabla {0}", tabla, columna), ex);
                throw new Exception(string.Format("Error al tratar de comprobar si el tipo de dato  la columna {1} de la tabla {0}", tabla, columna), ex);
            }
        }

        public static int EliminarConstraintsColumna(string tabla, string columna, SqlConnection connx)
        {
            try
            {
                return Ejecutar(string.Format(@"
                                    DECLARE @sql NVARCHAR(MAX)
                                WHILE 1=1
                                BEGIN
                                    SELECT TOP 1 @sql = N'alter table {0} drop constraint ['+dc.NAME+N']'
                                    from sys.default_constraints dc
                                    JOIN sys.columns c
                                        ON c.default_object_id = dc.object_id
                                    WHERE 
                                        dc.parent_object_id = OBJECT_ID('{0}')
                                    AND c.name = N'{1}'
                                    IF @@ROWCOUNT = 0 BREAK
                                    EXEC (@sql)
                                END
                                ", tabla, columna), connx);
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Error al tratar de eliminar las constraints de la columna {1} de la tabla {0}", tabla, columna), ex);
                throw new Exception(string.Format("Error al tratar de eliminar las constraints  la columna {1} de la tabla {0}", tabla, columna), ex);
            }
        }

        /// <summary>
        /// Ejecuta un script de mssql para restaurar la base de datos con su contenido
        /// </summary>
        /// <param name="cadCnxServidor">Conexión de la BD</param>
        /// <param name="archivo">Archivo de Restauración cargado en memoria</param>
        /// <returns>Resultado de restaurar la base con el respaldo</returns>
        public static async Task<bool> RestaurarBD(string cadCnxServidor, string archivo, Action<Tuple<string, double, double>> onNotificar = null)
        {
            // Runs a whole T-SQL file on a pool thread through SMO's ServerConnection, which
            // handles GO batch separators itself. Progress is reported as (text, 100, done), with
            // done 0 before the run and 100 after. Any exception, an unreadable file included, is
            // logged and gives false, and then no 100 notification is sent.
            try
            {
                try
                {

                    if (onNotificar != null) onNotificar(new Tuple<string, double, double>("Iniciando Script de Restauración", 100, 0));

                    return await Task.Run(() =>
                    {
                        // The file is read fully into memory before anything runs.
                        string contenidoScript = File.ReadAllText(archivo);

                        // SMO's ServerConnection takes the Microsoft.Data.SqlClient connection
                        // type, unlike the System.Data.SqlClient connections used elsewhere in
                        // this class.
                        var connection = new Microsoft.Data.SqlClient.SqlConnection(cadCnxServidor);
                        var server = new Microsoft.SqlServer.Management.Smo.Server(new Microsoft.SqlServer.Management.Common.ServerConnection(connection));
                        server.ConnectionContext.ExecuteNonQuery(contenidoScript);

                        if (onNotificar != null) onNotificar(new Tuple<string, double, double>("Iniciando Script de Restauración", 100, 100));

                        return true;
                    });

                }
                catch (Exception ex)
                {
                    ScriptServidorManager.log.Error("Error al restaurar el respaldo", ex);
                    Console.WriteLine(ex.Message);
                    return false;
                }
            }
            catch (Exception ex)
            {
                ScriptServidorManager.log.Error("Error al restaurar el respaldo", ex);
                Console.WriteLine(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Ejecuta un script de mssql para restaurar la base de datos con su contenido de archivo *.bak
        /// </summary>
        /// <param name="archivo">Archivo de Restauración (*.bak)</param>
        /// <returns>Resultado de restaurar la base de datos con un respaldo en formato *.bak</returns>
        public static async Task<bool> RestaurarBD_BAK(string archivo, Action<Tuple<string, double, double, bool>> onNotificar = null)
        {
            // Restores a .bak into the local SEFELPOS files under the DAO folder by wrapping the
            // three-argument overload with progress reports and error handling; any exception
            // gives false. The fourth tuple item stays false here, while CrearRespaldo sets it to
            // true to flag a failure.
            try
            {
                try
                {

                    if (onNotificar != null) 
                        onNotificar(new Tuple<string, double, double, bool>("Iniciando Script de Restauración", 100, 0, false));

                    return await Task.Run(async () =>
                    {


                        // Both paths are the DAO\SEFELPOS.MDF file under the current path,
                        // upper-cased with doubled backslashes collapsed, so a current path of
                        // C:\App gives C:\APP\DAO\SEFELPOS.MDF. Outside the NETCORE target that
                        // path also serves as the database name given to RESTORE. Under NETCORE
                        // the name is the plain SEFELPOS, while the file target stays the path.
                        string rutaMDF = (Utilerias.ObtenerRutaActual() + "\\DAO\\SEFELPOS.MDF").ToUpper().Replace(@"\\", @"\").ToUpper();
                        string rutaLocalMDF = (Utilerias.ObtenerRutaActual() + "\\DAO\\SEFELPOS.MDF").ToUpper().Replace(@"\\", @"\").ToUpper();
                        if(Constantes.TargetDotNetActual == TargetDotNet.NETCORE)
                        {
                            rutaMDF = "SEFELPOS";
                        }

                        // The inner overload runs inside this task, so its exceptions reach the
                        // catch below and become false.
                        var estatus = await RestaurarBD_BAK(rutaMDF, archivo, rutaLocalMDF);


                        if (onNotificar != null) onNotificar(new Tuple<string, double, double, bool>("Iniciando Script de Restauración", 100, 100, false));

                        return estatus;
                    });

                }
                catch (Exception ex)
                {
                    ScriptServidorManager.log.Error("Error al restaurar el respaldo", ex);
                    Console.WriteLine(ex.Message);
                    return false;
                }
            }
            catch (Exception ex)
            {
                ScriptServidorManager.log.Error("Error al restaurar el respaldo", ex);
                Console.WriteLine(ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Restores archivoBak over nombreBD on the default LocalDB instance, putting the data file
        /// at archivoMDF and the log next to it.
        /// </summary>
        public static async Task<bool> RestaurarBD_BAK(string nombreBD, string archivoBak, string archivoMDF)
        {
            // The log path is the data path lower-cased with '.mdf' replaced by '_log.ldf':
            // C:\APP\DAO\SEFELPOS.MDF becomes c:\app\dao\sefelpos_log.ldf.
            string archivoLDF = archivoMDF.ToLower().Replace(".mdf", "_log.ldf");



            string scriptMove = string.Empty;
            // Logical and physical names are read from the backup itself. A MOVE clause is added
            // only for a file whose recorded physical path differs from the target, ignoring case,
            // and REPLACE is always appended, so a backup taken from the same paths gives just
            // 'with replace'. First() requires the backup to list both FileId 1 and FileId 2. A
            // listing with no rows returns null, and RESTORE then runs with no WITH clause.
            var list = ObtenerNombreArchivosLogicos(archivoBak);

            if (list != null && list.Count > 0)
            {
                scriptMove = @"
                        with";
                var archivoMDFLogico = list.Where(item => item.Item3 == 1).First();
                if (archivoMDF.ToLower() != archivoMDFLogico.Item2.ToLower())
                    scriptMove += $@"
                            move '{archivoMDFLogico.Item1}' to '{archivoMDF}' ,
                    ";

                var archivoLDFLogico = list.Where(item => item.Item3 == 2).First();
                if (archivoLDF.ToLower() != archivoLDFLogico.Item2.ToLower())
                    scriptMove += $@"
                           move '{archivoLDFLogico.Item1}' to '{archivoLDF}' ,
                    ";

                scriptMove += @"                      
                        replace
                    ";
            }


            // The restore sits between SINGLE_USER WITH ROLLBACK IMMEDIATE and MULTI_USER, so no
            // other session holds the database during it. Quotes in the backup path are doubled
            // for the literal; the database name and the MDF path are inserted unchanged.
            var script = $@"
                        use master                        
                        --go
                        ALTER DATABASE  [{nombreBD}] SET SINGLE_USER WITH ROLLBACK IMMEDIATE 

                        restore database [{nombreBD}] 
                        from disk='{archivoBak.Replace("'", "''")}' 
                        {scriptMove}

                        ALTER DATABASE [{nombreBD}] SET MULTI_USER
                        ";

            // The ADO.NET connection and the SMO Server both point at the default LocalDB
            // instance. KillAllProcesses ends the database's sessions before the script sets
            // single-user mode.
            var cnx = new SqlConnection($@"Data Source=(localdb)\MSSQLLocalDB;Initial Catalog=master;Integrated Security=True;Connect Timeout=30;Encrypt=False;TrustServerCertificate=False;ApplicationIntent=ReadWrite;MultiSubnetFailover=False");
            var server = new Microsoft.SqlServer.Management.Smo.Server(@"(LocalDB)\MSSQLLocalDB");

            await System.Threading.Tasks.Task.Run(() =>
            {
                server.KillAllProcesses(nombreBD);
           
                Ejecutar(script, cnx);
            });


            // The result is true whenever the script ran without throwing; a failure surfaces as
            // the exception wrapped by Ejecutar.
            return true;
        }

        /// <summary>
        /// Leer archivo *.bak para saber nombres lógicos de base de datos y log que genera sqlserver al hacer backup
        /// </summary>
        /// <param name="archivoBak"></param>
        /// <returns>The list.</returns>
        private static List<Tuple<string, string, int>> ObtenerNombreArchivosLogicos(string archivoBak)
        {
            // RESTORE FILELISTONLY returns one row per file in the backup. Only FileId 1 and 2 are
            // kept, each as (LogicalName, PhysicalName, FileId). A backup listing data file 1 with
            // logical name A at C:\OLD\A.mdf and a log file 2 yields (A, C:\OLD\A.mdf, 1) plus the
            // log's tuple. An empty listing returns null rather than an empty list.
            List<Tuple<string, string, int>>  lista = new List<Tuple<string, string, int>>(); //Lista <nombre logico, nombre fisico, id>
            var script = @"

                    RESTORE FILELISTONLY
                    FROM DISK = '" + archivoBak.Replace("'", "''") + @"'

            ";
            var cnx = new SqlConnection($@"Data Source=(localdb)\MSSQLLocalDB;Initial Catalog=master;Integrated Security=True;Connect Timeout=30;Encrypt=False;TrustServerCertificate=False;ApplicationIntent=ReadWrite;MultiSubnetFailover=False");
            var dt = Consultar(script, cnx, 30);

            if (dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    int id = Convert.ToInt32(row["FileId"]);
                    string nameFisico = row["physicalName"].ToString(); string name = row["LogicalName"].ToString();

                    if (id == 1)
                    {
                        lista.Add(new Tuple<string, string, int>(name, nameFisico, id));
                    }
                    else if (id == 2)
                    {
                        lista.Add(new Tuple<string, string, int>(name, nameFisico, id));
                    }

                }
                return lista;

            }
            return null;

        }


        /// <summary>
        /// Crear respaldo de base de datos indicada
        /// </summary>
        /// <param name="cadCnxServidor">The cad MNX servidor.</param>
        /// <param name="archivo">The archivo.</param>
        /// <param name="onNotificar">The on notificar.</param>
        public static async void CrearRespaldo(string cadCnxServidor, string archivo, Action<Tuple<string, double, double, bool>> onNotificar = null)
        {
            // Backs up an RDS database to S3 through msdb.dbo.rds_backup_database and polls
            // rds_task_status until it reports SUCCESS or the poll limit is reached. The method is
            // async void, so results arrive only through onNotificar: progress tuples carry
            // (message, 0, 100, false), and the final one carries 100, 100 and a flag that is true
            // on failure.
            Utilerias.Red.DatosConexionBD datos = null;
            // The connection string is parsed on a pool thread. A parse failure throws before the
            // try below and is not reported through onNotificar.
            await Task.Run(() =>
            {
                 datos = Utilerias.Red.ObtenerDatosCadenaConexion(cadCnxServidor);
            });
            // The backup commands run against the rdsadmin database, with the same server and
            // credentials as the customer connection.
            var cnxString = ObtenerCadenaRDSAdminPorDatosCadenaUsuario(datos);

            ScriptServidorManager.NombreArchivoRespaldoS3Actual = $@"{datos.BaseDatos}_{Guid.NewGuid().ToString().Replace("-", "")}.bak";

            try
            {

                // Switching to single-user with rollback immediate and straight back to multi-user
                // ends other sessions' open transactions before the backup starts. The S3 target
                // is RutaRespaldosS3, '/', and the generated name, with quotes doubled; overwrite
                // is on.
                var query = $@"                                

                                alter database {IdentificadorSql(datos.BaseDatos)} set single_user with rollback immediate
                                alter database {IdentificadorSql(datos.BaseDatos)} set MULTI_USER


                               exec msdb.dbo.rds_backup_database 
                                @source_db_name='{LiteralSql(datos.BaseDatos)}', 
                                @s3_arn_to_backup_to='{LiteralSql(Constantes.RutaRespaldosS3 + "/" + ScriptServidorManager.NombreArchivoRespaldoS3Actual)}',
                                @overwrite_S3_backup_file=1;                                                                                                                            
                        ";
                var bdCfg = BDManager.ObtenerBDConfigServidor(cnxString);
                // task_id is read from the first row the procedure returns. With no row, Rows[0]
                // throws and the catch reports a failure.
                int iTaskId = Convert.ToInt32(ScriptServidorManager.Consultar(query, bdCfg).Rows[0]["task_id"]);

                //Checar cuando terminó de crear respaldo:
                bool respaldoCreado = false;

                query = $@" exec msdb..rds_task_status @task_id = {iTaskId} ";

                // Polls every 2 seconds. The limit check comes after the SUCCESS check, so up to
                // 241 status reads, about eight minutes, happen before giving up. Any lifecycle
                // other than SUCCESS keeps the loop going until then.
                int contaMax = 240;
                int conta = 0;
                while (!respaldoCreado)
                {
                    await Task.Delay(2000);

                    var dt = ScriptServidorManager.Consultar(query, bdCfg);
                    // The lifecycle is upper-cased before the comparison, so 'success' and
                    // 'SUCCESS' both end the loop.
                    var estadoTarea = dt.Rows[0]["lifecycle"].ToString().ToUpper();
                    if (estadoTarea == "SUCCESS")
                    {
                        respaldoCreado = true;
                        break;
                    }

                    var desMsg = dt.Rows[0]["task_info"].ToString();
                    // '% complete' arrives as text; removing '%' lets '45%' parse as 45. When
                    // task_info is empty the message becomes, for example, 'Status = IN_PROGRESS,
                    // Complete = 45%'.
                    var progreso= Convert.ToDouble(dt.Rows[0]["% complete"].ToString().Replace("%",""));

                    if (string.IsNullOrEmpty(desMsg))
                    {
                        desMsg = $"Status = {estadoTarea}, Complete = {progreso}%";
                    }
       
                    if (conta >= contaMax)   
                        break;                        

                    onNotificar?.Invoke(new Tuple<string, double, double, bool>(desMsg, 0, 100, false));

                    conta++;
                }


                if(respaldoCreado)
                {
                    onNotificar?.Invoke(new Tuple<string, double, double, bool>($"Respaldo creado correctamente", 100, 100, false));

                }
                else
                {
                    onNotificar?.Invoke(new Tuple<string, double, double, bool>($"No se pudo crear el respaldo", 100, 100, true));

                }

            }
            catch (Exception ex)
            {
                // Errors from submitting, reading or polling are logged with the database name and
                // reported as a failure tuple carrying the message.
                ScriptServidorManager.log.Error("Error al respaldar bd " + datos.BaseDatos, ex);
                onNotificar?.Invoke(new Tuple<string, double, double, bool>($"Problema al crear el respaldo: " + ex.Message, 100, 100, true));
            }
        }


        /// <summary>
        /// Rebuilds the connection string from the parsed parts with the database switched to
        /// rdsadmin, keeping server, user, password, integrated security, save-password and
        /// timeout.
        /// </summary>
        public static string ObtenerCadenaRDSAdminPorDatosCadenaUsuario(Utilerias.Red.DatosConexionBD datos)
        {
            return Utilerias.Red.ObtenerCadenaConexion(datos.Servidor, datos.Usuario, datos.Contrasenia, "rdsadmin", datos.SeguridadIntegrada, datos.GuardarContrasenia, datos.SegundosTimeout);
        }

        /// <summary>
        /// Quotes a name as a bracketed identifier by doubling any ']': 'a]b' becomes '[a]]b]', and
        /// null becomes '[]'.
        /// </summary>
        private static string IdentificadorSql(string nombre)
        {
            return "[" + (nombre ?? string.Empty).Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Escapes text for a single-quoted literal by doubling each quote: it's becomes it''s, and
        /// null becomes an empty string. The caller writes the surrounding quotes.
        /// </summary>
        private static string LiteralSql(string valor)
        {
            return (valor ?? string.Empty).Replace("'", "''");
        }

        /// <summary>
        /// Recorre las columnas de tablas y comprueba que tengan la longitud indicada
        /// </summary>
        public static int ChecarIntegridadBDSEFEL()
        {
            // This is the second schema pass over RENDALOR, run at the end of the startup check.
            // Each step probes with a new SqlConnection and applies its change through
            // ExecuteSqlScript, which gives each change its own transaction. The return value
            // counts applied changes, but creating DocumentoRelacionado or ComplementoPago and the
            // closing guarded script add nothing to it. With no connection string configured it
            // calls Debugger.Break and returns 0 before any probe.
            if (string.IsNullOrEmpty(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR)))
            {
                Debugger.Break();
                return 0;
            }

            int afectados = 0;


            // These checks compare with '!=' rather than '<', so SelloSAT is set to varchar(1024)
            // whenever its length differs, including when it is longer or reported as -1.
            if (ColumnaLongitud("TimbreFiscalDigital", "SelloSAT", new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR))) != 1024)
            {
                ScriptServidorManager.ExecuteSqlScript(new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR)), "alter table TimbreFiscalDigital alter column SelloSAT varchar(1024) not null ");
                ++afectados;
            }

            // Sello is reset to varchar(512) null whenever its length is not exactly 512.
            if (ColumnaLongitud("Comprobante", "Sello", new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR))) != 512)
            {
                ScriptServidorManager.ExecuteSqlScript(new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR)), "alter table Comprobante alter column Sello varchar(512)  null ");

                ++afectados;
            }

            // SelloCFD is widened only while it is 255 characters or shorter.
            if (ColumnaLongitud("TimbreFiscalDigital", "SelloCFD", new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR))) <= 255)
            {
                ScriptServidorManager.ExecuteSqlScript(new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR)), "alter table TimbreFiscalDigital alter column SelloCFD varchar(1024) not null ");
                ++afectados;
            }

            if (!ExisteColumna("Comprobante", "XmlComprobanteCancelacion", new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR))))
            {

                ScriptServidorManager.ExecuteSqlScript(new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR)), "alter table [dbo].[Comprobante] add XmlComprobanteCancelacion varchar(max) not null default('')");
                ++afectados;
            }


            // The presence of FolioFiscalOrig selects this migration, run in one explicit
            // transaction. It drops five comprobante columns, adds ClaveUnidad and ClaveProdServ
            // to concepto and RfcProvCertif and Leyenda to TimbreFiscalDigital, all with defaults,
            // changes idregimenfiscal to int and remaps three of its stored values.
            // FolioFiscalOrig is gone afterward, so the block does not run again.
            if (ExisteColumna("Comprobante", "FolioFiscalOrig", new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR))))
            {
                ScriptServidorManager.ExecuteSqlScript(new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR)),
                    @"   
                        begin tran
                        alter table comprobante drop column [FolioFiscalOrig];
                        alter table comprobante drop column[SerieFolioFiscalOrig];
                        alter table comprobante drop column[FechaFolioFiscalOrig];
                        alter table comprobante drop column[MontoFolioFiscalOrig];
                        alter table comprobante drop column[MotivoDescuento]; 

                        alter table concepto add ClaveUnidad varchar(10) not null default('EA')

                        alter table concepto add ClaveProdServ varchar(15) not null default('01010101')
                        
                        --
                        alter table TimbreFiscalDigital add RfcProvCertif varchar(50) not null default('')
                        alter table TimbreFiscalDigital add Leyenda varchar(160) not null default('')  
    -------
                            ALTER TABLE EmisorRegimenFiscales ALTER COLUMN idregimenfiscal int not null 
                            update [dbo].[EmisorRegimenFiscales] set idregimenfiscal = 601 where idregimenfiscal = 11;                         
                            update [dbo].[EmisorRegimenFiscales] set idregimenfiscal = 603 where idregimenfiscal = 13;                         
                            update [dbo].[EmisorRegimenFiscales] set idregimenfiscal = 612 where idregimenfiscal = 0;
                            update [dbo].[EmisorRegimenFiscales] set idregimenfiscal = 612 where idregimenfiscal = 0;
                        commit tran
                    ");

                ++afectados;
            }

            // PagosPago is created only when absent; the later steps of this method add its
            // GuidComplementoPago, Numero and PropiedadesJsonStr columns.
            if (!ExisteTabla("PagosPago", new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR))))
            {
                ScriptServidorManager.ExecuteSqlScript(new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR)),
                    @"   
                    CREATE TABLE [dbo].[PagosPago](
	                    [Id] [int] IDENTITY(1,1) NOT NULL,
	                    [Guid] uniqueidentifier NOT NULL,
	                    [IdComprobante] [int] NOT NULL,
	                    [FechaPago] [datetime] NOT NULL,
	                    FormaDePago varchar(10) not null,
	                    Moneda varchar(10) not null,
	                    [Monto] [decimal](18, 4) NOT NULL,
                        TipoCambio [decimal](18, 4) NOT NULL,
	                    [NumOperacion] [varchar](120) NOT NULL,
	                    [RfcEmisorCtaOrd] [varchar](25) NOT NULL,
	                    [NomBancoOrdExt] [varchar](350) NOT NULL,
	                    [CtaOrdenante] [varchar](100) NOT NULL,
	                    [RfcEmisorCtaBen] [varchar](25) NOT NULL,
	                    [CtaBeneficiario] [varchar](100) NOT NULL,
	                    [TipoCadPago] [varchar](10) NOT NULL,
	                    CertPago varbinary(max) null,
	                    CadPago varchar(1024) not null,
	                    SelloPago varbinary(max) null,
	                    FechaActualizacion datetime not null,
	                    Eliminado bit not null,
	                    IdEstatus tinyint not null,
	                    IdUsuarioServidor int not null,
	 
                     CONSTRAINT [PK_PagosPago] PRIMARY KEY CLUSTERED 
                    (
	                    [Id] ASC
                    )
                    ) ON [PRIMARY] ");
                ++afectados;
            }

            // A DocumentoRelacionado without Serie is dropped together with its rows and is then
            // recreated by the check further down, which finds it missing.
            if (ExisteTabla("DocumentoRelacionado", new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR))))
            {
                if (!ExisteColumna("DocumentoRelacionado", "Serie", new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR))))
                {
                    ScriptServidorManager.ExecuteSqlScript(new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR)), "drop table DocumentoRelacionado");
                    ++afectados;
                }
            }
            // The trailing GO is a batch separator for ExecuteSqlScript to split on; it is not
            // sent to the server as part of the CREATE.
            if (!ExisteTabla("PagosPagoDoctoRelacionado", new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR))))
            {
                ScriptServidorManager.ExecuteSqlScript(new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR)),@"

 CREATE TABLE [dbo].[PagosPagoDoctoRelacionado](
	[Id] [int] IDENTITY(1,1) NOT NULL,
	[Guid] [uniqueidentifier] NOT NULL,
	[IdPagosPago] [int] NOT NULL,
	[IdDocumento] [varchar](37) NOT NULL,
	[Serie] [varchar](20) NOT NULL,
	[Folio] [varchar](20) NOT NULL,
	[MetodoDePago] [varchar](10) NOT NULL,
	[Moneda] [varchar](10) NOT NULL,
	[TipoCambio] [decimal](18, 4) NOT NULL,
	[Total] [decimal](18, 4) NOT NULL,
	[FechaActualizacion] [datetime] NOT NULL,
	[NumParcialidad] [int] NOT NULL,
	[ImpSaldoAnt] [decimal](18, 4) NOT NULL,
	[ImpPagado] [decimal](18, 4) NOT NULL,
	[ImpSaldoInsoluto] [decimal](18, 4) NOT NULL,
	[Eliminado] [bit] NOT NULL,
	[IdEstatus] [tinyint] NOT NULL,
	[PropiedadesJsonStr] [varchar](max) NOT NULL,
	[XmlCFDI] [varchar](max) NOT NULL,
 CONSTRAINT [PK_PagosPagoDoctoRelacionado] PRIMARY KEY CLUSTERED 
(
	[Id] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]
GO

");
                ++afectados;
            }
            // This check comes after the drop above, so a DocumentoRelacionado dropped for lacking
            // Serie is recreated, with Serie, in the same call.
            if (!ExisteTabla("DocumentoRelacionado", new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR))))
            {
                ScriptServidorManager.ExecuteSqlScript(new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR)),
                    @"   
                    CREATE TABLE [dbo].[DocumentoRelacionado](
	                    [Id] [int] IDENTITY(1,1) NOT NULL,
	                    [Guid] uniqueidentifier NOT NULL,
	                    [IdDocumento] varchar(50) not null,
	                    [Serie]  varchar(50) not null,
	                    Folio varchar(50) not null,
	                    Moneda varchar(10) not null,
	                    [TipoCambio] [decimal](18, 4) NOT NULL,
	                    MetodoDePago varchar(10) not null,
	                    NumParcialidad int not null,
	                    ImpSaldoAnt [decimal](18, 4) NOT NULL,
	                    ImpPagado  [decimal](18, 4) NOT NULL,
	                    ImpSaldoInsoluto  [decimal](18, 4) NOT NULL,
	                    FechaActualizacion datetime not null,
	                    Eliminado bit not null,
	                    IdEstatus tinyint not null,
	                    IdUsuarioServidor int not null
	 
                     CONSTRAINT [PK_DocumentoRelacionado] PRIMARY KEY CLUSTERED 
                    (
	                    [Id] ASC
                    )
                    ) ON [PRIMARY]                        
                    ");
            }

            if (!ExisteColumna("Comprobante", "UsoCFDI", new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR))))
            {
                ScriptServidorManager.ExecuteSqlScript(new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR)), "alter table comprobante add  UsoCFDI varchar(20) not null default('P01')");
                afectados++;
            }


            // Only a Descripcion of exactly 800 characters becomes varchar(max) here; the startup
            // pass handles other lengths below 8000.
            if (ColumnaEsDeLongitud("concepto", "Descripcion", 800, new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR))))
            {
                ScriptServidorManager.ExecuteSqlScript(new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR)), "alter table concepto  alter column Descripcion varchar(max) not null ");
                afectados++;
            }

            // A TipoCambio with fewer than four decimal places becomes decimal(18,4):
            // decimal(18,2) reports scale 2 and is altered, decimal(18,4) reports 4 and is kept.
            if (SubPrecisionColumna("comprobante", "TipoCambio", new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR))) < 4)
            {
                ScriptServidorManager.ExecuteSqlScript(new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR)), "alter table comprobante alter column TipoCambio decimal(18,4) not null");
                afectados++;
            }

            // Existing concepto rows get Descuento 0 from the default.
            if (!ExisteColumna("concepto", "descuento", new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR))))
            {
                ScriptServidorManager.ExecuteSqlScript(new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR)), "alter table concepto add Descuento decimal(18,4) not null default 0");
                afectados++;
            }

            // The absence of JPreComplemento stands for the whole group of five complement
            // columns, which are added together in one transaction. A database that has
            // JPreComplemento but lacks one of the other four is not changed by this step.
            if (!ExisteColumna("comprobante", "JPreComplemento", new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR))))
            {
                ScriptServidorManager.ExecuteSqlScript(new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR)), @"
                            begin tran
                                alter table comprobante add JPreComplemento varchar(max) null
                                alter table comprobante add IdTipoComplemento int not null default 0 
                                alter table concepto add JPropiedadesComplemento varchar(max)  null
                                alter table comprobante add NumRegIdTribReceptor varchar(128) not null default('')
                                alter table comprobante add ResidenciaFiscalReceptor varchar(24) not null default('')
                            commit tran

                    ");
                afectados++;
            }

            // ComplementoPago is keyed by its Guid rather than by an identity column; the closing
            // script adds its Version and PropiedadesJsonStr columns.
            if (!ExisteTabla("ComplementoPago", new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR))))
            {
                ScriptServidorManager.ExecuteSqlScript(new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR)),
                    @"   
                    CREATE TABLE [dbo].[ComplementoPago](
	                                    [Guid] [uniqueidentifier] NOT NULL,
	                                    [GuidComprobante] [uniqueidentifier] NOT NULL,
	                                    [Fecha] [datetime] NOT NULL,	
	                                    [Monto] [decimal](18, 4) NOT NULL,	
	                                    [FechaActualizacion] [datetime] NOT NULL,
	                                    [Eliminado] [bit] NOT NULL,
	                                    [IdEstatus] [tinyint] NOT NULL,
	                                    [IdUsuarioServidor] [int] NOT NULL	
                                     CONSTRAINT [PK_ComplementoPago] PRIMARY KEY CLUSTERED 
                                    (
	                                    [Guid] ASC
                                    ))                     
                    ");
            }

            if (!ExisteColumna("pagospago", "GuidComplementoPago", new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR))))
            {
                ScriptServidorManager.ExecuteSqlScript(new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR)), @" alter table pagospago add GuidComplementoPago uniqueidentifier not null default ('00000000-0000-0000-0000-000000000000') ");
                afectados++;
            }


            if (!ExisteColumna("pagospago", "Numero", new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR))))
            {
                ScriptServidorManager.ExecuteSqlScript(new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR)), @" alter table pagospago add Numero tinyint not null default (0) ");
                afectados++;
            }



            // The NOT NULL JSON column starts as '{}' on existing rows through its default.
            if (!ExisteColumna("comprobante", "PropiedadesJsonStr", new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR))))
            {
                ScriptServidorManager.ExecuteSqlScript(new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR)), @" alter table comprobante add PropiedadesJsonStr varchar(max) not null default ('{}') ");
                afectados++;
            }


            if (!ExisteColumna("Concepto", "DescartarImpuestos", new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR))))
            {
                ScriptServidorManager.ExecuteSqlScript(new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR)), @" alter table  Concepto add DescartarImpuestos bit not null default (0) ");
                afectados++;
            }

            // ColumnaEsDeLongitud with -1 asks whether Observaciones is already varchar(max); any
            // other length is converted to varchar(max) null.
            if (!ColumnaEsDeLongitud("Comprobante", "Observaciones", -1, new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR))))
            {
                ScriptServidorManager.ExecuteSqlScript(new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR)), @"alter table comprobante alter column observaciones varchar(max) null ");
                afectados++;
            }


            if (!ExisteColumna("Receptor", "PropiedadesJsonStr", new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR))))
            {
                ScriptServidorManager.ExecuteSqlScript(new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR)), @" alter table  Receptor add PropiedadesJsonStr varchar(max) not null default ('{}') ");
                afectados++;
            }



            // Sirve para poder agregar nuevas columnas sin necesidad de actualizar la bd del cliente

            ScriptServidorManager.ExecuteSqlScript(new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALOR)),
                   @"

                                if (not exists(select * from sys.columns where Name = N'Version' and Object_ID = Object_ID(N'ComplementoPago')))
                                begin
	                                alter table ComplementoPago add [Version] varchar(10) not null default('1.0')
                                end
								if (not exists(select * from sys.columns where Name = N'PropiedadesJsonStr' and Object_ID = Object_ID(N'ComplementoPago')))
                                begin
	                                alter table ComplementoPago add PropiedadesJsonStr varchar(max) not null default('{}')
                                end
								if (not exists(select * from sys.columns where Name = N'PropiedadesJsonStr' and Object_ID = Object_ID(N'PagosPago')))
                                begin
	                                alter table PagosPago add PropiedadesJsonStr varchar(max) not null default('{}')
                                end
								if (not exists(select * from sys.columns where Name = N'PropiedadesJsonStr' and Object_ID = Object_ID(N'PagosPagoDoctoRelacionado')))
                                begin
	                                alter table PagosPagoDoctoRelacionado add PropiedadesJsonStr varchar(max) not null default('{}')
                                end
								if (not exists(select * from sys.columns where Name = N'XmlCFDI' and Object_ID = Object_ID(N'PagosPagoDoctoRelacionado')))
                                begin
	                                alter table PagosPagoDoctoRelacionado add XmlCFDI varchar(max) not null default('')
                                end

                                if (not exists(select * from sys.columns where Name = N'PropiedadesJson' and Object_ID = Object_ID(N'concepto')))
                                begin
	                                alter table concepto add PropiedadesJson varchar(max)  not null default('{}')
                                end


                              IF EXISTS (
                                SELECT 1 
                                FROM INFORMATION_SCHEMA.COLUMNS 
                                WHERE TABLE_NAME = 'Concepto' 
                                  AND COLUMN_NAME = 'NoIdentificacion' 
                                  AND DATA_TYPE = 'varchar' 
                                  AND CHARACTER_MAXIMUM_LENGTH = 20
                            )
                            BEGIN
                                ALTER TABLE Concepto
                                ALTER COLUMN NoIdentificacion VARCHAR(100);
                            END

                ");


            // The guarded script just above runs on every call. Each IF NOT EXISTS adds a column
            // only when it is missing, and NoIdentificacion is widened only while it is
            // varchar(20), so repeated runs change nothing; none of it counts toward afectados.
            return afectados;
        }

        #endregion

        /// <summary>
        /// Turns query results into INSERT statements, each guarded by IF NOT EXISTS on the row's
        /// primary-key values when the table has a key. Its state lives in static fields that every
        /// GenerateScript call rewrites, so calls must not overlap.
        /// </summary>
        public static class GeneradorScripts
        {
            /// <summary>
            /// Catalog query templates whose '{0}' placeholders take a table name or schema id
            /// through string.Format.
            /// </summary>
            private static class Query
            {
                public static string SchemaQuery = "SELECT name,schema_id FROM sys.schemas WHERE schema_id>5 AND schema_id<100";
                public static string TableQueryForSchema = "SELECT name,object_id FROM sys.tables WHERE schema_id={0} order by name";
                public static string ColumnsQueryForTable = "SELECT name,column_id from sys.columns where object_id=Object_Id('{0}') order by column_Id";
                /// <summary>
                /// Returns each column's name and SQL type name; GenerateScript keeps the type to
                /// decide how each value is written.
                /// </summary>
                public static string ColumnInfoQuery = "SELECT c.name ColumnName,t.name as TypeName,c.max_Length as Max_Length,c.is_nullable as Is_Nullable  FROM sys.columns c JOIN sys.types AS t ON c.user_type_id=t.user_type_id where object_id=Object_Id('{0}')";
                /// <summary>
                /// Returns the primary-key column names for a table name through its PRIMARY KEY
                /// constraint. GenerateScript appends a schema filter when the table name is
                /// qualified.
                /// </summary>
                public static string GetPrimaryKey = "SELECT B.COLUMN_NAME FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS A, INFORMATION_SCHEMA.CONSTRAINT_COLUMN_USAGE B WHERE CONSTRAINT_TYPE = 'PRIMARY KEY' AND A.CONSTRAINT_NAME = B.CONSTRAINT_NAME AND A.TABLE_NAME='{0}'";
            }
            /// <summary>
            /// Primary-key columns of the table being processed, replaced for each table.
            /// </summary>
            static List<string> pkColumnsGetPrimaryKeys = null;
            /// <summary>
            /// Ignored column names taken from the current tuple's third item.
            /// </summary>
            static List<string> camposIgnorar = new List<string>();
            static List<int> indicesIgnorar = new List<int>();
            /// <summary>
            /// Maps column name to SQL type name for the current table and is cleared for each
            /// table; AppendColumnWithWithoutQuote reads it.
            /// </summary>
            static Dictionary<string, string> columnDataTypes = new Dictionary<string, string>();
            static List<Tuple<string, string, string>> queries = new List<Tuple<string, string, string>>();
            /// <summary>
            /// Connection string used by ExecuteQuery, set at the start of each GenerateScript
            /// call.
            /// </summary>
            static string connectionString = "";

            /// <summary>
            /// Genera los inserts de cada tabla; cada elemento de tablasQueries es (tabla, consulta, campos a ignorar separados por ',')
            /// </summary>
            /// <param name="connectionStringP"></param>
            /// <param name="tablasQueries"></param>
            /// <returns></returns>
            public static string GenerateScript(string connectionStringP, List<Tuple<string, string, string>> tablasQueries)
            {
                // Produces one string. For each tuple (table, select query, ignored columns) and
                // each row of that query, it writes an optional IF NOT EXISTS guard on the key
                // values and one INSERT, with rows separated by a long dashed line and tables by a
                // shorter one. The INSERT column list comes from sys.columns while the values
                // follow the query's columns, so the query must return the kept columns in that
                // same order, as SELECT * does.
                string resultado = string.Empty;
                connectionString = connectionStringP;
                queries = tablasQueries;                

                string consultaPKTable;
                foreach (Tuple<string,string,string> item in queries)
                {
                    // The third item is split on commas. A blank item yields one empty name, which
                    // matches no column, so nothing is ignored. Comparisons trim and lower-case
                    // both sides, so ' ID' ignores column Id.
                    camposIgnorar = item.Item3.Split(',').ToList(); //Parametro externo: Campos a ignorar, separador de campos es ,
                
                    StringBuilder resultInsert = new StringBuilder();
                    columnDataTypes.Clear();

                    // A dotted name that does not start with '[' is read as schema.table:
                    // 'ventas.Cliente' looks up the keys of table Cliente with CONSTRAINT_SCHEMA
                    // 'ventas'. Any other name is looked up as a whole table name in any schema.
                    if(item.Item1.Contains(".") && !item.Item1.StartsWith("["))
                    {
                        pkColumnsGetPrimaryKeys= GetPKColumns(string.Format(Query.GetPrimaryKey, item.Item1.Split('.')[1]) + $" AND A.CONSTRAINT_SCHEMA= '{item.Item1.Split('.')[0]}'");

                    }
                    else
                    {
                        pkColumnsGetPrimaryKeys = GetPKColumns(string.Format(Query.GetPrimaryKey, item.Item1));

                    }


                    string inicioConsultaPK = $"IF NOT EXISTS (Select 1 from {item.Item1} WHERE ";
                    // Column metadata and data rows come from two separate queries, each on a
                    // fresh connection.
                    DataTable dtInfo = ExecuteQuery(string.Format(Query.ColumnInfoQuery, item.Item1));
                    DataTable dt = ExecuteQuery(item.Item2);

                    resultInsert.Append($" INSERT INTO {item.Item1}(");                    
                    int index = 0;
                    // Builds the column list and records each kept column's type; ignored columns
                    // are left out of both.
                    foreach (DataRow oRow in dtInfo.Rows)
                    {                        
                        if(!camposIgnorar.Any(item => item.Trim().ToLower() == oRow["ColumnName"].ToString().Trim().ToLower()))
                        {
                            resultInsert.Append(oRow["ColumnName"].ToString() + ",");
                            columnDataTypes.Add(oRow["ColumnName"].ToString(), oRow["TypeName"].ToString());
                        }
                        else
                        {
                            indicesIgnorar.Add(index);
                        }
                        index++;


                    }
                    // The trailing comma is dropped and ' VALUES (' appended, giving for example '
                    // INSERT INTO Cliente(Id,Nombre) VALUES ('.
                    string firststr = resultInsert.ToString().TrimEnd(',') + ") VALUES (";

                    index = 0;
                    foreach (DataRow oDataRow in dt.Rows)
                    {
                        StringBuilder valoresFila = new StringBuilder();
                        string strValResult = "";

                        consultaPKTable = "";

                        foreach (DataColumn oCol in dt.Columns)
                        {
                            // Ignored columns are skipped in the values exactly as in the column
                            // list, which keeps the two aligned.
                            if (camposIgnorar.Any(campo => campo.Trim().ToLower() == oCol.ColumnName.Trim().ToLower()))
                                continue;

                            // DBNull becomes null, so AppendColumnWithWithoutQuote writes the
                            // keyword null; any other value is passed both as text and as the
                            // stored object.
                            var valorCelda = oDataRow[oCol.ColumnName] == DBNull.Value ? null : oDataRow[oCol.ColumnName].ToString();
                            string currColumnName = oCol.ColumnName;

                            // For each primary-key column of the row, 'Name= value AND ' is
                            // appended to the guard condition.
                            foreach (var pkColumn in pkColumnsGetPrimaryKeys)
                            {
                                if (pkColumn == currColumnName)
                                {
                                    if (!camposIgnorar.Any(item => item.Trim().ToLower() == currColumnName.Trim().ToLower()))
                                    {
                                        consultaPKTable += oCol.ColumnName + "= ";

                                        consultaPKTable += AppendColumnWithWithoutQuote(valorCelda, currColumnName,oDataRow[oCol.ColumnName]);

                                        consultaPKTable += " AND ";
                                    }
                                        
                                }
                            }

                            strValResult = AppendColumnWithWithoutQuote(valorCelda, oCol.ColumnName, oDataRow[oCol.ColumnName]);

                            strValResult += ",";
                            valoresFila.Append(strValResult);
                        }
                        index++;
                        // The trailing ' AND' is removed by trimming and then keeping Length - 4
                        // characters of the untrimmed length. 'Id= 5 AND ' is 10 characters, trims
                        // to 'Id= 5 AND', and Substring(0, 6) leaves 'Id= 5 ', so the row becomes
                        // 'IF NOT EXISTS (Select 1 from Cliente WHERE Id= 5 ) INSERT INTO
                        // Cliente(Id,Nombre) VALUES (5,'x')'. Two keys, 'A= 1 AND B= 2 AND ', give
                        // 'A= 1 AND B= 2 '. A table without key columns gets the INSERT alone.
                        if(!string.IsNullOrEmpty(consultaPKTable))
                            resultado += inicioConsultaPK + consultaPKTable.Trim().Substring(0, consultaPKTable.Length - 4) + ")";

                        resultado += firststr + valoresFila.ToString().TrimEnd(',') + ")";
                        resultado += Environment.NewLine + "------------------------------------------------------------" + Environment.NewLine;

                    }
                    resultado += "-------------------------" + Environment.NewLine;

                }
                return resultado;
            }

            static void GetTableAndQuery(string queryInfo)
            {
                foreach (string item in queryInfo.Split(','))
                {
                    string[] res = item.Split('|');
                    if (res.Length == 2) 
                        queries.Add(new Tuple<string, string,string>(res[0], "SELECT * FROM " + res[0] + " WHERE " + res[1], ""));
                    else
                        queries.Add(new Tuple<string, string,string>(res[0], "SELECT * FROM " + res[0], ""));
                }

            }

            /// <summary>
            /// Fills a DataTable from commandText on a new connection to connectionString. The
            /// adapter opens and closes the connection, the using block disposes it, and exceptions
            /// pass on with their type unchanged.
            /// </summary>
            static DataTable ExecuteQuery(string commandText)
            {
                DataTable dt = new DataTable();

                try
                {
                    using (SqlConnection conn = new SqlConnection(connectionString))
                    {
                        if (!LlamarInterceptor(connectionString, commandText))
                            return null;

                        using (SqlCommand cmd = new SqlCommand(commandText, conn))
                        {
                            cmd.CommandType = CommandType.Text;
                            SqlDataAdapter da = new SqlDataAdapter(cmd);
                            da.Fill(dt);
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                return dt;
            }
            /// <summary>
            /// Returns the COLUMN_NAME values of the key query, one per key column; a table without
            /// a primary key gives an empty list.
            /// </summary>
            static List<string> GetPKColumns(string commandText)
            {
                List<string> pks= ExecuteQuery(commandText).AsEnumerable().Select(r => r.Field<string>("COLUMN_NAME")).ToList();

                return pks;
            }


            /// <summary>
            /// Renders one value as SQL text from the column's type name, testing substrings in
            /// this order. A null value gives null. A type containing 'date' (date, datetime,
            /// datetime2, smalldatetime, datetimeoffset) is quoted after BDManager.ObtenerFechaStr.
            /// 'binary' types go through ToStringFromBytes. uniqueidentifier and char or text types
            /// are quoted with doubled quotes, so it's becomes 'it''s'. bit becomes 1 or 0.
            /// Anything else, such as int or decimal, is written as its ToString text.
            /// </summary>
            static string AppendColumnWithWithoutQuote(string value, string columnName, object valorObj)
            {
                string res = "";

                string type = "";
                columnDataTypes.TryGetValue(columnName, out type);

                if (value == null)
                {
                    res = "null";
                }
                else if (type.Contains("date") )
                {
                    // The date is converted from the stored object, not from its text, before
                    // BDManager.ObtenerFechaStr formats it.
                    res =  "'" +BDManager.ObtenerFechaStr(Convert.ToDateTime(valorObj) ) + "'";
                }
                else if (type.Contains("binary"))
                {
                    if (valorObj != null)
                    {
                        res = ToStringFromBytes((byte[])valorObj);
                    }
                    else
                    {
                        res = "null";
                    }
                    
                }
                else if (type.Contains("uniqueidentifier") || type.Contains("char") || type.Contains("text"))
                {
                    res = "'" + LiteralSql(value) + "'";
                }
                else if (type.Contains("bit"))
                {
                    // bool.Parse accepts the 'True' and 'False' text that a boolean's ToString
                    // produces.
                    res = (bool.Parse(value) ? "1" : "0");
                }
                else
                {
                    res = value;
                }

                return res;
            }

            /// <summary>
            /// Encodes the bytes as base64 inside an XQuery cast that SQL Server turns back into
            /// varbinary(max). Bytes 1, 2, 3 give 'AQID' and the text cast('' as
            /// xml).value('xs:base64Binary(''AQID'')', 'varbinary(max)'); the doubled quotes become
            /// single quotes inside the outer literal.
            /// </summary>
            public static string ToStringFromBytes(byte[] bytes)
            {
                string base64 = Convert.ToBase64String(bytes);

                return " cast('' as xml).value('xs:base64Binary(''"+ base64 + "'')', 'varbinary(max)') ";
            }
        }

        /// <summary>
        /// Backs up, restores and drops a customer database, choosing the method by the server's
        /// type in Constantes.ServidoresPermitidos; results come back through callbacks or a bool
        /// task.
        /// </summary>
        public static class Respaldos
        {

            /// <summary>
            /// Crear respaldo base de datos del cliente
            /// </summary>
            /// <param name="cadenaConexion">The Cadena conexion.</param>
            /// <param name="nombreArchivoRespaldo">The Nombre archivo respaldo.</param>
            /// <param name="onRespaldado">The on respaldado.</param>
            public static void ProcesarCrearRespaldoBaseDeDatos(string cadenaConexion, string nombreArchivoRespaldo, Action<bool> onRespaldado)
            {
                // The connection's server name is matched, trimmed and case-insensitively, against
                // the allowed servers. RDS servers back up to S3 and SQLCompleto servers to a disk
                // file. For any other server type no backup runs and onRespaldado is never called.
                var datosCnxUsr = Utilerias.Red.ObtenerDatosCadenaConexion(cadenaConexion);

                var servidorPermitido = Constantes.ServidoresPermitidos.Where(item => item.Nombre.Trim().ToLower() == datosCnxUsr.Servidor.Trim().ToLower()).FirstOrDefault();
                if(servidorPermitido.TipoServidor == TipoServidorPermitidoRENDALOR.AmazonRDS) //Amazon RDS
                {
                    CrearRespaldoServidorAmazonRDS(datosCnxUsr, nombreArchivoRespaldo, onRespaldado);
                }
                else if ( servidorPermitido.TipoServidor == TipoServidorPermitidoRENDALOR.SQLCompleto)
                {
                    CrearRespaldoServidorSQLCompleto(datosCnxUsr, nombreArchivoRespaldo, onRespaldado);
                }
            }

            /// <summary>
            /// Respaldar Base de Datos: Solo para base likedes: Amazon RDS
            /// </summary>
            /// <param name="datosCnxUsr">The datos MNX usr.</param>
            /// <param name="nombreArchivoRespaldo">The Nombre archivo respaldo.</param>
            /// <param name="onRespaldado">The on respaldado.</param>
            public static async void CrearRespaldoServidorAmazonRDS(Utilerias.Red.DatosConexionBD datosCnxUsr, string nombreArchivoRespaldo, Action<bool> onRespaldado)
            {
                // Uses the same RDS procedure as CrearRespaldo, but the S3 object is
                // nombreArchivoRespaldo plus '.bak', polling is every 5 seconds, and the outcome
                // is one bool through onRespaldado: true on SUCCESS, false at the poll limit or on
                // any error.
                var cnxString = ObtenerCadenaRDSAdminPorDatosCadenaUsuario(datosCnxUsr);
                try
                {
                    var query = $@"                                

                                alter database {IdentificadorSql(datosCnxUsr.BaseDatos)} set single_user with rollback immediate
                                alter database {IdentificadorSql(datosCnxUsr.BaseDatos)} set MULTI_USER


                               exec msdb.dbo.rds_backup_database 
                                @source_db_name='{LiteralSql(datosCnxUsr.BaseDatos)}', 
                                @s3_arn_to_backup_to='{LiteralSql(Constantes.RutaRespaldosS3 + "/" + nombreArchivoRespaldo + ".bak")}',
                                @overwrite_S3_backup_file=1;                                                                                                                            
                        ";


                    // BDManager.ObtenerBDConfig wraps the rdsadmin connection so Consultar can use
                    // it.
                    var bdCfg = BDManager.ObtenerBDConfig(new SqlConnection(cnxString));
                    int iTaskId = Convert.ToInt32(ScriptServidorManager.Consultar(query, bdCfg).Rows[0]["task_id"]);

                    //Checar cuando terminó de crear respaldo:
                    bool respaldoCreado = false;

                    query = $@" exec msdb..rds_task_status @task_id = {iTaskId} ";

                    // Up to 241 status reads at 5-second intervals, about twenty minutes, before
                    // giving up.
                    int contaMax = 240;
                    int conta = 0;
                    while (!respaldoCreado)
                    {
                        await Task.Delay(5000);

                        var dt = ScriptServidorManager.Consultar(query, bdCfg);
                        var estadoTarea = dt.Rows[0]["lifecycle"].ToString().ToUpper();
                        if (estadoTarea == "SUCCESS")
                        {
                            respaldoCreado = true;
                            break;
                        }
                        else
                        {
                            if (conta >= contaMax)
                                break;
                        }

                        conta++;
                    }

                    // The callback runs once, after the loop, with the final state.
                    onRespaldado(respaldoCreado);
                }
                catch (Exception ex)
                {
                    ScriptServidorManager.log.Error("Error al respaldar bd " + datosCnxUsr.BaseDatos, ex);
                    onRespaldado(false);
                }
            }

            /// <summary>
            /// Restaurar Base de Datos: Solo para base likedes: Amazon RDS
            /// </summary>
            /// <param name="datosCnxUsr">The datos MNX usr.</param>
            /// <param name="nombreArchivoRespaldo">The Nombre archivo respaldo.</param>
            /// <param name="onRespaldado">The on respaldado.</param>
            public static async void RestaurarRespaldoServidorAmazonRDS(Utilerias.Red.DatosConexionBD datosCnxUsr, string nombreArchivoRespaldo, Action<bool> onRespaldado)
            {

                // Starts rds_restore_database from the S3 object nombreArchivoRespaldo plus '.bak'
                // into a database named as in the connection, then polls exactly like the backup:
                // true on SUCCESS, false at the limit or on any error.
                var cnxString = ObtenerCadenaRDSAdminPorDatosCadenaUsuario(datosCnxUsr);

                try
                {
                    var query = $@"                                                                

                               exec msdb.dbo.rds_restore_database
                                @restore_db_name='{LiteralSql(datosCnxUsr.BaseDatos)}', 
                                @s3_arn_to_restore_from='{LiteralSql(Constantes.RutaRespaldosS3 + "/" + nombreArchivoRespaldo + ".bak")}';                                                                                   
                        ";
                    var bdCfg = BDManager.ObtenerBDConfig(new SqlConnection(cnxString));
                    int iTaskId = Convert.ToInt32(ScriptServidorManager.Consultar(query, bdCfg).Rows[0]["task_id"]);

                    //Checar cuando terminó de restaurar respaldo:
                    bool respaldoRestaurado = false;

                    query = $@" exec msdb..rds_task_status @task_id = {iTaskId} ";

                    int contaMax = 240;
                    int conta = 0;
                    while (!respaldoRestaurado)
                    {
                        await Task.Delay(5000);

                        var dt = ScriptServidorManager.Consultar(query, bdCfg);
                        var estadoTarea = dt.Rows[0]["lifecycle"].ToString().ToUpper();
                        if (estadoTarea == "SUCCESS")
                        {
                            respaldoRestaurado = true;
                            break;
                        }
                        else
                        {
                            if (conta >= contaMax)
                                break;
                        }

                        conta++;
                    }

                    onRespaldado(respaldoRestaurado);
                }
                catch (Exception ex)
                {
                    ScriptServidorManager.log.Error("Error al restaurar bd " + datosCnxUsr.BaseDatos, ex);
                    onRespaldado(false);
                }
            }


            /// <summary>
            /// Respaldar Base de Datos: Solo para bases tipo SQLExpress o SQLServer
            /// </summary>
            /// <param name="datosCnxUsr"></param>
            /// <param name="nombreArchivoRespaldo"></param>
            /// <param name="onRespaldado"></param>
            public static async void CrearRespaldoServidorSQLCompleto(Utilerias.Red.DatosConexionBD datosCnxUsr, string nombreArchivoRespaldo, Action<bool> onRespaldado)
            {
                //lugar para guardar el respaldo
                string carpetaRespaldoBaseDatos = Constantes.RutaRespaldosSQLServerLinux;
                // The database name is removed from the file name and an underscore is prefixed,
                // giving the suffix for ScriptCrearRespaldo. With database Tienda and name
                // 'Tienda_r1' the suffix is '__r1', and the file becomes
                // <carpeta>/Tienda/Tienda__r1.bak.
                nombreArchivoRespaldo = "_" + nombreArchivoRespaldo.Replace(datosCnxUsr.BaseDatos, "");
                string scriptCrearRespaldo = ScriptCrearRespaldo(datosCnxUsr.BaseDatos, carpetaRespaldoBaseDatos, nombreArchivoRespaldo);

                // The backup runs from master on the customer's server with the customer's
                // credentials.
                var bdCfg = new VELDEVAN.Base.BDConfig(
                            Utilerias.Red.ObtenerCadenaConexion(datosCnxUsr.Servidor, datosCnxUsr.Usuario, datosCnxUsr.Contrasenia, "master", datosCnxUsr.SeguridadIntegrada, datosCnxUsr.GuardarContrasenia, datosCnxUsr.SegundosTimeout)
                            );
                
                
                try
                {
                    await Task.Run(() => {
                        ScriptServidorManager.Ejecutar(scriptCrearRespaldo, bdCfg);
                
                    });

                    // true is reported once Ejecutar returns; any exception from it reports false
                    // instead.
                    onRespaldado(true);

                }
                catch (Exception ex)
                {
                    ScriptServidorManager.log.Error("Error al respaldar bd " + datosCnxUsr.BaseDatos, ex);
                    onRespaldado(false);
                }
            }

            /// <summary>
            /// Restaurar Base de Datos: Solo para bases tipo SQLExpress o SQLServer
            /// </summary>
            /// <param name="datosCnxUsr"></param>
            /// <param name="nombreArchivoRespaldo"></param>
            /// <param name="onRespaldado"></param>
            public static async void RestaurarRespaldoServidorSQLCompleto(Utilerias.Red.DatosConexionBD datosCnxUsr, string nombreArchivoRespaldo, Action<bool> onRespaldado)
            {
                //lugar donde se guarda el respaldo
                string carpetaRespaldoBaseDatos = Constantes.RutaRespaldosSQLServerLinux;
                // The same suffix rule as the backup, so the same nombreArchivoRespaldo resolves
                // to the same .bak path.
                nombreArchivoRespaldo = "_" + nombreArchivoRespaldo.Replace(datosCnxUsr.BaseDatos, "");
                string scriptRestaurarRespaldo = ScriptRestaurarRespaldo(datosCnxUsr.BaseDatos, carpetaRespaldoBaseDatos, nombreArchivoRespaldo);

                var bdCfg = new VELDEVAN.Base.BDConfig(
                            Utilerias.Red.ObtenerCadenaConexion(datosCnxUsr.Servidor, datosCnxUsr.Usuario, datosCnxUsr.Contrasenia, "master", datosCnxUsr.SeguridadIntegrada, datosCnxUsr.GuardarContrasenia, datosCnxUsr.SegundosTimeout)
                            );
                


                try
                {
                    await Task.Run(() => {
                        ScriptServidorManager.Ejecutar(scriptRestaurarRespaldo, bdCfg);
                
                    });

                    onRespaldado(true);

                }
                catch (Exception ex)
                {
                    ScriptServidorManager.log.Error("Error al respaldar bd " + datosCnxUsr.BaseDatos, ex);
                    onRespaldado(false);
                }
            }


            /// <summary>
            /// Drops a customer's database and, when desactivarUsuario is set, first records what
            /// it held and then deactivates the server user. An empty connection string gives false
            /// without doing anything; any failure sets UltimoError and gives false.
            /// </summary>
            public static async Task<bool> ProcesarBorrarBaseDeDatos(UsuarioServidor usuarioSrv, string cadenaConexion, string nombreArchivoRespaldo, bool desactivarUsuario = true)
            {
                bool borrado = false;
                if (!string.IsNullOrEmpty(cadenaConexion))
                {
                    try
                    {
                        await Task.Run(() =>
                        {
                            // Companies and branches are read before the drop because they are
                            // saved into the user's JSON properties afterward, when the database
                            // no longer exists. The two SELECTs come back as Tables[0] and
                            // Tables[1] of one DataSet.
                            string query = $@"
                                select id,guid,nombre from empresa where idusuarioservidor = {usuarioSrv.Id} and eliminado = 0
                                select id,guid,idempresa,descripcion,nosucursal from sucursal where idusuarioservidor = {usuarioSrv.Id} and eliminado = 0
                            ";

                            List<EmpresaPOCO> empresas = new List<EmpresaPOCO>();
                            var cnx = new SqlConnection(cadenaConexion);
                            DataSet ds = ScriptServidorManager.ConsultarDS(query, cnx);
                            foreach (DataRow rowEmpresa in ds.Tables[0].Rows)
                            {
                                empresas.Add(new EmpresaPOCO()
                                {
                                    Id = Convert.ToInt32(rowEmpresa["Id"]),
                                    Guid = Guid.Parse(rowEmpresa["Guid"].ToString()),
                                    Nombre = rowEmpresa["Nombre"].ToString(),
                                });
                            }

                            foreach (DataRow rowSucursal in ds.Tables[1].Rows)
                            {
                                SucursalPOCO suc = new SucursalPOCO()
                                {
                                    Id = Convert.ToInt32(rowSucursal["Id"]),
                                    Guid = Guid.Parse(rowSucursal["Guid"].ToString()),
                                    Descripcion = rowSucursal["Descripcion"].ToString(),
                                    IdEmpresa = Convert.ToInt32(rowSucursal["IdEmpresa"]),
                                    NoSucursal = Convert.ToInt32(rowSucursal["NoSucursal"])
                                };
                                // A branch whose IdEmpresa matches no loaded company is left out
                                // of the saved list.
                                var empresa = empresas.Where(item => item.Id == suc.IdEmpresa).FirstOrDefault();
                                if (empresa != null)
                                {
                                    empresa.Sucursales.Add(suc); // Agrega la sucursal con el ID correspondiente
                                }
                            }



                            if (cnx.State != ConnectionState.Closed)
                            {
                                cnx.Close();
                            }

                            // The drop is chosen by server type as the backup is. For an unlisted
                            // type nothing is dropped, yet the steps below still run.
                            BorrarBaseDatosPorTipoServidor(Utilerias.Red.ObtenerDatosCadenaConexion(cadenaConexion));
                            if (desactivarUsuario)
                            {
                                // The backup file name and the company list go into the user's
                                // JSON properties before the stored connection string is marked.
                                PropiedadesJsonUsuarioServidor propJson = UsuarioServidor.ObtenerPropiedadesJson(usuarioSrv.Id);
                                propJson.RespaldoBDDesactivacion = nombreArchivoRespaldo;
                                propJson.EmpresasRegistradas = empresas;
                                UsuarioServidor.ActualizarPropiedadesJson(usuarioSrv.Guid, Utilerias.SerializarJson(propJson, false));

                                // Prefixing '(expirado)---' keeps the previous connection string
                                // in the row with a visible mark, and idestatus 0 marks the user
                                // inactive. Both statements run on the RENDALORServidor database.
                                string q = $@"

                                                        update UsuarioServidorConnectionString set connectionString = '(expirado)---{cadenaConexion.Replace("'", "''")}' where idusuarioservidor = {usuarioSrv.Id}
                            
                                                        update usuarioservidor  set idestatus = 0, fechaactualizacion = getdate() where id = {usuarioSrv.Id}  
";
                                ScriptServidorManager.Ejecutar(
                                    q,
                                    new SqlConnection(BDManager.ObtenerConexion(BaseDeDatos.RENDALORServidor)));
                            }
                            // borrado becomes true only after every step in the task has finished;
                            // awaiting the task rethrows any failure into the catch below.
                            borrado = true;
                        });

                    }
                    catch (Exception ex)
                    {
                        UltimoError = ex.Message;
                        return false;
                    }
                }


                return borrado;
            }



            /// <summary>
            /// Uses the same server-type lookup as ProcesarCrearRespaldoBaseDeDatos; an unlisted
            /// type drops nothing.
            /// </summary>
            public static void BorrarBaseDatosPorTipoServidor(Utilerias.Red.DatosConexionBD datosCnxUsr)
            {

                var servidorPermitido = Constantes.ServidoresPermitidos.Where(item => item.Nombre.Trim().ToLower() == datosCnxUsr.Servidor.Trim().ToLower()).FirstOrDefault();
                if (servidorPermitido.TipoServidor == TipoServidorPermitidoRENDALOR.AmazonRDS) //Amazon RDS
                {
                    BorrarBaseDatosAmazonRDS(datosCnxUsr);
                }
                else if (servidorPermitido.TipoServidor == TipoServidorPermitidoRENDALOR.SQLCompleto)
                {
                    BorrarBaseDatosSQLCompleto(datosCnxUsr);

                }
            }


            /// <summary>
            /// Borrar bd SQL Server SQLExpress u SQLServer
            /// </summary>
            /// <param name="datosCnxUsr"></param>
            public static void BorrarBaseDatosSQLCompleto(Utilerias.Red.DatosConexionBD datosCnxUsr)
            {
                // Builds 'Kill n;' for every session on the database except this one, runs them,
                // forces single-user mode and drops the database, all from master. COALESCE starts
                // the accumulation from an empty string, because concatenating onto NULL would
                // yield NULL.
                string scriptBorrarBD = $@"

                            DECLARE @DatabaseName nvarchar(50)
                            SET @DatabaseName = '{LiteralSql(datosCnxUsr.BaseDatos)}'

                            DECLARE @SQL varchar(max)

                            SELECT @SQL = COALESCE(@SQL,'') + 'Kill ' + Convert(varchar, SPId) + ';'
                            FROM MASTER..SysProcesses
                            WHERE DBId = DB_ID(@DatabaseName) AND SPId <> @@SPId

                            EXEC(@SQL)

                            alter database {IdentificadorSql(datosCnxUsr.BaseDatos)} set single_user with rollback immediate

                               DROP DATABASE {IdentificadorSql(datosCnxUsr.BaseDatos)};                                                                
                        ";
                BDHelper.Ejecutar(
                    new VELDEVAN.Base.BDConfig(Utilerias.Red.ObtenerCadenaConexion(datosCnxUsr.Servidor, datosCnxUsr.Usuario, datosCnxUsr.Contrasenia, "master", datosCnxUsr.SeguridadIntegrada, datosCnxUsr.GuardarContrasenia, datosCnxUsr.SegundosTimeout)),
                    scriptBorrarBD
                );

            }


            /// <summary>
            /// Borrar bd en RDS amazon
            /// </summary>
            /// <param name="datos"></param>
            public static void BorrarBaseDatosAmazonRDS(Utilerias.Red.DatosConexionBD datos)
            {
                // The RDS variant kills the database's sessions, calls
                // rdsadmin.dbo.rds_set_database_online, and then runs DROP DATABASE on the
                // rdsadmin connection. @Sql starts as '' so the concatenation does not become
                // NULL.
                string scriptBorrarBD = $@"
                                declare @Sql varchar(1000), @databasename varchar(100) 
                                set @databasename = '{LiteralSql(datos.BaseDatos)}' 
                                set @Sql = ''  
                                select  @Sql = @Sql + 'kill ' + convert(char(10), spid) + ' ' 
                                from    master.dbo.sysprocesses 
                                where   db_name(dbid) = @databasename
                                     and 
                                     dbid <> 0 
                                     and 
                                     spid <> @@spid 
                                exec(@Sql)

                                EXEC rdsadmin.dbo.rds_set_database_online N'{LiteralSql(datos.BaseDatos)}'
                                --ALTER DATABASE {IdentificadorSql(datos.BaseDatos)} SET PARTNER OFF;
                                                                
                                DROP DATABASE {IdentificadorSql(datos.BaseDatos)};
                                
                        ";

                BDHelper.Ejecutar(
                    BDManager.ObtenerBDConfig(new SqlConnection(ScriptServidorManager.ObtenerCadenaRDSAdminPorDatosCadenaUsuario(datos))),
                    scriptBorrarBD
                );
            }

            /// <summary>
            /// Returns BACKUP DATABASE text for
            /// &lt;carpeta&gt;/&lt;nombreBD&gt;/&lt;nombreBD&gt;&lt;sufijo&gt;.bak, using forward
            /// slashes. carpeta '/respaldos', nombreBD 'Tienda' and sufijo '__r1' give
            /// /respaldos/Tienda/Tienda__r1.bak. NOINIT appends to an existing file instead of
            /// overwriting it, and STATS = 10 reports progress every ten percent.
            /// </summary>
            public static string ScriptCrearRespaldo(string nombreBD, string carpeta, string sufijoArchivo)
            {
                string query = $@"
                    BACKUP DATABASE {IdentificadorSql(nombreBD)} TO  DISK = N'{LiteralSql(carpeta + "/" + nombreBD + "/" + nombreBD + sufijoArchivo + ".bak")}'
                    WITH NOFORMAT, NOINIT,  NAME = N'{LiteralSql(nombreBD)}-Full Database Backup', SKIP, NOREWIND, NOUNLOAD,  STATS = 10
                ";
                return query;

            }


            /// <summary>
            /// Restores the .bak that ScriptCrearRespaldo names back over the same database and
            /// moves its files to .mdf and .ldf with the same stem. The logical names for MOVE are
            /// read from sys.master_files of the existing database (type 0 data, type 1 log), so
            /// the database must exist and the backup must carry the same logical names.
            /// </summary>
            public static string ScriptRestaurarRespaldo(string nombreBD, string carpeta, string sufijoArchivo)
            {
                string query = $@"
                   ----Make Database to single user Mode
                    ALTER DATABASE {IdentificadorSql(nombreBD)}
                    SET SINGLE_USER WITH
                    ROLLBACK IMMEDIATE
 
                    ----Restore Database (its own backup: the logical file names are the database's)
                    DECLARE @datos sysname = (SELECT name FROM sys.master_files WHERE database_id = DB_ID(N'{LiteralSql(nombreBD)}') AND type = 0),
                        @log sysname = (SELECT name FROM sys.master_files WHERE database_id = DB_ID(N'{LiteralSql(nombreBD)}') AND type = 1)
                    RESTORE DATABASE {IdentificadorSql(nombreBD)}
                    FROM DISK = N'{LiteralSql(carpeta + "/" + nombreBD + "/" + nombreBD + sufijoArchivo + ".bak")}'
                    WITH MOVE @datos TO N'{LiteralSql(carpeta + "/" + nombreBD + "/" + nombreBD + sufijoArchivo + ".mdf")}',
                    MOVE @log TO N'{LiteralSql(carpeta + "/" + nombreBD + "/" + nombreBD + sufijoArchivo + ".ldf")}'
 
                    /*If there is no error in statement before database will be in multiuser
                    mode.
                    If error occurs please execute following command it will convert
                    database in multi user.*/
                    ALTER DATABASE {IdentificadorSql(nombreBD)} SET MULTI_USER
                ";
                return query;
            }
        }

        public static class Compactacion
        {
            /// <summary>
            /// Deletes dated records up to and including fechaAPartir across cash, sales, invoice,
            /// purchase, inventory, order and shipment tables, then reports (true, rows deleted,
            /// 'OK') or (false, -3, message).
            /// </summary>
            public static void CompactarBD(string cadenaConexion, DateTime fechaAPartir, Action<bool, int, string> onFinalizado)
            {
                // The cutoff is written as yyyy-MM-dd, and both it and each row's date are cast to
                // date, so a record dated on the cutoff day at any hour is deleted. Validation
                // triggers are disabled at the start and enabled at the end. Each section deletes
                // detail rows before their headers, because the subqueries reach the details
                // through headers that must still exist. The begin and commit lines are commented
                // out, so each delete stands alone and an error partway leaves earlier deletes in
                // place.
                string query = $@"
                       -- begin tran


                        declare @fechaCompactacionAPartir date = cast('{fechaAPartir.ToString("yyyy-MM-dd")}' as date)
                        declare @filasAfectadas int = 0

                        SET NOCOUNT off; 

                        DISABLE TRIGGER  tgr_valida_modificacion_venta_timbrada ON dbo.venta;
                        DISABLE TRIGGER  tgr_valida_congelamiento_ventas ON dbo.venta;
						disable trigger tgr_valida_congelamiento_devoluciones_venta on dbo.ventadevolucion;
						DISABLE TRIGGER  tgr_valida_congelamiento_facturas ON dbo.comprobante;
						disable Trigger tgr_valida_congelamiento_devoluciones_compra  ON  [dbo].[CompraDevolucion];
						disable Trigger tgr_valida_congelamiento_compras  ON  [dbo].[Compra];
						disable Trigger tgr_valida_congelamiento_remisiones  ON  [dbo].[Remision];
						disable Trigger tgr_valida_congelamiento_movsinv_notas  ON  [dbo].[MovimientoInventarioNota];

                        --#===============CORTES ============================================================

                        IF (EXISTS (SELECT * FROM sys.tables WHERE [name] = 'truncate_protection_cortecaja'))
                                    BEGIN
                                        delete from truncate_protection_cortecaja where id in (select id from CorteCaja where cast(Fecha as date)<=CAST(@fechaCompactacionAPartir as date))
                                    END 

                                    IF EXISTS (SELECT * FROM sys.objects WHERE [name] = 'tgr_evitar_eliminar_cortes' AND [type] = 'TR')
										BEGIN						 
											EXEC ('DISABLE TRIGGER  tgr_evitar_eliminar_cortes ON dbo.cortecaja;');  						 
										end
										IF EXISTS (SELECT * FROM sys.objects WHERE [name] = 'protection_cortecaja_insertar' AND [type] = 'TR')
										BEGIN						 
											EXEC ('DISABLE TRIGGER  protection_cortecaja_insertar ON dbo.cortecaja;');  						 
										end

                        --dbo.CorteCajaVenta
                        delete from CorteCajaVenta where IdCorteCaja in (
	                        select id from CorteCaja where cast(Fecha as date)<=CAST(@fechaCompactacionAPartir as date)
                        )
                        set @filasAfectadas = @filasAfectadas+@@ROWCOUNT

                        --dbo.CorteCajaTotal	
                        delete from CorteCajaTotal where IdCorteCaja in (
	                        select id from CorteCaja where cast(Fecha as date)<=CAST(@fechaCompactacionAPartir as date)
                        )
                        set @filasAfectadas = @filasAfectadas+@@ROWCOUNT

                        --dbo.CorteCaja	
                        delete from CorteCaja where cast(Fecha as date)<=CAST(@fechaCompactacionAPartir as date)
                        set @filasAfectadas = @filasAfectadas+@@ROWCOUNT;


						 IF EXISTS (SELECT * FROM sys.objects WHERE [name] = 'tgr_evitar_eliminar_cortes' AND [type] = 'TR')
										BEGIN						 
											EXEC ('enable TRIGGER  tgr_evitar_eliminar_cortes ON dbo.cortecaja;');  						 
										end

										IF EXISTS (SELECT * FROM sys.objects WHERE [name] = 'protection_cortecaja_insertar' AND [type] = 'TR')
										BEGIN						 
											EXEC ('enable TRIGGER  protection_cortecaja_insertar ON dbo.cortecaja;');  						 
										end;

                        --#===============FIN CORTES ============================================================

print 'pasa cortes-----------------------'

                        --#===============VENTAS ============================================================

                        --dbo.DetalleVentaDevolucion
                        delete from DetalleVentaDevolucion where IdVentaDevolucion in (
	                        select id from VentaDevolucion where IdVenta in (
		                        select id from Venta where cast(Fecha as date)<=CAST(@fechaCompactacionAPartir as date)
	                        )
                        )
                        set @filasAfectadas = @filasAfectadas+@@ROWCOUNT

                        --dbo.VentaDevolucion
                        delete from VentaDevolucion where IdVenta in (
	                        select id from Venta where cast(Fecha as date)<=CAST(@fechaCompactacionAPartir as date)
                        )
                        set @filasAfectadas = @filasAfectadas+@@ROWCOUNT

                        --dbo.DetalleVentaImpuestoTasa
                        delete from DetalleVentaImpuestoTasa where IdDetalleVenta in (
	                        select id from DetalleVenta where IdVenta in (
		                        select id from Venta where cast(Fecha as date)<=CAST(@fechaCompactacionAPartir as date)
	                        )
                        )
                        set @filasAfectadas = @filasAfectadas+@@ROWCOUNT

                        --dbo.DetalleVenta 
                        delete from DetalleVenta where IdVenta in (
	                        select id from Venta where cast(Fecha as date)<=CAST(@fechaCompactacionAPartir as date)
                        )
                        set @filasAfectadas = @filasAfectadas+@@ROWCOUNT

                        --dbo.TipoPagoVenta	
                        delete from TipoPagoVenta where GuidVenta in (
	                        select Guid from Venta where cast(Fecha as date)<=CAST(@fechaCompactacionAPartir as date)
                        )
                        set @filasAfectadas = @filasAfectadas+@@ROWCOUNT


                        --dbo.Venta
                        delete from Venta where cast(Fecha as date)<=CAST(@fechaCompactacionAPartir as date)
                        set @filasAfectadas = @filasAfectadas+@@ROWCOUNT

                        --#==================FIN VENTAS ============================================================

 print 'pasa ventas-----------------------'

                        --#===============FACTURA GLOBAL ============================================================

                        --dbo.FacturaGlobalVenta	
                        delete from FacturaGlobalVenta where IdFacturaGlobal in (
	                        select Id from FacturaGlobal where  cast(Fecha as date)<=CAST(@fechaCompactacionAPartir as date)
                        )
                        set @filasAfectadas = @filasAfectadas+@@ROWCOUNT

                        --dbo.FacturaGlobal
                        delete from FacturaGlobal where  cast(Fecha as date)<=CAST(@fechaCompactacionAPartir as date)
                        set @filasAfectadas = @filasAfectadas+@@ROWCOUNT

                        --#===============FIN FACTURA GLOBAL ============================================================

print 'pasa fac global-----------------------'

                        --#===============COMPROBANTE ============================================================

                        --dbo.ConceptoTasaImpuesto
                        delete from ConceptoTasaImpuesto where IdConcepto in (
                        select id from ComprobanteConcepto where IdComprobante in (
	                        select Id from Comprobante where  cast(Fecha as date)<=CAST(@fechaCompactacionAPartir as date)
                        ))
                        set @filasAfectadas = @filasAfectadas+@@ROWCOUNT

                        --dbo.ComprobanteConcepto	
                        delete from ComprobanteConcepto where IdComprobante in (
	                        select Id from Comprobante where  cast(Fecha as date)<=CAST(@fechaCompactacionAPartir as date)
                        )
                        set @filasAfectadas = @filasAfectadas+@@ROWCOUNT

                        --dbo.Comprobante	
                        delete from Comprobante where  cast(Fecha as date)<=CAST(@fechaCompactacionAPartir as date)
                        set @filasAfectadas = @filasAfectadas+@@ROWCOUNT

                        --#===============FIN COMPROBANTE	============================================================

print 'pasa comprobantes-----------------------'

                        --#=============== COMPRA DEVOLUCION ============================================================
 
                         delete from DetalleCompraDevolucion where IdCompraDevolucion in (
	                        select id from CompraDevolucion where IdCompra in (
		                        select Id from Compra where  cast(Fecha as date)<=CAST(@fechaCompactacionAPartir as date)
	                        )
                        )
                        set @filasAfectadas = @filasAfectadas+@@ROWCOUNT

                        --dbo.CompraDevolucion		
                        delete from CompraDevolucion where IdCompra in (
	                        select Id from Compra where  cast(Fecha as date)<=CAST(@fechaCompactacionAPartir as date)
                        )
                        set @filasAfectadas = @filasAfectadas+@@ROWCOUNT 

                        --#===============FIN COMPRA DEVOLUCION 	============================================================



                        --#=============== COMPRA ============================================================
 
                        --dbo.DetalleCompra		
                        delete from DetalleCompra where IdCompra in (
	                        select Id from Compra where  cast(Fecha as date)<=CAST(@fechaCompactacionAPartir as date)
                        )
                        set @filasAfectadas = @filasAfectadas+@@ROWCOUNT

                        --dbo.OrdenPedidoOrdenCompra
                        delete from OrdenPedidoOrdenCompra where GuidCompra in (
	                        select Guid from Compra where  cast(Fecha as date)<=CAST(@fechaCompactacionAPartir as date)
                        )
                        set @filasAfectadas = @filasAfectadas+@@ROWCOUNT

                        --dbo.Compra	
                        delete from Compra where  cast(Fecha as date)<=CAST(@fechaCompactacionAPartir as date)
                        set @filasAfectadas = @filasAfectadas+@@ROWCOUNT

                        --#===============FIN COMPRA	============================================================

print 'pasa compras-----------------------'

                        --#=============== CONTEO INVENTARIO ============================================================
 
                         --movmiientonota entrada
                         delete from DetalleMovimientoInventarioNota where IdMovimientoInventarioNota in (select  IdMovimientoInventarioNotaEntrada from conteoinventario where  cast(Fecha as date)<=CAST(@fechaCompactacionAPartir as date))
                         set @filasAfectadas = @filasAfectadas+@@ROWCOUNT
                         delete from MovimientoInventarioNota where id in (select IdMovimientoInventarioNotaEntrada from conteoinventario where   cast(Fecha as date)<=CAST(@fechaCompactacionAPartir as date) )
                         set @filasAfectadas = @filasAfectadas+@@ROWCOUNT
 
                         --movimientonota salida
                         delete from DetalleMovimientoInventarioNota where IdMovimientoInventarioNota in (select  IdMovimientoInventarioNotaSalida from conteoinventario where  cast(Fecha as date)<=CAST(@fechaCompactacionAPartir as date))
                         set @filasAfectadas = @filasAfectadas+@@ROWCOUNT
                         delete from MovimientoInventarioNota where id in (select IdMovimientoInventarioNotaSalida from conteoinventario where   cast(Fecha as date)<=CAST(@fechaCompactacionAPartir as date) )
                         set @filasAfectadas = @filasAfectadas+@@ROWCOUNT


                        --dbo.DetalleReporteConteoInventario
                        delete from DetalleReporteConteoInventario where IdReporteConteoInventario in  (select id from ReporteConteoInventario where IdConteoInventario in (select Id from conteoinventario where   cast(Fecha as date)<=CAST(@fechaCompactacionAPartir as date) )) 
                        set @filasAfectadas = @filasAfectadas+@@ROWCOUNT

                        --dbo.ReporteConteoInventario  
                        delete from ReporteConteoInventario where IdConteoInventario in (select Id from conteoinventario where   cast(Fecha as date)<=CAST(@fechaCompactacionAPartir as date) )
                        set @filasAfectadas = @filasAfectadas+@@ROWCOUNT

                        --dbo.DetalleConteoInventario	
                        delete from DetalleConteoInventario where IdConteoInventario in (select Id from conteoinventario where   cast(Fecha as date)<=CAST(@fechaCompactacionAPartir as date) )
                        set @filasAfectadas = @filasAfectadas+@@ROWCOUNT

                        --dbo.ConteoInventario
                        delete from conteoinventario where   cast(Fecha as date)<=CAST(@fechaCompactacionAPartir as date)
                        set @filasAfectadas = @filasAfectadas+@@ROWCOUNT
 
                        --#===============FIN CONTEO INVENTARIO ============================================================
 
	 print 'pasa conteo inventarios-----------------------'

                        --#=============== MOVIMIENTO INVENTARIO NOTA ============================================================

                        --dbo.DetalleMovimientoInventarioNota	
                         delete from DetalleMovimientoInventarioNota where IdMovimientoInventarioNota in (
	                        select Id from MovimientoInventarioNota where  cast(FechaActualizacion as date)<=CAST(@fechaCompactacionAPartir as date)
                        )
                        set @filasAfectadas = @filasAfectadas+@@ROWCOUNT

                        --dbo.MovimientoInventarioNota	
                        delete from MovimientoInventarioNota where  cast(FechaActualizacion as date)<=CAST(@fechaCompactacionAPartir as date)
                        set @filasAfectadas = @filasAfectadas+@@ROWCOUNT
 
                        --#===============FIN MOVIMIENTO INVENTARIO NOTA	============================================================
 
print 'pasa movs inventario nota-----------------------'

                        --#=============== ORDEN PEDIDO ============================================================

                        --dbo.DetalleOrdenPedido	
                         delete from DetalleOrdenPedido where IdOrdenPedido in (
	                        select Id from OrdenPedido where  cast(FechaActualizacion as date)<=CAST(@fechaCompactacionAPartir as date)
                        )
                        set @filasAfectadas = @filasAfectadas+@@ROWCOUNT

                        --dbo.OrdenPedidoOrdenCompra
                        delete from OrdenPedidoOrdenCompra where GuidOrdenPedido in (
	                        select [Guid] from OrdenPedido where  cast(Fecha as date)<=CAST(@fechaCompactacionAPartir as date)
                        )
                        set @filasAfectadas = @filasAfectadas+@@ROWCOUNT

                        --dbo.OrdenPedido	
                        delete from OrdenPedido where  cast(FechaActualizacion as date)<=CAST(@fechaCompactacionAPartir as date)
                         set @filasAfectadas = @filasAfectadas+@@ROWCOUNT

                        --#===============FIN ORDEN PEDIDO	============================================================

print 'pasa orden pedido-----------------------'

                        --#=============== REMISION ============================================================

                        --dbo.DetalleRemision
                        delete from DetalleRemision where IdRemision in (
	                        select Id from Remision where  cast(Fecha as date)<=CAST(@fechaCompactacionAPartir as date)
                        )	
                        set @filasAfectadas = @filasAfectadas+@@ROWCOUNT

                        --dbo.Remision	
                        delete from Remision where  cast(Fecha as date)<=CAST(@fechaCompactacionAPartir as date)  	 
                        set @filasAfectadas = @filasAfectadas+@@ROWCOUNT

                        --#===============FIN REMISION	============================================================

print 'pasa remision-----------------------'

                        --#=============== CONGELAMIENTO INVENTARIO ============================================================

                        --dbo.CIIdDocumentoAPartir
                        delete from CIIdDocumentoAPartir where IdCongelamientoInventario in (
	                        select Id from CongelamientoInventario where  cast(FechaActualizacion as date)<=CAST(@fechaCompactacionAPartir as date)
                        )	
                        set @filasAfectadas = @filasAfectadas+@@ROWCOUNT

                        --dbo.CongelamientoInventario	
                        delete from CongelamientoInventario where  cast(FechaActualizacion as date)<=CAST(@fechaCompactacionAPartir as date)  	 
                        set @filasAfectadas = @filasAfectadas+@@ROWCOUNT

                        --#===============FIN CONGELAMIENTO INVENTARIO	============================================================


                        --#=============== SINGULARES ============================================================
                        --dbo.ClienteRutaVisita
                        delete from ClienteRutaVisita where cast(FechaActualizacion as date)<=CAST(@fechaCompactacionAPartir as date)
                        set @filasAfectadas = @filasAfectadas+@@ROWCOUNT

                        --dbo.MovimientoCaja
                        delete from MovimientoCaja where cast(FechaActualizacion as date)<=CAST(@fechaCompactacionAPartir as date)
                        set @filasAfectadas = @filasAfectadas+@@ROWCOUNT;

                        --#=============== FIN SINGULARES ============================================================
    
                        ENABLE TRIGGER tgr_valida_modificacion_venta_timbrada ON dbo.venta; 
                        ENABLE TRIGGER tgr_valida_congelamiento_ventas ON dbo.venta;
						ENABLE TRIGGER tgr_valida_congelamiento_devoluciones_venta on dbo.ventadevolucion;
						enable TRIGGER  tgr_valida_congelamiento_facturas ON dbo.comprobante;
						enable Trigger tgr_valida_congelamiento_devoluciones_compra  ON  [dbo].[CompraDevolucion];
						enable Trigger tgr_valida_congelamiento_compras  ON  [dbo].[Compra];
						enable Trigger tgr_valida_congelamiento_remisiones  ON  [dbo].[Remision];
						enable Trigger tgr_valida_congelamiento_movsinv_notas  ON  [dbo].[MovimientoInventarioNota];

                        select @filasAfectadas as filasAfectadas
 
print 'finaliza-----------------------'

                       -- commit tran

                ";


                try
                {
                    // Consultar is used because the batch ends by selecting filasAfectadas, the
                    // sum of every delete's @@ROWCOUNT. The 7200-second command timeout allows up
                    // to two hours.
                    var cfg = new VELDEVAN.Base.BDConfig(cadenaConexion);
                    cfg.Timeout = 7200;// 120 minutos
                    int filasAfectadas = Convert.ToInt32(ScriptServidorManager.Consultar(query, cfg).Rows[0]["filasAfectadas"]);

                    onFinalizado(true, filasAfectadas, "OK");
                }
                catch (Exception ex)
                {
                    UltimoError = ex.Message;
                    // -3 marks failure in the count slot; the message is also stored in
                    // UltimoError.
                    onFinalizado(false, -3, "Error al ejecutar script de compactación: " + ex.Message);
                }
            }

        }


        public static class CRM
        {
            public static class UsuarioServidorAccountCRM
            {
                /// <summary>
                /// Upserts one UsuarioServidorAccountCRM row keyed by user, account and app type. A
                /// matching row gets new JSON properties, status and deleted flag and keeps its
                /// FechaRegistro; otherwise a row is inserted with FechaRegistro set by
                /// sysdatetime().
                /// </summary>
                public static void Guardar(int idUsuarioServidor, int accountId, DateTime fechaAlta, TipoApp tipoApp, Clases.POCOS.Servidor.PropiedadesJsonUsuarioServidorAccountCRM propiedadesJson, Estatus estatus, bool eliminado)
                {
                    VELDEVAN.Base.BDConfig bdCfg = BDManager.ObtenerBDConfigServidor();

                    // Values enter the batch as T-SQL variables: enums as their int values,
                    // eliminado as 1 or 0, and the serialized JSON passed through
                    // BDHelper.CorregirComillasQuery inside an N'' literal.
                    ScriptServidorManager.Ejecutar($@"
                        /*===============================
                        =  Variables 
                        ===============================*/
                        declare @IdUsuarioServidor int = {idUsuarioServidor};
                        declare @AccountId int = {accountId};
                        declare @IdTipoApp tinyint = {(int)tipoApp}; 
                        declare @PropiedadesJsonStr nvarchar(max) = N'{BDHelper.CorregirComillasQuery(UtileriasCore.SerializarJson(propiedadesJson))}';
                        declare @IdEstatus tinyint = {(int)estatus};
                        declare @Eliminado bit = {(eliminado ? "1" : "0")};


                        /*===============================
                        =  UPSERT
                        ===============================*/
                        merge dbo.UsuarioServidorAccountCRM as target
                        using (
                            select
                                @IdUsuarioServidor as IdUsuarioServidor,
                                @AccountId        as AccountId,
                                @IdTipoApp        as IdTipoApp
                        ) as source
                        on  target.IdUsuarioServidor = source.IdUsuarioServidor
                        and target.AccountId        = source.AccountId
                        and target.IdTipoApp        = source.IdTipoApp

                        when matched then
                            update set
                                PropiedadesJsonStr = @PropiedadesJsonStr,
                                IdEstatus          = @IdEstatus,
                                Eliminado          = @Eliminado

                        when not matched then
                            insert (
                                IdUsuarioServidor,
                                AccountId,
                                IdTipoApp,
                                FechaRegistro,
                                PropiedadesJsonStr,
                                IdEstatus,
                                Eliminado
                            )
                            values (
                                @IdUsuarioServidor,
                                @AccountId,
                                @IdTipoApp,
                                sysdatetime(),
                                @PropiedadesJsonStr,
                                @IdEstatus,
                                @Eliminado
                            );
                    ", bdCfg);
                }

            }
        }


    }
}
