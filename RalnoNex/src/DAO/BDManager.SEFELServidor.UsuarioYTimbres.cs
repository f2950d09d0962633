/*
 * Server-side data access, grouped in nested static classes, that builds SQL text with
 * interpolated values, runs it against the server database configuration and turns the returned
 * DataTable rows into enums, POCOs or simple values. The user-server part records and reads the
 * outcome of the per-user database creation process in ResultadoProcesoSEFELPOSMobile. It also
 * edits lists kept in the user's properties JSON and resolves web-store domains from that JSON
 * with CROSS APPLY OPENJSON. The stamp-record part wraps the RegistrarTimbres and
 * EliminarRegistroTimbres stored procedures inside a ReadUncommitted transaction and lists or
 * counts those records. The configuration parts map table rows to domain objects through
 * BDHelper.Mapear, converting byte id columns to enums. Several reading methods catch exceptions,
 * log them and return a default value instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalnoNex.DAO
{
    public static partial class BDManager
    {

        public static partial class SEFELServidor
        {
            public static partial class UsuarioServidor
            {
               
                /// <summary>
                /// Reads the newest result row for this user and the create-database process
                /// identifier, then maps IdTipoResultado: 1 gives Ok and 3 gives Error. Info (2),
                /// any other code and the case of no row at all keep NoSeleccionado, so a caller
                /// can tell "no final outcome recorded yet" apart from success or failure. If the
                /// query or the conversion throws, the error is logged and Error is returned, so a
                /// failed lookup reads the same as a recorded failure.
                /// </summary>
                public static Enums.Estatus ObtenerEstatusCreacionBD(Guid guidUsuarioServidor)
                {
                    var estatus = RalnoNex.Enums.Estatus.NoSeleccionado;
                    try
                    {                        
                        var config = BDManager.ObtenerBDConfigServidor();
                        // top 1 together with order by Id desc picks the most recent attempt, so
                        // older rows left behind when RegistrarEstatusCreacionBD ran without
                        // borrarAnteriores do not affect the result.
                        var dt = Clases.Sistema.ScriptServidorManager.Consultar($" select top 1 IdTipoResultado from  [dbo].[ResultadoProcesoSEFELPOSMobile]  (nolock)\r\n" +
                            $"                                where GuidUsuarioServidor = '{guidUsuarioServidor}' and Identificador = '{Clases.Sistema.Constantes.GuidProcesos.CrearBaseDatosUsuarioServidor}'\r\n" +
                            $"                                order by Id desc ", config);
                        // No row means the process never reported, and the status stays
                        // NoSeleccionado.
                        if (dt.Rows.Count > 0)
                        {
                            //IdTipoResultado 1 = OK 2 = Info 3 = error
                            switch (Convert.ToInt32(dt.Rows[0]["IdTipoResultado"]))
                            {
                                case 1:
                                    estatus = RalnoNex.Enums.Estatus.Ok;
                                    break;
                                case 3:
                                    estatus = RalnoNex.Enums.Estatus.Error;
                                    break;
                                // Info (2) and unknown codes land here and leave NoSeleccionado
                                // unchanged.
                                default:
                                    break;
                            }

                        }

                    }
                    catch (Exception ex)
                    {

                        BDManager.log.Error("Error al consultar el estatus de la base de datos del usuario servidor", ex);
                        estatus = RalnoNex.Enums.Estatus.Error;                        
                    }


                    return estatus;
                }
                /// <summary>
                /// Writes one result row for the create-database process and is the counterpart of
                /// ObtenerEstatusCreacionBD. The status maps NoSeleccionado to 0, Ok to 1 and Error
                /// to 3, and other enum values also stay 0. With borrarAnteriores true, every
                /// earlier row for the same user and process is deleted first, so the history then
                /// holds only the new row. The delete and the insert are separate calls. The row is
                /// stored with IdPlugin 0, NumProceso 0, no process guid, ParametrosJson "ok" and
                /// the caller's message as Resultado.
                /// </summary>
                public static void RegistrarEstatusCreacionBD(Guid guidUsuarioServidor, Enums.Estatus estatus, string mensaje, bool borrarAnteriores = false)
                {
                    // 0 is the fallback for any status not handled by the switch below. A stored 0
                    // is later read back as NoSeleccionado, because the reader only recognises 1
                    // and 3.
                    byte idEstatus = 0;

                    //parte de borrar bd anteriores
                    if (borrarAnteriores)
                    {
                        // The delete runs only when borrarAnteriores is true, and always before
                        // the insert, so the newly registered row is never removed by it.
                        var config = BDManager.ObtenerBDConfigServidor();
                       
                        Clases.Sistema.ScriptServidorManager.Ejecutar($"\r\n                            delete from  ResultadoProcesoSEFELPOSMobile where GuidUsuarioServidor = '{guidUsuarioServidor}' and Identificador = '{Clases.Sistema.Constantes.GuidProcesos.CrearBaseDatosUsuarioServidor}'", config, null);

                    }
                    //fin de borrar anteriores

                    switch (estatus)
                    {
                        // Code 2 (Info) is never produced here; only 0, 1 and 3 are written.
                        case RalnoNex.Enums.Estatus.NoSeleccionado:
                            idEstatus = 0;
                            break;
                        case RalnoNex.Enums.Estatus.Ok:
                            idEstatus = 1;
                            break;
                        case RalnoNex.Enums.Estatus.Error:
                            idEstatus = 3;
                            break;
                        default:
                            break;
                    }
                    //IdTipoResultado 1 = OK 2 = Info 3 = error. Sin plugin cuando no se conoce plugin
                    BDManager.SEFELServidor.ResultadoProcesoSEFELPOSMobile.Registrar(new Clases.POCOS.Servidor.ResultadoProcesoSEFELPOSMobile()
                    {
                        Fecha = DateTime.Now,
                        GuidProceso = null,
                        Identificador = Guid.Parse(Clases.Sistema.Constantes.GuidProcesos.CrearBaseDatosUsuarioServidor),
                        GuidUsuarioServidor = guidUsuarioServidor,
                        IdPlugin = 0,
                        IdTipoResultado = idEstatus,
                        NumProceso = 0,
                        ParametrosJson = "ok",
                        Resultado = mensaje,

                    });
                }

                /// <summary>
                /// Reads FechaActualizacion of the user whose Guid matches and takes the first
                /// value found. When there is no matching row, or the column is null,
                /// BDManager.MinFechaBD is returned instead, so callers always receive a DateTime
                /// and never null.
                /// </summary>
                public static DateTime ObtenerFechaActualizacion(Guid guidUsuarioServidor)
                {
                    return VELDEVAN.Base.BDHelper.ConsultarCampo<Tablas.RENDALORServidor.UsuarioServidor, DateTime?>(BDManager.ObtenerBDConfigServidor(), $"FechaActualizacion", $"Guid = '{guidUsuarioServidor}'", 1).FirstOrDefault() ?? (BDManager.MinFechaBD);
                }
                

                /// <summary>
                /// Plain holder pairing a series text with a folio number.
                /// </summary>
                public class SerieFolio
                {
                    public String serie { get; set; }
                    public int folio { get; set; }

                }

                /// <summary>
                /// Marks a notice type as ignored in the user's properties JSON. The method loads
                /// the properties, creates the list if it is null, removes any existing copy of the
                /// value and appends it, so the value appears once and ends up last. For example,
                /// the list [2,5] with 2 ignored becomes [5,2]. The whole object is serialized and
                /// written back. The result is whatever ActualizarPropiedadesJson returns, or false
                /// when the properties could not be loaded.
                /// </summary>
                public static bool AgregarNotaAvisoIgnorado(Guid guidUsuarioServidor, Enums.TipoNotaAviso tipoNotaAvisoIgnorar)
                {

                    var propiedadesJSon = ObtenerPropiedadesJson(guidUsuarioServidor);

                    if (propiedadesJSon != null)
                    {
                        if (propiedadesJSon.TipoNotaAvisosIgnorados == null)
                        {
                            propiedadesJSon.TipoNotaAvisosIgnorados = new List<int>();
                        }
                        // Removing before adding keeps the list free of duplicates even when the
                        // same type is ignored repeatedly.
                        propiedadesJSon.TipoNotaAvisosIgnorados.RemoveAll((item) => item == (int)tipoNotaAvisoIgnorar);
                        propiedadesJSon.TipoNotaAvisosIgnorados.Add((int)tipoNotaAvisoIgnorar);
                        return ActualizarPropiedadesJson(guidUsuarioServidor, Clases.Sistema.UtileriasCore.SerializarJson(propiedadesJSon));
                    }
                    return false;
                }

                /// <summary>
                /// Same flow as the overload above, but for a single notice identified by guid,
                /// stored in GuidsNotaAvisosIgnorados. Repeating the call for the same guid leaves
                /// one entry, moved to the end.
                /// </summary>
                public static bool AgregarNotaAvisoIgnorado(Guid guidUsuarioServidor, Guid guidNotaAvisoIgnorar)
                {

                    var propiedadesJSon = ObtenerPropiedadesJson(guidUsuarioServidor);

                    if (propiedadesJSon != null)
                    {
                        if (propiedadesJSon.GuidsNotaAvisosIgnorados == null)
                        {
                            propiedadesJSon.GuidsNotaAvisosIgnorados = new List<Guid>();
                        }
                        propiedadesJSon.GuidsNotaAvisosIgnorados.RemoveAll((item) => item == guidNotaAvisoIgnorar);
                        propiedadesJSon.GuidsNotaAvisosIgnorados.Add(guidNotaAvisoIgnorar);
                        return ActualizarPropiedadesJson(guidUsuarioServidor, Clases.Sistema.UtileriasCore.SerializarJson(propiedadesJSon));
                    }
                    return false;
                }

                public static Clases.Web.POCOS.ConfigBaseEmpresa ObtenerConfigBaseEmpresaPorDominio(string dominio)
                {
                    Clases.Web.POCOS.ConfigBaseEmpresa response = null;
                    try
                    {
                        
                        // Builds its own BDConfig from the RENDALOR server connection-string
                        // constant instead of calling ObtenerBDConfigServidor.
                        var config = new VELDEVAN.Base.BDConfig(VELDEVAN.Clases.ConstantesDAO.CandenaConexionRENDALORServidor);

                        // Single quotes in the domain are doubled so the value stays inside the
                        // SQL string literal. A null domain concatenates as empty text, which
                        // makes the like pattern '%%' match every domain.
                        string query = " \r\n\r\n                                 select top 1 * from (\r\n" +
                            "\t                                 SELECT \r\n" +
                            "\t                                 UsuarioServidor.Id as IdUSRV,\r\n" +
                            "\t                                 UsuarioServidor.Guid,\r\n" +
                                "                                    JSON_VALUE(d.value,'$.IdSucursal') AS IdSUC,\r\n" +
                                "                                    JSON_VALUE(d.value,'$.GuidSucursal') AS GuidSucursal,\r\n" +
                                "                                    JSON_VALUE(d.value,'$.Dominio') AS Dominio,\r\n" +
                                "                                    Eliminado,\r\n" +
                                "                                    IdEstatus\r\n" +
                                "                                  FROM\r\n" +
                                "                                  UsuarioServidor (nolock)\r\n" +
                                "                                   CROSS APPLY  OPENJSON(PropiedadesJson,'$.SucursalesWebStoreActivas') AS d  \r\n" +
                                "                                   ) as tabla where Dominio like '%" + dominio?.Replace("'", "''") + "%'\r\n" +
                                "                                   and Eliminado = 0 and IdEstatus = 1\r\n" +
                                "                                   order by case when Dominio = '" + dominio?.Replace("'", "''") + "' then 0 else 1 end, len(Dominio), IdUSRV\r\n\r\n                        ";

                        System.Data.DataTable dt = Clases.Sistema.ScriptServidorManager.Consultar(query, config);

                        if (dt.Rows.Count > 0)
                        {
                            // JSON_VALUE yields text, and Convert.ToInt32 parses it. An entry with
                            // no IdSucursal gives DBNull, which makes Convert throw; the catch
                            // then turns that into a null response.
                            response = new Clases.Web.POCOS.ConfigBaseEmpresa()
                            {
                                IdSUC = Convert.ToInt32(dt.Rows[0]["IdSUC"]),
                                IdUSRV = Convert.ToInt32(dt.Rows[0]["IdUSRV"])
                            };
                        }
                        else
                        {
                            // When nothing is found, UltimoMensajeError receives the full query
                            // text rather than a message, so the caller can inspect the exact SQL
                            // that was sent.
                            UltimoMensajeError = query;
                        }

                    }
                    catch (Exception ex)
                    {
                        // On failure the exception message replaces UltimoMensajeError, and
                        // response stays null.
                        UltimoMensajeError = ex.Message;
                        log.Error(ex, "Error al consultar la  ObtenerConfigBaseEmpresaPorDominio '" + dominio + "'");                       
                    }                  
                    return response;
                }

                /// <summary>
                /// Lists every web-store domain of active, non-deleted users, with one element per
                /// JSON array entry, so a user with three active branches yields three items. The
                /// filter keeps only domains containing "http" whose IdSucursal is present. The
                /// result is an empty list when there are no rows, and in that case
                /// UltimoMensajeError holds the query. On error the list stays empty, or partly
                /// filled if a row conversion fails midway, and UltimoMensajeError holds the
                /// message.
                /// </summary>
                public static List<Clases.Web.POCOS.ConfigBaseEmpresaDominio> ObtenerConfigBaseDominiosUsuariosServidor()
                {
                    var respuesta = new List<Clases.Web.POCOS.ConfigBaseEmpresaDominio>();

                    try
                    {
                        var config = new VELDEVAN.Base.BDConfig(VELDEVAN.Clases.ConstantesDAO.CandenaConexionRENDALORServidor);
                       
                        string query = " \r\n\r\n                                 select  IdUSRV,IdSUC, Dominio from (\r\n" +
                            "\t                                 SELECT \r\n" +
                            "\t                                 UsuarioServidor.Id as IdUSRV,\r\n" +
                            "\t                                 UsuarioServidor.Guid,\r\n" +
                            "                                    JSON_VALUE(d.value,'$.IdSucursal') AS IdSUC,\r\n" +
                            "                                    JSON_VALUE(d.value,'$.GuidSucursal') AS GuidSucursal,\r\n" +
                            "                                    JSON_VALUE(d.value,'$.Dominio') AS Dominio,\r\n" +
                            "\t\t\t\t\t\t\t\t\tEliminado,\r\n" +
                            "\t\t\t\t\t\t\t\t\tIdEstatus\r\n" +
                            "                                  FROM\r\n" +
                            "                                  UsuarioServidor  (nolock)\r\n" +
                            "                                   CROSS APPLY  OPENJSON(PropiedadesJson,'$.SucursalesWebStoreActivas') AS d  \r\n" +
                            "                                   ) as tabla where Dominio like '%http%'\r\n" +
                            "\t\t\t\t\t\t\t\t   and IdSUC is not null\r\n" +
                            "\t\t\t\t\t\t\t\t   and Eliminado = 0 and IdEstatus = 1\r\n\r\n                        ";

                        System.Data.DataTable dt = Clases.Sistema.ScriptServidorManager.Consultar(query, config);

                        if (dt.Rows.Count > 0)
                        {
                            // Each row is converted independently. A null Dominio becomes an empty
                            // string via DBNull.ToString, while IdSUC is guaranteed non-null by
                            // the query filter.
                            foreach (System.Data.DataRow row in dt.Rows)
                            {
                                respuesta.Add(new Clases.Web.POCOS.ConfigBaseEmpresaDominio()
                                {
                                    IdSUC = Convert.ToInt32(row["IdSUC"]),
                                    IdUSRV = Convert.ToInt32(row["IdUSRV"]),
                                    Dominio = row["Dominio"].ToString()
                                });
                            }
                        }
                        else
                        {
                            UltimoMensajeError = query;
                        }

                    }
                    catch (Exception ex)
                    {
                        UltimoMensajeError = ex.Message;
                        log.Error(ex, "Error al consultar la  ObtenerConfigBaseDominiosUsuariosServidor '" + ex.Message + "'");
                    }
                    return respuesta;
                }

                /// <summary>
                /// Reads the RequiereActivacionMovil flag from the properties JSON of an active,
                /// non-deleted user. A missing property becomes 'false' through isnull, and the
                /// comparison with "true" ignores case. The default is true: an unknown guid or any
                /// query error returns true, after the error is logged and UltimoMensajeError is
                /// set. Only a found user with the flag absent or not true returns false.
                /// </summary>
                public static Boolean RequiereActivacionMovil(string guidUsuarioServidor)
                {
                    var reqActivacion = true;
                    try
                    {
                        var config = new VELDEVAN.Base.BDConfig(VELDEVAN.Clases.ConstantesDAO.CandenaConexionRENDALORServidor);

                        System.Data.DataTable dt = Clases.Sistema.ScriptServidorManager.Consultar(" \r\n\r\n                               SELECT top 1\r\n\t                                \r\n" +
                            "                                    isnull(JSON_VALUE(PropiedadesJson,'$.RequiereActivacionMovil'),'false')  AS RequiereActivacionMovil\t\t\t\t\t\t\t\t\t\r\n                                  FROM\r\n" +
                            "                                  UsuarioServidor \r\n\t\t\t\t\t\t\t\t  where guid ='" + guidUsuarioServidor?.Replace("'", "''") + "'\r\n" +
                            "                                 and idestatus=1\r\n" +
                            "                                 and eliminado =0\r\n\r\n                        ", config);

                        if (dt.Rows.Count > 0)
                        {
                            reqActivacion = dt.Rows[0]["RequiereActivacionMovil"].ToString().ToLower() == "true";
                        }
                        else
                        {
                            // Throwing here sends control to the catch below, so a missing user
                            // ends up returning the initial value true.
                            throw new Exception("Empresa no encontrada con guid '" + guidUsuarioServidor + "'");
                        }
                    }
                    catch (Exception ex)
                    {
                        UltimoMensajeError = ex.Message;
                        log.Error(ex, "Error al consultar la  ObtenerConfigBaseDominiosUsuariosServidor '" + ex.Message + "'");
                    }
                    return reqActivacion;
                }


                /// <summary>
                /// Returns the Guid of the user registered with this email. When several users
                /// share the address, the most recently updated one wins through order by
                /// FechaActualizacion desc. The result is null when there is no match. It is also
                /// null on any error, including a stored value that Guid.Parse rejects, because the
                /// catch only logs the error.
                /// </summary>
                public static Guid? ObtenerGuidPorCorreo(string correo)
                {
                    Guid? respuesta = null;

                    try
                    {
                        var config = BDManager.ObtenerBDConfigServidor();
                        var dt = Clases.Sistema.ScriptServidorManager.Consultar($" select top 1 [Guid] from  [dbo].[UsuarioServidor]  (nolock)\r\n" +
                            $"                                where   Correo = '{correo?.Replace("'", "''")}'\r\n" +                            
                            $"                                order by FechaActualizacion desc ", config);
                        if (dt.Rows.Count > 0)
                        {
                            respuesta = Guid.Parse(dt.Rows[0]["Guid"].ToString());                          
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error("Error al consultar el estatus de la base de datos del usuario servidor", ex);
                    }                   
                    return respuesta;
                }
                /// <summary>
                /// Reads IdIdentificadorApp for a user id and casts it to the enum. The result is
                /// Ninguno when the id has no row, or when the read fails, for instance a null
                /// column that makes Convert.ToInt32 throw. The query text is logged at debug level
                /// before it runs.
                /// </summary>
                public static Enums.IdentificadorApp ObtenerIdentificadorApp(int idUsuarioServidor)
                {
                    var identificadorApp = Enums.IdentificadorApp.Ninguno;

                    try
                    {
                        var config = BDManager.ObtenerBDConfigServidor();
                        var qry = $" select top 1 IdIdentificadorApp from UsuarioServidor (nolock) where id = {idUsuarioServidor} ";
                        log.Debug(qry);
                        var dt = Clases.Sistema.ScriptServidorManager.Consultar(qry, config);
                        if (dt.Rows.Count > 0)
                        {
                            // The cast does not check that the number is a defined enum member, so
                            // an unlisted code comes back as a numeric enum value.
                            identificadorApp = (Enums.IdentificadorApp)Convert.ToInt32(dt.Rows[0]["IdIdentificadorApp"]);
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error("Error al consultar el identificador de app en la base de datos del usuario servidor", ex);
                    }
                    return identificadorApp;
                }

                /// <summary>
                /// Finds the user linked to a CRM account id and app type through
                /// UsuarioServidorAccountCRM, where both the user and the link must be non-deleted.
                /// The left join to UsuarioServidorConnectionString keeps users without a
                /// connection string, and ISNULL gives them an empty CadenaConexion. top 1 caps the
                /// result at one row. The method returns that user, or null when nothing matches.
                /// Exceptions are not caught here and reach the caller.
                /// </summary>
                public static Clases.Servidor.UsuarioServidor BuscarPorIdAccountCRMSimple(int accountId, Enums.TipoApp tipoApp)
                {
                    var cfg = BDManager.ObtenerBDConfigServidor();

                    var usuarios = new List<Clases.Servidor.UsuarioServidor>();
                    var dt = Clases.Sistema.ScriptServidorManager.Consultar($@"
                            select top 1
                                usr.Id, [Guid], Nombre,   usr.IdEstatus,ISNULL(cnx.ConnectionString,'') as ConnectionString 
                            from UsuarioServidor (nolock)  usr left join UsuarioServidorConnectionString (nolock) cnx on usr.Id = cnx.IdUsuarioServidor
	                        inner join UsuarioServidorAccountCRM (nolock) usracrm on usr.Id = usracrm.idusuarioservidor
                            where  usr.Eliminado = 0 and usracrm.eliminado =0 
                            and usracrm.accountid={accountId} and usracrm.idtipoapp = {(int)tipoApp} 
", cfg);
                    if (dt.Rows.Count > 0)
                    {
                        foreach (System.Data.DataRow row in dt.Rows)
                        {
                            usuarios.Add(new Clases.Servidor.UsuarioServidor()
                            {
                                Id = Convert.ToInt32(dt.Rows[0]["Id"]),
                                Guid = Guid.Parse(dt.Rows[0]["Guid"].ToString()),
                                Nombre = dt.Rows[0]["Nombre"].ToString(),
                                Estatus = (Enums.Estatus)Convert.ToInt32(dt.Rows[0]["IdEstatus"]),
                                CadenaConexion = dt.Rows[0]["ConnectionString"].ToString()
                            });
                        }
                        return usuarios.First();
                    }
                    return null;
                }

            }

            

            public static class RegistroTimbre
            {
                public static bool Eliminar(int idRegTimbreEliminar)
                {
                    // Every write below runs between ObtenerTran and Complete, at ReadUncommitted
                    // isolation.
                    using (var tran = ObtenerTran(System.Transactions.IsolationLevel.ReadUncommitted))
                    {
                        var cfg = BDManager.ObtenerBDConfigServidor();



                        // The deleting user is taken from SesionManager rather than from a
                        // parameter, so the deletion is attributed to whoever is logged into the
                        // session.
                        var strQuery = $@"
                                            DECLARE @RC int
                                            DECLARE @idRegistroTimbre int = {idRegTimbreEliminar}
                                            DECLARE @GuidUsuario varchar(38) = '{RalnoNex.Clases.Sistema.SesionManager.GuidUsuarioServidor}'
                                            DECLARE @Fecha datetime = cast({VELDEVAN.Base.BDHelper.FechaSQLActualComillas()} as datetime)

                                            -- TODO: Set parameter values here.

                                            EXECUTE @RC = [dbo].[EliminarRegistroTimbres] 
                                               @idRegistroTimbre 
                                              ,@GuidUsuario 
                                              ,@Fecha 

                                            select @RC
                                            ";
                        var idRegistroTimbre = Convert.ToInt32(Clases.Sistema.ScriptServidorManager.Consultar(strQuery, cfg).Rows[0][0]);
                        tran.Complete();
                        return true;

                    }
                }

                /// <summary>
                /// Only inserts new stamp purchases. A record that already has an Id, or a call
                /// flagged as synchronization, is rejected with InvalidOperationException. The
                /// RegistrarTimbres procedure receives the user guid, PAC id, acquisition date and
                /// stamp count, and its return code is taken as the new record id. A positive id
                /// completes the transaction and is returned. Any exception is logged and rethrown,
                /// so callers always see the failure.
                /// </summary>
                public static int Guardar(Clases.Servidor.RegistroTimbre regTimbre, bool esSincronizacion = false)
                {

                    try
                    {
                        using (var tran = ObtenerTran(System.Transactions.IsolationLevel.ReadUncommitted))
                        {
                            var cfg = BDManager.ObtenerBDConfigServidor();
                            // The check runs after the transaction is opened, so a rejected call
                            // leaves the block without reaching Complete.
                            if (regTimbre.Id != 0 || esSincronizacion)
                            {
                                throw new InvalidOperationException("No se permite modificar un registro de timbres");
                            }

                            // Zero stands for "nothing registered", because only a positive value
                            // returned by the procedure counts as success below.
                            int? idRegistroTimbre = 0;
                            var strQuery = $@"
                                            DECLARE @RC int
                                            DECLARE @GuidUsuario varchar(38) ='{regTimbre.UsuarioServidor.Guid}'
                                            DECLARE @IdPAc int = {(int)regTimbre.PAC}
                                            DECLARE @Fecha datetime = cast({VELDEVAN.Base.BDHelper.FechaSQL(regTimbre.FechaAdquisicion, true)} as datetime)
                                            DECLARE @TimbresAdquiridos int = {regTimbre.TimbresAdquiridos}

                                            -- TODO: Set parameter values here.

                                            EXECUTE @RC = [dbo].[RegistrarTimbres] 
                                               @GuidUsuario
                                              ,@IdPAc
                                              ,@Fecha
                                              ,@TimbresAdquiridos

                                            select @RC";

                            // select @RC makes the procedure's return value the single cell of the
                            // result, read at row 0, column 0.
                            idRegistroTimbre = Convert.ToInt32(Clases.Sistema.ScriptServidorManager.Consultar(strQuery, cfg).Rows[0][0]);

                            // When an order with a positive id is attached, the new record is
                            // linked to it through UsuarioServidorOrdenId. This runs before
                            // Complete, inside the same using block as the registration.
                            // ObtenerIdPorIdOrden later reads this link.
                            if ((idRegistroTimbre != null) && idRegistroTimbre.Value > 0 && regTimbre.Orden != null && regTimbre.Orden.Id > 0)
                            {
                                VELDEVAN.Base.BDHelper.Ejecutar(cfg, $"update UsuarioServidorTimbreRegistro set UsuarioServidorOrdenId = {regTimbre.Orden.Id} where id = {idRegistroTimbre.Value}");
                            }

                            if ((idRegistroTimbre != null) && idRegistroTimbre.Value > 0)
                            {
                                tran.Complete();
                                return idRegistroTimbre.Value;
                            }
                            else
                            {
                                // A return code of 0 or less ends here; for example, RC = 0
                                // produces the message ending in "resultado = 0", and Complete is
                                // never reached.
                                throw new Exception(string.Format("Ocurrió un problema al tratar de guardar el registro de timbres en el servidor, resultado = {0}", (idRegistroTimbre != null ? idRegistroTimbre.Value.ToString() : "NULO")));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error("Error al tratar de guardar el registro de timbre", ex);
                        throw;
                    }



                }

                /// <summary>
                /// Returns the latest numRegistros non-deleted stamp records, newest id first. With
                /// idUsuarioServidor greater than 0 the list is limited to that user; 0 or a
                /// negative value means all users. Each row fills the user id, PAC, acquisition
                /// date and stamp count. On error the method logs and returns null, which callers
                /// must tell apart from an empty list meaning no records.
                /// </summary>
                public static List<Clases.Servidor.RegistroTimbre> ObtenerListaUltimos(int numRegistros, int idUsuarioServidor = 0)
                {

                    var regTimbres = new List<Clases.Servidor.RegistroTimbre>();
                    try
                    {
                        var filtroUsurServ = string.Empty;

                        if (idUsuarioServidor > 0)
                        {
                            // The filter text is appended to the where clause, so it must start
                            // with "and"; an empty string leaves the query unfiltered.
                            filtroUsurServ = $" and idusuario = {idUsuarioServidor}";
                        }

                        var cfg = BDManager.ObtenerBDConfigServidor();
                        var dt = Clases.Sistema.ScriptServidorManager.Consultar($" \r\n                                    select top {numRegistros} \r\n" +
                            $"                                            IdUsuario,IdPAC,TimbresAdquiridos,FechaAdquisicion,IdTipoPago,Referencia,Subtotal,Impuestos\r\n" +
                            $"                                    from [dbo].[UsuarioServidorTimbreRegistro] (nolock)  where eliminado = 0 \r\n" +
                            $"                                     {filtroUsurServ}       \r\n" +
                            $"                                    order by id desc ", cfg);

                        foreach (System.Data.DataRow row in dt.Rows)
                        {
                            var regTimbre = new Clases.Servidor.RegistroTimbre();
                            regTimbre.IdUsuarioServidor = Convert.ToInt32(row["IdUsuario"]);
                            regTimbre.PAC = (Enums.PAC)Convert.ToInt32(row["IdPAC"]);
                            regTimbre.FechaAdquisicion = Convert.ToDateTime(row["FechaAdquisicion"]);
                            regTimbre.TimbresAdquiridos = Convert.ToInt32(row["TimbresAdquiridos"]);
                            regTimbres.Add(regTimbre);
                        }

                    }
                    catch (Exception ex)
                    {
                        log.Error("error en ObtenerLista de registros de timbre de servidor", ex);
                        return null;
                    }
                    return regTimbres;
                }

                /// <summary>
                /// Returns the id of the non-deleted stamp record linked to an order, the link that
                /// Guardar writes. The result is 0 when there is none. The query has no ordering,
                /// so if several records share the order, the first row the server returns is used.
                /// Exceptions propagate.
                /// </summary>
                public static int ObtenerIdPorIdOrden(int idOrden)
                {
                    int retorno = 0;
                    var cfg = BDManager.ObtenerBDConfigServidor();
                    var dt = Clases.Sistema.ScriptServidorManager.Consultar($" \r\n                                    select id from [dbo].[UsuarioServidorTimbreRegistro] (nolock)  where UsuarioServidorOrdenId = {idOrden} and eliminado = 0", cfg);

                    if (dt.Rows.Count > 0)
                    {
                        retorno = Convert.ToInt32(dt.Rows[0]["id"]);
                    }

                    return retorno;

                }

                /// <summary>
                /// Counts non-deleted records with idestatus 1 for one user. count always yields
                /// exactly one row, so Rows[0] exists, and a user without records gives 0.
                /// Exceptions propagate.
                /// </summary>
                public static int ObtenerConta(int idUsuarioServidor)
                {
                    var cfg = BDManager.ObtenerBDConfigServidor();
                    return Convert.ToInt32(Clases.Sistema.ScriptServidorManager.Consultar($" \r\n                                   select  count(id) as conta from UsuarioServidorTimbreRegistro (nolock)  where IdUsuario = {idUsuarioServidor} and eliminado = 0 and idestatus = 1    ", cfg).Rows[0]["conta"]);

                }
            }

            public static class ConfiguracionRegistroTimbres
            {
                /// <summary>
                /// Loads the single stamp-registration configuration through the compiled query and
                /// maps it to the domain class; the result is null when the query returns nothing.
                /// </summary>
                public static Clases.Servidor.ConfiguracionRegistroTimbres BuscarUnico()
                {
                    return ObtenerObjetoConfiguracionRegistroTimbres(CompilacionConsultas.SEFELServidor.ConfiguracionRegistroTimbres.BuscarUnico(BDManager.ObtenerBDConfigServidor()));
                }

                /// <summary>
                /// BDHelper.Mapear copies the table object into the domain class. The extra mapping
                /// supplies Estatus by reading the byte column IdEstatus and casting it to the
                /// enum. A null input returns null without calling the mapper.
                /// </summary>
                public static Clases.Servidor.ConfiguracionRegistroTimbres ObtenerObjetoConfiguracionRegistroTimbres(DAO.Tablas.SEFELServidor.ConfiguracionRegistroTimbres configRegTimb)
                {
                    if (configRegTimb != null)
                    {
                        var retorno = VELDEVAN.Base.BDHelper.Mapear<Clases.Servidor.ConfiguracionRegistroTimbres>(configRegTimb, new Clases.Sistema.TupleList<string, Func<string, object>>
                    {
                        { "Estatus", p => (Enums.Estatus)configRegTimb.ObtenerValorCampo<byte>("IdEstatus") }
                    });
                        return retorno;
                    }
                    return null;
                }
            }

            public static partial class Configuracion
            {
                /// <summary>
                /// Same mapping pattern as the stamp configuration: both ParamConfiguracion and
                /// Estatus are built from byte id columns cast to their enums, and null input
                /// returns null.
                /// </summary>
                public static Clases.Servidor.Configuracion ObtenerObjetoConfiguracion(DAO.Tablas.RENDALORServidor.UsuarioServidorConfiguracion config)
                {
                    if (config != null)
                    {
                        var retorno = VELDEVAN.Base.BDHelper.Mapear<Clases.Servidor.Configuracion>(config, new Clases.Sistema.TupleList<string, Func<string, object>>
                    {
                        { "ParamConfiguracion", p => (Enums.ParamConfiguracion)config.ObtenerValorCampo<byte>("IdParamConfiguracion") },
                        { "Estatus", p => (Enums.Estatus)config.ObtenerValorCampo<byte>("IdEstatus") }
                    });
                        return retorno;
                    }
                    return null;
                }

                /// <summary>
                /// Returns a user's configurations from the compiled query, with the active and
                /// deleted filters passed straight through. By default only active, non-deleted
                /// rows come back. Any error is logged and turned into null.
                /// </summary>
                public static List<Clases.Servidor.Configuracion> ObtenerLista(int idUsuarioServidor, bool soloActivos = true, bool descartarEliminados = true)
                {

                    try
                    {                        
                        var configuraciones = CompilacionConsultas.SEFELServidor.Configuracion.ObtenerLista(BDManager.ObtenerBDConfigServidor(), idUsuarioServidor, soloActivos, descartarEliminados);
                        // ToList runs inside the try, so an error raised while enumerating the
                        // results is also caught and becomes null instead of surfacing later at
                        // the caller.
                        return configuraciones.ToList();                                               
                    }
                    catch (Exception ex)
                    {
                        log.Error("error en ObtenerLista de registros de timbre de servidor", ex);
                        return null;
                    }
                    
                }

                /// <summary>
                /// Physically deletes one configuration row by id inside a transaction. The method
                /// returns true once the statement runs, even when no row had that id. Any
                /// exception returns false without being logged or rethrown, and the transaction is
                /// then left without Complete.
                /// </summary>
                public static bool Eliminar(int idConfig)
                {
                    try
                    {
                        using (var tran = ObtenerTran(System.Transactions.IsolationLevel.ReadUncommitted))
                        {
                            var query = $"delete from UsuarioServidorConfiguracion  where id = {idConfig} ";
                            VELDEVAN.Base.BDHelper.Ejecutar(BDManager.ObtenerBDConfigServidor(), query);
                            tran.Complete();
                            return true;
                        }
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }

            }
        }

    }
}
