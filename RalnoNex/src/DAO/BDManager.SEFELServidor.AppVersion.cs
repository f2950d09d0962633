using RalnoNex.Enums;
using System;
using System.Data;
using System.Data.SqlClient;

namespace RalnoNex.DAO
{
    public static partial class BDManager
    {
        public static partial class SEFELServidor
        {
            /// <summary>
            /// Consultas de las versiones de las apps (esquema [App] de la BD del servidor)
            /// </summary>
            public static class AppVersion
            {
                /// <summary>
                /// Obtiene el Id y el código de la última versión activa (la de mayor Id) de la app con el identificador dado
                /// </summary>
                /// <param name="identificadorApp">Identificador de la app</param>
                /// <returns>Tupla con el Id y el código de la versión, null si la app no tiene versión activa</returns>
                public static Tuple<int, int> ObtenerIdCodigoUltimaVersionPorIdentificador(IdentificadorApp identificadorApp)
                {
                    using (var cnx = new SqlConnection(ObtenerConexion(BaseDeDatos.SACCore)))
                    using (var cmd = new SqlCommand(@"
                                select top 1 av.Id, av.Codigo from [App].[Version] av
                                inner join [App].[Info] ai on av.IdApp = ai.Id
                                where ai.IdIdentificadorApp = @IdIdentificadorApp and av.IdEstatusVersion = @IdEstatusVersion
                                order by av.Id desc", cnx))
                    {
                        cmd.Parameters.AddWithValue("@IdIdentificadorApp", (int)identificadorApp);
                        cmd.Parameters.AddWithValue("@IdEstatusVersion", 1);

                        DataTable dt = new DataTable();
                        using (var adapter = new SqlDataAdapter(cmd))
                        {
                            adapter.Fill(dt);
                        }

                        if (dt.Rows.Count > 0)
                        {
                            return new Tuple<int, int>(Convert.ToInt32(dt.Rows[0]["Id"]), Convert.ToInt32(dt.Rows[0]["Codigo"]));
                        }
                    }

                    return null;
                }
            }
        }
    }
}
