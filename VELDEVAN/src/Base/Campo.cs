using System;
using System.Data;

namespace VELDEVAN.Base
{
    /// <summary>
    /// Clase general de un campo para una tabla
    /// </summary>
    public abstract class Campo
    {
        /// <summary>
        /// Tipo del valor del campo
        /// </summary>
        public abstract Type Tipo { get;}
        /// <summary>
        /// Obtiene el valor del campo en string para un INSERT o UPDATE
        /// Ejemplo: 'Texto', '2024-07-03', 0, etc.
        /// </summary>
        /// <returns></returns>
        public abstract string ValorStrSql(bool esSqlite = false);
        /// <summary>
        /// Copia el campo en una nueva instancia
        /// </summary>
        /// <returns></returns>
        public abstract Campo Copiar();

        /// <summary>
        /// Obtiene el valor del campo
        /// </summary>
        /// <returns></returns>
        public abstract object ObtenerValorDynamic();
        
        /// <summary>
        /// Nombre del campo
        /// </summary>
        public string Nombre { get; set; }
        /// <summary>
        /// Tipo en la BD del campo
        /// </summary>
        public SqlDbType? TipoBD { get; set; }
        /// <summary>
        /// Longitud/Cantidad de caracteres del campo (solo para los strings)
        /// </summary>
        public int Longitud { get; set; }
        /// <summary>
        /// Cantidad de decimales (solo para los double o float)
        /// </summary>
        public int Precision { get; set; }
        /// <summary>
        /// Indica si es índice de la tabla
        /// </summary>
        public bool EsIndice { get; set; }
        /// <summary>
        /// Indica si es índice identity
        /// </summary>
        public bool EsIdentity { get; set; }
        /// <summary>
        /// Indica si es nulo
        /// </summary>
        public bool EsNulleable { get; set; }
        /// <summary>
        /// Valor DEFAULT del campo para la BD
        /// </summary>
        public string ValorDefault { get; set; }
        /// <summary>
        /// Indica si el campo tendrá que verificar que el "." en el valor esté correctamente como "," en la BD para Int64
        /// </summary>
        public bool CorreccionDecimalSqlite { get; set; }
        /// <summary>
        /// Obtiene el COLLATE que tendrá el campo tipo string
        /// </summary>
        /// <returns></returns>
        public abstract string ValorCollate();
        /// <summary>
        /// Valor del COLLATE que tendrá el campo tipo string
        /// </summary>
        public string Collate { get; set; }
    }

    /// <summary>
    /// Clase ínterna de un campo para una tabla
    /// </summary>
    [Serializable]
    public class Campo<T> : Campo
    {
        /// <summary>
        /// Hace referencia al tipo T
        /// </summary>
        public override Type Tipo { get { return typeof(T); } }

        /// <summary>
        /// The value is held as object so that null marks "not set"; the Valor getter turns null
        /// into default(T), and ValorStrSql checks this field, not Valor, to choose between the
        /// type's empty literal and the real value.
        /// </summary>
        object valor;
        /// <summary>
        /// Valor que tendrá el campo
        /// </summary>
        public T Valor { get { if (valor != null) return (T)valor; else return default(T); } set { valor = value; } }

        /// <summary>
        /// Constructor vacío
        /// </summary>
        public Campo() { }

        /// <summary>
        /// Constructor de la clase Campo<T>
        /// </summary>
        /// <param name="nombre">Nombre del campo</param>
        /// <param name="tipoBD">Tipo del campo en la BD</param>
        /// <param name="longitud">Longitud/cantidad de caracteres máximos para el tipo varchar</param>
        /// <param name="esIndice">Indica si el campo es índice de su tabla</param>
        /// <param name="esIdentity">Indica si el campo es índice identity de su tabla/indica si quieres establecer su valor para identity en false</param>
        /// <param name="esNulleable">Indica si el campo es nulo</param>
        /// <param name="valorDefault">Valor default del campo en su tabla</param>
        /// <param name="correccionDecimalSqlite">Indica que el campo deberá formatearse si tiene "." en el input para que se ajuste correctamente a un "," en sqlite para campos Int64</param>
        /// <param name="collate">Collate que tendrá el campo tipo string</param>
        public Campo(string nombre, SqlDbType? tipoBD = null, int longitud = 0, int precision = 0, bool esIndice = false, bool esIdentity = false, bool esNulleable = false, string valorDefault = null, bool correccionDecimalSqlite = false, string collate = null)
        {
            // A null name throws here, since Trim is called on it.
            Nombre = nombre.Trim();
            // When no database type is given it is inferred from T, so TipoBD is never left null
            // by this constructor.
            TipoBD = tipoBD == null ? SqlHelper.GetDbType(Tipo) : (SqlDbType)tipoBD;
            Longitud = longitud;
            Precision = precision;
            EsIndice = esIndice;
            EsIdentity = esIdentity;
            EsNulleable = esNulleable;
            ValorDefault = valorDefault;
            CorreccionDecimalSqlite = correccionDecimalSqlite;
            valor = null;
            // Collate is kept non-null so ValorCollate only has to test for an empty string.
            Collate = collate ?? string.Empty;
        }

        /// <summary>
        /// Constructor de la clase Campo<T> solo con el nombre; el tipo en la BD se infiere de T
        /// </summary>
        /// <param name="nombre">Nombre del campo</param>
        public Campo(string nombre) : this(nombre, null)
        {
        }

        /// <summary>
        /// Constructor de la clase Campo<T> con parámetros nombrados
        /// Ejemplo: new Campo<int>("Id", Id: true, Identidad: true), new Campo<decimal>("Total", Precision: 18, Escala: 4)
        /// </summary>
        /// <param name="nombre">Nombre del campo</param>
        /// <param name="Id">Indica si el campo es índice de su tabla</param>
        /// <param name="Identidad">Indica si el campo es índice identity de su tabla</param>
        /// <param name="Null">Indica si el campo es nulo</param>
        /// <param name="Tamano">Longitud/cantidad de caracteres máximos para el tipo varchar</param>
        /// <param name="Precision">Cantidad total de dígitos (para los decimal)</param>
        /// <param name="Escala">Cantidad de decimales (para los decimal)</param>
        /// <param name="ValorPorDefecto">Valor default del campo en su tabla, se escribe como literal SQL de su tipo</param>
        public Campo(string nombre, bool Id = false, bool Identidad = false, bool Null = false, int Tamano = 0, int Precision = 0, int Escala = 0, object ValorPorDefecto = null)
            : this(nombre, null, Precision > 0 ? Precision : Tamano, Escala, Id, Identidad, Null,
                  ValorPorDefecto == null ? null : BDHelper.ObtenerValorStrPorTipo(ValorPorDefecto, typeof(T).Name))
        {
        }

        /// <summary>
        /// Copia el campo en una nueva instancia
        /// </summary>
        /// <returns></returns>
        public override Campo Copiar()
        {
            // Copiar goes through the empty constructor, so Nombre is copied without trimming and
            // TipoBD is not inferred; every property is copied explicitly instead.
            return new Campo<T>
            {
                EsIndice = EsIndice,
                EsIdentity = EsIdentity,
                EsNulleable = EsNulleable,
                Longitud = Longitud,
                Nombre = Nombre,
                Precision = Precision,
                TipoBD = TipoBD,
                Valor = Valor,
                ValorDefault = ValorDefault,
                CorreccionDecimalSqlite = CorreccionDecimalSqlite,
                Collate = Collate,
            };
        }

        /// <summary>
        /// Establece el valor del campo
        /// </summary>
        /// <typeparam name="T1"></typeparam>
        /// <param name="valorP"></param>
        public void EstablecerValor<T1>(T1 valorP)
        {
            // The incoming value goes through BDHelper.ObtenerValorPorTipo with the field's type
            // T, so the stored object is of the type the Valor getter casts to.
            valor = BDHelper.ObtenerValorPorTipo<T>(valorP);
        }

        /// <summary>
        /// Obtiene el valor del campo convirtiéndolo a lo que se quiera
        /// </summary>
        /// <typeparam name="T1"></typeparam>
        /// <returns></returns>
        public T1 ObtenerValor<T1>()
        {
            // The stored object is converted to T1 on read, so a field can be read as a type other
            // than T.
            return BDHelper.ObtenerValorPorTipo<T1>(valor);
        }

        /// <summary>
        /// Obtiene el COLLATE del campo
        /// </summary>
        /// <returns></returns>
        public override string ValorCollate()
        {
            // With no collation set the result is empty, so it can be appended to a column
            // definition as it stands.
            if (!string.IsNullOrEmpty(Collate))
                return "  COLLATE " + Collate;
            else
                return string.Empty;
        }

        /// <summary>
        /// Obtiene el valor del campo en string para un INSERT o UPDATE
        /// Ejemplo: 'Texto', '2024-07-03', 0, etc.
        /// </summary>
        /// <returns></returns>
        public override string ValorStrSql(bool esSqlite = false)
        {
            // res starts as the literal for an unset value of the field's type; it is replaced
            // below only when valor holds something.
            string res = string.Empty;
            // For non-nullable types the plain type name is passed on twice; only Nullable<>
            // replaces it with the underlying name.
            string nombreTipoNulleable = Tipo.Name;
            // The switch compares lowercased CLR type names, so "Int32" matches "int32" and
            // Nullable<int> shows up as "nullable`1".
            switch (Tipo.Name.ToLower())
            {
                case "string":
                    res = "''";
                    break;
                case "guid":
                    res = $"'{Guid.Empty}'";
                    break;
                case "date":
                case "datetime":
                    // An unset date becomes BDHelper.MinFechaBD, not NULL, so the column receives
                    // a date value.
                    res = "'" + BDHelper.FechaSQL(BDHelper.MinFechaBD, false) + "'";
                    break;
                case "double":
                case "byte":
                case "int32":
                case "int16":
                case "int64":
                case "float":
                case "single":
                case "boolean":
                case "decimal":
                    // Unset numbers and booleans are written as 0.
                    res = "0";
                    break;
                case "binary":
                case "varbinary":
                    res = "null";
                    break;
                case "byte[]":
                    // An empty byte array is written as '' for SQLite and as 0x, an empty binary
                    // literal, for SQL Server.
                    if(esSqlite)
                        res = "''";
                    else
                        res = "0x";
                    break;
                case "nullable`1":
                    nombreTipoNulleable = Nullable.GetUnderlyingType(Tipo).Name;
                    // For Nullable<T> an unset value is written as SQL null.
                    res = "null";
                    break;
            }
            // A stored value always overrides the default literal chosen above.
            if (valor != null)
                res = BDHelper.ObtenerValorStrPorTipo(valor, Tipo.Name, nombreTipoNulleable, esSqlite);
            return res;
        }

        /// <summary>
        /// Obtiene el valor del campo
        /// </summary>
        /// <returns></returns>
        public override object ObtenerValorDynamic()
        {
            // Through Valor, an unset field comes back as default(T), not null.
            return Valor;
        }
    }
}
