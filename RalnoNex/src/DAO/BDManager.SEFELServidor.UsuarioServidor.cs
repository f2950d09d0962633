/*
 * Saves and reads server-side user accounts and their related rows in the server database. Guardar
 * inserts or updates the user row and then, inside the same TransactionScope, seeds or fills in
 * per-user configuration parameters. It also upserts the connection string, replaces the module
 * JSON and can record an activation period. The other members read timbre counts per PAC, consume
 * timbres through stored procedures, test names, emails and RFCs for existing use, and upsert or
 * read a serie/folio pair per RFC. Text values embedded in hand-built SQL go through
 * EscaparComillas first. Most members open a scope from ObtenerTran and call Complete only on the
 * success path, so leaving early discards the scope's work.
 */
using RalnoNex.Clases.Sistema;
using RalnoNex.DAO.Tablas.SEFELServidor;
using RalnoNex.Enums;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MailKit.Net.Smtp;
using MailKit;
using MailKit.Security;
using MimeKit;
using System.Transactions;
using RalnoNex.Clases;
using RalnoNex.Clases.Servidor;
using ThoughtWorks.QRCode.Codec;
using VELDEVAN.Base;
using RalnoNex.Clases.POCOS.Servidor;
using RalnoNex.DAO.Tablas;

namespace RalnoNex.DAO
{
    /// <summary>
    /// Esta clase declara metodos para almacenar y obtener datos de la base de datos local para el software
    /// </summary>
    public static partial class BDManager
    {
        public static partial class SEFELServidor
        {

            public static partial class UsuarioServidor
            {
                #region Guardar

                /// <summary>
                /// Inserts or updates Usuario and returns its database Id, which is also written
                /// back to Usuario.Id. With esSincronizacion the row is matched by Guid instead of
                /// Id. crearConfig controls the configuration rows, diasActivacionRegistrar adds an
                /// activation row when it is positive, and a non-empty modulos replaces the stored
                /// module JSON. Every write happens inside one scope, so a failure in any later
                /// step undoes the user row as well.
                /// </summary>
                public static int Guardar(Clases.Servidor.UsuarioServidor Usuario, bool esSincronizacion = false, bool crearConfig = true, int? diasActivacionRegistrar = null, string modulos = "")
                {
                    // Any exception is logged and rethrown. The scope is then disposed without
                    // Complete, so nothing written in this call is kept.
                    try
                    {
                        using (TransactionScope t = ObtenerTran())
                        {
                            VELDEVAN.Base.BDConfig configServidor = ObtenerBDConfigServidor();
                            // Starts as true and becomes false only when a lookup finds an
                            // existing row. It decides between Insertar and Actualizar and whether
                            // configuration is created from scratch.
                            bool nuevo = true;
                            RalnoNex.DAO.Tablas.RENDALORServidor.UsuarioServidor ClienteBD = new RalnoNex.DAO.Tablas.RENDALORServidor.UsuarioServidor();

                            // A record counts as new only when it has no Id and is not being
                            // synchronized. A synchronized record with Id 0 still goes to the
                            // lookup branch, where it is matched by Guid.
                            if (Usuario.Id == 0 && !esSincronizacion)//Si es un nuevo registro
                            {
                                ClienteBD.EstablecerValorCampo<Guid>("Guid", Usuario.Guid);
                                ClienteBD.EstablecerValorCampo<DateTime>("FechaAlta", SesionManager.FechaActual);

                            }
                            else//Si es una actualizacion
                            {
                                // Normal updates look the row up by Id. Synchronization looks it
                                // up by Guid, so the caller's Id plays no part in matching.
                                if (!esSincronizacion)
                                    ClienteBD = VELDEVAN.Base.BDHelper.BuscarPorId<RalnoNex.DAO.Tablas.RENDALORServidor.UsuarioServidor>(configServidor, ClienteBD, Usuario.Id);
                                else
                                    ClienteBD = VELDEVAN.Base.BDHelper.BuscarPorGuid<RalnoNex.DAO.Tablas.RENDALORServidor.UsuarioServidor>(configServidor, ClienteBD, Usuario.Guid);

                                // No stored row matched, so a fresh row object is used and nuevo
                                // stays true. In this path FechaAlta is not set, unlike the Id ==
                                // 0 branch.
                                if (ClienteBD == null)
                                {
                                    ClienteBD = new RalnoNex.DAO.Tablas.RENDALORServidor.UsuarioServidor();
                                }
                                else
                                {
                                    nuevo = false;
                                    // Copies the stored Id onto Usuario so the later SQL
                                    // statements use the real key.
                                    Usuario.Id = ClienteBD.ObtenerValorCampo<int>("Id");
                                }

                                // The Guid is written in both outcomes of the lookup, so a newly
                                // created row from a failed lookup also carries Usuario.Guid.
                                ClienteBD.EstablecerValorCampo<Guid>("Guid", Usuario.Guid);//se promociona el guid en todas las tablas
                            }

                            // Maps the user properties onto named columns. Enum values are stored
                            // as numbers: TipoUsuario and IdentificadorApp as int, Estatus as
                            // byte.
                            VELDEVAN.Base.BDHelper.EstablecerValoresCampos<RalnoNex.DAO.Tablas.RENDALORServidor.UsuarioServidor>(Usuario, ClienteBD, new TupleList<string, object>() {
                                        {"NombreUsuario", Usuario.Usuario},
                                        { "IdTipoUsuario", Convert.ToInt32(Usuario.TipoUsuario) },
                                        { "PropiedadesJson", Usuario.PropiedadesJsonStr },
                                        { "IdEstatus", (byte)Usuario.Estatus },
                                        { "IdIdentificadorApp",Convert.ToInt32(Usuario.IdentificadorApp) },
                                        { "EsSEFELClub", Usuario.EsRENDALORClub }
                                    });

                            if (nuevo)
                            {
                                // The row returned by Insertar is kept because the Id read right
                                // after comes from it.
                                ClienteBD = VELDEVAN.Base.BDHelper.Insertar<RalnoNex.DAO.Tablas.RENDALORServidor.UsuarioServidor>(configServidor, ClienteBD);
                            }
                            else
                            {
                                VELDEVAN.Base.BDHelper.Actualizar<RalnoNex.DAO.Tablas.RENDALORServidor.UsuarioServidor>(configServidor, ClienteBD);
                            }

                            // Reread after either insert or update, so every following statement
                            // and the return value use the stored key.
                            Usuario.Id = ClienteBD.ObtenerValorCampo<int>("Id");


                            // Configuration rows are skipped when the caller passes crearConfig =
                            // false or when the session is web.
                            if (crearConfig && !SesionManagerBase.EsWeb)
                            {
                                // A full set is created for new users, and also for existing users
                                // who have zero configuration rows. For example, an updated user
                                // with a count of 0 goes to CrearConfiguracion rather than the
                                // per-parameter check.
                                if (nuevo || CompilacionConsultas.SEFELServidor.Configuracion.ObtenerCount(configServidor, Usuario.Id) <= 0)
                                {
                                    CrearConfiguracion(Usuario.Id);
                                }
                                else//si no es nuevo se checa que exista cada parametro por si en una actualización se agrego nuevos parametros
                                {
                                    // The user already has some rows, so only the
                                    // ParamConfiguracion values without a row are inserted.
                                    ChecarParametrosConfiguracion(Usuario.Id);
                                }
                            }



                            //se inserta la cadena de conexion
                            string query = string.Empty;

                            // Upserts the connection string in one batch. If the user has no row
                            // yet, an empty one is inserted, and then the value is written by
                            // update. A null CadenaConexion is stored as an empty string.
                            query = $@"
                                        begin tran
                                        declare @idUsuarioServidor int = {Usuario.Id}
                                        declare @connectionString varchar(max) = '{EscaparComillas(Usuario.CadenaConexion ?? string.Empty)}'
 
                                        if ((select COUNT(1) from UsuarioServidorConnectionString (nolock) where IdUsuarioServidor = @idUsuarioServidor)<= 0)
                                        begin
                                            insert into UsuarioServidorConnectionString(IdUsuarioServidor, ConnectionString) values(@idUsuarioServidor, '')
                                        end

                                        update UsuarioServidorConnectionString set ConnectionString = @connectionString
                                        where IdUsuarioServidor = @idUsuarioServidor

                                        commit tran";
                            VELDEVAN.Base.BDHelper.Ejecutar(configServidor, query);



                            // A null or empty modulos leaves any existing module rows untouched.
                            // Otherwise every row for this user is deleted and one row is inserted
                            // with the JSON, status 1, today's date and Eliminado 0.
                            if (!string.IsNullOrEmpty(modulos))
                            {
                                query = $@"
                                         begin tran
                                        delete from  [dbo].[UsuarioServidorModulos] where idUsuarioServidor = {Usuario.Id} 
                                        insert into  [dbo].[UsuarioServidorModulos] ([Guid],idUsuarioServidor,ModulosJSon,IdEstatus,FechaActualizacion,Eliminado) values
                                        ('{Usuario.Guid}',{Usuario.Id},'{EscaparComillas(modulos)}',1,'{DateTime.Now.ToString("yyyy-MM-dd")}',0) 
                                        commit tran
                                    ";
                                VELDEVAN.Base.BDHelper.Ejecutar(configServidor, query);
                            }


                            // Zero, negative or missing values add no activation row. For an input
                            // of 30, the inserted row has FechaActivacion set to yesterday and
                            // DiasVigencia set to 31.
                            if (diasActivacionRegistrar.HasValue && diasActivacionRegistrar.Value > 0)
                            {

                                // Must run after Usuario.Id is final, because the plugin is looked
                                // up by that Id. Only the first item of the returned tuple is
                                // used.
                                var idPlugin = BDManager.ObtenerPluginAplica(Usuario.Id).Item1;

                                query = $@"   
                                         
                                        insert into  [dbo].[UsuarioServidorActivacion] (idUsuarioServidor,FechaActivacion,DiasVigencia,IdPlugin) values
                                        ({Usuario.Id},'{DateTime.Now.Date.AddDays(-1).ToString("yyyy-MM-dd")}',{diasActivacionRegistrar + 1},{idPlugin})
                                         
                                    ";
                                VELDEVAN.Base.BDHelper.Ejecutar(configServidor, query);
                            }



                            // Reached only after every statement succeeded. Any earlier exception
                            // skips it.
                            t.Complete();
                            return Usuario.Id;
                        }
                    }
                    catch (Exception e)
                    {
                        log.Error("Error al tratar de guardar la Usuario", e);
                        throw;
                    }
                }

                /// <summary>
                /// Inserts one UsuarioServidorConfiguracion row for every ParamConfiguracion value,
                /// using ObtenerValorDefaultParam as the value. It does not check for existing
                /// rows, which is why Guardar calls it only for new users or users with no rows.
                /// </summary>
                private static void CrearConfiguracion(int idUsuarioServidor)
                {
                    using (TransactionScope t = ObtenerTran())
                    {
                        VELDEVAN.Base.BDConfig configServidor = ObtenerBDConfigServidor();

                        // EnumALista yields key/value pairs. Only the key is used, cast to byte as
                        // IdParamConfiguracion.
                        foreach (KeyValuePair<ParamConfiguracion, string> parametro in RalnoNex.Clases.Sistema.Utilerias.EnumALista<ParamConfiguracion>())
                        {
                            // Each parameter gets a new Guid, status Activo, the current SQL date
                            // and a null Valor2. A null default value ends up as an empty quoted
                            // string, and single quotes in the value are doubled.
                            VELDEVAN.Base.BDHelper.Ejecutar(configServidor, $@"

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
                                                   ('{Guid.NewGuid()}'
                                                   ,{idUsuarioServidor}
                                                   ,{(byte)parametro.Key}
                                                   ,'{SesionManager.ObtenerValorDefaultParam(parametro.Key, idUsuarioServidor)?.ToString().Replace("'", "''")}'
                                                   ,{(byte)Estatus.Activo}
                                                   ,{VELDEVAN.Base.BDHelper.FechaSQLActualComillas()}
                                                   ,0
                                                   ,null)
                                    ");
                        }

                        // Completes only after every parameter row was inserted. A failed insert
                        // leaves the scope incomplete.
                        t.Complete();
                    }
                }

                /// <summary>
                /// Inserts configuration rows only for the ParamConfiguracion values this user does
                /// not have yet. Row contents match CrearConfiguracion, and existing rows are never
                /// changed.
                /// </summary>
                private static void ChecarParametrosConfiguracion(int idUsuarioServidor)
                {
                    using (TransactionScope t = ObtenerTran())
                    {
                        VELDEVAN.Base.BDConfig configServidor = ObtenerBDConfigServidor();
                        // Materialized once with ToList because the list is scanned again for
                        // every enum value.
                        var idsParams = CompilacionConsultas.SEFELServidor.Configuracion.ObtenerListaIdParams(configServidor, idUsuarioServidor).ToList();

                        foreach (KeyValuePair<ParamConfiguracion, string> parametro in RalnoNex.Clases.Sistema.Utilerias.EnumALista<ParamConfiguracion>())
                        {
                            bool exist = false;
                            // Items are dynamic and their IdParam is cast to the enum for
                            // comparison. The scan runs over the whole list even after a match.
                            foreach (dynamic idParam in idsParams)
                            {
                                if ((ParamConfiguracion)idParam.IdParam == parametro.Key)
                                {
                                    exist = true;
                                }
                            }

                            // Only values with no match get a row. For example, if the stored ids
                            // cover every value but one, exactly one insert runs.
                            if (!exist)
                            {
                                VELDEVAN.Base.BDHelper.Ejecutar(configServidor, $@"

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
                                                   ('{Guid.NewGuid()}'
                                                   ,{idUsuarioServidor}
                                                   ,{(byte)parametro.Key}
                                                   ,'{SesionManager.ObtenerValorDefaultParam(parametro.Key, idUsuarioServidor)?.ToString().Replace("'", "''")}'
                                                   ,{(byte)Estatus.Activo}
                                                   ,{VELDEVAN.Base.BDHelper.FechaSQLActualComillas()}
                                                   ,0
                                                   ,null)
                                    ");
                            }
                        }

                        // Completes only after every missing parameter has been handled.
                        t.Complete();
                    }
                }
                #endregion



                /// <summary>
                /// Returns the highest stored Id plus one, or 1 when there are no users. For
                /// example, a last Id of 41 gives 42.
                /// </summary>
                public static int ObtenerSiguienteId()
                {

                    // RequiresNew runs this read outside any ambient transaction, with a
                    // two-minute timeout. ReadUncommitted lets rows from still-open transactions
                    // count toward the last Id.
                    using (var ts = new System.Transactions.TransactionScope(TransactionScopeOption.RequiresNew, new System.Transactions.TransactionOptions { IsolationLevel = System.Transactions.IsolationLevel.ReadUncommitted, Timeout = TimeSpan.FromMinutes(2) }))
                    {
                        int? ultimoId = CompilacionConsultas.SEFELServidor.UsuarioServidor.ObtenerUltimoId(ObtenerBDConfigServidor());

                        if (ultimoId.HasValue)
                        {
                            // Both branches complete the scope before returning, so the read-only
                            // scope ends normally.
                            ts.Complete();
                            return ultimoId.Value + 1;
                        }
                        else
                        {
                            ts.Complete();
                            return 1;
                        }

                    }


                }



                public static DataTable ObtenerListaDataTable()
                {
                    return new DataTable();
                }



                /// <summary>
                /// Delegates to the compiled query with the user's Id and the candidate name.
                /// Unlike ExisteCorreo, it opens no scope of its own.
                /// </summary>
                public static bool ExisteNombre(int idUsuario, string nombreVerificar)
                {
                    return CompilacionConsultas.SEFELServidor.UsuarioServidor.ExisteNombreIdUsuarioExistente(ObtenerBDConfigServidor(), idUsuario, nombreVerificar);
                }

                /// <summary>
                /// Builds one PACTimbresRestantes per row returned for the user. When there are no
                /// rows it returns an empty list, not null.
                /// </summary>
                public static List<PACTimbresRestantes> ObtenerTimbresRestantes(int idUsuarioServidor)
                {
                    List<PACTimbresRestantes> rest = new List<PACTimbresRestantes>();

                    foreach (var item in CompilacionConsultas.SEFELServidor.UsuarioServidor.ObtenerTimbresRestantesPorIdUsuarioServidor(ObtenerBDConfigServidor(), idUsuarioServidor).ToList())
                    {
                        PACTimbresRestantes pt = new PACTimbresRestantes();
                        // The stored IdPAC is cast straight to the PAC enum.
                        pt.PAC = (PAC)item.IdPAC;
                        pt.TimbresRestantes = item.TimbresRestantes;
                        rest.Add(pt);
                    }

                    return rest;

                }



                /// <summary>
                /// Returns the user's total remaining timbres across PACs. A null total becomes 0
                /// through GetValueOrDefault, so 0 means either no timbres or a failed query.
                /// </summary>
                public static double ObtenerTotalTimbresRestantes(string guidUsuarioServidor)
                {
                    try
                    {
                        // RequiresNew with ReadUncommitted and a five-minute timeout keeps this
                        // read independent of any transaction the caller holds.
                        using (var ts = new System.Transactions.TransactionScope(TransactionScopeOption.RequiresNew, new System.Transactions.TransactionOptions { IsolationLevel = System.Transactions.IsolationLevel.ReadUncommitted, Timeout = TimeSpan.FromMinutes(5) }))
                        {

                            VELDEVAN.Base.BDConfig configServidor = ObtenerBDConfigServidor();

                            int? obj = CompilacionConsultas.SEFELServidor.UsuarioServidor.ObtenerTotalTimbresRestantesPorGuidUsuarioServidor(configServidor, guidUsuarioServidor);


                            ts.Complete();
                            return obj.GetValueOrDefault();
                        }
                    }
                    catch (Exception e)
                    {
                        // The failure is logged as a warning, with the connection string passed
                        // through OcultarContraseniasConexion, and 0 is returned instead of
                        // throwing.
                        log.Warn($"No se pudo obtener el total de timbres restantes del usuario {guidUsuarioServidor}, cadena de conexión='{OcultarContraseniasConexion(ObtenerConexion(BaseDeDatos.RENDALORServidor))}' (ObtenerTotalTimbresRestantes)", e);
                        return 0;
                    }
                }
                /// <summary>
                /// Same as the total above but limited to one PAC, and the user is matched by Guid.
                /// A null result and any exception both give 0.
                /// </summary>
                public static int ObtenerTotalTimbresRestantesGuidUsuarioIdPac(string guidUsuario, PAC pAC)
                {
                    try
                    {
                        using (var ts = new System.Transactions.TransactionScope(TransactionScopeOption.RequiresNew, new System.Transactions.TransactionOptions { IsolationLevel = System.Transactions.IsolationLevel.ReadUncommitted, Timeout = TimeSpan.FromMinutes(5) }))
                        {

                            VELDEVAN.Base.BDConfig configServidor = ObtenerBDConfigServidor();

                            var res = CompilacionConsultas.SEFELServidor.UsuarioServidor.ObtenerTotalTimbresRestantesPorGuidUsuarioIdPac(configServidor, guidUsuario, pAC);

                            // The scope is completed before the null check. This read has no
                            // writes that depend on the result.
                            ts.Complete();
                            if (res != null)
                            {
                                return res.Value;
                            }

                            return 0;
                        }
                    }
                    catch (Exception e)
                    {
                        log.Warn($"No se pudo obtener el total de timbres restantes del usuario {guidUsuario}, pac={pAC.ToString()}, cadena de conexión='{OcultarContraseniasConexion(ObtenerConexion(BaseDeDatos.RENDALORServidor))}' (ObtenerTotalTimbresRestantesGuidUsuarioIdPac)", e);
                        return 0;
                    }
                }

                /// <summary>
                /// Runs the same per-PAC query without opening any scope, so it executes in
                /// whatever transaction context the caller provides. Info messages trace each step,
                /// and failures return 0.
                /// </summary>
                public static int ObtenerTotalTimbresRestantesGuidUsuarioIdPacSinTransaccion(string guidUsuario, PAC pAC)
                {
                    try
                    {
                        log.Info("iniciando transacción de obtencion de timbres restantes...sin transacción 333");


                        // Logs the server connection string only after OcultarContraseniasConexion
                        // has processed it.
                        log.Info("esta es la conexion:" + OcultarContraseniasConexion(ObtenerConexion(BaseDeDatos.RENDALORServidor)));
                        VELDEVAN.Base.BDConfig configServidor = ObtenerBDConfigServidor();

                        var res = CompilacionConsultas.SEFELServidor.UsuarioServidor.ObtenerTotalTimbresRestantesPorGuidUsuarioIdPac(configServidor, guidUsuario, pAC);

                        if (res != null)
                        {
                            log.Info("timbres restantes obtenido..");
                            return res.Value;
                        }

                        return 0;

                    }
                    catch (Exception e)
                    {
                        // The warning reuses the method tag of the transactional version, so both
                        // variants log under the same name.
                        log.Warn($"No se pudo obtener el total de timbres restantes del usuario {guidUsuario}, pac={pAC.ToString()}, cadena de conexión='{OcultarContraseniasConexion(ObtenerConexion(BaseDeDatos.RENDALORServidor))}' (ObtenerTotalTimbresRestantesGuidUsuarioIdPac)", e);
                        return 0;
                    }
                }


                public static bool ConsumirTimbre(string guidUsuarioServidor, PAC pAC, string guidPedido, string folioFiscal, string guidUsuarioActual, string nombreUsuarioActual, TipoConsumo tipoConsumo)
                {
                    int? resp = null;
                    try
                    {
                        // Uses a five-minute timeout and ReadUncommitted isolation for the stored
                        // procedure call.
                        using (var ts = BDManager.ObtenerTran(minutosTimeout: 5, isolevel: System.Transactions.IsolationLevel.ReadUncommitted))
                        {
                            VELDEVAN.Base.BDConfig configServidorRemoto = ObtenerBDConfigServidor();

                            // The string arguments have their quotes doubled and are embedded as
                            // literals. The PAC goes in as int, the consumption type as byte, and
                            // the date comes from SesionManager.FechaActual through FechaSQL.
                            string query =
                                        $@"
                                            DECLARE @RC int
                                            DECLARE @GuidUsuario varchar(38) = '{EscaparComillas(guidUsuarioServidor)}'
                                            DECLARE @IdPAc int = {(int)pAC}
                                            DECLARE @GuidUsuarioSEFEL varchar(38) ='{EscaparComillas(guidUsuarioActual)}'
                                            DECLARE @NombreUsuarioSEFEL varchar(255) = '{EscaparComillas(nombreUsuarioActual)}'
                                            DECLARE @GuidComprobante varchar(38) = '{EscaparComillas(guidPedido)}'
                                            DECLARE @FolioFiscal varchar(40) ='{EscaparComillas(folioFiscal)}'
                                            DECLARE @Fecha datetime = cast({VELDEVAN.Base.BDHelper.FechaSQL(SesionManager.FechaActual, true)} as datetime)
                                            DECLARE @IdTipoConsumo tinyint ={(byte)tipoConsumo}
                                            DECLARE @resultado int

                                            -- TODO: Set parameter values here.

                                            EXECUTE @RC = [dbo].[ConsumirTimbre] 
                                               @GuidUsuario
                                              ,@IdPAc
                                              ,@GuidUsuarioSEFEL
                                              ,@NombreUsuarioSEFEL
                                              ,@GuidComprobante
                                              ,@FolioFiscal
                                              ,@Fecha
                                              ,@IdTipoConsumo
                                              ,@resultado OUTPUT

                                            select @resultado ";



                            // Takes the first cell of the first row. A NULL result cannot be
                            // converted to int, so the exception is caught below and the method
                            // returns false.
                            resp = Convert.ToInt32(ScriptServidorManager.Consultar(query, configServidorRemoto).Rows[0][0]);


                            // A result of 0 or less returns false before Complete, so anything the
                            // procedure wrote in this scope is rolled back.
                            if (resp != null && resp.Value > 0)
                            {
                                ts.Complete();
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }

                    }
                    catch (Exception e)
                    {
                        // Logs user, PAC, folio and comprobante Guid, and reports failure as false
                        // instead of rethrowing.
                        log.Warn($"Ocurrió un problema al tratar de consumir el timbre para el usuario='{guidUsuarioServidor}', pac='{pAC.ToString()}',folioFiscal='{folioFiscal}',guidPedido='{guidPedido}'", e);
                        return false;
                    }
                }


                public static bool ConsumirTimbres(string guidUsuarioServidor, PAC pAC, string guidComprobante, string folioFiscal, string guidUsuarioActual, string nombreUsuarioActual, TipoConsumo tipoConsumo, int timbresDescontar)
                {
                    int? resp = null;

                    try
                    {
                        using (var ts = BDManager.ObtenerTran(minutosTimeout: 5, isolevel: System.Transactions.IsolationLevel.ReadUncommitted))
                        {
                            VELDEVAN.Base.BDConfig configServidorRemoto = ObtenerBDConfigServidor();

                            string query =
                                $@"
                                    DECLARE @RC int
                                    DECLARE @GuidUsuario varchar(38) = '{EscaparComillas(guidUsuarioServidor)}'
                                    DECLARE @IdPAc int = {(int)pAC}
                                    DECLARE @GuidUsuarioSEFEL varchar(38) = '{EscaparComillas(guidUsuarioActual)}'
                                    DECLARE @NombreUsuarioSEFEL varchar(255) = '{EscaparComillas(nombreUsuarioActual)}'
                                    DECLARE @GuidComprobante varchar(38) = '{EscaparComillas(guidComprobante)}'
                                    DECLARE @FolioFiscal varchar(40) = '{EscaparComillas(folioFiscal)}'
                                    DECLARE @Fecha datetime = cast({VELDEVAN.Base.BDHelper.FechaSQL(SesionManager.FechaActual, true)} as datetime)
                                    DECLARE @IdTipoConsumo tinyint = {(byte)tipoConsumo}
                                    DECLARE @Cantidad int = {timbresDescontar}
                                    DECLARE @resultado int

                                    -- TODO: Set parameter values here.

                                    EXECUTE @RC = [dbo].[ConsumirTimbres] 
                                       @GuidUsuario
                                      ,@IdPAc
                                      ,@GuidUsuarioSEFEL
                                      ,@NombreUsuarioSEFEL
                                      ,@GuidComprobante
                                      ,@FolioFiscal
                                      ,@Fecha
                                      ,@IdTipoConsumo
                                      ,@Cantidad
                                      ,@resultado OUTPUT
 
                                     select @resultado
                            ";

                            // Any exception here, including a NULL result that cannot be
                            // converted, goes to the catch block and returns false.
                            resp = Convert.ToInt32(ScriptServidorManager.Consultar(query, configServidorRemoto).Rows[0][0]);


                            // A non-positive result leaves the scope uncompleted, so its work is
                            // discarded.
                            if (resp != null && resp.Value > 0)
                            {
                                ts.Complete();
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        log.Warn($"Ocurrió un problema al tratar de consumir los timbres para el usuario='{guidUsuarioServidor}', pac='{pAC.ToString()}',folioFiscal='{folioFiscal}',guidPedido='{guidComprobante}'", e);
                        return false;
                    }
                }

                /// <summary>
                /// Runs the compiled email check inside a two-minute scope from ObtenerTran and
                /// completes it before returning the result.
                /// </summary>
                public static bool ExisteCorreo(int idUsuario, string correoVerificar)
                {
                    bool exist = false;
                    using (var ts = BDManager.ObtenerTran(minutosTimeout: 2))
                    {
                        exist = CompilacionConsultas.SEFELServidor.UsuarioServidor.ExisteCorreoIdUsuarioExistente(ObtenerBDConfigServidor(), idUsuario, correoVerificar);
                        ts.Complete();
                    }
                    return exist;
                }
                /// <summary>
                /// Runs the query text produced by QuerysServidor.UsuarioServidor.ExisteRFC and
                /// returns true when the first cell counts more than 0.
                /// </summary>
                public static bool ExisteRFC(int idUsuarioServidor, string rFC)
                {
                    bool exist = false;

                    using (var ts = BDManager.ObtenerTran(minutosTimeout: 2))
                    {
                        VELDEVAN.Base.BDConfig configServidor = ObtenerBDConfigServidor();

                        // Reads only the first cell of the first row as an int count.
                        exist = Convert.ToInt32(ScriptServidorManager.Consultar(QuerysServidor.UsuarioServidor.ExisteRFC(idUsuarioServidor, rFC), configServidor).Rows[0][0]) > 0;
                        ts.Complete();
                    }

                    return exist;
                }

                /// <summary>
                /// Upserts the serie and folio for an RFC in EmpresaFolio. It inserts when no row
                /// matches the trimmed stored RFC and updates otherwise. Returns true on success
                /// and false after logging any error.
                /// </summary>
                public static bool ActualizarSerieFolioRFC(string rfc, string serie, int folio)
                {
                    try
                    {
                        // Single quotes in the RFC and serie are doubled before they are placed
                        // inside quoted SQL literals.
                        string rfcSeguro = EscaparComillas(rfc);
                        string serieSegura = EscaparComillas(serie);
                        var query = $@"
                        if ((select count(rfc) from [EmpresaFolio] (nolock) where ltrim(rtrim(rfc)) = '{rfcSeguro}')<=0)
                        begin
                            insert into empresafolio(rfc, serie, folio) values('{rfcSeguro}', '{serieSegura}', {folio})
                        end
                        else
                        begin
                            update empresafolio  set serie = '{serieSegura}', folio = {folio}
                            where rfc = '{rfcSeguro}'
                        end";

                        // The query text is fully built before the scope opens, so the scope
                        // covers only the single Ejecutar call.
                        using (TransactionScope t = ObtenerTran())
                        {
                            VELDEVAN.Base.BDConfig configServidor = ObtenerBDConfigServidor();
                            VELDEVAN.Base.BDHelper.Ejecutar(configServidor, query);

                            t.Complete();
                            return true;
                        }
                    }
                    catch (Exception e)
                    {
                        log.Error($"Error al actualizar el folio de la empresa con rfc={rfc}", e);
                        return false;
                    }
                }

                /// <summary>
                /// Returns the first EmpresaFolio row whose trimmed RFC equals the trimmed input,
                /// as (Serie, Folio), or null when there is none. rfc must not be null, because
                /// Trim is called on it outside any error handling.
                /// </summary>
                public static Tuple<string, int> ObtenerSerieFolioRFC(string rfc)
                {
                    Tuple<string, int> datos = null;
                    using (TransactionScope t = ObtenerTran())
                    {
                        VELDEVAN.Base.BDConfig configServidor = ObtenerBDConfigServidor();

                        RalnoNex.DAO.Tablas.SEFELServidor.EmpresaFolio empresa = new RalnoNex.DAO.Tablas.SEFELServidor.EmpresaFolio();

                        // Trims both the stored column and the input, so values that differ only
                        // by surrounding spaces still match.
                        empresa = VELDEVAN.Base.BDHelper.Consultar<RalnoNex.DAO.Tablas.SEFELServidor.EmpresaFolio>(configServidor, empresa, null, @"ltrim(rtrim(RFC)) = '" + EscaparComillas(rfc.Trim()) + "'").FirstOrDefault();

                        // The scope is completed only when a row was found. A miss falls through
                        // and returns null.
                        if (empresa != null)
                        {
                            datos = new Tuple<string, int>(empresa.ObtenerValorCampo<string>("Serie"), empresa.ObtenerValorCampo<int>("Folio"));
                            t.Complete();
                            return datos;
                        }
                    }

                    return datos;
                }

                /// <summary>
                /// Doubles every single quote so the value stays inside one SQL string literal. For
                /// example, O'Neil becomes O''Neil. A null input returns null, which string
                /// interpolation renders as empty text.
                /// </summary>
                private static string EscaparComillas(string valor)
                {
                    return valor?.Replace("'", "''");
                }
            }


        }
    }
}
