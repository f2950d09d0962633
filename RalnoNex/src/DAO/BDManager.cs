/*
 * Builds SQL Server connection strings for the local RENDALOR database and the shared server
 * database (RENDALORServidor or SACCore), and reads, maps, deletes and saves emitters in the local
 * one. Each string comes from a static override or, failing that, from session settings;
 * placeholder and password tags are then filled in and keywords rewritten for the running .NET
 * target. Unless asked not to, a test connection is opened, and success is recorded in a
 * per-database ConexionExitosa flag so later calls skip the test. The BDConfig helpers wrap these
 * strings, and ObtenerTran creates the transaction scopes that the Emisor methods use. Saving an
 * emitter runs the address, credential and tax-regime saves inside one scope, which commits only
 * if every step succeeds.
 */
using NLog;
using VELDEVAN.Base;
using VELDEVAN.Clases;
using RalnoNex.Clases;
using RalnoNex.Clases.Sistema;
using RalnoNex.DAO.Tablas.SEFEL;
using RalnoNex.DAO.Tablas.SEFELServidor;
using RalnoNex.Enums;
using RalnoNex.SAT;
using RalnoNex.SAT.v33;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Transactions;
using System.Xml.Serialization;

namespace RalnoNex.DAO
{
    public static partial class BDManager
    {
        /// <summary>
        /// Records unexpected failures from the connection test and from saving an emitter before
        /// they are rethrown.
        /// </summary>
        private static readonly Logger log = LogManager.GetCurrentClassLogger();
        public static object ObjLock = new object();
        /// <summary>
        /// When non-empty, this takes precedence over every session setting for RENDALOR.
        /// CambiarCadenaConexion writes it, and setting it back to empty returns to the
        /// session-based lookup.
        /// </summary>
        public static string SEFELConnectionString = string.Empty;
        /// <summary>
        /// When non-empty, this is used for both RENDALORServidor and SACCore ahead of any session
        /// setting. Nothing in this class assigns it.
        /// </summary>
        public static string SEFELServidorConnectionString = string.Empty;

        public static string UltimoMensajeError = string.Empty;

        /// <summary>
        /// Progress callback exposed through AccionReportaProgreso; nothing in this class calls it.
        /// </summary>
        private static Action<decimal, object> accionReportaProgreso = null;

        /// <summary>
        /// When set, this delegate supplies the RENDALOR string and replaces the whole
        /// session-based lookup and keyword rewriting. Server databases ignore it.
        /// </summary>
        private static Func<string> obtenerConnectionStringEspecifico = null;

        /// <summary>
        /// 1753-01-01 is the earliest value the SQL Server datetime type accepts.
        /// </summary>
        public static System.DateTime MinFechaBD { get { return new DateTime(1753, 1, 1); } }

        /// <summary>
        /// Returns the first of December 9999, not the last day of that year.
        /// </summary>
        public static System.DateTime MaxFechaBD { get { return new DateTime(9999, 12, 1); } }

        public static Action<decimal, object> AccionReportaProgreso { get => accionReportaProgreso; set => accionReportaProgreso = value; }
        public static Func<string> ObtenerConnectionStringEspecifico { get => obtenerConnectionStringEspecifico; set => obtenerConnectionStringEspecifico = value; }

        /// <summary>
        /// Returns a ready-to-use string for baseDatos. When ignorarConectar is false and the
        /// database's flag is not yet set, it also tries to open a connection, and the flag is set
        /// if that succeeds. Unknown databases throw before any test is made.
        /// </summary>
        public static string ObtenerConexion(BaseDeDatos baseDatos, bool ignorarConectar = false)
        {
            string cnx = string.Empty;
            bool conexionExit = false;
            // The delegate path is taken only for RENDALOR. Server databases always go through the
            // switch below, even when the delegate is set.
            if (ObtenerConnectionStringEspecifico == null || baseDatos != BaseDeDatos.RENDALOR)
            {
                switch (baseDatos)
                {
                    case BaseDeDatos.RENDALOR:
                        // Priority for RENDALOR is: static override, then debug-mode rules by
                        // environment, then the non-debug local/user choice.
                        if (!string.IsNullOrEmpty(SEFELConnectionString))
                        {
                            cnx = SEFELConnectionString;
                        }
                        else if (RalnoNex.Clases.Sistema.SesionManager.ModoDebug)
                        {
                            // In debug mode the environment decides. In Desarrollo, a local
                            // connection uses the session's own string and a remote one uses the
                            // user's string. In Produccion, a local web session uses the server
                            // constant instead.
                            if (RalnoNex.Clases.Sistema.SesionManager.Entorno == Entorno.Desarrollo)
                            {
                                if (RalnoNex.Clases.Sistema.SesionManager.EsConexionLocal)
                                {
                                    cnx = RalnoNex.Clases.Sistema.SesionManager.SEFELConnectionString;
                                }
                                else
                                {
                                    cnx = RalnoNex.Clases.Sistema.SesionManager.SEFELConnectionStringUsuario;
                                }
                            }
                            else if (RalnoNex.Clases.Sistema.SesionManager.Entorno == Entorno.Produccion)
                            {
                                if (RalnoNex.Clases.Sistema.SesionManager.EsConexionLocal)
                                {
                                    if (RalnoNex.Clases.Sistema.SesionManager.EsWeb)
                                    {
                                        cnx = ConstantesDAO.CandenaConexionRENDALORServidor;
                                    }
                                    else
                                    {
                                        cnx = RalnoNex.Clases.Sistema.SesionManager.SEFELConnectionString;
                                    }
                                }
                                else
                                {
                                    cnx = RalnoNex.Clases.Sistema.SesionManager.SEFELConnectionStringUsuario;
                                }
                            }
                            else
                            {
                                // Only debug mode throws on an environment other than Desarrollo
                                // or Produccion; the non-debug branch below accepts any
                                // environment.
                                throw new Exception($"Entorno '{RalnoNex.Clases.Sistema.SesionManager.Entorno.ToString()}' no registrado en obtención de cadena de conexión (BD SEFEL) ");
                            }
                        }
                        else
                        {
                            // Outside debug mode, a local connection marked as special still uses
                            // the user string, while a plain local connection uses the session
                            // string.
                            if (RalnoNex.Clases.Sistema.SesionManager.EsConexionLocal)
                            {
                                if (RalnoNex.Clases.Sistema.SesionManager.EsConexionEspecial)
                                {
                                    cnx = RalnoNex.Clases.Sistema.SesionManager.SEFELConnectionStringUsuario;
                                }
                                else
                                {
                                    cnx = RalnoNex.Clases.Sistema.SesionManager.SEFELConnectionString;
                                }
                                // If the chosen session string is empty, this falls back to a
                                // LocalDB file attached from the DAO folder. The localdb branch of
                                // AplicarReplacesNet later rebuilds it as
                                // Server=(localdb)\mssqllocaldb;Database=RENDALOR;... when the
                                // target is NETFULL.
                                if (string.IsNullOrEmpty(cnx))
                                {
                                    cnx = @"Data Source=(LocalDB)\MSSQLLocalDB;AttachDbFilename=|DataDirectory|\DAO\SEFEL.mdf;Integrated Security=True;Connect Timeout=60";
                                }


                            }
                            else
                            {
                                cnx = RalnoNex.Clases.Sistema.SesionManager.SEFELConnectionStringUsuario;
                            }
                        }
                        break;
                    // SACCore shares every rule and the success flag of the server database.
                    case BaseDeDatos.RENDALORServidor:
                    case BaseDeDatos.SACCore:

                        if (!string.IsNullOrEmpty(SEFELServidorConnectionString))
                        {
                            cnx = SEFELServidorConnectionString;
                        }
                        else if (!RalnoNex.Clases.Sistema.SesionManager.EsWeb)
                        {
                            // Desktop (non-web) clients: in debug mode the Desarrollo environment
                            // uses the user's server string and Produccion uses the fixed server
                            // constant. Without debug mode they also use the user string.
                            if (RalnoNex.Clases.Sistema.SesionManager.ModoDebug && RalnoNex.Clases.Sistema.SesionManager.Entorno == Entorno.Desarrollo)
                            {
                                cnx = RalnoNex.Clases.Sistema.SesionManager.SEFELServidorConnectionStringUsuario;
                            }
                            else if (RalnoNex.Clases.Sistema.SesionManager.ModoDebug && RalnoNex.Clases.Sistema.SesionManager.Entorno == Entorno.Produccion)
                            {
                                cnx = ConstantesDAO.CandenaConexionRENDALORServidor;
                            }
                            else
                            {
                                cnx = RalnoNex.Clases.Sistema.SesionManager.SEFELServidorConnectionStringUsuario;
                            }
                        }
                        else if (RalnoNex.Clases.Sistema.SesionManager.ModoDebug)
                        {
                            // Web sessions in debug mode: Desarrollo uses the session's server
                            // string, Produccion the constant, and any other environment throws.
                            if (RalnoNex.Clases.Sistema.SesionManager.Entorno == Entorno.Desarrollo)
                            {
                                cnx = RalnoNex.Clases.Sistema.SesionManager.SEFELServidorConnectionString;
                            }
                            else if (RalnoNex.Clases.Sistema.SesionManager.Entorno == Entorno.Produccion)
                            {
                                cnx = ConstantesDAO.CandenaConexionRENDALORServidor;
                            }
                            else
                            {
                                throw new Exception($"Entorno '{RalnoNex.Clases.Sistema.SesionManager.Entorno.ToString()}' no registrado en obtención de cadena de conexión (BD SEFELServidor)");
                            }
                        }
                        else
                        {
                            cnx = RalnoNex.Clases.Sistema.SesionManager.SEFELServidorConnectionString;
                        }
                        break;
                    default:
                        throw new Exception($"Cadena de conexión no registrado para sistema {baseDatos.ToString()} no registrado ");
                }

                // Reads the cached success flag. If it is already true, the test connection
                // further down is skipped.
                switch (baseDatos)
                {
                    case BaseDeDatos.RENDALOR:
                        conexionExit = SEFEL.ConexionExitosa;
                        break;
                    case BaseDeDatos.RENDALORServidor:
                    case BaseDeDatos.SACCore:
                        conexionExit = SEFELServidor.ConexionExitosa;
                        break;
                    default:
                        throw new Exception("Base de datos no registrado apra determinar la conexión exitosa");
                }

                // Removes the double quotes around the password placeholder so the placeholder
                // appears as bare text.
                cnx = cnx.Replace("\"<CONTRASENIA_BD>\"", "<CONTRASENIA_BD>");

                // Fills the [PassSEFELServidor] tag with the server password; a string without the
                // tag is returned unchanged.
                cnx = ReemplazarEtiquetaContrasenia(cnx);

                // Only the server databases get a last fallback to the constant when the string is
                // still empty; RENDALOR can come out empty.
                if (string.IsNullOrEmpty(cnx))
                {
                    if (baseDatos != BaseDeDatos.RENDALOR)
                    {
                        if (baseDatos == BaseDeDatos.RENDALORServidor || baseDatos == BaseDeDatos.SACCore)
                        {
                            cnx = ConstantesDAO.CandenaConexionRENDALORServidor;
                        }
                    }
                }

                // NETFULL goes through the LocalDB-aware rewrite and any other known target
                // through the plain rewrite. With an Unknown target the string is left as is.
                if (RalnoNex.Clases.Sistema.Constantes.TargetDotNetActual == TargetDotNet.NETFULL)
                {
                    cnx = AplicarReplacesNet(cnx, baseDatos.ToString());
                }
                else if (RalnoNex.Clases.Sistema.Constantes.TargetDotNetActual != TargetDotNet.Unknown)
                {
                    cnx = AplicarReplacesDotNetCore(cnx);
                }
            }
            else
            {
                // On the delegate path no keyword rewrite happens and conexionExit stays false.
                // So, unless ignorarConectar is set, every call opens a test connection, even
                // after SEFEL.ConexionExitosa has become true.
                cnx = ObtenerConnectionStringEspecifico();
                cnx = cnx.Replace("\"<CONTRASENIA_BD>\"", "<CONTRASENIA_BD>");
                cnx = ReemplazarEtiquetaContrasenia(cnx);
            }

            if (!ignorarConectar)
            {
                if (!conexionExit)
                {
                    string strConnection = cnx;
                    // Desktop clients test with a 30-second connect timeout. That change applies
                    // only to the test string; the returned cnx keeps its own timeout.
                    if (!RalnoNex.Clases.Sistema.SesionManager.EsWeb)
                    {
                        strConnection = new SqlConnectionStringBuilder(cnx) { ConnectTimeout = 30 }.ConnectionString;
                    }

                    //Probar la conexión
                    using (SqlConnection cnxObtenida = new SqlConnection(strConnection))
                    {
                        try
                        {
                            // Clearing every pool before opening makes the test use a new physical
                            // connection instead of reusing a pooled one.
                            SqlConnection.ClearAllPools();
                            // If Open throws a SqlException, the catch below does nothing: the
                            // flag stays false, the string is still returned, and the next call
                            // tests again. Only a successful open sets the flag for the matching
                            // database.
                            cnxObtenida.Open();
                            switch (baseDatos)
                            {
                                case BaseDeDatos.RENDALOR:
                                    SEFEL.ConexionExitosa = true;
                                    break;
                                case BaseDeDatos.RENDALORServidor:
                                case BaseDeDatos.SACCore:
                                    SEFELServidor.ConexionExitosa = true;
                                    break;
                                default:
                                    throw new Exception("Base de datos no registrado para establecer la conexión exitosa");
                            }
                        }
                        catch (SqlException)
                        {
                        }
                        catch (Exception exG)
                        {
                            // Any non-SQL failure, including the default-case exception above, is
                            // logged and rethrown to the caller.
                            log.Error("Ocurrió un error no controlado al tratar de establecer conexión", exG);
                            throw;
                        }
                    }
                }
            }
            else
            {
                conexionExit = true;
            }

            return cnx;
        }

        /// <summary>
        /// For non-LocalDB strings this renames keywords in place. For example, Data
        /// Source=srv;Integrated Security=True becomes Server=srv;Trusted_Connection=True. LocalDB
        /// strings are rebuilt from scratch, keeping only the Initial Catalog value.
        /// </summary>
        public static string AplicarReplacesNet(string resultado, string baseDatos)
        {
            // Lower-casing makes the LocalDB check case-insensitive; the keyword replaces below
            // are case-sensitive.
            if (!resultado.ToLower().Contains("localdb"))
            {
                if (resultado.Contains("AttachDbFilename"))
                {
                    // Runs before the DataDirectory replacement, so an attached file path ends up
                    // as a Database= value.
                    resultado = resultado.Replace("AttachDbFilename", "Database");
                }

                if (resultado.Contains("|DataDirectory|"))
                {
                    // Puts in the current folder plus a backslash, then collapses every doubled
                    // backslash in the whole string. For example, a folder ending in a backslash
                    // followed by |DataDirectory|\DAO\SEFEL.mdf gives a single separator before
                    // DAO.
                    resultado = resultado.Replace("|DataDirectory|", RalnoNex.Clases.Sistema.Utilerias.ObtenerRutaActual() + "\\").Replace(@"\\", @"\");
                }

                if (resultado.Contains("Data Source"))
                {
                    resultado = resultado.Replace("Data Source", "Server");
                }

                if (resultado.Contains("Integrated Security"))
                {
                    resultado = resultado.Replace("Integrated Security", "Trusted_Connection");
                }
            }
            else
            {

                // Splits on both the DataDirectory tag and semicolons so that each segment holds
                // one keyword=value pair.
                string[] valoresCnx = resultado.Split(new string[] { "|DataDirectory|", ";" }, StringSplitOptions.RemoveEmptyEntries);
                // {baseDatos} is plain text here, not interpolation; it is filled in below. Every
                // other option from the input, such as timeouts, is dropped.
                resultado = @"Server=(localdb)\mssqllocaldb;Database={baseDatos};Trusted_Connection=True;TrustServerCertificate=True";

                string baseDatosCnx = string.Empty;

                foreach (string valor in valoresCnx)
                {
                    if (valor.ToLower().Contains("initial catalog"))
                    {
                        // Takes the text after the first '='. Whitespace around the value is kept,
                        // and if several segments match, the last one wins. For example, Initial
                        // Catalog=Demo gives Database=Demo.
                        string[] valoresBase = valor.Split('=');
                        if (valoresBase.Count() > 1)
                        {
                            baseDatosCnx = valoresBase[1];
                        }
                    }
                }

                // If there is no Initial Catalog, the enum name is used as the database name.
                // Example: BaseDeDatos.RENDALOR gives Database=RENDALOR.
                if (string.IsNullOrEmpty(baseDatosCnx))
                {
                    baseDatosCnx = baseDatos.ToString();
                }
                resultado = resultado.Replace("{baseDatos}", baseDatosCnx);
                resultado = resultado.Replace(@"\\", @"\");
            }

            return resultado;
        }

        /// <summary>
        /// Looks up the activation flags of one server user and turns them into the plugin result
        /// through ActivacionBase. A missing row gives (-1, false).
        /// </summary>
        public static Tuple<int, bool> ObtenerPluginAplica(int idUsuarioServidor)
        {
            string strEjecutableAPlicacion = $" select EsSEFELPOS, EsSEFELite, EsSEFELREST,EsDentePRO,EsSEFELClub  from UsuarioServidor (nolock) where Id = {idUsuarioServidor} ";
            // Getting the server config runs ObtenerConexion, so this call can open a test
            // connection first.
            var config = BDManager.ObtenerBDConfigServidor();
            DataTable tabla = RalnoNex.Clases.Sistema.ScriptServidorManager.Consultar(strEjecutableAPlicacion, config);

            if (tabla.Rows.Count > 0)
            {
                // Each column counts as true only when it converts to exactly 1. A NULL value
                // makes Convert.ToInt32 throw, because it cannot convert DBNull.
                bool esSefelPOS = Convert.ToInt32(tabla.Rows[0]["EsSEFELPOS"]) == 1;
                bool esSefeLite = Convert.ToInt32(tabla.Rows[0]["EsSEFELite"]) == 1;
                bool esSefelREST = Convert.ToInt32(tabla.Rows[0]["EsSEFELREST"]) == 1;
                bool esDentePRO = Convert.ToInt32(tabla.Rows[0]["EsDentePRO"]) == 1;
                bool esSEFELClub = Convert.ToInt32(tabla.Rows[0]["EsSEFELClub"]) == 1;

                return RalnoNex.Clases.Servidor.ActivacionBase.ObtenerPluginAplica(esSefelPOS, esSefeLite, esSefelREST, esDentePRO, esSEFELClub);
            }

            return new Tuple<int, bool>(-1, false);
        }

        /// <summary>
        /// Makes the same keyword renames as the non-LocalDB branch of AplicarReplacesNet but
        /// applies them to every string, LocalDB included. Matching is case-sensitive, so a
        /// lowercase data source is not renamed.
        /// </summary>
        public static string AplicarReplacesDotNetCore(string resultado)
        {
            if (resultado.Contains("AttachDbFilename"))
            {
                resultado = resultado.Replace("AttachDbFilename", "Database");
            }

            if (resultado.Contains("|DataDirectory|"))
            {
                resultado = resultado.Replace("|DataDirectory|", RalnoNex.Clases.Sistema.Utilerias.ObtenerRutaActual() + "\\").Replace(@"\\", @"\");
            }

            if (resultado.Contains("Data Source"))
            {
                resultado = resultado.Replace("Data Source", "Server");
            }

            if (resultado.Contains("Integrated Security"))
            {
                resultado = resultado.Replace("Integrated Security", "Trusted_Connection");
            }
            return resultado;
        }

        /// <summary>
        /// Produces a year-month-day, 24-hour time with milliseconds, suitable for building SQL
        /// text.
        /// </summary>
        public static string ObtenerFechaStr(DateTime fecha)
        {
            return fecha.ToString("yyyy-MM-dd HH:mm:ss.fff");
        }

        /// <summary>
        /// Replaces every occurrence of the tag with the server password returned by Constants.
        /// </summary>
        public static string ReemplazarEtiquetaContrasenia(string resultado)
        {
            resultado = resultado.Replace("[PassSEFELServidor]", RalnoNex.Clases.Sistema.Constantes.ObtenerContraseniaRendalorServidor());
            return resultado;
        }


        /// <summary>
        /// Only RENDALOR can be redirected at run time; any other database throws.
        /// </summary>
        public static void CambiarCadenaConexion(BaseDeDatos baseDeDatos, string nuevaCadenaConexion)
        {
            if (baseDeDatos == BaseDeDatos.RENDALOR)
            {
                SEFELConnectionString = nuevaCadenaConexion;
            }
            else
            {
                throw new Exception("Tipo de base de datos no registrado en la función cambiar cadena de conexión");
            }
        }





        /// <summary>
        /// A null text becomes "[Ninguno]" before masking. BDHelper masks connection passwords
        /// first, then the valid admin password is swapped for the [PassSEFELAdmin] tag.
        /// </summary>
        public static string OcultarContraseniasConexion(string texto)
        {
            if (texto == null)
            {
                texto = "[Ninguno]";
            }
            texto = BDHelper.OcultarContraseniasConexion(texto);
            texto = texto.Replace(RalnoNex.Clases.Sistema.Utilerias.ObtenerContraseniaValida(), "[PassSEFELAdmin]");
            return texto;
        }

        /// <summary>
        /// Each call resolves the string again through ObtenerConexion, including the possible test
        /// connection.
        /// </summary>
        public static BDConfig ObtenerBDConfig(int? timeout = null)
        {
            return new BDConfig(ObtenerConexion(BaseDeDatos.RENDALOR), timeout);
        }

        public static BDConfig ObtenerBDConfigServidor(int? timeout = null)
        {
            return new BDConfig(ObtenerConexion(BaseDeDatos.RENDALORServidor), timeout);
        }

        /// <summary>
        /// Uses the given string exactly as passed: no tag replacement, no keyword rewrite and no
        /// test.
        /// </summary>
        public static BDConfig ObtenerBDConfigServidor(string cadenaCnx, int? timeout = null)
        {
            return new BDConfig(cadenaCnx, timeout);
        }

        /// <summary>
        /// Wraps an already-created connection, taking its string and timeout from it and passing
        /// the object itself through ConexionUsar.
        /// </summary>
        public static BDConfig ObtenerBDConfig(SqlConnection cnx)
        {
            return new BDConfig(cnx.ConnectionString, cnx.ConnectionTimeout) { ConexionUsar = cnx };
        }

        /// <summary>
        /// By default opens a new, independent transaction (RequiresNew), so work inside it does not
        /// join the caller's scope; Required joins it instead. The default is ReadUncommitted with a 2-minute timeout.
        /// </summary>
        public static TransactionScope ObtenerTran(System.Transactions.IsolationLevel isolevel = System.Transactions.IsolationLevel.ReadUncommitted, int minutosTimeout = 2, TransactionScopeOption opcion = TransactionScopeOption.RequiresNew)
        {
            // The caller must call Complete before the scope is disposed; otherwise the work is
            // rolled back.
            return new TransactionScope(opcion, new TransactionOptions()
            {
                IsolationLevel = isolevel,
                Timeout = TimeSpan.FromMinutes(minutosTimeout)
            });
        }
        /// <summary>
        /// Returns a LocalDB connection to master for administrative scripts. Every known target,
        /// NETFULL included, gets the plain keyword rewrite here, so Data Source becomes Server and
        /// Integrated Security becomes Trusted_Connection.
        /// </summary>
        public static string ObtenerConexionLocalDBMaster()
        {
            string cnx = @"Data Source=(localdb)\MSSQLLocalDB;Initial Catalog=master;Integrated Security=True;Connect Timeout=30;Encrypt=False;TrustServerCertificate=False;ApplicationIntent=ReadWrite;MultiSubnetFailover=False";

            if (RalnoNex.Clases.Sistema.Constantes.TargetDotNetActual != TargetDotNet.Unknown)
            {
                cnx = AplicarReplacesDotNetCore(cnx);
            }

            return cnx;
        }

        /// <summary>
        /// Inserts nombreBD as given, with no keyword rewrite and no password tag handling.
        /// </summary>
        public static string ObtenerCadenaConexionLocalDeNombreBD(string nombreBD)
        {
            return $@"Data Source=(LocalDB)\MSSQLLocalDB;Initial Catalog={nombreBD};Integrated Security=True;Connect Timeout=60;";
        }

        /// <summary>
        /// Clase que indica la base de datos correspondiente a SEFEL
        /// </summary>
        public static partial class SEFEL
        {
            /// <summary>
            /// Set to true by ObtenerConexion after a successful test open for RENDALOR. While it
            /// stays true, ObtenerConexion skips the test on the session path.
            /// </summary>
            public static bool ConexionExitosa { get; set; }

            public static void LimpiarBDAsync()
            {
            }

            /// <summary>
            /// Makes sure SEFEL.mdf in the given folder is attached to LocalDB. If no database with
            /// that name exists in master, sp_attach_db attaches the mdf and its _log.ldf from the
            /// same folder. Nothing happens if the mdf file is missing.
            /// </summary>
            public static void ChecarExistenciaBDLocal(string rutaBDLocal)
            {
                string rutaBd = rutaBDLocal + @"\SEFEL.mdf";
                if (File.Exists(rutaBd))
                {
                    //Checa si no hay una base SEFEL registrada en este servidor
                    string strComandoInicial = @"

                declare @dbname varchar(max) 

                set @dbname = '{dbname}'

                IF (EXISTS (SELECT name 
                FROM master.dbo.sysdatabases 
                WHERE ('[' + name + ']' = @dbname 
                OR name = @dbname)))
                begin
	                PRINT 'si existe'
                end
                else
                begin
	                EXEC sp_attach_db @dbname = N'{dbname}',   
                    @filename1 = N'{rutaBDLocal}\SEFEL.mdf',   
                    @filename2 = N'{rutaBDLocal}\SEFEL_log.ldf';  
                end".Replace("{rutaBDLocal}", (rutaBDLocal ?? string.Empty).Replace("'", "''"));
                    try
                    {
                        // First tries the full mdf path as the database name; the script matches
                        // it either plainly or in brackets.
                        string script = strComandoInicial.Replace("{dbname}", rutaBd.Replace("'", "''"));
                        SqlConnection cnx = new SqlConnection(ObtenerConexionLocalDBMaster());
                        ScriptServidorManager.Ejecutar(script, cnx);
                    }
                    catch (Exception exB)
                    {
                        // If the first attempt throws, its exception is discarded and the script
                        // is retried with the name SEFEL. A failure on the retry propagates to the
                        // caller.
                        string script = strComandoInicial.Replace("{dbname}", "SEFEL");
                        SqlConnection cnx = new SqlConnection(ObtenerConexionLocalDBMaster());
                        ScriptServidorManager.Ejecutar(script, cnx);
                    }
                }
            }

            /// <summary>
            /// Clase que maneja la información del Emisor
            /// </summary>
            public static partial class Emisor
            {
                /// <summary>
                /// Función que obtiene un objeto Emisor
                /// </summary>
                /// <returns></returns>
                public static RalnoNex.Clases.Emisor BuscarPorId(int? idEmisor, bool ligero = false)
                {
                    // A null id returns null without opening a transaction or querying.
                    if (idEmisor != null)
                    {
                        // Reads inside its own ReadUncommitted scope, which does not join the
                        // caller's transaction. The scope is completed before the result is
                        // returned.
                        using (var tran = BDManager.ObtenerTran(System.Transactions.IsolationLevel.ReadUncommitted, 2))
                        {
                            var resultado = CompilacionConsultas.SEFEL.Emisor.BuscarPorId(BDManager.ObtenerBDConfig(), (int)idEmisor);
                            tran.Complete();
                            return resultado;
                        }
                    }
                    else
                    {
                        return null;
                    }
                }

                /// <summary>
                /// Función que obtiene un objeto Emisor
                /// </summary>
                /// <returns></returns>
                public static RalnoNex.Clases.Emisor BuscarPorGuid(Guid guidEmisor)
                {
                    // Guid.Empty returns null without a query. Unlike BuscarPorId, this read is
                    // not wrapped in a transaction scope.
                    if (guidEmisor != Guid.Empty)
                    {
                        return CompilacionConsultas.SEFEL.Emisor.BuscarPorGuid(BDManager.ObtenerBDConfig(), guidEmisor);
                    }
                    else
                    {
                        return null;
                    }
                }

                /// <summary>
                /// Función que obtiene el objeto emisor
                /// </summary>
                /// <param name="emisor"></param>
                /// <returns></returns>
                public static RalnoNex.Clases.Emisor ObtenerObjetoEmisor(RalnoNex.DAO.Tablas.SEFEL.Emisor emisor)
                {
                    // Maps a table row to the domain Emisor. RegimenFiscal is always set to the
                    // individuals-with-business-activity value, whatever is stored. Both addresses
                    // carry only their Id, credentials start as an empty list, and status comes
                    // from ObtenerEstatus. A null row returns null.
                    if (emisor != null)
                    {
                        c_RegimenFiscal regimeneFiscal = c_RegimenFiscal.PersonasFisicasConActividadesEmpresarialesYProfesionales;
                        RalnoNex.Clases.Ubicacion domicilioFiscalC = new RalnoNex.Clases.Ubicacion() { Id = emisor.ObtenerValorCampo<int>("IdDomicilioFiscal") };
                        RalnoNex.Clases.Ubicacion expedidoEnC = new RalnoNex.Clases.Ubicacion() { Id = emisor.ObtenerValorCampo<int>("IdExpedidoEn") };
                        RalnoNex.Clases.Emisor ucEmisor = BDHelper.Mapear<RalnoNex.Clases.Emisor>(emisor, new RalnoNex.Clases.Sistema.TupleList<string, Func<string, object>>
                        {
                            {"RegimenFiscal",(campo)=>regimeneFiscal },
                            {"DomicilioFiscal",(campo)=>domicilioFiscalC },
                            {"ExpedidoEn",(campo)=>expedidoEnC },
                            {"Credenciales",(campo)=>new List<RalnoNex.Clases.Sistema.EmisorCredencial>() },
                            {"Estatus",(campo)=>emisor.ObtenerEstatus()}
                        });
                        return ucEmisor;
                    }
                    else
                    {
                        return null;
                    }
                }

                /// <summary>
                /// Función que obtiene el regimen fiscal del Emisor indicado
                /// </summary>
                /// <returns></returns>
                public static c_RegimenFiscal ObtenerRegimeneFiscalPorIdEmisor(int idEmisor)
                {
                    c_RegimenFiscal regimenF;

                    using (var tran = BDManager.ObtenerTran(System.Transactions.IsolationLevel.ReadUncommitted, 2))
                    {
                        // First throws InvalidOperationException when the emitter has no regime
                        // rows; if there are several, only the first is returned.
                        regimenF = CompilacionConsultas.SEFEL.Emisor.ObtenerRegimenesFiscalesPorIdEmisor(BDManager.ObtenerBDConfig(), idEmisor).First();
                        tran.Complete();
                    }

                    return regimenF;
                }

                /// <summary>
                /// Función que obtiene la lista Emisor
                /// </summary>
                /// <returns></returns>
                public static List<RalnoNex.Clases.Emisor> ObtenerLista(int idUsuarioServidor, bool soloActivos = true, bool descartarEliminados = true, bool ligero = false)
                {
                    // Passes the filters straight to the compiled query with no transaction scope.
                    // ligero does not change the result.
                    return CompilacionConsultas.SEFEL.Emisor.ObtenerLista(BDManager.ObtenerBDConfig(), idUsuarioServidor, soloActivos, descartarEliminados);
                }

                /// <summary>
                /// Función que marca como eliminada la entidad Emisor.
                /// </summary>
                public static bool Eliminar(int idEmisorEliminar)
                {

                    // Soft delete: only the Id is set on the row, and only Eliminado and
                    // FechaActualizacion, taken from the session date, are written. The row itself
                    // is kept.
                    RalnoNex.DAO.Tablas.SEFEL.Emisor tabla = new RalnoNex.DAO.Tablas.SEFEL.Emisor(true);
                    tabla.EstablecerValorCampo<int>("Id", idEmisorEliminar);

                    return BDHelper.Actualizar(BDManager.ObtenerBDConfig(), tabla, new List<Campo>()
                        {
                            new Campo<bool>("Eliminado"){ Valor = true },
                            new Campo<DateTime>("FechaActualizacion"){ Valor = SesionManager.FechaActual },
                        }, null, false);
                }

                /// <summary>
                /// Función que guarda la entidad Emisor.
                /// </summary>
                public static int Guardar(RalnoNex.Clases.Emisor Emisor, bool esSincronizacion = false)
                {
                    // Saves the emitter and its dependent data in one RequiresNew scope. Any
                    // exception is logged and rethrown, and the scope then rolls back. Returns the
                    // stored Id, which is also written back into Emisor.Id.
                    try
                    {
                        using (var tran = BDManager.ObtenerTran(System.Transactions.IsolationLevel.ReadUncommitted, 2))
                        {
                            BDConfig bdCfg = BDManager.ObtenerBDConfig();

                            bool esInsertar = true;
                            RalnoNex.DAO.Tablas.SEFEL.Emisor emisor = new RalnoNex.DAO.Tablas.SEFEL.Emisor();

                            // The duplicate-RFC check runs only outside debug mode and outside
                            // Produccion, and it skips one specific RFC.
                            if (SesionManager.ModoDebug == false && SesionManager.Entorno != Entorno.Produccion)
                            {
                                if ((Emisor.RFC ?? "").ToUpper() != "EKU9003173C9" && RFCDuplicado(bdCfg, SesionManager.Usuario.IdUsuarioServidor, Emisor.Id, Emisor.RFC))
                                {
                                    throw new System.ComponentModel.DataAnnotations.ValidationException($"RFC '{Emisor.RFC}' duplicado");
                                }
                            }

                            #region <<Sincronizar>>
                            // A new emitter (Id 0, not a sync) is inserted with the caller's Guid.
                            // Otherwise the row is looked up by Id, or by Guid when syncing. If
                            // found, it is updated and its stored Id wins; if not, a new row is
                            // inserted. A sync with Id 0 therefore still matches by Guid.
                            if (Emisor.Id == 0 && esSincronizacion == false)
                            {
                                emisor.EstablecerValorCampo<Guid>("Guid", Emisor.Guid);
                            }
                            else
                            {
                                if (!esSincronizacion)
                                {
                                    emisor = BDHelper.BuscarPorId<RalnoNex.DAO.Tablas.SEFEL.Emisor>(bdCfg, emisor, Emisor.Id);
                                }
                                else
                                {
                                    emisor = BDHelper.BuscarPorGuid<RalnoNex.DAO.Tablas.SEFEL.Emisor>(bdCfg, emisor, Emisor.Guid);
                                }

                                if (emisor == null)
                                {
                                    emisor = new RalnoNex.DAO.Tablas.SEFEL.Emisor();
                                }
                                else
                                {
                                    esInsertar = false;
                                    Emisor.Id = emisor.ObtenerValorCampo<int>("Id");
                                }

                                emisor.EstablecerValorCampo<Guid>("Guid", Emisor.Guid);

                            }
                            #endregion

                            // Addresses are saved first so their Ids exist when they are copied
                            // into IdExpedidoEn and IdDomicilioFiscal below. A result of zero or
                            // less aborts the whole save.
                            if (Emisor.DomicilioFiscal != null)
                            {
                                if (Emisor.DomicilioFiscal.Guardar(false) <= 0)
                                {
                                    throw new Exception("Ocurrió un problema al tratar de guardar el domicilio fiscal del emisor");
                                }
                            }

                            if (Emisor.ExpedidoEn != null)
                            {
                                if (Emisor.ExpedidoEn.Guardar(false) <= 0)
                                {
                                    throw new Exception("Ocurrió un problema al tratar de guardar el domicilio de expedición del emisor");
                                }
                            }

                            // RFC is trimmed, and hyphens and spaces are removed; for example, "
                            // ABC-010101 XYZ " becomes "ABC010101XYZ". A missing address is stored
                            // as -1, and the owner always comes from the session user.
                            BDHelper.EstablecerValoresCampos(Emisor, emisor, new TupleList<string, object>()
                        {
                            { "IdEstatus", (byte)Emisor.Estatus },
                            { "RFC",     Emisor.RFC.Trim().Replace("-","").Replace(" ","").Replace(" ","") },
                            { "IdExpedidoEn",    Emisor.ExpedidoEn != null ? Emisor.ExpedidoEn.Id : -1 },
                            { "IdDomicilioFiscal",    Emisor.DomicilioFiscal != null ? Emisor.DomicilioFiscal.Id : -1 },
                            { "IdUsuarioServidor", SesionManager.Usuario.IdUsuarioServidor }
                        });

                            if (esInsertar)
                            {
                                emisor = BDHelper.Insertar(bdCfg, emisor);
                            }
                            else
                            {
                                BDHelper.Actualizar(bdCfg, emisor);
                            }

                            // Read back after an insert so that credentials and regimes are linked
                            // to the new Id.
                            Emisor.Id = emisor.ObtenerValorCampo<int>("Id");

                            // GuardarCredenciales joins this scope; a false result throws so the
                            // whole save is undone.
                            if (!GuardarCredenciales(Emisor.Id, Emisor.Credenciales))
                            {
                                throw new Exception("Ocurrió un problema al tratar de guardar las credenciales pac del emisor");
                            }

                            if (!Emisor.GuardarRegimenFisal())
                            {
                                throw new Exception("Ocurrió un problema al tratar de guardar los regimenes fiscales");
                            }

                            // Reached only when every step succeeded; this is the single commit
                            // point for the emitter, its addresses, credentials and regimes.
                            tran.Complete();

                            return Emisor.Id;
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error("Error al tratar de guardar la Emisor", ex);
                        throw;
                    }
                }

                private static bool RFCDuplicado(BDConfig bdCfg, int idUsuarioServidor, int idEmisor, string rfcBuscar)
                {
                    return CompilacionConsultas.SEFEL.Emisor.RFCDuplicado(bdCfg, idUsuarioServidor, idEmisor, rfcBuscar);
                }

                /// <summary>
                /// Replaces all credentials of the emitter. A null or empty list returns true
                /// without touching the database, so the existing credentials are kept. Failures
                /// return false instead of throwing.
                /// </summary>
                public static bool GuardarCredenciales(int idEmisor, List<RalnoNex.Clases.Sistema.EmisorCredencial> credencialesGuardar)
                {
                    try
                    {
                        if (credencialesGuardar != null)
                        {
                            if (credencialesGuardar.Count > 0)
                            {
                                // This transaction joins the enclosing one when present, so its work
                                // commits or rolls back together with the caller's.
                                using (var tran = BDManager.ObtenerTran(Transaction.Current?.IsolationLevel ?? System.Transactions.IsolationLevel.ReadUncommitted, 2, TransactionScopeOption.Required))
                                {
                                    var bdCfg = BDManager.ObtenerBDConfig();

                                    // Credentials are deleted before their links because the
                                    // subquery finds them through EmisorCredenciales; deleting the
                                    // links first would leave the credential rows unmatched.
                                    BDHelper.Ejecutar(bdCfg, $@" delete from EmisorCredencial  where Id in (
                                                            select IdCredencial from EmisorCredenciales (nolock) where IdEmisor = {idEmisor}
                                                            )

                                                            delete from EmisorCredenciales where IdEmisor = {idEmisor}");

                                    foreach (var item in credencialesGuardar)
                                    {
                                        // Resetting the Id makes each credential be inserted as a
                                        // new row, since the old rows were just deleted.
                                        item.Id = 0;

                                        // Only the Id of this emitter matters here; the regime and
                                        // the null arguments just satisfy the constructor.
                                        item.Emisor = new Clases.Emisor(c_RegimenFiscal.PersonasFisicasConActividadesEmpresarialesYProfesionales, null, null) { Id = idEmisor };
                                        // EmisorCredencial.Guardar inserts the EmisorCredenciales link of a new credential.
                                        int resultado = item.Guardar(false);
                                        if (resultado <= 0)
                                        {
                                            // Returning inside the using disposes the scope
                                            // without Complete, which aborts the joined
                                            // transaction, so the deletes are undone along with
                                            // the caller's work.
                                            return false;
                                        }
                                    }

                                    tran.Complete();
                                }
                            }
                        }

                        return true;
                    }
                    catch (Exception exG)
                    {
                        // The exception is logged and turned into false; the scope was disposed
                        // without Complete, so the joined transaction is already aborted.
                        log.Error("Ocurrió un problema al tratar de guardar las credenciales", exG);
                        return false;
                    }
                }
            }
        }

    }
}
