/*
 * Builds SQL statement text for SQL Server, and for SQLite in the nested SQLite class, from Tabla
 * descriptors and their Campo lists. It runs that text through ScriptManager using the connection
 * and timeout from a BDConfig, and maps the result rows back onto Tabla copies or onto any class
 * with matching property names. Reads go through ObtenerQueryPorITabla to build a select.
 * ObtenerValorPorTipo then turns each cell into the field's CLR type, and EstablecerValorCampo is
 * called by reflection because that type is known only at run time. Writes join per-row insert,
 * update or delete text into batches, and values are written into the statement as literal text.
 * Apart from the logger, the class keeps no state between calls.
 */
using NLog;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RalnoNex.Clases.Sistema;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Transactions;
using static RalnoNex.Clases.Sistema.UtileriasCore;

namespace VELDEVAN.Base
{
    public static class BDHelper
    {
        /// <summary>
        /// Shared logger for the delete and update paths: errors are logged there before those
        /// methods return -1 or false, and the audit text from Actualizar goes there too.
        /// </summary>
        private static readonly NLog.Logger log = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// 1753-01-01 is the earliest value a SQL Server datetime column accepts.
        /// DateTime.MinValue, DateTime.MaxValue and null dates are written as this value, and it is
        /// returned when no maximum date is found. A new DateTime is built on each read.
        /// </summary>
        public static DateTime MinFechaBD => new DateTime(1753, 1, 1);
        /// <summary>
        /// Upper date kept inside the SQL Server datetime range; like MinFechaBD, it is built anew
        /// on each read.
        /// </summary>
        public static DateTime MaxFechaBD => new DateTime(9999, 12, 1);

        #region consultas
        /// <summary>
        /// Select over one table. The text comes from ObtenerQueryPorITabla and the rows are mapped
        /// by the second overload. Passing null camposEspecificos selects and maps every field of
        /// tabla.
        /// </summary>
        public static List<T1> Consultar<T1>(BDConfig bdCfg, T1 tabla, List<Campo> camposEspecificos = null, string condicion = "", int? numFilas = null, string orden = null, string cuerpoFrom = null) where T1 : Tabla, new()
        {
            // Without specific fields, the mapping list is a new list holding the same Campo
            // objects as tabla.Campos. Adding to or removing from it later does not change the
            // template's own list.
            List<Campo> campos = camposEspecificos ?? tabla.Campos.ToArray().ToList();

            var query = BDHelper.ObtenerQueryPorITabla(numFilas, tabla, camposEspecificos, condicion, orden, cuerpoFrom);

            return Consultar(bdCfg, tabla, query, campos);
        }
        /// <summary>
        /// Runs caller-supplied select text and maps each row onto a copy of tabla. Zero rows gives
        /// an empty list, not null. Every name in campos must exist as a column in the result, or
        /// the row mapping throws.
        /// </summary>
        public static List<T1> Consultar<T1>(BDConfig bdCfg, T1 tabla, string query, List<Campo> campos = null) where T1 : Tabla, new()
        {
            List<T1> resultados = new List<T1>();
            DataTable dt = ScriptManager.Consultar(query, bdCfg.ObtenerConexion(), bdCfg.Timeout);
            if (campos == null)
            {
                campos = tabla.Campos;
            }
            if (dt.Rows.Count > 0)
            {
                resultados = ObtenerInstanciasPorDataTable(dt, tabla, campos);
            }
            return resultados;
        }

        /// <summary>
        /// True when count(0) over the table and condition is above zero. An empty condicion counts
        /// every row. cuerpoFrom and alias replace the from clause exactly as ConsultarCampo uses
        /// them.
        /// </summary>
        public static bool Existe<T1>(BDConfig bdConf, string condicion = "", string cuerpoFrom = null, string alias = null) where T1 : Tabla, new()
        {
            // count always returns exactly one row, so First() does not fail on an empty list
            // here; the int conversion happens in ObtenerValorPorTipo.
            var total = ConsultarCampo<T1, int>(bdConf, $" count(0) ", condicion, null, null, cuerpoFrom, alias).First();
            return total > 0;
        }

        /// <summary>
        /// Produces one new instance per DataRow, in row order. tabla serves only as the template
        /// that each instance is copied from, so tabla itself is not filled in.
        /// </summary>
        public static List<T> ObtenerInstanciasPorDataTable<T>(DataTable dt, T tabla, List<Campo> campos = null) where T : Tabla, new()
        {
            List<T> resultados = new List<T>();
            foreach (var row in dt.Rows)
            {
                var obj = (DataRow)row;
                var item = BDHelper.ObtenerInstanciaPorFila(obj, tabla, campos);
                resultados.Add(item);
            }
            return resultados;
        }
        /// <summary>
        /// Returns a copy of tabla carrying the row's values. When campos is given, the copy's
        /// Campos list is replaced by copies of those fields, so the instance holds only them. When
        /// campos is null, the copy keeps its own fields and every field of tabla is read. Each
        /// Campo name must be a column of the row.
        /// </summary>
        public static T ObtenerInstanciaPorFila<T>(DataRow fila, T tabla, List<Campo> campos = null) where T : Tabla, new()
        {
            var obj = tabla.Copiar<T>();
            if (campos == null)
            {
                campos = tabla.Campos.Select(item => item.Copiar()).ToList();
            }
            else
            {
                obj.Campos = campos.Select(item => item.Copiar()).ToList();
            }
            foreach (var c in campos)
            {
                try
                {
                    // The DataRow indexer throws when the column is missing, and Convert throws on
                    // a DBNull cell for non-nullable numeric types. Both cases land in the catch
                    // below.
                    object valor = ObtenerValorPorTipo(fila[c.Nombre], c.Tipo);
                    // EstablecerValorCampo is generic over the field's type, so it is closed with
                    // MakeGenericMethod at run time. The value set is the one ObtenerValorPorTipo
                    // already converted to c.Tipo.
                    typeof(T).GetMethod("EstablecerValorCampo").MakeGenericMethod(c.Tipo).Invoke(obj, new object[] { c.Nombre, valor });
                }
                catch (Exception ex)
                {
                    // Stops in the debugger, when one is attached, before the error is wrapped
                    // with the failing field's name and thrown on.
                    if (System.Diagnostics.Debugger.IsAttached)
                    {
                        System.Diagnostics.Debugger.Break();
                    }
                    throw new Exception($"No se pudo obtener el valor del campo '{c.Nombre}'", ex);
                }
            }
            return obj;
        }

        /// <summary>
        /// Maps the row as above, then copies each field's value into a name-to-value dictionary
        /// and turns it into a JObject by serializing and parsing it again. Dictionary.Add throws
        /// if two fields share a name.
        /// </summary>
        public static JObject ObtenerInstanciaJsonPorFila<T>(DataRow fila, T tabla, List<Campo> campos = null) where T : Tabla, new()
        {
            var obj = BDHelper.ObtenerInstanciaPorFila<T>(fila, tabla, campos);
            Dictionary<string, object> objsDic = new Dictionary<string, object>();
            foreach (var c in obj.Campos)
            {
                var valor = c.ObtenerValorDynamic();
                // Fields flagged CorreccionDecimalSqlite are divided by 10000; for example, a
                // stored 125000 becomes 12.5. The cast needs the value to be a boxed decimal, or
                // it throws InvalidCastException.
                if (c.CorreccionDecimalSqlite)
                {
                    valor = ((decimal)valor) / 10000;
                }
                objsDic.Add(c.Nombre, valor);
            }
            return JObject.Parse(JsonConvert.SerializeObject(objsDic, Formatting.Indented));


        }

        /// <summary>
        /// Looks up one row by the [Guid] column (top 1) and writes its values into the tabla
        /// instance passed in, not into a copy. Returns that same instance, or null when nothing
        /// matches.
        /// </summary>
        public static T BuscarPorGuid<T>(BDConfig bdCfg, T tabla, Guid guid, List<Campo> camposEspecificos = null) where T : Tabla, new()
        {
            string query = BDHelper.ObtenerQueryPorITabla(1, tabla, camposEspecificos, $"[Guid] = '{guid}'");
            return ConsultarTabla(bdCfg, query, tabla);
        }
        /// <summary>
        /// Fetches by the index field's name and an int id, filling the passed instance. It throws
        /// before querying when the table has no CampoIndice, because the where clause is built
        /// from its name.
        /// </summary>
        public static T BuscarPorId<T>(BDConfig bdCfg, T tabla, int id) where T : Tabla, new()
        {
            if (tabla.CampoIndice == null)
            {
                throw new Exception($"No se puede realizar la búsqueda ya que la tabla '{tabla.Nombre}' no cuenta con campo índice o no se especificó");
            }
            string query = BDHelper.ObtenerQueryPorITabla(1, tabla, null, $"{tabla.CampoIndice.Nombre} = {id}");
            return ConsultarTabla(bdCfg, query, tabla);
        }
        /// <summary>
        /// Same as the int overload, for index fields that hold a long id.
        /// </summary>
        public static T BuscarPorId<T>(BDConfig bdCfg, T tabla, long id) where T : Tabla, new()
        {
            if (tabla.CampoIndice == null)
            {
                throw new Exception($"No se puede realizar la búsqueda ya que la tabla '{tabla.Nombre}' no cuenta con campo índice o no se especificó");
            }
            string query = BDHelper.ObtenerQueryPorITabla(1, tabla, null, $"{tabla.CampoIndice.Nombre} = {id}");
            return ConsultarTabla(bdCfg, query, tabla);
        }
        /// <summary>
        /// Unlike ObtenerInstanciaPorFila, this fills the instance it was given. Fields without a
        /// matching result column are skipped, so a narrower select leaves those fields at their
        /// old values. All rows are walked, so with several rows the last one wins; the callers
        /// here request top 1.
        /// </summary>
        private static T ConsultarTabla<T>(BDConfig bdCfg, string query, T tabla) where T : Tabla, new()
        {

            DataTable dt = ScriptManager.Consultar(query, bdCfg.ObtenerConexion(), bdCfg.Timeout);
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow r in dt.Rows)
                {
                    foreach (var campo in tabla.Campos)
                    {
                        if (!dt.Columns.Contains(campo.Nombre))
                        {
                            continue;
                        }
                        object valor = ObtenerValorPorTipo(r[campo.Nombre], campo.Tipo);
                        typeof(T).GetMethod("EstablecerValorCampo").MakeGenericMethod(campo.Tipo).Invoke(tabla, new object[] { campo.Nombre, valor });
                    }
                }
                return tabla;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Reads the id of the first row whose [Guid] matches. The table name is typeof(T).Name,
        /// not tabla.Nombre. Returns null when no row matches or the id is DBNull. Convert.ToInt32
        /// throws if the value is outside the int range.
        /// </summary>
        public static int? ObtenerIdPorGuid<T>(BDConfig bDConfig, Guid guid) where T : Tabla, new()
        {
            int? resultado = null;
            var dt = ScriptManager.Consultar($@"
                     
                  select top 1 id from {typeof(T).Name} (nolock) where [Guid] = '{guid}'
                ", bDConfig);
            if (dt.Rows.Count > 0)
            {
                if (!(dt.Rows[0][0] is DBNull))
                {
                    resultado = Convert.ToInt32(dt.Rows[0][0]);
                }
            }
            return resultado;
        }
        /// <summary>
        /// Reverse of ObtenerIdPorGuid: reads the [Guid] of the row with Id = id, parsing its text
        /// form. Returns null when no row matches or the value is DBNull.
        /// </summary>
        public static Guid? ObtenerGuidPorId<T>(BDConfig bDConfig, int id) where T : Tabla, new()
        {
            Guid? resultado = null;
            var dt = ScriptManager.Consultar($@"                     
                  select top 1 [Guid] from {typeof(T).Name} where Id = {id}
                ", bDConfig);
            if (dt.Rows.Count > 0)
            {
                if (!(dt.Rows[0][0] is DBNull))
                {
                    resultado = Guid.Parse(Convert.ToString(dt.Rows[0][0]));
                }
            }
            return resultado;
        }

        /// <summary>
        /// Selects a single expression and returns the first column of each row converted to T.
        /// DBNull cells are skipped, so the list can be shorter than the row count. For example,
        /// with campo " count(0) " and condicion "Activo = 1", the text is roughly "select count(0)
        /// from &lt;T1 name&gt; (nolock) where Activo = 1".
        /// </summary>
        public static List<T> ConsultarCampo<T1, T>(BDConfig bdConf, string campo, string condicion = "", int? numFilas = null, string orden = null, string cuerpoFrom = null, string alias = null) where T1 : Tabla, new()
        {
            var resultados = new List<T>();
            string top = string.Empty;
            string whereC = string.Empty;
            string ordenBy = string.Empty;
            string cuerpoF = typeof(T1).Name ?? "";
            if (numFilas != null)
            {
                top = $" top {numFilas.Value} ";
            }
            if (!string.IsNullOrEmpty(condicion))
            {
                whereC = $" where {condicion} ";
            }
            // orden is pasted in as given, so it must already contain "order by".
            // ObtenerQueryPorITabla, by contrast, adds that prefix itself.
            if (!string.IsNullOrEmpty(orden))
            {
                ordenBy = orden;
            }
            if (!string.IsNullOrEmpty(cuerpoFrom))
            {
                cuerpoF = cuerpoFrom;
            }
            string noLock = string.Empty;
            // The (nolock) hint goes in only when the from clause is the default type name. A
            // custom cuerpoFrom is used word for word, followed by alias.
            if (string.IsNullOrEmpty(cuerpoFrom))
            {
                noLock = "(nolock)";
            }
            var dt = ScriptManager.Consultar($@"select {top} {campo} from {cuerpoF}  {alias ?? ""} {noLock} {whereC} {ordenBy} ", bdConf.ObtenerConexion(), bdConf.Timeout);
            if (dt.Rows.Count > 0)
            {

                foreach (DataRow r in dt.Rows)
                {
                    if (!(r[0] is DBNull))
                    {
                        // The cast to T works only when T's name matches a case in
                        // ObtenerValorPorTipo that returns that same type. For instance, "count"
                        // needs T = int, which goes through the int32 case.
                        resultados.Add((T)ObtenerValorPorTipo(r[0], typeof(T)));
                    }
                }
            }
            return resultados;
        }
        /// <summary>
        /// Turns every row into a column-name-to-cell dictionary and serializes the list through
        /// UtileriasCore.SerializarJson. Cells are passed in unchanged, DBNull values included; an
        /// empty table gives an empty list.
        /// </summary>
        public static string ObtenerTablaSerializado(DataTable dt)
        {
            List<Dictionary<string, object>> resultados = new List<Dictionary<string, object>>();

            Dictionary<string, object> campoValor;

            foreach (DataRow fila in dt.Rows)
            {
                campoValor = new Dictionary<string, object>();
                foreach (DataColumn columna in dt.Columns)
                {
                    campoValor.Add(columna.ColumnName, fila[columna]);
                }
                resultados.Add(campoValor);
            }

            return UtileriasCore.SerializarJson(resultados);
        }

        /// <summary>
        /// For queries that return several result sets: the DataSet from ScriptManager.ConsultarDS
        /// is handed unread to the caller's function, which does all the mapping.
        /// </summary>
        public static List<T1> ConsultarAnidado<T1>(BDConfig bdConf, string query,
            Func<DataSet, List<T1>> fncOnProcesarDataSet
            )
        {


            var dataset = ScriptManager.ConsultarDS(query, bdConf);
            return fncOnProcesarDataSet(dataset);
        }

        /// <summary>
        /// Builds a select for one Tabla. On SQL Server, numFilas becomes "top n". On SQLite, it
        /// becomes "limit n" or "limit offset,n", and offset is ignored when numFilas is null. An
        /// empty condicion becomes 1=1, so the where keyword is always valid. Example: Nombre
        /// Cliente, Alias c, numFilas 5, fields Id and Nombre, orden "Id desc" gives "select top 5
        /// c.Id,c.Nombre from Cliente (nolock) as c where 1=1 order by Id desc".
        /// </summary>
        public static string ObtenerQueryPorITabla<T>(int? numFilas, T tabla, List<Campo> camposEspecificos = null,
            string condicion = null, string orden = null, string cuerpoFrom = null,
            bool esSQLite = false, int? offset = null) where T : Tabla
        {
            string numFilasStr = "";
            string aliasTablaStr = "";
            string condicionNeta = "1=1";
            string ordenBy = "order by ";
            string campos = "*";
            string cuerpoFromFinal = "";
            string limitStr = string.Empty;
            string bulkPrefijo = string.Empty;
            // Tables flagged Bulk are read from the "bulk_" prefixed table, but only through the
            // default from clause built below.
            if (tabla.Bulk)
            {
                bulkPrefijo = "bulk_";
            }
            if (numFilas != null)
            {
                if (!esSQLite)
                {
                    numFilasStr = $" top {numFilas.Value} ";
                }
                else
                {
                    if (numFilas != null)
                    {
                        if (offset != null)
                        {
                            limitStr = $" limit {offset.Value},{numFilas.Value}";
                        }
                        else
                        {
                            limitStr = $" limit {numFilas.Value}";
                        }
                    }
                }

            }
            if (!string.IsNullOrEmpty(tabla.Alias))
            {
                aliasTablaStr = $" as {tabla.Alias}";
            }
            if (!string.IsNullOrEmpty(condicion))
            {
                condicionNeta = condicion;
            }
            // A non-empty orden is appended after "order by "; null or empty drops the clause
            // entirely.
            if (orden != null && orden != string.Empty)
            {
                if (orden != string.Empty)
                {
                    ordenBy += orden;
                }
                else
                {
                    var campoIndice = tabla.Campos.Where(item => item.EsIndice).FirstOrDefault();
                    if (campoIndice == null)
                    {
                        throw new Exception("La tabla '" + tabla.Nombre + "' no tiene campo indice especificado");
                    }
                    ordenBy += campoIndice.Nombre;
                }
            }
            else
            {
                ordenBy = "";
            }

            // The column list is always spelled out and prefixed with the table alias, never "*",
            // so the mapping code receives exactly the named columns.
            if (camposEspecificos != null)
            {
                campos = ObtenerCamposStr(tabla, camposEspecificos);
            }
            else
            {
                campos = ObtenerCamposStr(tabla, tabla.Campos);
            }
            // A supplied cuerpoFrom replaces the whole from clause, including the table name,
            // alias, hint and Bulk prefix, so it must supply its own alias if the column list uses
            // one.
            if (string.IsNullOrEmpty(cuerpoFrom))
            {
                cuerpoFromFinal = $" {bulkPrefijo}{tabla.Nombre} (nolock)  {aliasTablaStr} ";
            }
            else
            {
                cuerpoFromFinal = cuerpoFrom;
            }

            string query = $@"
                    select {numFilasStr} {campos}
                    from 
                        {cuerpoFromFinal}
                    where
                        {condicionNeta} 
                    {ordenBy}  
                    {limitStr}
                ";
            return query;
        }


        /// <summary>
        /// Comma-joined column names for a table, each prefixed with tabla.Alias when one is set;
        /// null campos means all of the table's fields.
        /// </summary>
        public static string ObtenerCamposStr<T>(T tabla, List<Campo> campos = null) where T : Tabla
        {
            string aliasTabla = string.Empty;
            if (!string.IsNullOrEmpty(tabla.Alias))
            {
                aliasTabla = tabla.Alias ?? "";
            }
            if (campos == null)
            {
                campos = tabla.Campos;
            }
            return ObtenerCamposStr(campos, aliasTabla);
        }
        /// <summary>
        /// Joins each name with a trailing comma and then cuts off the last character. With alias
        /// "c", fields Id and Nombre give "c.Id,c.Nombre". An empty list leaves an empty string,
        /// and Substring(0, -1) throws ArgumentOutOfRangeException.
        /// </summary>
        public static string ObtenerCamposStr(List<Campo> campos, string alias = null)
        {
            string resultado = "";
            if (!string.IsNullOrEmpty(alias))
            {
                alias = $"{alias}.";
            }
            foreach (var campo in campos)
            {
                resultado += $"{alias}{campo.Nombre},";
            }
            return resultado.Substring(0, resultado.Length - 1);
        }
        /// <summary>
        /// Same join, using the fields of a new instance created by the type's parameterless
        /// constructor. The cast throws if the type is not a Tabla.
        /// </summary>
        public static string ObtenerCamposStr(Type tipo, string alias = null)
        {
            Tabla objTabla = (Tabla)Activator.CreateInstance(tipo);
            string resultado = "";
            if (!string.IsNullOrEmpty(alias))
            {
                alias = $"{alias}.";
            }
            foreach (var campo in objTabla.Campos)
            {
                resultado += $"{alias}{campo.Nombre},";
            }
            return resultado.Substring(0, resultado.Length - 1);
        }

        /// <summary>
        /// Writes a value as SQL literal text, choosing the format by a type-name string compared
        /// case-insensitively. When the name starts with "nullable" and a base name is given, the
        /// base name is used instead. Examples: O'Brien becomes 'O''Brien', true becomes 1, and a
        /// decimal 12.5 becomes 12.5. Names not listed throw.
        /// </summary>
        public static string ObtenerValorStrPorTipo(object valor, string tipoColumna, string tipoColumnaBase = null, bool esSqlite = false)
        {
            if (tipoColumna.ToLower().StartsWith("nullable") && tipoColumnaBase != null)
            {
                tipoColumna = tipoColumnaBase;
            }
            switch (tipoColumna.ToLower())
            {
                case "string":
                case "guid":
                    {
                        return $"'{BDHelper.CorregirComillasQuery(Convert.ToString(valor))}'";
                    }
                case "int32":
                case "int16":
                case "byte":
                case "boolean":
                    {
                        // Booleans go through Convert.ToInt32, so true is written as 1 and false
                        // as 0, matching a bit column.
                        return $"{Convert.ToInt32(valor)}";
                    }
                case "float":
                case "decimal":
                    {
                        // InvariantCulture keeps the decimal point a dot on every machine; a
                        // comma-decimal culture would otherwise split the value into two list
                        // items.
                        return $"{Convert.ToDecimal(valor).ToString(CultureInfo.InvariantCulture)}";
                    }
                case "datetime":
                    {
                        // MinValue and MaxValue fall outside the SQL Server datetime range, so
                        // both are written as '1753-01-01 00:00:00.000'. The cast expects valor to
                        // be a boxed DateTime.
                        if (((DateTime)valor) == DateTime.MinValue || ((DateTime)valor) == DateTime.MaxValue)
                        {
                            valor = BDHelper.MinFechaBD;
                        }
                        return $"'{Convert.ToDateTime(valor).ToString("yyyy-MM-dd HH:mm:ss.fff")}'";
                    }
                case "date":
                    {
                        if (((DateTime)valor) == DateTime.MinValue || ((DateTime)valor) == DateTime.MaxValue)
                        {
                            valor = BDHelper.MinFechaBD;
                        }
                        return $"'{Convert.ToDateTime(valor).ToString("yyyy-MM-dd")}'";
                    }
                case "binary":
                    {
                        if (!(valor is DBNull))
                        {
                            // Each byte becomes two uppercase hex digits after 0x; for example,
                            // bytes 0x0A and 0xFF become 0x0AFF. A DBNull value becomes the null
                            // keyword instead.
                            string hexString = "0x" + string.Concat(((byte[])valor).Select(b => b.ToString("X2")));
                            return hexString;
                        }
                        else
                        {
                            return "null";
                        }
                    }
                case "int64":
                    {
                        var resultado = Convert.ToInt64(valor);
                        return $"{resultado.ToString()}";
                    }
                case "byte[]":
                    {
                        // SQL Server gets a hex literal, and null or DBNull becomes the empty
                        // binary 0x. SQLite gets the bytes as a quoted Base64 string, and null
                        // becomes ''.
                        if (!esSqlite)
                        {
                            if (valor != null && !(valor is DBNull))
                            {
                                string hexString = "0x" + string.Concat(((byte[])valor).Select(b => b.ToString("X2")));
                                return hexString;
                            }
                            else
                            {
                                return "0x";
                            }
                        }
                        else
                        {
                            if (valor != null && !(valor is DBNull))
                            {
                                var base64 = Convert.ToBase64String((byte[])valor);
                                return $"'{base64}'";
                            }
                            else
                            {
                                return $"'{string.Empty}'";
                            }
                        }
                    }

            }
            throw new Exception(string.Format("Tipo de dato {0} no registrado en sincronizador manager", tipoColumna));
        }
        /// <summary>
        /// Typed wrapper over the conversion below; the cast requires the returned object to be of
        /// type T.
        /// </summary>
        public static T ObtenerValorPorTipo<T>(object valor)
        {
            return (T)ObtenerValorPorTipo(valor, typeof(T));
        }
        /// <summary>
        /// Converts a database cell to the given CLR type by matching on the type's name. Nullable
        /// types have the name "Nullable`1", so they miss the switch and are handled afterwards
        /// using the underlying type's name. For non-nullable types, DBNull gives "" for string and
        /// Guid.Empty for Guid, and makes Convert throw for most number types.
        /// </summary>
        public static object ObtenerValorPorTipo(object valor, Type tipo)
        {

            var nombreTipo = tipo.Name;
            var nombreTipoBase = tipo.Name;
            if (tipo.Name.ToLower().StartsWith("nullable"))
            {
                nombreTipoBase = Nullable.GetUnderlyingType(tipo).Name;
            }
            switch (nombreTipo.ToLower())
            {
                case "string":
                    {
                        return Convert.ToString(valor);
                    }
                case "guid":
                    {
                        string valorstr = Convert.ToString(valor);
                        if (!string.IsNullOrEmpty(valorstr))
                        {
                            return Guid.Parse(valorstr);
                        }
                        else
                        {
                            return Guid.Empty;
                        }
                    }
                case "int32":
                    {
                        return Convert.ToInt32(valor);
                    }
                case "int16":
                    {
                        return Convert.ToInt16(valor);
                    }
                case "int64":
                    {
                        return Convert.ToInt64(valor);
                    }
                case "byte":
                    {
                        return Convert.ToByte(valor);
                    }
                case "boolean":
                    {
                        // Any stored number other than 1, such as 0 or 2, reads as false.
                        return Convert.ToInt32(valor) == 1;
                    }
                case "float":
                case "decimal":
                    {
                        return Convert.ToDecimal(valor, CultureInfo.InvariantCulture);
                    }
                case "double":
                    {
                        return Convert.ToDouble(valor, CultureInfo.InvariantCulture);
                    }
                // DBNull in a datetime cell breaks out of the switch and reaches the DBNull check
                // below, which returns null. A DBNull in a date cell goes to Convert and throws.
                case "datetime":
                    {
                        if (!(valor is DBNull))
                        {
                            return Convert.ToDateTime(valor);
                        }
                        break;
                    }
                case "date":
                    {
                        return Convert.ToDateTime(valor).Date;
                    }
                case "binary":
                case "byte[]":
                case "varbinary":
                    {
                        return ObjectToByteArray(valor);
                    }
            }

            // From here on, only types the switch did not return for are handled: DBNull gives
            // null. Nullable decimal and byte use Convert. Nullable int, short, long, DateTime and
            // Guid go through the nullable type's TypeDescriptor converter. Any other type, such
            // as bool? or double?, falls to the final null.
            if (valor is DBNull)
            {
                return null;
            }
            else
            {
                if (nombreTipo.ToLower().StartsWith("null"))
                {
                    if (nombreTipoBase != null && nombreTipoBase.ToLower().StartsWith("decimal"))
                    {
                        if (valor == null)
                        {
                            return TypeDescriptor.GetConverter(typeof(decimal?)).ConvertFrom(valor);
                        }
                        return Convert.ToDecimal(valor, CultureInfo.InvariantCulture);
                    }
                    else if (nombreTipoBase != null && nombreTipoBase.ToLower().StartsWith("byte"))
                    {
                        if (valor == null)
                        {
                            return TypeDescriptor.GetConverter(typeof(byte?)).ConvertFrom(valor);
                        }
                        return Convert.ToByte(valor, CultureInfo.InvariantCulture);
                    }
                    else if (nombreTipoBase != null && nombreTipoBase.ToLower().StartsWith("int32"))
                    {
                        return TypeDescriptor.GetConverter(typeof(int?)).ConvertFrom(valor);
                    }
                    else if (nombreTipoBase != null && nombreTipoBase.ToLower().StartsWith("int16"))
                    {
                        return TypeDescriptor.GetConverter(typeof(short?)).ConvertFrom(valor);
                    }
                    else if (nombreTipoBase != null && nombreTipoBase.ToLower().StartsWith("int64"))
                    {
                        return TypeDescriptor.GetConverter(typeof(long?)).ConvertFrom(valor);
                    }
                    else if (nombreTipoBase != null && nombreTipoBase.ToLower().StartsWith("datetime"))
                    {
                        return TypeDescriptor.GetConverter(typeof(DateTime?)).ConvertFrom(valor);
                    }
                    else if (nombreTipoBase != null && nombreTipoBase.ToLower().StartsWith("guid"))
                    {
                        return TypeDescriptor.GetConverter(typeof(Guid?)).ConvertFrom(valor);
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Starts a new independent TransactionScope, read-uncommitted by default with a two-minute
        /// timeout. The caller owns the scope and must Complete and Dispose it; without Complete,
        /// the work is rolled back.
        /// </summary>
        private static TransactionScope ObtenerTran(System.Transactions.IsolationLevel isolevel = System.Transactions.IsolationLevel.ReadUncommitted, int minutosTimeout = 2)
        {
            TransactionScope scope = new TransactionScope(TransactionScopeOption.RequiresNew,
                new TransactionOptions()
                {
                    IsolationLevel = isolevel,
                    Timeout = System.TimeSpan.FromMinutes(minutosTimeout)
                }
            );
            return scope;
        }

        /// <summary>
        /// Null and DBNull become null; any other value must already be a byte[], or the cast
        /// throws InvalidCastException.
        /// </summary>
        static byte[] ObjectToByteArray(object obj)
        {
            if (obj == null || obj is DBNull)
                return null;

            return (byte[])obj;
        }

        /// <summary>
        /// First cell of the first row as an int, or null when there are no rows. A DBNull or
        /// non-numeric cell makes Convert throw.
        /// </summary>
        public static int? ConsultarInt(BDConfig bDConfig, string consulta)
        {
            int? regresar = null;
            var table = ScriptManager.Consultar(consulta, bDConfig.ObtenerConexion(), bDConfig.Timeout);
            if (table.Rows.Count > 0)
            {
                regresar = Convert.ToInt32(table.Rows[0][0]);
            }
            return regresar;
        }
        #endregion

        #region Eliminación
        /// <summary>
        /// Deletes by a column literally named id from the table named after T. The condition is
        /// built here and passed to EliminarPorCondicion.
        /// </summary>
        public static bool EliminarPorId<T>(BDConfig bDConfig, int id) where T : Tabla
        {
            return BDHelper.EliminarPorCondicion<T>(bDConfig,$" id = {id} ");
        }
        public static bool EliminarPorGuid<T>(BDConfig bDConfig, Guid guid) where T : Tabla
        {
            return BDHelper.EliminarPorCondicion<T>(bDConfig, $" guid = '{guid}' ");
        }
        /// <summary>
        /// Returns true whenever ScriptManager.Ejecutar returns zero or more. A condition that
        /// matches no rows still counts as success if Ejecutar reports 0.
        /// </summary>
        public static bool EliminarPorCondicion<T>(BDConfig bDConfig, string condicion) where T : Tabla
        {
            var query = ObtenerQueryEliminarPorCondicion<T>(condicion);
            return ScriptManager.Ejecutar(query, bDConfig) >= 0;
        }
        /// <summary>
        /// The table name comes from typeof(T).Name, not from a Tabla instance, and condicion is
        /// inserted as written.
        /// </summary>
        public static string ObtenerQueryEliminarPorCondicion<T>(string condicion) where T : Tabla
        {
            string sqlDelete = $@"                     
                  delete from {typeof(T).Name} where  {condicion}
                ";
            return sqlDelete;
        }
        /// <summary>
        /// Deletes the given rows by index value, using the first row's table name and CampoIndice
        /// for all of them. Ids are sent in "in (...)" lists. The check sumPorFila &gt; 200 flushes
        /// at 201 ids, so 450 rows go out as batches of 201, 201 and 48. Returns the number of ids
        /// sent, 0 for a null or empty list, or -1 after logging any error.
        /// </summary>
        public static int Eliminar<T>(BDConfig bdCfg, List<T> filasTabla) where T : Tabla
        {
            int totalFilasActualizadas = 0;
            if (filasTabla != null && filasTabla.Count > 0)
            {
                string nombreTabla = filasTabla[0].Nombre;
                var campoIndice = filasTabla[0].CampoIndice;
                try
                {
                    if (campoIndice == null)
                    {
                        throw new ValidationException("No se especificcó el campo indice para la tabla '" + nombreTabla + "'");
                    }
                    string bloqueDelete = $" delete from {nombreTabla} where {campoIndice.Nombre} in (";

                    string query = bloqueDelete;
                    int sumPorFila = 0;
                    foreach (var fila in filasTabla)
                    {

                        // Int ids are written bare and Guid ids quoted. Any other index type, long
                        // included, throws a ValidationException that the catch turns into -1.
                        // Batches already executed stay deleted.
                        if (campoIndice.Tipo == typeof(int))
                        {
                            query += $"{((Campo<int>)fila.CampoIndice).Valor},";
                        }
                        else if (campoIndice.Tipo == typeof(Guid))
                        {
                            query += $"'{((Campo<Guid>)fila.CampoIndice).Valor}',";
                        }
                        else
                        {
                            throw new ValidationException($"Tipo de campo {campoIndice.Tipo} no registrado para indice en función eliminar");
                        }
                        sumPorFila++;
                        if (sumPorFila > 200)
                        {
                            // RUComa swaps the trailing comma for the closing parenthesis, so the
                            // text ends as "in (1,2,3)".
                            ScriptManager.Ejecutar(RUComa(query, ")"), bdCfg.ObtenerConexion(), bdCfg.Timeout);
                            totalFilasActualizadas += sumPorFila;
                            sumPorFila = 0;
                            query = bloqueDelete;
                        }
                    }
                    if (sumPorFila > 0)
                    {
                        ScriptManager.Ejecutar(RUComa(query, ")"), bdCfg.ObtenerConexion(), bdCfg.Timeout);
                        totalFilasActualizadas += sumPorFila;
                    }
                }
                catch (Exception ex)
                {
                    log.Error("Error al tratar de eliminar las filas de la tabla '" + nombreTabla + "'", ex);
                    return -1;
                }
            }
            return totalFilasActualizadas;
        }

        /// <summary>
        /// Deletes the rows matching every given field, joined with and, with each value written by
        /// ValorStrSql(false). Returns false after logging any failure.
        /// </summary>
        public static bool EliminarPorValoresCampos<T>(BDConfig bDConfig, T tabla, List<Campo> campos) where T : Tabla
        {
            string nombreTabla = tabla.Nombre;

            try
            {
                string delete = " delete from " + nombreTabla + " where ";
                int c = 0;
                foreach (var campo in campos)
                {
                    delete += $" {(c > 0 ? "and" : "")} {campo.Nombre}={campo.ValorStrSql(false)}";
                    c++;
                }
                ScriptManager.Ejecutar(delete, bDConfig.ObtenerConexion(), bDConfig.Timeout);
                return true;
            }
            catch (Exception ex)
            {
                log.Error("Error al tratar de eliminar registro en tabla '" + nombreTabla + "'", ex);
                return false;
            }
        }

        /// <summary>
        /// Drops the last character, which callers make sure is a comma, and appends concatFinal.
        /// For example, "1,2," with ")" becomes "1,2)". Null or empty input gives an empty string.
        /// </summary>
        private static string RUComa(string query, string concatFinal = null)
        {
            if (!string.IsNullOrEmpty(query))
            {
                return query.Substring(0, query.Length - 1) + concatFinal;
            }
            return string.Empty;
        }
        #endregion

        #region Insercion
        /// <summary>
        /// Joins one insert statement per row and runs them together. A batch is flushed once count
        /// exceeds maxFilasPorQuery, so with the default 200 each batch holds 201 statements.
        /// Returns true unless Ejecutar throws, in which case earlier batches stay inserted.
        /// </summary>
        public static bool Insertar<T>(BDConfig bdCfg, List<T> filas, int maxFilasPorQuery = 200) where T : Tabla
        {
            int count = 0;
            string queryConjunto = string.Empty;
            int totalFilas = 0;
            foreach (var filaTabla in filas)
            {
                queryConjunto += ObtenerQueryInsert(filaTabla);
                count++;
                if (count > maxFilasPorQuery)
                {
                    ScriptManager.Ejecutar(queryConjunto, bdCfg.ObtenerConexion(), bdCfg.Timeout);
                    totalFilas += count;
                    count = 0;
                    queryConjunto = string.Empty;
                }
            }
            if (count > 0)
            {
                ScriptManager.Ejecutar(queryConjunto, bdCfg.ObtenerConexion(), bdCfg.Timeout);
                totalFilas += count;
            }
            Console.WriteLine($"filas insertadas = {totalFilas}");
            return true;
        }
        public static T Insertar<T>(BDConfig bdCfg, T tabla) where T : Tabla
        {
            string queryInsert = ObtenerQueryInsert(tabla) + "  select @@IDENTITY ";

            var campoIndice = tabla.CampoIndice;
            if (campoIndice == null)
            {
                throw new ValidationException("No se especificó el campo indice en  función insertar en tabla '" + tabla.Nombre + "'");


            }

            var dt = ScriptManager.Consultar(queryInsert, bdCfg);
            if (dt.Rows.Count > 0)
            {
                // The returned value is converted to match the index type: int, Guid or long. Any
                // other type throws a ValidationException after the row has already been inserted.
                if (campoIndice.EsIdentity)
                {
                    if (campoIndice.Tipo == typeof(int))
                    {
                        tabla.EstablecerValorCampo<int>(campoIndice.Nombre, Convert.ToInt32(dt.Rows[0][0]));
                    }
                    else if (campoIndice.Tipo == typeof(Guid))
                    {
                        tabla.EstablecerValorCampo<Guid>(campoIndice.Nombre, Guid.Parse(dt.Rows[0][0].ToString()));
                    }
                    else if (campoIndice.Tipo == typeof(long))
                    {
                        tabla.EstablecerValorCampo<long>(campoIndice.Nombre, Convert.ToInt64(dt.Rows[0][0]));
                    }
                    else if (campoIndice.Tipo == typeof(long))
                    {
                        tabla.EstablecerValorCampo<long>(campoIndice.Nombre, Convert.ToInt64(dt.Rows[0][0]));
                    }
                    else
                    {
                        throw new ValidationException($"Campo indice de tipo '{campoIndice.Tipo.Name}' inválido para función insertar en tabla '{tabla.Nombre}'");
                    }
                }
                return tabla;
            }
            else
            {
                throw new ValidationException("El query de insert para la tabla '" + tabla.Nombre + "' no arrojó ningún resultado");
            }
        }

        /// <summary>
        /// Insert text for SQL Server that leaves out identity fields from both lists, so the
        /// server assigns them. Each value gets ValorCollate() appended. The xxcomaxx token is
        /// replaced with a comma and newline; Trim then removes the final newline so RUComa can
        /// drop the final comma. For example, Id (identity), Nombre and Activo give "(Nombre,
        /// Activo) VALUES ('Ana', 1)".
        /// </summary>
        public static string ObtenerQueryInsert<T>(T tabla) where T : Tabla
        {
            return $@"
                    INSERT INTO [dbo].[{tabla.Nombre}]
                               (
                                {new Func<string>(() =>
                                    {
                                        string fieldNames = string.Empty;
                                        foreach (var campo in tabla.Campos)
                                        {
                                            if (!campo.EsIdentity)
                                            {
                                                fieldNames += campo.Nombre + "xxcomaxx";
                                            }
                                        }
                                        fieldNames = fieldNames.Replace("xxcomaxx", "," + Environment.NewLine);
                                        return RUComa(fieldNames.Trim());
                                    }).Invoke()}
                                )
                         VALUES
                               (
                                {new Func<string>(() =>
                                    {
                                        string valFields = string.Empty;
                                        foreach (var campo in tabla.Campos)
                                        {
                                            if (!campo.EsIdentity)
                                            {
                                                valFields += campo.ValorStrSql(false) + campo.ValorCollate() + "xxcomaxx";
                                            }
                                        }
                                        valFields = valFields.Replace("xxcomaxx", "," + Environment.NewLine);
                                        return RUComa(valFields.Trim());
                                    }).Invoke()}
                        )
                        
                       
                    ";
        }
        /// <summary>
        /// Update text where the where clause is chosen in this order: a non-empty condicion
        /// string, then camposCondicion joined with and, then the index field, or [Guid] when
        /// porGuid is set. The set list skips index fields. For example, index Id=7 and field
        /// Nombre='Ana' give "update [dbo].[T] set Nombre='Ana' where Id = 7".
        /// </summary>
        public static string ObtenerQueryUpdate<T>(T tabla, List<Campo> camposActualizar = null, List<Campo> camposCondicion = null, bool porGuid = false, string condicion = null) where T : Tabla
        {
            string cond = string.Empty;

            List<Campo> camposActualizarQuery = null;

            if (!string.IsNullOrEmpty(condicion))
            {
                cond = condicion;
            }
            else if (camposCondicion == null || camposCondicion.Count < 1)
            {
                if (!porGuid)
                {
                    // This path needs tabla.CampoIndice to be set; when it is null, reading Nombre
                    // throws a NullReferenceException.
                    cond = $" {tabla.CampoIndice.Nombre} = " + tabla.CampoIndice.ValorStrSql(false);
                }
                else
                {
                    cond = $" [Guid] = '{tabla.ObtenerValorCampo<Guid>("Guid")}'";
                }
            }
            else
            {
                int c = 0;
                foreach (var campo in camposCondicion)
                {
                    cond += $"{(c > 0 ? " and " : "")} {campo.Nombre} = {campo.ValorStrSql(false)}";
                    c++;
                }
            }
            if (camposActualizar == null)
            {
                camposActualizarQuery = tabla.Campos;
            }
            else
            {
                camposActualizarQuery = camposActualizar;
            }
            return $@"
                    update [dbo].[{tabla.Nombre}]
                        set 
                               
                                {new Func<string>(() =>
                                    {
                                        string valFields = string.Empty;
                                        foreach (var campo in camposActualizarQuery)
                                        {
                                            if (!campo.EsIndice)
                                            {
                                                valFields += campo.Nombre + "=" + campo.ValorStrSql(false) + "xxcomaxx";
                                            }
                                        }
                                        valFields = valFields.Replace("xxcomaxx", "," + Environment.NewLine);
                                        return RUComa(valFields.Trim());
                                    }).Invoke()}
                           where  {cond}                                                                                                     
                    ";
        }
        /// <summary>
        /// Builds and runs one update, returning true when Ejecutar returns zero or more. On
        /// failure, the error is logged with the query text, which is still empty if building the
        /// text itself failed, and false is returned.
        /// </summary>
        public static bool Actualizar<T>(BDConfig bdCfg, T tabla, List<Campo> camposActualizar = null, List<Campo> camposCondicion = null, bool porGuid = false, string condicion = null) where T : Tabla
        {
            string query = string.Empty;
            try
            {
                query = ObtenerQueryUpdate(tabla, camposActualizar, camposCondicion, porGuid, condicion);
                return ScriptManager.Ejecutar(query, bdCfg) >= 0;
            }
            catch (Exception ex)
            {
                log.Error("Error al ejecutar actualizar en tabla " + tabla.Nombre + ":" + query, ex);
                return false;
            }

        }
        /// <summary>
        /// Actualiza el registro de la tabla con la condición dada
        /// </summary>
        /// <param name="bdCfg">Configuración de la BD</param>
        /// <param name="tabla">Registro a actualizar</param>
        /// <param name="camposActualizar">Campos a actualizar, si es nulo se actualizan todos los campos de la tabla</param>
        /// <param name="where">Condición del WHERE, si es nula se actualiza por el campo índice</param>
        /// <param name="excluirCamposDesconocidos">Indica si se quitan de los campos a actualizar los que no son de la tabla</param>
        /// <returns></returns>
        public static bool Actualizar(BDConfig bdCfg, Tabla tabla, List<Campo> camposActualizar, string where, bool excluirCamposDesconocidos)
        {
            // Keeps only fields whose names exist on the table, compared case-insensitively, so
            // fields from another source can be passed in.
            if (camposActualizar != null && excluirCamposDesconocidos)
            {
                camposActualizar = camposActualizar.Where(item => tabla.Campos.Any(campo => campo.Nombre.ToLower() == item.Nombre.ToLower())).ToList();
            }
            // where is passed as condicion, so it takes precedence over the index; a null or empty
            // where falls back to the index field.
            return Actualizar<Tabla>(bdCfg, tabla, camposActualizar, null, false, where);
        }

        /// <summary>
        /// Actualiza el registro de la tabla por su llave
        /// </summary>
        /// <param name="bdCfg">Configuración de la BD</param>
        /// <param name="tabla">Registro a actualizar</param>
        /// <param name="camposActualizacion">Campos a actualizar, si es nulo se actualizan todos los campos de la tabla</param>
        /// <param name="camposIgnorados">Campos que no se actualizan</param>
        /// <param name="pk_autonumerico">Indica si la llave es el campo índice autonumérico (Id); si no, se actualiza por el Guid</param>
        /// <returns></returns>
        public static bool Actualizar(BDConfig bdCfg, Tabla tabla, List<Campo> camposActualizacion, List<Campo> camposIgnorados, bool pk_autonumerico)
        {
            // Starts from the requested fields, or all of them, and removes the ignored names
            // case-insensitively. A false pk_autonumerico makes the update use [Guid] as the key.
            List<Campo> campos = camposActualizacion ?? tabla.Campos;
            if (camposIgnorados != null)
            {
                campos = campos.Where(item => !camposIgnorados.Any(campo => campo.Nombre.ToLower() == item.Nombre.ToLower())).ToList();
            }
            return Actualizar<Tabla>(bdCfg, tabla, campos, null, !pk_autonumerico);
        }

        /// <summary>
        /// Actualiza todos los campos del registro de la tabla por su campo índice
        /// </summary>
        /// <param name="bdCfg">Configuración de la BD</param>
        /// <param name="tabla">Registro a actualizar</param>
        /// <param name="guardarAuditoria">Indica si se deja en el log la consulta de actualización ejecutada</param>
        /// <param name="actualizarCampoIdSync">Indica si también se actualiza el Guid (id de sincronización) del registro</param>
        /// <returns></returns>
        public static bool Actualizar(BDConfig bdCfg, Tabla tabla, bool guardarAuditoria = false, bool actualizarCampoIdSync = false)
        {
            // The Guid column is left out of the set list unless actualizarCampoIdSync is true.
            // With guardarAuditoria, the query text is rebuilt and logged after running, whether
            // or not the update succeeded.
            List<Campo> campos = actualizarCampoIdSync ? tabla.Campos : tabla.Campos.Where(item => item.Nombre.ToLower() != "guid").ToList();
            bool resultado = Actualizar<Tabla>(bdCfg, tabla, campos, null, false);
            if (guardarAuditoria)
            {
                log.Info("Auditoría: actualización en tabla " + tabla.Nombre + ":" + ObtenerQueryUpdate(tabla, campos));
            }
            return resultado;
        }
        /// <summary>
        /// Batched update of many rows, each keyed by its index or by [Guid], using the same
        /// 201-per-batch flushing as the batched Insertar. Returns true unless Ejecutar throws.
        /// </summary>
        public static bool Actualizar<T>(BDConfig bdCfg, List<T> filas, bool porGuid = false, int maxFilasPorQuery = 200) where T : Tabla
        {
            int count = 0;
            string queryConjunto = string.Empty;
            int totalFilas = 0;
            foreach (var filaTabla in filas)
            {
                queryConjunto += ObtenerQueryUpdate(filaTabla, null, null, porGuid);
                count++;
                if (count > maxFilasPorQuery)
                {
                    ScriptManager.Ejecutar(queryConjunto, bdCfg.ObtenerConexion(), bdCfg.Timeout);
                    totalFilas += count;
                    count = 0;
                    queryConjunto = string.Empty;
                }
            }
            if (count > 0)
            {
                ScriptManager.Ejecutar(queryConjunto, bdCfg.ObtenerConexion(), bdCfg.Timeout);
                totalFilas += count;
            }
            Console.WriteLine($"filas actualizadas = {totalFilas}");
            return true;
        }
        #endregion

        /// <summary>
        /// Current local time as a quoted SQL datetime literal, for example '2000-01-31
        /// 13:05:00.000' in shape.
        /// </summary>
        public static string FechaSQLActualComillas()
        {
            return FechaSQL(DateTime.Now, true);
        }
        /// <summary>
        /// Formats with milliseconds, or date only when sinHora is set. A null date becomes
        /// 1753-01-01, and comillas wraps the result in single quotes.
        /// </summary>
        public static string FechaSQL(DateTime? fecha, bool comillas = false, bool sinHora = false)
        {
            string fechaStr = string.Empty;
            string formato = "yyyy-MM-dd HH:mm:ss.fff";
            if (sinHora)
            {
                formato = "yyyy-MM-dd";
            }

            if (fecha != null)
            {
                fechaStr = fecha.Value.ToString(formato);
            }
            else
            {
                fechaStr = MinFechaBD.ToString(formato);
            }
            if (comillas)
            {
                return "'" + fechaStr + "'";
            }
            return fechaStr;
        }
        /// <summary>
        /// Doubles every single quote so the text can sit inside a SQL string literal; null becomes
        /// an empty string.
        /// </summary>
        public static string CorregirComillasQuery(string texto)
        {
            return (texto ?? "").Replace("'", "''");
        }

        /// <summary>
        /// Creates a T and fills every property whose name matches a field, or a custom function,
        /// case-insensitively. A custom function takes priority and receives the property name.
        /// Otherwise, the field's generic ObtenerValor is called by reflection. Read-only
        /// properties are skipped.
        /// </summary>
        public static T Mapear<T>(Tabla tabla, TupleList<string, Func<string, object>> funcsEstablecerPropiedad = null) where T : new()
        {
            T instancia = new T();
            Type tipo = instancia.GetType();
            PropertyInfo[] properties = tipo.GetProperties();
            foreach (var prop in properties)
            {
                if (tabla.Campos.Any(item => item.Nombre.ToLower() == prop.Name.ToLower()) || (funcsEstablecerPropiedad != null && funcsEstablecerPropiedad.Any(item => item.Item1.ToLower() == prop.Name.ToLower())))
                {
                    object valor = null;
                    Func<string, object> fnc = null;
                    if (funcsEstablecerPropiedad != null)
                    {
                        fnc = funcsEstablecerPropiedad.Where(item => item.Item1.ToLower() == prop.Name.ToLower()).Select(items => items.Item2).FirstOrDefault();
                    }

                    if (fnc == null)
                    {
                        var campo = tabla.Campos.Where(item => item.Nombre.ToLower() == prop.Name.ToLower()).FirstOrDefault();
                        if (campo == null)
                        {
                            throw new Exception("Campo no encontrado para la propiedad " + prop.Name);
                        }
                        valor = campo.GetType().GetMethod("ObtenerValor").MakeGenericMethod(campo.Tipo).Invoke(campo, null);

                    }
                    else
                    {
                        valor = fnc(prop.Name);
                    }

                    if (prop.CanWrite)
                    {

                        prop.SetValue(instancia, valor);
                    }


                }
            }
            return instancia;
        }

        /// <summary>
        /// Maps every row of dt onto a new T through MapearPorFila, sharing one field list for all
        /// rows.
        /// </summary>
        public static List<T> MapearPorTabla<T>(DataTable dt, Tabla tabla, List<Campo> campos = null, TupleList<string, Func<string, DataRow, object>> funcsEstablecerPropiedad = null) where T : new()
        {
            if (campos == null)
            {
                campos = tabla.Campos;
            }
            List<T> resultados = new List<T>();
            foreach (var row in dt.Rows)
            {
                var obj = (DataRow)row;
                var item = BDHelper.MapearPorFila<T>(obj, tabla, campos, funcsEstablecerPropiedad);
                resultados.Add(item);
            }
            return resultados;
        }
        /// <summary>
        /// Sets each matching property of a new T from the row. A custom function receives the
        /// property name and the row. Otherwise, the field's column must exist in the DataTable or
        /// an exception is thrown.
        /// </summary>
        public static T MapearPorFila<T>(DataRow fila, Tabla tabla, List<Campo> campos = null, TupleList<string, Func<string, DataRow, object>> funcsEstablecerPropiedad = null) where T : new()
        {
            if (campos == null)
            {
                campos = tabla.Campos;
            }
            T instancia = new T();
            Type tipo = instancia.GetType();
            PropertyInfo[] properties = tipo.GetProperties();
            var columnCollection = fila.Table.Columns;

            foreach (var prop in properties)
            {
                if (campos.Any(item => item.Nombre.ToLower() == prop.Name.ToLower()) || (funcsEstablecerPropiedad != null && funcsEstablecerPropiedad.Any(item => item.Item1.ToLower() == prop.Name.ToLower())))
                {

                    object valor = null;
                    Func<string, DataRow, object> fnc = null;
                    if (funcsEstablecerPropiedad != null && funcsEstablecerPropiedad.Count > 0)
                    {
                        fnc = funcsEstablecerPropiedad.Where(item => item.Item1.ToLower() == prop.Name.ToLower()).Select(items => items.Item2).FirstOrDefault();
                    }
                    if (fnc == null)
                    {
                        var campo = campos.Where(item => item.Nombre.ToLower() == prop.Name.ToLower()).FirstOrDefault();
                        if (campo == null)
                        {
                            throw new Exception("Campo no encontrado para la propiedad " + prop.Name);
                        }
                        if (!columnCollection.Contains(campo.Nombre))
                        {
                            throw new Exception($"Campo no encontrado el campo de la tabla especificada '" + campo.Nombre + "' en el datatable");
                        }
                        // The converted cell is stored into the shared Campo object and then read
                        // back, so the passed fields keep the last mapped row's values once the
                        // loop ends.
                        campo.GetType().GetMethod("EstablecerValor").MakeGenericMethod(campo.Tipo).Invoke(campo, new object[] { ObtenerValorPorTipo(fila[campo.Nombre], campo.Tipo) });
                        valor = campo.GetType().GetMethod("ObtenerValor").MakeGenericMethod(campo.Tipo).Invoke(campo, null);

                    }
                    else
                    {
                        valor = fnc(prop.Name, fila);
                    }

                    prop.SetValue(instancia, valor);


                }
            }
            return instancia;
        }

        /// <summary>
        /// Copies public property values from any object into the table's fields by trimmed,
        /// case-insensitive name; fields without a matching property are skipped.
        /// FechaActualizacion is stamped with DateTime.Now first, so a FechaActualizacion property
        /// or override replaces the stamp. Overrides in propiedadesEspecificas win over properties,
        /// and a null override value takes its type from the object's property.
        /// </summary>
        public static T EstablecerValoresCampos<T>(object objeto, T tabla, TupleList<string, object> propiedadesEspecificas = null) where T : Tabla, new()
        {
            if (tabla.Campos.Any(item => item.Nombre.ToLower() == "fechaactualizacion" && item.Tipo == typeof(DateTime)))
            {
                tabla.EstablecerValorCampo("FechaActualizacion", DateTime.Now);
            }
            var propsTipo = objeto.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (var prop in tabla.Campos.Select(item => item.Nombre))
            {
                object valor = null;
                Type tipoProp = null;
                var propEspecifica = propiedadesEspecificas?.Where(item => item.Item1.Trim().ToUpper() == prop.Trim().ToUpper()).FirstOrDefault();

                if (propEspecifica != null)
                {
                    valor = propEspecifica.Item2;
                    if (propEspecifica.Item2 != null)
                    {
                        tipoProp = propEspecifica.Item2.GetType();
                    }
                    else
                    {
                        tipoProp = propsTipo.Where(item => item.Name.Trim().ToUpper() == prop.Trim().ToUpper()).FirstOrDefault().PropertyType;
                    }
                }
                else
                {
                    var propInfo = propsTipo.Where(item => item.Name.Trim().ToUpper() == prop.Trim().ToUpper()).FirstOrDefault();
                    if (propInfo != null)
                    {
                        valor = propInfo.GetValue(objeto);
                        tipoProp = (propInfo).PropertyType;
                    }
                    else
                    {
                        continue;
                    }

                }



                try
                {
                    // The generic argument is the source value's type, not the field's, so
                    // EstablecerValorCampo receives the value as the source typed it.
                    tabla.GetType().GetMethod("EstablecerValorCampo").MakeGenericMethod(tipoProp).Invoke(tabla, new object[] { prop, valor });
                }
                catch (Exception ex)
                {
                    // Logs the field, table and value to the console, then throws the exception
                    // on.
                    Console.WriteLine($"Error al establecer el valor al campo '{prop}' de tabla '{tabla}': valor '{valor}': {ex.Message} ");
                    throw ex;
                }


            }

            return tabla;
        }
        /// <summary>
        /// Same copy as EstablecerValoresCampos, but the source is another Tabla: each source
        /// field's value and declared Tipo are written to the field of the same name on
        /// tablaDestino. Overrides take their type from the override value.
        /// </summary>
        public static T1 EstablecerValoresCamposTabla<T, T1>(T tablaOrigen, T1 tablaDestino, TupleList<string, object> propiedadesEspecificas = null) where T : Tabla, new() where T1 : Tabla
        {
            if (tablaDestino.Campos.Any(item => item.Nombre.ToLower() == "fechaactualizacion" && item.Tipo == typeof(DateTime)))
            {
                tablaDestino.EstablecerValorCampo("FechaActualizacion", DateTime.Now);
            }
            foreach (var prop in tablaOrigen.Campos.Select(item => item.Nombre))
            {
                object valor = null;
                Type tipoProp = null;
                var propEspecifica = propiedadesEspecificas?.Where(item => item.Item1.Trim().ToUpper() == prop.Trim().ToUpper()).FirstOrDefault();

                if (propEspecifica != null)
                {
                    valor = propEspecifica.Item2;
                    tipoProp = propEspecifica.Item2.GetType();
                }
                else
                {
                    var campo = tablaOrigen.Campos.Where(item => item.Nombre.Trim().ToUpper() == prop.Trim().ToUpper()).FirstOrDefault();
                    if (campo != null)
                    {
                        tipoProp = campo.Tipo;
                        valor = campo.GetType().GetMethod("ObtenerValor").MakeGenericMethod(campo.Tipo).Invoke(campo, null);
                    }
                    else
                    {
                        continue;
                    }

                }
                tablaDestino.GetType().GetMethod("EstablecerValorCampo").MakeGenericMethod(tipoProp).Invoke(tablaDestino, new object[] { prop, valor });
            }

            return tablaDestino;
        }

        /// <summary>
        /// Maximum FechaActualizacion for the table and condition. An all-null or empty table gives
        /// DBNull, which ConsultarCampo skips, so the result falls back to MinFechaBD.
        /// </summary>
        public static DateTime ObtenerUltimaFechaActualizacion<T>(BDConfig bdCfg, string condicion = "") where T : Tabla, new()
        {
            var ultimaFecha = BDHelper.ConsultarCampo<T, DateTime>(bdCfg, " max(fechaactualizacion) ", condicion);
            if (ultimaFecha.Count > 0)
            {
                return ultimaFecha.First();
            }
            return BDHelper.MinFechaBD;

        }

        /// <summary>
        /// One query returns both the latest FechaActualizacion, defaulting to 1753-01-01 through
        /// isnull, and the row count. An aggregate without group by always yields one row, so
        /// Rows[0] exists.
        /// </summary>
        public static Tuple<DateTime, int> ObtenerUltimaFechaActualizacionConta<T>(BDConfig bdCfg, string condicion = "") where T : Tabla, new()
        {
            string cuerpoFrom = typeof(T).Name ?? "";

            string cond = "1=1";
            if (!string.IsNullOrEmpty(condicion))
            {
                cond = condicion;
            }

            var ultimaFecha = ScriptManager.Consultar($"select isnull(max(fechaactualizacion),'1753-01-01') as maxFecha, count(*) as conta from {cuerpoFrom} where {cond}", bdCfg);
            return new Tuple<DateTime, int>(Convert.ToDateTime(ultimaFecha.Rows[0]["maxFecha"]), Convert.ToInt32(ultimaFecha.Rows[0]["conta"]));


        }

        /// <summary>
        /// Runs any statement text directly through ScriptManager and returns its result.
        /// </summary>
        public static int Ejecutar(BDConfig bdCfg, string consulta)
        {
            return ScriptManager.Ejecutar(consulta, bdCfg);
        }

        /// <summary>
        /// CREATE TABLE text for SQL Server built from a new T. It can be preceded by a drop when
        /// the table exists, and wrapped in an if-not-exists block. The clustered primary key goes
        /// on the first field marked EsIndice, if there is one.
        /// </summary>
        public static string ObtenerQueryCreateTable<T>(bool quitarSiExiste, bool verificarSiNoExiste) where T : Tabla, new()
        {
            string query = string.Empty;
            T instancia = new T();
            if (quitarSiExiste)
            {
                query += $@"
                    if exists((select 0 from information_schema.tables where table_name ='{instancia.Nombre}'))
                    begin
	                     DROP TABLE {instancia.Nombre}
                    end
                ";
            }
            if (verificarSiNoExiste)
            {
                query += "  if not exists((select 0 from information_schema.tables where table_name ='" + instancia.Nombre + @"'))
                    begin
                ";
            }
            query += $"CREATE TABLE [dbo].[{instancia.Nombre}](";
            int conta = 0;
            foreach (var campo in instancia.Campos)
            {
                query += ObtenerQueryCampoCreateTable(campo);
                conta++;
                // A comma follows every column but the last: with three fields, commas come after
                // the first and second.
                if (conta <= instancia.Campos.Count - 1)
                {
                    query += ",";
                }
                query += Environment.NewLine;

            }
            var campoIndice = instancia.Campos.Where(item => item.EsIndice).FirstOrDefault();
            if (campoIndice != null)
            {
                query += $@"
                     CONSTRAINT [PK_{instancia.Nombre}] PRIMARY KEY CLUSTERED 
                    (
	                    [{campoIndice.Nombre}] ASC
                    )
                ";
            }
            query += ")";
            if (verificarSiNoExiste)
            {
                query += @"  
                    end
                ";
            }
            return query;
        }

        /// <summary>
        /// One column definition. The SQL type is TipoBD when set, or derived from the CLR type.
        /// Decimal fields with Longitud 18 and Precision 2 get (18,2), Precision 0 gives (18), and
        /// Longitud 0 adds nothing. Text types with Longitud int.MaxValue get (max). Non-nullable
        /// fields become "NOT NULL" and others "NULL".
        /// </summary>
        private static string ObtenerQueryCampoCreateTable(Campo campo)
        {
            string nullStr = string.Empty;
            string identityStr = string.Empty;
            string principioSqlStr = string.Empty;
            string valorDefaultStr = string.Empty;
            SqlDbType tipoColumna;
            if (campo.TipoBD == null)
            {
                tipoColumna = ObtenerTipoCampoBD(campo.Tipo);
            }
            else
            {
                tipoColumna = campo.TipoBD.Value;
            }
            switch (DescripcionEnum<SqlDbType>(tipoColumna).ToLower())
            {
                case "text":
                case "varchar":
                case "varbinary":
                    {
                        if (campo.Longitud != int.MaxValue)
                        {
                            principioSqlStr = $"({campo.Longitud})";
                        }
                        else
                        {
                            principioSqlStr = "(max)";
                        }
                        break;
                    }
                case "decimal":
                    {
                        if (campo.Longitud > 0)
                        {
                            principioSqlStr += $"({campo.Longitud}";
                            if (campo.Precision > 0)
                            {
                                principioSqlStr += $",{campo.Precision}";
                            }
                            principioSqlStr += ")";
                        }
                        break;
                    }
            }
            if (campo.EsIdentity)
            {
                identityStr = "IDENTITY(1,1)";
            }
            if (!campo.EsNulleable)
            {
                nullStr = "NOT";
            }
            if (!string.IsNullOrEmpty(campo.ValorDefault))
            {
                valorDefaultStr = "default (" + campo.ValorDefault + ")";
            }

            return $"[{campo.Nombre}] [{DescripcionEnum<SqlDbType>(tipoColumna)}]{principioSqlStr} {identityStr} {nullStr} NULL {valorDefaultStr}";

        }

        /// <summary>
        /// Maps a CLR type name to a SqlDbType: string to VarChar, double to Float, and both float
        /// and decimal to Decimal. Names not listed, such as Byte[] or Nullable`1, throw.
        /// </summary>
        private static SqlDbType ObtenerTipoCampoBD(Type tipoColumna)
        {
            switch (tipoColumna.Name.ToLower())
            {
                case "string":
                    {
                        return SqlDbType.VarChar;
                    }
                case "guid":
                    {
                        return SqlDbType.UniqueIdentifier;
                    }
                case "int32":
                    {
                        return SqlDbType.Int;
                    }
                case "int16":
                    {
                        return SqlDbType.SmallInt;
                    }
                case "byte":
                    {
                        return SqlDbType.TinyInt;
                    }
                case "boolean":
                    {
                        return SqlDbType.Bit;
                    }
                case "float":
                case "decimal":
                    {
                        return SqlDbType.Decimal;
                    }
                case "double":
                    {
                        return SqlDbType.Float;
                    }
                case "datetime":
                    {
                        return SqlDbType.DateTime;
                    }
                case "date":
                    {
                        return SqlDbType.Date;
                    }
                case "binary":
                case "varbinary":
                    {
                        return SqlDbType.VarBinary;
                    }
                default:
                    {
                        throw new Exception(string.Format("Tipo de dato {0} no registrado en ObtenerTipoCampoBD ", tipoColumna.Name));
                    }
            }
        }
        /// <summary>
        /// Latest FechaActualizacion, or null. The query filters out a null maximum, so an empty or
        /// all-null table returns zero rows.
        /// </summary>
        public static DateTime? MaxFechaActualizacion<T>(BDConfig bdCfg, string condicion) where T : Tabla, new()
        {


            var dtMax = ScriptManager.Consultar(QueryMaxFechaActualizacion<T>(condicion), bdCfg);
            if (dtMax.Rows.Count > 0)
            {
                foreach (DataRow fila in dtMax.Rows)
                {
                    if (!(fila[0] is DBNull))
                    {
                        return Convert.ToDateTime(fila[0]);
                    }
                }
            }
            return null;
        }
        public static string QueryMaxFechaActualizacion<T>(string condicion = null) where T : Tabla, new()
        {
            string cuerpoFrom = typeof(T).Name ?? "";
            if (string.IsNullOrEmpty(condicion))
            {
                condicion = " 1=1 ";
            }
            return $@"
                        select maxFecha from (
                        select MAX(FechaActualizacion) as maxFecha from {cuerpoFrom} where {condicion}
                        ) as tabla where maxFecha is not null
                    ";
        }
        /// <summary>
        /// Swaps the placeholder tag for the value from Constantes; OcultarContraseniasConexion
        /// does the reverse.
        /// </summary>
        public static string ReemplazarEtiquetaContrasenia(string resultado)
        {
            resultado = resultado.Replace("[PassRENDALORServidor]", Constantes.ObtenerContraseniaRendalorServidor());
            return resultado;
        }
        /// <summary>
        /// Rewrites connection-string keywords for SqlClient on .NET Core. AttachDbFilename becomes
        /// Database, ignoring case. |DataDirectory| becomes the current path with a backslash, with
        /// doubled backslashes collapsed. "Data Source" becomes Server and "Integrated Security"
        /// becomes Trusted_Connection; these two replacements are case-sensitive.
        /// </summary>
        public static string AplicarReplacesDotNetCore(string resultado)
        {
            if (resultado.ToLower().Contains("AttachDbFilename".ToLower()))
            {
                resultado = ReplaceIgnoreCase(resultado, "AttachDbFilename", "Database");

            }
            if (resultado.Contains("|DataDirectory|"))
            {
                resultado = resultado.Replace("|DataDirectory|", UtileriasCore.ObtenerRutaActual() + "\\").Replace("\\\\", "\\");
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
        /// pattern is used as a regular expression, not as literal text. Each match takes its
        /// casing from its first letter: "attachdbfilename" becomes "database", while
        /// "AttachDbFilename" becomes "Database".
        /// </summary>
        public static string ReplaceIgnoreCase(string input, string pattern, string replacement)
        {
            Regex regex = new Regex(pattern, RegexOptions.IgnoreCase);
            return regex.Replace(input, match =>
            {
                if (!char.IsUpper(match.Value[0]))
                {
                    return replacement.ToLowerInvariant();
                }
                else
                {
                    return char.ToUpperInvariant(replacement[0]) + replacement.Substring(1);
                }
            });
        }
        /// <summary>
        /// Replaces the password value from Constantes with the placeholder tag, so connection text
        /// can be shown; null input becomes "[Ninguno]".
        /// </summary>
        public static string OcultarContraseniasConexion(string texto)
        {
            if (texto == null)
            {
                texto = "[Ninguno]";
            }
            texto = texto.Replace(Constantes.ObtenerContraseniaRendalorServidor(), "[PassRENDALORServidor]");
            return texto;
        }

        /// <summary>
        /// Drop-if-exists text, where OBJECT_ID with type 'U' matches only user tables in the dbo
        /// schema.
        /// </summary>
        public static object ObtenerQueryEliminarSiExisteTabla(string nombreTabla)
        {
            return $@"
                IF OBJECT_ID('dbo.{nombreTabla}', 'U') IS NOT NULL 
                  DROP TABLE dbo.{nombreTabla}; 
            ";
        }

        /// <summary>
        /// Adds the column only when sys.columns lacks it for that table, using the same definition
        /// text as ObtenerQueryCampoCreateTable.
        /// </summary>
        public static object ObtenerQuerySiExisteColumnaTabla(string tabla, Campo<decimal> campo)
        {
            return $@"
                if not exists(select * from sys.columns (nolock) where Name = N'{campo.Nombre}' and Object_ID = Object_ID(N'{tabla}'))
                begin
	                alter table {tabla} add {ObtenerQueryCampoCreateTable(campo)}
                end                  
            ";
        }

        /// <summary>
        /// Reads Initial Catalog from the connection string. A string that cannot be parsed, or one
        /// with no catalog, returns nombreDefault.
        /// </summary>
        public static string ObtenerNombreBD(string connectionString, string nombreDefault)
        {
            try
            {
                // Crear un objeto SqlConnectionStringBuilder con la cadena de conexión
                SqlConnectionStringBuilder connectionStringBuilder = new SqlConnectionStringBuilder(connectionString);

                // Obtener el valor del nombre de la base de datos
                if (!string.IsNullOrEmpty(connectionStringBuilder.InitialCatalog))
                {
                    return connectionStringBuilder.InitialCatalog;
                }

            }
            catch
            {

            }
            return nombreDefault;
        }

        /// <summary>
        /// SQLite versions of the statement builders: no [dbo] schema or bracketed names, and
        /// SQLite paging and ifnull in place of top and isnull.
        /// </summary>
        public static class SQLite
        {

            /// <summary>
            /// Unlike the SQL Server insert, every field is listed, identity fields included, and
            /// no collation is appended.
            /// </summary>
            public static string QueryInsert<T>(T tabla) where T : Tabla
            {
                return $@"
                    INSERT INTO {tabla.Nombre}
                               (
                                {new Func<string>(() =>
                                    {
                                        string fieldNames = string.Empty;
                                        foreach (var campo in tabla.Campos)
                                        {

                                            fieldNames += campo.Nombre + "xxcomaxx";


                                        }
                                        fieldNames = fieldNames.Replace("xxcomaxx", "," + Environment.NewLine);
                                        return BDHelper.RUComa(fieldNames.Trim());
                                    }).Invoke()}
                                )
                         VALUES
                               (
                                {new Func<string>(() =>
                                    {
                                        string valFields = string.Empty;
                                        foreach (var campo in tabla.Campos)
                                        {

                                            valFields += campo.ValorStrSql(false) + "xxcomaxx";

                                        }
                                        valFields = valFields.Replace("xxcomaxx", "," + Environment.NewLine);
                                        return BDHelper.RUComa(valFields.Trim());
                                    }).Invoke()}
                        )
                        
                       
                    ";
            }
            /// <summary>
            /// SQLite update keyed by index, [Guid] or camposCondicion. There is no free-text
            /// condicion parameter, and index fields are not removed from the set list.
            /// </summary>
            public static string QueryUpdate<T>(T tabla, List<Campo> camposActualizar = null, List<Campo> camposCondicion = null, bool porGuid = false) where T : Tabla
            {
                string cond = string.Empty;

                List<Campo> camposActualizarQuery = null;

                if (camposCondicion == null || camposCondicion.Count < 1)
                {
                    if (!porGuid)
                    {
                        cond = $" {tabla.CampoIndice.Nombre} = " + tabla.CampoIndice.ValorStrSql(false);
                    }
                    else
                    {
                        cond = $" Guid = '{tabla.ObtenerValorCampo<Guid>("Guid")}'";
                    }
                }
                else
                {
                    int c = 0;
                    foreach (var campo in camposCondicion)
                    {
                        cond += $"{(c > 0 ? " and " : "")} {campo.Nombre} = {campo.ValorStrSql(false)}";
                        c++;
                    }
                }
                if (camposActualizar == null)
                {
                    camposActualizarQuery = tabla.Campos;
                }
                else
                {
                    camposActualizarQuery = camposActualizar;
                }
                return $@"
                    update {tabla.Nombre}
                        set 
                               
                                {new Func<string>(() =>
                                    {
                                        string valFields = string.Empty;
                                        foreach (var campo in camposActualizarQuery)
                                        {
                                           
                                                valFields += campo.Nombre + "=" + campo.ValorStrSql(false) + "xxcomaxx";
                                            
                                        }
                                        valFields = valFields.Replace("xxcomaxx", "," + Environment.NewLine);
                                        return BDHelper.RUComa(valFields.Trim());
                                    }).Invoke()}
                           where  {cond}                                                                                                     
                    ";
            }
            /// <summary>
            /// INSERT OR REPLACE makes SQLite delete any row that conflicts on a primary key or
            /// unique column, such as Guid, before inserting, so one statement covers both insert
            /// and update.
            /// </summary>
            public static string QueryInsertOrUpdate<T>(T tabla) where T : Tabla
            {
                return $@"
                    INSERT OR REPLACE INTO {tabla.Nombre}
                               (
                                {new Func<string>(() =>
                                    {
                                        string fieldNames = string.Empty;
                                        foreach (var campo in tabla.Campos)
                                        {

                                            fieldNames += campo.Nombre + "xxcomaxx";


                                        }
                                        fieldNames = fieldNames.Replace("xxcomaxx", "," + Environment.NewLine);
                                        return BDHelper.RUComa(fieldNames.Trim());
                                    }).Invoke()}
                                )
                         VALUES
                               (
                                {new Func<string>(() =>
                                    {
                                        string valFields = string.Empty;
                                        foreach (var campo in tabla.Campos)
                                        {

                                            valFields += campo.ValorStrSql(true) + "xxcomaxx";

                                        }
                                        valFields = valFields.Replace("xxcomaxx", "," + Environment.NewLine);
                                        return BDHelper.RUComa(valFields.Trim());
                                    }).Invoke()}
                        )
                        
                       
                    ";
            }

            /// <summary>
            /// Logical delete: the row stays in place with Eliminado set to 1, Sincronizado set to
            /// 0, and FechaActualizacion set to the given time, formatted without quotes by
            /// FechaSQL and quoted here.
            /// </summary>
            public static string QueryEliminarLogicoPorGuid<T>(Guid guid, DateTime fechaActualizacion) where T : Tabla, new()
            {
                return $@"
                    update {typeof(T).Name} set Eliminado = 1, FechaActualizacion='{BDHelper.FechaSQL(fechaActualizacion)}', Sincronizado=0 where Guid = '{guid}'";
            }
            /// <summary>
            /// Reuses the SQL Server delete text, which contains nothing specific to SQL Server.
            /// </summary>
            public static string QueryEliminarPorId<T>(int id) where T : Tabla
            {
                return BDHelper.ObtenerQueryEliminarPorCondicion<T>($" Id = {id} ");
            }
            public static string QueryEliminarPorGuid<T>(Guid guid) where T : Tabla
            {
                return BDHelper.ObtenerQueryEliminarPorCondicion<T>($" Guid = '{guid}' ");
            }
            /// <summary>
            /// The esSQLite flag turns the row limit into "limit 1" instead of "top 1".
            /// </summary>
            public static string QueryBuscarPorGuid<T>(T tabla, Guid guid, List<Campo> camposEspecificos = null) where T : Tabla, new()
            {
                return BDHelper.ObtenerQueryPorITabla(1, tabla, camposEspecificos, $"[Guid] = '{guid}'", esSQLite: true);
            }
            public static string BuscarPorId<T>(T tabla, int id) where T : Tabla, new()
            {
                if (tabla.CampoIndice == null)
                {
                    throw new Exception($"No se puede realizar la búsqueda ya que la tabla '{tabla.Nombre}' no cuenta con campo índice o no se especificó");
                }
                return BDHelper.ObtenerQueryPorITabla(1, tabla, null, $"{tabla.CampoIndice.Nombre} = {id}", esSQLite: true);
            }
            /// <summary>
            /// Reads a JSON object whose property values are rows. Property names are ignored, so
            /// {"0":{...},"1":{...}} gives two instances in document order. A non-object element
            /// makes EnumerateObject throw.
            /// </summary>
            public static List<T> ObtenerInstanciasPorDataTable<T>(JsonElement dataSet, T tabla, List<Campo> campos = null) where T : Tabla, new()
            {
                List<T> resultados = new List<T>();
                foreach (var prop in dataSet.EnumerateObject())
                {

                    var item = ObtenerInstanciaPorFila(prop.Value, tabla, campos);
                    resultados.Add(item);
                }
                return resultados;
            }
            /// <summary>
            /// JSON counterpart of the DataRow mapping: it copies the template, optionally narrows
            /// its fields, and sets each field from the property of the same name.
            /// </summary>
            public static T ObtenerInstanciaPorFila<T>(JsonElement fila, T tabla, List<Campo> campos = null) where T : Tabla, new()
            {
                var obj = tabla.Copiar<T>();
                if (campos == null)
                {
                    campos = tabla.Campos.Select(item => item.Copiar()).ToList();
                }
                else
                {
                    obj.Campos = campos.Select(item => item.Copiar()).ToList();
                }
                foreach (var c in campos)
                {
                    object valor = ObtenerValorPorTipo(fila, c.Nombre, c.Tipo);
                    typeof(T).GetMethod("EstablecerValorCampo").MakeGenericMethod(c.Tipo).Invoke(obj, new object[] { c.Nombre, valor });
                }
                return obj;
            }

            /// <summary>
            /// Reads one JSON property as the given type. A missing property or a JSON kind that
            /// does not fit, such as a number stored as a string, throws and is rewrapped with the
            /// field name and type. Booleans must be the numbers 0 or 1. Nullable types reach the
            /// final throw.
            /// </summary>
            public static object ObtenerValorPorTipo(JsonElement fila, string nombreCampo, Type tipo)
            {
                try
                {
                    var nombreTipo = tipo.Name;

                    switch (nombreTipo.ToLower())
                    {
                        case "string":
                            {
                                string valstr = fila.GetProperty(nombreCampo).GetString();

                                return valstr;
                            }
                        case "guid":
                            {
                                string valstr = fila.GetProperty(nombreCampo).GetString();
                                if (!string.IsNullOrEmpty(valstr))
                                {
                                    return Guid.Parse(valstr);
                                }
                                else
                                {
                                    return Guid.Empty;
                                }
                            }
                        case "int32":
                            {
                                var resultadoInt32 = fila.GetProperty(nombreCampo).GetInt32();
                                return resultadoInt32;
                            }
                        case "int16":
                            {
                                var resultadoInt16 = fila.GetProperty(nombreCampo).GetInt16();
                                return resultadoInt16;
                            }
                        case "int64":
                            {
                                var resultadoInt64 = fila.GetProperty(nombreCampo).GetInt64();
                                return resultadoInt64;
                            }
                        case "byte":
                            {
                                var resultadoByte = fila.GetProperty(nombreCampo).GetByte();
                                return resultadoByte;
                            }
                        case "boolean":
                            {
                                return fila.GetProperty(nombreCampo).GetInt32() == 1;
                            }
                        case "float":
                        case "decimal":
                            {
                                return fila.GetProperty(nombreCampo).GetDecimal();
                            }
                        case "double":
                            {
                                return fila.GetProperty(nombreCampo).GetDouble();
                            }
                        // Dates must match "yyyy-MM-dd HH:mm:ss.fff" exactly, so a value without
                        // milliseconds fails. A failed parse prints a message and yields
                        // 1753-01-01 instead of throwing.
                        case "datetime":
                        case "date":
                            {
                                DateTime fecha = MinFechaBD;

                                string valstr = fila.GetProperty(nombreCampo).GetString();
                                if (!DateTime.TryParseExact(valstr, "yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture, DateTimeStyles.None, out fecha))
                                {
                                    Console.WriteLine("NO se pudo obtener el valor de la fecha valstr:'" + valstr + "'");
                                    fecha = MinFechaBD;
                                }
                                return fecha;
                            }
                        case "binary":
                        case "byte[]":
                        case "varbinary":
                            {
                                // The property must hold a Base64 string; the decoded bytes are
                                // passed through ObjectToByteArray unchanged.
                                var resultado = BDHelper.ObjectToByteArray(fila.GetProperty(nombreCampo).GetBytesFromBase64());
                                return resultado;
                            }
                    }
                    throw new Exception(string.Format("Tipo de dato {0} no registrado en sincronizador manager (sqlite)", nombreTipo));
                }
                catch (Exception ex)
                {
                    throw new Exception($"Error al obtener el valor del campo '{nombreCampo}' de tipo '{tipo}': '{ex.Message}'", ex);
                }
            }
            /// <summary>
            /// Builds the select with esSQLite set, so numFilas and offset become a limit clause.
            /// </summary>
            public static string QueryConsultar<T1>(T1 tabla, List<Campo> camposEspecificos = null, string condicion = "", int? numFilas = null, string orden = null, string cuerpoFrom = null, int? offset = null) where T1 : Tabla, new()
            {
                var query = BDHelper.ObtenerQueryPorITabla(numFilas, tabla, camposEspecificos, condicion, orden, cuerpoFrom, true, offset);
                return query;
            }

            /// <summary>
            /// Latest FechaActualizacion, defaulting to 1753-01-01, plus the row count. Only rows
            /// with sincronizado = 1 are counted, except for the table named boton. condicion is
            /// appended directly after the built text, so it must begin with "and"; " and Eliminado
            /// = 0" is one example.
            /// </summary>
            public static string QueryMaxFechaActualizacion<T>(string condicion = null) where T : Tabla, new()
            {
                string cuerpoFrom = typeof(T).Name ?? "";

                string cond = " 1=1 ";
                if (cuerpoFrom.Trim().ToLower() != "boton")//para que do los botones no los verifique por el campo sincronizado.
                {
                    cond += " and sincronizado = 1 ";
                }
                if (!string.IsNullOrEmpty(condicion))
                {
                    cond += condicion;
                }

                return $@"
                        select ifnull(maxFecha,'1753-01-01') as maxFecha, conta  from (
                        select MAX(FechaActualizacion) as maxFecha, count(*) as conta from {cuerpoFrom} where {cond}
                        ) as tabla                        
                    ";
            }


            /// <summary>
            /// SQLite CREATE TABLE with untyped columns, which SQLite allows, and a unique
            /// constraint on the Guid column. "IF NOT EXISTS" goes after CREATE TABLE, the position
            /// SQLite requires.
            /// </summary>
            public static string ObtenerQueryCreateTable<T>(bool verificarSiNoExiste) where T : Tabla, new()
            {
                string query = $"CREATE TABLE ";
                T instancia = new T();

                if (verificarSiNoExiste)
                {
                    query += " IF NOT EXISTS ";
                }
                query += " " + instancia.Nombre + " (";
                int conta = 0;
                foreach (var campo in instancia.Campos)
                {
                    query += campo.Nombre;
                    if (campo.Nombre.ToLower().Trim() == "guid")
                    {
                        query += " unique";
                    }
                    conta++;
                    if (conta <= instancia.Campos.Count - 1)
                    {
                        query += ",";
                    }
                    query += Environment.NewLine;

                }
                query += ")";
                return query;
            }
        }
    }
}
