/*
 * Reads invoicing records and their related rows from the databases described by each BDConfig
 * argument and turns them into the program's domain objects. Nested static classes group the
 * queries by table. Each search method turns its arguments into a SQL WHERE fragment and passes it
 * either straight to a BDHelper call or to an ObtenerListaPorCondicion method. That method sends
 * one batch that stores the matching ids in a @ids table variable, then selects the main rows and
 * each child table by those ids; a lambda given to BDHelper.ConsultarAnidado reads the result
 * tables by position and attaches children to parents by id. No state is kept between calls, and
 * text arguments go through EscaparSQL before being put between quotes.
 */
using VELDEVAN.Base;
using RalnoNex.Clases;
using RalnoNex.Clases.POCOS;
using RalnoNex.Clases.POCOS.Servidor;
using RalnoNex.Clases.Servidor;
using RalnoNex.Clases.Sistema;
using RalnoNex.DAO.Tablas.SEFEL;
using RalnoNex.DAO.Tablas.SEFELServidor;
using RalnoNex.Enums;
using RalnoNex.SAT.v33;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace RalnoNex.DAO
{
    /// <summary>
    /// Has no fields, so every method runs only on its arguments. The condition strings built here
    /// are SQL text that other methods splice after WHERE, so a condition must use whatever table
    /// alias the receiving query declares.
    /// </summary>
    public static class CompilacionConsultas
    {
        /// <summary>
        /// Doubles every single quote so a value placed between quotes stays one SQL string
        /// literal; for example O'Brien becomes O''Brien. A null value returns null, and string
        /// concatenation or interpolation then writes nothing, which leaves the literal empty ('').
        /// </summary>
        private static string EscaparSQL(string valor)
        {
            return valor?.Replace("'", "''");
        }

        #region BasesDatosSEFEL
        /// <summary>
        /// Queries for emisores, receptores, credenciales, comprobantes, conceptos, usuarios,
        /// complementos and ubicaciones, all run against the database that the caller's BDConfig
        /// points to.
        /// </summary>
        public static class SEFEL
        {
            #region Emisor
            public static class Emisor
            {
                /// <summary>
                /// The condition uses the alias emi, which ObtenerListaPorCondicion declares for
                /// the Emisor table. No row limit is passed, and FirstOrDefault returns null when
                /// the id does not exist.
                /// </summary>
                public static RalnoNex.Clases.Emisor BuscarPorId(BDConfig bdCfg, int idEmisor)
                {
                    return ObtenerListaPorCondicion(bdCfg, $"emi.Id = {idEmisor}").FirstOrDefault();
                }

                /// <summary>
                /// The Guid is written in its default hyphenated text form between quotes, so it
                /// matches the [Guid] column by text comparison or by SQL Server's conversion of
                /// the literal.
                /// </summary>
                public static RalnoNex.Clases.Emisor BuscarPorGuid(BDConfig bdCfg, System.Guid guidEmisor)
                {
                    return ObtenerListaPorCondicion(bdCfg, $"emi.[Guid] = '{guidEmisor}'").FirstOrDefault();
                }

                /// <summary>
                /// Always limited to one IdUsuarioServidor. soloActivos keeps only rows whose
                /// IdEstatus equals the byte value of Estatus.Activo, and descartarEliminados drops
                /// rows flagged Eliminado; with both false, deleted and inactive emisores are
                /// returned too.
                /// </summary>
                public static List<RalnoNex.Clases.Emisor> ObtenerLista(BDConfig bdCfg, int idUsuarioServidor, bool soloActivos, bool descartarEliminados)
                {
                    string condicion = $" emi.IdUsuarioServidor = {idUsuarioServidor}";
                    if (soloActivos)
                    {
                        condicion += $" and emi.IdEstatus = {(byte)Estatus.Activo} ";
                    }
                    if (descartarEliminados)
                    { condicion += " and emi.Eliminado = 0 "; }
                    return ObtenerListaPorCondicion(bdCfg, condicion);
                }

                /// <summary>
                /// Reads every EmisorRegimenFiscales row of the emisor and casts each
                /// IdRegimenFiscal int to c_RegimenFiscal. An int with no matching enum member
                /// still casts without error. The result is empty when the emisor has no rows.
                /// Unlike the assembled emisor, which keeps only the first régimen, this returns
                /// all of them.
                /// </summary>
                public static List<c_RegimenFiscal> ObtenerRegimenesFiscalesPorIdEmisor(BDConfig bdCfg, int idEmisor)
                {
                    Tablas.RENDALOR.EmisorRegimenFiscales tabla = new Tablas.RENDALOR.EmisorRegimenFiscales();
                    return BDHelper.Consultar<Tablas.RENDALOR.EmisorRegimenFiscales>(bdCfg, tabla, null, $"IdEmisor = {idEmisor}").Select(item => (c_RegimenFiscal)item.ObtenerValorCampo<int>("IdRegimenFiscal")).ToList();
                }

                /// <summary>
                /// The stored RFC is trimmed in SQL but the argument is not, so an argument with
                /// spaces around it matches nothing. Deleted emisores are not filtered out. When
                /// several rows match, the one with the latest FechaActualizacion wins, because the
                /// list is sorted descending before taking the first.
                /// </summary>
                public static RalnoNex.Clases.Emisor BuscarPorRFC(BDConfig bdCfg, string rfcBuscar, int idUsuarioServidor)
                {
                    string condicion = $"emi.IdUsuarioServidor = {idUsuarioServidor}";
                    condicion += " and ltrim(rtrim(emi.RFC)) = '" + EscaparSQL(rfcBuscar) + "'";
                    return ObtenerListaPorCondicion(bdCfg, condicion).OrderByDescending(itemo => itemo.FechaActualizacion).FirstOrDefault();
                }

                /// <summary>
                /// True when another emisor of the same user that is not deleted has the same
                /// trimmed RFC. Leaving out idEmisor lets an emisor being edited keep its own RFC
                /// without counting as a duplicate of itself. The columns have no alias because
                /// BDHelper.Existe runs its own query against the Emisor table.
                /// </summary>
                public static bool RFCDuplicado(BDConfig bdCfg, int idUsuarioServidor, int idEmisor, string rfcBuscar)
                {
                    string condicion = $"IdUsuarioServidor = {idUsuarioServidor}";
                    condicion += " and ltrim(rtrim(RFC)) = '" + EscaparSQL(rfcBuscar) + "'";
                    condicion += $" and Id <> {idEmisor} ";
                    condicion += $" and Eliminado = 0 ";
                    return BDHelper.Existe<Tablas.SEFEL.Emisor>(bdCfg, condicion);
                }

                /// <summary>
                /// The condition may use the aliases emi (Emisor) and dom (its fiscal Ubicacion).
                /// Because of the inner join, an emisor whose IdDomicilioFiscal has no Ubicacion
                /// row is never returned. The lambda reads result sets by position: 0 emisores, 1
                /// ubicaciones, 2 regímenes, 3 credenciales; adding or reordering a SELECT shifts
                /// those indexes.
                /// </summary>
                public static List<RalnoNex.Clases.Emisor> ObtenerListaPorCondicion(BDConfig bdCfg, string condicion, int? numFilas = null)
                {
                    Tablas.SEFEL.Emisor tabla = new Tablas.SEFEL.Emisor();
                    // int.MaxValue as TOP means no practical limit when numFilas is null. With a
                    // limit and no ORDER BY in the id query, which rows are kept is up to the
                    // server.
                    int filas = int.MaxValue;
                    if (numFilas != null)
                    {
                        filas = (int)numFilas;
                    }

                    // Storing the ids first lets the filter with its join run once while every
                    // later SELECT uses the same set. The Ubicacion query takes both the fiscal
                    // and the expedido-en addresses in one IN/OR, so an address used for both
                    // appears once. The last query adds IdEmisor to the credential columns so each
                    // credential can be tied to its emisor.
                    string consulta = $@"

                        declare @ids table (id int)

                        insert into @ids
                        select top {filas} emi.id from {tabla.Nombre} emi
                        inner join Ubicacion dom on emi.IdDomicilioFiscal = dom.Id                                           
                        where {condicion}
                        
                        select {BDHelper.ObtenerCamposStr<Tablas.SEFEL.Emisor>(tabla, tabla.Campos)} from {tabla.Nombre}
                        where Id in (select Id from @ids)
                        order by FechaActualizacion 

                        select * from Ubicacion where 
                        Id in (select IdDomicilioFiscal from {tabla.Nombre} where Id in (select Id from @ids))  or  
                        Id in (select IdExpedidoEn from {tabla.Nombre} where Id in (select Id from @ids))     

                        select * from EmisorRegimenFiscales
                        where IdEmisor in (select Id from @ids)

                        select ecred.*,ecs.IdEmisor from [dbo].[EmisorCredenciales] ecs
                        inner join EmisorCredencial ecred on ecs.IdCredencial = ecred.Id
                        where ecs.IdEmisor in (select Id from @ids)

                        ";
                    // ConsultarAnidado runs the batch and returns whatever the lambda builds from
                    // the resulting DataSet; the lambda is the only place the result tables are
                    // read.
                    return BDHelper.ConsultarAnidado<RalnoNex.Clases.Emisor>(bdCfg, consulta, (ds) =>
                    {
                        List<RalnoNex.Clases.Emisor> listaEmisores = new List<RalnoNex.Clases.Emisor>();
                        RalnoNex.Clases.Emisor emiObj = null;
                        // Each credential is paired with the IdEmisor of its link row. A
                        // credential linked to two emisores yields two tuples with separate
                        // objects.
                        List<Tuple<RalnoNex.Clases.Sistema.EmisorCredencial, int>> credencialesLocales = new List<Tuple<RalnoNex.Clases.Sistema.EmisorCredencial, int>>();
                        foreach (DataRow item in ds.Tables[3].Rows)
                        {
                            Tablas.SEFEL.EmisorCredencial credLocal = new Tablas.SEFEL.EmisorCredencial();
                            credLocal = BDHelper.ObtenerInstanciaPorFila<Tablas.SEFEL.EmisorCredencial>(item, credLocal);
                            credencialesLocales.Add(new Tuple<RalnoNex.Clases.Sistema.EmisorCredencial, int>(BDManager.SEFEL.EmisorCredencial.ObtenerObjetoEmisorCredencialNuevo(credLocal), Convert.ToInt32(item["IdEmisor"])));
                        }

                        Tablas.RENDALOR.EmisorRegimenFiscales tablaRegimenFiscales = new Tablas.RENDALOR.EmisorRegimenFiscales();
                        // Pairs of (IdEmisor, régimen) built from result set 2, the same
                        // int-to-enum cast as ObtenerRegimenesFiscalesPorIdEmisor.
                        List<Tuple<int, c_RegimenFiscal>> listaRegFisc = BDHelper.ObtenerInstanciasPorDataTable(ds.Tables[2], tablaRegimenFiscales).Select(item => new Tuple<int, c_RegimenFiscal>(item.ObtenerValorCampo<int>("IdEmisor"), (c_RegimenFiscal)item.ObtenerValorCampo<int>("IdRegimenFiscal"))).ToList();
                        Tablas.SEFEL.Ubicacion tabUb = new Tablas.SEFEL.Ubicacion();
                        // Converted once and shared, so two emisores with the same address Id get
                        // the same Ubicacion instance.
                        List<RalnoNex.Clases.Ubicacion> listaUbicaciones = BDHelper.ObtenerInstanciasPorDataTable(ds.Tables[1], tabUb).Select(item => BDManager.SEFEL.Ubicacion.ObtenerObjetoUbicacion(item)).ToList();
                        // With no emisor rows the lambda returns an empty list, never null.
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            // Row order follows the ORDER BY FechaActualizacion of result set 0,
                            // so the list runs from oldest to newest update.
                            foreach (Tablas.SEFEL.Emisor item in BDHelper.ObtenerInstanciasPorDataTable<Tablas.SEFEL.Emisor>(ds.Tables[0], tabla))
                            {
                                // The lambdas below capture emiObj, but each one runs at once
                                // through FirstOrDefault or ToList, so moving emiObj to the next
                                // row on the next pass does not change earlier results.
                                emiObj = BDManager.SEFEL.Emisor.ObtenerObjetoEmisor(item);
                                // Replaces the DomicilioFiscal set by ObtenerObjetoEmisor with the
                                // full Ubicacion whose Id matches its Id; the property becomes
                                // null when no row in result set 1 has that Id.
                                emiObj.DomicilioFiscal = listaUbicaciones.Where(item => item.Id == emiObj.DomicilioFiscal.Id).FirstOrDefault();
                                // Same lookup for ExpedidoEn, read from the same address list.
                                emiObj.ExpedidoEn = listaUbicaciones.Where(item => item.Id == emiObj.ExpedidoEn.Id).FirstOrDefault();
                                // Keeps only the first régimen found for this emisor;
                                // default(c_RegimenFiscal) when there is none.
                                emiObj.RegimenFiscal = listaRegFisc.Where(item => item.Item1 == emiObj.Id).Select(items => items.Item2).FirstOrDefault();
                                // An emisor without credentials gets an empty list, not null.
                                emiObj.Credenciales = credencialesLocales.Where(item => item.Item2 == emiObj.Id).Select(items => items.Item1).ToList();
                                listaEmisores.Add(emiObj);
                            }
                        }
                        return listaEmisores;
                    });
                }

            }



            #endregion

            #region Receptor

            /// <summary>
            /// Same batch-and-assemble pattern as Emisor, applied to receptores with their address,
            /// e-mails and FTP credentials.
            /// </summary>
            public static class Receptor
            {
                /// <summary>
                /// TOP 1 is enough because Id is matched exactly; the result is null for an unknown
                /// id.
                /// </summary>
                public static RalnoNex.Clases.Receptor BuscarPorId(BDConfig bdCfg, int idReceptor)
                {
                    string condi = $" rec.Id = {idReceptor} ";
                    return ObtenerListaPorCondicion(bdCfg, condi, 1).FirstOrDefault();
                }

                /// <summary>
                /// rfc must not be null, because Trim is called on it. The search is not limited to
                /// a user, so a receptor of any IdUsuarioServidor can match, and with TOP 1 and no
                /// ORDER BY the server picks which one comes back when several match.
                /// </summary>
                public static RalnoNex.Clases.Receptor BuscarPorRFC(BDConfig bdCfg, string rfc, bool descartarEliminados)
                {
                    string condi = " ltrim(rtrim(rec.RFC)) = '" + EscaparSQL(rfc.Trim()) + "' ";
                    if (descartarEliminados) { condi += " and rec.Eliminado = 0 "; }
                    return ObtenerListaPorCondicion(bdCfg, condi, 1).FirstOrDefault();
                }

                /// <summary>
                /// Same filter rules as Emisor.ObtenerLista: always one user, with optional status
                /// and deleted filters.
                /// </summary>
                public static List<RalnoNex.Clases.Receptor> ObtenerLista(BDConfig bdCfg, int idUsuarioServidor, bool soloActivos, bool descartarEliminados)
                {
                    string condicion = $" rec.IdUsuarioServidor = {idUsuarioServidor} ";
                    if (soloActivos)
                    {
                        condicion += $" and rec.IdEstatus = {(byte)Estatus.Activo} ";
                    }
                    if (descartarEliminados)
                    { condicion += " and rec.Eliminado = 0 "; }
                    return ObtenerListaPorCondicion(bdCfg, condicion);
                }

                /// <summary>
                /// Like the emisor check, but only receptores with IdDomicilio &gt; 0 count, so a
                /// receptor saved without an address never makes another one a duplicate.
                /// </summary>
                public static bool RFCDuplicado(BDConfig bdCfg, int idUsuarioServidor, int idReceptor, string rfcBuscar)
                {
                    string condicion = $"IdUsuarioServidor = {idUsuarioServidor}";
                    condicion += " and ltrim(rtrim(RFC)) = '" + EscaparSQL(rfcBuscar) + "'";
                    condicion += $" and Id <> {idReceptor} ";
                    condicion += $" and IdDomicilio > 0 ";
                    condicion += $" and Eliminado = 0 ";
                    return BDHelper.Existe<Tablas.SEFEL.Receptor>(bdCfg, condicion);
                }

                /// <summary>
                /// Returns the raw table rows, with no conversion to a domain object.
                /// </summary>
                public static List<Receptor_Correos> ObtenerListaCorreosIdReceptor(BDConfig bdCfg, int idReceptor)
                {
                    Receptor_Correos correosTabla = new Receptor_Correos();
                    return BDHelper.Consultar(bdCfg, correosTabla, null, $"IdReceptor = {idReceptor}");
                }

                /// <summary>
                /// Conditions may use rec and dom. The left join keeps receptores without an
                /// address, and their Domicilio ends up null. Result sets: 0 receptores, 1
                /// ubicaciones, 2 correos, 3 FTP credentials plus IdReceptor; the lambda depends on
                /// that order.
                /// </summary>
                public static List<RalnoNex.Clases.Receptor> ObtenerListaPorCondicion(BDConfig bdCfg, string condicion, int? numFilas = null)
                {
                    Tablas.SEFEL.Receptor tabla = new Tablas.SEFEL.Receptor();
                    int filas = int.MaxValue;
                    if (numFilas != null)
                    {
                        filas = (int)numFilas;
                    }

                    string consulta = $@"

                        declare @ids table (id int)

                        insert into @ids
                        select top {filas} rec.id from {tabla.Nombre} rec
                        left join Ubicacion dom on rec.IdDomicilio = dom.Id                                           
                        where {condicion}
                        
                        select {BDHelper.ObtenerCamposStr<Tablas.SEFEL.Receptor>(tabla, tabla.Campos)} from {tabla.Nombre}
                        where Id in (select Id from @ids)
                        order by FechaActualizacion 

                        select * from Ubicacion where 
                        Id in (select IdDomicilio from {tabla.Nombre} where Id in (select Id from @ids))                        

                        select * from Receptor_Correos
                        where IdReceptor in (select Id from @ids)

                         select rcred.*, rcs.IdReceptor from [dbo].[ReceptorCredencialesFTP] rcs
                        inner join ReceptorCredencialFTP rcred on rcs.IdCredencialFTP = rcred.Id
                        where rcs.IdReceptor   in (select Id from @ids)

                        ";


                    return BDHelper.ConsultarAnidado<RalnoNex.Clases.Receptor>(bdCfg, consulta, (ds) =>
                    {
                        List<RalnoNex.Clases.Receptor> listaRec = new List<RalnoNex.Clases.Receptor>();
                        Clases.Receptor recObj = null;

                        // Each credential is converted and paired with the IdReceptor taken from
                        // the extra column of its link row.
                        List<Tuple<RalnoNex.Clases.Sistema.ReceptorCredencialFTP, int>> credencialesLocales = new List<Tuple<RalnoNex.Clases.Sistema.ReceptorCredencialFTP, int>>();
                        foreach (DataRow item in ds.Tables[3].Rows)
                        {
                            Tablas.SEFEL.ReceptorCredencialFTP credLocal = new Tablas.SEFEL.ReceptorCredencialFTP();
                            credLocal = BDHelper.ObtenerInstanciaPorFila<Tablas.SEFEL.ReceptorCredencialFTP>(item, credLocal);
                            credencialesLocales.Add(new Tuple<RalnoNex.Clases.Sistema.ReceptorCredencialFTP, int>(BDManager.SEFEL.ReceptorCredencialFTP.ObtenerObjetoReceptorCredencialFTPNuevo(credLocal), Convert.ToInt32(item["IdReceptor"])));
                        }
                        Receptor_Correos tablaCorreos = new Receptor_Correos();
                        // Pairs of (IdReceptor, Correo); a receptor can own any number of e-mails.
                        List<Tuple<int, string>> correosLocales = BDHelper.ObtenerInstanciasPorDataTable<Receptor_Correos>(ds.Tables[2], tablaCorreos).Select(item => new Tuple<int, string>(item.ObtenerValorCampo<int>("IdReceptor"), item.ObtenerValorCampo<string>("Correo"))).ToList();
                        Tablas.SEFEL.Ubicacion tabUbi = new Tablas.SEFEL.Ubicacion();
                        List<RalnoNex.Clases.Ubicacion> listaUbi = BDHelper.ObtenerInstanciasPorDataTable<Tablas.SEFEL.Ubicacion>(ds.Tables[1], tabUbi).Select(item => BDManager.SEFEL.Ubicacion.ObtenerObjetoUbicacion(item)).ToList();
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            // Order follows FechaActualizacion ascending from result set 0.
                            foreach (Tablas.SEFEL.Receptor item in BDHelper.ObtenerInstanciasPorDataTable<Tablas.SEFEL.Receptor>(ds.Tables[0], tabla))
                            {
                                recObj = BDManager.SEFEL.Receptor.ObtenerObjetoReceptor(item);
                                // Null when the receptor has no matching Ubicacion, which the left
                                // join allows.
                                recObj.Domicilio = listaUbi.Where(item => item.Id == recObj.Domicilio.Id).FirstOrDefault();
                                // Only the address text is kept for each e-mail; a receptor with
                                // none gets an empty list.
                                recObj.Correos = correosLocales.Where(item => item.Item1 == recObj.Id).Select(items => items.Item2).ToList();
                                recObj.CredencialesFTP = credencialesLocales.Where(item => item.Item2 == recObj.Id).Select(items => items.Item1).ToList();
                                listaRec.Add(recObj);
                            }
                        }
                        return listaRec;
                    });
                }
            }

            #endregion

            #region Impuesto Tasa

            public static class ImpuestoTasa
            {
                /// <summary>
                /// Returns the first rate row for this user and tax type, or null. The TOP 1 has no
                /// ordering, so which row comes back is not fixed when several exist.
                /// </summary>
                public static RalnoNex.DAO.Tablas.RENDALOR.ImpuestoTasa BuscarPorIdTipoImpuesto(BDConfig bdCfg, int IdTipoImpuesto, int idUsuarioServidor)
                {
                    RalnoNex.DAO.Tablas.RENDALOR.ImpuestoTasa tabla = new RalnoNex.DAO.Tablas.RENDALOR.ImpuestoTasa();
                    return BDHelper.Consultar(bdCfg, tabla, null, $" IdUsuarioServidor = {idUsuarioServidor} and IdTipoImpuesto = {IdTipoImpuesto} ", 1).FirstOrDefault();
                }
            }

            #endregion

            #region EmisorCredencial

            public static class EmisorCredencial
            {
                /// <summary>
                /// Returns the table object itself, not the converted domain credential.
                /// </summary>
                public static RalnoNex.DAO.Tablas.SEFEL.EmisorCredencial BuscarPorId(BDConfig bdCfg, int idEmisorCredencial)
                {
                    Tablas.SEFEL.EmisorCredencial tabla = new Tablas.SEFEL.EmisorCredencial();
                    return BDHelper.BuscarPorId(bdCfg, tabla, idEmisorCredencial);
                }

                /// <summary>
                /// A full SQL statement is passed instead of a condition. The deleted filter is
                /// added after the WHERE that already exists, which is why it starts with "and".
                /// Every row goes through the same converter that the emisor query uses.
                /// </summary>
                public static List<RalnoNex.Clases.Sistema.EmisorCredencial> ObtenerListaPorIdEmisor(BDConfig bdCfg, int idEmisor, bool descartarEliminados = true)
                {
                    Tablas.SEFEL.EmisorCredencial tabla = new Tablas.SEFEL.EmisorCredencial();
                    string consulta = $@"
                        select ecred.* from [dbo].[EmisorCredenciales] ecs
                        inner join EmisorCredencial ecred on ecs.IdCredencial = ecred.Id
                        where ecs.IdEmisor = {idEmisor}  ";
                    if (descartarEliminados) { consulta += " and ecred.Eliminado = 0 "; }
                    return BDHelper.Consultar<Tablas.SEFEL.EmisorCredencial>(bdCfg, tabla, consulta).Select(items => BDManager.SEFEL.EmisorCredencial.ObtenerObjetoEmisorCredencialNuevo(items)).ToList();
                }

                /// <summary>
                /// FirstOrDefault gives null when the id does not exist, and that null is passed to
                /// the converter as it is.
                /// </summary>
                public static Clases.Sistema.EmisorCredencial BuscarCredencialPorIdCredencial(BDConfig bdCfg, int idCredencial)
                {
                    Tablas.SEFEL.EmisorCredencial tabla = new Tablas.SEFEL.EmisorCredencial();
                    return BDManager.SEFEL.EmisorCredencial.ObtenerObjetoEmisorCredencialNuevo(BDHelper.Consultar(bdCfg, tabla, null, $" Id = {idCredencial}").FirstOrDefault());
                }
            }

            #endregion

            #region ReceptorCredencialFTP

            public static class ReceptorCredencialFTP
            {
                /// <summary>
                /// Looks up by primary key and converts the row. A missing row reaches the
                /// converter as whatever BDHelper.BuscarPorId returns.
                /// </summary>
                public static Clases.Sistema.ReceptorCredencialFTP BuscarPorId(BDConfig bdCfg, int IdReceptorCredencialFTP)
                {
                    Tablas.SEFEL.ReceptorCredencialFTP tabla = new Tablas.SEFEL.ReceptorCredencialFTP();
                    return BDManager.SEFEL.ReceptorCredencialFTP.ObtenerObjetoReceptorCredencialFTPNuevo(BDHelper.BuscarPorId(bdCfg, tabla, IdReceptorCredencialFTP));
                }

                /// <summary>
                /// Same structure as EmisorCredencial.ObtenerListaPorIdEmisor, following the
                /// ReceptorCredencialesFTP link table instead.
                /// </summary>
                public static List<RalnoNex.Clases.Sistema.ReceptorCredencialFTP> ObtenerListaPorIdReceptor(BDConfig bdCfg, int idReceptor, bool descartarEliminados = true)
                {
                    Tablas.SEFEL.ReceptorCredencialFTP tabla = new Tablas.SEFEL.ReceptorCredencialFTP();
                    string consulta = $@"
                       select rcred.* from [dbo].[ReceptorCredencialesFTP] rcs
                        inner join ReceptorCredencialFTP rcred on rcs.IdCredencialFTP = rcred.Id
                        where rcs.IdReceptor = {idReceptor}  ";
                    if (descartarEliminados) { consulta += " and rcred.Eliminado = 0 "; }
                    return BDHelper.Consultar<Tablas.SEFEL.ReceptorCredencialFTP>(bdCfg, tabla, consulta).Select(items => BDManager.SEFEL.ReceptorCredencialFTP.ObtenerObjetoReceptorCredencialFTPNuevo(items)).ToList();
                }
            }

            #endregion

            #region Comprobante

            /// <summary>
            /// Loads comprobantes with their emisor, receptor, conceptos with tax rates,
            /// complemento and taxes in one round trip.
            /// </summary>
            public static class Comprobante
            {
                /// <summary>
                /// TOP 1 on an exact Id; null when it does not exist.
                /// </summary>
                public static ComprobanteObj BuscarPorId(BDConfig bdCfg, int IdComprobante)
                {
                    string condi = $" comp.Id = {IdComprobante} ";
                    return ObtenerListaPorCondicion(bdCfg, condi, 1).FirstOrDefault();
                }

                /// <summary>
                /// The condition may use only the alias comp, since the id query has no joins. The
                /// batch returns twelve result sets, numbered 0 to 11 by the SQL comments, and the
                /// lambda builds them from the leaves up: retenciones and traslados first, then
                /// their link tables, impuestos, complement items, complementos, tasas, conceptos,
                /// receptores, emisores and last the comprobantes.
                /// </summary>
                public static List<RalnoNex.Clases.ComprobanteObj> ObtenerListaPorCondicion(BDConfig bdCfg, string condicion, int? numFilas = null)
                {
                    Tablas.SEFEL.Comprobante tabla = new Tablas.SEFEL.Comprobante();
                    int filas = int.MaxValue;
                    if (numFilas != null)
                    {
                        filas = (int)numFilas;
                    }

                    // Emisor and Receptor are read with only Id, Guid, Nombre and RFC, so the
                    // objects attached to each comprobante are partial. Taxes are reached through
                    // Comprobante.IdImpuesto, then the two link tables, then the traslado and
                    // retención rows.
                    string consulta = $@"

                        declare @ids table (Id int)

                        insert into @ids
                        select top {filas} comp.id from Comprobante comp
                        where {condicion}

                        select * from Comprobante --0
                        where Id in (select Id from @ids)

                        select Id,[Guid],Nombre,RFC from Emisor  --1
                        where Id in (select IdEmisor from Comprobante where Id in (select Id from @ids))

                        select Id,[Guid],Nombre,RFC from Receptor  --2
                        where Id in (select idReceptor from Comprobante where Id in (select Id from @ids))

                          --conceptos 3
                          select * from Concepto concep
                          inner join Comprobante_Concepto cc on concep.Id = cc.IdConcepto
                          where cc.IdComprobante in (select Id from @ids)

                          select Id,IdConcepto,IdTipoImpuesto,Tasa from ConceptoTasaImpuesto  --4
                          where IdConcepto in (select concep.Id from Concepto concep
                          inner join Comprobante_Concepto cc on concep.Id = cc.IdConcepto
                          where cc.IdComprobante in (select Id from @ids))

                          --complemento 5
                          select Id,IdComprobante from Comprobante_Complemento
                          where IdComprobante in (select Id from @ids)

                          select Id,IdComplemento,IdItem,TipoItem from Comprobante_ComplementoItems --6
                          where IdComplemento in (select id from Comprobante_Complemento
                          where IdComprobante in (select Id from @ids))
                          
                          --impuestos   7
                          select * from Impuesto
                          where Id in (select idimpuesto from Comprobante where Id in (select Id from @ids) )

                          select * from Impuesto_ImpuestoTraslado --8
                          where IdImpuesto in (select idimpuesto from Comprobante where Id in (select Id from @ids) )

                          select * from Impuesto_ImpuestoRetencione --9
                          where IdImpuesto in (select idimpuesto from Comprobante where Id in (select Id from @ids) ) 

                          select * from ImpuestoTraslado  --10
                          where Id in (select IdImpuestoTraslado from Impuesto_ImpuestoTraslado
                          where IdImpuesto in (select idimpuesto from Comprobante where Id in (select Id from @ids) ))

                          select * from ImpuestoRetencion  --11
                          where Id in (select IdImpuestoRetencion from Impuesto_ImpuestoRetencione
                          where IdImpuesto in (select idimpuesto from Comprobante where Id in (select Id from @ids) ))
                        ";
                    return BDHelper.ConsultarAnidado<RalnoNex.Clases.ComprobanteObj>(bdCfg, consulta, (ds) =>
                    {
                        List<RalnoNex.Clases.ComprobanteObj> listaCompObj = new List<RalnoNex.Clases.ComprobanteObj>();
                        RalnoNex.Clases.ComprobanteObj compObj = null;

                        // Result set 11: one object per retención row, with no link to its
                        // Impuesto yet.
                        List<ImpuestoRetencion> listaRet = new List<ImpuestoRetencion>();
                        foreach (DataRow item in ds.Tables[11].Rows)
                        {
                            listaRet.Add(new ImpuestoRetencion()
                            {
                                Id = Convert.ToInt32(item["Id"]),
                                Guid = Guid.Parse(item["Guid"].ToString()),
                                Importe = Convert.ToDecimal(item["Importe"]),
                                TipoImpuesto = (TipoImpuesto)Convert.ToInt32(item["IdTipoImpuesto"])
                            });
                        }

                        // Result set 10: like the retenciones, plus Tasa.
                        List<ImpuestoTraslado> listaTras = new List<ImpuestoTraslado>();

                        foreach (DataRow item in ds.Tables[10].Rows)
                        {
                            listaTras.Add(new ImpuestoTraslado()
                            {
                                Id = Convert.ToInt32(item["Id"]),
                                Guid = Guid.Parse(item["Guid"].ToString()),
                                Importe = Convert.ToDecimal(item["Importe"]),
                                TipoImpuesto = (TipoImpuesto)Convert.ToInt32(item["IdTipoImpuesto"]),
                                Tasa = Convert.ToDecimal(item["Tasa"])
                            });
                        }


                        // Result set 9: rows linking each Impuesto to its retenciones.
                        List<Impuesto_ImpuestoRetencione> listaRetenciones = new List<Impuesto_ImpuestoRetencione>();
                        foreach (DataRow item in ds.Tables[9].Rows)
                        {
                            listaRetenciones.Add(new Impuesto_ImpuestoRetencione()
                            {
                                Id = Convert.ToInt32(item["Id"]),
                                IdImpuesto = Convert.ToInt32(item["IdImpuesto"]),
                                IdImpuestoRetencion = Convert.ToInt32(item["IdImpuestoRetencion"])
                            });
                        }

                        // Result set 8: rows linking each Impuesto to its traslados.
                        List<Impuesto_ImpuestoTraslado> listaTraslados = new List<Impuesto_ImpuestoTraslado>();
                        foreach (DataRow item in ds.Tables[8].Rows)
                        {
                            listaTraslados.Add(new Impuesto_ImpuestoTraslado()
                            {
                                Id = Convert.ToInt32(item["Id"]),
                                IdImpuesto = Convert.ToInt32(item["IdImpuesto"]),
                                IdImpuestoTraslado = Convert.ToInt32(item["IdImpuestoTraslado"])
                            });
                        }


                        // Result set 7. Each Impuesto gets its traslados and retenciones by
                        // joining the loaded objects with its own link rows. For example, Impuesto
                        // 5 with link rows (5,40) and (5,41) receives the traslados whose Id is 40
                        // and 41; an id with no loaded object is dropped by the join.
                        List<Impuesto> listaImpuestos = new List<Impuesto>();
                        foreach (DataRow item in ds.Tables[7].Rows)
                        {
                            Impuesto impObj = new Impuesto()
                            {
                                Id = Convert.ToInt32(item["Id"]),
                                Guid = Guid.Parse(item["Guid"].ToString())
                            };

                            List<Impuesto_ImpuestoTraslado> listTraId = listaTraslados.Where(item => item.IdImpuesto == impObj.Id).ToList();
                            List<Impuesto_ImpuestoRetencione> listRetId = listaRetenciones.Where(item => item.IdImpuesto == impObj.Id).ToList();
                            impObj.Traslados = listaTras.Join(listTraId, impTras => impTras.Id, iits => iits.IdImpuestoTraslado, (impTras, iits) => impTras).ToList();
                            impObj.Retenciones = listaRet.Join(listRetId, impRet => impRet.Id, iirs => iirs.IdImpuestoRetencion, (impRet, iirs) => impRet).ToList();
                            listaImpuestos.Add(impObj);
                        }



                        // Result set 6: complement items, kept as POCOs until ObtenerItems turns
                        // them into objects.
                        List<Clases.POCOS.Comprobante_ComplementoItems> listaItemsComplemento = new List<Clases.POCOS.Comprobante_ComplementoItems>();
                        foreach (DataRow item in ds.Tables[6].Rows)
                        {
                            listaItemsComplemento.Add(new Clases.POCOS.Comprobante_ComplementoItems()
                            {
                                Id = Convert.ToInt32(item["Id"]),
                                IdComplemento = Convert.ToInt32(item["IdComplemento"]),
                                IdItem = Convert.ToInt32(item["IdItem"]),
                                TipoItem = item["TipoItem"].ToString()
                            });
                        }
                        // Result set 5. Each Complemento is built around a stub ComprobanteObj
                        // that holds only the Id, so that Comprobante.Id can be matched later when
                        // complementos are given to comprobantes.
                        List<Clases.Complemento> listComplementos = new List<Clases.Complemento>();
                        foreach (DataRow item in ds.Tables[5].Rows)
                        {
                            RalnoNex.Clases.ComprobanteObj comprobanteObj = new RalnoNex.Clases.ComprobanteObj()
                            {
                                Id = Convert.ToInt32(item["IdComprobante"])
                            };

                            Clases.Complemento complementoObj = new Clases.Complemento(comprobanteObj)
                            {

                                Id = Convert.ToInt32(item["Id"]),
                            };
                            // Each complemento gets only its own items. ObtenerItems returns null,
                            // not an empty list, when there are none, and throws for an item type
                            // it does not know.
                            complementoObj.Items = ObtenerItems(listaItemsComplemento.Where(item => item.IdComplemento == complementoObj.Id).ToList());
                            listComplementos.Add(complementoObj);
                        }

                        // Result set 4 as (IdConcepto, TipoImpuesto, Tasa), searched once for
                        // every concepto below.
                        TupleList<int, TipoImpuesto, decimal> listaImpuestosBuff = new TupleList<int, TipoImpuesto, decimal>();
                        foreach (DataRow item in ds.Tables[4].Rows)
                        {
                            listaImpuestosBuff.Add(Convert.ToInt32(item["IdConcepto"]),
                          (TipoImpuesto)Convert.ToInt32(item["IdTipoImpuesto"]),
                           Convert.ToDecimal(item["Tasa"]));
                        }


                        // Result set 3 joins Concepto with Comprobante_Concepto, so each row
                        // carries IdComprobante. A concepto linked to two comprobantes yields two
                        // separate Concepto objects, one for each.
                        TupleList<int, Clases.Concepto> tuList = new TupleList<int, Clases.Concepto>();
                        foreach (DataRow item in ds.Tables[3].Rows)
                        {
                            int IdCom = Convert.ToInt32(item["IdComprobante"]);
                            Tablas.SEFEL.Concepto concepTab = new Tablas.SEFEL.Concepto();
                            concepTab = BDHelper.ObtenerInstanciaPorFila<Tablas.SEFEL.Concepto>(item, concepTab);
                            RalnoNex.Clases.Concepto concepObj = BDManager.SEFEL.Concepto.ObtenerObjetoConcepto(concepTab);
                            List<KeyValuePair<TipoImpuesto, decimal>> listaImpu = new List<KeyValuePair<TipoImpuesto, decimal>>();
                            // Scans every tasa row for each concepto; the cost grows with
                            // conceptos times tasas in the batch.
                            foreach (Tuple<int, TipoImpuesto, decimal> items in listaImpuestosBuff)
                            {
                                if (items.Item1 == concepObj.Id)
                                {
                                    listaImpu.Add(new KeyValuePair<TipoImpuesto, decimal>(items.Item2, items.Item3));
                                }
                            }

                            // Each tasa becomes (tipo, tasa, 0.0m); the third value is always set
                            // to zero here.
                            concepObj.TasasImpuesto = listaImpu.Select(item => new Tuple<TipoImpuesto, decimal, decimal>(item.Key, item.Value, 0.0m)).ToList();
                            tuList.Add(IdCom, concepObj);
                        }

                        // Partial receptores from result set 2, only the four columns the query
                        // selects.
                        List<Clases.Receptor> listaRecep = new List<Clases.Receptor>();
                        foreach (DataRow item in ds.Tables[2].Rows)
                        {
                            listaRecep.Add(new Clases.Receptor()
                            {
                                Id = Convert.ToInt32(item["Id"]),
                                Guid = Guid.Parse(item["Guid"].ToString()),
                                Nombre = item["Nombre"].ToString(),
                                RFC = item["RFC"].ToString(),
                            });
                        }
                        // Partial emisores from result set 1, built the same way.
                        List<Clases.Emisor> listaEmisor = new List<Clases.Emisor>();
                        foreach (DataRow item in ds.Tables[1].Rows)
                        {
                            listaEmisor.Add(new Clases.Emisor()
                            {
                                Id = Convert.ToInt32(item["Id"]),
                                Guid = Guid.Parse(item["Guid"].ToString()),
                                Nombre = item["Nombre"].ToString(),
                                RFC = item["RFC"].ToString(),
                            });
                        }

                        // No comprobante rows means an empty list is returned.
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            foreach (Tablas.SEFEL.Comprobante item in BDHelper.ObtenerInstanciasPorDataTable<Tablas.SEFEL.Comprobante>(ds.Tables[0], tabla))
                            {
                                // ObtenerObjetoComprobante has to leave Emisor, Receptor and
                                // Impuestos with their Ids set, because the lookups below read
                                // those Ids before replacing each object with the loaded one.
                                compObj = BDManager.SEFEL.Comprobante.ObtenerObjetoComprobante(item);
                                // Each lookup captures compObj but runs at once, so the value from
                                // the current pass is the one used.
                                compObj.Emisor = listaEmisor.Where(item => item.Id == compObj.Emisor.Id).FirstOrDefault();
                                compObj.Receptor = listaRecep.Where(item => item.Id == compObj.Receptor.Id).FirstOrDefault();
                                compObj.Conceptos = tuList.Where(item => item.Item1 == compObj.Id).Select(items => items.Item2).ToList();
                                // Only the first complemento of the comprobante is kept; null when
                                // it has none.
                                compObj.Complemento = listComplementos.Where(item => item.Comprobante.Id == compObj.Id).FirstOrDefault();
                                // Replaces Impuestos with the loaded Impuesto that has the same
                                // Id, or null when none was loaded.
                                compObj.Impuestos = listaImpuestos.Where(item => item.Id == compObj.Impuestos.Id).FirstOrDefault();
                                listaCompObj.Add(compObj);
                            }
                        }
                        return listaCompObj;
                    });
                }

                /// <summary>
                /// Returns null, not an empty list, for an empty input. Only items whose trimmed
                /// TipoItem equals the TimbreFiscalDigitalObj class name are supported; each one is
                /// loaded by its own TimbreFiscalDigitalObj.Buscar call, and any other type text
                /// throws an Exception that names it, which stops the whole comprobante load.
                /// </summary>
                private static List<object> ObtenerItems(List<Clases.POCOS.Comprobante_ComplementoItems> listaItems)
                {
                    List<object> items = null;
                    if (listaItems.Count > 0)
                    {
                        items = new List<object>();
                        foreach (RalnoNex.Clases.POCOS.Comprobante_ComplementoItems item in listaItems)
                        {
                            if (item.TipoItem.Trim() == "RalnoNex.Clases.TimbreFiscalDigitalObj")
                            {
                                items.Add(RalnoNex.Clases.TimbreFiscalDigitalObj.Buscar(item.IdItem));
                            }
                            else { throw new Exception(string.Format("Tipo de item {0} no reigstrado constructor en obtener items complemento", item.TipoItem)); }
                        }
                    }
                    return items;
                }

                /// <summary>
                /// Reaches the tax rates through Comprobante_Concepto, so a concepto linked twice
                /// to the same comprobante returns its rates twice.
                /// </summary>
                public static List<RalnoNex.DAO.Tablas.SEFEL.ConceptoTasaImpuesto> ObtenerListaTasaImpuestoPorIdComprobante(BDConfig bdCfg, int idComprobante)
                {
                    string sql = $@"
                                select cti.* from ConceptoTasaImpuesto cti
                                inner join Comprobante_Concepto concep on cti.IdConcepto = concep.IdConcepto
                                inner join Comprobante comp on concep.IdComprobante = comp.Id
                                where comp.Id = {idComprobante}
                        ";
                    Tablas.SEFEL.ConceptoTasaImpuesto tabla = new Tablas.SEFEL.ConceptoTasaImpuesto();
                    return BDHelper.Consultar<Tablas.SEFEL.ConceptoTasaImpuesto>(bdCfg, tabla, sql);
                }

                /// <summary>
                /// Checks by Id only, with no status or deleted filter.
                /// </summary>
                public static bool Existe(BDConfig bdCfg, int idComprobante)
                {
                    return BDHelper.Existe<Tablas.SEFEL.Comprobante>(bdCfg, $"Id = {idComprobante}");
                }

                /// <summary>
                /// serie and folio must not be null, because both are trimmed; the stored values
                /// are trimmed in SQL too, so surrounding spaces on either side do not matter. The
                /// status is compared by its byte value, and TOP 1 returns one full comprobante or
                /// null.
                /// </summary>
                public static ComprobanteObj BuscarPorFolioSerieEstatus(BDConfig bdCfg, string serie, string folio, Estatus estatus, int idUsuarioServidor)
                {
                    string condi = $" comp.IdUsuarioServidor = {idUsuarioServidor} ";
                    condi += " and rtrim(ltrim(comp.Folio)) = '" + EscaparSQL(folio.Trim()) + "' ";
                    condi += " and rtrim(ltrim(comp.Serie)) = '" + EscaparSQL(serie.Trim()) + "' ";
                    condi += $" and comp.IdEstatus = {(byte)estatus} ";
                    return ObtenerListaPorCondicion(bdCfg, condi, 1).FirstOrDefault();
                }
            }



            #endregion

            #region TimbreFiscalDigital

            public static class TimbreFiscalDigital
            {
                /// <summary>
                /// Returns the raw table row found by primary key.
                /// </summary>
                public static RalnoNex.DAO.Tablas.SEFEL.TimbreFiscalDigital BuscarPorId(BDConfig bdCfg, int idTimbreFiscalDigital)
                {
                    Tablas.SEFEL.TimbreFiscalDigital tabla = new Tablas.SEFEL.TimbreFiscalDigital();
                    return BDHelper.BuscarPorId(bdCfg, tabla, idTimbreFiscalDigital);
                }
            }
            #endregion

            #region Concepto
            public static class Concepto
            {
                /// <summary>
                /// The condition uses cc, the Comprobante_Concepto alias declared in
                /// ObtenerListaPorCondicion.
                /// </summary>
                public static List<RalnoNex.Clases.Concepto> ObtenerConceptosListaPorIdComprobante(BDConfig bdCfg, int idComprobante)
                {
                    string condi = $" cc.IdComprobante = {idComprobante} ";
                    return ObtenerListaPorCondicion(bdCfg, condi);
                }

                public static List<RalnoNex.Clases.Concepto> ObtenerListaPorCondicion(BDConfig bdCfg, string condicion)
                {
                    List<RalnoNex.Clases.Concepto> listaConceptos = new List<RalnoNex.Clases.Concepto>();
                    DataSet ds = ScriptServidorManager.ConsultarDS(@"
                        declare @ids table (id int)
 
                        insert into @ids
                        select concep.Id from Concepto concep
                                                inner join Comprobante_Concepto cc on concep.Id = cc.IdConcepto
                                                where   " + condicion + @"

                        select * from Concepto where Id in (select Id from @ids)

                        select * from ConceptoTasaImpuesto 
                        where IdConcepto in (select Id from @ids)
                    ", bdCfg);
                    // With no conceptos the tasas are not read and the list comes back empty.
                    if (ds.Tables[0].Rows.Count > 0)
                    {

                        List<Tuple<int, TipoImpuesto, decimal>> listaImpu = new List<Tuple<int, TipoImpuesto, decimal>>();
                        foreach (DataRow item in ds.Tables[1].Rows)
                        {
                            Tablas.SEFEL.ConceptoTasaImpuesto impuesto = new Tablas.SEFEL.ConceptoTasaImpuesto();
                            impuesto = BDHelper.ObtenerInstanciaPorFila<Tablas.SEFEL.ConceptoTasaImpuesto>(item, impuesto);
                            // IdTipoImpuesto is read as byte here and then cast to TipoImpuesto.
                            listaImpu.Add(new Tuple<int, TipoImpuesto, decimal>(impuesto.ObtenerValorCampo<int>("IdConcepto"), (TipoImpuesto)impuesto.ObtenerValorCampo<byte>("IdTipoImpuesto"), impuesto.ObtenerValorCampo<decimal>("Tasa")));
                        }

                        foreach (DataRow item in ds.Tables[0].Rows)
                        {
                            Tablas.SEFEL.Concepto concep = new Tablas.SEFEL.Concepto();
                            concep = BDHelper.ObtenerInstanciaPorFila<Tablas.SEFEL.Concepto>(item, concep);
                            RalnoNex.Clases.Concepto concepObj = BDManager.SEFEL.Concepto.ObtenerObjetoConcepto(concep);
                            // Same shape as the tasas built by
                            // Comprobante.ObtenerListaPorCondicion: (tipo, tasa, 0.0m).
                            concepObj.TasasImpuesto = listaImpu.Where(item => item.Item1 == concepObj.Id).Select(items => new Tuple<TipoImpuesto, decimal, decimal>(items.Item2, items.Item3, 0.0m)).ToList();
                            listaConceptos.Add(concepObj);
                        }
                    }

                    return listaConceptos;
                }

                public static List<RalnoNex.DAO.Tablas.SEFEL.ConceptoTasaImpuesto> ObtenerListaTasaImpuestosPorIdConcepto(BDConfig bdCfg, int idConcepto)
                {
                    ConceptoTasaImpuesto tabla = new Tablas.SEFEL.ConceptoTasaImpuesto();
                    return BDHelper.Consultar<ConceptoTasaImpuesto>(bdCfg, tabla, null, $"IdConcepto = {idConcepto}");
                }
            }
            #endregion

            #region Usuario
            public static class Usuario
            {
                /// <summary>
                /// Reads the raw Usuario row by Id; null when it does not exist.
                /// </summary>
                public static Tablas.SEFEL.Usuario BuscarPorId(BDConfig bdCfg, int IdUsuario)
                {
                    Tablas.SEFEL.Usuario tabla = new Tablas.SEFEL.Usuario();
                    return BDHelper.Consultar<Tablas.SEFEL.Usuario>(bdCfg, tabla, null, $"Id = {IdUsuario}").FirstOrDefault();
                }

                /// <summary>
                /// Compares the trimmed stored Nombre and Contrasenia with the arguments exactly as
                /// given, so spaces around an argument prevent a match. soloActivos excludes only
                /// Estatus.Inactivo, so any other status passes. The result is a list, because
                /// nothing here forces a single match.
                /// </summary>
                public static List<Tablas.SEFEL.Usuario> BuscarPorNombreYContraseniaUsrServidor(BDConfig bdCfg, string nombre, string contrasenia, int idUsuarioServidor, bool soloActivos, bool descartarEliminados)
                {
                    Tablas.SEFEL.Usuario tabla = new Tablas.SEFEL.Usuario();
                    string condi = $" IdUsuarioServidor = {idUsuarioServidor} ";
                    condi += " and rtrim(ltrim(Nombre)) = '" + EscaparSQL(nombre) + "' ";
                    condi += " and rtrim(ltrim(Contrasenia)) = '" + EscaparSQL(contrasenia) + "' ";
                    if (soloActivos) { condi += $" and IdEstatus <> {(byte)Estatus.Inactivo}  "; }
                    if (descartarEliminados) { condi += " and Eliminado  = 0 "; }
                    return BDHelper.Consultar(bdCfg, tabla, null, condi);
                }

                /// <summary>
                /// Limited to one IdUsuarioServidor; the Guid is written in its default hyphenated
                /// form.
                /// </summary>
                public static List<Tablas.SEFEL.Usuario> BuscarPorGuid(BDConfig bdCfg, int idUsuarioServidor, Guid guidUsuario)
                {
                    Tablas.SEFEL.Usuario tabla = new Tablas.SEFEL.Usuario();
                    string condi = $" IdUsuarioServidor = {idUsuarioServidor} ";
                    condi += $" and guid = '{guidUsuario}' ";
                    return BDHelper.Consultar(bdCfg, tabla, null, condi);
                }
            }



            #endregion

            #region Complemento

            public static class Complemento
            {
                /// <summary>
                /// Turns the table row into the POCO, copying Id, IdComprobante and
                /// IdUsuarioServidor; null when the id does not exist.
                /// </summary>
                public static Clases.POCOS.Comprobante_Complemento BuscarPorId(BDConfig bdCfg, int IdComplemento)
                {
                    Tablas.SEFEL.Comprobante_Complemento tabla = new Tablas.SEFEL.Comprobante_Complemento();
                    return BDHelper.Consultar(bdCfg, tabla, null, $" Id  = {IdComplemento} ").Select(items => new Clases.POCOS.Comprobante_Complemento()
                    {
                        Id = items.ObtenerValorCampo<int>("Id"),
                        IdComprobante = items.ObtenerValorCampo<int>("IdComprobante"),
                        IdUsuarioServidor = items.ObtenerValorCampo<int>("IdUsuarioServidor")
                    }).FirstOrDefault();
                }

                /// <summary>
                /// Every item of the complemento as a POCO, with TipoItem left untrimmed;
                /// ObtenerItems trims it later.
                /// </summary>
                public static List<Clases.POCOS.Comprobante_ComplementoItems> ObtenerListaComplementoItemsPorId(BDConfig bdCfg, int idComplemento)
                {
                    Tablas.SEFEL.Comprobante_ComplementoItems tabla = new Tablas.SEFEL.Comprobante_ComplementoItems();
                    return BDHelper.Consultar(bdCfg, tabla, null, $" IdComplemento = {idComplemento} ").Select(items => new Clases.POCOS.Comprobante_ComplementoItems()
                    {
                        Id = items.ObtenerValorCampo<int>("Id"),
                        IdComplemento = items.ObtenerValorCampo<int>("IdComplemento"),
                        IdItem = items.ObtenerValorCampo<int>("IdItem"),
                        TipoItem = items.ObtenerValorCampo<string>("TipoItem"),
                        IdUsuarioServidor = items.ObtenerValorCampo<int>("IdUsuarioServidor")
                    }).ToList();
                }

                /// <summary>
                /// A comprobante can have several complemento rows, and all are returned here,
                /// unlike the single one attached by Comprobante.ObtenerListaPorCondicion.
                /// </summary>
                public static List<Clases.POCOS.Comprobante_Complemento> BuscarPorIdComprobante(BDConfig bdCfg, int idComprobante)
                {
                    Tablas.SEFEL.Comprobante_Complemento tabla = new Tablas.SEFEL.Comprobante_Complemento();
                    return BDHelper.Consultar(bdCfg, tabla, null, $" IdComprobante = {idComprobante} ").Select(items => new Clases.POCOS.Comprobante_Complemento()
                    {
                        Id = items.ObtenerValorCampo<int>("Id"),
                        IdComprobante = items.ObtenerValorCampo<int>("IdComprobante"),
                        IdUsuarioServidor = items.ObtenerValorCampo<int>("IdUsuarioServidor")
                    }).ToList();
                }
            }
            #endregion

            #region Ubicacion
            public static class Ubicacion
            {
                /// <summary>
                /// TOP 1 on Id, returning the raw table row or null.
                /// </summary>
                public static RalnoNex.DAO.Tablas.SEFEL.Ubicacion BuscarPorId(BDConfig bdCfg, int idUbicacion)
                {
                    Tablas.SEFEL.Ubicacion tabla = new Tablas.SEFEL.Ubicacion();
                    return BDHelper.Consultar(bdCfg, tabla, null, $"Id = {idUbicacion}", 1).FirstOrDefault();
                }
            }
            #endregion
        }
        #endregion

        #region BasesDatosSEFELServidor
        /// <summary>
        /// Queries against the server-side tables: usuarios servidor, their configuration,
        /// activations, modules, notes, events and the timbre-registration settings.
        /// </summary>
        public static class SEFELServidor
        {
            #region UsuarioServidor

            public static class UsuarioServidor
            {
                /// <summary>
                /// Primary-key lookup through BDHelper, returning the raw row.
                /// </summary>
                public static Tablas.RENDALORServidor.UsuarioServidor BuscarPorId(BDConfig bdCfg, int IdUsuario)
                {
                    Tablas.RENDALORServidor.UsuarioServidor tabla = new Tablas.RENDALORServidor.UsuarioServidor();
                    return BDHelper.BuscarPorId(bdCfg, tabla, IdUsuario);
                }

                /// <summary>
                /// Lookup by Guid through BDHelper, returning the raw row.
                /// </summary>
                public static Tablas.RENDALORServidor.UsuarioServidor BuscarPorGuid(BDConfig bdCfg, System.Guid guidUsuario)
                {
                    Tablas.RENDALORServidor.UsuarioServidor tabla = new Tablas.RENDALORServidor.UsuarioServidor();
                    return BDHelper.BuscarPorGuid(bdCfg, tabla, guidUsuario);
                }

                /// <summary>
                /// Starts from "1 = 1" so every later clause can begin with "and". The filter is
                /// trimmed and escaped, then matched with LIKE '%…%' against several columns,
                /// including usrcfg.ConnectionString from the left join in
                /// ObtenerListaPorCondicion. LIKE wildcards such as % or _ typed into the filter
                /// keep their pattern meaning. A parent id of 0 or less adds no parent filter.
                /// condicionesExtra is put inside parentheses exactly as given.
                /// </summary>
                public static List<RalnoNex.Clases.Servidor.UsuarioServidor> ObtenerLista(BDConfig bdCfg, bool soloActivos, bool descartarEliminados, string filtro, int idUsuarioServidorPadre, string condicionesExtra = null)
                {
                    string condicion = " 1 = 1 ";
                    if (soloActivos)
                    {
                        condicion += $" and usr.IdEstatus = {(byte)Estatus.Activo} ";
                    }
                    if (descartarEliminados)
                    { condicion += " and usr.Eliminado = 0 "; }
                    if (!string.IsNullOrEmpty(filtro))
                    {
                        filtro = EscaparSQL(filtro.Trim());
                        condicion += $@" and (
                                           usr.Nombre like '%{filtro}%' or 
                                           usr.PropiedadesJson  like '%{filtro}%' or 
                                           usr.Correo  like '%{filtro}%' or 
                                           usr.Guid  like '%{filtro}%' or 
                                           usr.Id  like '%{filtro}%' or 
                                           usr.Observaciones  like '%{filtro}%' or 
                                           usr.RFC  like '%{filtro}%' or 
                                           usr.Telefono  like '%{filtro}%' or 
                                           usr.NombreUsuario  like '%{filtro}%' or 
                                           usrcfg.ConnectionString like '%{filtro}%'  
                                            )
                                            ";
                    }
                    if (idUsuarioServidorPadre > 0)
                    {
                        condicion += $" and usr.idUsuarioServidorPadre = {idUsuarioServidorPadre} ";
                    }
                    if (!string.IsNullOrEmpty(condicionesExtra))
                    {
                        condicion += " and (" + condicionesExtra + ")";
                    }
                    return ObtenerListaPorCondicion(bdCfg, condicion);
                }

                private static List<RalnoNex.Clases.Servidor.UsuarioServidor> ObtenerListaPorCondicion(BDConfig bdCfg, string condicion, int? numFilas = null)
                {
                    Tablas.RENDALORServidor.UsuarioServidor tabla = new Tablas.RENDALORServidor.UsuarioServidor();
                    int filas = int.MaxValue;
                    if (numFilas != null)
                    {
                        filas = (int)numFilas;
                    }
                    // The activation query keeps, for each user, only the row with the highest Id,
                    // which the lambda treats as the current activation.
                    string consulta = $@"

                        declare @ids table (id int)

                        insert into @ids
                        select top {filas} usr.id from UsuarioServidor usr
                        left join UsuarioServidorConnectionString usrcfg on usr.Id = usrcfg.IdUsuarioServidor
                        where {condicion}
 
                        select * from UsuarioServidor 
                        where Id in (select Id from @ids)

                        select IdUsuarioServidor,ConnectionString from UsuarioServidorConnectionString 
                        where IdUsuarioServidor in (select Id from @ids)

                        select Id,IdParamConfiguracion,Valor,Valor2,IdUsuarioServidor from UsuarioServidorConfiguracion
                        where IdParamConfiguracion>= 100 and IdParamConfiguracion<=106
                        and Eliminado = 0 and IdUsuarioServidor in (select Id from @ids) 
 
                        select usrspe.IdUsuarioServidor, usrs.IdTipoServicioSEFEL,IdPlugin, usrspe.PrecioUnitario 
                        from UsuarioServidorServicioPrecioEspecifico usrspe
                        inner join UsuarioServidorServicio usrs on usrspe.IdUsuarioServidorServicio = usrs.Id
                        where usrspe.IdUsuarioServidor in (select Id from @ids)                     

                        select * from UsuarioServidorActivacion where Id in (
                        select  MAX(id)   from UsuarioServidorActivacion 
                        where IdUsuarioServidor in (select Id from @ids)
                         group by   IdUsuarioServidor)

                        select TimbresRestantes, IdUsuario from UsuarioServidorTimbre
                        where IdUsuario in (select Id from @ids)                      

                        ";
                    return BDHelper.ConsultarAnidado<RalnoNex.Clases.Servidor.UsuarioServidor>(bdCfg, consulta, (ds) =>
                    {
                        List<RalnoNex.Clases.Servidor.UsuarioServidor> listaUsr = new List<RalnoNex.Clases.Servidor.UsuarioServidor>();
                        RalnoNex.Clases.Servidor.UsuarioServidor usrObj = null;
                        // Result set 5 as (IdUsuario, TimbresRestantes). A user can have several
                        // timbre rows, but the assembly below uses only the first one found.
                        List<Tuple<int, int>> listLocalTimbres = new List<Tuple<int, int>>();
                        foreach (DataRow item in ds.Tables[5].Rows)
                        {
                            listLocalTimbres.Add(new Tuple<int, int>(Convert.ToInt32(item["IdUsuario"]), Convert.ToInt32(item["TimbresRestantes"])));
                        }
                        // Result set 4: at most one activation per user, because of the MAX(id)
                        // grouping.
                        List<Clases.Servidor.Activacion> listaActivaciones = new List<Clases.Servidor.Activacion>();
                        foreach (DataRow item in ds.Tables[4].Rows)
                        {
                            Tablas.RENDALORServidor.UsuarioServidorActivacion usrac = new Tablas.RENDALORServidor.UsuarioServidorActivacion();
                            usrac = BDHelper.ObtenerInstanciaPorFila<Tablas.RENDALORServidor.UsuarioServidorActivacion>(item, usrac);
                            listaActivaciones.Add(BDManager.SEFELServidor.Activacion.ObtenerObjetoActivacion(usrac));
                        }
                        List<Tuple<int, TipoServicioRENDALOR, int, decimal?>> listaPreciosEspecificos = new List<Tuple<int, TipoServicioRENDALOR, int, decimal?>>();
                        foreach (DataRow item in ds.Tables[3].Rows)
                        {
                            int idUsuario = Convert.ToInt32(item["IdUsuarioServidor"]);
                            TipoServicioRENDALOR tipo = (TipoServicioRENDALOR)Convert.ToInt32(item["IdTipoServicioSEFEL"]);
                            int IdPlugin = Convert.ToInt32(item["IdPlugin"]);
                            // Convert.ToDecimal never returns null, so every price tuple holds a
                            // value even though its type allows null.
                            decimal? precio = Convert.ToDecimal(item["PrecioUnitario"]);
                            listaPreciosEspecificos.Add(new Tuple<int, TipoServicioRENDALOR, int, decimal?>(idUsuario, tipo, IdPlugin, precio));
                        }
                        // Result set 2 as (user, parameter, Valor); Valor2 is selected but is not
                        // carried into the tuple.
                        List<Tuple<int, ParamConfiguracion, string>> listaConfigPar = new List<Tuple<int, ParamConfiguracion, string>>();
                        foreach (DataRow item in ds.Tables[2].Rows)
                        {
                            int IdUsuario = Convert.ToInt32(item["IdUsuarioServidor"]);
                            ParamConfiguracion paramConfig = (ParamConfiguracion)Convert.ToInt32(item["IdParamConfiguracion"]);
                            string valor1 = Convert.ToString(item["Valor"]);
                            listaConfigPar.Add(new Tuple<int, ParamConfiguracion, string>(IdUsuario, paramConfig, valor1));
                        }
                        // Result set 1: (user, connection string); the user object gets the first
                        // one.
                        List<Tuple<int, string>> listaCadenasConexion = new List<Tuple<int, string>>();
                        foreach (DataRow item in ds.Tables[1].Rows)
                        {
                            int IdUsuario = Convert.ToInt32(item["IdUsuarioServidor"]);
                            string cs = Convert.ToString(item["ConnectionString"]);
                            listaCadenasConexion.Add(new Tuple<int, string>(IdUsuario, cs));
                        }
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            foreach (Tablas.RENDALORServidor.UsuarioServidor item in BDHelper.ObtenerInstanciasPorDataTable<Tablas.RENDALORServidor.UsuarioServidor>(ds.Tables[0], tabla))
                            {
                                // ObtenerObjetoUsuario builds the base user; the steps below
                                // overwrite its connection string, parameters, prices, licence
                                // days and timbres from the other result sets.
                                usrObj = BDManager.SEFELServidor.UsuarioServidor.ObtenerObjetoUsuario(item);
                                usrObj.CadenaConexion = listaCadenasConexion.Where(item => item.Item1 == usrObj.Id).Select(items => items.Item2).FirstOrDefault();
                                // Each configuration row becomes a ParamConfiguracionElem holding
                                // the parameter and Valor.
                                usrObj.ParamsConfiguracion = listaConfigPar.Where(item => item.Item1 == usrObj.Id).Select(items => new ParamConfiguracionElem(items.Item2, items.Item3)).ToList();
                                // Each price row becomes a PrecioEspecificoServico of service
                                // type, plugin id and price.
                                usrObj.PreciosEspecificos = listaPreciosEspecificos.Where(item => item.Item1 == usrObj.Id).Select(items => new PrecioEspecificoServico(items.Item2, items.Item3, items.Item4)).ToList();
                                var activacionObjeto = listaActivaciones.Where(item => item.IdUsuarioServidor == usrObj.Id).FirstOrDefault();
                                // With no activation row, VigenciaLicencia keeps whatever
                                // ObtenerObjetoUsuario gave it.
                                if (activacionObjeto != null)
                                {
                                    // A DiasVigencia of int.MaxValue is treated as a licence with
                                    // no end and copied as is. Otherwise the days left are end
                                    // date minus now, turned to int by Convert.ToInt32, which
                                    // rounds halves to even: activated 10 days ago for 30 days and
                                    // 12 hours in, 19.5 days remain, reported as 20. An expired
                                    // licence gives a negative number.
                                    if (activacionObjeto.DiasVigencia != int.MaxValue)
                                    {
                                        DateTime finVigenciaLic = Convert.ToDateTime(activacionObjeto.FechaActivacion).AddDays(activacionObjeto.DiasVigencia);
                                        usrObj.VigenciaLicencia = Convert.ToInt32((finVigenciaLic - DateTime.Now).TotalDays);
                                    }
                                    else
                                    {
                                        usrObj.VigenciaLicencia = int.MaxValue;
                                    }
                                }
                                // Zero is the default when the user has no timbre row.
                                usrObj.TimbresRestantes = 0;
                                var timbresUsuario = listLocalTimbres.Where(item => item.Item1 == usrObj.Id).FirstOrDefault();
                                if (timbresUsuario != null)
                                {
                                    usrObj.TimbresRestantes = timbresUsuario.Item2;
                                }
                                listaUsr.Add(usrObj);
                            }
                        }
                        return listaUsr;
                    });
                }

                /// <summary>
                /// Reads max(Id) through ConsultarCampo and wraps it as int?; null when
                /// ConsultarCampo returns no value at all.
                /// </summary>
                public static int? ObtenerUltimoId(BDConfig bdCfg)
                {
                    return BDHelper.ConsultarCampo<Tablas.RENDALORServidor.UsuarioServidor, int>(bdCfg, " max(Id) ", " 1=1 ").Select(item => new Nullable<int>(item)).FirstOrDefault();
                }

                /// <summary>
                /// True when another user that is not deleted has the same trimmed name.
                /// nombreVerificar must not be null, and excluding idUsuario lets a user keep its
                /// own name.
                /// </summary>
                public static bool ExisteNombreIdUsuarioExistente(BDConfig bdCfg, int idUsuario, string nombreVerificar)
                {
                    string condi = " rtrim(ltrim(Nombre)) = '" + EscaparSQL(nombreVerificar.Trim()) + "' ";
                    condi += $" and Id <> {idUsuario} ";
                    condi += " and Eliminado = 0 ";
                    return BDHelper.Existe<Tablas.RENDALORServidor.UsuarioServidor>(bdCfg, condi);
                }

                /// <summary>
                /// Same check as the name, applied to the trimmed Correo.
                /// </summary>
                public static bool ExisteCorreoIdUsuarioExistente(BDConfig bdCfg, int idUsuario, string correoVerificar)
                {
                    string condi = " rtrim(ltrim(Correo)) = '" + EscaparSQL(correoVerificar.Trim()) + "' ";
                    condi += $" and Id <> {idUsuario} ";
                    condi += " and Eliminado = 0 ";
                    return BDHelper.Existe<Tablas.RENDALORServidor.UsuarioServidor>(bdCfg, condi);
                }

                /// <summary>
                /// Every timbre row of the user, mapped to the POCO through BDHelper.Mapear.
                /// </summary>
                public static List<Clases.POCOS.Servidor.UsuarioServidorTimbre> ObtenerTimbresRestantesPorIdUsuarioServidor(BDConfig bdCfg, int idUsuarioServidor)
                {
                    Tablas.SEFELServidor.UsuarioServidorTimbre tabla = new Tablas.SEFELServidor.UsuarioServidorTimbre();
                    return BDHelper.Consultar(bdCfg, tabla, null, $"IdUsuario = {idUsuarioServidor}").Select(item => BDHelper.Mapear<Clases.POCOS.Servidor.UsuarioServidorTimbre>(item, null)).ToList();
                }

                /// <summary>
                /// An aggregate with no GROUP BY always returns one row, and isnull turns an empty
                /// sum into 0, so Rows[0] exists and the result is never null despite int?. It adds
                /// up the timbres of every PAC row of the user.
                /// </summary>
                public static int? ObtenerTotalTimbresRestantesPorGuidUsuarioServidor(BDConfig bdCfg, string guidUsuarioServidor)
                {
                    return Convert.ToInt32(ScriptServidorManager.Consultar(@"
                        select isnull(SUM(TimbresRestantes),0) as Restantes from UsuarioServidorTimbre ust
                        inner join UsuarioServidor usr on ust.IdUsuario = usr.Id
                        where usr.[Guid] = '" + EscaparSQL(guidUsuarioServidor) + @"'
                    ", bdCfg).Rows[0]["Restantes"]);
                }

                /// <summary>
                /// Only the row for the given PAC, compared by its byte value; null when the user
                /// has no row for that PAC. TOP 1 picks one row if several exist.
                /// </summary>
                public static int? ObtenerTotalTimbresRestantesPorGuidUsuarioIdPac(BDConfig bdCfg, string guidUsuarioServidor, RalnoNex.Enums.PAC pac)
                {
                    var ds = ScriptServidorManager.Consultar($@"
                        select  top 1 TimbresRestantes as Restantes from UsuarioServidorTimbre ust
                        inner join UsuarioServidor usr on ust.IdUsuario = usr.Id
                        where usr.[Guid] = '{EscaparSQL(guidUsuarioServidor)}' and ust.IdPAC = {(byte)pac}
                    ", bdCfg);
                    if (ds.Rows.Count > 0)
                    {
                        return Convert.ToInt32(ds.Rows[0]["Restantes"]);
                    }
                    return null;
                }

                /// <summary>
                /// Compares the trimmed stored RFC with the untrimmed argument and returns the
                /// first raw row, or null.
                /// </summary>
                public static Tablas.RENDALORServidor.UsuarioServidor BuscarPorRFC(BDConfig bdCfg, string rFC)
                {
                    Tablas.RENDALORServidor.UsuarioServidor tabla = new Tablas.RENDALORServidor.UsuarioServidor();
                    return BDHelper.Consultar<Tablas.RENDALORServidor.UsuarioServidor>(bdCfg, tabla, null, " rtrim(ltrim(RFC)) = '" + EscaparSQL(rFC) + "' ", 1).FirstOrDefault();
                }
            }

            #endregion

            #region ConfiguracionRegistroTimbres 

            public static class ConfiguracionRegistroTimbres
            {
                /// <summary>
                /// Reads whichever single row the table returns first, with no filter or ordering.
                /// </summary>
                public static Tablas.SEFELServidor.ConfiguracionRegistroTimbres BuscarUnico(BDConfig bdCfg)
                {
                    Tablas.SEFELServidor.ConfiguracionRegistroTimbres tabla = new Tablas.SEFELServidor.ConfiguracionRegistroTimbres();
                    return BDHelper.Consultar(bdCfg, tabla, null, "1=1", 1).FirstOrDefault();
                }
            }
            #endregion

            #region Configuracion 

            public static class Configuracion
            {
                /// <summary>
                /// Filter rules match the other ObtenerLista methods, but here both flags default
                /// to true.
                /// </summary>
                public static List<RalnoNex.Clases.Servidor.Configuracion> ObtenerLista(BDConfig bdCfg, int idUsuarioServidor, bool soloActivos = true, bool descartarEliminados = true)
                {
                    string condicion = $"IdUsuarioServidor  = {idUsuarioServidor}";
                    if (soloActivos)
                    {
                        condicion += $" and IdEstatus = {(byte)Estatus.Activo} ";
                    }
                    if (descartarEliminados)
                    { condicion += " and Eliminado = 0 "; }
                    return ObtenerListaPorCondicion(bdCfg, condicion);
                }

                private static List<RalnoNex.Clases.Servidor.Configuracion> ObtenerListaPorCondicion(BDConfig bdCfg, string condicion, int? numFilas = null)
                {
                    Tablas.RENDALORServidor.UsuarioServidorConfiguracion tabla = new Tablas.RENDALORServidor.UsuarioServidorConfiguracion();
                    int filas = int.MaxValue;
                    if (numFilas != null)
                    {
                        filas = (int)numFilas;
                    }

                    string consulta = $@"

                        declare @ids table (id int)

                        insert into @ids
                        select top {filas} id from {tabla.Nombre} 
                        where {condicion}
                        
                        select {BDHelper.ObtenerCamposStr<Tablas.RENDALORServidor.UsuarioServidorConfiguracion>(tabla, tabla.Campos)} from {tabla.Nombre}
                        where Id in (select Id from @ids)
                        order by FechaActualizacion                         

                        ";
                    return BDHelper.ConsultarAnidado<RalnoNex.Clases.Servidor.Configuracion>(bdCfg, consulta, (ds) =>
                    {
                        List<RalnoNex.Clases.Servidor.Configuracion> listaConfig = new List<RalnoNex.Clases.Servidor.Configuracion>();
                        RalnoNex.Clases.Servidor.Configuracion confObj = null;
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            foreach (Tablas.RENDALORServidor.UsuarioServidorConfiguracion item in BDHelper.ObtenerInstanciasPorDataTable<Tablas.RENDALORServidor.UsuarioServidorConfiguracion>(ds.Tables[0], tabla))
                            {
                                confObj = BDManager.SEFELServidor.Configuracion.ObtenerObjetoConfiguracion(item);
                                listaConfig.Add(confObj);
                            }
                        }
                        return listaConfig;
                    });
                }

                /// <summary>
                /// No status or deleted filter, so inactive and deleted rows for that parameter
                /// come back too.
                /// </summary>
                public static List<RalnoNex.Clases.Servidor.Configuracion> BuscarPorIdUsrServidorIdParamConfig(BDConfig bdCfg, int idUsuarioServidor, byte idParamConfiguracion)
                {
                    string condicion = $"IdUsuarioServidor  = {idUsuarioServidor}";
                    condicion += $" and IdParamConfiguracion =  {idParamConfiguracion} ";
                  
                    return ObtenerListaPorCondicion(bdCfg, condicion);
                }

                /// <summary>
                /// Each element is an anonymous object: IdUsr holds the configuration row's Id
                /// column and IdParam its parameter id as a byte. Callers need dynamic or
                /// reflection to read them. Deleted rows are included.
                /// </summary>
                public static List<object> ObtenerListaIdParams(BDConfig bdCfg, int idUsuarioServidor)
                {

                    List<object> listaJoins = new List<object>();
                    DataTable dt = ScriptServidorManager.Consultar($" select Id,IdParamConfiguracion from  UsuarioServidorConfiguracion where IdUsuarioServidor = {idUsuarioServidor} ", bdCfg);
                    if (dt.Rows.Count > 0)
                    {
                        foreach (DataRow item in dt.Rows)
                        {
                            listaJoins.Add(new { IdUsr = Convert.ToInt32(item["Id"]), IdParam = Convert.ToByte(item["IdParamConfiguracion"]) });
                        }
                    }
                    return listaJoins;
                }

                /// <summary>
                /// count() always returns one row, so First does not run out of values; the count
                /// includes deleted rows.
                /// </summary>
                public static int ObtenerCount(BDConfig bdCfg, int idUsuarioServidor)
                {
                    return BDHelper.ConsultarCampo<Tablas.RENDALORServidor.UsuarioServidorConfiguracion, int>(bdCfg, " count(id) ", $" IdUsuarioServidor = {idUsuarioServidor} ").First();
                }
            }

            #endregion

            #region Activacion

            public static class Activacion
            {
                /// <summary>
                /// An id of 0 or less keeps the "1=1" condition and returns the activations of
                /// every user.
                /// </summary>
                public static List<Tablas.RENDALORServidor.UsuarioServidorActivacion> ObtenerLista(BDConfig bdCfg, int idUsuarioServidor)
                {
                    Tablas.RENDALORServidor.UsuarioServidorActivacion tabla = new Tablas.RENDALORServidor.UsuarioServidorActivacion();
                    string condicion = "1=1";
                    if (idUsuarioServidor > 0)
                    {
                        condicion = $"IdUsuarioServidor = {idUsuarioServidor}";
                    }
                    return BDHelper.Consultar(bdCfg, tabla, null, condicion);
                }

                /// <summary>
                /// The latest activation is the one with the highest Id for that user and plugin;
                /// null when none exists.
                /// </summary>
                public static Tablas.RENDALORServidor.UsuarioServidorActivacion ObtenerUltima(BDConfig bdCfg, int idUsuarioServidor, int idPlugin)
                {
                    Tablas.RENDALORServidor.UsuarioServidorActivacion tabla = new Tablas.RENDALORServidor.UsuarioServidorActivacion();
                    string consulta = $@"
                                select top 1 * from UsuarioServidorActivacion
                                where IdUsuarioServidor = {idUsuarioServidor} and IdPlugin = {idPlugin}
                                order by Id desc";
                    return BDHelper.Consultar(bdCfg, tabla, consulta).FirstOrDefault();
                }
            }

            #endregion

            #region UsuarioServidorModulo

            public static class UsuarioServidorModulo
            {
                /// <summary>
                /// The first module row for the user, or null, is passed straight to the converter.
                /// </summary>
                public static RalnoNex.Clases.Servidor.UsuarioServidorModulo BuscarPorIdUsuarioServidor(BDConfig bdCfg, int IdUsuarioServidor)
                {
                    Tablas.RENDALORServidor.UsuarioServidorModulos tabla = new Tablas.RENDALORServidor.UsuarioServidorModulos();
                    return BDManager.SEFELServidor.UsuarioServidorModulo.ObtenerObjetoUsuarioServidorModulo(BDHelper.Consultar(bdCfg, tabla, null, $"IdUsuarioServidor = {IdUsuarioServidor}", 1).FirstOrDefault());
                }
            }

            #endregion

            #region NotaAviso

            public static class NotaAviso
            {
                /// <summary>
                /// The enum is written as its int value; one row at most, passed to the converter
                /// even when null.
                /// </summary>
                public static RalnoNex.Clases.Servidor.NotaAviso BuscarPorTipoNotaAviso(BDConfig bdCfg, TipoNotaAviso tipoNotaAviso)
                {
                    Tablas.RENDALORServidor.NotaAviso tabla = new Tablas.RENDALORServidor.NotaAviso();
                    return BDManager.SEFELServidor.NotaAviso.ObtenerObjetoNotaAviso(BDHelper.Consultar(bdCfg, tabla, null, $"IdTipoNotaAviso = {(int)tipoNotaAviso}", 1).FirstOrDefault());
                }

                /// <summary>
                /// OPENJSON reads the IdPluginAplica array inside propiedadesjson, and a note
                /// matches when the plugin's int value is one of its elements. soloActivos excludes
                /// only Inactivo.
                /// </summary>
                public static List<RalnoNex.Clases.Servidor.NotaAviso> ObtenerLista(BDConfig bdCfg, Plugin plugin, bool soloActivos)
                {
                    string condi = $" {(int)plugin} IN ( SELECT value FROM OPENJSON(propiedadesjson,'$.IdPluginAplica')) ";
                    if (soloActivos)
                    {
                        condi += $" and (IdEstatus <> {(int)Estatus.Inactivo})";
                    }
                    return ObtenerListaPorCondicion(bdCfg, condi);
                }

                public static List<RalnoNex.Clases.Servidor.NotaAviso> ObtenerListaPorCondicion(BDConfig bdCfg, string condicion, int? numFilas = null)
                {
                    Tablas.RENDALORServidor.NotaAviso tabla = new Tablas.RENDALORServidor.NotaAviso();
                    int filas = int.MaxValue;
                    if (numFilas != null)
                    {
                        filas = (int)numFilas;
                    }

                    string consulta = $@"

                        declare @ids table (id int)
                                                 
                        select  top {filas} {BDHelper.ObtenerCamposStr<Tablas.RENDALORServidor.NotaAviso>(tabla, tabla.Campos)} from {tabla.Nombre}
                        where  1 = 1 and {condicion}
                        order by Orden                       

                        ";
                    return BDHelper.ConsultarAnidado<RalnoNex.Clases.Servidor.NotaAviso>(bdCfg, consulta, (ds) =>
                    {
                        List<RalnoNex.Clases.Servidor.NotaAviso> listaNotasAviso = new List<RalnoNex.Clases.Servidor.NotaAviso>();
                        RalnoNex.Clases.Servidor.NotaAviso notaAvisoObj = null;

                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            foreach (Tablas.RENDALORServidor.NotaAviso item in BDHelper.ObtenerInstanciasPorDataTable<Tablas.RENDALORServidor.NotaAviso>(ds.Tables[0], tabla))
                            {
                                notaAvisoObj = BDManager.SEFELServidor.NotaAviso.ObtenerObjetoNotaAviso(item);

                                listaNotasAviso.Add(notaAvisoObj);
                            }
                        }
                        return listaNotasAviso;
                    });
                }
            }
            #endregion

            #region Evento
            public static class Evento
            {
                /// <summary>
                /// The Guid filter is optional. Dates are compared as date only, so times are
                /// ignored. A recurring event (IdTipoRecurrencia not 0) is kept when its range
                /// overlaps [fechaInicio, fechaFinal] in any of the four listed ways; a
                /// non-recurring one only when it lies wholly inside. With a 1–31 March filter, a
                /// recurring event from 15 February to 10 March is kept, while a single event from
                /// 28 March to 2 April is not.
                /// </summary>
                public static List<Clases.Servidor.Evento> ObtenerLista(BDConfig bdCfg, System.Guid? guidUsuarioServidor, RalnoNex.Enums.TipoEvento tipoEvento, DateTime fechaInicio, DateTime fechaFinal, bool incluirAtendidos = true, bool incluirEliminados = false)
                {
                    string condicion = " 1=1 ";
                    if (guidUsuarioServidor != null)
                    { condicion += $" and guidUsuarioServidor = '{guidUsuarioServidor.Value}' "; }
                    condicion += $@"

                       and (
						     --todos los recurrentes pero que el rango del filtro interseccione con el rango del evento
						     (evt.IdTipoRecurrencia<>0  and 
								        (
								        --interseccione con el inicio
								        cast(evt.FechaInicio as date)<=cast({BDHelper.FechaSQL(fechaInicio, true, true)} as date) and cast(evt.FechaFinal as date)>=cast({BDHelper.FechaSQL(fechaInicio, true, true)} as date)  or 
								        --interseccione con el final
								        cast(evt.FechaInicio as date)<=cast({BDHelper.FechaSQL(fechaFinal, true, true)} as date) and cast(evt.FechaFinal as date)>=cast({BDHelper.FechaSQL(fechaFinal, true, true)} as date) or 
                                        --rango este dentro
								        cast(evt.FechaInicio as date)<=cast({BDHelper.FechaSQL(fechaInicio, true, true)} as date) and cast(evt.FechaFinal as date)>=cast({BDHelper.FechaSQL(fechaFinal, true, true)} as date) or
								        --rango  cubra todo 
								        cast(evt.FechaInicio as date)>=cast({BDHelper.FechaSQL(fechaInicio, true, true)} as date) and cast(evt.FechaFinal as date)<=cast({BDHelper.FechaSQL(fechaFinal, true, true)} as date)
								        ) 						    										     
						     )
						     or
						     --no sea recurrente pero que la fecha inicial y final esten en el rango
						     ( evt.IdTipoRecurrencia = 0 and cast(evt.FechaInicio as date)>=cast({BDHelper.FechaSQL(fechaInicio, true, true)} as date) and cast(evt.FechaFinal as date)<=cast({BDHelper.FechaSQL(fechaFinal, true, true)} as date))
						 )


                    ";
                    // NoSeleccionado means no filter on the event type.
                    if (tipoEvento != Enums.TipoEvento.NoSeleccionado)
                    { condicion += $" and IdTipoEvento = {(int)tipoEvento}"; }
                    if (!incluirAtendidos)
                    { condicion += " and evt.Atendido = 0"; }
                    if (!incluirEliminados)
                    { condicion += " and evt.Eliminado = 0"; }
                    return ObtenerListaPorCondicion(bdCfg, condicion);
                }

                /// <summary>
                /// The condition may use the alias evt. Both selects sort by FechaInicio, so a row
                /// limit keeps the earliest events. The nolock hint reads without waiting for
                /// locks. Result set 0 holds the events and 1 their EventoRegistro rows.
                /// </summary>
                public static List<Clases.Servidor.Evento> ObtenerListaPorCondicion(BDConfig bdCfg, string condicion, int? numFilas = null)
                {
                    Tablas.SEFELServidor.Evento tabla = new Tablas.SEFELServidor.Evento();
                    int filas = int.MaxValue;
                    if (numFilas != null)
                    {
                        filas = (int)numFilas;
                    }

                    string consulta = $@"

                        declare @ids table (id int)
                           
                        insert into @ids
                        select  top {filas} evt.id  from {tabla.Nombre} (nolock) evt
                        where  1 = 1 and {condicion}
                        order by evt.FechaInicio   

                        select {BDHelper.ObtenerCamposStr<Tablas.SEFELServidor.Evento>(tabla, tabla.Campos)} from evento evt where id in (select id from @ids)
                        order by evt.FechaInicio  

                        select * from EventoRegistro evtr
                        where idEvento in (select id from @ids)

                        ";
                    return BDHelper.ConsultarAnidado<Clases.Servidor.Evento>(bdCfg, consulta, (ds) =>
                    {
                        List<Clases.Servidor.Evento> listaEvt = new List<Clases.Servidor.Evento>();
                        Clases.Servidor.Evento eventoObj = null;

                        List<EventoRegistro> listaEventoRegistro = new List<EventoRegistro>();
                        // Registros are read only when at least one event came back; otherwise the
                        // list is empty.
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow item in ds.Tables[1].Rows)
                            {
                                listaEventoRegistro.Add(new Clases.Servidor.EventoRegistro()
                                {
                                    Id = Convert.ToInt32(item["Id"]),
                                    GuidUsuarioServidor = Guid.Parse(Convert.ToString(item["GuidUsuarioServidor"])),
                                    Observaciones = Convert.ToString(item["Observaciones"]),
                                    Atendido = Convert.ToInt32(item["Atendido"]) == 1,
                                    Eliminado = Convert.ToInt32(item["Eliminado"]) == 1,
                                    Fecha = Convert.ToDateTime(item["Fecha"]),
                                    IdEvento = Convert.ToInt32(item["IdEvento"]),
                                });
                            }
                            foreach (Tablas.SEFELServidor.Evento item in BDHelper.ObtenerInstanciasPorDataTable<Tablas.SEFELServidor.Evento>(ds.Tables[0], tabla))
                            {
                                eventoObj = BDManager.SEFELServidor.Evento.ObtenerObjetoEvento(item);
                                // Fecha is set to a copy of FechaInicio after conversion.
                                eventoObj.Fecha = eventoObj.FechaInicio;
                                // An event with no registros gets an empty list.
                                eventoObj.Registros = listaEventoRegistro.Where(item => item.IdEvento == eventoObj.Id).ToList();
                                listaEvt.Add(eventoObj);
                            }
                        }
                        return listaEvt;
                    });
                }
            }

            #endregion
        }
        #endregion

    }
}
