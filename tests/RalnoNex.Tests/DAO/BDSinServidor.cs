using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using RalnoNex.Clases;
using RalnoNex.Clases.Sistema;
using RalnoNex.DAO;
using VELDEVAN.Base;
using Xunit;

namespace RalnoNex.Tests.DAO
{
    /// <summary>
    /// Apunta las cadenas de conexión del DAO (cliente y servidor) a un puerto de 127.0.0.1 donde no escucha nadie.
    /// El DAO arma y manda su SQL como siempre; al no conectar, ScriptManager/ScriptServidorManager lanzan su
    /// error "Error al procesar query ...: {consulta}" con el texto enviado, y la excepción interna dice la cadena usada.
    /// </summary>
    public class BDSinServidor
    {
        public const int IdUsuarioServidorSesion = 42;

        public BDSinServidor()
        {
            int puerto = Sustituto.PuertoLibre();
            BDManager.SEFELConnectionString = $"Server=127.0.0.1,{puerto};Database=RENDALOR;User Id=sa;Password=x;Connect Timeout=1";
            BDManager.SEFELServidorConnectionString = $"Server=127.0.0.1,{puerto};Database=RENDALORServidor;User Id=sa;Password=x;Connect Timeout=1";
            // Sin esto ObtenerConexion prueba antes cada cadena con 30 s de espera.
            BDManager.SEFEL.ConexionExitosa = true;
            BDManager.SEFELServidor.ConexionExitosa = true;
            SesionManager.Usuario = new Usuario { IdUsuarioServidor = IdUsuarioServidorSesion };
        }

        /// <summary>La consulta que el DAO mandó (espacios normalizados) y la base a la que la mandó.</summary>
        public static (string Consulta, string BaseDeDatos) Enviado(Action accion)
        {
            Exception ex = Assert.ThrowsAny<Exception>(accion);
            string consulta = null, baseDatos = null;
            for (; ex != null; ex = ex.InnerException)
            {
                var m = Regex.Match(ex.Message, @"^Error al procesar query (?:consultar|consultards): (.*?)(?:, Error: .*)?$", RegexOptions.Singleline);
                if (consulta == null && m.Success) consulta = Normalizar(m.Groups[1].Value);
                var c = Regex.Match(ex.Message, @"Database=(\w+)");
                if (c.Success) baseDatos = c.Groups[1].Value;
            }
            Assert.NotNull(consulta);
            return (consulta, baseDatos);
        }

        public static string Normalizar(string sql) => Regex.Replace(sql, @"\s+", " ").Trim();

        /// <summary>Columnas y valores de un "INSERT INTO [dbo].[T] ( ... ) VALUES ( ... )".</summary>
        public static Dictionary<string, string> ValoresInsert(string insert, string tabla)
        {
            var m = Regex.Match(insert, @"INSERT INTO \[dbo\]\.\[" + tabla + @"\] \( (.*?) \) VALUES \( (.*) \)");
            Assert.True(m.Success, insert);
            var columnas = m.Groups[1].Value.Split(',').Select(c => c.Trim()).ToList();
            // Comas fuera de los textos entre comillas ('' dentro de un texto deja el número de comillas par).
            var valores = Regex.Split(m.Groups[2].Value, @",(?=(?:[^']*'[^']*')*[^']*$)").Select(v => v.Trim()).ToList();
            Assert.Equal(columnas.Count, valores.Count);
            return columnas.Zip(valores).ToDictionary(p => p.First, p => p.Second);
        }

        /// <summary>
        /// Una fila como la entrega SqlClient para la tabla: cada columna con el tipo de su campo; las de texto
        /// no dadas van en NULL, las demás en el valor por omisión de su tipo.
        /// </summary>
        public static DataRow Fila(Tabla tabla, params (string Columna, object Valor)[] valores)
        {
            var dt = new DataTable();
            foreach (var campo in tabla.Campos)
                dt.Columns.Add(campo.Nombre, campo.Tipo);
            var fila = dt.NewRow();
            foreach (var campo in tabla.Campos)
                fila[campo.Nombre] = campo.Tipo.IsValueType ? Activator.CreateInstance(campo.Tipo) : DBNull.Value;
            foreach (var (columna, valor) in valores)
                fila[columna] = valor ?? DBNull.Value;
            dt.Rows.Add(fila);
            return fila;
        }
    }

    [CollectionDefinition("BD sin servidor", DisableParallelization = true)]
    public class BDSinServidorColeccion : ICollectionFixture<BDSinServidor> { }
}
