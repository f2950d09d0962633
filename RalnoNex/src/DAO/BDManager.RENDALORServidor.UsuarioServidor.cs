/*
 * Reads and updates server-side customer account records in a central server database, and
 * prepares a customer's own database from one of those records. Almost every method gets its
 * connection settings from ObtenerBDConfigServidor, runs SQL through ScriptServidorManager or
 * BDHelper, and maps the first cell, first row or all rows of the resulting DataTable into a
 * value, tuple or object. Lookups that find nothing return a fixed fallback such as 0, null,
 * Guid.Empty or an empty string rather than throwing. Writes that sit inside a scope from
 * ObtenerTran call Complete only after the command succeeds, and some only when rows were actually
 * affected. InicializarBaseDeDatosPorUsuarioYPlugin is the only method that targets the customer's
 * database, reached through the record's CadenaConexion.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Transactions;
using VELDEVAN.Base;
using RalnoNex.Clases;
using RalnoNex.Clases.Servidor;
using RalnoNex.DAO.Tablas.RENDALORServidor;
using RalnoNex.Enums;

namespace RalnoNex.DAO
{
	public static partial class BDManager
	{
		public static partial class SEFELServidor
		{

			public static partial class UsuarioServidor
			{
                /// <summary>
                /// Loads the order history of one server user; numRegistros defaults to
                /// int.MaxValue, which the query builder receives as the row limit when the caller
                /// gives none.
                /// </summary>
                public static List<Clases.UsuarioServidorOrden> ObtenerListaOrdenes(int idUsuarioServidor, int numRegistros = int.MaxValue)
				{
					// Stays empty, not null, when the query returns no rows, so callers can
					// iterate the result without checking it.
					var ordenes = new List<Clases.UsuarioServidorOrden>();					
                    BDConfig bdServidor = ObtenerBDConfigServidor();
                    DataTable tbl = RalnoNex.Clases.Sistema.ScriptServidorManager.Consultar(QuerysServidor.UsuarioServidor.ObtenerListaOrdenes(idUsuarioServidor, numRegistros), bdServidor);

					// Each row becomes one order. Convert.ToString turns DBNull into an empty
					// string, but the Int32, Int64, DateTime and Decimal conversions throw on
					// DBNull, so the query must supply non-null values for those columns,
					// including FechaPagado and FechaCancelado.
					foreach (DataRow item in tbl.Rows)
					{
						// The flag columns are stored as integers and count as true only when they
						// equal 1, so a stored 2 reads as false. IdEstatusUsuarioServidorOrden is
						// cast straight to the enum without a range check.
						ordenes.Add(new Clases.UsuarioServidorOrden
						{
                            Id = Convert.ToInt32(item["Id"]),
                            IdUsuarioServidor = Convert.ToInt32(item["IdUsuarioServidor"]),
                            Fecha = Convert.ToDateTime(item["Fecha"]),
                            FechaPagado = Convert.ToDateTime(item["FechaPagado"]),
                            FechaCancelado = Convert.ToDateTime(item["FechaCancelado"]),
                            FechaActualizacion = Convert.ToDateTime(item["FechaActualizacion"]),
                            Descripcion = Convert.ToString(item["Descripcion"]),
                            DescripcionDetalle = Convert.ToString(item["DescripcionDetalle"]),
                            MPMerchantOrderId = Convert.ToInt64(item["MPMerchantOrderId"]),
                            MPMerchantCollectorId = Convert.ToInt64(item["MPMerchantCollectorId"]),
                            MPPreferenceId = Convert.ToString(item["MPPreferenceId"]),
                            MPMerchantStatus = Convert.ToString(item["MPMerchantStatus"]),                            
                            MPMerchantCancelled = Convert.ToInt32(item["MPMerchantCancelled"]) == 1,
                            MPPaymentId = Convert.ToInt64(item["MPPaymentId"]),
                            MPPaymentTypeId = Convert.ToString(item["MPPaymentTypeId"]),
                            MPPaymentMethodId = Convert.ToString(item["MPPaymentMethodId"]),
                            MPPaymentStatus = Convert.ToString(item["MPPaymentStatus"]),
                            MPPaymentStatusDetail = Convert.ToString(item["MPPaymentStatusDetail"]),
                            MPUrl = Convert.ToString(item["MPUrl"]),
                            Debug = Convert.ToInt32(item["Debug"]) == 1,
                            MPMerchantOrderJson = Convert.ToString(item["MPMerchantOrderJson"]),
                            MPPaymentJson = Convert.ToString(item["MPPaymentJson"]),
                            UrlDocumentoBlobAzure = Convert.ToString(item["UrlDocumentoBlobAzure"]),
                            PropiedadesJsonStr = Convert.ToString(item["PropiedadesJson"]),
                            Impuestos = Convert.ToDecimal(item["Impuestos"]),
                            Subtotal = Convert.ToDecimal(item["Subtotal"]),
                            EstatusUsuarioServidorOrden = (EstatusUsuarioServidorOrden)Convert.ToInt32(item["IdEstatusUsuarioServidorOrden"]),                            
                            IdPlugin = Convert.ToInt32(item["IdPlugin"])
                        });
					}

					return ordenes;
				}

                /// <summary>
                /// Returns the unit price the server database reports for one service type and
                /// user. It reads only the first cell of the first row.
                /// </summary>
                public static decimal ObtenerPrecioUnitarioServicio(int idUsuarioServidor, TipoServicioRENDALOR tipoServicioRENDALOR)
                {
                    BDConfig bdServidor = ObtenerBDConfigServidor();                    
                    DataTable tbl = RalnoNex.Clases.Sistema.ScriptServidorManager.Consultar(QuerysServidor.UsuarioServidor.ObtenerPrecioServicioSEFEL(idUsuarioServidor, tipoServicioRENDALOR), bdServidor);
                    // Needs at least one row: an empty result makes Rows[0] throw, and a DBNull
                    // price makes Convert.ToDecimal throw.
                    return Convert.ToDecimal(tbl.Rows[0][0]);
                }

                /// <summary>
                /// Finds a server user by RFC through a compiled query and returns null when there
                /// is no match.
                /// </summary>
                public static Clases.Servidor.UsuarioServidor BuscarPorRFC(string rFC)
                {
                    Clases.Servidor.UsuarioServidor usuarioServidor = null;
                    // The read runs inside the scope from ObtenerTran. Complete is reached only
                    // when the lookup and the mapping succeed, so an exception leaves the scope
                    // uncompleted when it is disposed.
                    using (var scope = ObtenerTran())
                    {                        
                        // The compiled query yields a tuple, or null when no user has that RFC;
                        // ObtenerObjetoUsuario turns the tuple into the domain object.
                        var tuple = CompilacionConsultas.SEFELServidor.UsuarioServidor.BuscarPorRFC(ObtenerBDConfigServidor(), rFC);
                        if (tuple != null)
                        {                            
                            usuarioServidor = ObtenerObjetoUsuario(tuple);
                        }
                        scope.Complete();
                    }
                    return usuarioServidor;
                }

                /// <summary>
                /// Maps a reference key to a numeric server user id and returns 0 when the key
                /// matches no row.
                /// </summary>
                public static int ObtenerIdUsuarioServidorPorLlave(string llaveRefUsuarioServidor)
                {
                    int id = 0;
                    using (var scope = ObtenerTran())
                    {                        
                        var bdServidor = ObtenerBDConfigServidor();
                        var tblUsrSrv = RalnoNex.Clases.Sistema.ScriptServidorManager.Consultar(QuerysServidor.UsuarioServidor.ObtenerIdUsuarioServidorPorLlave(llaveRefUsuarioServidor), bdServidor);
                        if (tblUsrSrv.Rows.Count > 0)
                        {
                            // Only the first row is used, so if the key matches several rows the
                            // first one the query returns wins.
                            id = Convert.ToInt32(tblUsrSrv.Rows[0][0]);
                        }
                        else
                        {
                            id = 0;
                        }
                        scope.Complete();
                    }
                    return id;
                }

                /// <summary>
                /// Maps a numeric id to the user's guid and returns Guid.Empty when no row matches.
                /// </summary>
                public static Guid ObtenerGuidPorId(int idUsuarioServidor)
                {
                    Guid guid = Guid.Empty;
                    using (var scope = ObtenerTran())
                    {
                        var bdServidor = ObtenerBDConfigServidor();
                        var tblUsrSrv = RalnoNex.Clases.Sistema.ScriptServidorManager.Consultar(QuerysServidor.UsuarioServidor.ObtenerGuidPorId(idUsuarioServidor), bdServidor);
                        if (tblUsrSrv.Rows.Count > 0)
                        {
                            // The stored value goes through its string form before Guid.Parse, so
                            // a value that is not a valid guid text throws FormatException here.
                            guid = Guid.Parse(Convert.ToString(tblUsrSrv.Rows[0][0]));
                        }
                        scope.Complete();
                    }
                    return guid;
                }

                /// <summary>
                /// Stores the given key text in the user's archivoLlave column inside a completed
                /// scope.
                /// </summary>
                public static void ActualizarArchivoLlave(int idUsuarioServidor, string llaveEncStr)
                {
                    using (var scope = ObtenerTran())
                    {
                        // Single quotes are doubled before the value goes into the literal, so
                        // "a'b" is written as 'a''b'. A null llaveEncStr makes the ?. expression
                        // null, which the interpolation renders as nothing, so the column is set
                        // to ''.
                        BDHelper.Ejecutar(ObtenerBDConfigServidor(), $"update usuarioservidor set archivoLlave = '{llaveEncStr?.Replace("'", "''")}' where id = {idUsuarioServidor}");

                        scope.Complete();
                    }
                }

                /// <summary>
                /// Unlike the int overload above, this one goes from a guid to the numeric id and
                /// returns null when the guid is unknown.
                /// </summary>
                public static int? ObtenerGuidPorId(Guid guidUsuarioServidor)
                {
                    var bdServidor = ObtenerBDConfigServidor();
                    // The Guid value formats as plain hex with dashes, so it can be embedded
                    // directly in the quoted literal.
                    var tblUsrSrv = RalnoNex.Clases.Sistema.ScriptServidorManager.Consultar($"select id from usuarioservidor (nolock) where [guid] = '{guidUsuarioServidor}'", bdServidor);
                    if (tblUsrSrv.Rows.Count > 0)
                    {
                        return Convert.ToInt32(tblUsrSrv.Rows[0][0]);
                    }
                    return null;
                }

                /// <summary>
                /// Returns the parent server user id, or null both when the user does not exist and
                /// when its parent column is DBNull.
                /// </summary>
                public static int? ObtenerIdUsuarioServidorPadre(int idUsuarioServidor)
                {
                    var bdServidor = ObtenerBDConfigServidor();
                   var tblUsrSrv = RalnoNex.Clases.Sistema.ScriptServidorManager.Consultar($"select idusuarioservidorpadre from usuarioservidor (nolock) where id = {idUsuarioServidor}", bdServidor);
                    // The DBNull check must come before Convert.ToInt32, because converting DBNull
                    // would throw instead of yielding null.
                    if (tblUsrSrv.Rows.Count > 0 && tblUsrSrv.Rows[0][0] != DBNull.Value)
                    {
                        return Convert.ToInt32(tblUsrSrv.Rows[0][0]);
                    }
                    return null;
                }

                /// <summary>
                /// Returns the raw status id, or 0 when no user has that id.
                /// </summary>
                public static int ObtenerIdEstatus(int idUsuarioServidor)
                {
                    var bdServidor = ObtenerBDConfigServidor();
                    var tblUsrSrv = RalnoNex.Clases.Sistema.ScriptServidorManager.Consultar($"select idestatus from usuarioservidor (nolock) where id = {idUsuarioServidor}", bdServidor);
                    if (tblUsrSrv.Rows.Count > 0)
                    {
                        return Convert.ToInt32(tblUsrSrv.Rows[0][0]);
                    }
                    return 0;
                }

                /// <summary>
                /// Looks up the user type by guid text and falls back to TipoUsuario.Consulta when
                /// nothing matches. A null guid string renders as an empty literal and so also
                /// reaches the fallback.
                /// </summary>
                public static TipoUsuario ObtenerTipoUsuario(string guidUsuarioServidor)
                {
                    var bdServidor = ObtenerBDConfigServidor();
                    var tblUsrSrv = RalnoNex.Clases.Sistema.ScriptServidorManager.Consultar("select idTipoUsuario from usuarioservidor (nolock) where [guid] = '" + guidUsuarioServidor?.Replace("'", "''") + "'", bdServidor);
                    if (tblUsrSrv.Rows.Count > 0)
                    {
                        return (TipoUsuario)Convert.ToInt32(tblUsrSrv.Rows[0][0]);
                    }
                    return TipoUsuario.Consulta;
                }

                /// <summary>
                /// Replaces per-user price overrides. Each tuple holds the service type, the plugin
                /// id and an optional price. Every tuple first deletes the existing override, then
                /// inserts a new one only when a price is given, so a null price simply removes the
                /// override.
                /// </summary>
                public static bool GuardarPreciosEspecificos(int idUsuarioServidor, List<Tuple<TipoServicioRENDALOR, int, decimal?>> preciosEspecificos)
                {
                    try
                    {                        
                        var bdServidor = ObtenerBDConfigServidor();
                        var comandoSql = string.Empty;
                        // Numbers each declared T-SQL variable, because all tuples are joined into
                        // one batch and a variable name cannot be declared twice in it. Two tuples
                        // produce @idUsuarioServidorServicio1 and @idUsuarioServidorServicio2.
                        int numIncremento = 1;
                        foreach (var precios in preciosEspecificos)
                        {
                            // The service row is resolved from the pair (plugin, service type). If
                            // no service matches, the variable stays NULL, the delete removes
                            // nothing and any insert carries a NULL service id.
                            comandoSql += $@"
                                    declare @idUsuarioServidorServicio{numIncremento} int = (
                                    select id from [dbo].[UsuarioServidorServicio] (nolock)
                                    where idPlugin = {precios.Item2} and idTipoServicioRendalor =  {Convert.ToInt32(precios.Item1)})
 
                                    delete from UsuarioServidorServicioPrecioEspecifico 
                                    where idusuarioservidorServicio = @idUsuarioServidorServicio{numIncremento}
                                    and idUsuarioservidor = {idUsuarioServidor} {Environment.NewLine}
                                ";
                            if (precios.Item3 != null)
                            {
                                // The decimal price is formatted by string interpolation, so the
                                // text written into the SQL follows the formatting of the current
                                // culture.
                                comandoSql += $"insert into UsuarioServidorServicioPrecioEspecifico (idusuarioservidorServicio, IdUsuarioServidor,PrecioUnitario) values (@idUsuarioServidorServicio{numIncremento}, {idUsuarioServidor}, {(decimal)precios.Item3}) {Environment.NewLine}";
                            }
                            numIncremento++;
                        }

                        // The whole batch goes to the server in one call. Any failure is caught
                        // below, logged, and reported as false instead of being thrown.
                        BDHelper.Ejecutar(bdServidor, comandoSql);
                        return true;
                    }
                    catch (Exception ex)
                    {
                        log.Error("Error al guardar los precios específicos", ex);
                    }
                    return false;
                }

                /// <summary>
                /// Returns a lightweight list of server users. descartarEliminados and the optional
                /// raw condicionSql are passed to the query builder unchanged.
                /// </summary>
                public static List<RalnoNex.Clases.Servidor.UsuarioServidor> ObtenerListaSimple(bool descartarEliminados, string condicionSql = null)
                {
                    var usuarios = new List<RalnoNex.Clases.Servidor.UsuarioServidor>();

                    BDConfig bdServidor = ObtenerBDConfigServidor();                    
                    DataTable tbl = RalnoNex.Clases.Sistema.ScriptServidorManager.Consultar(QuerysServidor.UsuarioServidor.ObtenerListaSimple(descartarEliminados, condicionSql), bdServidor);

                    foreach (DataRow item in tbl.Rows)
                    {
                        // Guid.Parse and the integer and date conversions throw on malformed or
                        // DBNull values, so a single bad row stops the whole list. Each flag is
                        // true only when its column equals 1.
                        usuarios.Add(new Clases.Servidor.UsuarioServidor
                        {
                            Id = Convert.ToInt32(item["Id"]),
                            Guid = Guid.Parse(item["Guid"].ToString()),
                            Nombre = item["Nombre"].ToString(),
                            Correo = item["Correo"].ToString(),
                            EsSEFELite = Convert.ToInt32(item["EsSEFELite"]) == 1,
                            EsSoloMovil = Convert.ToInt32(item["EsSoloMovil"]) == 1,
                            EsSEFELPOS = Convert.ToInt32(item["EsSEFELPOS"]) == 1,
                            EsSEFELREST = Convert.ToInt32(item["EsSEFELREST"]) == 1,
                            EsDentePRO = Convert.ToInt32(item["EsDentePRO"]) == 1,
                            EsSEFELEDR = Convert.ToInt32(item["EsSEFELEDR"]) == 1,
                            EsRENDALORClub = Convert.ToInt32(item["EsSEFELClub"]) == 1,
                            Estatus = (Estatus)Convert.ToInt32(item["IdEstatus"]),
                            CadenaConexion = item["ConnectionString"].ToString(),
                            TipoUsuario = (TipoUsuario)Convert.ToInt32(item["IdTipoUsuario"]),
                            PropiedadesJsonStr = item["PropiedadesJson"].ToString(),
                            FechaActualizacion = Convert.ToDateTime(item["FechaActualizacion"]),
                        });
                    }

                    return usuarios;
                }

                /// <summary>
                /// Moves a count of timbres from one server user to another for the given PAC. The
                /// result is the count the query reports as affected, 0 when nothing moved, and -1
                /// when an exception occurred.
                /// </summary>
                public static int TransferirTimbres(int idUsrSrvFuente, int idUsrSrvDestino, PAC pac, int timbres)
                {
                    try
                    {
                        using (var scope = BDManager.ObtenerTran())
                        {
                            var bdServidor = ObtenerBDConfigServidor();                            
                            // The query itself returns the affected count as the first cell of its
                            // first row, instead of the number of rows the command touched.
                            int registrosAfectados = Convert.ToInt32(RalnoNex.Clases.Sistema.ScriptServidorManager.Consultar(QuerysServidor.UsuarioServidor.TransferirTimbres(idUsrSrvFuente,idUsrSrvDestino,(int)pac,timbres), bdServidor).Rows[0][0]);
                            // The scope is completed only when something changed, so a result of 0
                            // leaves it uncompleted when it is disposed.
                            if (registrosAfectados > 0)
                            {
                                scope.Complete();
                            }
                            return registrosAfectados;
                        }

                    } catch (Exception ex)
                    {
                        BDManager.log.Error("Error al transferir timbres", ex);
                        return -1;
                    }
                }

                /// <summary>
                /// Overwrites the JSON properties of the user with this guid. Returns true only
                /// when at least one row was updated, and only then completes the scope.
                /// </summary>
                public static bool ActualizarPropiedadesJson(Guid guidUsuarioServidor, string propiedadesJsonStr)
                {
                    try
                    {
                        using (var scope = BDManager.ObtenerTran())
                        {
                            var bdServidor = ObtenerBDConfigServidor();
                            var numRegsAfectados = RalnoNex.Clases.Sistema.ScriptServidorManager.Ejecutar(QuerysServidor.UsuarioServidor.ActualizarPropiedadesJson(guidUsuarioServidor, propiedadesJsonStr), bdServidor);
                            if (numRegsAfectados > 0)
                            {
                                scope.Complete();
                                return true;
                            }
                            // Zero affected rows means the guid matched no user, so the scope is
                            // left uncompleted and false is returned.
                            return false;
                        }
                    }
                    catch (Exception ex)
                    {
                        BDManager.log.Error("Error al actualizar propiedades json", ex);
                    }
                    return false;
                }

                /// <summary>
                /// Uses the numeric id as the filter: id 5 becomes the condition "Id = 5".
                /// </summary>
                public static RalnoNex.Clases.POCOS.PropiedadesJsonUsuarioServidor ObtenerPropiedadesJson(int idUsuarioServidor)
                {
                    return ObtenerPropiedadesJsonCondicion($"Id = {idUsuarioServidor}");
                }

                /// <summary>
                /// Uses the guid as the filter, quoted, as in "Guid = '…'".
                /// </summary>
                public static RalnoNex.Clases.POCOS.PropiedadesJsonUsuarioServidor ObtenerPropiedadesJson(Guid guidUsuarioServidor)
                {
                    return ObtenerPropiedadesJsonCondicion($"Guid = '{guidUsuarioServidor}'");
                }

                /// <summary>
                /// Shared by both ObtenerPropiedadesJson overloads. It returns null when no user
                /// matches, a default object when the stored JSON is empty, and otherwise the
                /// deserialized object.
                /// </summary>
                private static RalnoNex.Clases.POCOS.PropiedadesJsonUsuarioServidor ObtenerPropiedadesJsonCondicion(string condicion)
                {
                    RalnoNex.Clases.POCOS.PropiedadesJsonUsuarioServidor propiedadesJsonUsuarioServidor = null;
                    var bdServidor = ObtenerBDConfigServidor();
                    DataTable tbl = RalnoNex.Clases.Sistema.ScriptServidorManager.Consultar(QuerysServidor.UsuarioServidor.ObtenerPropiedadesJson(condicion), bdServidor);                    
                    if (tbl.Rows.Count > 0)
                    {
                        // ToString on DBNull gives an empty string, so a NULL column takes the
                        // empty branch and yields a new default object instead of null.
                        string propiedadesJsonStr = tbl.Rows[0][0].ToString();
                        if (!string.IsNullOrEmpty(propiedadesJsonStr))
                        {
                            // Newtonsoft.Json throws on malformed JSON, and that exception is not
                            // caught here.
                            propiedadesJsonUsuarioServidor =  Newtonsoft.Json.JsonConvert.DeserializeObject<RalnoNex.Clases.POCOS.PropiedadesJsonUsuarioServidor>(propiedadesJsonStr);
                        } else
                        {
                            propiedadesJsonUsuarioServidor = new Clases.POCOS.PropiedadesJsonUsuarioServidor();
                        }
                        
                    }
                    return propiedadesJsonUsuarioServidor;
                }

                /// <summary>
                /// Returns the stored connection string of the user with this guid, or an empty
                /// string when none is found.
                /// </summary>
                public static string ObtenerCadenaConexion(string guidUsuarioServidor)
                {
                    string cadenaConexion = string.Empty;
                    BDConfig bdServidor = ObtenerBDConfigServidor();
                    DataTable tbl = RalnoNex.Clases.Sistema.ScriptServidorManager.Consultar(QuerysServidor.UsuarioServidor.ObtenerCadenaConexion(guidUsuarioServidor), bdServidor);
                    if (tbl.Rows.Count > 0)
                    {
                        cadenaConexion = tbl.Rows[0][0].ToString();
                    }
                    return cadenaConexion;
                }

                /// <summary>
                /// Returns the guid of the first server user matched by the RFC list. It returns
                /// Guid.Empty when no row comes back or the guid cell is empty.
                /// </summary>
                public static Guid ObtenerGuidPorRFC(List<string> rFCEmpActivado)
				{
                    Guid guidUsuarioServidor = Guid.Empty;
                    BDConfig bdServidor = ObtenerBDConfigServidor();                    
                    DataTable tbl = RalnoNex.Clases.Sistema.ScriptServidorManager.Consultar(QuerysServidor.UsuarioServidor.ObtenerGuidPorRFC(rFCEmpActivado), bdServidor);
                    if (tbl.Rows.Count > 0)
                    {
                        string guidStr = tbl.Rows[0][0].ToString();
                        if (!string.IsNullOrEmpty(guidStr))
                        {
                            guidUsuarioServidor = Guid.Parse(guidStr);
                        }
                    }
                    return guidUsuarioServidor;
                }

                /// <summary>
                /// Returns the name stored for the id, or an empty string when no user matches.
                /// </summary>
                public static string ObtenerNombrePorId(int idUsuarioServidor)
                {                    
                    string nomEmpresa = string.Empty;
                    BDConfig bdServidor = ObtenerBDConfigServidor();
                    DataTable tbl = RalnoNex.Clases.Sistema.ScriptServidorManager.Consultar(QuerysServidor.UsuarioServidor.ObtenerNombrePorId(idUsuarioServidor), bdServidor);
                    if (tbl.Rows.Count > 0)
                    {
                        nomEmpresa= tbl.Rows[0][0].ToString();
                    }
                    return nomEmpresa;
                }

                /// <summary>
                /// Checks whether a server user with this guid exists, using the generic existence
                /// check over the mapped UsuarioServidor table.
                /// </summary>
                public static bool Existe(Guid guidEmpresa)
                {
                    BDConfig bdServidor = ObtenerBDConfigServidor();
                    return BDHelper.Existe<Tablas.RENDALORServidor.UsuarioServidor>(bdServidor, $" [guid] = '{guidEmpresa}'");                    
                }

                /// <summary>
                /// Resolves an email to guid, status and connection string. The default tuple of
                /// Guid.Empty, Inactivo and "" is returned when there is no match.
                /// </summary>
                public static Tuple<Guid, Estatus, string> ObtenerGuidEstatusYCnxPorCorreo(string correo)
                {
                    var tupleGuidEstatusYCnx = new Tuple<Guid, Estatus, string>(Guid.Empty, Estatus.Inactivo, string.Empty);
                    var bdServidor = ObtenerBDConfigServidor();
                    var tblEnc = RalnoNex.Clases.Sistema.ScriptServidorManager.Consultar(QuerysServidor.UsuarioServidor.ObtenerGuidEstatusYCnxPorCorreo(correo), bdServidor);
                    if (tblEnc.Rows.Count > 0)
                    {
                        string guidUsuarioServidor = tblEnc.Rows[0]["Guid"].ToString();
                        // IdEstatus is converted before the guid is checked, so a DBNull status
                        // throws even on a row whose guid is empty.
                        int idEstatus = Convert.ToInt32(tblEnc.Rows[0]["IdEstatus"]);
                        string cnx = tblEnc.Rows[0]["ConnectionString"].ToString();
                        // A row with an empty guid keeps the default tuple, which discards the
                        // status and connection string read above.
                        if (!string.IsNullOrEmpty(guidUsuarioServidor))
                        {
                            tupleGuidEstatusYCnx = new Tuple<Guid, Estatus, string>(Guid.Parse(guidUsuarioServidor), (Estatus)idEstatus, cnx);
                        }
                    }
                    return tupleGuidEstatusYCnx;
                }
                

                /// <summary>
                /// Same lookup as the email version, but it matches on a directory user name passed
                /// in correo. It also returns the POS user guid as a fourth item, which is
                /// Guid.Empty in the default tuple.
                /// </summary>
                public static Tuple<Guid,Estatus,string,Guid> ObtenerGuidEstatusYCnxPorNombreUsuarioDirectorio(string correo)
                {
                    var tupleGuidEstatusYCnx = new Tuple<Guid, Estatus, string, Guid>(Guid.Empty, Estatus.Inactivo, string.Empty,Guid.Empty);
                    var bdServidor = ObtenerBDConfigServidor();
                    var tblEnc = RalnoNex.Clases.Sistema.ScriptServidorManager.Consultar(QuerysServidor.UsuarioServidor.ObtenerGuidEstatusYCnxPorNombreUsuarioDirectorio(correo), bdServidor);
                    if (tblEnc.Rows.Count > 0)
                    {
                        string guidUsuarioServidor = tblEnc.Rows[0]["Guid"].ToString();
                        int idEstatus = Convert.ToInt32(tblEnc.Rows[0]["IdEstatus"]);
                        string cnx = tblEnc.Rows[0]["ConnectionString"].ToString();
                        // GuidUsuarioPOS is parsed before the emptiness check on the main guid, so
                        // an empty or NULL POS guid throws FormatException even when the main guid
                        // would have led to the default tuple.
                        var guidUsuarioPOS = Guid.Parse(tblEnc.Rows[0]["GuidUsuarioPOS"].ToString());
                        if (!string.IsNullOrEmpty(guidUsuarioServidor))
                        {
                            tupleGuidEstatusYCnx = new Tuple<Guid, Estatus, string,Guid>(Guid.Parse(guidUsuarioServidor), (Estatus)idEstatus, cnx,guidUsuarioPOS);
                        }
                    }
                    return tupleGuidEstatusYCnx;
                }

                /// <summary>
                /// Derives the next sequential RFC from the highest existing one. It takes the
                /// characters starting at position 5, adds 1 and prepends 'XAXX'. With
                /// 'XAXX000000041' the substring '000000041' becomes 42, and the result is
                /// 'XAXX42', because the cast to varchar drops the leading zeros.
                /// </summary>
                public static string CalcularSiguienteRFC()
                {
                    // Ordering by rfc desc compares strings, not numbers, so the row picked is the
                    // highest one in text order among those whose numeric part ISNUMERIC accepts.
                    string script = @"select top 1 'XAXX'+cast(SUBSTRING(RFC,5,9)+1 as varchar) as sigrfc   from usuarioservidor  (nolock)
                            where RFC like '%xaxx%'
                            and ISNUMERIC (SUBSTRING(RFC,5,9))=1
                            order by rfc desc";
                    // Unlike the rest of this class, this call opens its own SqlConnection from
                    // ObtenerConexion instead of passing a BDConfig.
                    DataTable tbl = RalnoNex.Clases.Sistema.ScriptServidorManager.Consultar(script, new System.Data.SqlClient.SqlConnection(ObtenerConexion(BaseDeDatos.RENDALORServidor)),30);
                    // Needs at least one matching RFC; with none, Rows[0] throws.
                    return tbl.Rows[0]["sigrfc"].ToString();
                }

                /// <summary>
                /// Prepares a customer database for its server user. It builds one SQL batch that
                /// stamps company data and the user id into local tables, clears sample catalog
                /// data when no plugin applies, and adds a missing column, then runs it. The method
                /// contains no await, so it runs synchronously and returns an already completed
                /// task.
                /// </summary>
                public static async Task<bool> InicializarBaseDeDatosPorUsuarioYPlugin(Clases.Servidor.UsuarioServidor usuarioServidor)
                {
                    // The target is the customer's own database, reached through the record's
                    // CadenaConexion rather than the server configuration.
                    var bdConfig = ObtenerBDConfig(new System.Data.SqlClient.SqlConnection(usuarioServidor.CadenaConexion));
                    var comandosSQL = string.Empty;
                    var razonSocial = usuarioServidor.Nombre;
                    // The business name comes from the JSON properties when present, and otherwise
                    // falls back to the user's plain Nombre.
                    if (usuarioServidor.PropiedadesJson != null && !string.IsNullOrEmpty(usuarioServidor.PropiedadesJson.RazonSocial))
                    {
                        razonSocial = usuarioServidor.PropiedadesJson.RazonSocial;
                    }
                    // This update has no where clause, so it rewrites every Empresa row with the
                    // server user's name, business name, RFC, id and email.
                    comandosSQL += $@"  update Empresa set 
                        Nombre='{BDHelper.CorregirComillasQuery(usuarioServidor.Nombre)}',
                        RazonSocial='{BDHelper.CorregirComillasQuery(razonSocial)}',
                        RFC ='{BDHelper.CorregirComillasQuery(usuarioServidor.RFC)}',
                        IdUsuarioServidor={usuarioServidor.Id},
                        FechaActualizacion=GETDATE(),
                        Correo='{BDHelper.CorregirComillasQuery(usuarioServidor.Correo)}'
                     ";
                    // Stamps the server user id onto every row of each listed table so that local
                    // data points to the owning account.
                    comandosSQL += $@"
                        update Categoria set IdUsuarioServidor = {usuarioServidor.Id}
                        update Boton set IdUsuarioServidor = {usuarioServidor.Id}
                        update TipoMovimientoInv set IdUsuarioServidor = {usuarioServidor.Id}
                        update Presentacion set IdUsuarioServidor = {usuarioServidor.Id}
                        update RestMesa set IdUsuarioServidor = {usuarioServidor.Id}
                        update RestTipoPago set IdUsuarioServidor = {usuarioServidor.Id}
                        update Caja set IdUsuarioServidor = {usuarioServidor.Id}
                        update RestAreaVenta set IdUsuarioServidor = {usuarioServidor.Id}
                        update Usuario set IdUsuarioServidor = {usuarioServidor.Id}
                        update Articulo set IdUsuarioServidor = {usuarioServidor.Id}
                        update ImpuestoTasa set IdUsuarioServidor = {usuarioServidor.Id}
                        update ArticuloPrecio set IdUsuarioServidor = {usuarioServidor.Id}
                        update RestAreaImpresion set IdUsuarioServidor = {usuarioServidor.Id}
                        update Configuracion set IdUsuarioServidor = {usuarioServidor.Id}
                        update Almacen set IdUsuarioServidor = {usuarioServidor.Id}
                        update SEFELRESTConfig set IdUsuarioServidor = {usuarioServidor.Id}
                        update ubicacion set IdUsuarioServidor = {usuarioServidor.Id}
                        update Empresa set IdUsuarioServidor = {usuarioServidor.Id}
                        update EmpresaFolio set IdUsuarioServidor = {usuarioServidor.Id}
                        update Sucursal set IdUsuarioServidor = {usuarioServidor.Id}
                        update Cliente set IdUsuarioServidor = {usuarioServidor.Id}

                    ";
                    // The doubled braces in this interpolated string come out as single braces, so
                    // the ticket header and footer keep template tokens such as {centrado} and
                    // {Folio} for later substitution. Missing address parts default to "" through
                    // the null-conditional chain.
                    comandosSQL += $@"

                             update Sucursal set 
                            Direccion = '{BDHelper.CorregirComillasQuery(usuarioServidor.PropiedadesJson?.Domicilio?.Calle ?? "")}',
                            Municipio='{BDHelper.CorregirComillasQuery(usuarioServidor.PropiedadesJson?.Domicilio?.Municipio ?? "")}',
                            CodigoPostal='{BDHelper.CorregirComillasQuery(usuarioServidor.PropiedadesJson?.Domicilio?.CodigoPostal ?? "")}',
                            Estado ='{BDHelper.CorregirComillasQuery(usuarioServidor.PropiedadesJson?.Domicilio?.Estado ?? "")}',
                            EncabezadoTicketMovil='{{centrado}}
                            {BDHelper.CorregirComillasQuery(usuarioServidor.Nombre)}
                            R.F.C. {BDHelper.CorregirComillasQuery(usuarioServidor.RFC ?? "")}
                            TEL 
                            {{espacio}}
                            {{izquierda}}
                            Cliente: {{NombreCliente}}
                            Folio: {{Folio}}
                            Fecha: {{Fecha}}
                            Vendedor: {{NombreUsuario}}',
                            PieTicketMovil='
                            {{centrado}}
                            {{espacio}}
                            ________________________________
                            RECIBE
                            GRACIAS POR SU COMPRA
                            PEDIDOS: 
                            ',
                            LogoTicketMovil1 = null 
                ";
                    // Only the Ubicacion row used as fiscal address by the first Empresa row is
                    // updated. That subquery reads Empresa after the company update above, which
                    // does not change IdDomicilioFiscal.
                    comandosSQL += $@"

                             update Ubicacion set 
                             Calle='{BDHelper.CorregirComillasQuery(usuarioServidor.PropiedadesJson?.Domicilio?.Calle ?? "")}',
                             NoExterior='{BDHelper.CorregirComillasQuery(usuarioServidor.PropiedadesJson?.Domicilio?.NoExterior ?? "")}',
                             NoInterior = '{BDHelper.CorregirComillasQuery(usuarioServidor.PropiedadesJson?.Domicilio?.NoInterior ?? "")}',
                             Colonia= '{BDHelper.CorregirComillasQuery(usuarioServidor.PropiedadesJson?.Domicilio?.Colonia ?? "")}',
                             Localidad= '{BDHelper.CorregirComillasQuery(usuarioServidor.PropiedadesJson?.Domicilio?.Localidad ?? "")}',
                             Municipio = '{BDHelper.CorregirComillasQuery(usuarioServidor.PropiedadesJson?.Domicilio?.Municipio ?? "")}',
                             Estado = '{BDHelper.CorregirComillasQuery(usuarioServidor.PropiedadesJson?.Domicilio?.Estado ?? "")}',
                             Pais = '{BDHelper.CorregirComillasQuery(usuarioServidor.PropiedadesJson?.Domicilio?.Pais ?? "")}',
                             CodigoPostal = '{BDHelper.CorregirComillasQuery(usuarioServidor.PropiedadesJson?.Domicilio?.CodigoPostal ?? "")}',
                             FechaActualizacion = getdate()
                            where Id = (select top 1 IdDomicilioFiscal from Empresa (nolock) )

                            
                ";
                    // Item1 is the plugin id used below both to choose the cleanup and to tag any
                    // failure record.
                    var tuplaIdPluginHaVenidoADAR = usuarioServidor.ObtenerPluginAplica();
                    // A plugin id of 0 triggers deletion of the restaurant and catalog data. That
                    // data is removed after the earlier updates in the same batch have stamped it.
                    if (tuplaIdPluginHaVenidoADAR.Item1 == 0)
                    {
                        comandosSQL += @"
                            delete from RestArticulo
                            delete from Articulo
                            delete from ArticuloPrecio
                            delete from  Categoria where IdTipoCategoria <>0 --borramos los que no son de tipo articulo
                            delete from Usuario where Nombre = 'mesero'
                            
                            delete from RestMesa
                            delete from RestTipoPago
                            delete from RestAreaVenta
                            delete from RestAreaImpresion                            
                            
                        ";
                    }

                    // Adds Configuracion.ContadorScriptBDRest with a default of 0 only when
                    // sys.columns shows it is missing, so running the batch again does not fail on
                    // this step.
                    comandosSQL += @"
                                if (not exists(select * from sys.columns where Name = 'ContadorScriptBDRest' and Object_ID = Object_ID('Configuracion')))
                                begin
	                                alter table Configuracion add ContadorScriptBDRest int not null default (0)
                                end 
                    ";
                    try
                    {
                        // The whole batch runs in one call, and success returns true. Parts of the
                        // batch that ran before an error are not rolled back here, since no scope
                        // surrounds this call.
                        RalnoNex.Clases.Sistema.ScriptServidorManager.Ejecutar(comandosSQL, bdConfig);
                        return true;
                    }
                    catch (Exception ex)
                    {
                        // A failure is written as a process result record carrying the error
                        // message and stack trace. The inner empty catch keeps a failure in that
                        // recording from escaping, so the caller still gets false.
                        try
                        {
                            BDManager.SEFELServidor.ResultadoProcesoSEFELPOSMobile.Registrar(new Clases.POCOS.Servidor.ResultadoProcesoSEFELPOSMobile
                            {
                                Fecha = DateTime.Now,
                                GuidProceso = Guid.Parse(Clases.Sistema.Constantes.GuidProcesos.CrearBaseDatosUsuarioServidor), //inicializa bd por usuario y plugin
                                GuidUsuarioServidor = usuarioServidor.Guid,
                                Identificador = Guid.NewGuid(),
                                IdPlugin = (byte)tuplaIdPluginHaVenidoADAR.Item1,
                                IdTipoResultado = 3,
                                NumProceso = 1,
                                ParametrosJson = ex.Message,
                                Resultado = ex.Message + ",stack=" + ex.StackTrace
                            });
                        }
                        catch
                        {

                        }
                    }
                    return false;
                }

                /// <summary>
                /// Sets the status id of the user with this guid. It returns true whenever the
                /// command does not throw, even if no row matched the guid, and it logs and returns
                /// false on an exception.
                /// </summary>
                public static bool ActualizarEstatus(Guid guidUsuarioServidor, Estatus nuevoEstatus)
                {
                    try
                    {
                        var bdServidor = ObtenerBDConfigServidor();
                        RalnoNex.Clases.Sistema.ScriptServidorManager.Ejecutar($" update usuarioservidor set idEstatus = {(int)nuevoEstatus} where guid = '{guidUsuarioServidor}'", bdServidor);
                        return true;
                    }catch(Exception ex)
                    {
                        BDManager.log.Error("Error al actualizar el estatus del usuario servidor", ex);
                    }
                    return false;
                }
            }
		}		
	}
}
