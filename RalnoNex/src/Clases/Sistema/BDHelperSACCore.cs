/*
 * Builds SQL query text for an app's files and their versions; the methods only return strings and
 * run nothing. ObtenerUltimosActualizados gives, for each file of an app, its newest version row
 * together with the file's columns, optionally limited by modification date. AppInfo finds an app
 * id from a server-user id and the newest version row of one named file. Arguments are spliced
 * directly into the text, and callers pass the result to whatever executes it.
 */
using System;
using VELDEVAN.Base;

namespace RalnoNex.Clases.Sistema
{
    public static class BDHelperSACCore
    {
        public static class Querys
        {
            public static class AppArchivoVersion
            {
                public static string ObtenerUltimosActualizados(int idApp, DateTime? fechaAPartir)
                {
                    string FiltroFecha = string.Empty;

                    if (fechaAPartir.HasValue)
                    {
                        // Both sides are cast to date, so time of day is ignored: a version
                        // modified late on the start day still passes.
                        FiltroFecha = " and cast(arv.FechaModificacion as date) >=cast('" + BDHelper.FechaSQL(fechaAPartir, false, true) + "' as date) ";
                    }

                    // The filter is placed after the ON clause, so it extends the join condition,
                    // and it applies after ranking. ROW_NUMBER numbers each file's versions by Id
                    // descending, so Ids 5, 9 and 12 give 12 RowNum 1. A file whose newest version
                    // is older than the start is therefore dropped, not answered with an older
                    // version.
                    return $@"
                                    SELECT
                                         arv.* ,
                                         ar.Id as IdArchivo, 
                                         ar.IdApp, 
                                         ar.Nombre,
                                         ar.Carpeta,
                                         ar.IdEstatusArchivo as IdEstatusArchivoAr,
                                         ar.PropiedadesJsonStr as PropiedadesJsonStrAr 
                                    FROM
                                        [App].[Archivo] ar
                                    JOIN (
                                        SELECT
                                            av2.*,
                                            ROW_NUMBER() OVER (PARTITION BY IdAppArchivo ORDER BY av2.Id DESC) AS RowNum
                                        FROM
                                            [App].[ArchivoVersion] av2
                                            inner join [app].[Version] avv2 on av2.IdAppVersion = avv2.Id
											where avv2.IdApp = {idApp}  
                                    ) arv ON ar.Id = arv.IdAppArchivo
                                    {FiltroFecha}
                                    WHERE
                                        arv.RowNum = 1
                                        and ar.IdApp = {idApp}
    ";
                }
            }

            public static class AppInfo
            {
                /// <summary>
                /// Returns one idApp column; the result is empty when no user matches.
                /// </summary>
                internal static string ObtenerIdAppPorIdUsuarioServidor(int idUsuarioServidor)
                {
                    return $@"
                                select top 1 app.id as idApp from usuarioservidor  usr
                                inner join app.Info app on usr.IdIdentificadorApp = app.IdIdentificadorApp
                                where usr.id = {idUsuarioServidor}
                    ";
                }

                /// <summary>
                /// Returns the highest-Id version row of the file of app idApp with this folder and name.
                /// </summary>
                public static string ObtnerInfoArchivoUltimaVersion(string carpeta, string nombreArchivo, int idApp)
                {
                    // Doubling quotes keeps a name such as l'eau inside the SQL literal; null
                    // stays null and interpolates as empty text.
                    string nombreArchivoSeguro = nombreArchivo?.Replace("'", "''");
                    string carpetaSegura = carpeta?.Replace("'", "''");

                    return $@"
                               select top 1 arcv.* from app.Archivo arch 
                                inner join app.ArchivoVersion arcv on arcv.IdAppArchivo = arch.Id
                                where arch.Nombre = '{nombreArchivoSeguro}' and arch.Carpeta = '{carpetaSegura}' and arch.IdApp = {idApp}
                                order by id desc
                    ";
                }
            }
        }

    }
}
