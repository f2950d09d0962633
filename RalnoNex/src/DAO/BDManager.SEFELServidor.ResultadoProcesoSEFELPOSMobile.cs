using RalnoNex.Clases.Sistema;
using System;

namespace RalnoNex.DAO
{
    public static partial class BDManager
    {
        public static partial class SEFELServidor
        {
            /// <summary>
            /// Bitácora de resultados de los procesos del servidor (por ejemplo la creación de la BD de un usuario servidor)
            /// </summary>
            public static class ResultadoProcesoSEFELPOSMobile
            {
                /// <summary>
                /// Registra un resultado de proceso
                /// </summary>
                /// <param name="resultado">Resultado a registrar</param>
                /// <returns>Indica si se insertó el registro</returns>
                public static bool Registrar(Clases.POCOS.Servidor.ResultadoProcesoSEFELPOSMobile resultado)
                {
                    string query = @"
                                INSERT INTO [dbo].[ResultadoProcesoSEFELPOSMobile]
                                           ([GuidUsuarioServidor]
                                           ,[NumProceso]
                                           ,[Identificador]
                                           ,[ParametrosJson]
                                           ,[Fecha]
                                           ,[Resultado]
                                           ,[IdTipoResultado]
                                           ,[GuidProceso]
                                           ,[IdPlugin])
                                     VALUES
                                           (@GuidUsuarioServidor
                                           ,@NumProceso
                                           ,@Identificador
                                           ,@ParametrosJson
                                           ,@Fecha
                                           ,@Resultado
                                           ,@IdTipoResultado
                                           ,@GuidProceso
                                           ,@IdPlugin)";

                    return ScriptServidorManager.Ejecutar(query, BDManager.ObtenerBDConfigServidor(), new
                    {
                        resultado.GuidUsuarioServidor,
                        resultado.NumProceso,
                        resultado.Identificador,
                        ParametrosJson = (object)resultado.ParametrosJson ?? DBNull.Value,
                        resultado.Fecha,
                        Resultado = (object)resultado.Resultado ?? DBNull.Value,
                        resultado.IdTipoResultado,
                        GuidProceso = (object)resultado.GuidProceso ?? DBNull.Value,
                        IdPlugin = (object)resultado.IdPlugin ?? DBNull.Value,
                    }) > 0;
                }
            }
        }
    }
}
