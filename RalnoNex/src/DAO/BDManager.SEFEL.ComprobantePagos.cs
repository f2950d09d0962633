/*
 * Saves comprobante records, their concepts and their payment complement tree (complement, its
 * payments, and each payment's related documents) to SQL Server through BDHelper, and reads back
 * stamped XML. Each public save opens a TransactionScope via ObtenerTran, and the *Context methods
 * take the caller's BDConfig so a whole tree is written inside one scope. ComplementoPago.Guardar
 * saves the comprobante first, then the complement row, then GuardarPagosPago deletes and rewrites
 * every payment through PagosPago.GuardarContext, which in turn replaces that payment's related
 * documents. Child rows are replaced by delete-then-insert, so each child save must run after its
 * parent has an Id or Guid. The progress callback, the session user (IdUsuarioServidor) and the
 * log are shared static state used across these methods.
 */
using Newtonsoft.Json.Linq;
using VELDEVAN;
using VELDEVAN.Base;
using RalnoNex.Clases;
using RalnoNex.Clases.Sistema;
using RalnoNex.DAO;
using RalnoNex.DAO.Tablas;
using RalnoNex.Enums;
using RalnoNex.SAT.v33;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Data.SqlClient;
using System.Transactions;

using IsolationLevel = System.Transactions.IsolationLevel;
using ComprobanteC = RalnoNex.DAO.Tablas.SEFEL.Comprobante;
using ComplementoPagoC = RalnoNex.DAO.Tablas.SEFEL.ComplementoPago;
using PagosPagoC = RalnoNex.DAO.Tablas.RENDALOR.PagosPago;
using PagosPagoDoctoRelacionadoC = RalnoNex.DAO.Tablas.RENDALOR.PagosPagoDoctoRelacionado;
namespace RalnoNex.DAO
{
    public static partial class BDManager
    {
        public static partial class SEFEL
        {
            public static partial class Comprobante
            {
                /// <summary>
                /// Replaces every Comprobante_Concepto link of the comprobante: it deletes the old
                /// links, saves each concept through concepto.Guardar() to get its id, and collects
                /// one INSERT per concept into a single batch that runs once after the loop.
                /// Returns true only after ts.Complete(). A ValidationException is logged and
                /// rethrown; any other exception is logged and yields false, and leaving the scope
                /// without Complete rolls back the delete and all inserts. With an empty list the
                /// old links are deleted and an empty batch string is passed to Ejecutar.
                /// </summary>
                public static bool GuardarConceptos(int idComprobante, List<Clases.Concepto> conceptos)
                {

                    try
                    {
                        using (var ts = ObtenerTran(IsolationLevel.ReadUncommitted, 5))
                        {

                            BDConfig bdCfg = ObtenerBDConfig();

                            //limpiamos 
                            BDHelper.Ejecutar(bdCfg, $"delete from Comprobante_Concepto where idComprobante = {idComprobante}");
                            //esto lo estamos modificando para guardar por lotes                         
                            int i = 1;

                            // Each concept row is written inside the loop by Guardar, but the link
                            // rows are only accumulated here and sent in one round trip at the
                            // end, so the links depend on every concept having been saved first.
                            var qBase = "";
                            //guardamos los conceptos y los asociamos con su comprobante
                            foreach (var concepto in conceptos)
                            {
                                int idConcepto = concepto.Guardar();
                                qBase += $@"
                                            INSERT INTO [dbo].[Comprobante_Concepto]
                                                       ([IdComprobante]
                                                       ,[IdConcepto]
                                                       ,[IdUsuarioServidor])
                                                 VALUES
                                                       (
		                                               {idComprobante}--<IdComprobante, int,>
                                                       ,{idConcepto}--<IdConcepto, int,>
                                                       ,{SesionManager.Usuario.IdUsuarioServidor}--<IdUsuarioServidor, int,>
		                                               )
                                        ";

                                Console.WriteLine($"guardando concepto {i} de {conceptos.Count}");
                                // The percentage is computed in decimal, so 3 of 8 concepts
                                // reports 3*100/8 = 37.5 rather than a truncated 37. The division
                                // is safe because the loop body only runs when Count is at least
                                // 1. The callback runs only when accionReportaProgreso is set.
                                if (accionReportaProgreso != null) AccionReportaProgreso((decimal)i * (100) / conceptos.Count, null);
                                i++;
                                Console.WriteLine($"Concepto {i} / {conceptos.Count} ");
                            }
                            BDHelper.Ejecutar(bdCfg, qBase);

                            // Without this call, disposing the scope rolls back both the delete
                            // and the batched inserts.
                            ts.Complete();
                            return true;
                        }
                    }
                    catch (ValidationException vlex)
                    {
                        log.Error($"Error de validación: {vlex.Message}", vlex);
                        throw;

                    }
                    catch (Exception ex)
                    {
                        log.Error($"Error al tratar de guardar los conceptos", ex);
                         // By this point the scope has been disposed without Complete, so the
                         // caller gets false together with a full rollback.
                         return false ;
                    }

                }

                /// <summary>
                /// Saves one tax entry through impuesto.Guardar() inside its own scope and returns
                /// the id that Guardar produced. Any exception is logged and turned into -1, so
                /// callers must treat a negative id as a failure.
                /// </summary>
                public static int GuardarImpuestos(int idComprobante, Clases.Impuesto impuesto)
                {
                    try
                    {
                        using (var ts = ObtenerTran(IsolationLevel.ReadUncommitted, 2))
                        {

                            BDConfig bdCfg = ObtenerBDConfig();
                            
                            int idImpuesto = impuesto.Guardar();


                            ts.Complete();
                            return idImpuesto;
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error($"Error al tratar de guardar los impuestos", ex);
                        return -1;
                    }
                }

                /// <summary>
                /// Saves a complement through complemento.Guardar() and reports success only when
                /// the returned id is positive. An id of 0 still completes the scope but returns
                /// false. An exception returns false and rolls back.
                /// </summary>
                public static bool GuardarComplemento(int icComprobante, Clases.Complemento complemento)
                {
                    try
                    {
                        using (var ts = ObtenerTran(IsolationLevel.ReadUncommitted, 2))
                        {

                            BDConfig bdCfg = ObtenerBDConfig();

                            int idComplemento = complemento.Guardar() ;

                            ts.Complete();
                            return idComplemento > 0;
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error($"Error al tratar de guardar los conceptos", ex);
                        return false;
                    }
                }
                /// <summary>
                /// Replaces every PagosPago row of the comprobante: it deletes the existing rows,
                /// then saves each payment with pago.Guardar(), all under one scope.
                /// ValidationException is logged and rethrown; other exceptions are logged, return
                /// false and roll back the delete together with any payments already saved.
                /// </summary>
                public static bool GuardarPagos(int idComprobante, List<PagosPagoObj> pagos)
                {
                    try
                    {
                        using (var ts = ObtenerTran(IsolationLevel.ReadUncommitted, 5))
                        {
                            BDConfig bdCfg = ObtenerBDConfig();
                            BDHelper.Ejecutar(bdCfg, $"delete from PagosPago where IdComprobante = {idComprobante} ");
                            int i = 1;
                            foreach (var pago in pagos)
                            {
                                // A payment without a parent gets a stub ComprobanteObj that holds
                                // only this Id, so it is tied to this comprobante before it is
                                // saved.
                                if (pago.Comprobante == null)
                                {
                                    pago.Comprobante = new ComprobanteObj { Id = idComprobante };
                                }
                                pago.Guardar();
                                // Same decimal percentage as in GuardarConceptos, e.g. payment 1
                                // of 4 reports 25.
                                if (accionReportaProgreso != null) AccionReportaProgreso((decimal)i * (100) / pagos.Count, null);
                                i++;
                            }
                            ts.Complete();
                            return true;
                        }

                    }
                    catch (ValidationException vlex)
                    {
                        log.Error($"Error de validación: {vlex.Message}", vlex);
                        throw ;

                    }
                    catch (Exception ex)
                    {
                        log.Error($"Error al tratar de guardar los pagos", ex);
                            return false ;
                    }
                }

                /// <summary>
                /// Normalises the search keys before the compiled query runs: null becomes empty,
                /// and the value is trimmed and lower-cased, so " A12 " and "a12" search alike.
                /// Returns whatever the compiled query returns for the user's server id and status.
                /// </summary>
                public static ComprobanteObj BuscarPorFolioSerieEstatus(string folio, string serie, Estatus estatus,int idUsuarioServidor)
                {
                    //asegurarse de que no sean null
                    folio ??= string.Empty;
                    serie ??= string.Empty;
                    //remover los espacios y convertir a minúsculas
                    folio = folio.Trim().ToLower();
                    serie = serie.Trim().ToLower();
                    var res = CompilacionConsultas.SEFEL.Comprobante.BuscarPorFolioSerieEstatus(ObtenerBDConfig(), serie, folio, estatus, idUsuarioServidor);

                    return res;
                }

                /// <summary>
                /// Updates only IdEstatusComprobante and FechaActualizacion on the row with this Id
                /// and returns BDHelper.Actualizar's result. It opens no scope of its own. Any
                /// exception is logged and reported as false.
                /// </summary>
                public static bool ActualizarEstatusComprobante(int idComprobante, EstatusComprobante estatusComprobante)
                {
                    try
                    {
                        BDConfig bdCfg = ObtenerBDConfig();
                        var comprobante = new ComprobanteC(true);
                        comprobante.EstablecerValorCampo("Id", idComprobante);

                        // The status enum is cast to byte for the column, so its values must fit
                        // in 0 to 255.
                        return BDHelper.Actualizar(bdCfg, comprobante, new List<Campo>() {
                        new Campo<byte>("IdEstatusComprobante") { Valor = (byte) estatusComprobante},
                        new Campo<DateTime>("FechaActualizacion") { Valor = SesionManager.FechaActual}

                    }, null, false);
                    }
                    catch (Exception ex)
                    {
                        log.Error(string.Format("Error al tratar de acutalizar la condición del comprobante id={0}", idComprobante), ex);
                        return false;
                    }
                }

                /// <summary>
                /// Writes Sello and FechaActualizacion for the row with this Id. It returns true
                /// whatever Actualizar reports. There is no catch, so an exception escapes and
                /// disposing the uncompleted scope rolls the update back.
                /// </summary>
                public static bool ActualizarSello(int id, string sello)
                {
                    using (var ts = ObtenerTran(IsolationLevel.ReadUncommitted, 2))
                    {
                        BDConfig bdCfg = ObtenerBDConfig();
                        var comprobante = new ComprobanteC(true);
                        comprobante.EstablecerValorCampo("Id", id);

                        BDHelper.Actualizar(bdCfg, comprobante, new List<Campo>() {
                        new Campo<string>("Sello") { Valor = sello},
                        new Campo<DateTime>("FechaActualizacion") { Valor = SesionManager.FechaActual}

                    }, null, false);

                        ts.Complete();
                        return true;
                    }
                }

                /// <summary>
                /// Same update pattern for CorreoEnviado, but it returns Actualizar's result. The
                /// scope is completed even when that result is false.
                /// </summary>
                public static bool ActualizarCorreoEnviado(int id, bool correoEnviado)
                {
                    using (var ts = ObtenerTran(IsolationLevel.ReadUncommitted, 2))
                    {
                        BDConfig bdCfg = ObtenerBDConfig();
                        var comprobante = new ComprobanteC(true);
                        comprobante.EstablecerValorCampo("Id", id);

                        bool resultado = BDHelper.Actualizar(bdCfg, comprobante, new List<Campo>() {
                        new Campo<bool>("CorreoEnviado") { Valor = correoEnviado},
                        new Campo<DateTime>("FechaActualizacion") { Valor = SesionManager.FechaActual}

                    }, null, false);

                        ts.Complete();
                        return resultado;
                    }
                }

                /// <summary>
                /// Returns the XmlTimbrado column of the comprobante with this Guid, read under
                /// NOLOCK, or an empty string when no row matches. A NULL column value also becomes
                /// an empty string through DBNull.ToString().
                /// </summary>
                public static string ObtenerXMLTimbrado(Guid guidComprobante)
                {
                    string xmlcom = string.Empty;

                    BDConfig bdCfg = ObtenerBDConfig();
                    DataTable dt = ScriptServidorManager.Consultar(string.Format("select xmltimbrado  from comprobante (nolock) where guid = '{0}'", guidComprobante), bdCfg);

                    if (dt.Rows.Count > 0)
                    {
                        return dt.Rows[0][0].ToString();
                    }
                    return xmlcom;
                }

                /// <summary>
                /// Finds a comprobante by the UUID attribute inside its stored XML rather than by a
                /// column. The two REPLACE calls strip characters from XmlTimbrado before the LIKE
                /// runs, so an attribute written as UUID = "x" still matches the pattern UUID="x".
                /// The uuid is passed through CorregirComillasQuery, and null becomes an empty
                /// string. When several rows match, the first row the server returns is used; no
                /// match gives an empty string.
                /// </summary>
                public static string ObtenerXMLTimbradoPorUUID(string uuid)
                {
                    string xmlcom = string.Empty;

                    BDConfig bdCfg = ObtenerBDConfig();
                    DataTable dt = ScriptServidorManager.Consultar("select XmlTimbrado from comprobante (nolock) where REPLACE(REPLACE(XmlTimbrado , ' ', ''), ' ', '') like '%UUID=\"" + BDHelper.CorregirComillasQuery(uuid ?? "") + "\"%'", bdCfg);

                    if (dt.Rows.Count > 0)
                    {
                        return dt.Rows[0][0].ToString();
                    }
                    return xmlcom;
                }
            }
            public static class ComplementoPago
            {
                /// <summary>
                /// Saves a payment complement and its comprobante as one unit. Outside
                /// synchronisation, a comprobante with an empty Guid is given a new one; during
                /// synchronisation, incoming Guids are kept as they are. The comprobante is saved
                /// first and its Id is written back to the object. A non-positive Id, or any
                /// failure further down, is logged and rethrown, and the uncompleted scope rolls
                /// back everything written. Returns the complement's Guid.
                /// </summary>
                public static Guid Guardar(ComplementoPagoObj complementoPago, bool esSincronizacion = false)
                {

                    try
                    {
                        using (var ts = ObtenerTran(IsolationLevel.ReadUncommitted, 2))
                        {
                            BDConfig bdCfg = ObtenerBDConfig();
                            Guid idComplemeto = Guid.Empty;
                            if (complementoPago.Comprobante.Guid == Guid.Empty && !esSincronizacion)
                            {
                                complementoPago.Comprobante.Guid = Guid.NewGuid();
                            }

                            // The comprobante must be stored before the complement, because the
                            // complement row records Comprobante.Guid and is only written once
                            // this Id is positive.
                            int id = SEFEL.Comprobante.GuardarContext(bdCfg, complementoPago.Comprobante, esSincronizacion, esSincronizacion);
                            complementoPago.Comprobante.Id = id;

                            if (id > 0)
                            {
                                idComplemeto = GuardarContext(bdCfg, complementoPago, esSincronizacion, SesionManager.Usuario.IdUsuarioServidor);
                            }
                            else
                            {
                                throw new Exception("No se pudo guardar el comprobante");
                            }

                            ts.Complete();
                            return idComplemeto;
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error("Error al tratar de guardar el  ComplementoPago", ex);
                        throw;
                    }
                }
                /// <summary>
                /// Upserts a complement row by Guid and then rewrites its payments, all on the
                /// caller's connection configuration and inside the caller's scope. A row found
                /// under a non-empty Guid is updated; otherwise a new row is inserted. It returns
                /// the complement's Guid, which is newly generated when the Guid was empty outside
                /// synchronisation. It throws when the payments cannot be saved, so the caller's
                /// scope is never completed in that case.
                /// </summary>
                public static Guid GuardarContext(BDConfig bdCfg, ComplementoPagoObj complementoPago, bool esSincronizacion, int idUsuarioServidor)
                {

                    //hacer un delete y despues hacer un insert
                    BDHelper.Ejecutar(bdCfg, $"delete from pagospago where guid='{complementoPago.Guid}' ");

                    bool esNuevo = true;
                    var complementoC = new ComplementoPagoC();


                    // An empty Guid skips the lookup, so complementoC stays a fresh instance and
                    // esNuevo stays true, which leads to an insert.
                    if (complementoPago.Guid != Guid.Empty)
                    {
                        complementoC = BDHelper.BuscarPorGuid(bdCfg, complementoC, complementoPago.Guid, null);
                    }

                    if (complementoC == null)
                    {
                        complementoC = new ComplementoPagoC();
                    }
                    else if (complementoPago.Guid != Guid.Empty)
                    {
                        esNuevo = false;
                    }

                    // The new Guid is assigned only after the lookup, so a freshly generated value
                    // never collides with a stored row. During synchronisation an empty Guid is
                    // kept and inserted as is.
                    if (complementoPago.Guid == Guid.Empty && !esSincronizacion)
                    {
                        complementoPago.Guid = Guid.NewGuid();
                    }

                    complementoC.EstablecerValorCampo("Guid", complementoPago.Guid);

                    // Explicit values for columns that need conversion or defaults: the status
                    // enum as a byte, the session's server user id, and "{}" when the JSON
                    // properties are null.
                    _ = BDHelper.EstablecerValoresCampos(complementoPago, complementoC, new TupleList<string, object>
                    {
                        { "GuidComprobante", complementoPago.Comprobante.Guid },               
                        { "IdEstatus", (byte)complementoPago.Estatus },
                        { "IdUsuarioServidor", idUsuarioServidor },
                        { "PropiedadesJsonStr", complementoPago.PropiedadesJsonStr ?? "{}" },
                    });


                    if (esNuevo)
                    {
                        complementoC = BDHelper.Insertar(bdCfg, complementoC);
                    }
                    else
                    {
                        BDHelper.Actualizar(bdCfg, complementoC);
                    }

                    // Payments are written after the complement row exists. A false result is
                    // turned into an exception so the whole save fails rather than leaving a
                    // complement without its payments.
                    if (!GuardarPagosPago(bdCfg, complementoPago, esSincronizacion, idUsuarioServidor))
                    {
                        throw new Exception("No se pudieron guardar los pagos relacionados del complemento de pago");
                    }

                    return complementoPago.Guid;
                }
                /// <summary>
                /// Replaces every payment linked to the complement through guidComplementoPago: it
                /// deletes them, then saves each one through PagosPago.GuardarContext, passing the
                /// complement's Guid. Exceptions are logged and turned into false; this includes a
                /// null Pagos list, which makes the foreach throw.
                /// </summary>
                private static bool GuardarPagosPago(BDConfig bdCfg, ComplementoPagoObj complementoPago, bool esSincronizacion, int idUsuarioServidor)
                {
                    try
                    {


                        BDHelper.Ejecutar(bdCfg, $"delete from pagospago where guidComplementoPago = '{complementoPago.Guid}' ");
                        foreach (var pago in complementoPago.Pagos)
                        {
                            SEFEL.PagosPago.GuardarContext(bdCfg, pago, esSincronizacion, complementoPago.Guid);
                        }
                        return true;
                    }
                    catch (Exception ex)
                    {
                        log.Error("Error al procesar el guardado los pagos del complemento de pago", ex);
                        return false;
                    }
                }
            }
            public static class PagosPago
            {
                /// <summary>
                /// Saves one payment in its own scope. The scope is completed only when
                /// GuardarContext produces a positive Id; with a non-positive Id the Id is still
                /// returned, but the work is rolled back when the scope is disposed. Exceptions are
                /// logged and rethrown.
                /// </summary>
                public static int Guardar(PagosPagoObj pagosPago, bool esSincronizacion = false)
                {

                    try
                    {
                        using (var ts = ObtenerTran(IsolationLevel.ReadUncommitted, 5))
                        {
                            BDConfig bdCfg = ObtenerBDConfig();
                            
                            pagosPago.Id = GuardarContext(bdCfg, pagosPago, esSincronizacion);

                            if (pagosPago.Id > 0)
                            {
                                Console.WriteLine("guardado correctamente el pagosPago");
                                ts.Complete();
                            }
                            return pagosPago.Id;
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error("Error al tratar de guardar El pagosPago", ex);
                        throw;
                    }
                }
                /// <summary>
                /// Decides between insert and update, writes the payment row, then replaces its
                /// related documents. Id 0 outside synchronisation means a new row with the
                /// object's Guid. Otherwise the row is looked up by Id (normal save) or by Guid
                /// (synchronisation): found means update and adopt the stored Id, not found means
                /// insert. For example, synchronising Guid G that is not stored inserts a new row,
                /// while a normal save with Id 42 that exists updates row 42.
                /// </summary>
                public static int GuardarContext(BDConfig bdCfg, PagosPagoObj pagosPago, bool esSincronizacion, Guid guidComplementoPago = default)
                {
                    bool esNuevo = true;
                    var pagosC = new PagosPagoC();


                    if (pagosPago.Id == 0 && !esSincronizacion)
                    {
                        pagosC.EstablecerValorCampo("Guid", pagosPago.Guid);
                    }
                    else
                    {
                        if (!esSincronizacion)
                        {
                            pagosC = BDHelper.BuscarPorId(bdCfg, pagosC, pagosPago.Id);
                        }
                        else
                        {
                            pagosC = BDHelper.BuscarPorGuid(bdCfg, pagosC, pagosPago.Guid, null);
                        }

                        if (pagosC == null)
                        {
                            pagosC = new PagosPagoC();
                        }
                        else
                        {
                            esNuevo = false;
                            pagosPago.Id = pagosC.ObtenerValorCampo<int>("Id");
                        }
                        pagosC.EstablecerValorCampo("Guid", pagosPago.Guid);
                    }

                    // FormaDePago and TipoCadPago are stored as two-digit codes of their enum
                    // values, e.g. 3 becomes "03". IdComprobante falls back to 0 without a parent.
                    // GuidComplementoPago is Guid.Empty when the caller passes no complement, as
                    // Guardar does. FechaActualizacion uses the local DateTime.Now.
                    _ = BDHelper.EstablecerValoresCampos(pagosPago, pagosC, new TupleList<string, object>
                {
                    { "IdComprobante",  pagosPago.Comprobante != null ? pagosPago.Comprobante.Id : 0 },
                    { "FormaDePago", Convert.ToInt32(pagosPago.FormaDePago).ToString("00")},
                    { "Moneda", pagosPago.Moneda.ToString() },
                    { "TipoCadPago", Convert.ToInt32(pagosPago.TipoCadPago).ToString("00") },
                    { "CertPago", pagosPago.CertPago != null ? pagosPago.CertPago : null},
                    { "SelloPago", pagosPago.SelloPago  != null ? pagosPago.SelloPago : null},
                    { "FechaActualizacion", DateTime.Now},
                    { "IdEstatus", (byte)pagosPago.Estatus },
                    { "IdUsuarioServidor", SesionManager.Usuario.IdUsuarioServidor },
                    { "PropiedadesJsonStr", pagosPago.PropiedadesJsonStr ?? "{}" },
                    { "GuidComplementoPago", guidComplementoPago },
                });


                    if (esNuevo)
                    {
                        pagosC = BDHelper.Insertar(bdCfg, pagosC);
                    }
                    else
                    {
                        BDHelper.Actualizar(bdCfg, pagosC);
                    }

                    // The Id is read back from the row so that an inserted row's generated Id is
                    // used. Related documents are saved only for a positive Id, and a failure
                    // there becomes an exception that aborts the enclosing scope.
                    pagosPago.Id = pagosC.ObtenerValorCampo<int>("Id");
                    if (pagosPago.Id > 0 && !GuardarDocumentosRelacionados(pagosPago))
                    {
                        throw new Exception("No se pudieron guardar los documentos relacionados del pago");
                    }

                    return pagosPago.Id;
                }
                /// <summary>
                /// Replaces all related documents of the payment: it deletes the rows with its
                /// IdPagosPago, then runs one INSERT per document with a new Guid, Eliminado 0,
                /// status Pendiente and the current SQL date. Text values are passed through
                /// CorregirComillasQuery, with null text becoming an empty string and null JSON
                /// becoming "{}". It gets its own BDConfig instead of the caller's. Exceptions are
                /// logged and returned as false, which GuardarContext turns into a thrown
                /// exception.
                /// </summary>
                private static bool GuardarDocumentosRelacionados(PagosPagoObj pagosPago)
                {
                    try
                    {
                        BDConfig bdCfg = ObtenerBDConfig();

                        BDHelper.Ejecutar(bdCfg, $"delete from PagosPagoDoctoRelacionado where IdPagosPago = {pagosPago.Id} ");
                        foreach (var docto in pagosPago.DoctosRelacionados)
                        {
                            BDConfig bd = bdCfg;
                            BDHelper.Ejecutar(bd, $@"
                                            INSERT INTO [dbo].[PagosPagoDoctoRelacionado]
                                                       ([Guid]
                                                       ,[IdPagosPago]
                                                       ,[IdDocumento]
                                                       ,[Serie]
                                                       ,[Folio]
                                                       ,[MetodoDePago]
                                                       ,[Moneda]
                                                       ,[TipoCambio]
                                                       ,[Total]
                                                       ,[FechaActualizacion]
                                                       ,[NumParcialidad]
                                                       ,[ImpSaldoAnt]
                                                       ,[ImpPagado]
                                                       ,[ImpSaldoInsoluto]
                                                       ,[Eliminado]
                                                       ,[IdEstatus]
                                                       ,[PropiedadesJsonStr]
                                                       ,[XmlCFDI])
                                                 VALUES
                                                       ('{Guid.NewGuid()}'
                                                       ,{pagosPago.Id}
                                                       ,'{BDHelper.CorregirComillasQuery(docto.IdDocumento ?? "")}'
                                                       ,'{BDHelper.CorregirComillasQuery(docto.Serie ?? "")}'
                                                       ,'{BDHelper.CorregirComillasQuery(docto.Folio ?? "")}'
                                                       ,'{docto.MetodoDePago.ToString()}'
                                                       ,'{docto.Moneda.ToString()}'
                                                       ,{docto.TipoCambio}
                                                       ,{docto.Total}
                                                       ,{BDHelper.FechaSQLActualComillas()}
                                                       ,{docto.NumParcialidad}
                                                       ,{docto.ImporteSaldoAnt}
                                                       ,{docto.ImportePagado}
                                                       ,{docto.ImporteSaldoInsoluto}
                                                       ,0
                                                       ,{Convert.ToByte(Estatus.Pendiente)}
                                                       ,'{BDHelper.CorregirComillasQuery(docto.PropiedadesJsonStr ?? "{}")}'
                                                       ,'{BDHelper.CorregirComillasQuery(docto.XmlCFDI ?? "" )}'
                                                        )
                                ");
                        }

                        return true;
                    }
                    catch (Exception ex)
                    {
                        log.Error("No se pudo insertar en la tabla PagosPagoDoctoRelacionados", ex);
                        return false;
                    }
                }
            }
            public static class DocumentoRelacionado
            {
                /// <summary>
                /// Saves one related document in its own scope, with the same rules as
                /// PagosPago.Guardar: Complete only for a positive Id, and every exception logged
                /// and rethrown.
                /// </summary>
                public static int Guardar(DoctoRelacionadoObj documentoRelacionado, bool esSincronizacion = false)
                {

                    try
                    {
                        using (var ts = ObtenerTran(IsolationLevel.ReadUncommitted, 5))
                        {
                            BDConfig bdCfg = ObtenerBDConfig();

                            documentoRelacionado.Id = GuardarContext(bdCfg, documentoRelacionado, esSincronizacion);

                            if (documentoRelacionado.Id > 0)
                            {
                                Console.WriteLine("guardado correctamente el documentoRelacionado");
                                ts.Complete();
                            }
                            return documentoRelacionado.Id;
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error("Error al tratar de guardar El comprobante", ex);
                        throw;
                    }
                }
                /// <summary>
                /// Upserts a PagosPagoDoctoRelacionado row with the same decision as
                /// PagosPago.GuardarContext: Id 0 outside synchronisation inserts; otherwise the
                /// row is looked up by Id, or by Guid during synchronisation, and updated when
                /// found. Returns the stored Id.
                /// </summary>
                public static int GuardarContext(BDConfig bdCfg, DoctoRelacionadoObj documentoRelacionado, bool esSincronizacion)
                {
                    bool esNuevo = true;
                    var docC = new PagosPagoDoctoRelacionadoC();


                    if (documentoRelacionado.Id == 0 && !esSincronizacion)
                    {
                        docC.EstablecerValorCampo("Guid", documentoRelacionado.Guid);
                    }
                    else
                    {
                        if (!esSincronizacion)
                        {
                            docC = BDHelper.BuscarPorId(bdCfg, docC, documentoRelacionado.Id);
                        }
                        else
                        {
                            docC = BDHelper.BuscarPorGuid(bdCfg, docC, documentoRelacionado.Guid, null);
                        }

                        if (docC == null)
                        {
                            docC = new PagosPagoDoctoRelacionadoC();
                        }
                        else
                        {
                            esNuevo = false;
                            documentoRelacionado.Id = docC.ObtenerValorCampo<int>("Id");
                        }
                        docC.EstablecerValorCampo("Guid", documentoRelacionado.Guid);

                    }

                    // MetodoDePago and Moneda are stored as their enum names through ToString,
                    // unlike FormaDePago in PagosPago, which is stored as a numeric code. Status
                    // is written as a byte and the session's server user id is recorded.
                    _ = BDHelper.EstablecerValoresCampos(documentoRelacionado, docC, new TupleList<string, object>
                {
                   
                    { "Moneda", documentoRelacionado.Moneda.ToString() },
                    { "MetodoDePago", documentoRelacionado.MetodoDePago.ToString() },
                    { "ImpSaldoAnt", documentoRelacionado.ImporteSaldoAnt},
                    { "ImpPagado", documentoRelacionado.ImportePagado},
                    { "ImpSaldoInsoluto", documentoRelacionado.ImporteSaldoInsoluto},
                    { "FechaActualizacion", DateTime.Now},
                    { "IdEstatus", (byte)documentoRelacionado.Estatus },
                    { "IdUsuarioServidor", SesionManager.Usuario.IdUsuarioServidor },
                   
                });


                    if (esNuevo)
                    {
                        docC = BDHelper.Insertar(bdCfg, docC);
                    }
                    else
                    {
                        BDHelper.Actualizar(bdCfg, docC);
                    }

                    // Reading the Id back picks up the Id generated on insert, or keeps the one of
                    // the existing row on update.
                    documentoRelacionado.Id = docC.ObtenerValorCampo<int>("Id");


                    return documentoRelacionado.Id;
                }
            }
        }
    }
}
