// Part of the SQL Server stand-in (see Program.cs): translates the T-SQL syntax tree of a query,
// data change or DDL statement into SQLite text. Variables become SQLite parameters (@x).
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServer;

sealed partial class Interprete
{
    /// <summary>Alias de las columnas calculadas sin nombre, que se devuelven sin nombre como en SQL Server.</summary>
    const string SinNombre = "$sin_nombre";
    static readonly StringComparison Ci = StringComparison.OrdinalIgnoreCase;

    static string Id(string s) => "[" + s.Replace("]", "]]") + "]";
    static string Cadena(string s) => "'" + s.Replace("'", "''") + "'";

    /// <summary>
    /// Nombre de una tabla en SQLite: sys.X e INFORMATION_SCHEMA.X son las vistas de catálogo
    /// (sys_x, is_x), dbo se omite y otro esquema queda como prefijo ("App.Info"). El alias por
    /// omisión es el nombre sin esquema, para que "Info.Id" siga resolviendo.
    /// </summary>
    static string NombreTabla(SchemaObjectName n, out string alias)
    {
        string esquema = n.SchemaIdentifier?.Value, nombre = n.BaseIdentifier.Value;
        alias = null;
        if (esquema == null || esquema.Equals("dbo", Ci)) return nombre;
        alias = nombre;
        if (esquema.Equals("sys", Ci)) return "sys_" + nombre.ToLowerInvariant();
        if (esquema.Equals("information_schema", Ci)) return "is_" + nombre.ToLowerInvariant();
        return esquema + "." + nombre;
    }

    /// <summary>Tipo declarado tal como se guarda: "varchar(50)", "decimal(18,4)", "varchar(-1)" para max.</summary>
    static string NombreTipo(DataTypeReference t)
    {
        if (t == null) return "";
        string nombre = t.Name.BaseIdentifier.Value.ToLowerInvariant();
        var parametros = (t as ParameterizedDataTypeReference)?.Parameters ?? [];
        if (parametros.Count == 0) return nombre;
        return nombre + "(" + string.Join(",", parametros.Select(p => p is MaxLiteral ? "-1" : p.Value)) + ")";
    }

    #region Consultas

    string Consulta(QueryExpression q, List<string> tipos = null) => q switch
    {
        QuerySpecification e => Especificacion(e, tipos),
        QueryParenthesisExpression p => Consulta(p.QueryExpression, tipos),
        _ => throw NoSoportado(q),
    };

    string Especificacion(QuerySpecification q, List<string> tipos)
    {
        if (q.SelectElements.Any(e => e is SelectStarExpression)) tipos = null;
        var sb = new System.Text.StringBuilder("SELECT ");
        if (q.UniqueRowFilter == UniqueRowFilter.Distinct) sb.Append("DISTINCT ");
        sb.Append(string.Join(", ", q.SelectElements.Select(e => Elemento(e, tipos))));
        if (q.FromClause != null) sb.Append(" FROM ").Append(string.Join(", ", q.FromClause.TableReferences.Select(Tabla)));
        if (q.WhereClause != null) sb.Append(" WHERE ").Append(Predicado(q.WhereClause.SearchCondition));
        if (q.GroupByClause != null)
            sb.Append(" GROUP BY ").Append(string.Join(", ", q.GroupByClause.GroupingSpecifications.Select(g =>
                g is ExpressionGroupingSpecification x ? Expresion(x.Expression) : throw NoSoportado(g))));
        if (q.HavingClause != null) sb.Append(" HAVING ").Append(Predicado(q.HavingClause.SearchCondition));
        sb.Append(Orden(q.OrderByClause)).Append(Limite(q.TopRowFilter, q.OffsetClause));
        return sb.ToString();
    }

    string Orden(OrderByClause o) => o == null ? "" : " ORDER BY " + string.Join(", ", o.OrderByElements.Select(e =>
        Expresion(e.Expression) + (e.SortOrder == SortOrder.Descending ? " DESC" : "")));

    string Limite(TopRowFilter top, OffsetClause offset)
    {
        if (top != null)
        {
            if (top.Percent || top.WithTies) throw NoSoportado(top);
            return " LIMIT " + Expresion(top.Expression);
        }
        return offset == null ? "" : " LIMIT " + Expresion(offset.FetchExpression) + " OFFSET " + Expresion(offset.OffsetExpression);
    }

    string Elemento(SelectElement e, List<string> tipos)
    {
        switch (e)
        {
            case SelectStarExpression s:
                return s.Qualifier == null ? "*" : Id(s.Qualifier.Identifiers[^1].Value) + ".*";
            case SelectScalarExpression s:
                tipos?.Add(TipoSugerido(s.Expression));
                if (s.ColumnName != null) return Expresion(s.Expression) + " AS " + Id(s.ColumnName.Value);
                return Expresion(s.Expression) + (s.Expression is ColumnReferenceExpression ? "" : $" AS [{SinNombre}{tipos?.Count}]");
            case SelectSetVariable v:
                if (v.AssignmentKind != AssignmentKind.Equals) throw NoSoportado(v);
                return Expresion(v.Expression);
            default:
                throw NoSoportado(e);
        }
    }

    string Tabla(TableReference t)
    {
        switch (t)
        {
            case NamedTableReference n:
                {
                    string nombre = NombreTabla(n.SchemaObject, out string alias);
                    alias = n.Alias?.Value ?? alias;
                    return Id(nombre) + (alias != null ? " AS " + Id(alias) : "");
                }
            case VariableTableReference v:
                return Id(TablaVariable(v.Variable.Name)) + (v.Alias != null ? " AS " + Id(v.Alias.Value) : "");
            case QueryDerivedTable d:
                return "(" + Consulta(d.QueryExpression) + ")" + (d.Alias != null ? " AS " + Id(d.Alias.Value) : "");
            case OpenJsonTableReference o:
                if (o.SchemaDeclarationItems.Count > 0) throw NoSoportado(o);
                return "json_each(" + Expresion(o.Variable) + (o.RowPattern != null ? ", " + Expresion(o.RowPattern) : "") + ")"
                    + (o.Alias != null ? " AS " + Id(o.Alias.Value) : "");
            case JoinParenthesisTableReference p:
                return "(" + Tabla(p.Join) + ")";
            case QualifiedJoin j:
                return Tabla(j.FirstTableReference) + j.QualifiedJoinType switch
                {
                    QualifiedJoinType.Inner => " JOIN ",
                    QualifiedJoinType.LeftOuter => " LEFT JOIN ",
                    QualifiedJoinType.RightOuter => " RIGHT JOIN ",
                    _ => " FULL JOIN ",
                } + Tabla(j.SecondTableReference) + " ON " + Predicado(j.SearchCondition);
            case UnqualifiedJoin u:
                return u.UnqualifiedJoinType switch
                {
                    UnqualifiedJoinType.CrossApply when u.SecondTableReference is OpenJsonTableReference => Tabla(u.FirstTableReference) + " JOIN " + Tabla(u.SecondTableReference),
                    _ => throw NoSoportado(u),
                };
            default:
                throw NoSoportado(t);
        }
    }

    #endregion

    #region Expresiones

    string Expresion(ScalarExpression e)
    {
        switch (e)
        {
            case ColumnReferenceExpression c:
                {
                    if (c.ColumnType == ColumnType.Wildcard) return "*";
                    var ids = c.MultiPartIdentifier.Identifiers;
                    return ids.Count >= 2 ? Id(ids[^2].Value) + "." + Id(ids[^1].Value) : Id(ids[0].Value);
                }
            case IntegerLiteral or NumericLiteral or RealLiteral: return ((Literal)e).Value;
            case MoneyLiteral m: return m.Value.TrimStart('$');
            case StringLiteral s: return Cadena(s.Value);
            case NullLiteral: return "NULL";
            case BinaryLiteral b:
                {
                    string h = b.Value.Length > 2 ? b.Value[2..] : "";
                    return "X'" + (h.Length % 2 == 1 ? "0" + h : h) + "'";
                }
            case VariableReference v:
                BuscarVariable(v.Name);
                return Parametro(v.Name);
            case GlobalVariableExpression g:
                return g.Name.ToLowerInvariant() switch
                {
                    "@@identity" => "@__identidad",
                    "@@rowcount" => "@__filas",
                    "@@spid" => "@__spid",
                    _ => throw NoSoportado(g),
                };
            case UnaryExpression u:
                return u.UnaryExpressionType switch { UnaryExpressionType.Negative => "-", UnaryExpressionType.Positive => "+", _ => "~" } + Expresion(u.Expression);
            case BinaryExpression b: return Binaria(b);
            case ParenthesisExpression p: return "(" + Expresion(p.Expression) + ")";
            case FunctionCall f: return Funcion(f);
            case CastCall c: return Conversion(c.DataType, c.Parameter);
            case ConvertCall c: return Conversion(c.DataType, c.Parameter);
            case TryCastCall c: return Conversion(c.DataType, c.Parameter);
            case TryConvertCall c: return Conversion(c.DataType, c.Parameter);
            case ParameterlessCall p: return p.ParameterlessCallType == ParameterlessCallType.CurrentTimestamp ? "getdate()" : "'dbo'";
            case SearchedCaseExpression s:
                return "CASE" + string.Concat(s.WhenClauses.Select(w => " WHEN " + Predicado(w.WhenExpression) + " THEN " + Expresion(w.ThenExpression)))
                    + (s.ElseExpression != null ? " ELSE " + Expresion(s.ElseExpression) : "") + " END";
            case SimpleCaseExpression s:
                return "CASE " + Expresion(s.InputExpression) + string.Concat(s.WhenClauses.Select(w => " WHEN " + Expresion(w.WhenExpression) + " THEN " + Expresion(w.ThenExpression)))
                    + (s.ElseExpression != null ? " ELSE " + Expresion(s.ElseExpression) : "") + " END";
            case CoalesceExpression c: return "coalesce(" + string.Join(", ", c.Expressions.Select(Expresion)) + ")";
            case ScalarSubquery s: return "(" + Consulta(s.QueryExpression) + ")";
            default: throw NoSoportado(e);
        }
    }

    /// <summary>
    /// El + de T-SQL concatena textos y suma números; cuando el tipo de un lado no se conoce al
    /// traducir se resuelve al ejecutar con la función sumar().
    /// </summary>
    string Binaria(BinaryExpression b)
    {
        string a = Expresion(b.FirstExpression), c = Expresion(b.SecondExpression);
        switch (b.BinaryExpressionType)
        {
            case BinaryExpressionType.Add:
                {
                    bool? ta = EsTexto(b.FirstExpression), tc = EsTexto(b.SecondExpression);
                    if (ta == true && tc == true) return $"({a} || {c})";
                    if (ta == false && tc == false) return $"({a} + {c})";
                    return $"sumar({a}, {c})";
                }
            case BinaryExpressionType.Subtract: return $"({a} - {c})";
            case BinaryExpressionType.Multiply: return $"({a} * {c})";
            case BinaryExpressionType.Divide: return $"({a} / {c})";
            case BinaryExpressionType.Modulo: return $"({a} % {c})";
            case BinaryExpressionType.BitwiseAnd: return $"({a} & {c})";
            case BinaryExpressionType.BitwiseOr: return $"({a} | {c})";
            default: throw NoSoportado(b);
        }
    }

    /// <summary>True si la expresión es texto, false si es número, null si no se sabe al traducir.</summary>
    bool? EsTexto(ScalarExpression e)
    {
        switch (e)
        {
            case StringLiteral: return true;
            case IntegerLiteral or NumericLiteral or RealLiteral or MoneyLiteral: return false;
            case ParenthesisExpression p: return EsTexto(p.Expression);
            case VariableReference v:
                {
                    var t = Tipos.De(BuscarVariable(v.Name).Tipo);
                    return t == null ? null : t.Clase == Clase.Texto ? true : t.Clase is Clase.Entero or Clase.Decimal or Clase.Flotante or Clase.Bit ? false : null;
                }
            case CastCall or ConvertCall:
                {
                    var t = Tipos.De(NombreTipo(e is CastCall c ? c.DataType : ((ConvertCall)e).DataType));
                    return t?.Clase == Clase.Texto ? true : t?.Clase is Clase.Entero or Clase.Decimal or Clase.Flotante ? false : null;
                }
            case FunctionCall f:
                return f.FunctionName.Value.ToLowerInvariant() switch
                {
                    "ltrim" or "rtrim" or "trim" or "replace" or "substring" or "concat" or "newid" or "json_value" => true,
                    "len" or "count" or "abs" or "round" or "sum" => false,
                    _ => null,
                };
            case BinaryExpression b:
                {
                    if (b.BinaryExpressionType != BinaryExpressionType.Add) return false;
                    bool? x = EsTexto(b.FirstExpression), y = EsTexto(b.SecondExpression);
                    return x == y ? x : null;
                }
            default: return null;
        }
    }

    string Funcion(FunctionCall f)
    {
        if (f.CallTarget != null) throw NoSoportado(f);
        string nombre = f.FunctionName.Value.ToLowerInvariant();
        var p = f.Parameters;
        string Arg(int i) => Expresion(p[i]);
        string Args() => string.Join(", ", p.Select(Expresion));
        switch (nombre)
        {
            case "getdate" or "sysdatetime" or "current_timestamp": return "getdate()";
            case "newid" or "newsequentialid": return "newid()";
            case "isnull": return $"ifnull({Arg(0)}, {Arg(1)})";
            case "len": return $"length(rtrim({Arg(0)}))";
            case "substring": return $"substr({Args()})";
            case "scope_identity": return "@__identidad";
            case "object_id":
                return $"(SELECT object_id FROM [sys_objects] WHERE object_id = objid({Arg(0)})" + (p.Count > 1 ? $" AND type = trim({Arg(1)})" : "") + ")";
            case "db_name" when p.Count == 0: return "db_name()";
        }
        string distinto = f.UniqueRowFilter == UniqueRowFilter.Distinct ? "DISTINCT " : "";
        string argumentos = p.Count == 1 && p[0] is ColumnReferenceExpression { ColumnType: ColumnType.Wildcard } ? "*" : Args();
        string sobre = "";
        if (f.OverClause != null)
        {
            var partes = new List<string>();
            if (f.OverClause.Partitions.Count > 0) partes.Add("PARTITION BY " + string.Join(", ", f.OverClause.Partitions.Select(Expresion)));
            if (f.OverClause.OrderByClause != null) partes.Add(Orden(f.OverClause.OrderByClause).TrimStart());
            sobre = " OVER (" + string.Join(" ", partes) + ")";
        }
        return $"{nombre}({distinto}{argumentos}){sobre}";
    }

    /// <summary>CAST/CONVERT: fechas a texto normalizado, números y texto a la afinidad de SQLite.</summary>
    string Conversion(DataTypeReference tipo, ScalarExpression valor)
    {
        string x = Expresion(valor);
        var (nombre, a) = Tipos.Partir(NombreTipo(tipo));
        switch (nombre)
        {
            case "date": return $"date(fechahora({x}))";
            case "datetime" or "smalldatetime" or "datetime2": return $"fechahora({x})";
            case "int" or "bigint" or "smallint" or "tinyint": return $"CAST({x} AS INTEGER)";
            case "bit": return $"abit({x})";
            case "decimal" or "numeric": return $"round(CAST({x} AS REAL), {(a.Length > 1 ? a[1] : "0")})";
            case "money" or "smallmoney": return $"round(CAST({x} AS REAL), 4)";
            case "float" or "real": return $"CAST({x} AS REAL)";
            case "char" or "varchar" or "nchar" or "nvarchar" or "text" or "ntext" or "sysname" or "xml":
                return a.Length > 0 && int.TryParse(a[0], out int n) && n > 0 ? $"substr(CAST({x} AS TEXT), 1, {n})" : $"CAST({x} AS TEXT)";
            case "uniqueidentifier": return x;
            case "varbinary" or "binary" or "image": return $"CAST({x} AS BLOB)";
            default: throw NoSoportado(tipo);
        }
    }

    /// <summary>Tipo declarado que tendrá una columna calculada del resultado, si se sabe.</summary>
    string TipoSugerido(ScalarExpression e) => e switch
    {
        CastCall c => NombreTipo(c.DataType),
        ConvertCall c => NombreTipo(c.DataType),
        VariableReference v => BuscarVariable(v.Name).Tipo,
        GlobalVariableExpression g when g.Name.Equals("@@identity", Ci) => "decimal(38,0)",
        FunctionCall f => f.FunctionName.Value.ToLowerInvariant() switch
        {
            "scope_identity" => "decimal(38,0)",
            "count" => "int",
            "row_number" => "bigint",
            "getdate" or "sysdatetime" => "datetime",
            "newid" => "uniqueidentifier",
            "isnull" => TipoSugerido(f.Parameters[0]),
            _ => null,
        },
        ParenthesisExpression p => TipoSugerido(p.Expression),
        _ => null,
    };

    #endregion

    #region Predicados

    string Predicado(BooleanExpression b)
    {
        switch (b)
        {
            case BooleanComparisonExpression c:
                {
                    string op = c.ComparisonType switch
                    {
                        BooleanComparisonType.Equals => "=",
                        BooleanComparisonType.GreaterThan => ">",
                        BooleanComparisonType.LessThan => "<",
                        BooleanComparisonType.GreaterThanOrEqualTo or BooleanComparisonType.NotLessThan => ">=",
                        BooleanComparisonType.LessThanOrEqualTo or BooleanComparisonType.NotGreaterThan => "<=",
                        BooleanComparisonType.NotEqualToBrackets or BooleanComparisonType.NotEqualToExclamation => "<>",
                        _ => throw NoSoportado(c),
                    };
                    return $"{Expresion(c.FirstExpression)} {op} {Expresion(c.SecondExpression)}{SinDistinguirMayusculas(c.FirstExpression, c.SecondExpression)}";
                }
            case BooleanBinaryExpression x:
                return $"({Predicado(x.FirstExpression)} {(x.BinaryExpressionType == BooleanBinaryExpressionType.And ? "AND" : "OR")} {Predicado(x.SecondExpression)})";
            case BooleanNotExpression n: return $"NOT ({Predicado(n.Expression)})";
            case BooleanParenthesisExpression p: return "(" + Predicado(p.Expression) + ")";
            case BooleanIsNullExpression i: return Expresion(i.Expression) + (i.IsNot ? " IS NOT NULL" : " IS NULL");
            case InPredicate i:
                {
                    string lista = i.Subquery != null ? Consulta(i.Subquery.QueryExpression) : string.Join(", ", i.Values.Select(Expresion));
                    string x = Expresion(i.Expression) + SinDistinguirMayusculas(i.Expression, null);
                    return $"{x}{(i.NotDefined ? " NOT" : "")} IN ({lista})";
                }
            case LikePredicate l:
                return $"{Expresion(l.FirstExpression)}{(l.NotDefined ? " NOT" : "")} LIKE {Expresion(l.SecondExpression)}"
                    + (l.EscapeExpression != null ? " ESCAPE " + Expresion(l.EscapeExpression) : "");
            case BooleanTernaryExpression t:
                return $"{Expresion(t.FirstExpression)}{(t.TernaryExpressionType == BooleanTernaryExpressionType.NotBetween ? " NOT" : "")} BETWEEN {Expresion(t.SecondExpression)} AND {Expresion(t.ThirdExpression)}";
            case ExistsPredicate e: return "EXISTS (" + Consulta(e.Subquery.QueryExpression) + ")";
            default: throw NoSoportado(b);
        }
    }

    /// <summary>
    /// Las columnas de texto ya comparan sin distinguir mayúsculas (COLLATE NOCASE); cuando
    /// ninguno de los lados es una columna (ltrim(col) = 'x', @a = 'x') se agrega la intercalación
    /// a la comparación, como la intercalación CI de SQL Server.
    /// </summary>
    static string SinDistinguirMayusculas(ScalarExpression a, ScalarExpression b) =>
        a is ColumnReferenceExpression || b is ColumnReferenceExpression ? "" : " COLLATE NOCASE";

    #endregion

    #region Cambios de datos

    string TablaDestino(TableReference t, out string nombreReal)
    {
        switch (t)
        {
            case NamedTableReference n:
                nombreReal = NombreTabla(n.SchemaObject, out _);
                return nombreReal;
            case VariableTableReference v:
                nombreReal = null;
                return TablaVariable(v.Variable.Name);
            default:
                throw NoSoportado(t);
        }
    }

    string Insertar(InsertSpecification i, out string tablaIdentidad)
    {
        if (i.TopRowFilter != null || i.OutputClause != null || i.OutputIntoClause != null) throw NoSoportado(i);
        string tabla = TablaDestino(i.Target, out tablaIdentidad);
        string columnas = i.Columns.Count > 0 ? " (" + string.Join(", ", i.Columns.Select(c => Id(c.MultiPartIdentifier.Identifiers[^1].Value))) + ")" : "";
        string origen = i.InsertSource switch
        {
            ValuesInsertSource { IsDefaultValues: true } => " DEFAULT VALUES",
            ValuesInsertSource v => " VALUES " + string.Join(", ", v.RowValues.Select(r => "(" + string.Join(", ", r.ColumnValues.Select(c =>
                c is DefaultLiteral ? throw NoSoportado(c) : Expresion(c))) + ")")),
            SelectInsertSource s => " " + Consulta(s.Select),
            _ => throw NoSoportado(i.InsertSource),
        };
        return $"INSERT INTO {Id(tabla)}{columnas}{origen}";
    }

    string Asignaciones(IEnumerable<SetClause> sets) => string.Join(", ", sets.Select(s =>
    {
        if (s is not AssignmentSetClause a || a.Column == null || a.Variable != null) throw NoSoportado(s);
        string columna = Id(a.Column.MultiPartIdentifier.Identifiers[^1].Value);
        return a.AssignmentKind switch
        {
            AssignmentKind.Equals => $"{columna} = {Expresion(a.NewValue)}",
            AssignmentKind.AddEquals => $"{columna} = sumar({columna}, {Expresion(a.NewValue)})",
            AssignmentKind.SubtractEquals => $"{columna} = {columna} - {Expresion(a.NewValue)}",
            _ => throw NoSoportado(a),
        };
    }));

    string Actualizar(UpdateSpecification u)
    {
        if (u.FromClause != null || u.TopRowFilter != null || u.OutputClause != null || u.OutputIntoClause != null) throw NoSoportado(u);
        string tabla = TablaDestino(u.Target, out _);
        return $"UPDATE {Id(tabla)} SET {Asignaciones(u.SetClauses)}" + (u.WhereClause != null ? " WHERE " + Predicado(u.WhereClause.SearchCondition) : "");
    }

    string Borrar(DeleteSpecification d)
    {
        if (d.FromClause != null || d.TopRowFilter != null || d.OutputClause != null || d.OutputIntoClause != null) throw NoSoportado(d);
        string tabla = TablaDestino(d.Target, out _);
        return $"DELETE FROM {Id(tabla)}" + (d.WhereClause != null ? " WHERE " + Predicado(d.WhereClause.SearchCondition) : "");
    }

    #endregion

    #region Definición de datos

    /// <summary>Ejecuta una sentencia DDL; false si no es una que se conozca.</summary>
    bool Definir(TSqlStatement s)
    {
        switch (s)
        {
            case CreateTableStatement c: CrearTabla(c); return true;
            case AlterTableAddTableElementStatement a:
                {
                    string tabla = NombreTabla(a.SchemaObjectName, out _);
                    foreach (var c in a.Definition.ColumnDefinitions)
                    {
                        if (c.IdentityOptions != null) throw NoSoportado(c);
                        EjecutarSql($"ALTER TABLE {Id(tabla)} ADD COLUMN {Columna(c, false, true)}");
                    }
                    foreach (var r in a.Definition.TableConstraints)
                        if (r is UniqueConstraintDefinition u)
                            EjecutarSql($"CREATE UNIQUE INDEX {Id(u.ConstraintIdentifier?.Value ?? "UQ_" + tabla.Replace('.', '_') + "_" + bd.NuevoNumero())} ON {Id(tabla)} ({ColumnasIndice(u.Columns)})");
                        else if (r is DefaultConstraintDefinition d)
                            PonerDefecto(tabla, d.Column.Value, Defecto(d.Expression, false));
                    return true;
                }
            case AlterTableDropTableElementStatement d:
                {
                    string tabla = NombreTabla(d.SchemaObjectName, out _);
                    foreach (var e in d.AlterTableDropTableElements)
                    {
                        string nombre = e.Name.Value;
                        if (e.TableElementType == TableElementType.Column)
                        {
                            if (e.IsIfExists && bd.TipoColumna("main", tabla, nombre) == null) continue;
                            EjecutarSql($"ALTER TABLE {Id(tabla)} DROP COLUMN {Id(nombre)}");
                        }
                        else if (Consultar("SELECT 1 FROM sqlite_master WHERE type = 'index' AND name = @__nombre", null, ("@__nombre", nombre)).Filas.Count > 0)
                            EjecutarSql($"DROP INDEX {Id(nombre)}");
                        else if (!e.IsIfExists)
                            throw new ErrorSql(3728, $"'{nombre}' is not a constraint.");
                    }
                    return true;
                }
            case DropTableStatement d:
                foreach (var o in d.Objects) EjecutarSql($"DROP TABLE {(d.IsIfExists ? "IF EXISTS " : "")}{Id(NombreTabla(o, out _))}");
                return true;
            case CreateIndexStatement i:
                EjecutarSql($"CREATE {(i.Unique ? "UNIQUE " : "")}INDEX {Id(i.Name.Value)} ON {Id(NombreTabla(i.OnName, out _))} ({ColumnasIndice(i.Columns)})"
                    + (i.FilterPredicate != null ? " WHERE " + Predicado(i.FilterPredicate) : ""));
                return true;
            case CreateSchemaStatement c:
                if (Consultar("SELECT 1 FROM [sys_schemas] WHERE name = @__nombre", null, ("@__nombre", c.Name.Value)).Filas.Count > 0)
                    throw new ErrorSql(2714, $"There is already an object named '{c.Name.Value}' in the database.");
                EjecutarSql("INSERT INTO [__esquemas] (nombre) VALUES (@__nombre)", ("@__nombre", c.Name.Value));
                return true;
            default:
                return false;
        }
    }

    string ColumnasIndice(IEnumerable<ColumnWithSortOrder> columnas) =>
        string.Join(", ", columnas.Select(c => Id(c.Column.MultiPartIdentifier.Identifiers[^1].Value) + (c.SortOrder == SortOrder.Descending ? " DESC" : "")));

    /// <summary>
    /// CREATE TABLE: la columna IDENTITY pasa a INTEGER PRIMARY KEY AUTOINCREMENT, los textos
    /// llevan COLLATE NOCASE, y se descartan CLUSTERED, ON [PRIMARY], TEXTIMAGE_ON y WITH (...).
    /// </summary>
    void CrearTabla(CreateTableStatement c)
    {
        string tabla = NombreTabla(c.SchemaObjectName, out _);
        bool temporal = tabla.StartsWith('#');
        var columnas = c.Definition.ColumnDefinitions;
        var identidad = columnas.FirstOrDefault(x => x.IdentityOptions != null);
        var partes = columnas.Select(x => Columna(x, x == identidad, false)).ToList();
        // "CONSTRAINT PK_x PRIMARY KEY (Id)" sin coma tras la última columna queda como restricción de
        // esa columna; con su lista de columnas es una restricción de la tabla.
        var restricciones = c.Definition.TableConstraints.OfType<UniqueConstraintDefinition>()
            .Concat(columnas.SelectMany(x => x.Constraints.OfType<UniqueConstraintDefinition>().Where(u => u.Columns.Count > 0)));
        foreach (var r in restricciones)
        {
            var nombres = r.Columns.Select(x => x.Column.MultiPartIdentifier.Identifiers[^1].Value).ToList();
            if (identidad != null && r.IsPrimaryKey && nombres.Count == 1 && nombres[0].Equals(identidad.ColumnIdentifier.Value, Ci)) continue;
            partes.Add((r.IsPrimaryKey && identidad == null ? "PRIMARY KEY (" : "UNIQUE (") + ColumnasIndice(r.Columns) + ")");
        }
        EjecutarSql($"CREATE {(temporal ? "TEMP " : "")}TABLE {Id(tabla)} ({string.Join(", ", partes)})");
        if (identidad?.IdentityOptions.IdentitySeed is IntegerLiteral semilla && semilla.Value != "1")
            EjecutarSql("INSERT INTO sqlite_sequence (name, seq) VALUES (@__tabla, @__semilla)", ("@__tabla", tabla), ("@__semilla", long.Parse(semilla.Value) - 1));
    }

    /// <summary>Definición de una columna para CREATE TABLE o ALTER TABLE ADD (donde el DEFAULT
    /// tiene que ser constante y NOT NULL exige un DEFAULT).</summary>
    string Columna(ColumnDefinition c, bool esIdentidad, bool agregada)
    {
        if (c.ComputedColumnExpression != null) throw NoSoportado(c);
        string tipo = NombreTipo(c.DataType);
        var sb = new System.Text.StringBuilder(Id(c.ColumnIdentifier.Value)).Append(' ');
        sb.Append(esIdentidad ? "INTEGER PRIMARY KEY AUTOINCREMENT" : tipo);
        var defecto = c.DefaultConstraint?.Expression ?? c.Constraints.OfType<DefaultConstraintDefinition>().FirstOrDefault()?.Expression;
        string textoDefecto = defecto == null ? null : Defecto(defecto, agregada);
        bool noNulo = c.Constraints.OfType<NullableConstraintDefinition>().Any(n => !n.Nullable);
        if (noNulo && !(agregada && (textoDefecto == null || textoDefecto == "NULL"))) sb.Append(" NOT NULL");
        if (!esIdentidad)
            foreach (var u in c.Constraints.OfType<UniqueConstraintDefinition>().Where(u => u.Columns.Count == 0)) sb.Append(u.IsPrimaryKey ? " PRIMARY KEY" : " UNIQUE");
        if (textoDefecto != null) sb.Append(" DEFAULT ").Append(textoDefecto);
        if (Tipos.EsTexto(tipo)) sb.Append(" COLLATE NOCASE");
        return sb.ToString();
    }

    /// <summary>
    /// ALTER TABLE ADD DEFAULT (x) FOR columna: SQLite no cambia el DEFAULT de una columna que ya
    /// existe, así que se añade a su definición en el esquema guardado (writable_schema, la vía que
    /// SQLite documenta para los cambios que no tocan los datos) y se sube schema_version.
    /// </summary>
    void PonerDefecto(string tabla, string columna, string defecto)
    {
        string sql;
        using (var c = Comando("SELECT sql FROM sqlite_master WHERE type = 'table' AND name = @__tabla", ("@__tabla", tabla)))
            sql = (string)c.ExecuteScalar() ?? throw new ErrorSql(4902, $"Cannot find the object \"{tabla}\".");
        var nombre = Regex.Match(sql, @"[(,]\s*" + Regex.Escape(Id(columna)) + @"\s", RegexOptions.IgnoreCase);
        if (!nombre.Success) throw new ErrorSql(1752, $"Column '{columna}' in table '{tabla}' is invalid for creating a default constraint.");
        // La definición acaba en la coma o el paréntesis que la cierran, fuera de paréntesis y comillas.
        int fin = nombre.Index + nombre.Length, nivel = 0;
        for (bool comillas = false; ; fin++)
        {
            char ch = sql[fin];
            if (ch == '\'') comillas = !comillas;
            else if (comillas) continue;
            else if (ch == '(') nivel++;
            else if (ch == ')' && nivel-- == 0 || ch == ',' && nivel == 0) break;
        }
        long version;
        using (var c = Comando("PRAGMA schema_version")) version = (long)c.ExecuteScalar();
        EjecutarSql("PRAGMA writable_schema = ON");
        EjecutarSql("UPDATE sqlite_master SET sql = @__sql WHERE type = 'table' AND name = @__tabla", ("@__sql", sql.Insert(fin, " DEFAULT " + defecto)), ("@__tabla", tabla));
        EjecutarSql($"PRAGMA schema_version = {version + 1}");
        EjecutarSql("PRAGMA writable_schema = OFF");
    }

    /// <summary>DEFAULT: una constante tal cual; otra expresión entre paréntesis o, en ALTER TABLE
    /// ADD (que en SQLite solo admite constantes), su valor calculado ahora.</summary>
    string Defecto(ScalarExpression e, bool constante)
    {
        while (e is ParenthesisExpression p) e = p.Expression;
        if (e is Literal or UnaryExpression { Expression: Literal }) return Expresion(e);
        if (!constante) return "(" + Expresion(e) + ")";
        return Evaluar(e) switch
        {
            null => "NULL",
            string s => Cadena(s),
            double d => d.ToString("R", CultureInfo.InvariantCulture),
            byte[] b => "X'" + Convert.ToHexString(b) + "'",
            var v => Convert.ToString(v, CultureInfo.InvariantCulture),
        };
    }

    #endregion
}
