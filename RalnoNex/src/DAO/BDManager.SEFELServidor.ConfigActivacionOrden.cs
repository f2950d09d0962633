/*
 * Reads and writes server-user configuration parameters, license activations and purchase orders
 * in the server configuration database reached through ObtenerBDConfigServidor. Single-record
 * saves copy a domain object onto a table row object with BDHelper.EstablecerValoresCampos plus
 * explicit field overrides, insert or update it, and write the stored Id back onto the domain
 * object. Bulk changes and lookups build SQL text directly and run it through BDHelper.Ejecutar or
 * ScriptServidorManager. Most writes run inside an ObtenerTran scope whose Complete is reached
 * only after every step succeeds. Saving an order also rewrites its items, their tax rates and its
 * payer. Failures are logged and then rethrown, or reported as null or false, depending on the
 * method.
 */
using Newtonsoft.Json;
using VELDEVAN.Base;
using RalnoNex.Clases;
using RalnoNex.Clases.Servidor;
using RalnoNex.Clases.Sistema;
using RalnoNex.DAO.Tablas.RENDALORServidor;
using RalnoNex.DAO.Tablas.SEFELServidor;
using RalnoNex.Enums;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Transactions;

namespace RalnoNex.DAO
{
    public static partial class BDManager
    {
        #region SEFELServidor

        #region Configuracion

        public static partial class SEFELServidor
        {
            public static partial class Configuracion
            {
                /// <summary>
                /// Returns the stored Id. With esSincronizacion false, an Id of 0 means insert and
                /// any other Id is looked up. With esSincronizacion true, the row is always looked
                /// up by Guid and the incoming Id is ignored. Example: a sync call carrying Id 7
                /// whose Guid matches stored row 42 updates row 42 and returns 42.
                /// </summary>
                public static int Guardar(Clases.Servidor.Configuracion config, bool esSincronizacion = false)
                {
                    try
                    {
                        using (var tran = ObtenerTran())
                        {
                            var bdConfigServidor = ObtenerBDConfigServidor();
                            var esNuevo = true;
                            var config_ = new UsuarioServidorConfiguracion();

                            // Only a non-sync call with Id 0 skips the lookup; a sync call with Id
                            // 0 still searches by Guid.
                            if (config.Id == 0 && !esSincronizacion)
                            {
                                config_.EstablecerValorCampo("Guid", config.Guid);
                            }
                            else
                            {
                                if (!esSincronizacion)
                                {
                                    config_ = BDHelper.BuscarPorId(bdConfigServidor, config_, config.Id);
                                }
                                else
                                {
                                    config_ = BDHelper.BuscarPorGuid(bdConfigServidor, config_, config.Guid);
                                }
                                
                                // A lookup that finds nothing falls back to an insert, so an
                                // unknown Id or Guid creates a new row instead of failing.
                                if (config_ == null)
                                {
                                    config_ = new UsuarioServidorConfiguracion();
                                }
                                else
                                {
                                    esNuevo = false;
                                    // Taking the Id from the found row is what aligns a
                                    // Guid-matched sync record with the local identity.
                                    config.Id = config_.ObtenerValorCampo<int>(nameof(UsuarioServidorConfiguracion.Id));
                                }

                                // The Guid is written in both outcomes, so an update matched by Id
                                // also stores the incoming Guid.
                                config_.EstablecerValorCampo("Guid", config.Guid);
                            }

                            // The enum properties are stored under the table's id columns as byte
                            // values, alongside the fields copied by name.
                            BDHelper.EstablecerValoresCampos(config, config_, new TupleList<string, object>
                            {
                                {nameof(UsuarioServidorConfiguracion.IdParamConfiguracion), (byte)config.ParamConfiguracion},
                                { nameof(UsuarioServidorConfiguracion.IdEstatus), (byte)config.Estatus },
                            });

                            if (esNuevo)
                            {
                                config_ = BDHelper.Insertar(bdConfigServidor, config_);
                            }
                            else
                            {
                                // Updates pass actualizarCampoIdSync: true; inserts do not.
                                BDHelper.Actualizar(bdConfigServidor, config_, actualizarCampoIdSync: true);
                            }

                            // Read after Insertar so that a new row's generated Id reaches both
                            // the caller and config.
                            config.Id = config_.ObtenerValorCampo<int>(nameof(UsuarioServidorConfiguracion.Id));

                            // If anything above throws, Complete is skipped and the catch logs and
                            // rethrows.
                            tran.Complete();

                            return config.Id;
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error("Error al tratar de guardar la configuración de usuario servidor", ex);
                        throw;
                    }
                }

                /// <summary>
                /// Each tuple holds the parameter, Valor and Valor2 for an existing row of this
                /// server user. A parameter with no row throws, which skips Complete, so the
                /// updates made earlier in the loop are not completed either.
                /// </summary>
                public static void Guardar(int idUsuarioServidor, List<Tuple<ParamConfiguracion, string, string>> listaConfigs)
                {
                    using (var tran = ObtenerTran())
                    {
                        var bdConfigServidor = ObtenerBDConfigServidor();

                        foreach (var item in listaConfigs)
                        {
                            // This is only an existence check; the update below is keyed on user
                            // and parameter, not on this row.
                            var item_ = CompilacionConsultas.SEFELServidor.Configuracion.BuscarPorIdUsrServidorIdParamConfig(bdConfigServidor, idUsuarioServidor, Convert.ToByte(item.Item1)).FirstOrDefault();
                            if (item_ != null)
                            {
                                // Single quotes are doubled for the SQL literal, so a'b becomes
                                // 'a''b'. A null value interpolates as an empty string, which
                                // stores '' and not NULL. Every row matching the user and
                                // parameter is updated.
                                BDHelper.Ejecutar(bdConfigServidor, $@"update UsuarioServidorConfiguracion set Valor = '{item.Item2?.Replace("'", "''")}', Valor2='{item.Item3?.Replace("'", "''")}'
                                                        where  idUsuarioServidor = {idUsuarioServidor} and  IdParamConfiguracion = {Convert.ToByte(item.Item1)}  ");
                            }
                            else
                            {
                                // The message gives the parameter both as its number and as its
                                // enum name.
                                throw new Exception(string.Format("Configuración para usuario servidor {0} y idparamconfiguración {1} ({2}) no encontrado", idUsuarioServidor, Convert.ToInt32(item.Item1).ToString(), item.Item1.ToString()));
                            }
                        }

                        tran.Complete();
                    }
                }

                /// <summary>
                /// Returns six tuples pairing the user id with each MercadoPago parameter and the
                /// matching column text. The list is empty when the query returns no rows, and null
                /// after a logged exception.
                /// </summary>
                public static List<Tuple<int, ParamConfiguracion, string>> ObtenerListaConfigMercadoLibre(int idUsuarioServidor, bool descartarEliminados)
                {
                    try
                    {
                        var lista = new List<Tuple<int, ParamConfiguracion, string>>();
                        var bdConfigServidor = ObtenerBDConfigServidor();

                        var tabla = ScriptServidorManager.Consultar(QuerysServidor.UsuarioServidor.ObtenerListaConfigMercadoLibre(
                                idUsuarioServidor, descartarEliminados), bdConfigServidor);

                        // Only the first row is read; a DBNull column becomes an empty string
                        // through ToString.
                        if (tabla.Rows.Count > 0)
                        {
                            lista.Add(new Tuple<int, ParamConfiguracion, string>(idUsuarioServidor, ParamConfiguracion.AccessTokenProd, tabla.Rows[0]["MercadoPago_AccessToken"].ToString()));
                            lista.Add(new Tuple<int, ParamConfiguracion, string>(idUsuarioServidor, ParamConfiguracion.PublicKeyProd, tabla.Rows[0]["MercadoPago_PublicKey"].ToString()));
                            lista.Add(new Tuple<int, ParamConfiguracion, string>(idUsuarioServidor, ParamConfiguracion.ClientIdMP, tabla.Rows[0]["MercadoPago_ClientId"].ToString()));
                            lista.Add(new Tuple<int, ParamConfiguracion, string>(idUsuarioServidor, ParamConfiguracion.ClientSecretMP, tabla.Rows[0]["MercadoPago_ClientSecret"].ToString()));
                            lista.Add(new Tuple<int, ParamConfiguracion, string>(idUsuarioServidor, ParamConfiguracion.AccessTokenDebug, tabla.Rows[0]["MercadoPago_AccessTokenDebug"].ToString()));
                            lista.Add(new Tuple<int, ParamConfiguracion, string>(idUsuarioServidor, ParamConfiguracion.PublicKeyDebug, tabla.Rows[0]["MercadoPago_PublicKeyDebug"].ToString()));
                        }


                        return lista;
                    }
                    catch (Exception ex)
                    {
                        log.Error("error en ObtenerLista de registros de timbre de servidor", ex);
                        return null;
                    }
                }

                /// <summary>
                /// Clears the user's parameter rows with ids 100 to 106, then inserts one row per
                /// tuple with a new Guid, status 1, the current time, Eliminado 0 and a null
                /// Valor2. Returns false after logging any failure.
                /// </summary>
                public static bool GuardarConfigMercadoLibre(int idUsuarioServidor, List<Tuple<ParamConfiguracion, string>> parametrosConfigMP)
                {
                    try
                    {
                        var bdConfigServidor = ObtenerBDConfigServidor();

                        // Despite its name, queryDelete accumulates the whole batch: one delete
                        // followed by one INSERT per parameter.
                        var queryDelete = $" delete from UsuarioServidorConfiguracion where idusuarioservidor = {idUsuarioServidor} and IdParamConfiguracion>=100 and IdParamConfiguracion<=106";

                        foreach (var item in parametrosConfigMP)
                        {
                            // A null value is stored as an empty string, and quotes are doubled as
                            // in the other literals. Parameters outside 100 to 106 are not cleared
                            // by the delete.
                            queryDelete += $@"
                                        INSERT INTO [dbo].[UsuarioServidorConfiguracion]
                                                   ([Guid]
                                                   ,[IdUsuarioServidor]
                                                   ,[IdParamConfiguracion]
                                                   ,[Valor]
                                                   ,[IdEstatus]
                                                   ,[FechaActualizacion]
                                                   ,[Eliminado]
                                                   ,[Valor2])
                                             VALUES
                                                   (newid()
                                                   ,{idUsuarioServidor}
                                                   ,{Convert.ToInt32(item.Item1)}
                                                   ,'{(item.Item2 ?? "").Replace("'", "''")}'
                                                   ,1
                                                   ,getdate()
                                                   ,0
                                                   ,null){Environment.NewLine}";
                        }
                        // The batch goes to the database in a single Ejecutar call, with no
                        // ObtenerTran scope here.
                        BDHelper.Ejecutar(bdConfigServidor, queryDelete);
                        return true;
                    }
                    catch (Exception ex)
                    {
                        log.Error("No se pudo guardar la configuración", ex);
                        return false;
                    }
                }
            }
            #endregion

            #region Activacion

            /// <summary>
            /// Holds reads and writes for UsuarioServidorActivacion rows, converting between them
            /// and the domain Activacion.
            /// </summary>
            public static class Activacion
            {
                /// <summary>
                /// Returns null for null input. Otherwise it maps the row and fills
                /// IdUsuarioServidorActivacion from the row's IdUsuarioServidor column, the reverse
                /// of the assignment made in Guardar.
                /// </summary>
                public static RalnoNex.Clases.Servidor.Activacion ObtenerObjetoActivacion(UsuarioServidorActivacion activacion)
                {
                    if (activacion != null)
                    {
                        return BDHelper.Mapear<RalnoNex.Clases.Servidor.Activacion>(activacion, new TupleList<string, Func<string, object>>
                        {
                            { nameof(RalnoNex.Clases.Servidor.Activacion.IdUsuarioServidorActivacion), p => activacion.ObtenerValorCampo<int>(nameof(UsuarioServidorActivacion.IdUsuarioServidor)) },
                        });
                    }

                    return null;
                }

                /// <summary>
                /// Materializes the compiled query, then maps each row. The result is empty when
                /// there are no rows, and null after a logged exception.
                /// </summary>
                public static List<RalnoNex.Clases.Servidor.Activacion> ObtenerLista(int idUsuarioServidor)
                {
                    try
                    {
                        return CompilacionConsultas.SEFELServidor.Activacion.ObtenerLista(ObtenerBDConfigServidor(), idUsuarioServidor).ToList().Select(item => ObtenerObjetoActivacion(item)).ToList();
                    }
                    catch (Exception ex)
                    {
                        log.Error("error en ObtenerLista de registros de activacion", ex);
                        return null;
                    }
                }

                /// <summary>
                /// Returns true whether or not a row with that id existed; exceptions propagate to
                /// the caller.
                /// </summary>
                public static bool Eliminar(int idConfig)
                {
                    using (var tran = ObtenerTran())
                    {
                        BDHelper.Ejecutar(ObtenerBDConfigServidor(), $"delete from UsuarioServidorActivacion where id = {idConfig}");
                        tran.Complete();
                        return true;
                    }
                }

                /// <summary>
                /// Always inserts a new activation and never updates one, then returns the
                /// generated Id. Exceptions are logged and rethrown.
                /// </summary>
                public static int Guardar(RalnoNex.Clases.Servidor.Activacion activacion)
                {
                    try
                    {
                        using (var tran = ObtenerTran())
                        {
                            var bdConfigServidor = ObtenerBDConfigServidor();
                            var activacion_ = new UsuarioServidorActivacion();

                            var idUsuarioServidorOrden = 0;
                            // A missing order, or one that has not been saved yet (Id 0 or less),
                            // is stored as order id 0.
                            if (activacion.Orden != null && activacion.Orden.Id > 0)
                            {
                                idUsuarioServidorOrden = activacion.Orden.Id;
                            }

                            BDHelper.EstablecerValoresCampos(activacion, activacion_, new TupleList<string, object>()
                            {
                                { nameof(UsuarioServidorActivacion.UsuarioServidorOrdenId), idUsuarioServidorOrden },
                                { nameof(UsuarioServidorActivacion.IdUsuarioServidor), activacion.IdUsuarioServidorActivacion },
                            });

                            activacion_ = BDHelper.Insertar(bdConfigServidor, activacion_);
                            activacion.Id = activacion_.ObtenerValorCampo<int>(nameof(UsuarioServidorActivacion.Id));

                            tran.Complete();

                            return activacion.Id;
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error("Error al tratar de guardar la actgivacion de usuario servidor", ex);
                        throw;
                    }
                }

                /// <summary>
                /// The compiled query picks the activation for this user and plugin. When that
                /// query yields null, null is returned.
                /// </summary>
                public static RalnoNex.Clases.Servidor.Activacion ObtenerUltima(int idUsuarioServidor, int idPlugin)
                {
                    return ObtenerObjetoActivacion(CompilacionConsultas.SEFELServidor.Activacion.ObtenerUltima(ObtenerBDConfigServidor(), idUsuarioServidor, idPlugin));
                }

                /// <summary>
                /// Returns the numRegistros rows with the highest id, newest first. Only
                /// IdUsuarioServidor, DiasVigencia and FechaActivacion are filled. Example: 5
                /// returns the five highest ids. Errors are logged and give null.
                /// </summary>
                public static List<RalnoNex.Clases.Servidor.Activacion> ObtenerListaUltimos(int numRegistros)
                {
                    var lista = new List<RalnoNex.Clases.Servidor.Activacion>();
                    try
                    {
                        var bdConfigServidor = ObtenerBDConfigServidor();

                        // The nolock hint reads without shared locks, so rows from uncommitted
                        // transactions can appear.
                        var tabla = ScriptServidorManager.Consultar($@" 
                                    select top {numRegistros} 
                                            IdUsuarioServidor,DiasVigencia,FechaActivacion
                                    from [dbo].[UsuarioServidorActivacion] (nolock)  order by id desc ", bdConfigServidor);

                        foreach (DataRow row in tabla.Rows)
                        {
                            var item = new RalnoNex.Clases.Servidor.Activacion();
                            item.IdUsuarioServidor = Convert.ToInt32(row["IdUsuarioServidor"]);
                            item.DiasVigencia = Convert.ToInt32(row["DiasVigencia"]);
                            item.FechaActivacion = Convert.ToDateTime(row["FechaActivacion"]);
                            lista.Add(item);
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error("error en ObtenerLista de registros de activaciones", ex);
                        return null;
                    }
                    return lista;
                }

                /// <summary>
                /// Returns the id of the first activation linked to the order, or 0 when none is
                /// linked. Without ORDER BY, the row chosen when several match is not defined.
                /// </summary>
                public static int ObtenerIdPorIdOrden(int idOrden)
                {
                    var id = 0;
                    var bdConfigServidor = ObtenerBDConfigServidor();

                    var tabla = ScriptServidorManager.Consultar($@" 
                                    select id from [dbo].[UsuarioServidorActivacion] (nolock)  where UsuarioServidorOrdenId = {idOrden}", bdConfigServidor);

                    if (tabla.Rows.Count > 0)
                    {
                        id = Convert.ToInt32(tabla.Rows[0]["id"]);
                    }

                    return id;
                }

                /// <summary>
                /// Moves an activation to the server user identified by the Guid. It runs in a new,
                /// independent scope with read-uncommitted isolation and a three-minute timeout.
                /// </summary>
                public static bool CambiarUsuarioServidor(int idActivacion, Guid guidUsuarioServidorDestino)
                {
                    try
                    {
                        // RequiresNew keeps this change out of any ambient transaction, so it
                        // commits or rolls back on its own.
                        using (var tran = new TransactionScope(TransactionScopeOption.RequiresNew, new TransactionOptions { IsolationLevel = System.Transactions.IsolationLevel.ReadUncommitted, Timeout = TimeSpan.FromMinutes(3) }))
                        {
                            var bdConfigServidor = ObtenerBDConfigServidor();

                            // The script updates only when the target Guid resolves to a user and
                            // the activation id exists; otherwise it changes nothing.
                            if (ScriptServidorManager.Ejecutar($@" 
                                   declare @idActivacion int = {idActivacion}
                                   declare @guidUsuarioServidorDestino uniqueidentifier = '{guidUsuarioServidorDestino}'
                                   declare @idUsuarioServidorDestino int
   

                                   set @idUsuarioServidorDestino =  (select top 1 id from UsuarioServidor (nolock) where [Guid] = @guidUsuarioServidorDestino)

                                   if (@idUsuarioServidorDestino is not null)
                                   begin
		                                if (exists (select top 1 id from UsuarioServidorActivacion (nolock) where Id = @idActivacion))
		                                begin
			                                update UsuarioServidorActivacion set IdUsuarioServidor = @idUsuarioServidorDestino where Id = @idActivacion
		                                end
                                   end   
                                 ", bdConfigServidor) > 0)
                            {
                                // Completion and true follow only a positive result from Ejecutar.
                                // Any other result, or a logged exception, leaves the scope
                                // uncompleted and returns false.
                                tran.Complete();
                                return true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error("Problema al tratar de transferir la licencia", ex);
                    }
                    return false;
                }

                /// <summary>
                /// Counts the user's activations for the plugin, passing the plugin as its int
                /// value. count always yields exactly one row, so Rows[0] exists and the result is
                /// 0 when nothing matches.
                /// </summary>
                public static int ObtenerConta(int idUsuarioServidor, Plugin pluginAplica)
                {
                    var bdConfigServidor = ObtenerBDConfigServidor();

                    return Convert.ToInt32(ScriptServidorManager.Consultar($@" 
                                    select count(id) as conta from [dbo].[UsuarioServidorActivacion] (nolock)  where IdUsuarioServidor = {idUsuarioServidor} and IdPlugin = {(int)pluginAplica} ", bdConfigServidor).Rows[0]["conta"]);
                }
            }
            #endregion

            #region UsuarioServidorOrden

            public static partial class UsuarioServidorOrden
            {
                /// <summary>
                /// Maps every order row of the user through ObtenerPorFila; a user with no orders
                /// gets an empty list.
                /// </summary>
                public static List<Clases.UsuarioServidorOrden> ObtenerLista(int idUsuarioServidor)
                {
                    var lista = new List<RalnoNex.Clases.UsuarioServidorOrden>();
                    var bdConfigServidor = ObtenerBDConfigServidor();

                    var tabla = ScriptServidorManager.Consultar($@"select * from UsuarioServidorOrden (nolock) where 
                                                idusuarioservidor = {idUsuarioServidor}", bdConfigServidor);

                    if (tabla.Rows.Count > 0)
                    {
                        foreach (DataRow row in tabla.Rows)
                        {
                            lista.Add(ObtenerPorFila(row));
                        }
                    }
                    return lista;
                }

                public static bool Eliminar(int idOrden)
                {
                    var bdConfigServidor = ObtenerBDConfigServidor();
                    var query = $@"
                        declare @idOrden int = {idOrden}

                        delete from UsuarioServidorOrden where Id = @idOrden
                        delete from UsuarioServidorOrdenPayer where UsuarioServidorOrdenId = @idOrden
                        delete from UsuarioServidorOrdenItem where UsuarioServidorOrdenId = @idOrden
                        delete from UsuarioServidorOrdenItemTasaImpuesto 
                        where UsuarioServidorOrdenItemId in (
	                        select Id from UsuarioServidorOrdenItem (nolock) where UsuarioServidorOrdenId = @idOrden
                        )";

                    BDHelper.Ejecutar(bdConfigServidor, query);

                    return true;
                }

                /// <summary>
                /// Saves the order, then its items and payer. Returns the stored Id; any failure is
                /// logged and rethrown, which skips Complete.
                /// </summary>
                public static int Guardar(Clases.UsuarioServidorOrden orden)
                {
                    try
                    {
                        using (var tran = ObtenerTran())
                        {
                            var bdConfigServidor = ObtenerBDConfigServidor();
                            var esNuevo = true;
                            var orden_ = new Tablas.SEFELServidor.UsuarioServidorOrden();

                            // Only a positive Id triggers a lookup; an unknown Id leaves orden_
                            // null and falls back to a new row.
                            if (orden.Id > 0)
                            {
                                orden_ = BDHelper.BuscarPorId(bdConfigServidor, orden_, orden.Id);
                            }

                            if (orden_ == null)
                            {
                                orden_ = new Tablas.SEFELServidor.UsuarioServidorOrden();
                            }
                            else
                            {
                                esNuevo = false;
                            }

                            // This check is needed for Id 0. In that case orden_ stays the fresh,
                            // non-null object and esNuevo was just set to false, so without it the
                            // blank row would be updated instead of inserted.
                            if (orden_.ObtenerValorCampo<int>(nameof(Tablas.SEFELServidor.UsuarioServidorOrden.Id)) == 0)
                            {
                                esNuevo = true;
                            }

                            BDHelper.EstablecerValoresCampos(orden, orden_, new TupleList<string, object>()
                            {
                                {nameof(Tablas.SEFELServidor.UsuarioServidorOrden.IdEstatusUsuarioServidorOrden), Convert.ToByte(orden.EstatusUsuarioServidorOrden)},
                                {nameof(Tablas.SEFELServidor.UsuarioServidorOrden.PropiedadesJson), orden.PropiedadesJsonStr ?? ""},                               
                            });

                            if (esNuevo)
                            {
                                orden_ = BDHelper.Insertar(bdConfigServidor, orden_);
                            }
                            else
                            {
                                BDHelper.Actualizar(bdConfigServidor, orden_);
                            }

                            // Set before the children are saved, because items and payer are keyed
                            // on orden.Id.
                            orden.Id = orden_.ObtenerValorCampo<int>(nameof(Tablas.SEFELServidor.UsuarioServidorOrden.Id));


                            // An empty Items list skips GuardarItemsOrden, so the items already
                            // stored are left as they are.
                            if (orden.Items.Count > 0)
                            {
                                if (!GuardarItemsOrden(orden))
                                {
                                    throw new Exception("No se pudieron guardar los items de la orden");
                                }
                            }

                            // A payer is saved only when one is present with a non-empty
                            // MPPayerFirstName. Otherwise the stored payer is left untouched.
                            if (orden.Payer != null && !string.IsNullOrEmpty(orden.Payer.MPPayerFirstName))
                            {
                                // Links the payer to the order, now that orden.Id is set, before
                                // its fields are copied.
                                orden.Payer.UsuarioServidorOrdenId = orden.Id;
                                if (!GuardarPayer(orden))
                                {
                                    throw new Exception("No se pudo guardar el payer de la orden");
                                }
                            }

                            tran.Complete();

                            return orden.Id;
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error("Error al tratar de guardar la orden de usuario servidor", ex);
                        throw;
                    }
                }

                /// <summary>
                /// Replaces the order's payer: it deletes all existing payer rows for orden.Id and
                /// inserts one built from orden.Payer. Returns false after logging a failure, which
                /// makes Guardar throw.
                /// </summary>
                private static bool GuardarPayer(Clases.UsuarioServidorOrden orden)
                {
                    try
                    {
                        using (var tran = ObtenerTran())
                        {
                            var bdConfigServidor = ObtenerBDConfigServidor();
                            var payer_ = new Tablas.SEFELServidor.UsuarioServidorOrdenPayer();

                            BDHelper.Ejecutar(bdConfigServidor, $"delete from UsuarioServidorOrdenPayer  where UsuarioServidorOrdenId = {orden.Id}");

                            // The override list is empty, so every field comes from the copy by
                            // name, including UsuarioServidorOrdenId set by the caller.
                            BDHelper.EstablecerValoresCampos(orden.Payer, payer_, new TupleList<string, object>() { });
                            payer_ = BDHelper.Insertar(bdConfigServidor, payer_);
                            tran.Complete();
                            return true;
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error("No se pudo guardar el payer de la orden de usuario servidor", ex);
                        return false;
                    }
                }

                /// <summary>
                /// Replaces the order's items. It deletes the existing item rows, then inserts each
                /// item and its tax rates and writes the new Ids back onto them. Returns false
                /// after logging a failure.
                /// </summary>
                private static bool GuardarItemsOrden(Clases.UsuarioServidorOrden orden)
                {
                    try
                    {
                        using (var tran = ObtenerTran())
                        {
                            var bdConfigServidor = ObtenerBDConfigServidor();
                            // Only UsuarioServidorOrdenItem rows are deleted here; tax-rate rows
                            // are not touched by this delete.
                            BDHelper.Ejecutar(bdConfigServidor, $"delete from UsuarioServidorOrdenItem where usuarioservidorordenid = {orden.Id}");

                            foreach (var item in orden.Items)
                            {
                                var item_ = new Tablas.SEFELServidor.UsuarioServidorOrdenItem();

                                BDHelper.EstablecerValoresCampos(item, item_, new TupleList<string, object>()
                                {
                                    { nameof(Tablas.SEFELServidor.UsuarioServidorOrdenItem.UsuarioServidorOrdenId), orden.Id},
                                });

                                item_ = BDHelper.Insertar(bdConfigServidor, item_);
                                // The new item Id has to be read before its tax rates are
                                // inserted, since each tax rate stores it.
                                item.Id = item_.ObtenerValorCampo<int>(nameof(Tablas.SEFELServidor.UsuarioServidorOrdenItem.Id));

                                foreach (var tasaImpuesto in item.ImpuestoTasas)
                                {
                                    var tasaImpuesto_ = new Tablas.SEFELServidor.UsuarioServidorOrdenItemTasaImpuesto();

                                    BDHelper.EstablecerValoresCampos(tasaImpuesto, tasaImpuesto_, new TupleList<string, object>()
                                    {
                                        { nameof(Tablas.SEFELServidor.UsuarioServidorOrdenItemTasaImpuesto.IdTipoImpuesto), (int)tasaImpuesto.TipoImpuesto},
                                        { nameof(Tablas.SEFELServidor.UsuarioServidorOrdenItemTasaImpuesto.UsuarioServidorOrdenItemId), item.Id},
                                    });

                                    tasaImpuesto_ = BDHelper.Insertar(bdConfigServidor, tasaImpuesto_);
                                    tasaImpuesto.Id = tasaImpuesto_.ObtenerValorCampo<int>(nameof(Tablas.SEFELServidor.UsuarioServidorOrdenItemTasaImpuesto.Id));
                                }
                            }
                            tran.Complete();
                            return true;
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error("No se pudo guardar el item de la orden de usuario servidor", ex);
                        return false;
                    }
                }

                /// <summary>
                /// Returns the first order with this preference id, or null when there is none.
                /// Quotes are doubled, and a null argument becomes the literal '', so it matches
                /// rows with an empty MPPreferenceId.
                /// </summary>
                public static Clases.UsuarioServidorOrden BuscarPorPreferenceId(string mPPreferenceId)
                {
                    Clases.UsuarioServidorOrden orden = null;

                    var bdConfigServidor = ObtenerBDConfigServidor();

                    var tabla = ScriptServidorManager.Consultar($@"select * from UsuarioServidorOrden (nolock) where 
                                                MPPreferenceId = '{mPPreferenceId?.Replace("'", "''")}'", bdConfigServidor);

                    if (tabla.Rows.Count > 0)
                    {
                          orden  = ObtenerPorFila(tabla.Rows[0]);
                    }

                    return orden;
                }

                #endregion
            }
        }
        #endregion
    }
}
