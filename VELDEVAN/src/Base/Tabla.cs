using RalnoNex.Clases.Sistema;
using RalnoNex.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VELDEVAN.Base
{
    /// <summary>
    /// Clase base de las tablas
    /// </summary>
    public abstract class Tabla
    {
        /// <summary>
        /// Lista de instancias de la clase Campos<T> dada la cantidad de campos a recuperar
        /// </summary>
        public List<Campo> Campos { get; set; }

        /// <summary>
        /// Nombre de la tabla
        /// </summary>
        public string Nombre { get; protected set; }

        /// <summary>
        /// Indica si se ignorarán/no se tomarán en cuenta los campos dados, y se tomarán todos sus campos
        /// </summary>
        public bool IgnorandoCampos { get; protected set; }

        /// <summary>
        /// Alias que tendrá la tabla para usarse en una consulta SQL
        /// </summary>
        public string Alias { get; set; }

        /// <summary>
        /// Indica si usará el modo BULK COPY dado que son bastantes registros el cual será más rápido
        /// </summary>
        public bool Bulk { get; set; }

        /// <summary>
        /// Returns the first field marked EsIndice; with no fields, or none marked, the result is
        /// null.
        /// </summary>
        public Campo CampoIndice
        {
            get
            {
                if (Campos != null && Campos.Count > 0)
                    return Campos.Where(item => item.EsIndice).FirstOrDefault();
                else
                    return default;
            }
        }

        /// <summary>
        /// Constructor de la clase Tabla en el que no se ignoran los campos y se tomarán todos los campos
        /// </summary>
        public Tabla() : this(false) { }

        /// <summary>
        /// Constructor de la clase Tabla
        /// </summary>
        /// <param name="ignorarCampos">Indica si se ignorarán/no se tomarán en cuenta los campos dados, y se tomarán todos los campos</param>
        public Tabla(bool ignorarCampos) { }

        /// <summary>
        /// Obtiene la query para crear la tabla
        /// </summary>
        /// <param name="quitarSiExiste">Indica si toma en cuenta el que quitar la tabla si existe ejecutando por adelantado un DROP TABLE</param>
        /// <param name="verificarSiNoExiste">Indica si quiere agregar en la query la lógica para que si no existe la tabla, entonces la cree</param>
        /// <returns></returns>
        public virtual string ObtenerCreateTable(bool quitarSiExiste, bool verificarSiNoExiste)
        {
            // BDHelper.ObtenerQueryCreateTable is generic over the table type, so it is called by
            // reflection with the runtime type of this instance, letting derived tables get their
            // own script.
            string createTable = (string)typeof(BDHelper).GetMethod("ObtenerQueryCreateTable").MakeGenericMethod(GetType()).Invoke(null, new object[] { quitarSiExiste, verificarSiNoExiste });
            // The extra script from ObtenerConstraintsTriggersIndicesDefaults goes on a new line
            // after CREATE TABLE; the base version adds nothing.
            return createTable + Environment.NewLine + ObtenerConstraintsTriggersIndicesDefaults();
        }

        /// <summary>
        /// Obtiene todos los constraints, índices, y default values
        /// </summary>
        /// <returns></returns>
        public virtual string ObtenerConstraintsTriggersIndicesDefaults()
        {
            // Derived tables override this to supply their constraints, triggers, indexes and
            // defaults.
            return string.Empty;
        }

        /// <summary>
        /// Copia la tabla a una nueva instancia
        /// </summary>
        /// <returns></returns>
        public T Copiar<T>() where T : Tabla, new()
        {
            // The new table comes from T's parameterless constructor; only Alias and Campos are
            // copied over.
            var tabla = new T();
            tabla.Alias = Alias;
            // Each field is copied one by one, so the new table never shares Campo instances with
            // this one.
            tabla.Campos = Campos.Select(item => item.Copiar()).ToList();
            return tabla;
        }

        /// <summary>
        /// Establece el valor del campo
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="nombre">Nombre del campo en la tabla</param>
        /// <param name="valor">Valor a establecer</param>
        public void EstablecerValorCampo<T>(string nombre, T valor)
        {
            // Names are compared ignoring case; every field with a matching name is set, not only
            // the first.
            nombre = nombre.ToLower();
            for (int i = 0; i <= Campos.Count - 1; i++)
            {
                // The cast to Campo<T> throws InvalidCastException when T differs from the field's
                // type, even int against long.
                if (Campos[i].Nombre.ToLower() == nombre.ToLower())
                {
                    ((Campo<T>)Campos[i]).Valor = valor;
                }
            }
        }

        /// <summary>
        /// Establece los valor de muchos campos
        /// </summary>
        /// <param name="camposValores">Colección con los campos y sus valores</param>
        /// <exception cref="Exception"></exception>
        public void EstablecerValoresCampos(TupleList<string, object> camposValores)
        {
            foreach (var campoVal in camposValores)
            {
                // Names are compared after trimming and lowercasing; only the first match is used.
                var campo = Campos.Where(item => item.Nombre.Trim().ToLower() == campoVal.Item1.Trim().ToLower()).FirstOrDefault();
                // An unknown name stops the loop with an exception, and the fields set before it
                // keep their new values.
                if (campo == null)
                    throw new Exception("Campo '" + campoVal.Item1 + "' no encontrado para la tabla " + Nombre);
                // EstablecerValor is invoked with the field's own type as T1, so the object value
                // is converted to that type rather than to its runtime type.
                campo.GetType().GetMethod("EstablecerValor").MakeGenericMethod(campo.Tipo).Invoke(campo, new object[] { campoVal.Item2});
            }
        }

        /// <summary>
        /// Obtiene el campo de la tabla con su tipo, para los miembros tipados de cada columna
        /// Ejemplo: public Campo<int> Id => ObtenerCampo<int>(nameof(Id));
        /// </summary>
        /// <typeparam name="T">Tipo del campo</typeparam>
        /// <param name="nombre">Nombre del campo en la tabla</param>
        /// <returns>El campo, o null si la tabla no lo tiene (por ejemplo al ignorar campos)</returns>
        public Campo<T> ObtenerCampo<T>(string nombre)
        {
            return (Campo<T>)Campos.Where(item => item.Nombre.ToLower() == nombre.ToLower()).FirstOrDefault();
        }

        /// <summary>
        /// Obtiene el estatus del registro (campo IdEstatus de tipo byte)
        /// </summary>
        /// <returns></returns>
        public Estatus ObtenerEstatus()
        {
            return (Estatus)ObtenerValorCampo<byte>("IdEstatus");
        }

        /// <summary>
        /// Obtiene el valor del campo
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="nombre">Nombre del campo en la tabla</param>
        /// <returns></returns>
        public T ObtenerValorCampo<T>(string nombre)
        {
            // The cast to Campo<T> requires T to be exactly the field's type.
            for (int i = 0; i <= Campos.Count - 1; i++)
            {
                if (Campos[i].Nombre.ToLower() == nombre.ToLower())
                    return ((Campo<T>)Campos[i]).Valor;
            }
            // When no field has that name, default(T) is returned rather than an error.
            return default;
        }
    }
}
