/*
 * Reads and writes issuer, recipient and complement rows through nested static classes of
 * BDManager.SEFEL. Each method gets its database settings from ObtenerBDConfig, and many wrap
 * their work in a scope from ObtenerTran that is completed only after every step succeeds. The
 * issuer methods replace fiscal-regime rows, look up by RFC or Id, and return the logo or key
 * bytes. Recipient and complement saves follow the same pattern: find the existing row by Id, or
 * by Guid during synchronization, then insert or update it, then rewrite the child rows by
 * deleting them all and inserting them again. Complement items are stored as an Id plus a type
 * name, and the reader uses that type name to rebuild each item.
 */
using VELDEVAN.Base;
using RalnoNex.Clases.Sistema;
using RalnoNex.DAO.Tablas.SEFEL;
using RalnoNex.Enums;
using RalnoNex.SAT.v33;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalnoNex.DAO
{
    public static partial class BDManager
    {
        public static partial class SEFEL
        {
            public static partial class Emisor
            {
                /// <summary>
                /// Leaves the issuer with exactly one fiscal-regime row, for regimenFiscal, stamped
                /// with the session user's IdUsuarioServidor. The delete and the insert share one
                /// scope. Any exception is logged and turned into false, and because Complete is
                /// then never reached, the scope is disposed uncompleted.
                /// </summary>
                public static bool GuardarRegimenesFiscales(int idEmisor, c_RegimenFiscal regimenFiscal)
                {
                    try
                    {
                        using var tran = ObtenerTran(System.Transactions.IsolationLevel.ReadUncommitted);

                        var bd = ObtenerBDConfig();

                        // Deleting first keeps repeated calls from piling up rows: saving regime A
                        // and then regime B leaves only B.
                        BDHelper.Ejecutar(bd, $@"delete from EmisorRegimenFiscales where IdEmisor = {idEmisor}");

                        BDHelper.Ejecutar(bd, $@"
                                                INSERT INTO [dbo].[EmisorRegimenFiscales]
                                                           ([IdEmisor]
                                                           ,[IdRegimenFiscal]
                                                           ,[IdUsuarioServidor])
                                                     VALUES
                                                           ({idEmisor}
                                                           ,{(int)regimenFiscal}
                                                           ,{SesionManager.Usuario.IdUsuarioServidor}
                                                            )
                            ");

                        tran.Complete();

                        return true;
                    }
                    catch (Exception ex)
                    {
                        log.Error("Ocurrió un error al tratar de guardar los regimenes fiscales", ex);
                        return false;
                    }
                }

                /// <summary>
                /// Runs the BDConfig overload inside a scope. The scope is completed even when no
                /// issuer matches, because a null result is not treated as a failure.
                /// </summary>
                public static Clases.Emisor? BuscarPorRFC(int idUsuarioServidor, string? rfcBuscar)
                {
                    using var tran = ObtenerTran(System.Transactions.IsolationLevel.ReadUncommitted);

                    var emisor = BuscarPorRFC(ObtenerBDConfig(), idUsuarioServidor, rfcBuscar);

                    tran.Complete();

                    return emisor;
                }

                /// <summary>
                /// A null or empty RFC returns null without querying. Otherwise the lookup is
                /// limited to idUsuarioServidor, and the compiled query takes the RFC before the
                /// user Id.
                /// </summary>
                public static Clases.Emisor? BuscarPorRFC(BDConfig bdCfg, int idUsuarioServidor, string? rfcBuscar)
                {
                    if (!string.IsNullOrEmpty(rfcBuscar))
                    {
                        return CompilacionConsultas.SEFEL.Emisor.BuscarPorRFC(bdCfg, rfcBuscar!, idUsuarioServidor);
                    }

                    return null;
                }

                /// <summary>
                /// Loads the whole issuer row by Id and returns only its Logo. Returns null when no
                /// issuer has that Id.
                /// </summary>
                public static byte[]? ObtenerLogo(int idEmisor)
                {
                    var emisor = CompilacionConsultas.SEFEL.Emisor.BuscarPorId(ObtenerBDConfig(), idEmisor);

                    if (emisor != null)
                    {
                        return emisor.Logo;
                    }

                    return null;
                }

                /// <summary>
                /// Uses the same lookup as ObtenerLogo but returns ArchivoKEY. Returns null when no
                /// issuer has that Id.
                /// </summary>
                public static byte[]? ObtenerArchivoKey(int idEmisor)
                {
                    var emisor = CompilacionConsultas.SEFEL.Emisor.BuscarPorId(ObtenerBDConfig(), idEmisor);

                    if (emisor != null)
                    {
                        return emisor.ArchivoKEY;
                    }

                    return null;
                }

                /// <summary>
                /// Returns the Id of the first emisor row whose rfc equals rFC. Returns 0 when
                /// nothing matches, so callers read 0 as not found.
                /// </summary>
                public static int ObtenerIdPorRFC(string rFC)
                {
                    var id = 0;

                    using (var tran = ObtenerTran(System.Transactions.IsolationLevel.ReadUncommitted))
                    {
                        var bd = ObtenerBDConfig();
                        // Single quotes are doubled before the RFC is joined into the literal, so
                        // O'X becomes O''X and the value stays inside the quoted string.
                        var dt = Clases.Sistema.ScriptServidorManager.Consultar("select Id from emisor (nolock) where rfc = '" + rFC?.Replace("'", "''") + "'", bd);

                        if (dt.Rows.Count > 0)
                        {
                            id = Convert.ToInt32(dt.Rows[0]["Id"]);
                            // The scope is completed only on a match. On a miss it is disposed
                            // uncompleted, which changes nothing for this select.
                            tran.Complete();
                        }
                    }

                    return id;
                }

            }

            public static class Receptor
            {
                /// <summary>
                /// A null idReceptor returns null without querying. Otherwise the row is looked up
                /// by its Id value.
                /// </summary>
                public static Clases.Receptor? BuscarPorId(int? idReceptor, bool ligero = false)
                {
                    if (idReceptor != null)
                    {
                        return CompilacionConsultas.SEFEL.Receptor.BuscarPorId(ObtenerBDConfig(), idReceptor.Value);
                    }

                    return null;
                }

                /// <summary>
                /// The RFC is trimmed and upper-cased before the lookup, so " abc010101xy1 "
                /// searches for "ABC010101XY1". A null or empty RFC returns null, and
                /// descartarEliminados is passed on to the query.
                /// </summary>
                public static Clases.Receptor? BuscarPorRFC(string rfc, bool descartarEliminados = false)
                {
                    if (!string.IsNullOrEmpty(rfc))
                    {
                        return CompilacionConsultas.SEFEL.Receptor.BuscarPorRFC(ObtenerBDConfig(), rfc.Trim().ToUpper(), descartarEliminados);
                    }

                    return null;
                }

                /// <summary>
                /// Maps a recipient table row to Clases.Receptor through BDHelper.Mapear, with four
                /// properties supplied by the listed functions. Estatus is cast from the byte
                /// IdEstatus column. Correos is always a new empty list, so a recipient built here
                /// carries no emails. A null row returns null.
                /// </summary>
                public static Clases.Receptor? ObtenerObjetoReceptor(DAO.Tablas.SEFEL.Receptor? Receptor)
                {
                    if (Receptor != null)
                    {
                        // Only the address Id is filled in. The rest of the Ubicacion is not
                        // loaded here.
                        var domicilioC = new Clases.Ubicacion { Id = Receptor.ObtenerValorCampo<int>("IdDomicilio") };

                        return BDHelper.Mapear<Clases.Receptor>(Receptor,
                                new Clases.Sistema.TupleList<string, Func<string, object?>?>
                                {
                                    { nameof(Clases.Receptor.Domicilio), p => domicilioC},
                                    { nameof(Clases.Receptor.Correos), p => new List<string>()},
                                    { nameof(Clases.Receptor.Estatus), p => (Estatus)Receptor.ObtenerValorCampo<byte>("IdEstatus")},
                                    { nameof(Clases.Receptor.PropiedadesJsonStr), p => Receptor.ObtenerValorCampo<string>(nameof(Clases.Receptor.PropiedadesJsonStr))}
                                }
                            );
                    }

                    return null;
                }

                /// <summary>
                /// Collects the Correo column of every email row linked to the recipient. Returns
                /// an empty list when there are none, and completes the scope only when rows were
                /// found.
                /// </summary>
                private static List<string> ObtenerListaCorreosIdReceptor(int idReceptor)
                {
                    using (var tran = ObtenerTran(System.Transactions.IsolationLevel.ReadUncommitted))
                    {
                        var correos = CompilacionConsultas.SEFEL.Receptor.ObtenerListaCorreosIdReceptor(ObtenerBDConfig(), idReceptor).ToList();

                        if (correos != null && correos.Count > 0)
                        {
                            var listaCorreos = correos.Select(Item => Item.ObtenerValorCampo<string>("Correo")).ToList();

                            tran.Complete();

                            return listaCorreos;
                        }
                    }

                    return [];
                }

                public static List<Clases.Receptor> ObtenerLista(int idUsuarioServidor, bool soloActivos = true, bool descartarEliminados = true, bool ligero = false)
                {
                    return CompilacionConsultas.SEFEL.Receptor.ObtenerLista(ObtenerBDConfig(), idUsuarioServidor, soloActivos, descartarEliminados);
                }

                /// <summary>
                /// Soft delete: the row is kept. Only Eliminado is set to true and
                /// FechaActualizacion to the session's current date.
                /// </summary>
                public static bool Eliminar(int idReceptorEliminar)
                {
                    var bd = ObtenerBDConfig();

                    // With ignorarCampos: true and only Id set, the object serves to identify the
                    // row. camposActualizar names the two columns to write.
                    var obj = new DAO.Tablas.SEFEL.Receptor(ignorarCampos: true);
                    obj.EstablecerValorCampo<int>("Id", idReceptorEliminar);

                    return BDHelper.Actualizar(bd, obj, camposActualizar: [ new Campo<bool>("Eliminado") { Valor = true }, new Campo<DateTime>("FechaActualizacion") { Valor = SesionManager.FechaActual }]);
                }

                /// <summary>
                /// Saves a recipient and its child data in this order: choose insert or update,
                /// check the RFC, save the address, write the row, then rewrite FTP credentials and
                /// emails. It opens no scope of its own, so each step commits through its own calls
                /// unless a caller holds a transaction. Every failure is logged and rethrown, and a
                /// successful save returns the database Id.
                /// </summary>
                public static int Guardar(Clases.Receptor Receptor, bool esSincronizacion = false)
                {
                    try
                    {
                        var bd = ObtenerBDConfig();

                        var esNuevoRegistro = true;

                        var Receptor_BD = new DAO.Tablas.SEFEL.Receptor();

                        // An Id of 0 outside synchronization means a new record. No lookup is
                        // done, and the row only carries the Guid.
                        if (Receptor.Id == 0 && !esSincronizacion)
                        {
                            Receptor_BD.EstablecerValorCampo<Guid>(nameof(Receptor_BD.Guid), Receptor.Guid);
                        }
                        else
                        {
                            // During synchronization the Guid, not the Id, picks the row, so even
                            // an Id of 0 leads to a lookup.
                            if (!esSincronizacion)
                            {
                                Receptor_BD = BDHelper.BuscarPorId(bd, Receptor_BD, Receptor.Id);
                            }
                            else
                            {
                                Receptor_BD = BDHelper.BuscarPorGuid(bd, Receptor_BD, Receptor.Guid);
                            }

                            // If the lookup finds nothing, the recipient is inserted as new with
                            // its Guid. For example, a synchronized recipient whose Guid is
                            // unknown here gets a fresh local Id.
                            if (Receptor_BD == null)
                            {
                                Receptor_BD = new DAO.Tablas.SEFEL.Receptor();
                            }
                            else
                            {
                                esNuevoRegistro = false;
                                // The stored Id replaces the incoming one, so the duplicate check
                                // and the child rows use the row that is actually updated.
                                Receptor.Id = Receptor_BD.ObtenerValorCampo<int>(nameof(Receptor.Id));
                            }

                            Receptor_BD.EstablecerValorCampo<Guid>(nameof(Receptor_BD.Guid), Receptor.Guid);
                        }

                        // The check covers the session user's recipients and passes Receptor.Id,
                        // which is still 0 for a new record. It uses Receptor.RFC as given, before
                        // the normalization applied further down.
                        if (RFCDuplicado(bd, SesionManager.Usuario.IdUsuarioServidor, Receptor.Id, Receptor.RFC))
                        {
                            throw new System.ComponentModel.DataAnnotations.ValidationException($"RFC '{Receptor.RFC}' duplicado");
                        }

                        // The address is saved before the recipient row because its Id goes into
                        // IdDomicilio. A result of 0 or less stops the save before the recipient
                        // row is written.
                        if (Receptor.Domicilio != null)
                        {
                            if (Receptor.Domicilio.Guardar() <= 0)
                            {
                                throw new Exception("Ocurrió un problema al tratar de guardar el domicilio del receptor");
                            }
                        }

                        // Fills the row from Receptor, setting these columns explicitly. The RFC
                        // is stored with whitespace trimmed and hyphens and spaces removed, so "
                        // ABC-010101 XY1" becomes "ABC010101XY1". IdDomicilio is -1 when there is
                        // no address, and PropiedadesJsonStr is "{}" when null.
                        BDHelper.EstablecerValoresCampos(Receptor, Receptor_BD,
                            new TupleList<string, object?>
                            {
                                    { "IdEstatus", (byte)Receptor.Estatus },
                                    { nameof(Receptor.RFC), Receptor.RFC.Trim().Replace("-", "").Replace(" ", "").Replace(" ", "")},
                                    { "IdDomicilio", Receptor.Domicilio != null ? Receptor.Domicilio.Id : -1 },
                                    { "IdUsuarioServidor", SesionManager.Usuario.IdUsuarioServidor},
                                    { nameof(Receptor.PropiedadesJsonStr), Receptor.PropiedadesJsonStr ?? "{}"}
                            }
                        );

                        // Insertar returns the row holding the new Id. The update path also writes
                        // an audit record.
                        if (esNuevoRegistro)
                        {
                            Receptor_BD = BDHelper.Insertar(bd, Receptor_BD);
                        }
                        else
                        {
                            BDHelper.Actualizar(bd, Receptor_BD, guardarAuditoria: true);
                        }

                        // The Id is read back from the row after an insert, so the credentials and
                        // emails link to the new record.
                        Receptor.Id = Receptor_BD.ObtenerValorCampo<int>("Id");

                        // Both child savers report failure by returning false. Turning that into
                        // an exception here makes the caller see the failure.
                        if (!GuardarCredencialesFTP(Receptor.Id, Receptor.CredencialesFTP))
                        {
                            throw new Exception("Ocurrió un problema al tratar de guardar las credenciales ftp del receptor");
                        }

                        // Empty and null emails are dropped before saving, and the filtered list
                        // is also written back to the recipient.
                        Receptor.Correos = Receptor.Correos.Where(item => !string.IsNullOrEmpty(item)).ToList();

                        if (!GuardarCorreos(Receptor.Id, Receptor.Correos))
                        {
                            throw new Exception("Ocurrió un problema al tratar de guardar los correos del receptor");
                        }

                        return Receptor.Id;
                    }
                    catch (Exception ex)
                    {
                        // Rethrowing keeps the original exception, such as the ValidationException
                        // for a duplicate RFC, for the caller.
                        log.Error($"Error al tratar de guardar la Receptor", ex);
                        throw;
                    }
                }

                /// <summary>
                /// Replaces every FTP credential of the recipient inside one scope. A null or empty
                /// list skips everything and returns true, so the existing credentials stay in
                /// place. Any exception is logged and turned into false.
                /// </summary>
                private static bool GuardarCredencialesFTP(int idReceptor, List<Clases.Sistema.ReceptorCredencialFTP> credencialesGuardar)
                {
                    try
                    {
                        if (credencialesGuardar != null && credencialesGuardar.Count > 0)
                        {
                            using var tran = ObtenerTran(System.Transactions.IsolationLevel.ReadUncommitted);

                            var bd = ObtenerBDConfig();

                            // Credential rows go first because the subquery finds them through the
                            // link rows, and those links are deleted right after.
                            BDHelper.Ejecutar(bd, $@"
                                                delete from ReceptorCredencialFTP  where Id in (
                                                            select IdCredencialFTP from ReceptorCredencialesFTP (nolock) where IdReceptor = {idReceptor}
                                                            )

                                                            delete from ReceptorCredencialesFTP where IdReceptor = {idReceptor}");

                            foreach (var credencial in credencialesGuardar)
                            {
                                // The Id is reset to 0 so each credential is saved as a new row,
                                // since its old row was just deleted.
                                credencial.Id = 0;
                                credencial.Receptor = new Clases.Receptor { Id = idReceptor };

                                // ReceptorCredencialFTP.Guardar inserts the ReceptorCredencialesFTP link of a new credential.
                                var idCredencial = credencial.Guardar();

                                // Returning here skips Complete, so the deletes and any inserts
                                // already made in this scope are not committed.
                                if (idCredencial <= 0) { return false; }
                            }

                            tran.Complete();
                        }

                        return true;
                    }
                    catch (Exception ex)
                    {
                        log.Error("Ocurrió un problema al tratar de guardar las credenciales", ex);
                        return false;
                    }
                }

                /// <summary>
                /// Always deletes first, so a null or empty list removes all of the recipient's
                /// emails. Each non-null email is then inserted with its quotes doubled. No scope
                /// is opened here.
                /// </summary>
                private static bool GuardarCorreos(int idReceptor, List<string> correos)
                {
                    try
                    {
                        var bd = ObtenerBDConfig();

                        BDHelper.Ejecutar(bd, $"delete from Receptor_Correos where idReceptor = {idReceptor}");

                        if (correos != null && correos.Count > 0)
                        {
                            foreach (var item in correos.Where(p => p != null).ToList())
                            {
                                BDHelper.Ejecutar(bd, $@"
                                                    INSERT INTO [dbo].[Receptor_Correos]
                                                               ([IdReceptor]
                                                               ,[Correo])
                                                         VALUES
                                                               ({idReceptor}
                                                               ,'{item.Replace("'", "''")}')
                                        ");
                            }
                        }

                        return true;
                    }
                    catch (Exception ex)
                    {
                        log.Error("Error al guardar los correos del receptor", ex);
                        return false;
                    }
                }

                private static bool RFCDuplicado(BDConfig bdCfg, int idUsuarioServidor, int idReceptor, string rfcBuscar)
                {
                    return CompilacionConsultas.SEFEL.Receptor.RFCDuplicado(bdCfg, idUsuarioServidor, idReceptor, rfcBuscar);
                }

                /// <summary>
                /// Works like the issuer lookup and returns 0 when nothing matches. The RFC is
                /// compared exactly as given, while Guardar stores RFCs trimmed and without hyphens
                /// or spaces.
                /// </summary>
                public static int ObtenerIdPorRFC(string rFC)
                {
                    var id = 0;

                    using (var tran = ObtenerTran(System.Transactions.IsolationLevel.ReadUncommitted))
                    {
                        var bd = ObtenerBDConfig();
                        var dt = Clases.Sistema.ScriptServidorManager.Consultar("select Id from receptor (nolock) where rfc = '" + rFC?.Replace("'", "''") + "'", bd);

                        if (dt.Rows.Count > 0)
                        {
                            id = Convert.ToInt32(dt.Rows[0]["Id"]);
                            tran.Complete();
                        }
                    }

                    return id;
                }
            }

            public static class Complemento
            {
                /// <summary>
                /// Builds a complement from its row. Both Comprobante objects carry only
                /// IdComprobante, and Items is loaded from the item links. Eliminado,
                /// FechaActualizacion, Estatus and Guid are set to fixed values rather than read
                /// from the row. A null row returns null.
                /// </summary>
                public static Clases.Complemento? ObtenerObjetoComplemento(Clases.POCOS.Comprobante_Complemento? complemento)
                {
                    if (complemento != null)
                    {
                        // This object goes to the constructor. The Comprobante property then gets
                        // a second object with the same Id.
                        var complemento_Comprobante = new Clases.ComprobanteObj(null!) { Id = complemento.IdComprobante };

                        return new Clases.Complemento(complemento_Comprobante)
                        {
                            Id = complemento.Id,
                            Comprobante = new Clases.ComprobanteObj(null!) { Id = complemento.IdComprobante },
                            Items = ObtenerItemsComplementoPorId(complemento.Id),
                            IdUsuarioServidor = complemento.IdUsuarioServidor,
                            Eliminado = false,
                            FechaActualizacion = DateTime.MinValue,
                            Estatus = Enums.Estatus.Activo,
                            Guid = Guid.Empty
                        };
                    }

                    return null;
                }

                /// <summary>
                /// Returns null, not an empty list, when the complement has no items. Otherwise
                /// each item is rebuilt from its stored Id according to its type name.
                /// </summary>
                private static List<object>? ObtenerItemsComplementoPorId(int idComplemento)
                {
                    List<object>? items = null;

                    var itemsComplemento = CompilacionConsultas.SEFEL.Complemento.ObtenerListaComplementoItemsPorId(ObtenerBDConfig(), idComplemento).ToList();

                    if (itemsComplemento.Count > 0)
                    {
                        items = new List<object>();

                        foreach (var item in itemsComplemento)
                        {
                            // Matches the full type name that GuardarItemsComplemento writes for a
                            // TimbreFiscalDigitalObj, and Trim tolerates surrounding spaces. Any
                            // other stored type throws, which fails the whole load.
                            if (item.TipoItem.Trim() == "RalnoNex.Clases.TimbreFiscalDigitalObj")
                            {
                                items.Add(Clases.TimbreFiscalDigitalObj.Buscar(item.IdItem));
                            }
                            else
                            {
                                throw new Exception($"Tipo de item {item.TipoItem} no reigstrado constructor en obtener items complemento");
                            }

                        }
                    }

                    return items;
                }

                /// <summary>
                /// Chooses insert or update the same way Recipient Guardar does. Here the row and
                /// its items are written inside one scope that is completed only after the items
                /// are saved. Errors are logged and rethrown.
                /// </summary>
                public static int Guardar(Clases.Complemento? Complemento, bool esSincronizacion = false)
                {
                    try
                    {
                        using var tran = ObtenerTran(System.Transactions.IsolationLevel.ReadUncommitted);

                        var bd = ObtenerBDConfig();

                        var esNuevoRegistro = true;

                        var Complemento_BD = new DAO.Tablas.SEFEL.Comprobante_Complemento();

                        if (Complemento.Id == 0 && !esSincronizacion)
                        {
                            Complemento_BD.EstablecerValorCampo<Guid>("Guid", Complemento.Guid);
                        }
                        else
                        {
                            if (!esSincronizacion)
                            {
                                Complemento_BD = BDHelper.BuscarPorId(bd, Complemento_BD, Complemento.Id);
                            }
                            else
                            {
                                Complemento_BD = BDHelper.BuscarPorGuid(bd, Complemento_BD, Complemento.Guid);
                            }

                            if (Complemento_BD == null)
                            {
                                Complemento_BD = new DAO.Tablas.SEFEL.Comprobante_Complemento();
                            }
                            else
                            {
                                esNuevoRegistro = false;
                                Complemento.Id = Complemento_BD.ObtenerValorCampo<int>(nameof(Complemento.Id));
                            }

                            Complemento_BD.EstablecerValorCampo<Guid>("Guid", Complemento.Guid);
                        }

                        // IdComprobante comes from Complemento.Comprobante, so that object must be
                        // set before saving.
                        BDHelper.EstablecerValoresCampos(Complemento, Complemento_BD,
                            new TupleList<string, object?>
                            {
                                { "IdComprobante", Complemento.Comprobante.Id },
                                { "IdUsuarioServidor", SesionManager.Usuario.IdUsuarioServidor}
                            }
                        );

                        if (esNuevoRegistro)
                        {
                            Complemento_BD = BDHelper.Insertar(bd, Complemento_BD);
                        }
                        else
                        {
                            BDHelper.Actualizar(bd, Complemento_BD, guardarAuditoria: true);
                        }

                        Complemento.Id = Complemento_BD.ObtenerValorCampo<int>("Id");

                        // A failure here throws before Complete, so the complement row written in
                        // this scope is not committed.
                        if (!GuardarItemsComplemento(Complemento.Id, Complemento.Items))
                        {
                            throw new Exception("Ocurrió un problema al tratar de guardar los items del complemento");
                        }

                        tran.Complete();

                        return Complemento.Id;
                    }
                    catch (Exception ex)
                    {
                        log.Error($"Error al tratar de guardar la Complemento", ex);
                        throw;
                    }
                }

                /// <summary>
                /// Rewrites the complement's item links: deletes them all, then saves each item and
                /// links it by Id and full type name. A null list only clears the links. An item
                /// that does not implement IObjetoBase throws on the cast, which is caught, logged
                /// and returned as false.
                /// </summary>
                private static bool GuardarItemsComplemento(int idComplemento, List<object> listaItems)
                {
                    try
                    {
                        using var tran = ObtenerTran(System.Transactions.IsolationLevel.ReadUncommitted);

                        var bd = ObtenerBDConfig();

                        BDHelper.Ejecutar(bd, $@"delete from Comprobante_ComplementoItems where idComplemento = {idComplemento}");

                        foreach (var item in listaItems ?? new List<object>())
                        {
                            // Each item is saved through its own Guardar before the link row,
                            // because the link needs the Id that call returns.
                            var idItem = ((Interfaces.IObjetoBase)item).Guardar();

                            // TipoItem holds GetType().FullName, which is the value
                            // ObtenerItemsComplementoPorId matches to rebuild the item.
                            BDHelper.Ejecutar(bd, $@"
                                            INSERT INTO [dbo].[Comprobante_ComplementoItems]
                                                       ([IdComplemento]
                                                       ,[IdItem]
                                                       ,[TipoItem]
                                                       ,[IdUsuarioServidor])
                                                 VALUES
                                                       ({idComplemento}
                                                       ,{idItem}
                                                       ,'{item.GetType().FullName!}'
                                                       ,{SesionManager.Usuario.IdUsuarioServidor})
                                            ");
                        }

                        tran.Complete();

                        return true;
                    }
                    catch (Exception ex)
                    {
                        log.Error("Ocurrió un problema al tratar de guardar los items del complemento", ex);
                        return false;
                    }
                }

                /// <summary>
                /// Takes only the first complement row for the receipt, then reloads it by Id and
                /// maps it together with its items. Returns null when the receipt has none, and
                /// completes the scope only when one is found.
                /// </summary>
                public static Clases.Complemento? BuscarPorIdComprobante(int idComrobante)
                {
                    using var tran = ObtenerTran(System.Transactions.IsolationLevel.ReadUncommitted);
                    var bd = ObtenerBDConfig();

                    var complemento_BD = CompilacionConsultas.SEFEL.Complemento.BuscarPorIdComprobante(bd, idComrobante).FirstOrDefault();

                    if (complemento_BD != null)
                    {
                        var complemento = ObtenerObjetoComplemento(CompilacionConsultas.SEFEL.Complemento.BuscarPorId(bd, complemento_BD.Id));

                        tran.Complete();

                        return complemento;
                    }

                    return null;
                }

                /// <summary>
                /// Writes only XmlComprobanteCancelacion and FechaActualizacion on the Comprobante
                /// row with this Id. A null XML is stored as an empty string.
                /// </summary>
                public static bool ActualizarXmlComprobanteCancelacion(int idComprobante, string xmlComprobanteCancelacion)
                {
                    var bd = ObtenerBDConfig();

                    var obj = new DAO.Tablas.SEFEL.Comprobante(ignorarCampos: true);
                    obj.EstablecerValorCampo<int>("Id", idComprobante);

                    return BDHelper.Actualizar(bd, obj, camposActualizar: [
                        new Campo<string>("XmlComprobanteCancelacion") { Valor = xmlComprobanteCancelacion ?? string.Empty },
                        new Campo<DateTime>("FechaActualizacion") { Valor = SesionManager.FechaActual }]);
                }
            }
        }
    }
}
