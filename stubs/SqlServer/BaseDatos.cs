// Part of the SQL Server stand-in (see Program.cs): one SQLite file per catalog, the T-SQL
// functions and catalog views the project's SQL reads, and transactions as SAVEPOINTs.
using System.Globalization;
using System.Text.Json;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServer;

/// <summary>
/// Las bases de datos del servidor: una por catálogo, en archivos &lt;carpeta&gt;/&lt;catálogo&gt;.sqlite
/// que se crean la primera vez que un cliente las pide.
/// </summary>
sealed class Servidor(string carpeta)
{
    readonly Dictionary<string, BaseDatos> bases = new(StringComparer.OrdinalIgnoreCase);

    public BaseDatos Abrir(string nombre)
    {
        lock (bases)
        {
            if (!bases.TryGetValue(nombre, out var bd))
            {
                Directory.CreateDirectory(carpeta);
                bd = new BaseDatos(nombre, Path.Combine(carpeta, nombre.ToLowerInvariant() + ".sqlite"), this);
                bases[nombre] = bd;
            }
            return bd;
        }
    }

    /// <summary>Identificador estable de un catálogo para DB_ID (null si no existe su archivo).</summary>
    public long? IdBase(string nombre)
    {
        if (string.IsNullOrEmpty(nombre)) return null;
        if (!File.Exists(Path.Combine(carpeta, nombre.ToLowerInvariant() + ".sqlite"))) return null;
        return Catalogo.IdObjeto(nombre) % 30000 + 5;
    }
}

/// <summary>
/// Un catálogo: una sola conexión SQLite que comparten todas las sesiones (SQLite admite un
/// solo escritor y el DAO anida TransactionScope RequiresNew en el mismo hilo), un candado que
/// serializa las peticiones y la pila de SAVEPOINTs con que se emulan las transacciones.
/// </summary>
sealed class BaseDatos
{
    public string Nombre { get; }
    public SqliteConnection Conexion { get; }
    public object Candado { get; } = new();
    public Servidor Servidor { get; }

    readonly List<string> puntos = [];
    readonly HashSet<string> confirmadosPendientes = [];
    readonly Dictionary<string, Dictionary<string, string>> tiposColumnas = new(StringComparer.OrdinalIgnoreCase);
    readonly Dictionary<string, ProcedureStatementBody> procedimientos = [];
    int contador;

    public BaseDatos(string nombre, string archivo, Servidor servidor)
    {
        Nombre = nombre;
        Servidor = servidor;
        Conexion = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = archivo, Pooling = false }.ToString());
        Conexion.Open();
        Ejecutar("PRAGMA synchronous = OFF");
        Ejecutar("CREATE TABLE IF NOT EXISTS [__procedimientos] (nombre TEXT PRIMARY KEY COLLATE NOCASE, definicion TEXT NOT NULL)");
        Ejecutar("CREATE TABLE IF NOT EXISTS [__esquemas] (nombre TEXT PRIMARY KEY COLLATE NOCASE)");
        Funciones.Registrar(this);
        foreach (var vista in Catalogo.Vistas) Ejecutar(vista);
    }

    public void Ejecutar(string sql)
    {
        using var c = Conexion.CreateCommand();
        c.CommandText = sql;
        c.ExecuteNonQuery();
    }

    public int NuevoNumero() => ++contador;

    #region Transacciones como SAVEPOINTs

    /// <summary>Abre un SAVEPOINT (el primero de la pila inicia la transacción de SQLite).</summary>
    public string AbrirPunto()
    {
        string nombre = "t" + NuevoNumero();
        Ejecutar("SAVEPOINT " + nombre);
        puntos.Add(nombre);
        return nombre;
    }

    /// <summary>
    /// Confirma un SAVEPOINT. Si otra sesión abrió uno después y sigue abierto, este queda
    /// pendiente y se libera cuando se liberen los de encima.
    /// </summary>
    public void ConfirmarPunto(string nombre)
    {
        if (!puntos.Contains(nombre)) return;
        confirmadosPendientes.Add(nombre);
        LiberarPendientes();
    }

    /// <summary>Revierte un SAVEPOINT y todo lo abierto después de él.</summary>
    public void RevertirPunto(string nombre)
    {
        int i = puntos.IndexOf(nombre);
        if (i < 0) return;
        Ejecutar("ROLLBACK TO " + nombre);
        Ejecutar("RELEASE " + nombre);
        foreach (var p in puntos.Skip(i)) confirmadosPendientes.Remove(p);
        puntos.RemoveRange(i, puntos.Count - i);
        LiberarPendientes();
    }

    void LiberarPendientes()
    {
        while (puntos.Count > 0 && confirmadosPendientes.Remove(puntos[^1]))
        {
            Ejecutar("RELEASE " + puntos[^1]);
            puntos.RemoveAt(puntos.Count - 1);
        }
    }

    public bool PuntoAbierto(string nombre) => puntos.Contains(nombre);

    #endregion

    #region Esquema

    /// <summary>Olvida los tipos declarados leídos, tras cualquier DDL.</summary>
    public void OlvidarEsquema() => tiposColumnas.Clear();

    /// <summary>Tipo declarado de una columna ("decimal(18,4)", "varchar(-1)"...), o null.</summary>
    public string TipoColumna(string esquemaSqlite, string tabla, string columna)
    {
        string clave = esquemaSqlite + "|" + tabla;
        if (!tiposColumnas.TryGetValue(clave, out var columnas))
        {
            columnas = new(StringComparer.OrdinalIgnoreCase);
            using var c = Conexion.CreateCommand();
            c.CommandText = $"SELECT name, type FROM pragma_table_info(@t, @e)";
            c.Parameters.AddWithValue("@t", tabla);
            c.Parameters.AddWithValue("@e", esquemaSqlite);
            using var r = c.ExecuteReader();
            while (r.Read()) columnas[r.GetString(0)] = r.GetString(1);
            tiposColumnas[clave] = columnas;
        }
        return columnas.GetValueOrDefault(columna);
    }

    /// <summary>True si la tabla tiene columna IDENTITY (INTEGER PRIMARY KEY AUTOINCREMENT).</summary>
    public bool TieneIdentidad(string tabla)
    {
        using var c = Conexion.CreateCommand();
        c.CommandText = "SELECT sql FROM sqlite_master WHERE type = 'table' AND name = @t";
        c.Parameters.AddWithValue("@t", tabla);
        return c.ExecuteScalar() is string sql && sql.Contains("AUTOINCREMENT", StringComparison.OrdinalIgnoreCase);
    }

    public void GuardarProcedimiento(string nombre, string definicion, bool alterar)
    {
        using var c = Conexion.CreateCommand();
        c.CommandText = alterar
            ? "INSERT OR REPLACE INTO [__procedimientos] (nombre, definicion) VALUES (@n, @d)"
            : "INSERT INTO [__procedimientos] (nombre, definicion) VALUES (@n, @d)";
        c.Parameters.AddWithValue("@n", nombre);
        c.Parameters.AddWithValue("@d", definicion);
        try { c.ExecuteNonQuery(); }
        catch (SqliteException) { throw new ErrorSql(2714, $"There is already an object named '{nombre}' in the database."); }
    }

    /// <summary>Definición analizada de un procedimiento guardado, o null si no existe.</summary>
    public ProcedureStatementBody Procedimiento(string nombre)
    {
        using var c = Conexion.CreateCommand();
        c.CommandText = "SELECT definicion FROM [__procedimientos] WHERE nombre = @n";
        c.Parameters.AddWithValue("@n", nombre);
        if (c.ExecuteScalar() is not string texto) return null;
        if (!procedimientos.TryGetValue(texto, out var cuerpo))
        {
            var arbol = new TSql160Parser(true).Parse(new StringReader(texto), out _) as TSqlScript;
            cuerpo = (ProcedureStatementBody)arbol.Batches[0].Statements[0];
            procedimientos[texto] = cuerpo;
        }
        return cuerpo;
    }

    #endregion
}

/// <summary>
/// Tipos declarados de SQL Server: cómo se guardan en SQLite, qué tipo TDS devuelven y cómo se
/// convierten los valores entre SQLite (long, double, string, byte[]) y .NET.
/// </summary>
static class Tipos
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    static readonly string[] FormatosFecha =
    [
        "yyyy-MM-dd HH:mm:ss.fff", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd", "yyyyMMdd", "yyyyMMdd HH:mm:ss",
        "yyyy-MM-ddTHH:mm:ss.FFFFFFF", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-ddTHH:mm:ss.FFFFFFFK",
    ];
    static readonly Regex PatronFecha = new(@"^\d{4}-\d{2}-\d{2}( \d{2}:\d{2}:\d{2}(\.\d{1,7})?)?$");

    /// <summary>Parte "decimal(18,4)" en ("decimal", ["18","4"]); INTEGER (identidad) es int.</summary>
    public static (string nombre, string[] argumentos) Partir(string tipo)
    {
        if (string.IsNullOrWhiteSpace(tipo)) return ("", []);
        int p = tipo.IndexOf('(');
        string nombre = (p < 0 ? tipo : tipo[..p]).Trim().ToLowerInvariant();
        string[] argumentos = p < 0 ? [] : tipo[(p + 1)..].TrimEnd(')', ' ').Split(',', StringSplitOptions.TrimEntries);
        if (nombre == "integer") nombre = "int";
        return (nombre, argumentos);
    }

    /// <summary>Tipo TDS de un tipo declarado, o null si no es un tipo conocido.</summary>
    public static Tipo De(string declarado)
    {
        var (nombre, a) = Partir(declarado);
        return nombre switch
        {
            "int" => Tipo.Int,
            "bigint" => Tipo.BigInt,
            "smallint" => new Tipo(Clase.Entero, 2),
            "tinyint" => new Tipo(Clase.Entero, 1),
            "bit" => new Tipo(Clase.Bit, 1),
            "decimal" or "numeric" => new Tipo(Clase.Decimal, 0, a.Length > 0 ? byte.Parse(a[0]) : (byte)18, a.Length > 1 ? byte.Parse(a[1]) : (byte)0),
            "money" => new Tipo(Clase.Decimal, 0, 19, 4),
            "smallmoney" => new Tipo(Clase.Decimal, 0, 10, 4),
            "float" or "real" or "double" => Tipo.Flotante,
            "char" or "varchar" or "nchar" or "nvarchar" or "text" or "ntext" or "sysname" or "xml" or "time" => Tipo.Texto,
            "datetime" or "smalldatetime" or "datetime2" or "date" or "datetimeoffset" => Tipo.FechaHora,
            "uniqueidentifier" => new Tipo(Clase.Guid),
            "varbinary" or "binary" or "image" or "rowversion" or "timestamp" => Tipo.Binario,
            _ => null,
        };
    }

    /// <summary>True si el tipo declarado es de texto (lleva COLLATE NOCASE, como la intercalación CI de SQL Server).</summary>
    public static bool EsTexto(string declarado) =>
        Partir(declarado).nombre is "char" or "varchar" or "nchar" or "nvarchar" or "text" or "ntext" or "sysname" or "xml" or "uniqueidentifier";

    /// <summary>Tipo de una columna sin tipo declarado, a partir de sus valores.</summary>
    public static Tipo Inferir(IEnumerable<object> valores)
    {
        bool enteros = false, reales = false, cadenas = false, binarios = false, todasFechas = true;
        bool caben = true;
        foreach (var v in valores)
        {
            switch (v)
            {
                case long l: enteros = true; caben &= l is >= int.MinValue and <= int.MaxValue; break;
                case double: reales = true; break;
                case string s: cadenas = true; todasFechas &= PatronFecha.IsMatch(s); break;
                case byte[]: binarios = true; break;
            }
        }
        if (cadenas) return todasFechas && !enteros && !reales && !binarios ? Tipo.FechaHora : Tipo.Texto;
        if (binarios) return Tipo.Binario;
        if (reales) return Tipo.Flotante;
        return enteros && !caben ? Tipo.BigInt : Tipo.Int;
    }

    /// <summary>Convierte un valor de SQLite al tipo .NET que escribe el TDS para esa clase.</summary>
    public static object ATds(object v, Tipo t)
    {
        if (v is null or DBNull) return null;
        switch (t.Clase)
        {
            case Clase.Entero:
                {
                    long l = v switch { long x => x, double d when d == Math.Truncate(d) => (long)d, string s => long.Parse(s.Trim(), Inv), _ => throw new FormatException() };
                    bool cabe = t.Largo switch { 1 => l is >= 0 and <= 255, 2 => l is >= short.MinValue and <= short.MaxValue, 4 => l is >= int.MinValue and <= int.MaxValue, _ => true };
                    if (!cabe) throw new OverflowException();
                    return l;
                }
            case Clase.Bit:
                return v switch { long l => l != 0, double d => d != 0, string s => s.Trim() is "1" || s.Trim().Equals("true", StringComparison.OrdinalIgnoreCase), _ => throw new FormatException() };
            case Clase.Decimal:
                return v switch { long l => (decimal)l, double d => Convert.ToDecimal(d), string s => decimal.Parse(s.Trim(), NumberStyles.Float, Inv), _ => throw new FormatException() };
            case Clase.Flotante:
                return v switch { long l => (double)l, double d => d, string s => double.Parse(s.Trim(), NumberStyles.Float, Inv), _ => throw new FormatException() };
            case Clase.FechaHora:
                return v is string f ? LeerFecha(f) ?? throw new FormatException() : throw new FormatException();
            case Clase.Guid:
                return v switch { string s => Guid.Parse(s), byte[] b when b.Length == 16 => new Guid(b), _ => throw new FormatException() };
            case Clase.Texto:
                return v switch { string s => s, long l => l.ToString(Inv), double d => d.ToString("R", Inv), _ => throw new FormatException() };
            default:
                return v switch { byte[] b => b, _ => throw new FormatException() };
        }
    }

    /// <summary>Convierte un valor .NET (de un parámetro RPC o de un resultado ya leído) a lo que se
    /// guarda en SQLite.</summary>
    public static object ASqlite(object v) => v switch
    {
        null or DBNull => null,
        bool b => b ? 1L : 0L,
        byte or short or int or long => Convert.ToInt64(v),
        decimal d => (double)d,
        float f => (double)f,
        DateTime f => TextoFecha(f),
        Guid g => g.ToString(),
        _ => v,
    };

    /// <summary>Convierte un valor de SQLite al tipo declarado de una variable (como una asignación en T-SQL).</summary>
    public static object AVariable(object v, string declarado)
    {
        v = ASqlite(v);
        if (v == null) return null;
        var t = De(declarado);
        if (t == null) return v;
        try
        {
            switch (t.Clase)
            {
                case Clase.Entero:
                    return v switch { long l => l, double d => (long)Math.Truncate(d), string s => long.Parse(s.Trim(), Inv), _ => v };
                case Clase.Bit:
                    return (bool)ATds(v, t) ? 1L : 0L;
                case Clase.Decimal:
                    return Math.Round(v switch { long l => l, double d => d, string s => double.Parse(s.Trim(), NumberStyles.Float, Inv), _ => 0d }, t.Escala, MidpointRounding.AwayFromZero);
                case Clase.Flotante:
                    return ATds(v, t);
                case Clase.FechaHora:
                    {
                        var f = v is string s ? LeerFecha(s) : null;
                        if (f == null) throw new ErrorSql(241, "Conversion failed when converting date and/or time from character string.");
                        return Partir(declarado).nombre == "date" ? f.Value.ToString("yyyy-MM-dd", Inv) : TextoFecha(f.Value);
                    }
                case Clase.Texto:
                    {
                        string s = (string)ATds(v, Tipo.Texto);
                        var a = Partir(declarado).argumentos;
                        if (a.Length > 0 && int.TryParse(a[0], out int largo) && largo > 0 && s.Length > largo) s = s[..largo];
                        return s;
                    }
                default:
                    return v;
            }
        }
        catch (Exception e) when (e is FormatException or OverflowException or InvalidCastException)
        {
            throw new ErrorSql(245, $"Conversion failed when converting the value '{v}' to data type {Partir(declarado).nombre}.");
        }
    }

    public static string TextoFecha(DateTime f) => f.ToString("yyyy-MM-dd HH:mm:ss.fff", Inv);

    public static DateTime? LeerFecha(string s)
    {
        s = s.Trim();
        if (DateTime.TryParseExact(s, FormatosFecha, Inv, DateTimeStyles.AllowWhiteSpaces, out var f)) return f;
        if (DateTime.TryParse(s, Inv, DateTimeStyles.AllowWhiteSpaces, out f)) return f;
        return null;
    }

    public static double? Numero(object v) => v switch
    {
        long l => l,
        double d => d,
        string s when double.TryParse(s.Trim(), NumberStyles.Float, Inv, out var d) => d,
        _ => null,
    };
}

/// <summary>Funciones de T-SQL que no tiene SQLite, registradas en la conexión.</summary>
static class Funciones
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public static void Registrar(BaseDatos bd)
    {
        var c = bd.Conexion;
        // NOCASE de SQLite solo iguala mayúsculas ASCII; la intercalación CI_AS de SQL Server
        // también iguala Ñ/ñ, É/é...
        c.CreateCollation("NOCASE", (a, b) => string.Compare(a, b, StringComparison.OrdinalIgnoreCase));
        c.CreateFunction("getdate", () => Tipos.TextoFecha(DateTime.Now), false);
        c.CreateFunction("newid", () => Guid.NewGuid().ToString().ToUpperInvariant(), false);
        c.CreateFunction("db_name", () => bd.Nombre, true);
        c.CreateFunction<object, object>("db_id", n => n is string s ? bd.Servidor.IdBase(s) : null, false);
        c.CreateFunction<object, object, object>("sumar", Sumar, true);
        c.CreateFunction<object, object, object>("like", (patron, valor) => Como(patron, valor, null), true);
        c.CreateFunction<object, object, object, object>("like", Como, true);
        c.CreateFunction<object, long>("isnumeric", v => v is long or double || v is string s && Tipos.Numero(s) != null ? 1 : 0, true);
        c.CreateFunction<object, object>("fechahora", v => v is null or DBNull ? null : Tipos.AVariable(v, "datetime"), true);
        c.CreateFunction<object, object>("abit", v => v is null or DBNull ? null : Tipos.AVariable(v, "bit"), true);
        c.CreateFunction<object, object, object>("json_value", ValorJson, true);
        c.CreateFunction<object, long>("objid", n => Catalogo.IdObjeto(Catalogo.NombreObjeto(n as string)), true);
        c.CreateFunction<object, string>("esquema", n => Catalogo.Esquema(n as string), true);
        c.CreateFunction<object, string>("base", n => Catalogo.Base(n as string), true);
        c.CreateFunction<object, object>("tipo_nombre", t => Tipos.Partir(t as string).nombre, true);
        c.CreateFunction<object, object>("tipo_longitud", t => Catalogo.Longitud(t as string), true);
        c.CreateFunction<object, object>("tipo_bytes", t => Catalogo.Bytes(t as string), true);
        c.CreateFunction<object, object>("tipo_precision", t => Catalogo.Precision(t as string), true);
        c.CreateFunction<object, object>("tipo_escala", t => Catalogo.Escala(t as string), true);
        c.CreateFunction<object, object>("tipo_id", t => Catalogo.IdTipo(Tipos.Partir(t as string).nombre), true);
    }

    /// <summary>
    /// El operador + de T-SQL: concatena dos textos, suma dos números y, como SQL Server, convierte
    /// a número el texto cuando el otro operando es número.
    /// </summary>
    static object Sumar(object a, object b)
    {
        if (a is null or DBNull || b is null or DBNull) return null;
        if (a is string x && b is string y) return x + y;
        if (a is byte[] p && b is byte[] q) return p.Concat(q).ToArray();
        if (a is long i && b is long j) return i + j;
        var n1 = Tipos.Numero(a);
        var n2 = Tipos.Numero(b);
        if (n1 == null || n2 == null)
            throw new InvalidOperationException($"Conversion failed when converting the varchar value '{(n1 == null ? a : b)}' to data type int.");
        double r = n1.Value + n2.Value;
        return (a is string || b is string) && a is not double && b is not double && r == Math.Truncate(r) ? (object)(long)r : r;
    }

    static readonly System.Collections.Concurrent.ConcurrentDictionary<string, Regex> patrones = new();

    /// <summary>
    /// LIKE como en SQL Server: sin distinguir mayúsculas también fuera de ASCII (Ñ/ñ, É/é) y con
    /// los conjuntos [abc], [a-z] y [^a].
    /// </summary>
    static object Como(object patron, object valor, object escape)
    {
        if (patron is null or DBNull || valor is null or DBNull) return null;
        string p = Convert.ToString(patron, Inv), v = Convert.ToString(valor, Inv);
        string e = escape as string;
        var regex = patrones.GetOrAdd(p + "\0" + e, _ =>
        {
            var sb = new System.Text.StringBuilder("^");
            for (int i = 0; i < p.Length; i++)
            {
                char c = p[i];
                if (!string.IsNullOrEmpty(e) && c == e[0] && i + 1 < p.Length) sb.Append(Regex.Escape(p[++i].ToString()));
                else if (c == '%') sb.Append(".*");
                else if (c == '_') sb.Append('.');
                else if (c == '[' && p.IndexOf(']', i + 1) is int fin and > 0)
                {
                    string conjunto = p[(i + 1)..fin];
                    bool negado = conjunto.StartsWith('^');
                    sb.Append(negado ? "[^" : "[").Append(conjunto[(negado ? 1 : 0)..].Replace("\\", "\\\\").Replace("[", "\\[")).Append(']');
                    i = fin;
                }
                else sb.Append(Regex.Escape(c.ToString()));
            }
            return new Regex(sb.Append('$').ToString(), RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant);
        });
        return regex.IsMatch(v) ? 1L : 0L;
    }

    /// <summary>
    /// JSON_VALUE: un escalar como texto (null para objetos y arreglos), con rutas $.a.b[0].
    /// </summary>
    static object ValorJson(object json, object ruta)
    {
        if (json is not string texto || ruta is not string r) return null;
        JsonElement e;
        try { e = JsonDocument.Parse(texto).RootElement; }
        catch (JsonException) { throw new InvalidOperationException("JSON text is not properly formatted."); }
        foreach (Match m in Regex.Matches(r, @"\.(?:""([^""]*)""|([^.\[]+))|\[(\d+)\]"))
        {
            if (m.Groups[3].Success)
            {
                int i = int.Parse(m.Groups[3].Value);
                if (e.ValueKind != JsonValueKind.Array || i >= e.GetArrayLength()) return null;
                e = e[i];
            }
            else
            {
                string nombre = m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value;
                if (e.ValueKind != JsonValueKind.Object || !e.TryGetProperty(nombre, out e)) return null;
            }
        }
        return e.ValueKind switch
        {
            JsonValueKind.String => e.GetString(),
            JsonValueKind.Number => e.GetRawText(),
            JsonValueKind.True => "true",
            JsonValueKind.False => "false",
            _ => null,
        };
    }
}

/// <summary>
/// Las vistas de catálogo (INFORMATION_SCHEMA.* y sys.*) que leen las comprobaciones de esquema
/// del proyecto, como vistas TEMP sobre sqlite_master y pragma_table_info. Los esquemas distintos
/// de dbo (como [App]) son prefijos del nombre de la tabla: [App].[Info] se guarda como "App.Info".
/// </summary>
static class Catalogo
{
    const string Filtro = "m.name NOT LIKE 'sqlite!_%' ESCAPE '!' AND m.name NOT LIKE '!_!_%' ESCAPE '!'";

    /// <summary>sys.types: nombre, system_type_id y max_length de cada tipo.</summary>
    static readonly (string nombre, long id, long largo)[] TiposSistema =
    [
        ("bigint", 127, 8), ("binary", 173, 8000), ("bit", 104, 1), ("char", 175, 8000), ("date", 40, 3), ("datetime", 61, 8), ("datetime2", 42, 8),
        ("decimal", 106, 17), ("float", 62, 8), ("image", 34, 16), ("int", 56, 4), ("money", 60, 8), ("nchar", 239, 8000), ("ntext", 99, 16),
        ("numeric", 108, 17), ("nvarchar", 231, 8000), ("real", 59, 4), ("smalldatetime", 58, 4), ("smallint", 52, 2), ("smallmoney", 122, 4),
        ("text", 35, 16), ("time", 41, 5), ("tinyint", 48, 1), ("uniqueidentifier", 36, 16), ("varbinary", 165, 8000), ("varchar", 167, 8000),
        ("xml", 241, -1), ("sysname", 231, 256),
    ];

    public static readonly string[] Vistas =
    [
        $"""
        CREATE TEMP VIEW IF NOT EXISTS [is_tables] AS SELECT db_name() AS TABLE_CATALOG, esquema(m.name) COLLATE NOCASE AS TABLE_SCHEMA,
            base(m.name) COLLATE NOCASE AS TABLE_NAME, CASE m.type WHEN 'view' THEN 'VIEW' ELSE 'BASE TABLE' END AS TABLE_TYPE
        FROM main.sqlite_master m WHERE m.type IN ('table', 'view') AND {Filtro}
        """,
        $"""
        CREATE TEMP VIEW IF NOT EXISTS [is_columns] AS SELECT db_name() AS TABLE_CATALOG, esquema(m.name) COLLATE NOCASE AS TABLE_SCHEMA,
            base(m.name) COLLATE NOCASE AS TABLE_NAME, p.name COLLATE NOCASE AS COLUMN_NAME, p.cid + 1 AS ORDINAL_POSITION,
            p.dflt_value AS COLUMN_DEFAULT, CASE WHEN p."notnull" = 1 OR p.pk = 1 THEN 'NO' ELSE 'YES' END AS IS_NULLABLE,
            tipo_nombre(p.type) COLLATE NOCASE AS DATA_TYPE, tipo_longitud(p.type) AS CHARACTER_MAXIMUM_LENGTH,
            tipo_precision(p.type) AS NUMERIC_PRECISION, tipo_escala(p.type) AS NUMERIC_SCALE
        FROM main.sqlite_master m JOIN pragma_table_info(m.name, 'main') p WHERE m.type IN ('table', 'view') AND {Filtro}
        """,
        $"""
        CREATE TEMP VIEW IF NOT EXISTS [is_table_constraints] AS SELECT db_name() AS CONSTRAINT_CATALOG, esquema(m.name) AS CONSTRAINT_SCHEMA,
            'PK_' || base(m.name) COLLATE NOCASE AS CONSTRAINT_NAME, db_name() AS TABLE_CATALOG, esquema(m.name) COLLATE NOCASE AS TABLE_SCHEMA,
            base(m.name) COLLATE NOCASE AS TABLE_NAME, 'PRIMARY KEY' AS CONSTRAINT_TYPE
        FROM main.sqlite_master m WHERE m.type = 'table' AND {Filtro} AND EXISTS (SELECT 1 FROM pragma_table_info(m.name, 'main') WHERE pk > 0)
        """,
        $"""
        CREATE TEMP VIEW IF NOT EXISTS [is_constraint_column_usage] AS SELECT db_name() AS TABLE_CATALOG, esquema(m.name) COLLATE NOCASE AS TABLE_SCHEMA,
            base(m.name) COLLATE NOCASE AS TABLE_NAME, p.name COLLATE NOCASE AS COLUMN_NAME, db_name() AS CONSTRAINT_CATALOG,
            esquema(m.name) AS CONSTRAINT_SCHEMA, 'PK_' || base(m.name) COLLATE NOCASE AS CONSTRAINT_NAME
        FROM main.sqlite_master m JOIN pragma_table_info(m.name, 'main') p WHERE m.type = 'table' AND p.pk > 0 AND {Filtro}
        """,
        """
        CREATE TEMP VIEW IF NOT EXISTS [sys_schemas] AS SELECT 1 AS schema_id, 'dbo' COLLATE NOCASE AS name UNION ALL SELECT 2, 'guest'
            UNION ALL SELECT 3, 'INFORMATION_SCHEMA' UNION ALL SELECT 4, 'sys' UNION ALL SELECT rowid + 4, nombre FROM main.[__esquemas]
        """,
        $"""
        CREATE TEMP VIEW IF NOT EXISTS [sys_objects] AS SELECT objid(m.name) AS object_id, base(m.name) COLLATE NOCASE AS name,
            (SELECT s.schema_id FROM [sys_schemas] s WHERE s.name = esquema(m.name)) AS schema_id, 0 AS parent_object_id,
            CASE m.type WHEN 'view' THEN 'V' ELSE 'U' END COLLATE NOCASE AS type, CASE m.type WHEN 'view' THEN 'VIEW' ELSE 'USER_TABLE' END AS type_desc,
            getdate() AS create_date, getdate() AS modify_date
        FROM main.sqlite_master m WHERE m.type IN ('table', 'view') AND {Filtro}
        UNION ALL SELECT objid(p.nombre), base(p.nombre), (SELECT s.schema_id FROM [sys_schemas] s WHERE s.name = esquema(p.nombre)), 0,
            'P', 'SQL_STORED_PROCEDURE', getdate(), getdate() FROM main.[__procedimientos] p
        """,
        "CREATE TEMP VIEW IF NOT EXISTS [sys_tables] AS SELECT * FROM [sys_objects] WHERE type = 'U'",
        $"""
        CREATE TEMP VIEW IF NOT EXISTS [sys_columns] AS SELECT objid(m.name) AS object_id, p.name COLLATE NOCASE AS name, p.cid + 1 AS column_id,
            tipo_id(p.type) AS system_type_id, tipo_id(p.type) AS user_type_id, tipo_bytes(p.type) AS max_length,
            ifnull(tipo_precision(p.type), 0) AS precision, ifnull(tipo_escala(p.type), 0) AS scale,
            CASE WHEN p."notnull" = 1 OR p.pk = 1 THEN 0 ELSE 1 END AS is_nullable,
            CASE WHEN p.pk = 1 AND upper(p.type) = 'INTEGER' THEN 1 ELSE 0 END AS is_identity, 0 AS default_object_id
        FROM main.sqlite_master m JOIN pragma_table_info(m.name, 'main') p WHERE m.type IN ('table', 'view') AND {Filtro}
        """,
        $"""
        CREATE TEMP VIEW IF NOT EXISTS [sys_indexes] AS SELECT objid(m.name) AS object_id, i.name COLLATE NOCASE AS name, i.seq + 1 AS index_id,
            2 AS type, i."unique" AS is_unique, CASE i.origin WHEN 'pk' THEN 1 ELSE 0 END AS is_primary_key,
            CASE i.origin WHEN 'u' THEN 1 ELSE 0 END AS is_unique_constraint
        FROM main.sqlite_master m JOIN pragma_index_list(m.name, 'main') i WHERE m.type = 'table' AND {Filtro}
        """,
        $"""
        CREATE TEMP VIEW IF NOT EXISTS [sys_types] AS SELECT column1 COLLATE NOCASE AS name, column2 AS system_type_id,
            CASE column1 WHEN 'sysname' THEN 256 ELSE column2 END AS user_type_id, column3 AS max_length
        FROM (VALUES {string.Join(", ", TiposSistema.Select(t => $"('{t.nombre}', {t.id}, {t.largo})"))})
        """,
        """
        CREATE TEMP VIEW IF NOT EXISTS [sys_default_constraints] AS SELECT 0 AS object_id, '' AS name, 0 AS parent_object_id,
            0 AS parent_column_id, '' AS definition, 'D' AS type WHERE 0
        """,
    ];

    /// <summary>"[dbo].[T]" es "T"; "[App].[Info]" es "App.Info" (el nombre que tiene en SQLite).</summary>
    public static string NombreObjeto(string texto)
    {
        if (string.IsNullOrEmpty(texto)) return "";
        var partes = Regex.Matches(texto, @"\[([^\]]*)\]|""([^""]*)""|([^.\[\]""]+)")
            .Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value.Trim())
            .ToList();
        if (partes.Count == 0) return "";
        string nombre = partes[^1];
        string esquema = partes.Count > 1 ? partes[^2] : "";
        return esquema == "" || esquema.Equals("dbo", StringComparison.OrdinalIgnoreCase) ? nombre : esquema + "." + nombre;
    }

    public static string Esquema(string nombre)
    {
        int p = (nombre ?? "").IndexOf('.');
        return p < 0 ? "dbo" : nombre[..p];
    }

    public static string Base(string nombre)
    {
        int p = (nombre ?? "").IndexOf('.');
        return p < 0 ? nombre : nombre[(p + 1)..];
    }

    /// <summary>object_id estable de un objeto: un hash FNV del nombre en minúsculas.</summary>
    public static long IdObjeto(string nombre)
    {
        uint h = 2166136261;
        foreach (char c in nombre.ToLowerInvariant()) h = (h ^ c) * 16777619;
        return (h & 0x3FFFFFFF) + 1000;
    }

    public static object Longitud(string tipo)
    {
        var (n, a) = Tipos.Partir(tipo);
        if (n is "text") return 2147483647L;
        if (n is "ntext") return 1073741823L;
        if (n is not ("char" or "varchar" or "nchar" or "nvarchar" or "binary" or "varbinary")) return null;
        return a.Length > 0 && long.TryParse(a[0], out long l) ? l : 1L;
    }

    public static object Bytes(string tipo)
    {
        var (n, _) = Tipos.Partir(tipo);
        if (Longitud(tipo) is long l) return l < 0 ? -1L : n is "nchar" or "nvarchar" ? 2 * l : l;
        return n switch { "int" => 4L, "bigint" => 8L, "smallint" => 2L, "tinyint" or "bit" => 1L, "money" or "float" or "datetime" => 8L, "date" => 3L, "uniqueidentifier" => 16L, "decimal" or "numeric" => 9L, _ => 8L };
    }

    public static object Precision(string tipo)
    {
        var (n, a) = Tipos.Partir(tipo);
        return n switch
        {
            "tinyint" => 3L, "smallint" => 5L, "int" => 10L, "bigint" => 19L, "money" => 19L, "smallmoney" => 10L, "float" => 53L, "real" => 24L,
            "decimal" or "numeric" => a.Length > 0 ? long.Parse(a[0]) : 18L,
            _ => null,
        };
    }

    public static object Escala(string tipo)
    {
        var (n, a) = Tipos.Partir(tipo);
        return n switch
        {
            "tinyint" or "smallint" or "int" or "bigint" => 0L, "money" or "smallmoney" => 4L,
            "decimal" or "numeric" => a.Length > 1 ? long.Parse(a[1]) : 0L,
            _ => null,
        };
    }

    public static long IdTipo(string nombre) => TiposSistema.FirstOrDefault(t => t.nombre == nombre).id;
}
