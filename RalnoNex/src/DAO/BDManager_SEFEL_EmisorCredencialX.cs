/*
 * Reads, soft-deletes, saves and lists emitter credentials, converting between the
 * SEFEL.EmisorCredencial table row, the POCO and the system EmisorCredencial object. Guardar
 * decides between insert and update from the object's Id and the sync flag. When it creates a
 * brand-new credential, it also calls GuardarRelEmisorCredencial to add the EmisorCredenciales row
 * that links the credential to its emitter. Both scopes use TransactionScopeOption.Required, so
 * the credential row and the link row commit together or not at all. The read methods each open a
 * short ReadUncommitted scope through BDManager.ObtenerTran and complete it before returning.
 */
using VELDEVAN.Base;
using RalnoNex.Clases;
using RalnoNex.Clases.POCOS;
using RalnoNex.Clases.Sistema;
using RalnoNex.DAO.Tablas.SEFEL;
using RalnoNex.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;

namespace RalnoNex.DAO
{
    public static partial class BDManager
    {
        public static partial class SEFEL
        {
            public static class EmisorCredencial
            {
                /// <summary>
                /// A null id returns null without opening a scope or querying. Otherwise the
                /// compiled query's row is passed through ObtenerObjetoEmisorCredencialNuevo, which
                /// also turns a null row into a null result.
                /// </summary>
                public static RalnoNex.Clases.Sistema.EmisorCredencial BuscarPorId(int? idEmisorCredencial)
                {
                    if (idEmisorCredencial != null)
                    {
                        using (TransactionScope tran = BDManager.ObtenerTran(System.Transactions.IsolationLevel.ReadUncommitted, 2))
                        {
                            var emisorCredencial = CompilacionConsultas.SEFEL.EmisorCredencial.BuscarPorId(ObtenerBDConfig(), (int)idEmisorCredencial);

                            var reply = ObtenerObjetoEmisorCredencialNuevo(emisorCredencial);

                            // Completing before the return lets the scope end normally; without
                            // it, disposal would treat the read scope as aborted.
                            tran.Complete();

                            return reply;
                        }
                    }

                    return null;
                }

                /// <summary>
                /// Maps the table row into the POCO with no custom converters, since the TupleList
                /// is empty, and then copies the values across. The numeric IdEstatus and IdPAC are
                /// cast to the Estatus and PAC enums on the way. A null row gives null.
                /// </summary>
                public static RalnoNex.Clases.Sistema.EmisorCredencial ObtenerObjetoEmisorCredencialNuevo(RalnoNex.DAO.Tablas.SEFEL.EmisorCredencial emisorCredencial)
                {
                    if (emisorCredencial != null)
                    {
                        var obj = BDHelper.Mapear<RalnoNex.Clases.POCOS.EmisorCredencial>(emisorCredencial, new TupleList<string, Func<string, object>>());
                        return new RalnoNex.Clases.Sistema.EmisorCredencial
                        {
                            Contrasenia = obj.Contrasenia,
                            Eliminado = obj.Eliminado,
                            FechaActualizacion = obj.FechaActualizacion,
                            Estatus = (Estatus)obj.IdEstatus,
                            Guid = obj.Guid,
                            Id = obj.Id,
                            IdUsuarioServidor = obj.IdUsuarioServidor,
                            Usuario = obj.Usuario,
                            PAC = (PAC)obj.IdPAC
                        };
                    }

                    return null;
                }

                /// <summary>
                /// This is a soft delete: the row stays in the table. Only Id is set on the row
                /// object, and Actualizar is given just Eliminado = true and FechaActualizacion =
                /// the session's current date as the fields to change. The method returns
                /// Actualizar's result.
                /// </summary>
                public static bool Eliminar(int idEmisorCredencialEliminar)
                {
                    var tabla = new RalnoNex.DAO.Tablas.SEFEL.EmisorCredencial(true);

                    tabla.EstablecerValorCampo("Id", idEmisorCredencialEliminar);

                    return BDHelper.Actualizar(BDManager.ObtenerBDConfig(), tabla, new List<Campo>()
                    {
                        new Campo<bool>("Eliminado"){Valor = true},
                        new Campo<DateTime>("FechaActualizacion"){Valor = SesionManager.FechaActual}
                    });
                }

                /// <summary>
                /// There are three paths. Id 0 outside sync is a new credential: it is inserted and
                /// then linked to its emitter. Otherwise the row is looked up by Id, or by Guid
                /// when syncing; if found it is updated, and if not it is inserted without a link
                /// row. For example, a synced credential whose Guid is not yet stored gets
                /// inserted, but esNuevo stays false, so no EmisorCredenciales row is written. The
                /// object's Id is overwritten with the database Id and returned.
                /// </summary>
                public static int Guardar(RalnoNex.Clases.Sistema.EmisorCredencial EmisorCredencial, bool esSincronizacion = false)
                {
                    try
                    {
                        // This scope joins the caller's ambient transaction when one exists, so
                        // the credential commits or rolls back with the caller's work.
                        using (TransactionScope tran = BDManager.ObtenerTran(Transaction.Current?.IsolationLevel ?? System.Transactions.IsolationLevel.ReadUncommitted, 2, TransactionScopeOption.Required))
                        {
                            BDConfig bdConfig = BDManager.ObtenerBDConfig();

                            // esNuevo only controls whether the emitter link row is created.
                            bool esNuevo = false;
                            // esNuevoRegistro controls insert versus update. It stays true when a
                            // lookup finds nothing.
                            bool esNuevoRegistro = true;

                            RalnoNex.DAO.Tablas.SEFEL.EmisorCredencial tabla = new RalnoNex.DAO.Tablas.SEFEL.EmisorCredencial();

                            if (EmisorCredencial.Id == 0 && !esSincronizacion)
                            {
                                tabla.EstablecerValorCampo("Guid", EmisorCredencial.Guid);
                                esNuevo = true;
                            }
                            else
                            {
                                if (!esSincronizacion)
                                    tabla = BDHelper.BuscarPorId(bdConfig, tabla, EmisorCredencial.Id);
                                else
                                    tabla = BDHelper.BuscarPorGuid(bdConfig, tabla, EmisorCredencial.Guid);

                                if (tabla == null)
                                    tabla = new RalnoNex.DAO.Tablas.SEFEL.EmisorCredencial();
                                else
                                {
                                    esNuevoRegistro = false;
                                    // Adopts the stored Id so that a record matched by Guid during
                                    // sync carries the local identity from here on.
                                    EmisorCredencial.Id = tabla.ObtenerValorCampo<int>("Id");
                                }

                                // The Guid is set again because tabla may have just been replaced
                                // by a fresh instance after an empty lookup.
                                tabla.EstablecerValorCampo("Guid", EmisorCredencial.Guid);
                            }

                            // Copies the object's values into the row. The enums are supplied
                            // explicitly as bytes, and IdUsuarioServidor is supplied from the
                            // session user.
                            BDHelper.EstablecerValoresCampos<RalnoNex.DAO.Tablas.SEFEL.EmisorCredencial>(EmisorCredencial, tabla, new TupleList<string, object>
                            {
                                {"IdEstatus", (byte)EmisorCredencial.Estatus },
                                {"IdPAC", (byte)EmisorCredencial.PAC },
                                {"IdUsuarioServidor", SesionManager.Usuario.IdUsuarioServidor },
                            });

                            // Insertar hands back the row with its generated Id, so it replaces
                            // tabla. Actualizar's return value is not used.
                            if (esNuevoRegistro)
                                tabla = BDHelper.Insertar(bdConfig, tabla);
                            else
                                BDHelper.Actualizar(bdConfig, tabla);

                            EmisorCredencial.Id = tabla.ObtenerValorCampo<int>("Id");

                            if (esNuevo)
                            {
                                // A new credential must have a non-null Emisor here. A link result
                                // of 0 or -1 throws before Complete, so the scope is disposed
                                // incomplete and the inserted credential is not committed.
                                if (GuardarRelEmisorCredencial(EmisorCredencial.Id, EmisorCredencial.Emisor.Id) <= 0)
                                    throw new Exception("Ocurrió un problema al tratar de guardar la relación Emisor credencial (EmisorCredenciales)");
                            }

                            tran.Complete();

                            return EmisorCredencial.Id;
                        }
                    }
                    catch (Exception ex)
                    {
                        BDManager.log.Error("Error al tratar de guardar la EmisorCredencial", ex);
                        // The bare throw keeps the original stack trace after logging.
                        throw;
                    }
                }

                /// <summary>
                /// Inserts the link row with the values interpolated into the SQL and returns the
                /// identity read from the first cell of the result. Any exception is logged and
                /// turned into -1 for Guardar to check. Because this scope joins Guardar's
                /// transaction, leaving it incomplete also dooms the outer work.
                /// </summary>
                private static int GuardarRelEmisorCredencial(int idCredencial, int idEmisor)
                {
                    try
                    {
                        using (TransactionScope tran = BDManager.ObtenerTran(Transaction.Current?.IsolationLevel ?? System.Transactions.IsolationLevel.ReadUncommitted, 2, TransactionScopeOption.Required))
                        {
                            BDConfig bdConfig = BDManager.ObtenerBDConfig();

                            int reply = Convert.ToInt32
                                (
                                    ScriptServidorManager.Consultar
                                    (
                                        $@"
                                    INSERT INTO [dbo].[EmisorCredenciales]
                                               ([IdEmisor]
                                               ,[IdCredencial]
                                               ,[IdUsuarioServidor])
                                         VALUES
                                               ({idEmisor}
                                               ,{idCredencial}
                                               ,{SesionManager.Usuario.IdUsuarioServidor})

                                        select @@IDENTITY
                                ",
                                bdConfig
                                    ).Rows[0][0]
                                );

                            tran.Complete();

                            return reply;
                        }
                    }
                    catch (Exception ex)
                    {
                        BDManager.log.Error("Error al tratar de guardar la relación de la credencial con el emisor (EmisorCredenciales)", ex);
                        return -1;
                    }
                }

                /// <summary>
                /// The initial empty list is replaced by the query result. ToList materialises the
                /// rows while the scope is still open. descartarEliminados defaults to true and is
                /// passed straight to the compiled query.
                /// </summary>
                public static List<RalnoNex.Clases.Sistema.EmisorCredencial> ObtenerListaPorIdEmisor(int idEmisor, bool descartarEliminados = true)
                {
                    List<RalnoNex.Clases.Sistema.EmisorCredencial> emisorCredenciales = new List<RalnoNex.Clases.Sistema.EmisorCredencial>();

                    using (TransactionScope tran = BDManager.ObtenerTran(System.Transactions.IsolationLevel.ReadUncommitted, 2))
                    {
                        emisorCredenciales = CompilacionConsultas.SEFEL.EmisorCredencial.ObtenerListaPorIdEmisor(ObtenerBDConfig(), idEmisor, descartarEliminados).ToList();

                        tran.Complete();
                    }

                    return emisorCredenciales;
                }
            }
        }
    }
}
