/*
 * Gives the rest of the program static read, save and delete calls for apps, their versions,
 * version changes, build commands, files and per-version file records, all kept in SQL Server
 * tables under the App schema. Each database call builds its own SqlConnection from
 * Configuracion.CadenaConexion(), runs one command or batch, maps the rows into Clases model
 * objects, and disposes the connection, so nothing is held open between calls. Reads take a raw
 * SQL fragment appended after "where 1=1", and the Buscar helpers build that fragment from an Id
 * and take the first row. Failures are reported through return values (null, -1 or false) together
 * with the shared UltimoError text. The exceptions are ObtenerIdPorIdentificador and the argument
 * reads some wrappers make before they reach a try block. Related objects come back holding only
 * their parent Id, unless a load option joins in more.
 */
using System.Data;
using System.Data.SqlClient;
using System;
using PelraNor.Clases;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace PelraNor.Clases.Sistema
{
    /// <summary>
    /// Holds one nested static class per table, each made only of static methods. No state is kept
    /// apart from the shared UltimoError property.
    /// </summary>
    public class BDHelperSAC
    {
        /// <summary>
        /// Only the most recent failure message is kept here, and it is shared by every helper and
        /// every thread. Successful calls do not clear it.
        /// </summary>
        public static string UltimoError { get; set; }

        #region AppInfo
        /// <summary>
        /// Maps [App].[Info] rows to Clases.AppInfo. Buscar and BuscarPorIdentificador are thin
        /// wrappers over ObtenerLista, while ObtenerIdPorIdentificador runs its own query and reads
        /// only the Id column.
        /// </summary>
        public static class AppInfo
        {
            /// <summary>
            /// Reads apps, with condicionesExtra appended after "where 1=1" as raw SQL, so it has
            /// to begin with "and". Returns null when the query fails (the message is in
            /// UltimoError) and an empty list when no rows match.
            /// </summary>
            public static List<Clases.AppInfo> ObtenerLista(string condicionesExtra = null)
            {
                // Stays null only when opening the connection, running the query or Fill throws,
                // which is how a caller tells a failed query from one that matched nothing.
                List<Clases.AppInfo> appsLista = null;

                try
                {
                    // A new connection is built from the configured connection string on every
                    // call, and the using block disposes it even when an exception leaves the
                    // method early.
                    using (var conn = new SqlConnection(Configuracion.CadenaConexion()))
                    {
                        conn.Open();

                        // "where 1=1" lets any extra condition be appended with a leading "and"
                        // without checking whether a WHERE already exists.
                        string query = "SELECT * FROM [App].[Info] where 1=1 ";

                        // With a null or empty filter nothing is appended, and every app row is
                        // returned.
                        if (!string.IsNullOrEmpty(condicionesExtra))
                        {
                            query += condicionesExtra;
                        }

                        // The command carries no parameters, because every varying value is
                        // already inside the query text built above.
                        using (var command = new SqlCommand(query, conn))
                        {
                            using (var adapter = new SqlDataAdapter(command))
                            {
                                DataTable dt = new DataTable();
                                // Fill names the DataTable columns after the result columns, so
                                // the reads below depend on the table's column names, not on their
                                // order.
                                adapter.Fill(dt);

                                // From here on, a failure while converting a row leaves this list
                                // holding the rows converted before it, and that partial list is
                                // what gets returned along with UltimoError.
                                appsLista = new List<Clases.AppInfo>();
                                foreach (DataRow row in dt.Rows)
                                {
                                    // Convert.ToInt32 and Convert.ToByte throw on DBNull, which
                                    // ends the loop through the catch, while Convert.ToString
                                    // turns DBNull into an empty string. The enum casts do not
                                    // check that the stored number is a defined member.
                                    appsLista.Add(new Clases.AppInfo
                                    {
                                        Id = Convert.ToInt32(row["Id"]),
                                        Nombre = Convert.ToString(row["Nombre"]),
                                        Identificador = (RalnoNex.Enums.IdentificadorApp)Convert.ToInt32(row["IdIdentificadorApp"]),
                                        DescripcionCorta = Convert.ToString(row["DescripcionCorta"]),
                                        Descripcion = Convert.ToString(row["Descripcion"]),
                                        BucketS3 = Convert.ToString(row["BucketS3"]),
                                        Estatus = (Enums.EstatusApp)Convert.ToByte(row["IdEstatus"]),
                                        PropiedadesJsonStr = Convert.ToString(row["PropiedadesJsonStr"]),                                  }); ;
                                }
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    // Only the message text is kept. The exception type and stack trace are
                    // dropped.
                    UltimoError = "Error al cargar datos desde la base de datos: " + ex.Message;
                }


                return appsLista;
            }
            /// <summary>
            /// Id 0 inserts and writes back the new identity; any other Id updates that row.
            /// Returns the Id, or -1 with UltimoError set if something throws.
            /// </summary>
            public static int Guardar(Clases.AppInfo appGuardar)
            {
                try
                {
                    using (var conn = new SqlConnection(Configuracion.CadenaConexion()))
                    {
                        conn.Open();

                        // Any Id other than 0, including a negative one, takes the update branch,
                        // which changes nothing when no row has that Id.
                        if (appGuardar.Id == 0)
                        {
                            // The INSERT and SELECT SCOPE_IDENTITY run as one batch on the same
                            // connection, so the scalar read back is the identity this INSERT
                            // created and not one from another session.
                            using (SqlCommand cmd = new SqlCommand(@"INSERT INTO [App].[Info] (Nombre, IdIdentificadorApp, Descripcion, DescripcionCorta, BucketS3, IdEstatus, PropiedadesJsonStr) VALUES (@Nombre, @IdIdentificadorApp, @Descripcion, @DescripcionCorta, @BucketS3, @IdEstatus, @PropiedadesJsonStr); SELECT SCOPE_IDENTITY();", conn))
                            {
                                // Parameters bind by name, so the order they are added in need not
                                // match the column list. Here DescripcionCorta is added before
                                // Descripcion while the statement lists them the other way round.
                                cmd.Parameters.AddWithValue("@Nombre", appGuardar.Nombre);
                                // Enums are stored as their numeric values, the identifier as int
                                // and the status as byte, which matches how ObtenerLista converts
                                // them back.
                                cmd.Parameters.AddWithValue("@IdIdentificadorApp", (int)appGuardar.Identificador);
                                cmd.Parameters.AddWithValue("@DescripcionCorta", appGuardar.DescripcionCorta);
                                cmd.Parameters.AddWithValue("@Descripcion", appGuardar.Descripcion);
                                cmd.Parameters.AddWithValue("@BucketS3", appGuardar.BucketS3);
                                cmd.Parameters.AddWithValue("@IdEstatus", (byte)appGuardar.Estatus);
                                cmd.Parameters.AddWithValue("@PropiedadesJsonStr", appGuardar.PropiedadesJsonStr);

                                // The new Id is written into the caller's object, so a second
                                // Guardar with the same object after a successful insert takes the
                                // update branch.
                                appGuardar.Id = Convert.ToInt32(cmd.ExecuteScalar());
                            }
                        }
                        else
                        {
                            // Every column is overwritten with the object's current values, so the
                            // caller should load the full row first. Any field the object leaves
                            // unset is saved as it stands.
                            using (SqlCommand cmd = new SqlCommand(@"UPDATE [App].[Info] SET Nombre = @Nombre, IdIdentificadorApp = @IdIdentificadorApp, Descripcion = @Descripcion, DescripcionCorta = @DescripcionCorta, BucketS3 = @BucketS3, IdEstatus = @IdEstatus, PropiedadesJsonStr = @PropiedadesJsonStr WHERE Id = @Id", conn))
                            {
                                cmd.Parameters.AddWithValue("@Nombre", appGuardar.Nombre);
                                cmd.Parameters.AddWithValue("@IdIdentificadorApp", (int)appGuardar.Identificador);
                                cmd.Parameters.AddWithValue("@DescripcionCorta", appGuardar.DescripcionCorta);
                                cmd.Parameters.AddWithValue("@Descripcion", appGuardar.Descripcion);
                                cmd.Parameters.AddWithValue("@BucketS3", appGuardar.BucketS3);
                                cmd.Parameters.AddWithValue("@IdEstatus", (byte)appGuardar.Estatus);
                                cmd.Parameters.AddWithValue("@PropiedadesJsonStr", appGuardar.PropiedadesJsonStr);
                                cmd.Parameters.AddWithValue("@Id", appGuardar.Id);

                                // The affected row count is ignored, so updating an Id that no
                                // longer exists still returns that Id as if it had succeeded.
                                cmd.ExecuteNonQuery();
                            }
                        }
                    }
                    return appGuardar.Id;
                }
                catch (Exception ex)
                {
                    UltimoError = "Error al guardar datos en la base de datos: " + ex.Message;
                    // -1 marks failure. Callers in this file, such as BuscarORegistrar, treat only
                    // values above 0 as a saved Id.
                    return -1;
                }
            }
            /// <summary>
            /// Returns true whenever the statement runs, even if no row matched the Id.
            /// </summary>
            public static bool Eliminar(int idApp)
            {
                try
                {
                    using (var conn = new SqlConnection(Configuracion.CadenaConexion()))
                    {
                        conn.Open();


                        // Deletes only the [App].[Info] row. Versions, files or commands that
                        // point to this app are not touched here, and any exception from the
                        // delete, whatever its cause, becomes a false result.
                        using (SqlCommand cmd = new SqlCommand(@"delete from  [App].[Info] "
                            + " WHERE Id = @Id", conn))
                        {
                            cmd.Parameters.AddWithValue("@Id", idApp);


                            cmd.ExecuteNonQuery();
                        }
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    UltimoError = "Error al guardar datos en la base de datos: " + ex.Message;
                    return false;
                }
            }
            /// <summary>
            /// The integer is formatted into the filter text, so the result is always the first row
            /// matching that Id, or null.
            /// </summary>
            public static Clases.AppInfo Buscar(int idApp)
            {
                // For example, idApp = 5 makes the query text "SELECT * FROM [App].[Info] where
                // 1=1 and id =5".
                var appInfos = ObtenerLista($"and id ={idApp}");

                // A failed query and a missing row both give null here, so a caller can tell them
                // apart only by reading UltimoError.
                if (appInfos != null && appInfos.Count > 0)
                {
                    return appInfos.First();
                }
                return null;
            }
            public static Clases.AppInfo BuscarPorIdentificador(RalnoNex.Enums.IdentificadorApp identificadorApp)
            {
                // The enum is formatted as its integer value inside the filter. If several rows
                // share an identifier, which one comes first depends on the unsorted query result.
                var appInfos = ObtenerLista($"and idIdentificadorApp ={(int)identificadorApp}");

                if (appInfos != null && appInfos.Count > 0)
                {
                    return appInfos.First();
                }
                return null;
            }
            /// <summary>
            /// Unlike the other methods here, this one has no try/catch, so connection or query
            /// errors propagate to the caller. Returns -1 when no app has that identifier.
            /// SqlDataAdapter.Fill opens and closes the connection itself, which is why there is no
            /// explicit Open.
            /// </summary>
            public static int ObtenerIdPorIdentificador(RalnoNex.Enums.IdentificadorApp identificadorApp)
            {
                // top 1 with no ORDER BY leaves it to the server to pick the row when several apps
                // share the identifier.
                string query = $"select top 1 Id from [App].[Info] where IdIdentificadorApp = {(int)identificadorApp}";
                using (var conn = new SqlConnection(Configuracion.CadenaConexion()))
                {
                    using (var command = new SqlCommand(query, conn))
                    {
                        using (var adapter = new SqlDataAdapter(command))
                        {
                            DataTable dt = new DataTable();
                            adapter.Fill(dt);

                            if (dt.Rows.Count > 0)
                            {
                                return Convert.ToInt32(dt.Rows[0]["Id"]);
                            }
                        }
                    }
                }
                return -1;
            }
        }
        #endregion

        #region AppVersion

        /// <summary>
        /// Maps [App].[Version] rows to Clases.AppVersion. ObtenerLista is the single reader, while
        /// Buscar and ObtenerUltimaVersion only choose its filter, row limit, order and whether
        /// changes are loaded in the same round trip.
        /// </summary>
        public static class AppVersion
        {
            /// <summary>
            /// Lists versions that match a raw SQL fragment. The fragment is appended after "where
            /// 1=1", so it must start with "and". Returns null if any step throws, with the message
            /// left in UltimoError, and an empty list when nothing matches.
            /// </summary>
            public static List<Clases.AppVersion> ObtenerLista(string? condicionesExtra = null,
                int? numRegistros = null,
                string? orderBy = null,
                bool cargarCambios = false)
            {
                List<Clases.AppVersion> appVersiones = null;

                try
                {
                    using (var conn = new SqlConnection(Configuracion.CadenaConexion()))
                    {
                        conn.Open();

                        string query = string.Empty;
                        string orderByText = string.Empty;
                        // orderBy is raw SQL placed after "order by", such as " Id desc ", and it
                        // is appended after the filter because ORDER BY has to close the
                        // statement.
                        if (!string.IsNullOrEmpty(orderBy))
                        {
                            orderByText = " order by " + orderBy;
                        }

                        // numRegistros is written straight into the text as "top N"; for example,
                        // 1 gives "SELECT  top 1 * FROM ...". A zero value yields "top 0", which
                        // returns no rows.
                        query = $"SELECT {(numRegistros.HasValue ? $" top {numRegistros.Value}" : "")}" + " * FROM [App].[Version] av where 1=1 ";


                        // The filter goes in before the ORDER BY text, so it must not carry its
                        // own ORDER BY.
                        if (!string.IsNullOrEmpty(condicionesExtra))
                        {
                            query += condicionesExtra;
                        }
                        if (!string.IsNullOrEmpty(orderBy))
                        {
                            query += orderByText;
                        }

                        if (cargarCambios)
                        {
                            // When cargarCambios is set, the command becomes a batch of two
                            // selects: the version query, then the change rows whose idVersion is
                            // in that same query with "*" replaced by "id". Both selects share the
                            // same filter, top and order, so the second one returns changes only
                            // for the versions in the first result set.
                            query = $"""
                                 
                                 {query}                                   

                                 select * from [App].[VersionCambio]  avc where idVersion in ({query.Replace("*", "id")})
                                 """;
                        }

                        // For app 3 with the arguments ObtenerUltimaVersion passes, the first
                        // select reads "SELECT  top 1 * FROM [App].[Version] av where 1=1 and
                        // idApp =3 and IdEstatusVersion = … order by  Id desc". The second select
                        // wraps that same text inside IN (...) with "id" in place of "*". Replace
                        // changes every asterisk in the text, including any in the filter or
                        // orderBy. SQL Server accepts ORDER BY in that subquery only together with
                        // TOP, so orderBy combined with cargarCambios also needs numRegistros.
                        using (var command = new SqlCommand(query, conn))
                        {
                            using (var adapter = new SqlDataAdapter(command))
                            {
                                DataSet ds = new DataSet();
                                // Fill with a batch creates one DataTable per result set.
                                // Tables[0] holds the versions and Tables[1] holds the changes
                                // when cargarCambios is set.
                                adapter.Fill(ds, "dsResultado");

                                // Once this list exists, an exception while mapping a later row is
                                // caught, and the method returns the versions mapped so far with
                                // UltimoError set.
                                appVersiones = new List<Clases.AppVersion>();
                                // When no version matches, the change table is never read and the
                                // method returns an empty list rather than null.
                                if (ds.Tables[0].Rows.Count > 0)
                                {
                                    foreach (DataRow row in ds.Tables[0].Rows)
                                    {
                                        // App is a placeholder with only IdApp filled in. Fecha
                                        // goes through Convert.ToDateTime, so a DBNull date throws
                                        // and ends the loop.
                                        appVersiones.Add(new Clases.AppVersion
                                        {
                                            Id = Convert.ToInt32(row["Id"]),
                                            App = new Clases.AppInfo { Id = Convert.ToInt32(row["IdApp"]) },
                                            Nombre = Convert.ToString(row["Nombre"]),
                                            Codigo = Convert.ToInt32(row["Codigo"]),
                                            Descripcion = Convert.ToString(row["Descripcion"]),
                                            Fecha = Convert.ToDateTime(row["Fecha"]),
                                            EstatusVersion = (Enums.EstatusVersion)Convert.ToByte(row["IdEstatusVersion"]),
                                            PropiedadesJsonStr = Convert.ToString(row["PropiedadesJsonStr"]),
                                        });
                                    }

                                    // Tables.Count is above 1 only for the two-select batch built
                                    // when cargarCambios is set.
                                    if (ds.Tables.Count > 1)
                                    {
                                        // Cast<DataRow> turns the untyped Rows collection into an
                                        // IEnumerable<DataRow>, so the loop variable is typed.
                                        foreach (var row in ds.Tables[1].Rows.Cast<DataRow>())
                                        {
                                            var idVersion = Convert.ToInt32(row["IdVersion"]);
                                            // Each change is attached to the already-built version
                                            // object that has the same Id. A change whose version
                                            // is not in the list is dropped. This relies on
                                            // version.Cambios already being an initialized
                                            // collection.
                                            var version = appVersiones.Where(item => item.Id == idVersion).FirstOrDefault();


                                            // Each change scans the version list once, so the work
                                            // grows with versions times changes. With the top 1
                                            // used by ObtenerUltimaVersion, the list has a single
                                            // entry.
                                            if (version != null)
                                            {
                                                // Version points back to the same object whose
                                                // Cambios receives this change, so the two objects
                                                // reference each other.
                                                var cambio = new Clases.AppVersionCambio
                                                {
                                                    Id = Convert.ToInt32(row["Id"]),
                                                    Version = version,
                                                    Descripcion = Convert.ToString(row["Descripcion"]),
                                                    TipoCambio = (Enums.TipoCambio)Convert.ToByte(row["IdTipoCambio"])
                                                };

                                                version.Cambios.Add(cambio);
                                            }


                                        }
                                    }
                                }
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    // Every reader in this file uses the same text, so the message alone does not
                    // say which table failed.
                    UltimoError = "Error al cargar datos desde la base de datos: " + ex.Message;
                }


                return appVersiones;
            }
            /// <summary>
            /// Id 0 means insert and any other value means update by Id. On insert, the new
            /// identity is written back into versionGuardar.Id. Returns the Id, or -1 on failure
            /// with UltimoError set. App must not be null.
            /// </summary>
            public static int Guardar(Clases.AppVersion versionGuardar)
            {
                try
                {
                    using (var conn = new SqlConnection(Configuracion.CadenaConexion()))
                    {
                        conn.Open();

                        if (versionGuardar.Id == 0)
                        {
                            using (SqlCommand cmd = new SqlCommand(@"INSERT INTO [App].[Version] (IdApp, Nombre, Codigo, Descripcion, Fecha, IdEstatusVersion, PropiedadesJsonStr) VALUES (@IdApp, @Nombre, @Codigo, @Descripcion, @Fecha, @IdEstatusVersion, @PropiedadesJsonStr); SELECT SCOPE_IDENTITY();", conn))
                            {
                                cmd.Parameters.AddWithValue("@IdApp", versionGuardar.App.Id);
                                cmd.Parameters.AddWithValue("@Nombre", versionGuardar.Nombre);
                                cmd.Parameters.AddWithValue("@Codigo", versionGuardar.Codigo);
                                cmd.Parameters.AddWithValue("@Descripcion", versionGuardar.Descripcion);
                                // Fecha is passed as the object's DateTime value, so the column
                                // gets the date the object carries and not the server's current
                                // time.
                                cmd.Parameters.AddWithValue("@Fecha", versionGuardar.Fecha);
                                cmd.Parameters.AddWithValue("@IdEstatusVersion", (byte)versionGuardar.EstatusVersion);
                                cmd.Parameters.AddWithValue("@PropiedadesJsonStr", versionGuardar.PropiedadesJsonStr);

                                // SCOPE_IDENTITY returns a decimal, so Convert.ToInt32 is needed
                                // to turn it into the int Id.
                                versionGuardar.Id = Convert.ToInt32(cmd.ExecuteScalar());
                            }
                        }
                        else
                        {
                            // Cambios is not written by this method. Changes are saved one by one
                            // through AppVersionCambio.Guardar.
                            using (SqlCommand cmd = new SqlCommand(@"UPDATE [App].[Version] SET IdApp = @IdApp, Nombre = @Nombre, Codigo = @Codigo, Descripcion = @Descripcion, Fecha = @Fecha, IdEstatusVersion = @IdEstatusVersion, PropiedadesJsonStr = @PropiedadesJsonStr WHERE Id = @Id", conn))
                            {
                                cmd.Parameters.AddWithValue("@IdApp", versionGuardar.App.Id);
                                cmd.Parameters.AddWithValue("@Nombre", versionGuardar.Nombre);
                                cmd.Parameters.AddWithValue("@Codigo", versionGuardar.Codigo);
                                cmd.Parameters.AddWithValue("@Descripcion", versionGuardar.Descripcion);
                                cmd.Parameters.AddWithValue("@Fecha", versionGuardar.Fecha);
                                cmd.Parameters.AddWithValue("@IdEstatusVersion", (byte)versionGuardar.EstatusVersion);
                                cmd.Parameters.AddWithValue("@PropiedadesJsonStr", versionGuardar.PropiedadesJsonStr);
                                cmd.Parameters.AddWithValue("@Id", versionGuardar.Id);

                                cmd.ExecuteNonQuery();
                            }
                        }
                    }
                    return versionGuardar.Id;
                }
                catch (Exception ex)
                {
                    UltimoError = "Error al guardar datos en la base de datos: " + ex.Message;
                    return -1;
                }
            }
            /// <summary>
            /// Returns true when the three-delete batch runs, and false with UltimoError set when
            /// any part throws. A false result may still follow deletes that already took effect.
            /// </summary>
            public static bool Eliminar(int idVersion)
            {
                try
                {
                    using (var conn = new SqlConnection(Configuracion.CadenaConexion()))
                    {
                        conn.Open();


                        // The three deletes run as one batch: change rows and per-version file
                        // rows go first, and the version row goes last, so rows that point to it
                        // are removed before it is. The batch is not wrapped in a transaction, so
                        // a failure partway through leaves the earlier deletes in place.
                        using (SqlCommand cmd = new SqlCommand("""

                                                delete from  [App].[VersionCambio]  
                                                WHERE IdVersion = @Id
                                            
                                                delete from  [App].[ArchivoVersion]  
                                                WHERE IdAppVersion = @Id
                                
                                                delete from  [App].[Version]  
                                                WHERE Id = @Id

                                """, conn))
                        {
                            // One @Id parameter feeds all three statements in the batch.
                            cmd.Parameters.AddWithValue("@Id", idVersion);


                            cmd.ExecuteNonQuery();
                        }
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    UltimoError = "Error al guardar datos en la base de datos: " + ex.Message;
                    return false;
                }
            }
            /// <summary>
            /// Loads the version without its changes and with App holding only its Id, because
            /// ObtenerLista is called with its default arguments.
            /// </summary>
            public static Clases.AppVersion Buscar(int idVersion)
            {
                // For example, idVersion = 12 appends "and id =12" after "where 1=1".
                var appVersiones = ObtenerLista($"and id ={idVersion}");

                if (appVersiones != null && appVersiones.Count > 0)
                {
                    var version = appVersiones.First();

                    return version;
                }
                return null;
            }
            /// <summary>
            /// Returns the active version of the app that has the highest Id, with its changes
            /// loaded, or null when there is none. The filter IdEstatusVersion = 1 together with
            /// "top 1" and "Id desc" means "latest" is decided by insertion order, not by Codigo or
            /// Fecha.
            /// </summary>
            public static Clases.AppVersion ObtenerUltimaVersion(Clases.AppInfo app)
            {
                // app.Id is read while the filter is built, outside any try, so a null app throws
                // to the caller. For app 3 the filter is "and idApp =3 and IdEstatusVersion = "
                // followed by the numeric Disponible value.
                var appVersiones = ObtenerLista($"and idApp ={app.Id} and IdEstatusVersion = {(byte)Enums.EstatusVersion.Disponible}",
                    1, " Id desc ", true);

                if (appVersiones != null && appVersiones.Count > 0)
                {
                    var version = appVersiones.First();
                    // The list only fills App.Id, so the caller's full AppInfo object replaces the
                    // placeholder.
                    version.App = app;
                    return version;
                }
                return null;
            }


            /// <summary>
            /// Changes only the status column. Returns true even when no row has that Id, because
            /// the affected row count is not checked.
            /// </summary>
            public static bool ActualizarEstatus(int idVersion, Enums.EstatusVersion nuevoEstatus)
            {
                // Unlike Guardar, which rewrites every column from a loaded object, this needs
                // only the Id and the new status.
                try
                {
                    using (var conn = new SqlConnection(Configuracion.CadenaConexion()))
                    {
                        conn.Open();


                        using (SqlCommand cmd = new SqlCommand(@"UPDATE [App].[Version] SET IdEstatusVersion = @IdEstatusVersion 
                                   WHERE Id = @Id", conn))
                        {
                            cmd.Parameters.AddWithValue("@Id", idVersion);
                            cmd.Parameters.AddWithValue("@IdEstatusVersion", (byte)nuevoEstatus);

                            cmd.ExecuteNonQuery();
                        }
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    UltimoError = "Error al actualizar el estatus de la versión : " + ex.Message;
                    return false;
                }
            }



        }

        #endregion

        #region AppVersionCambio
        /// <summary>
        /// Maps [App].[VersionCambio] rows to Clases.AppVersionCambio for reading, saving and
        /// deleting single changes. AppVersion.ObtenerLista can also load changes in bulk, already
        /// attached to their versions.
        /// </summary>
        public static class AppVersionCambio
        {
            /// <summary>
            /// Change rows come back with only Version.Id filled in, not a full version object.
            /// </summary>
            public static List<Clases.AppVersionCambio> ObtenerLista(string condicionesExtra = null)
            {
                // Null only when the query itself fails, while an empty list means no change row
                // matched. A mapping error partway returns the changes read so far.
                List<Clases.AppVersionCambio> cambiosLista = null;

                try
                {
                    using (var conn = new SqlConnection(Configuracion.CadenaConexion()))
                    {
                        conn.Open();

                        string query = "SELECT * FROM [App].[VersionCambio] where 1=1 ";

                        if (!string.IsNullOrEmpty(condicionesExtra))
                        {
                            query += condicionesExtra;
                        }

                        using (var command = new SqlCommand(query, conn))
                        {
                            using (var adapter = new SqlDataAdapter(command))
                            {
                                DataTable dt = new DataTable();
                                adapter.Fill(dt);

                                cambiosLista = new List<Clases.AppVersionCambio>();
                                // Unlike the changes loaded through AppVersion.ObtenerLista, each
                                // row here gets its own new AppVersion placeholder, so two changes
                                // of the same version do not share an object.
                                foreach (DataRow rowVersion in dt.Rows)
                                {
                                    cambiosLista.Add(new Clases.AppVersionCambio
                                    {
                                        Id = Convert.ToInt32(rowVersion["Id"]),
                                        Version = new Clases.AppVersion { Id = Convert.ToInt32(rowVersion["IdVersion"]) },
                                        Descripcion = Convert.ToString(rowVersion["Descripcion"]),
                                        TipoCambio = (Enums.TipoCambio)Convert.ToByte(rowVersion["IdTipoCambio"]),
                                    });
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    UltimoError = "Error al cargar datos desde la base de datos: " + ex.Message;
                }
                return cambiosLista;
            }
            /// <summary>
            /// The change type is saved from IdTipoCambio, while reads fill TipoCambio. The
            /// insert/update choice and the -1 failure result follow the same rule as the other
            /// Guardar methods.
            /// </summary>
            public static int Guardar(Clases.AppVersionCambio cambioGuardar)
            {
                try
                {
                    using (var conn = new SqlConnection(Configuracion.CadenaConexion()))
                    {
                        conn.Open();

                        if (cambioGuardar.Id == 0)
                        {
                            using (SqlCommand cmd = new SqlCommand(@"INSERT INTO [App].[VersionCambio] (IdVersion, Descripcion, IdTipoCambio) VALUES (@IdVersion, @Descripcion, @IdTipoCambio); SELECT SCOPE_IDENTITY();", conn))
                            {
                                // Version must be set in both branches, because its Id is read for
                                // IdVersion.
                                cmd.Parameters.AddWithValue("@IdVersion", cambioGuardar.Version.Id);
                                cmd.Parameters.AddWithValue("@Descripcion", cambioGuardar.Descripcion);
                                cmd.Parameters.AddWithValue("@IdTipoCambio", cambioGuardar.IdTipoCambio);

                                cambioGuardar.Id = Convert.ToInt32(cmd.ExecuteScalar());
                            }
                        }
                        else
                        {
                            using (SqlCommand cmd = new SqlCommand(@"UPDATE [App].[VersionCambio] SET IdVersion = @IdVersion, Descripcion = @Descripcion, IdTipoCambio = @IdTipoCambio WHERE Id = @Id", conn))
                            {
                                cmd.Parameters.AddWithValue("@IdVersion", cambioGuardar.Version.Id);
                                cmd.Parameters.AddWithValue("@Descripcion", cambioGuardar.Descripcion);
                                cmd.Parameters.AddWithValue("@IdTipoCambio", cambioGuardar.IdTipoCambio);
                                cmd.Parameters.AddWithValue("@Id", cambioGuardar.Id);

                                cmd.ExecuteNonQuery();
                            }
                        }
                    }
                    return cambioGuardar.Id;
                }
                catch (Exception ex)
                {
                    UltimoError = "Error al guardar datos en la base de datos: " + ex.Message;
                    return -1;
                }
            }
            /// <summary>
            /// Deletes one change by its own Id. Returns true whether or not a row matched, and
            /// false with UltimoError set when the command throws.
            /// </summary>
            public static bool Eliminar(int idVersionCambio)
            {
                try
                {
                    using (var conn = new SqlConnection(Configuracion.CadenaConexion()))
                    {
                        conn.Open();

                        using (SqlCommand cmd = new SqlCommand(@"DELETE FROM [App].[VersionCambio] WHERE Id = @Id", conn))
                        {
                            cmd.Parameters.AddWithValue("@Id", idVersionCambio);
                            cmd.ExecuteNonQuery();
                        }
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    UltimoError = "Error al eliminar datos en la base de datos: " + ex.Message;
                    return false;
                }
            }
            /// <summary>
            /// Returns null both for a failed query and for an unknown Id, and the result carries
            /// only Version.Id.
            /// </summary>
            public static Clases.AppVersionCambio Buscar(int idVersionCambio)
            {
                var cambios = ObtenerLista($"and id ={idVersionCambio}");

                if (cambios != null && cambios.Count > 0)
                {
                    var cambio = cambios.First();
                    return cambio;
                }
                return null;
            }
        }
        #endregion

        #region AppComandoCompilación
        /// <summary>
        /// Maps [App].[ComandoCompilacion] rows to Clases.AppComandoCompilacion. ObtenerLista adds
        /// no ORDER BY, so nothing here sorts by Orden, and rows come back in whatever order the
        /// server returns them.
        /// </summary>
        public static class AppComandoCompilacion
        {
            public static List<Clases.AppComandoCompilacion> ObtenerLista(string condicionesExtra = null)
            {
                List<Clases.AppComandoCompilacion> comandosLista = null;

                try
                {
                    using (var conn = new SqlConnection(Configuracion.CadenaConexion()))
                    {
                        conn.Open();

                        string query = "SELECT * FROM [App].[ComandoCompilacion] where 1=1 ";

                        if (!string.IsNullOrEmpty(condicionesExtra))
                        {
                            query += condicionesExtra;
                        }

                        using (var command = new SqlCommand(query, conn))
                        {
                            using (var adapter = new SqlDataAdapter(command))
                            {
                                DataTable dt = new DataTable();
                                adapter.Fill(dt);

                                comandosLista = new List<Clases.AppComandoCompilacion>();
                                foreach (DataRow row in dt.Rows)
                                {
                                    // Orden is read as a byte, so stored values must fit in 0 to
                                    // 255.
                                    comandosLista.Add(new Clases.AppComandoCompilacion
                                    {
                                        Id = Convert.ToInt32(row["Id"]),
                                        App = new Clases.AppInfo(){ Id = Convert.ToInt32(row["IdApp"]) },
                                        Nombre = Convert.ToString(row["Nombre"]),
                                        Comando = Convert.ToString(row["Comando"]),
                                        Orden = Convert.ToByte(row["Orden"]),
                                    });
                                }
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    UltimoError = "Error al cargar datos desde la base de datos: " + ex.Message;
                }


                return comandosLista;
            }
            /// <summary>
            /// Follows the same insert-or-update rule as the other Guardar methods: Id 0 inserts
            /// and takes the new identity, and any other Id rewrites IdApp, Nombre, Comando and
            /// Orden. App must be set because App.Id is read in both branches.
            /// </summary>
            public static int Guardar(Clases.AppComandoCompilacion comandoGuardar)
            {
                try
                {
                    using (var conn = new SqlConnection(Configuracion.CadenaConexion()))
                    {
                        conn.Open();

                        if (comandoGuardar.Id == 0)
                        {
                            using (SqlCommand cmd = new SqlCommand(@"INSERT INTO [App].[ComandoCompilacion] (IdApp, Nombre, Comando,Orden) VALUES (@IdApp, @Nombre, @Comando,@Orden); SELECT SCOPE_IDENTITY();", conn))
                            {
                                cmd.Parameters.AddWithValue("@IdApp", comandoGuardar.App.Id);
                                cmd.Parameters.AddWithValue("@Nombre", comandoGuardar.Nombre);
                                cmd.Parameters.AddWithValue("@Comando", comandoGuardar.Comando);
                                cmd.Parameters.AddWithValue("@Orden", comandoGuardar.Orden);

                                comandoGuardar.Id = Convert.ToInt32(cmd.ExecuteScalar());
                            }
                        }
                        else
                        {
                            using (SqlCommand cmd = new SqlCommand(@"UPDATE [App].[ComandoCompilacion] SET IdApp = @IdApp, Nombre = @Nombre, Comando = @Comando, Orden = @Orden WHERE Id = @Id", conn))
                            {
                                cmd.Parameters.AddWithValue("@IdApp", comandoGuardar.App.Id);
                                cmd.Parameters.AddWithValue("@Nombre", comandoGuardar.Nombre);
                                cmd.Parameters.AddWithValue("@Comando", comandoGuardar.Comando);
                                cmd.Parameters.AddWithValue("@Orden", comandoGuardar.Orden);
                                cmd.Parameters.AddWithValue("@Id", comandoGuardar.Id);

                                cmd.ExecuteNonQuery();
                            }
                        }
                    }
                    return comandoGuardar.Id;
                }
                catch (Exception ex)
                {
                    UltimoError = "Error al guardar datos en la base de datos: " + ex.Message;
                    return -1;
                }
            }
            /// <summary>
            /// Returns true once the DELETE runs, matched or not, and false with UltimoError set
            /// when it throws.
            /// </summary>
            public static bool Eliminar(int idComando)
            {
                try
                {
                    using (var conn = new SqlConnection(Configuracion.CadenaConexion()))
                    {
                        conn.Open();

                        using (SqlCommand cmd = new SqlCommand(@"DELETE FROM [App].[ComandoCompilacion] WHERE Id = @Id", conn))
                        {
                            cmd.Parameters.AddWithValue("@Id", idComando);
                            cmd.ExecuteNonQuery();
                        }
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    UltimoError = "Error al eliminar datos en la base de datos: " + ex.Message;
                    return false;
                }
            }
            /// <summary>
            /// Returns null both when the query fails and when no row matches.
            /// </summary>
            public static Clases.AppComandoCompilacion Buscar(int idComando)
            {
                // SQL keywords are case-insensitive, so the upper-case AND here works the same as
                // the lower-case "and" in the other filters.
                var comandos = ObtenerLista($"AND Id = {idComando}");
                if (comandos == null) return null;
                // FirstOrDefault gives null on an empty list, which is why only the null-list case
                // needs its own check.
                return comandos.FirstOrDefault();
            }
        }
        #endregion

        #region AppArchivo
        /// <summary>
        /// Maps [App].[Archivo] rows to Clases.AppArchivo. BuscarORegistrar looks files up by
        /// folder, name and app, and creates one when none is found.
        /// </summary>
        public static class AppArchivo
        {
            public static List<Clases.AppArchivo> ObtenerLista(string condicionesExtra = null)
            {
                List<Clases.AppArchivo> archivosLista = null;

                try
                {
                    using (var conn = new SqlConnection(Configuracion.CadenaConexion()))
                    {
                        conn.Open();

                        string query = "SELECT * FROM [App].[Archivo] where 1=1 ";

                        if (!string.IsNullOrEmpty(condicionesExtra))
                        {
                            query += condicionesExtra;
                        }

                        using (var command = new SqlCommand(query, conn))
                        {
                            using (var adapter = new SqlDataAdapter(command))
                            {
                                DataTable dt = new DataTable();
                                adapter.Fill(dt);

                                archivosLista = new List<Clases.AppArchivo>();
                                foreach (DataRow row in dt.Rows)
                                {
                                    // PropiedadesJsonStr goes through object.ToString, which gives
                                    // an empty string for DBNull, the same result Convert.ToString
                                    // gives for the other text columns.
                                    archivosLista.Add(new Clases.AppArchivo
                                    {
                                        Id = Convert.ToInt32(row["Id"]),
                                        App = new Clases.AppInfo(){ Id = Convert.ToInt32(row["IdApp"]) },
                                        Nombre = Convert.ToString(row["Nombre"]),
                                        Carpeta = Convert.ToString(row["Carpeta"]),
                                        Estatus = (Enums.EstatusArchivo)Convert.ToByte(row["IdEstatusArchivo"]),
                                        PropiedadesJsonStr = row["PropiedadesJsonStr"].ToString(),
                                    });
                                }
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    UltimoError = "Error al cargar datos desde la base de datos: " + ex.Message;
                }


                return archivosLista;
            }
            /// <summary>
            /// Looks up a file by folder, name and app. If no such file exists, it saves the given
            /// one and returns it with its new Id. Quotes in the name and folder are doubled before
            /// they go into the literal; for example, O'Neil becomes 'O''Neil'. If the lookup query
            /// fails, the list is null and the method falls through to an insert. Returns null when
            /// the insert fails.
            /// </summary>
            public static Clases.AppArchivo BuscarORegistrar(Clases.AppArchivo archivo)
            {
                // archivo.App.Id is read without a null check and outside any try, so a null App
                // throws to the caller. A null Carpeta becomes an empty literal, "AND Carpeta =
                // ''", which matches only rows whose stored folder is an empty string and never
                // rows holding NULL.
                var archivos = ObtenerLista($"AND Carpeta = '{archivo.Carpeta?.Replace("'", "''")}' and Nombre = '{archivo.Nombre?.Replace("'", "''")}' and IdApp = {archivo.App.Id}");
                if (archivos != null && archivos.Count > 0) return archivos.FirstOrDefault();

                // Guardar follows the object's own Id, so an archivo that arrives with a nonzero
                // Id is updated rather than inserted. For Id 0 it inserts and has already set
                // archivo.Id.
                var archivoId = Guardar(archivo);
                if (archivoId > 0)
                {
                    // On the insert path Guardar has already stored this value in archivo.Id, so
                    // this assignment keeps the same number.
                    archivo.Id = archivoId;
                    return archivo;
                }
                return null;
            }

            /// <summary>
            /// Writes the file row. The status is sent from IdEstatus while ObtenerLista fills
            /// Estatus, and App.Id is read in both branches, so App must be set.
            /// </summary>
            public static int Guardar(Clases.AppArchivo archivoGuardar)
            {
                try
                {
                    using (var conn = new SqlConnection(Configuracion.CadenaConexion()))
                    {
                        conn.Open();

                        if (archivoGuardar.Id == 0)
                        {
                            using (SqlCommand cmd = new SqlCommand(@"INSERT INTO [App].[Archivo] ( IdApp, Nombre, Carpeta, IdEstatusArchivo, PropiedadesJsonStr) VALUES ( @IdApp, @Nombre, @Carpeta, @IdEstatusArchivo, @PropiedadesJsonStr); SELECT SCOPE_IDENTITY();", conn))
                            {
                                cmd.Parameters.AddWithValue("@IdApp", archivoGuardar.App.Id);
                                cmd.Parameters.AddWithValue("@Nombre", archivoGuardar.Nombre);
                                cmd.Parameters.AddWithValue("@Carpeta", archivoGuardar.Carpeta);
                                cmd.Parameters.AddWithValue("@IdEstatusArchivo", archivoGuardar.IdEstatus);
                                cmd.Parameters.AddWithValue("@PropiedadesJsonStr", archivoGuardar.PropiedadesJsonStr);

                                archivoGuardar.Id = Convert.ToInt32(cmd.ExecuteScalar());
                            }
                        }
                        else
                        {
                            // IdApp is added as a parameter but is not in the SET clause, so an
                            // update never moves a file to another app.
                            using (SqlCommand cmd = new SqlCommand(@"UPDATE [App].[Archivo] SET   Nombre = @Nombre, Carpeta = @Carpeta, IdEstatusArchivo = @IdEstatusArchivo, PropiedadesJsonStr = @PropiedadesJsonStr WHERE Id = @Id", conn))
                            {
                                cmd.Parameters.AddWithValue("@Id", archivoGuardar.Id);
                                cmd.Parameters.AddWithValue("@IdApp", archivoGuardar.App.Id);
                                cmd.Parameters.AddWithValue("@Nombre", archivoGuardar.Nombre);
                                cmd.Parameters.AddWithValue("@Carpeta", archivoGuardar.Carpeta);
                                cmd.Parameters.AddWithValue("@IdEstatusArchivo", archivoGuardar.IdEstatus);
                                cmd.Parameters.AddWithValue("@PropiedadesJsonStr", archivoGuardar.PropiedadesJsonStr);

                                cmd.ExecuteNonQuery();
                            }
                        }
                    }
                    return archivoGuardar.Id;
                }
                catch (Exception ex)
                {
                    UltimoError = "Error al guardar datos en la base de datos: " + ex.Message;
                    return -1;
                }
            }
        }
        #endregion

        #region AppArchivoVersion

        /// <summary>
        /// Stores and reads [App].[ArchivoVersion] rows, each tying a file in [App].[Archivo] to an
        /// app version with its size, date, URL, status and hash. Reads join the file table so they
        /// can filter or load by folder and name.
        /// </summary>
        public static class AppArchivoVersion
        {
            public static int Guardar(Clases.AppArchivoVersion archivoVersionGuardar)
            {
                try
                {
                    using (var conn = new SqlConnection(Configuracion.CadenaConexion()))
                    {
                        conn.Open();

                        if (archivoVersionGuardar.Id == 0)
                        {
                            using (SqlCommand cmd = new SqlCommand(@"INSERT INTO [App].[ArchivoVersion] (Guid, IdAppArchivo, IdAppVersion, TamanoEnBytes, FechaModificacion, Url, IdEstatusArchivo, PropiedadesJsonStr, HashMD5) VALUES (  @Guid, @IdAppArchivo, @IdAppVersion, @TamanoEnBytes, @FechaModificacion, @Url, @IdEstatusArchivo, @PropiedadesJsonStr,@HashMD5); SELECT SCOPE_IDENTITY();", conn))
                            {
                                // The Guid comes from the caller and is not generated here.
                                // Eliminar later deletes by this value, so each record needs its
                                // own Guid for that delete to reach only one row.
                                cmd.Parameters.AddWithValue("@Guid", archivoVersionGuardar.Guid);
                                // Archivo and Version must both be set, because their Ids are read
                                // in either branch.
                                cmd.Parameters.AddWithValue("@IdAppArchivo", archivoVersionGuardar.Archivo.Id);
                                cmd.Parameters.AddWithValue("@IdAppVersion", archivoVersionGuardar.Version.Id);
                                cmd.Parameters.AddWithValue("@TamanoEnBytes", archivoVersionGuardar.TamanoEnBytes);
                                cmd.Parameters.AddWithValue("@FechaModificacion", archivoVersionGuardar.FechaModificacion);
                                cmd.Parameters.AddWithValue("@Url", archivoVersionGuardar.Url);
                                cmd.Parameters.AddWithValue("@IdEstatusArchivo", archivoVersionGuardar.IdEstatus);
                                cmd.Parameters.AddWithValue("@PropiedadesJsonStr", archivoVersionGuardar.PropiedadesJsonStr);
                                cmd.Parameters.AddWithValue("@HashMD5", archivoVersionGuardar.HashMD5);

                                archivoVersionGuardar.Id = Convert.ToInt32(cmd.ExecuteScalar());
                            }
                        }
                        else
                        {
                            // The update rewrites every column, including Guid and both foreign
                            // Ids, from the object's current values.
                            using (SqlCommand cmd = new SqlCommand(@"UPDATE [App].[ArchivoVersion] SET Guid = @Guid, IdAppArchivo = @IdAppArchivo, IdAppVersion = @IdAppVersion, TamanoEnBytes = @TamanoEnBytes, FechaModificacion = @FechaModificacion, Url = @Url, IdEstatusArchivo = @IdEstatusArchivo, PropiedadesJsonStr = @PropiedadesJsonStr, HashMD5 = @HashMD5 WHERE Id = @Id", conn))
                            {
                                cmd.Parameters.AddWithValue("@Id", archivoVersionGuardar.Id);
                                cmd.Parameters.AddWithValue("@Guid", archivoVersionGuardar.Guid);
                                cmd.Parameters.AddWithValue("@IdAppArchivo", archivoVersionGuardar.Archivo.Id);
                                cmd.Parameters.AddWithValue("@IdAppVersion", archivoVersionGuardar.Version.Id);
                                cmd.Parameters.AddWithValue("@TamanoEnBytes", archivoVersionGuardar.TamanoEnBytes);
                                cmd.Parameters.AddWithValue("@FechaModificacion", archivoVersionGuardar.FechaModificacion);
                                cmd.Parameters.AddWithValue("@Url", archivoVersionGuardar.Url);
                                cmd.Parameters.AddWithValue("@IdEstatusArchivo", archivoVersionGuardar.IdEstatus);
                                cmd.Parameters.AddWithValue("@PropiedadesJsonStr", archivoVersionGuardar.PropiedadesJsonStr);
                                cmd.Parameters.AddWithValue("@HashMD5", archivoVersionGuardar.HashMD5);

                                cmd.ExecuteNonQuery();
                            }
                        }
                    }
                    return archivoVersionGuardar.Id;
                }
                catch (Exception ex)
                {
                    UltimoError = "Error al guardar datos en la base de datos: " + ex.Message;
                    return -1;
                }
            }



            /// <summary>
            /// The filter uses the ar and arv aliases, so it works only with ObtenerLista's built
            /// query. The result's Archivo holds only its Id, because cargarArchivoBase is left
            /// false.
            /// </summary>
            public static Clases.AppArchivoVersion BuscarPorIdVersionNombreCarpeta(int idVersion, string nombre, string carpeta)
            {
                // nombre and carpeta are trimmed and have their quotes doubled. A null value
                // throws here, before the try inside ObtenerLista. With several matches, the first
                // one is the newest because the list is ordered by arv.id desc.
                var archivosVersion = ObtenerLista($" and arv.IdAppVersion = {idVersion} and ar.nombre = '{nombre.Trim().Replace("'", "''")}' and ar.carpeta = '{carpeta.Trim().Replace("'", "''")}' ");

                if (archivosVersion != null && archivosVersion.Count > 0)
                {
                    return archivosVersion.First();
                }
                return null;

            }

            /// <summary>
            /// Without queryEspecifico, this builds a join of App.Archivo and ArchivoVersion,
            /// appends the filter, and orders by newest version row first. With queryEspecifico,
            /// that text is run as is, and condicionesExtra is ignored. In both cases the result
            /// must expose the arv columns, and when cargarArchivoBase is set it must also have the
            /// aliased file columns.
            /// </summary>
            public static List<Clases.AppArchivoVersion> ObtenerLista(string condicionesExtra = null,
                bool cargarArchivoBase = false, string queryEspecifico = null)
            {
                // Null only if building or running the query fails before rows are mapped. A
                // mapping error partway leaves the rows converted so far.
                List<Clases.AppArchivoVersion> archivosVersionLista = null;

                try
                {
                    using (var conn = new SqlConnection(Configuracion.CadenaConexion()))
                    {
                        conn.Open();
                        string query = string.Empty;
                        // Only null selects the built query. Any other queryEspecifico value is
                        // run in its place.
                        if (queryEspecifico == null)
                        {
                            string camposArchivoBase = string.Empty;
                            if (cargarArchivoBase)
                            {
                                // The aliases keep the file's own status and properties apart from
                                // the arv columns that share those names. Without them, row
                                // lookups by name would hit the same column twice.
                                camposArchivoBase = """
                                                                     ,
                                                                     ar.Id as IdArchivo, 
                                                                     ar.IdApp, 
                                                                     ar.Nombre,
                                                                     ar.Carpeta,
                                                                     ar.IdEstatusArchivo as IdEstatusArchivoAr,
                                                                     ar.PropiedadesJsonStr as PropiedadesJsonStrAr
                                    """;
                            }

                            // With the filter " and arv.IdAppVersion = 4" and no file columns, the
                            // text becomes " Select arv.*  from App.Archivo ar  inner join
                            // App.ArchivoVersion arv on ar.Id = arv.IdAppArchivo where 1=1  and
                            // arv.IdAppVersion = 4 order by arv.id desc ". The inner join leaves
                            // out version rows whose file row is missing.
                            query = " Select arv.* " + camposArchivoBase + " from App.Archivo ar " +
                                    " inner join App.ArchivoVersion arv on ar.Id = arv.IdAppArchivo where 1=1 ";

                            if (!string.IsNullOrEmpty(condicionesExtra))
                            {
                                query += condicionesExtra;
                            }

                            // The sort is always added last, so condicionesExtra must not contain
                            // its own ORDER BY.
                            query += " order by arv.id desc ";
                        }
                        else
                        {
                            query = queryEspecifico;
                        }


                        using (var command = new SqlCommand(query, conn))
                        {
                            using (var adapter = new SqlDataAdapter(command))
                            {
                                DataTable dt = new DataTable();
                                adapter.Fill(dt);

                                archivosVersionLista = new List<Clases.AppArchivoVersion>();
                                foreach (DataRow row in dt.Rows)
                                {
                                    // row["Id"] resolves to arv.Id because the file's Id is
                                    // aliased as IdArchivo. Guid.Parse throws when the stored text
                                    // is not a valid Guid, which ends the loop through the catch.
                                    var archivoVersion = new Clases.AppArchivoVersion
                                    {
                                        Id = Convert.ToInt32(row["Id"]),
                                        Guid = Guid.Parse(Convert.ToString(row["Guid"])),
                                        Archivo = new Clases.AppArchivo(){ Id = Convert.ToInt32(row["IdAppArchivo"]) },
                                        Version = new Clases.AppVersion(){ Id = Convert.ToInt32(row["IdAppVersion"]) },
                                        TamanoEnBytes = Convert.ToInt64(row["TamanoEnBytes"]),
                                        FechaModificacion = Convert.ToDateTime(row["FechaModificacion"]),
                                        Url = Convert.ToString(row["Url"]),
                                        Estatus = (Enums.EstatusArchivo)Convert.ToByte(row["IdEstatusArchivo"]),
                                        PropiedadesJsonStr = row["PropiedadesJsonStr"].ToString(),
                                        HashMD5 = Convert.ToString(row["HashMD5"]),
                                    };

                                    // With file columns present, the placeholder Archivo that only
                                    // had its Id is replaced by a complete file object.
                                    if (cargarArchivoBase)
                                    {
                                        // IdArchivo is the same file row that IdAppArchivo points
                                        // to through the join, so this object's Id matches the
                                        // placeholder it replaces.
                                        archivoVersion.Archivo = new Clases.AppArchivo(){
                                            Id = Convert.ToInt32(row["IdArchivo"]),
                                            App = new Clases.AppInfo(){ Id = Convert.ToInt32(row["IdApp"]) },
                                            Nombre = Convert.ToString(row["Nombre"]),
                                            Carpeta = Convert.ToString(row["Carpeta"]),
                                            Estatus = (Enums.EstatusArchivo)Convert.ToByte(row["IdEstatusArchivoAr"]),
                                            PropiedadesJsonStr = row["PropiedadesJsonStrAr"].ToString(),
                                        };
                                    }

                                    archivosVersionLista.Add(archivoVersion);
                                }
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    UltimoError = "Error al cargar datos desde la base de datos: " + ex.Message;
                }


                return archivosVersionLista;
            }

            /// <summary>
            /// The SQL text comes from the shared query builder, and the file columns are requested
            /// because the rows are read with cargarArchivoBase set.
            /// </summary>
            public static List<Clases.AppArchivoVersion> ObtenerUltimosActualizados(int idApp,
                DateTime? fechaAPartir = null)
            {
                // The query comes from BDHelperSACCore, built from idApp and the optional
                // fechaAPartir. Because it is passed as queryEspecifico, it runs unchanged, with
                // no filter or ORDER BY added here.
                var query = RalnoNex.Clases.Sistema.BDHelperSACCore.Querys.AppArchivoVersion.ObtenerUltimosActualizados(
                    idApp, fechaAPartir);

                // A failed query gives null rather than an empty list, so callers have to check
                // for both.
                return ObtenerLista(queryEspecifico: query, cargarArchivoBase: true);
            }

            /// <summary>
            /// Deletes by Guid rather than Id, so every row with that Guid is removed. Returns true
            /// whether or not any row matched.
            /// </summary>
            public static bool Eliminar(Guid guidArchivoVersion)
            {
                try
                {
                    using (var conn = new SqlConnection(Configuracion.CadenaConexion()))
                    {
                        conn.Open();

                        // Removes only the file-version record, and the [App].[Archivo] row it
                        // points to is left in place.
                        using (SqlCommand cmd = new SqlCommand(@"DELETE FROM [App].[ArchivoVersion] WHERE Guid = @Guid", conn))
                        {
                            cmd.Parameters.AddWithValue("@Guid", guidArchivoVersion);
                            cmd.ExecuteNonQuery();
                        }
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    UltimoError = "Error al eliminar datos en la base de datos: " + ex.Message;
                    return false;
                }
            }
        }
        #endregion

    }
}
