/*
 * Runs SQL text against a SqlConnection and reports failures through NLog, with passwords masked.
 * The BDConfig overloads of Consultar, ConsultarDS and Ejecutar only pass the config's connection
 * and Timeout on to the SqlConnection overloads. Those go through ObtenerDataSet or
 * ObtenerFilasAfectadas, which open the connection via Conectar and close it again on success or
 * failure. Conectar first closes a connection that is already open, so no transaction or session
 * setting survives from one call to the next. ExecuteSqlScript instead splits a script on GO lines
 * and runs the pieces in one transaction. The schema helpers put escaped names into catalog
 * queries and read the first cell of the result.
 */
namespace VELDEVAN;
using NLog;
using System;
using System.Data;
using System.Data.SqlClient;
using VELDEVAN.Base;
using System.Text.RegularExpressions;
using VELDEVAN.Clases;


public static class ScriptManager
{
    /// <summary>
    /// Static, so one setting covers every caller and thread. When true, LlamarInterceptor stops
    /// echoing queries to the console even with a debugger attached.
    /// </summary>
    public static bool IgnorarLogsQuerys { get; set; } = false;

    private static readonly Logger log = LogManager.GetCurrentClassLogger();


 
   


    #region Seleccion de sentencias con timeout seteable


    /// <summary>
    /// obtener tabla
    /// </summary>
    /// <param name="consulta">condiciones del select ejemplo "select * from Productos"</param>
    /// <param name="conexionSql">la cadena de conexion</param>
    /// <param name="Timeout">timeout del comando de conexion , por default 30 segons</param>
    /// <returns>DataTable</returns>
    public static DataTable Consultar(string consulta, BDConfig bdConfig) => Consultar(consulta, bdConfig.ObtenerConexion(), bdConfig.Timeout);

    /// <summary>
    /// obtener tabla
    /// </summary>
    /// <param name="consulta">condiciones del select ejemplo "select * from Productos"</param>
    /// <param name="conexionSql">la cadena de conexión</param>
    /// <param name="Timeout">timeout del comando de conexion , por default 30 segons</param>
    /// <returns>DataTable</returns>
    public static DataTable Consultar(string consulta, SqlConnection conexionSql, int timeout = 30)
    {
        // Every failure, including the errors ObtenerDataSet has already wrapped, is logged again
        // here. It is rethrown as a plain Exception whose message carries the query with passwords
        // masked and whose InnerException is the original.
        try
        {
            if (!LlamarInterceptor(consulta)) return null;

            DataTable dt = new DataTable();
            // The adapter owns the select command. CommandTimeout is in seconds and limits the
            // query itself, apart from the connection's open timeout.
            SqlDataAdapter adp = new SqlDataAdapter(consulta, conexionSql);
            adp.SelectCommand.CommandTimeout = timeout;


            // Only the first result set is returned; a batch that yields several result sets keeps
            // just the first.
            dt = ObtenerDataSet(adp, conexionSql).Tables[0];
            return dt;
        }
        catch (Exception ex)
        {
            // Under a debugger, pauses on the error unless its HResult equals the listed value.
            if (System.Diagnostics.Debugger.IsAttached && ex.HResult != -2146233088) System.Diagnostics.Debugger.Break();
            string sErr = BDHelper.OcultarContraseniasConexion("Error al procesar query consultar: " + consulta + ", Error: " + ex.Message);
            log.Error(sErr, ex);
            throw new System.Exception(sErr, ex);
        }
    }

    /// <summary>
    /// obtener tabla
    /// </summary>
    /// <param name="consulta">condiciones del select ejemplo "select * from Productos"</param>
    /// <param name="conexionSql">la cadena de conexión</param>
    /// <returns>DataSet</returns>
    public static DataSet ConsultarDS(string consulta, BDConfig bdConfig) => ConsultarDS(consulta, bdConfig.ObtenerConexion(), bdConfig.Timeout);

    /// <summary>
    /// obtener tabla
    /// </summary>
    /// <param name="consulta">condiciones del select ejemplo "select * from Productos"</param>
    /// <param name="conexionSql">la cadena de conexión</param>
    /// <param name="Timeout">timeout del comando de conexion , por default 30 segons</param>
    /// <returns>DataSet</returns>
    public static DataSet ConsultarDS(string consulta, SqlConnection conexionSql, int timeout = 30)
    {
        try
        {
            if (!LlamarInterceptor(consulta)) return null;

            SqlDataAdapter adp = new SqlDataAdapter(consulta, conexionSql);
            adp.SelectCommand.CommandTimeout = timeout;
            DataSet ds = ObtenerDataSet(adp, conexionSql);
            return ds;
        }
        catch (Exception ex)
        {
            if (System.Diagnostics.Debugger.IsAttached && !ex.Message.Contains("ImplicitDistributedTransactions to true.', cadena= 'Server=(localdb)\\mssqllocaldb;Database=RENDALOR")) System.Diagnostics.Debugger.Break();
            // Unlike Consultar, the message holds only the masked query; the driver's text is
            // available through the inner exception and the log entry.
            string sErr = BDHelper.OcultarContraseniasConexion("Error al procesar query consultards: " + consulta);
            log.Error(sErr, ex);
            throw new System.Exception(sErr, ex);
        }
    }

    /// <summary>
    /// Ejecuta una sentencia sql y retorna el número de registros que fueron afectados
    /// </summary>
    /// <param name="consulta"></param>
    /// <param name="conexionSql"></param>
    /// <returns>número de registros afectados</returns>
    public static int Ejecutar(string consulta, BDConfig bdConfig) => Ejecutar(consulta, bdConfig.ObtenerConexion(), bdConfig.Timeout);

    /// <summary>
    /// Ejecuta una sentencia sql y retorna el número de registros que fueron afectados
    /// </summary>
    /// <param name="consulta"></param>
    /// <param name="conexionSql"></param>
    /// <param name="Timeout">timeout del comando de conexion , por default 30 segons</param>
    /// <returns>número de registros afectados</returns>
    public static int Ejecutar(string consulta, SqlConnection conexionSql, int timeout = 30)
    {

        if (!LlamarInterceptor(consulta)) return 0;
        // Returns ExecuteNonQuery's count: an update touching 3 rows returns 3. SqlCommand gives
        // -1 when no count is reported, as with SET NOCOUNT ON or DDL.
        return ObtenerFilasAfectadas(new SqlCommand(consulta, conexionSql)
        {
            CommandTimeout = timeout
        }, conexionSql);
    }

    #endregion

    #region utilitarios parte baja

    /// <summary>
    /// Echoes the query only while a debugger is attached and IgnorarLogsQuerys is false, then
    /// returns true so the caller carries on.
    /// </summary>
    private static bool LlamarInterceptor(string consulta)
    {
        if (System.Diagnostics.Debugger.IsAttached && !IgnorarLogsQuerys)
        {
            System.Console.WriteLine("----------- CONSULTA ---------------");
            System.Console.WriteLine(consulta);
            System.Console.WriteLine("----------- FIN CONSULTA ---------------");
        }

        return true;
    }

    /// <summary>
    /// Doubles single quotes so a name can sit inside a '...' literal; null stays null.
    /// </summary>
    private static string EscaparTexto(string valor) => valor?.Replace("'", "''");

    /// <summary>
    /// Rellena un DataSet con los datos de la consulta(la conexion se cierra)
    /// </summary>
    /// <param name="adaptador">la consulta</param>
    /// <param name="conexionSql"></param>
    /// <returns>DataSet</returns>
    static DataSet ObtenerDataSet(SqlDataAdapter adaptador, SqlConnection conexionSql)
    {

        // Opened through Conectar before Fill, so an open failure is logged and wrapped together
        // with the masked connection string.
        Conectar(conexionSql);

        DataSet dsResultado = new DataSet();
        try
        {
            // Results go into a DataSet whose first table is named "dsResultado"; any further
            // result sets get dsResultado1, dsResultado2 and so on.
            adaptador.Fill(dsResultado, "dsResultado");
        }
        catch (Exception ex)
        {
            // Closes before logging and rethrowing. The finally block closes again, which does
            // nothing then because Desconectar checks the state first.
            Desconectar(conexionSql);

            if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();

            if (ex is SqlException)
            {
                // Matches the lower-cased Spanish message of a command execution timeout or of
                // connection error 19. These become a TimeoutException and are logged as a
                // warning; other SQL errors fall through.
                if ((ex.Message != null && ex.Message.ToLower().Contains("se agotó el tiempo de espera de ejecución")) || (ex.Message != null && ex.Message.ToLower().Contains("error: 19 - no se puede utilizar la conex")))
                {
                    log.Warn(ex, "[Timeout]: " + ex.Message);
                    throw new System.TimeoutException(string.Format("Error al tratar de obtener el data set de la consulta: '{0}'", ex.Message));
                }
            }

            // Logs the connection's open timeout, not the command timeout the caller set. The
            // thrown exception keeps only the message text and does not attach the original
            // exception.
            log.Error(ex, "Error al tratar de obtener el dataset de la consulta,timeout = " + conexionSql.ConnectionTimeout.ToString() + ", cadena = " + BDHelper.OcultarContraseniasConexion(conexionSql.ConnectionString));
            throw new System.Exception(string.Format("Error al tratar de obtener el data set de la consulta: '{0}'", ex.Message));
        }
        finally
        {
            Desconectar(conexionSql);
        }

        return dsResultado;
    }

    static void Desconectar(SqlConnection conexionSql)
    {
        // Closes in any state other than Closed, Broken included; on an already closed connection
        // it does nothing.
        if (conexionSql.State != ConnectionState.Closed)
            conexionSql.Close();
    }

    static void Conectar(SqlConnection conexionSql)
    {
        try
        {
            // Closing first means every call starts from a fresh Open. Any state the caller set on
            // an open connection, such as a pending transaction or SET options, is dropped.
            Desconectar(conexionSql);

            if (conexionSql.State != ConnectionState.Open)
                conexionSql.Open();

        }
        catch (Exception ex)
        {
            // Logs the open failure with the masked connection string. It rethrows with the
            // message, masked string and stack trace as text, without attaching the original
            // exception.
            log.Error("Error al tratar de conectase a la base de datos. timeout = " + conexionSql.ConnectionTimeout.ToString() + ", cadena = " + BDHelper.OcultarContraseniasConexion(conexionSql.ConnectionString), ex);
            throw new System.Exception(string.Format("Error al tratar de conectase a la base de datos: '{0}', cadena= '{1}', stack={2}", ex.Message, BDHelper.OcultarContraseniasConexion(conexionSql.ConnectionString), ex.StackTrace));
        }
    }

    /// <summary>
    /// Ejecuta el comando (la conexion se cierra)
    /// </summary>
    /// <param name="comando"></param>
    /// <param name="conexionSql"></param>
    /// <returns></returns>
    static int ObtenerFilasAfectadas(SqlCommand comando, SqlConnection conexionSql)
    {


        int FilasAfectadas = 0;
        // A null command returns 0 without opening the connection.
        if (comando != null)
        {
            Conectar(conexionSql);

            try
            {
                FilasAfectadas = comando.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                Desconectar(conexionSql);

                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                // The log line carries the command text and driver message; the thrown exception
                // carries only the driver message.
                log.Error(string.Format("Error al tratar de ejecutar el comando: {0} : '{1}'", comando.CommandText, ex.Message));
                throw new System.Exception(string.Format("Error al tratar de Ejecutar comando: '{0}', '{1}'", ex.Message, ex.Message));

            }
            finally
            {
                Desconectar(conexionSql);
            }
        }


        return FilasAfectadas;
    }

    /// <summary>
    /// Expects a closed connection, because Open is called unconditionally; the finally block
    /// closes it again whatever happens.
    /// </summary>
    public static void ExecuteSqlScript(SqlConnection connection, string sql)
    {

        // With Multiline and IgnoreCase, ^GO matches "GO" or "go" at the start of any line. Each
        // match is removed and the script is cut there: "create table A(x int)\nGO\nselect 1"
        // yields "create table A(x int)\n" and "\nselect 1".
        string sqlScriptPatternSplitter = @"^GO";
        Regex re = new Regex(sqlScriptPatternSplitter, RegexOptions.IgnoreCase | RegexOptions.Multiline);
        string[] results = re.Split(sql);


        // The whole script is echoed once, before any segment runs.
        if (!LlamarInterceptor(sql)) return;

        try
        {
            connection.Open();
            // One transaction covers every segment. Either all segments commit together, or a
            // failing segment's SqlException rolls back everything that ran before it.
            var tran = connection.BeginTransaction();
            // iterate through results, executing each segment
            using (SqlCommand command = connection.CreateCommand())
            {
                command.Connection = connection;
                command.Transaction = tran;

                foreach (string subSection in results)
                {
                    // Skips empty pieces, such as the one produced when the script starts with GO.
                    if (subSection.Length > 0)
                    {
                        command.CommandText = subSection;
                        command.CommandType = CommandType.Text;

                        try
                        {
                            command.ExecuteNonQuery();
                        }
                        catch (SqlException ex)
                        {
                            Console.WriteLine(ex.Message);
                            tran.Rollback();
                            throw;
                        }
                    }
                }
            }

            tran.Commit();
        }
        catch (Exception ex)
        {
            // Every failure, the rethrown SqlException included, comes out as one Exception that
            // carries the driver's text in its message and the original as inner exception.
            throw new Exception("Error al ejecutar el script en el servidor:" + ex.Message, ex);
        }
        finally
        {
            // Closing also rolls back a transaction still pending after a non-SQL error.
            connection.Close();
        }
    }



    #endregion

    #region Manejadores de fragmentos de BD
    /// <summary>
    /// information_schema is matched on table_name alone, so a table with that name in any schema
    /// counts. The first cell is then compared to 1.
    /// </summary>
    public static bool ExisteTabla(string nombreTabla, SqlConnection connx)

    {

        try
        {
            return Convert.ToInt32(Consultar("select case when exists((select * from information_schema.tables where table_name = '" + EscaparTexto(nombreTabla) + "')) then 1 else 0 end",
                connx).Rows[0][0]) == 1;
        }
        catch (Exception ex)
        {
            log.Error(string.Format("Error al tratar de comprobar si existe la tabla {0}", nombreTabla), ex);
            // The rethrown exception carries the error text but not the original exception.
            throw new System.Exception(string.Format("Error al tratar de comprobar si existe la tabla {0}:'{1}'", nombreTabla, ex.Message));
        }
    }
    /// <summary>
    /// Looks for the index only on the dbo table of that name. A missing table makes OBJECT_ID
    /// null, so the result is 0, not an error.
    /// </summary>
    public static bool ExisteIndice(string nombreTabla, string nombreIndice, SqlConnection connx)
    {
        try
        {
            return Convert.ToInt32(Consultar($@"
                IF  EXISTS (SELECT *  FROM sys.indexes  WHERE name='{EscaparTexto(nombreIndice)}' 
                AND object_id = OBJECT_ID('[dbo].[{EscaparTexto(nombreTabla)}]'))
                begin
					  select 1
				end
				else
				begin 
					select 0
				end

                    ",
                connx).Rows[0][0]) == 1;
        }
        catch (Exception ex)
        {
            log.Error(string.Format("Error al tratar de comprobar si existe el indice {1} de la tabla {0}", nombreTabla, nombreIndice), ex);
            throw new System.Exception(string.Format("Error al tratar de comprobar si existe el indice {0}{2}:'{1}'", nombreTabla, ex.Message, nombreIndice));
        }
    }
    /// <summary>
    /// Object_ID with an unqualified name resolves against the login's default schema. The (nolock)
    /// hint reads the catalog without waiting on locks.
    /// </summary>
    public static bool ExisteColumna(string nombreTabla, string nombreColumna, SqlConnection connx)
    {
        try
        {
            return Convert.ToInt32(Consultar(
                "select case when exists(select * from sys.columns (nolock) where Name = N'" + EscaparTexto(nombreColumna) +
                "' and Object_ID = Object_ID(N'" +
                EscaparTexto(nombreTabla) + "')) then 1 else 0 end",
                connx).Rows[0][0]) == 1;
        }
        catch (Exception ex)
        {
            log.Error(string.Format("Error al tratar de comprobar si existe la columna {1} de la tabla {0}", nombreTabla, nombreColumna), ex);
            throw new System.Exception(string.Format("Error al tratar de comprobar si existe la tabla {0}{2}:'{1}'", nombreTabla, ex.Message, nombreColumna));
        }
    }
    /// <summary>
    /// Counts only function types: FN scalar, IF inline table-valued, TF multi-statement
    /// table-valued, and FS and FT, the CLR forms. A procedure or view with that name gives false.
    /// </summary>
    public static bool ExisteFuncion(string nombreFuncion, SqlConnection connx)
    {
        try
        {
            return Convert.ToInt32(Consultar(@"IF EXISTS (SELECT *
                   FROM   sys.objects
                   WHERE  object_id = OBJECT_ID(N'[dbo].[" + EscaparTexto(nombreFuncion) + @"]')
                          AND type IN ( N'FN', N'IF', N'TF', N'FS', N'FT' ))
                        begin
                            select 1
                        end                      
                        else
                        begin
                            select 0
                        end
                        ",
                connx).Rows[0][0]) == 1;
        }
        catch (Exception ex)
        {
            log.Error(string.Format("Error al tratar de comprobar si existe la función {0} ", nombreFuncion), ex);
            throw new System.Exception(string.Format("Error al tratar de comprobar si existe la función {0}':{1}", nombreFuncion, ex.Message));
        }
    }


    /// <summary>
    /// P is a T-SQL procedure and PC a CLR procedure; any other object type with that name gives
    /// false.
    /// </summary>
    public static bool ExisteProcedimiento(string nombreProcedimiento, SqlConnection connx)
    {
        try
        {
            return Convert.ToInt32(Consultar(@"IF EXISTS (SELECT *
                   FROM   sys.objects
                   WHERE  object_id = OBJECT_ID(N'[dbo].[" + EscaparTexto(nombreProcedimiento) + @"]')
                          AND type IN ( N'P', N'PC' ))
                        begin
                            select 1
                        end                      
                        else
                        begin
                            select 0
                        end
                        ",
                connx).Rows[0][0]) == 1;

        }
        catch (Exception ex)
        {
            log.Error(string.Format("Error al tratar de comprobar si existe el procedimiento {0} ", nombreProcedimiento), ex);
            throw new System.Exception(string.Format("Error al tratar de comprobar si existe el procedimiento {0}':{1}", nombreProcedimiento, ex.Message));
        }
    }
    /// <summary>
    /// tipo is compared with the DATA_TYPE text, so it must be e.g. "varchar", not "varchar(50)".
    /// When no column matches there is no row, so Rows[0] throws and the call ends in the wrapped
    /// exception instead of returning false.
    /// </summary>
    public static bool ColumnaEsDeTipo(string tabla, string columna, string tipo, SqlConnection connx)
    {
        try
        {
            return Convert.ToInt32(Consultar(string.Format("select  case DATA_TYPE when '{2}' then 1 else 0 end from INFORMATION_SCHEMA.COLUMNS IC where TABLE_NAME = '{0}' and COLUMN_NAME = '{1}'", EscaparTexto(tabla), EscaparTexto(columna), EscaparTexto(tipo)),
                connx).Rows[0][0]) == 1;
        }
        catch (Exception ex)
        {
            log.Error(string.Format("Error al tratar de comprobar si el tipo de dato  la columna {1} de la tabla {0}", tabla, columna), ex);
            throw new System.Exception(string.Format("Error al tratar de comprobar si el tipo de dato  la columna {1} de la tabla {0}", tabla, columna), ex);
        }
    }

    /// <summary>
    /// CHARACTER_MAXIMUM_LENGTH counts characters: nvarchar(50) gives 50 and any (max) type gives
    /// -1. Non-character columns hold NULL there, which Convert.ToInt32 cannot convert, so they
    /// throw instead of returning false.
    /// </summary>
    public static bool ColumnaEsDeLongitud(string tabla, string columna, int longitud, SqlConnection connx)
    {
        try
        {
            return Convert.ToInt32(Consultar(string.Format("select CHARACTER_MAXIMUM_LENGTH from INFORMATION_SCHEMA.COLUMNS where TABLE_NAME ='{0}' and COLUMN_NAME = '{1}'", EscaparTexto(tabla), EscaparTexto(columna)),
                connx).Rows[0][0]) == longitud;
        }
        catch (Exception ex)
        {
            log.Error(string.Format("Error al tratar de comprobar si la longitud de la columna {1} de la tabla {0}", tabla, columna), ex);
            throw new System.Exception(string.Format("Error al tratar de comprobar si la longitud de la columna {1} de la tabla {0}", tabla, columna), ex);
        }
    }
    /// <summary>
    /// decimal(18,2) returns 18, and integer types report their fixed precision, e.g. 10 for int. A
    /// non-numeric column has NULL here and throws.
    /// </summary>
    public static int PrecisionColumna(string tabla, string columna, SqlConnection connx)
    {
        try
        {
            return Convert.ToInt32(Consultar(string.Format("select Numeric_Precision from INFORMATION_SCHEMA.COLUMNS where TABLE_NAME ='{0}' and COLUMN_NAME = '{1}'", EscaparTexto(tabla), EscaparTexto(columna)),
                connx).Rows[0][0]);
        }
        catch (Exception ex)
        {
            log.Error(string.Format("Error al tratar de comprobar la precisión de {1} de la tabla {0}", tabla, columna), ex);
            throw new System.Exception(string.Format("Error al tratar de comprobar la precisión en columna {1} de la tabla {0}", tabla, columna), ex);
        }
    }
    /// <summary>
    /// Returns the digits after the decimal point: 2 for decimal(18,2), 0 for integer types.
    /// </summary>
    public static int SubPrecisionColumna(string tabla, string columna, SqlConnection connx)
    {
        try
        {
            return Convert.ToInt32(Consultar(string.Format("select Numeric_Scale from INFORMATION_SCHEMA.COLUMNS where TABLE_NAME ='{0}' and COLUMN_NAME = '{1}'", EscaparTexto(tabla), EscaparTexto(columna)),
                connx).Rows[0][0]);
        }
        catch (Exception ex)

        {
            log.Error(string.Format("Error al tratar de comprobar la subprecisión de {1} de la tabla {0}", tabla, columna), ex);
            throw new System.Exception(string.Format("Error al tratar de comprobar la subprecisión en columna {1} de la tabla {0}", tabla, columna), ex);
        }
    }
    #endregion
}
