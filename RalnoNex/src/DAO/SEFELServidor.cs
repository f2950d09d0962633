/*
 * Reads and writes database rows for orders placed through the server (with their items, tax rates
 * and linked branch receipts), for per-user consumption records, and for print documents being
 * edited. The work is split into nested static classes under BDManager.SEFELServidor. Each method
 * first gets a connection setting from ObtenerBDConfigServidor, or takes one from the caller in
 * the *Context variants. It then either builds SQL text and runs it through ScriptServidorManager
 * or BDHelper.Ejecutar, or fills a table object's fields and passes it to BDHelper.Insertar or
 * BDHelper.Actualizar. Several writes run inside a TransactionScope from ObtenerTran and call
 * Complete only after their last statement. Most order updates are partial: a null argument or the
 * Ninguno status leaves that column unchanged.
 */
#region Using

using RalnoNex.Clases.Servidor;
using RalnoNex.Clases.Sistema;
using RalnoNex.DAO.Tablas.SEFELServidor;
using VELDEVAN.Base;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Transactions;
using RalnoNex.Enums;
using DocumentoImpresionEditandoTabla = RalnoNex.DAO.Tablas.SEFELServidor.DocumentoImpresionEditando;

#endregion

namespace RalnoNex.DAO
{
    public static partial class BDManager
    {
        #region SEFELServidor

        public static partial class SEFELServidor
        {
            #region UsuarioServidorOrden

            public static partial class UsuarioServidorOrden
            {
                #region ObtenerPorFila

                /// <summary>
                /// Maps every column of one order row by name. Text columns go through ToString, so
                /// a DBNull becomes an empty string. Numeric and date columns go through Convert,
                /// which throws InvalidCastException on DBNull, so those columns must hold values.
                /// Debug and MPMerchantCancelled are true only when the stored number equals 1; a
                /// stored 2 reads as false.
                /// </summary>
                private static Clases.UsuarioServidorOrden ObtenerPorFila(DataRow fila)
                {
                    return new Clases.UsuarioServidorOrden
                    {
                        Id = Convert.ToInt32(fila["Id"]),
                        Debug = Convert.ToInt32(fila["Debug"]) == 1,
                        Descripcion = fila["Descripcion"].ToString(),
                        DescripcionDetalle = fila["DescripcionDetalle"].ToString(),
                        Fecha = Convert.ToDateTime(fila["Fecha"]),
                        FechaActualizacion = Convert.ToDateTime(fila["FechaActualizacion"]),
                        FechaCancelado = Convert.ToDateTime(fila["FechaCancelado"]),
                        FechaPagado = Convert.ToDateTime(fila["FechaPagado"]),
                        EstatusUsuarioServidorOrden = (Enums.EstatusUsuarioServidorOrden)Convert.ToInt32(fila["IdEstatusUsuarioServidorOrden"]),
                        IdPlugin = Convert.ToInt32(fila["IdPlugin"]),
                        IdUsuarioServidor = Convert.ToInt32(fila["IdUsuarioServidor"]),
                        Impuestos = Convert.ToDecimal(fila["Impuestos"]),
                        MPMerchantCancelled = Convert.ToInt32(fila["MPMerchantCancelled"]) == 1,
                        MPMerchantCollectorId = Convert.ToInt64(fila["MPMerchantCollectorId"]),
                        MPMerchantOrderId = Convert.ToInt64(fila["MPMerchantOrderId"]),
                        MPMerchantOrderJson = fila["MPMerchantOrderJson"].ToString(),
                        MPMerchantStatus = fila["MPMerchantStatus"].ToString(),
                        MPPaymentId = Convert.ToInt64(fila["MPPaymentId"]),
                        MPPaymentJson = fila["MPPaymentJson"].ToString(),
                        MPPaymentMethodId = fila["MPPaymentMethodId"].ToString(),
                        MPPaymentStatus = fila["MPPaymentStatus"].ToString(),
                        MPPaymentStatusDetail = fila["MPPaymentStatusDetail"].ToString(),
                        MPPaymentTypeId = fila["MPPaymentTypeId"].ToString(),
                        MPPreferenceId = fila["MPPreferenceId"].ToString(),
                        MPUrl = fila["MPUrl"].ToString(),
                        PropiedadesJsonStr = fila["PropiedadesJson"].ToString(),
                        Subtotal = Convert.ToDecimal(fila["Subtotal"]),
                        UrlDocumentoBlobAzure = fila["UrlDocumentoBlobAzure"].ToString()
                    };
                }

                #endregion

                #region BuscarPorMerchantOrderId

                /// <summary>
                /// Returns null without touching the database when the id is zero or negative, and
                /// also returns null when no row matches. If several rows share the id, only the
                /// first row the query returns is mapped.
                /// </summary>
                public static Clases.UsuarioServidorOrden BuscarPorMerchantOrderId(long mPMerchantOrderId)
                {
                    Clases.UsuarioServidorOrden UsuarioServidorOrden = null;
                    if (mPMerchantOrderId > 0)
                    {
                        var bdCfg = ObtenerBDConfigServidor();

                        // The id is a long, so it is written into the query as plain digits. The
                        // (nolock) hint reads without waiting for locks, so it can see rows that
                        // another write has not committed yet.
                        var dt = Clases.Sistema.ScriptServidorManager.Consultar($@"select * from UsuarioServidorOrden (nolock) where 
                                                MPMerchantOrderId = {mPMerchantOrderId}", bdCfg);

                        if (dt.Rows.Count > 0)
                        {
                            UsuarioServidorOrden = ObtenerPorFila(dt.Rows[0]);
                        }
                    }

                    return UsuarioServidorOrden;
                }

                #endregion

                #region ActualizarDatosMPMerchant

                /// <summary>
                /// Builds one UPDATE in which FechaActualizacion is always set and each other
                /// column is added only when its argument is not null. Null therefore means "keep
                /// the stored value", while an empty string writes an empty value. For example, id
                /// 7 with only mPMerchantStatus "closed" and Ninguno gives "update
                /// UsuarioServidorOrden set FechaActualizacion = '…', MPMerchantStatus = 'closed'
                /// where id = 7". The method returns true whenever Ejecutar returns, even if no row
                /// has that id.
                /// </summary>
                public static bool ActualizarDatosMPMerchant(int idUsuarioServidorOrden, long? mPMerchantOrderId, long? mPMerchantCollectorId, string mPPreferenceId, string mPMerchantStatus, bool? mPMerchantCancelled, string mPMerchantOrderJson, Enums.EstatusUsuarioServidorOrden estatusOrden)
                {
                    var bdCfg = ObtenerBDConfigServidor();

                    // FechaActualizacion is always the first assignment, so every optional
                    // fragment below starts with a comma. The timestamp is local time formatted to
                    // milliseconds.
                    var script = @"update UsuarioServidorOrden set 
                                            FechaActualizacion = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "'";

                    if (mPMerchantOrderId != null)
                    {
                        script += $@",MPMerchantOrderId = {mPMerchantOrderId.Value}";
                    }

                    if (mPMerchantCollectorId != null)
                    {
                        script += $@",MPMerchantCollectorId = {mPMerchantCollectorId.Value}";
                    }

                    if (mPPreferenceId != null)
                    {
                        // Single quotes are doubled so the value stays inside the SQL string
                        // literal; for example, O'Brien is written as 'O''Brien'.
                        script += @",MPPreferenceId = '" + mPPreferenceId.Replace("'", "''") + "'";
                    }

                    if (mPMerchantStatus != null)
                    {
                        script += @",MPMerchantStatus = '" + mPMerchantStatus.Replace("'", "''") + "'";
                    }

                    if (mPMerchantCancelled != null)
                    {
                        // The flag is stored as 1 or 0, which matches the == 1 test in
                        // ObtenerPorFila.
                        script += $@",MPMerchantCancelled = {(mPMerchantCancelled.Value ? 1 : 0)}";
                    }

                    if (mPMerchantOrderJson != null)
                    {
                        script += @",MPMerchantOrderJson = '" + mPMerchantOrderJson.Replace("'", "''") + "'";
                    }
                    
                    // Ninguno is the "no change" marker, so the stored status is kept when
                    // it is passed.
                    if (estatusOrden != Enums.EstatusUsuarioServidorOrden.Ninguno)
                    {
                        script += $@",IdEstatusUsuarioServidorOrden = {Convert.ToInt32(estatusOrden)}";
                    }
                    // The WHERE clause must be appended after every SET fragment; any fragment
                    // added after it would land outside the assignment list.
                    script += $@" where id = {idUsuarioServidorOrden}";
                    
                    BDHelper.Ejecutar(bdCfg, script);
                    return true;
                }

                #endregion

                #region ActualizarDatosMPPayment


                /// <summary>
                /// Uses the same partial-update pattern as ActualizarDatosMPMerchant, but for the
                /// payment columns and the two optional dates. It runs inside a ReadUncommitted
                /// transaction scope.
                /// </summary>
                public static bool ActualizarDatosMPPayment(int idUsuarioServidorOrden, long? mPPaymentId, string mPPaymentMethodId, string mPPaymentTypeId, string mPPaymentStatus, string mPPaymentStatusDetail, DateTime? fechaPagado, DateTime? fechaCancelado, string mPPaymentJson, EstatusUsuarioServidorOrden estatusOrden)                                                                             
                {
                    // Complete is called only after Ejecutar returns. If Ejecutar throws, the
                    // scope is disposed without Complete and does not commit, and the exception
                    // reaches the caller.
                    using (var tran = ObtenerTran(System.Transactions.IsolationLevel.ReadUncommitted, 2))
                    {
                        var bdCfg = ObtenerBDConfigServidor(150);

                        var script = @"update UsuarioServidorOrden set 
                                            FechaActualizacion = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "'";

                        if (mPPaymentId != null)
                        {
                            script += $@",MPPaymentId = {mPPaymentId.Value}";
                        }

                        if (mPPaymentMethodId != null)
                        {
                            script += @",MPPaymentMethodId = '" + mPPaymentMethodId.Replace("'", "''") + "'";
                        }

                        if (mPPaymentTypeId != null)
                        {
                            script += @",MPPaymentTypeId = '" + mPPaymentTypeId.Replace("'", "''") + "'";
                        }

                        if (mPPaymentStatus != null)
                        {
                            script += @",MPPaymentStatus = '" + mPPaymentStatus.Replace("'", "''") + "'";
                        }

                        if (mPPaymentStatusDetail != null)
                        {
                            script += @",MPPaymentStatusDetail = '" + mPPaymentStatusDetail.Replace("'", "''") + "'";
                        }

                        if (mPPaymentJson != null)
                        {
                            script += @",MPPaymentJson = '" + mPPaymentJson.Replace("'", "''") + "'";
                        }

                        // Both dates use the same millisecond format as FechaActualizacion. A null
                        // date keeps whatever date is already stored.
                        if (fechaPagado != null)
                        {
                            script += @",FechaPagado = '" + fechaPagado.Value.ToString("yyyy-MM-dd HH:mm:ss.fff") + "'";
                        }

                        if (fechaCancelado != null)
                        {
                            script += @",FechaCancelado = '" + fechaCancelado.Value.ToString("yyyy-MM-dd HH:mm:ss.fff") + "'";
                        }

                        // Ninguno means "leave the status as it is": the status column is
                        // only written when a real status is passed.
                        if (estatusOrden != Enums.EstatusUsuarioServidorOrden.Ninguno)
                        {
                            script += $@",IdEstatusUsuarioServidorOrden = {Convert.ToInt32(estatusOrden)}";
                        }
                        script += $@" where id = {idUsuarioServidorOrden}";

                        BDHelper.Ejecutar(bdCfg, script);
                        tran.Complete();
                    }

                    return true;
                }

                #endregion


                #region ObtenerListaItems

                /// <summary>
                /// Returns an empty list, never null, when the order has no items.
                /// UsuarioServidorOrdenId is taken from the argument rather than read from the row.
                /// </summary>
                public static List<Clases.UsuarioServidorOrdenItem> ObtenerListaItems(int idUsuarioServidorOrden, bool cargarTasasImpuesto = false)
                {
                    var listaRetorno = new List<Clases.UsuarioServidorOrdenItem>();

                    var bdCfg = ObtenerBDConfigServidor();

                    var dt = Clases.Sistema.ScriptServidorManager.Consultar($@"select * from UsuarioServidorOrdenItem (nolock) where 
                                                UsuarioServidorOrdenId = {idUsuarioServidorOrden}", bdCfg);

                    if (dt.Rows.Count > 0)
                    {
                        foreach (DataRow fila in dt.Rows)
                        {
                            var UsuarioServidorOrdenItem = new Clases.UsuarioServidorOrdenItem
                            {
                                Id = Convert.ToInt32(fila["Id"]),
                                UsuarioServidorOrdenId = idUsuarioServidorOrden,
                                MPCurrencyId = fila["MPCurrencyId"].ToString(),
                                MPDescription = fila["MPDescription"].ToString(),
                                MPId = fila["MPId"].ToString(),
                                MPPictureUrl = fila["MPPictureUrl"].ToString(),
                                MPQuantity = Convert.ToDecimal(fila["MPQuantity"]),
                                PrecioUnitario = Convert.ToDecimal(fila["PrecioUnitario"]),
                                MPUnitPrice = Convert.ToDecimal(fila["MPUnitPrice"]),
                                MPTitle = fila["MPTitle"].ToString(),
                                ClaveProdServ = fila["ClaveProdServ"].ToString(),
                                ClaveUnidadSAT = fila["ClaveUnidadSAT"].ToString()
                            };

                            // With cargarTasasImpuesto set, each item runs its own extra query, so
                            // an order with 5 items costs 6 queries in total.
                            if (cargarTasasImpuesto)
                            {
                                UsuarioServidorOrdenItem.ImpuestoTasas = ObtenerListaTasasImpuesto(UsuarioServidorOrdenItem.Id);
                            }

                            listaRetorno.Add(UsuarioServidorOrdenItem);
                        }
                    }

                    return listaRetorno;
                }

                #endregion

                #region ObtenerListaTasasImpuesto

                /// <summary>
                /// Loads the tax rates of one item. IdTipoImpuesto is cast to TipoImpuesto without
                /// checking, and the result is an empty list when the item has no rates.
                /// </summary>
                private static List<Clases.UsuarioServidorOrdenItemTasaImpuesto> ObtenerListaTasasImpuesto(int usuarioServidorOrdenItemId)
                {
                    var listaRetorno = new List<Clases.UsuarioServidorOrdenItemTasaImpuesto>();

                    var bdCfg = ObtenerBDConfigServidor();

                    var dt = Clases.Sistema.ScriptServidorManager.Consultar($@"select * from UsuarioServidorOrdenItemTasaImpuesto (nolock) where 
                                                UsuarioServidorOrdenItemId = {usuarioServidorOrdenItemId}", bdCfg);

                    if (dt.Rows.Count > 0)
                    {
                        foreach (DataRow fila in dt.Rows)
                        {
                            var UsuarioServidorOrdenItemImpTasa = new Clases.UsuarioServidorOrdenItemTasaImpuesto
                            {
                                Id = Convert.ToInt32(fila["Id"]),
                                UsuarioServidorOrdenItemId = usuarioServidorOrdenItemId,
                                TipoImpuesto = (Enums.TipoImpuesto)Convert.ToInt32(fila["IdTipoImpuesto"]),
                                Tasa = Convert.ToDecimal(fila["Tasa"])
                            };

                            listaRetorno.Add(UsuarioServidorOrdenItemImpTasa);
                        }
                    }

                    return listaRetorno;
                }

                #endregion

                #region ObtenerFechaActualizacion

                /// <summary>
                /// When no row is found the result is BDManager.MinFechaBD with Ninguno, so
                /// callers can tell a missing order from a real one by that pair.
                /// </summary>
                public static Tuple<DateTime, Enums.EstatusUsuarioServidorOrden> ObtenerFechaActualizacion(int idUsuarioServidorOrden)
                {
                    // This default pair is what the caller gets when the id matches no row.
                    Tuple<DateTime, Enums.EstatusUsuarioServidorOrden> datos = new Tuple<DateTime, EstatusUsuarioServidorOrden>(BDManager.MinFechaBD, EstatusUsuarioServidorOrden.Ninguno);

                    var bdCfg = ObtenerBDConfigServidor();

                    // Only the two columns needed for the returned pair are selected, so this
                    // query is lighter than a full row read.
                    var dt = Clases.Sistema.ScriptServidorManager.Consultar($@"select fechaActualizacion,idEstatusUsuarioServidorOrden  from UsuarioServidorOrden (nolock)
                                                        where id = {idUsuarioServidorOrden}", bdCfg);

                    if (dt.Rows.Count > 0)
                    {
                        datos = new Tuple<DateTime, EstatusUsuarioServidorOrden>(Convert.ToDateTime(dt.Rows[0]["fechaActualizacion"]), (EstatusUsuarioServidorOrden)Convert.ToInt32(dt.Rows[0]["idEstatusUsuarioServidorOrden"]));
                    }
                    return datos;
                }


                /// <summary>
                /// Unlike BuscarPorMerchantOrderId, this takes the id as text, trims it and
                /// compares it as a quoted string; a null argument throws on Trim. Ninguno
                /// is returned when nothing matches.
                /// </summary>
                public static EstatusUsuarioServidorOrden ObtenerEstatusPorMerchantOrderId(string merchantOrderId)
                {
                    var bdCfg = ObtenerBDConfigServidor();

                    // top 1 limits the result to a single row. When several orders share the
                    // merchant id, whichever row the server returns first decides the status.
                    var dt = Clases.Sistema.ScriptServidorManager.Consultar($"select top 1 IdEstatusUsuarioServidorOrden from UsuarioServidorOrden (nolock) where MPMerchantOrderId ='" + merchantOrderId.Trim().Replace("'", "''") + "' ", bdCfg);

                    if (dt.Rows.Count > 0)
                    {
                        return (EstatusUsuarioServidorOrden)(Convert.ToInt32(dt.Rows[0]["IdEstatusUsuarioServidorOrden"]));
                    }
                    return EstatusUsuarioServidorOrden.Ninguno;
                }
                #endregion

                #region ActualizarEstatus

                /// <summary>
                /// Always writes the status and FechaActualizacion. When the status is Pagado it
                /// also stamps FechaPagado with the current time. Any exception is logged and
                /// turned into false, unlike ActualizarDatosMPMerchant and
                /// ActualizarDatosMPPayment, which let exceptions reach the caller.
                /// </summary>
                public static bool ActualizarEstatus(int idUsuarioServidorOrden, EstatusUsuarioServidorOrden estatusOrden)
                {
                    try
                    {
                        string script = string.Empty;
                        var bdCfg = ObtenerBDConfigServidor();

                        // The (int) cast writes the enum's number, which is the id that
                        // ObtenerPorFila casts back to the enum.
                        script = $"update UsuarioServidorOrden set idEstatusUsuarioServidorOrden = {(int)estatusOrden}, FechaActualizacion= '{BDManager.ObtenerFechaStr(DateTime.Now)}' ";
                        if (estatusOrden == EstatusUsuarioServidorOrden.Pagado)
                        {
                            script = script + ", FechaPagado  =  '" + BDManager.ObtenerFechaStr(DateTime.Now) + "' ";
                        }
                        // The WHERE clause is appended after the optional FechaPagado fragment so
                        // that fragment stays inside the SET list.
                        script += $" where Id ={idUsuarioServidorOrden} ";

                        Clases.Sistema.ScriptServidorManager.Ejecutar(script, bdCfg);
                        return true;
                    }
                    catch (Exception error)
                    {
                        log.Error("No se pudo actualizar el estatus de la orden", error);
                        return false;
                    }
                }

                #endregion

                #region RegistrarComprobanteSucursal

                /// <summary>
                /// Inserts one link row between an order, a branch and a receipt, with IdEstatus
                /// fixed at 1. The code does not look for an existing link first, so calling it
                /// twice with the same values issues two inserts. Failures are logged and returned
                /// as false.
                /// </summary>
                public static bool RegistrarComprobanteSucursal(int idUsuarioSrvOrden, Guid guidSucursal, Guid guidComprobante, int idPlugin)
                {
                    try
                    {
                        var bdCfg = ObtenerBDConfigServidor();
                        // Each "--" starts a SQL comment that runs to the end of its line. The
                        // value on the next line counts only because of the line break, so joining
                        // these lines would comment out the rest of the VALUES list.
                        Clases.Sistema.ScriptServidorManager.Ejecutar($@"
                      INSERT INTO [dbo].[UsuarioServidorOrdenComprobante]
                       ([IdUsuarioServidorOrden]
                       ,[GuidComprobante]
                       ,[GuidSucursal]
                       ,[Fecha]
                       ,[IdEstatus]
                       ,[IdPlugin])
                 VALUES
                       (
                        {idUsuarioSrvOrden}--<IdUsuarioServidorOrden, int,>
                       ,'{guidComprobante}'--<GuidComprobante, varchar(38),>
                       ,'{guidSucursal}'--<GuidSucursal, varchar(38),>
                       ,'{BDManager.ObtenerFechaStr(DateTime.Now)}'--<Fecha, datetime,>
                       ,1--<IdEstatus, tinyint,>
                       ,{idPlugin}--<IdPlugin, int,>
                        )
                        ", bdCfg);
                        return true;
                    }
                    catch (Exception error)
                    {
                        log.Error("Error al tratar de registrar el comprobante de sucursal de la orden", error);
                        return false;
                    }
                }

                #endregion

                #region ObtenerListaGuidComprobantesSucursalesOrden

                /// <summary>
                /// Returns one pair per linked receipt, with the branch Guid in Item1 and the
                /// receipt Guid in Item2. Guid.Parse throws if a stored value is not valid Guid
                /// text. The list is empty when the order has no links.
                /// </summary>
                public static List<Tuple<Guid, Guid>> ObtenerListaGuidComprobantesSucursalesOrden(int idOrden)
                {
                    List<Tuple<Guid, Guid>> retorno = new List<Tuple<Guid, Guid>>();

                    var bdCfg = ObtenerBDConfigServidor();

                    var datos = RalnoNex.Clases.Sistema.ScriptServidorManager.Consultar($" select GuidSucursal, GuidComprobante from UsuarioServidorOrdenComprobante (nolock) where IdUsuarioServidorOrden = {idOrden}", bdCfg);

                    if (datos.Rows.Count > 0)
                    {
                        foreach (DataRow fila in datos.Rows)
                        {
                            retorno.Add(new Tuple<Guid, Guid>(Guid.Parse(fila["GuidSucursal"].ToString()), Guid.Parse(fila["GuidComprobante"].ToString())));
                        }
                    }
                    return retorno;
                }
                #endregion



                /// <summary>
                /// Sets the status without touching FechaActualizacion, which differs from
                /// ActualizarEstatus. For Pagado it also writes fixed text into the payment status,
                /// payment detail and merchant status, plus FechaPagado. For example, id 12 with
                /// Pagado gives "… set IdEstatusUsuarioServidorOrden = &lt;number&gt;,
                /// MPPaymentStatus = 'approved', … where Id= 12". Exceptions reach the caller;
                /// otherwise the result is always true.
                /// </summary>
                public static bool ActualizarEstatusOrden(int id, EstatusUsuarioServidorOrden estatusUSO)
                {
                    string strScript = "";
                    var bdCfg = ObtenerBDConfigServidor();
                    if (estatusUSO == EstatusUsuarioServidorOrden.Pagado)
                    {
                        strScript = ", MPPaymentStatus = 'approved',MPPaymentStatusDetail='accredited',MPMerchantStatus='closed', FechaPagado='" + BDManager.ObtenerFechaStr(System.DateTime.Now) + "' ";
                    }

                    var script = $"update UsuarioServidorOrden set IdEstatusUsuarioServidorOrden = {(int)estatusUSO}{strScript} where Id= {id} ";
                    BDHelper.Ejecutar(bdCfg, script);


                    return true;
                }
            }

            #endregion

            #region ConsumoTimbre

            /// <summary>
            /// Saves and marks as removed the per-user consumption records stored in
            /// UsuarioServidorTimbreConsumo.
            /// </summary>
            public static class ConsumoTimbre
            {
                #region Eliminar

                /// <summary>
                /// Marks the row as deleted without removing it: Eliminado is set to true and
                /// FechaActualizacion to SesionManager.FechaActual on the row whose Id is given.
                /// Only the fields in camposActualizar are sent to Actualizar, and its result is
                /// returned as is.
                /// </summary>
                public static bool Eliminar(int idConsuTimbreEliminar)
                {
                    #region variables

                    var bdCfg = ObtenerBDConfigServidor();

                    var usuTimbreCon = new UsuarioServidorTimbreConsumo(true);
                    usuTimbreCon.EstablecerValorCampo("Id", idConsuTimbreEliminar);

                    var camposActualizar = new List<Campo>
                    {
                        new Campo<bool>(nameof(UsuarioServidorTimbreConsumo.Eliminado)) { Valor = true },
                        new Campo<DateTime>(nameof(UsuarioServidorTimbreConsumo.FechaActualizacion)) { Valor = Clases.Sistema.SesionManager.FechaActual }

                    };


                    #endregion


                    return BDHelper.Actualizar(bdCfg, usuTimbreCon, camposActualizar);
                }
                #endregion
                #region Guardar

                /// <summary>
                /// Chooses between insert and update and returns the stored Id. With Id 0 and no
                /// sync flag, it always inserts. Otherwise it looks the row up by Id, or by Guid
                /// when esSincronizacion is set. A found row is updated and its Id is copied to
                /// consumoTimbre; a missing row is inserted. For example, a sync call with Guid G
                /// whose row has Id 40 updates row 40 and returns 40. Errors are logged and
                /// rethrown, so the scope does not commit.
                /// </summary>
                public static int Guardar(Clases.Servidor.ConsumoTimbre consumoTimbre, bool esSincronizacion = false)
                {
                    try
                    {
                        using (TransactionScope tran = ObtenerTran(System.Transactions.IsolationLevel.ReadUncommitted, 2))
                        {

                            #region Variables

                            var bdCfg = ObtenerBDConfigServidor();
                            var nuevo = true;

                            var usuarioServidorTimbreConsumo = new UsuarioServidorTimbreConsumo();
                            #endregion



                            // A sync call always searches by Guid, even when Id is 0, so records
                            // coming from elsewhere are matched by Guid instead of being inserted
                            // again.
                            if (consumoTimbre.Id == 0 && !esSincronizacion)
                            {
                                usuarioServidorTimbreConsumo.EstablecerValorCampo(nameof(UsuarioServidorTimbreConsumo.Guid), consumoTimbre.Guid);
                            }
                            else
                            {
                                if (!esSincronizacion)
                                {
                                    //Busqueda por id
                                    usuarioServidorTimbreConsumo = BDHelper.BuscarPorId<UsuarioServidorTimbreConsumo>(bdCfg, usuarioServidorTimbreConsumo, consumoTimbre.Id);
                                }
                                else
                                {
                                    //Busqueda por guid.
                                    usuarioServidorTimbreConsumo = BDHelper.BuscarPorGuid(bdCfg, usuarioServidorTimbreConsumo, consumoTimbre.Guid);
                                }

                                // A failed lookup returns null here and falls back to a fresh
                                // object, so a record whose Id or Guid is unknown is inserted as
                                // new rather than rejected.
                                if (usuarioServidorTimbreConsumo == null)
                                {
                                    usuarioServidorTimbreConsumo = new UsuarioServidorTimbreConsumo();
                                }
                                else
                                {
                                    nuevo = false;
                                    consumoTimbre.Id = usuarioServidorTimbreConsumo.ObtenerValorCampo<int>(nameof(UsuarioServidorTimbreConsumo.Id));
                                }

                                // The caller's Guid is written in both the insert path and the
                                // update path, so the stored Guid always matches
                                // consumoTimbre.Guid.
                                usuarioServidorTimbreConsumo.EstablecerValorCampo(nameof(UsuarioServidorTimbreConsumo.Guid), consumoTimbre.Guid);
                            }

                            #region EstablecerValores

                            // Cantidad and PAC go through Convert.ToByte, which throws
                            // OverflowException outside 0–255. UsuarioServidor must not be null,
                            // because its Id is read here.
                            BDHelper.EstablecerValoresCampos(consumoTimbre, usuarioServidorTimbreConsumo, new TupleList<string, object>()
                        {
                            {nameof(UsuarioServidorTimbreConsumo.Cantidad), Convert.ToByte(consumoTimbre.Cantidad)},
                            {nameof(UsuarioServidorTimbreConsumo.IdUsuario), consumoTimbre.UsuarioServidor.Id},
                            { nameof(UsuarioServidorTimbreConsumo.IdPAC), Convert.ToByte((int)consumoTimbre.PAC)},
                            { nameof(UsuarioServidorTimbreConsumo.IdTipoConsumo),  (byte)(int)consumoTimbre.TipoConsumo },
                            {nameof(UsuarioServidorTimbreConsumo.IdEstatus), (byte)(int)consumoTimbre.Estatus },

                        });
                            #endregion

                            #region INSERTAR o ACTUALIZAR
                            if (nuevo)
                            {
                                usuarioServidorTimbreConsumo = BDHelper.Insertar(bdCfg, usuarioServidorTimbreConsumo);
                            }
                            else
                            {
                                BDHelper.Actualizar(bdCfg, usuarioServidorTimbreConsumo, null, null, true);
                            }
                            #endregion

                            // The Id is read back after either path, so after an insert the
                            // caller's object carries the new database Id.
                            consumoTimbre.Id = usuarioServidorTimbreConsumo.ObtenerValorCampo<int>(nameof(UsuarioServidorTimbreConsumo.Id));
                            tran.Complete();
                            return consumoTimbre.Id;
                        }
                    }
                    catch (Exception error)
                    {
                        log.Error("Error al tratar de guardar el registro de consumo de timbre de usuario", error);
                        throw;
                    }
                }

                #endregion
            }
            #endregion

            #region DocumentoImpresionEditando

            /// <summary>
            /// Keeps the print document a user is editing for each document type. Insertar replaces
            /// any earlier row with the same type and user. Status and Html are then read and
            /// updated by the document's Guid. The *Context methods use the BDConfig passed in,
            /// while their plain versions fetch the server setting first.
            /// </summary>
            public static class DocumentoImpresionEditando
            {
                public static Guid Insertar(Clases.Servidor.DocumentoImpresionEditando documentoImpresion)
                {
                    try
                    {
                        using (TransactionScope tran = ObtenerTran(System.Transactions.IsolationLevel.ReadUncommitted, 2))
                        {
                            var bdCfg = ObtenerBDConfigServidor();

                            // The old rows for this type and user are deleted inside the same
                            // scope as the insert. Complete is reached only after the insert
                            // succeeds, so a failed insert leaves the scope uncommitted, and this
                            // method leaves at most one row per type and user.
                            Clases.Sistema.ScriptServidorManager.Ejecutar($@" 
                                delete from DocumentoImpresionEditando 
                                where IdTipoDocumentoImpresion = {(int)documentoImpresion.TipoDocumentoImpresion} 
                                and idUsuarioServidor = {documentoImpresion.IdUsuarioServidor}", bdCfg);

                            var documentoImpEditDAO = new DocumentoImpresionEditandoTabla();

                            #region Debug control

                            // The caller's object is changed here, so after the call it carries
                            // the Guid that was stored.
                            if (documentoImpresion.Guid == Guid.Empty)
                                documentoImpresion.Guid = Guid.NewGuid();

                            // A date of MinValue, of MaxValue, or earlier than MinFechaBD is
                            // replaced by MinFechaBD. For example, an unset default DateTime is
                            // stored as MinFechaBD.
                            if (documentoImpresion.FechaActualizacion == DateTime.MinValue || documentoImpresion.FechaActualizacion == DateTime.MaxValue || documentoImpresion.FechaActualizacion < BDManager.MinFechaBD)
                                documentoImpresion.FechaActualizacion = BDManager.MinFechaBD;

                            #endregion


                            #region EstablecerValores
                            // TipoDocumentoImpresion is passed as the enum itself, while the
                            // status is cast to byte before it is set.
                            BDHelper.EstablecerValoresCampos(documentoImpresion, documentoImpEditDAO,
                              new TupleList<string, object>
                              {
                                        { "IdTipoDocumentoImpresion", documentoImpresion.TipoDocumentoImpresion },
                                        { "IdEstatusDocumentoImpresion", (byte)documentoImpresion.EstatusDocumentoImpresion },
                                        { "IdUsuarioServidor", documentoImpresion.IdUsuarioServidor },

                              });
                            #endregion


                            documentoImpEditDAO = BDHelper.Insertar(bdCfg, documentoImpEditDAO);
                            tran.Complete();
                            // The Guid is read from the object that Insertar returned. On any
                            // exception the error is logged and Guid.Empty is returned instead, so
                            // callers must check for Guid.Empty.
                            return documentoImpEditDAO.ObtenerValorCampo<Guid>("Guid");
                        }
                    }
                    catch (Exception error)
                    {
                        log.Error(error, "error al insertar DocumentoImpresionEditando");
                        return Guid.Empty;
                    }
                }


                /// <summary>
                /// Reads the status byte of the row with this Guid. A missing row gives Error, so a
                /// caller cannot tell a missing document from one whose stored status is Error.
                /// </summary>
                public static EstatusDocumentoImpresion ObtenerEstatus(Guid guidDocumentoImnpresion)
                {
                    var retorno = BDHelper.ConsultarCampo<DocumentoImpresionEditandoTabla, byte>(ObtenerBDConfigServidor(), "IdEstatusDocumentoImpresion",
                       $" [Guid] = '{guidDocumentoImnpresion}'   ", 1);

                    if (retorno != null && retorno.Count > 0)
                    {
                        return (EstatusDocumentoImpresion)retorno.First();
                    }

                    return EstatusDocumentoImpresion.Error;
                }

                /// <summary>
                /// Uses the server connection setting; ObtenerHtmlContext does the actual read.
                /// </summary>
                public static string ObtenerHtml(Guid guidDocumentoImnpresion)
                {
                    var bdCfg = ObtenerBDConfigServidor();

                    return ObtenerHtmlContext(guidDocumentoImnpresion, bdCfg);

                }

                /// <summary>
                /// Returns the stored Html of the row with this Guid, or an empty string when no
                /// row is found, so a missing row and an empty Html look the same.
                /// </summary>
                public static string ObtenerHtmlContext(Guid guidDocumentoImnpresion, BDConfig bdCfg)
                {
                    var retorno = BDHelper.ConsultarCampo<DocumentoImpresionEditandoTabla, string>(bdCfg, "Html",
                      $" [Guid] = '{guidDocumentoImnpresion}'   ", 1);

                    if (retorno != null && retorno.Count > 0)
                    {
                        return retorno.First();
                    }

                    return string.Empty;
                }

                /// <summary>
                /// Uses the server connection setting; ActualizarEstatusContext does the actual
                /// update.
                /// </summary>
                public static bool ActualizarEstatus(Guid guidDocumentoImnpresion, EstatusDocumentoImpresion estatusDocumentoImpresion)
                {
                    var bdCfg = ObtenerBDConfigServidor();

                    return ActualizarEstatusContext(guidDocumentoImnpresion, estatusDocumentoImpresion, bdCfg);
                }

                /// <summary>
                /// Updates only the status and FechaActualizacion of the row whose Guid is given.
                /// FechaActualizacion uses DateTime.Now, not SesionManager.FechaActual as
                /// ConsumoTimbre.Eliminar does.
                /// </summary>
                public static bool ActualizarEstatusContext(Guid guidDocumentoImnpresion, EstatusDocumentoImpresion estatusDocumentoImpresion, BDConfig bdCfg)
                {
                    var documentoImpEditDAO = new DocumentoImpresionEditandoTabla(true);
                    documentoImpEditDAO.EstablecerValorCampo("Guid", guidDocumentoImnpresion);

                    var camposActualizar = new List<Campo>
                    {
                        new Campo<byte>("IdEstatusDocumentoImpresion") { Valor = (byte)estatusDocumentoImpresion },
                        new Campo<DateTime>("FechaActualizacion") { Valor = DateTime.Now }
                    };



                    return BDHelper.Actualizar(bdCfg, documentoImpEditDAO, camposActualizar, null, true);
                }


                /// <summary>
                /// Uses the server connection setting; ActualizarHtmlContext does the actual
                /// update.
                /// </summary>
                public static bool ActualizarHtml(Guid guidDocumentoImnpresion, string html)
                {
                    var bdCfg = ObtenerBDConfigServidor();

                    return ActualizarHtmlContext(guidDocumentoImnpresion, html, bdCfg);

                }

                /// <summary>
                /// Replaces the Html of the row whose Guid is given and sets FechaActualizacion to
                /// DateTime.Now. The status is left as it is, so it has to be changed separately
                /// through ActualizarEstatus.
                /// </summary>
                public static bool ActualizarHtmlContext(Guid guidDocumentoImnpresion, string html, BDConfig bdCfg)
                {
                    var documentoImpEditDAO = new DocumentoImpresionEditandoTabla(true);
                    documentoImpEditDAO.EstablecerValorCampo("Guid", guidDocumentoImnpresion);

                    var camposActualizar = new List<Campo>
                    {
                        new Campo<string>("Html") { Valor = html },
                        new Campo<DateTime>("FechaActualizacion") { Valor = DateTime.Now }
                    };



                    return BDHelper.Actualizar(bdCfg, documentoImpEditDAO, camposActualizar, null, true);
                }
            }

            #endregion

        }

        #endregion
    }
}
