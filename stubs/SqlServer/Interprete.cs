// Part of the SQL Server stand-in (see Program.cs): runs a T-SQL batch statement by statement.
// Variables, control flow, procedures and transactions are interpreted here; each query or
// data change is translated to SQLite (Traductor.cs) and run on the catalog's connection.
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServer;

sealed class Variable(string tipo, object valor = null)
{
    public string Tipo { get; } = tipo;
    public object Valor { get; set; } = valor;
}

/// <summary>Variables y tablas variable de un lote o de una ejecución de procedimiento.</summary>
sealed class Ambito
{
    public readonly Dictionary<string, Variable> Variables = new(StringComparer.OrdinalIgnoreCase);
    public readonly Dictionary<string, string> Tablas = new(StringComparer.OrdinalIgnoreCase);
    public int? Retorno;
}

enum Flujo { Normal, Romper, Continuar, Retornar }

/// <summary>Argumento de una llamada a procedimiento: su nombre (si va con nombre), su valor ya
/// evaluado y, si es OUTPUT, dónde dejar el valor de salida.</summary>
sealed record Argumento(string Nombre, object Valor, Action<object> Salida);

sealed partial class Interprete(Sesion sesion, BaseDatos bd, Respuesta respuesta)
{
    const int MaximoVueltas = 1_000_000;
    Ambito ambito = new();
    bool enProcedimiento;

    public static TSqlScript Analizar(string sql)
    {
        var arbol = new TSql160Parser(true).Parse(new StringReader(sql), out var errores);
        if (errores.Count > 0) throw new ErrorSql(102, errores[0].Message) { Linea = errores[0].Line };
        return (TSqlScript)arbol;
    }

    /// <summary>
    /// Ejecuta un lote (SQLBatch, o el texto de sp_executesql con sus parámetros). Los errores
    /// quedan escritos en la respuesta.
    /// </summary>
    public void EjecutarLote(string sql, IEnumerable<(string nombre, string tipo, object valor)> parametros, bool comoRpc)
    {
        enProcedimiento = comoRpc;
        try
        {
            var script = Analizar(sql);
            foreach (var (nombre, tipo, valor) in parametros ?? [])
                ambito.Variables[nombre] = new Variable(tipo, Tipos.AVariable(valor, tipo));
            foreach (var lote in script.Batches)
                if (Ejecutar(lote.Statements, sql) == Flujo.Retornar) break;
        }
        catch (ErrorSql e) { Error(e); }
        catch (SqliteException e) { Error(Traducir(e)); }
        finally { LimpiarTablas(ambito); }
    }

    /// <summary>Ejecuta un procedimiento guardado y devuelve su código RETURN.</summary>
    public int EjecutarProcedimiento(string nombre, IList<Argumento> argumentos)
    {
        var cuerpo = bd.Procedimiento(nombre) ?? throw new ErrorSql(2812, $"Could not find stored procedure '{nombre}'.");
        var nuevo = new Ambito();
        var salidas = new List<(string parametro, Action<object> salida)>();
        var posicionales = argumentos.TakeWhile(a => a.Nombre == null).ToList();
        if (posicionales.Count > cuerpo.Parameters.Count)
            throw new ErrorSql(8144, $"Procedure or function {nombre} has too many arguments specified.");
        foreach (var a in argumentos.Where(a => a.Nombre != null))
            if (!cuerpo.Parameters.Any(p => p.VariableName.Value.Equals(a.Nombre, StringComparison.OrdinalIgnoreCase)))
                throw new ErrorSql(8145, $"{a.Nombre} is not a parameter for procedure {nombre}.");
        var anterior = (ambito, enProcedimiento, sesion.SinCuenta);
        try
        {
            for (int i = 0; i < cuerpo.Parameters.Count; i++)
            {
                var p = cuerpo.Parameters[i];
                string tipo = NombreTipo(p.DataType);
                var a = i < posicionales.Count ? posicionales[i]
                    : argumentos.FirstOrDefault(x => p.VariableName.Value.Equals(x.Nombre, StringComparison.OrdinalIgnoreCase));
                object valor;
                if (a != null) valor = a.Valor;
                else if (p.Value != null) { ambito = nuevo; valor = Evaluar(p.Value); ambito = anterior.ambito; }
                else throw new ErrorSql(201, $"Procedure or function '{nombre}' expects parameter '{p.VariableName.Value}', which was not supplied.");
                nuevo.Variables[p.VariableName.Value] = new Variable(tipo, Tipos.AVariable(valor, tipo));
                if (a?.Salida != null && p.Modifier == ParameterModifier.Output) salidas.Add((p.VariableName.Value, a.Salida));
            }
            ambito = nuevo;
            enProcedimiento = true;
            Ejecutar(cuerpo.StatementList?.Statements ?? [], null);
        }
        finally
        {
            LimpiarTablas(nuevo);
            (ambito, enProcedimiento, sesion.SinCuenta) = anterior;
        }
        foreach (var (parametro, salida) in salidas) salida(nuevo.Variables[parametro].Valor);
        return nuevo.Retorno ?? 0;
    }

    Flujo Ejecutar(IEnumerable<TSqlStatement> sentencias, string texto)
    {
        foreach (var s in sentencias)
        {
            var f = EjecutarSentencia(s, texto);
            if (f != Flujo.Normal) return f;
        }
        return Flujo.Normal;
    }

    /// <summary>
    /// Ejecuta una sentencia. Una violación de llave o de NOT NULL termina solo la sentencia (el
    /// lote sigue, como en SQL Server); cualquier otro error termina el lote.
    /// </summary>
    Flujo EjecutarSentencia(TSqlStatement s, string texto)
    {
        sesion.RevisarAtencion();
        try { return Despachar(s, texto); }
        catch (SqliteException ex)
        {
            var e = Traducir(ex);
            if (!e.SoloSentencia) throw e;
            Error(e);
            return Flujo.Normal;
        }
    }

    Flujo Despachar(TSqlStatement s, string texto)
    {
        switch (s)
        {
            case SelectStatement x: Seleccionar(x); break;
            case InsertStatement or UpdateStatement or DeleteStatement: Modificar((DataModificationStatement)s); break;
            case MergeStatement x: Fusionar(x.MergeSpecification); break;
            case DeclareVariableStatement x:
                foreach (var d in x.Declarations)
                {
                    if (ambito.Variables.ContainsKey(d.VariableName.Value))
                        throw new ErrorSql(134, $"The variable name '{d.VariableName.Value}' has already been declared. Variable names must be unique within a query batch or stored procedure.");
                    var v = new Variable(NombreTipo(d.DataType));
                    ambito.Variables[d.VariableName.Value] = v;
                    if (d.Value != null) v.Valor = Tipos.AVariable(Evaluar(d.Value), v.Tipo);
                }
                break;
            case DeclareTableVariableStatement x: DeclararTabla(x.Body); break;
            case SetVariableStatement x:
                {
                    object valor = Evaluar(x.Expression);
                    if (x.AssignmentKind == AssignmentKind.AddEquals)
                        valor = Consultar("SELECT sumar(@__a, @__b)", null, ("@__a", BuscarVariable(x.Variable.Name).Valor), ("@__b", valor)).Filas[0][0];
                    else if (x.AssignmentKind != AssignmentKind.Equals) throw NoSoportado(x);
                    Asignar(x.Variable.Name, valor);
                    break;
                }
            case PredicateSetStatement x:
                if (x.Options.HasFlag(SetOptions.NoCount)) sesion.SinCuenta = x.IsOn;
                break;
            case SetOnOffStatement or SetTransactionIsolationLevelStatement or SetIdentityInsertStatement or SetCommandStatement: break;
            case IfStatement x:
                if (Condicion(x.Predicate)) return EjecutarSentencia(x.ThenStatement, texto);
                return x.ElseStatement != null ? EjecutarSentencia(x.ElseStatement, texto) : Flujo.Normal;
            case WhileStatement x:
                for (int vuelta = 0; Condicion(x.Predicate); vuelta++)
                {
                    if (vuelta >= MaximoVueltas) throw new ErrorSql(50000, "WHILE sin fin detenido por el sustituto de SQL Server.");
                    var f = EjecutarSentencia(x.Statement, texto);
                    if (f == Flujo.Romper) break;
                    if (f == Flujo.Retornar) return f;
                }
                break;
            case BeginEndBlockStatement x: return Ejecutar(x.StatementList.Statements, texto);
            case BreakStatement: return Flujo.Romper;
            case ContinueStatement: return Flujo.Continuar;
            case ReturnStatement x:
                ambito.Retorno = x.Expression == null ? 0 : Convert.ToInt32(Tipos.AVariable(Evaluar(x.Expression), "int") ?? 0L);
                return Flujo.Retornar;
            case PrintStatement x: respuesta.Mensaje(0, 0, Convert.ToString(Evaluar(x.Expression)) ?? ""); break;
            case ExecuteStatement x: Exec(x.ExecuteSpecification); break;
            case ProcedureStatementBody x:
                {
                    string nombre = NombreTabla(x.ProcedureReference.Name, out _);
                    bd.GuardarProcedimiento(nombre, texto.Substring(x.StartOffset, x.FragmentLength), x is not CreateProcedureStatement);
                    break;
                }
            case BeginTransactionStatement: sesion.Puntos.Add(bd.AbrirPunto()); break;
            case CommitTransactionStatement:
                if (sesion.Puntos.Count == 0) throw new ErrorSql(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
                bd.ConfirmarPunto(sesion.Puntos[^1]);
                sesion.Puntos.RemoveAt(sesion.Puntos.Count - 1);
                break;
            case EnableDisableTriggerStatement or AlterTableTriggerModificationStatement or AlterTableAlterColumnStatement
                or AlterTableConstraintModificationStatement: break;
            case BackupDatabaseStatement or BackupTransactionLogStatement or RestoreStatement or AlterDatabaseStatement or KillStatement
                or UseStatement or CreateDatabaseStatement or DropDatabaseStatement or DbccStatement:
                throw NoDisponible(s.GetType().Name.Replace("Statement", ""));
            default:
                if (Definir(s)) { bd.OlvidarEsquema(); break; }
                throw NoSoportado(s);
        }
        return Flujo.Normal;
    }

    #region Consultas y cambios de datos

    void Seleccionar(SelectStatement s)
    {
        if (s.Into != null || s.WithCtesAndXmlNamespaces != null) throw NoSoportado(s);
        if (s.QueryExpression is QuerySpecification q && q.SelectElements.Any(e => e is SelectSetVariable))
        {
            var filas = Consultar(Consulta(q, null)).Filas;
            sesion.FilasAfectadas = filas.Count;
            if (filas.Count == 0) return;
            var ultima = filas[^1];
            for (int i = 0; i < q.SelectElements.Count; i++)
            {
                if (q.SelectElements[i] is not SelectSetVariable a) throw NoSoportado(q);
                Asignar(a.Variable.Name, ultima[i]);
            }
            return;
        }
        var sugeridos = new List<string>();
        var resultado = Consultar(Consulta(s.QueryExpression, sugeridos), sugeridos);
        var tipos = resultado.Columnas.Select(c => c.tipo).ToList();
        respuesta.Metadatos(resultado.Columnas);
        foreach (var f in resultado.Filas) respuesta.Fila(tipos, f);
        sesion.FilasAfectadas = resultado.Filas.Count;
        Fin(Respuesta.CmdSelect, resultado.Filas.Count);
    }

    void Modificar(DataModificationStatement s)
    {
        string sql;
        ushort comando;
        string tablaIdentidad = null;
        switch (s)
        {
            case InsertStatement i:
                sql = Insertar(i.InsertSpecification, out tablaIdentidad);
                comando = Respuesta.CmdInsert;
                break;
            case UpdateStatement u:
                sql = Actualizar(u.UpdateSpecification);
                comando = Respuesta.CmdUpdate;
                break;
            default:
                sql = Borrar(((DeleteStatement)s).DeleteSpecification);
                comando = Respuesta.CmdDelete;
                break;
        }
        int filas = EjecutarSql(sql);
        if (tablaIdentidad != null && filas > 0 && bd.TieneIdentidad(tablaIdentidad))
            sesion.Identidad = (long)Consultar("SELECT last_insert_rowid()").Filas[0][0];
        sesion.FilasAfectadas = filas;
        Fin(comando, filas);
    }

    /// <summary>MERGE: UPDATE ... FROM para las filas que coinciden y INSERT ... SELECT ... WHERE
    /// NOT EXISTS para las que no.</summary>
    void Fusionar(MergeSpecification m)
    {
        string tabla = TablaDestino(m.Target, out _);
        string alias = m.TableAlias?.Value ?? Catalogo.Base(tabla);
        string origen = Tabla(m.TableReference);
        string condicion = Predicado(m.SearchCondition);
        int filas = 0;
        foreach (var c in m.ActionClauses.OrderBy(c => c.Action is InsertMergeAction ? 1 : 0))
        {
            string extra = c.SearchCondition != null ? " AND " + Predicado(c.SearchCondition) : "";
            switch (c.Action)
            {
                case UpdateMergeAction u when c.Condition == MergeCondition.Matched:
                    filas += EjecutarSql($"UPDATE {Id(tabla)} AS {Id(alias)} SET {Asignaciones(u.SetClauses)} FROM {origen} WHERE {condicion}{extra}");
                    break;
                case InsertMergeAction i when c.Condition is MergeCondition.NotMatched or MergeCondition.NotMatchedByTarget:
                    string columnas = i.Columns.Count > 0 ? " (" + string.Join(", ", i.Columns.Select(x => Id(x.MultiPartIdentifier.Identifiers[^1].Value))) + ")" : "";
                    string valores = string.Join(", ", i.Source.RowValues[0].ColumnValues.Select(Expresion));
                    filas += EjecutarSql($"INSERT INTO {Id(tabla)}{columnas} SELECT {valores} FROM {origen} WHERE NOT EXISTS (SELECT 1 FROM {Id(tabla)} AS {Id(alias)} WHERE {condicion}){extra}");
                    break;
                default: throw NoSoportado(c);
            }
        }
        sesion.FilasAfectadas = filas;
        Fin(Respuesta.CmdUpdate, filas);
    }

    void Exec(ExecuteSpecification e)
    {
        switch (e.ExecutableEntity)
        {
            case ExecutableStringList l:
                {
                    string texto = string.Concat(l.Strings.Select(x => Convert.ToString(Evaluar(x))));
                    var anterior = ambito;
                    ambito = new Ambito();
                    try
                    {
                        var script = Analizar(texto);
                        foreach (var lote in script.Batches) Ejecutar(lote.Statements, texto);
                    }
                    finally { LimpiarTablas(ambito); ambito = anterior; }
                    break;
                }
            case ExecutableProcedureReference p when p.ProcedureReference.ProcedureReference?.Name is { } n:
                {
                    string nombre = NombreTabla(n, out _);
                    string sistema = n.DatabaseIdentifier?.Value ?? n.SchemaIdentifier?.Value ?? "";
                    if (nombre.StartsWith("sp_", StringComparison.OrdinalIgnoreCase) || sistema is "msdb" or "rdsadmin" or "master")
                        throw NoDisponible(nombre);
                    var argumentos = p.Parameters.Select(x => new Argumento(
                        x.Variable?.Name,
                        Evaluar(x.ParameterValue),
                        x.IsOutput && x.ParameterValue is VariableReference destino ? v => Asignar(destino.Name, v) : null)).ToList();
                    int retorno = EjecutarProcedimiento(nombre, argumentos);
                    if (e.Variable != null) Asignar(e.Variable.Name, (long)retorno);
                    break;
                }
            default: throw NoSoportado(e);
        }
    }

    #endregion

    #region Ejecución en SQLite

    sealed class Resultado
    {
        public List<(string nombre, Tipo tipo)> Columnas = [];
        public List<object[]> Filas = [];
    }

    SqliteCommand Comando(string sql, params (string nombre, object valor)[] extra)
    {
        var c = bd.Conexion.CreateCommand();
        c.CommandText = sql;
        foreach (var (nombre, v) in ambito.Variables) c.Parameters.AddWithValue(Parametro(nombre), v.Valor ?? DBNull.Value);
        c.Parameters.AddWithValue("@__identidad", (object)sesion.Identidad ?? DBNull.Value);
        c.Parameters.AddWithValue("@__filas", sesion.FilasAfectadas);
        c.Parameters.AddWithValue("@__spid", (long)sesion.Spid);
        foreach (var (nombre, v) in extra) c.Parameters.AddWithValue(nombre, v ?? DBNull.Value);
        return c;
    }

    int EjecutarSql(string sql, params (string nombre, object valor)[] extra)
    {
        using var c = Comando(sql, extra);
        return c.ExecuteNonQuery();
    }

    /// <summary>
    /// Ejecuta una consulta y reúne sus filas y el tipo de cada columna: el declarado en la tabla
    /// de origen, o el sugerido por la traducción (CAST, variable), o el que dan sus valores.
    /// </summary>
    Resultado Consultar(string sql, IReadOnlyList<string> sugeridos = null, params (string, object)[] extra)
    {
        var r = new Resultado();
        using var c = Comando(sql, extra);
        using var lector = c.ExecuteReader();
        var esquema = lector.GetSchemaTable();
        int n = lector.FieldCount;
        while (lector.Read())
        {
            var fila = new object[n];
            lector.GetValues(fila);
            r.Filas.Add(fila);
        }
        for (int i = 0; i < n; i++)
        {
            string nombre = lector.GetName(i);
            if (nombre.StartsWith(SinNombre)) nombre = "";
            var e = esquema.Rows[i];
            string declarado = e["BaseTableName"] is string t && e["BaseColumnName"] is string col
                ? bd.TipoColumna(e["BaseCatalogName"] as string ?? "main", t, col) : null;
            var tipo = Tipos.De(declarado) ?? (sugeridos != null && i < sugeridos.Count ? Tipos.De(sugeridos[i]) : null);
            var valores = r.Filas.Select(f => f[i]);
            tipo ??= Tipos.Inferir(valores);
            object[] convertidos;
            try { convertidos = valores.Select(v => Tipos.ATds(v, tipo)).ToArray(); }
            catch (Exception ex) when (ex is FormatException or OverflowException or InvalidCastException)
            {
                tipo = Tipos.Inferir(valores);
                if (tipo.Clase == Clase.FechaHora) tipo = Tipo.Texto;
                if (tipo.Clase == Clase.Entero) tipo = Tipo.BigInt;
                convertidos = valores.Select(v => v is byte[] && tipo.Clase == Clase.Texto ? Convert.ToBase64String((byte[])v) : Tipos.ATds(v, tipo)).ToArray();
            }
            for (int k = 0; k < convertidos.Length; k++) r.Filas[k][i] = convertidos[k];
            r.Columnas.Add((nombre, tipo));
        }
        return r;
    }

    /// <summary>Valor de una expresión escalar (en la forma que guarda SQLite).</summary>
    object Evaluar(ScalarExpression e)
    {
        using var c = Comando("SELECT " + Expresion(e));
        var v = c.ExecuteScalar();
        return v is DBNull ? null : v;
    }

    bool Condicion(BooleanExpression e)
    {
        using var c = Comando($"SELECT CASE WHEN {Predicado(e)} THEN 1 ELSE 0 END");
        return (long)c.ExecuteScalar() == 1;
    }

    #endregion

    #region Respuesta y errores

    void Fin(ushort comando, long filas) =>
        respuesta.Fin(enProcedimiento ? Respuesta.DoneEnProc : Respuesta.Done,
            (ushort)(Respuesta.Mas | (sesion.SinCuenta ? 0 : Respuesta.ConCuenta)), comando, filas);

    void Error(ErrorSql e)
    {
        respuesta.Mensaje(e.Numero, e.Clase, e.Message, "", e.Linea);
        respuesta.Fin(enProcedimiento ? Respuesta.DoneEnProc : Respuesta.Done, Respuesta.Mas | Respuesta.ConError, 0, 0);
    }

    static ErrorSql NoSoportado(TSqlFragment f) =>
        new(40000, $"El sustituto de SQL Server no admite {f.GetType().Name}: {string.Concat(Enumerable.Range(f.FirstTokenIndex, Math.Min(20, f.LastTokenIndex - f.FirstTokenIndex + 1)).Select(i => f.ScriptTokenStream[i].Text))}");

    static ErrorSql NoDisponible(string operacion) =>
        new(40001, $"{operacion} no está disponible en el sustituto de SQL Server (esta operación solo corre contra un SQL Server real, en Windows).");

    /// <summary>Un error de SQLite como el error de SQL Server equivalente.</summary>
    internal static ErrorSql Traducir(SqliteException e)
    {
        string m = e.Message;
        int p = m.IndexOf(": '");
        if (m.StartsWith("SQLite Error") && p > 0) m = m[(p + 3)..].TrimEnd('.', '\'');
        Match x;
        if ((x = Regex.Match(m, @"UNIQUE constraint failed: ([^.\s,]+)\.")).Success)
            return new ErrorSql(2627, $"Violation of UNIQUE KEY constraint. Cannot insert duplicate key in object 'dbo.{x.Groups[1].Value}'.", 14) { SoloSentencia = true };
        if ((x = Regex.Match(m, @"NOT NULL constraint failed: ([^.\s]+)\.(\S+)")).Success)
            return new ErrorSql(515, $"Cannot insert the value NULL into column '{x.Groups[2].Value}', table 'dbo.{x.Groups[1].Value}'; column does not allow nulls. INSERT fails.") { SoloSentencia = true };
        if ((x = Regex.Match(m, @"no such table: (?:\w+\.)?(\S+)")).Success) return new ErrorSql(208, $"Invalid object name '{x.Groups[1].Value}'.");
        if ((x = Regex.Match(m, @"(?:no such column:|has no column named) (\S+)")).Success) return new ErrorSql(207, $"Invalid column name '{x.Groups[1].Value}'.");
        if ((x = Regex.Match(m, @"ambiguous column name: (\S+)")).Success) return new ErrorSql(209, $"Ambiguous column name '{x.Groups[1].Value}'.");
        if ((x = Regex.Match(m, @"(?:table|index) (\S+) already exists")).Success) return new ErrorSql(2714, $"There is already an object named '{x.Groups[1].Value}' in the database.");
        if ((x = Regex.Match(m, @"duplicate column name: (\S+)")).Success) return new ErrorSql(2705, $"Column names in each table must be unique. Column name '{x.Groups[1].Value}' is specified more than once.");
        if ((x = Regex.Match(m, @"no such function: (\S+)")).Success) return new ErrorSql(195, $"'{x.Groups[1].Value}' is not a recognized built-in function name.");
        if ((x = Regex.Match(m, @"near ""([^""]*)"": syntax error")).Success) return new ErrorSql(102, $"Incorrect syntax near '{x.Groups[1].Value}'.");
        if (m.Contains("Conversion failed")) return new ErrorSql(m.Contains("date") ? 241 : 245, m);
        return new ErrorSql(50000, m);
    }

    #endregion

    #region Variables y tablas variable

    Variable BuscarVariable(string nombre) =>
        ambito.Variables.TryGetValue(nombre, out var v) ? v : throw new ErrorSql(137, $"Must declare the scalar variable \"{nombre}\".");

    void Asignar(string nombre, object valor)
    {
        var v = BuscarVariable(nombre);
        v.Valor = Tipos.AVariable(valor, v.Tipo);
    }

    static string Parametro(string variable) => "@" + variable.TrimStart('@').ToLowerInvariant();

    void DeclararTabla(DeclareTableVariableBody cuerpo)
    {
        string nombre = $"tv{bd.NuevoNumero()}_{cuerpo.VariableName.Value.TrimStart('@')}";
        var columnas = cuerpo.Definition.ColumnDefinitions.Select(c => Columna(c, false, false));
        EjecutarSql($"CREATE TEMP TABLE {Id(nombre)} ({string.Join(", ", columnas)})");
        ambito.Tablas[cuerpo.VariableName.Value] = nombre;
    }

    string TablaVariable(string variable) =>
        ambito.Tablas.TryGetValue(variable, out var t) ? t : throw new ErrorSql(1087, $"Must declare the table variable \"{variable}\".");

    void LimpiarTablas(Ambito a)
    {
        foreach (var t in a.Tablas.Values)
        {
            try { bd.Ejecutar($"DROP TABLE IF EXISTS temp.{Id(t)}"); } catch (SqliteException) { }
        }
        a.Tablas.Clear();
    }

    #endregion
}
