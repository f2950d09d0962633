/*
 * Data access for tax rates. It soft-deletes a rate, maps a RENDALOR.ImpuestoTasa row into the
 * ImpuestoTasa class, saves a rate by inserting or updating, and finds the rate for a tax type and
 * server user. Guardar matches existing rows by Id, or by Guid when syncing, and writes no link
 * rows. Each operation runs in its own ReadUncommitted scope from BDManager.ObtenerTran, passing
 * no scope option explicitly.
 */
using VELDEVAN.Base;
using RalnoNex.Clases;
using RalnoNex.Clases.Sistema;
using RalnoNex.DAO.Tablas.SEFEL;
using RalnoNex.Enums;
using System;
using System.Collections.Generic;
using System.Transactions;

namespace RalnoNex.DAO
{
    public static partial class BDManager
    {
        public static partial class SEFEL
        {
            public static class ImpuestoTasa
            {
                /// <summary>
                /// This is a soft delete: only Id is set, and Actualizar is given Eliminado = true
                /// and FechaActualizacion = the session date as the fields to change. The row
                /// itself is kept.
                /// </summary>
                public static bool Eliminar(int idITEliminar)
                {
                    var tabla = new RalnoNex.DAO.Tablas.RENDALOR.ImpuestoTasa(true);

                    tabla.EstablecerValorCampo("Id", idITEliminar);

                    return BDHelper.Actualizar(BDManager.ObtenerBDConfig(), tabla, new List<Campo>()
                    {
                        new Campo<bool>("Eliminado"){Valor = true},
                        new Campo<DateTime>("FechaActualizacion"){Valor = SesionManager.FechaActual}
                    });
                }

                /// <summary>
                /// Mapear gets three converters that ignore their string argument and read from the
                /// captured row. TipoImpuesto and Estatus come from the byte columns IdTipoImpuesto
                /// and IdEstatus cast to their enums, and Tasa is read directly as a decimal. A
                /// null row gives null.
                /// </summary>
                public static RalnoNex.Clases.ImpuestoTasa ObtenerObjetoImpuestoTasa(RalnoNex.DAO.Tablas.RENDALOR.ImpuestoTasa impuestoTasa)
                {
                    if (impuestoTasa != null)
                    {
                        return BDHelper.Mapear<RalnoNex.Clases.ImpuestoTasa>(impuestoTasa, new TupleList<string, Func<string, object>>()
                        {
                            {"TipoImpuesto", (p) => (TipoImpuesto)impuestoTasa.ObtenerValorCampo<byte>("IdTipoImpuesto")},
                            {"Tasa", (p) => impuestoTasa.ObtenerValorCampo<decimal>("Tasa")},
                            {"Estatus", (p) => (Estatus)impuestoTasa.ObtenerValorCampo<byte>("IdEstatus")},
                        });
                    }

                    return null;
                }

                /// <summary>
                /// esNuevo starts true and only becomes false when a lookup finds an existing row.
                /// Id 0 outside sync always inserts. A nonzero Id, or any sync call, searches by Id
                /// or by Guid respectively. If nothing is found, a new row carrying the given Guid
                /// is inserted, and the object's Id becomes the generated identity. For example, Id
                /// 5 with no matching row inserts a new record, and the method returns its new Id
                /// rather than 5.
                /// </summary>
                public static int Guardar(RalnoNex.Clases.ImpuestoTasa ImpuestoTasa, bool esSincronizacion = false)
                {
                    try
                    {
                        using (TransactionScope tran = BDManager.ObtenerTran(System.Transactions.IsolationLevel.ReadUncommitted, 2))
                        {
                            BDConfig bdConfig = BDManager.ObtenerBDConfig();

                            bool esNuevo = true;

                            RalnoNex.DAO.Tablas.RENDALOR.ImpuestoTasa tabla = new RalnoNex.DAO.Tablas.RENDALOR.ImpuestoTasa();

                            if (ImpuestoTasa.Id == 0 && !esSincronizacion)
                            {
                                tabla.EstablecerValorCampo("Guid", ImpuestoTasa.Guid);
                            }
                            else
                            {
                                if (!esSincronizacion)
                                    tabla = BDHelper.BuscarPorId(bdConfig, tabla, ImpuestoTasa.Id);
                                else
                                    tabla = BDHelper.BuscarPorGuid(bdConfig, tabla, ImpuestoTasa.Guid);

                                if (tabla == null)
                                    tabla = new RalnoNex.DAO.Tablas.RENDALOR.ImpuestoTasa();
                                else
                                {
                                    // When a row is found, its stored Id is copied onto the
                                    // object, which matters for Guid matches during sync.
                                    esNuevo = false;
                                    ImpuestoTasa.Id = tabla.ObtenerValorCampo<int>("Id");
                                }

                                // The Guid is set again because tabla may be a fresh instance
                                // after an empty lookup.
                                tabla.EstablecerValorCampo("Guid", ImpuestoTasa.Guid);
                            }

                            // The enums are written as bytes, and the owning user comes from the
                            // session rather than the caller.
                            BDHelper.EstablecerValoresCampos<RalnoNex.DAO.Tablas.RENDALOR.ImpuestoTasa>(ImpuestoTasa, tabla, new TupleList<string, object>
                            {
                                {"IdTipoImpuesto", (byte)ImpuestoTasa.TipoImpuesto },
                                {"IdEstatus", (byte)ImpuestoTasa.Estatus },
                                {"IdUsuarioServidor", SesionManager.Usuario.IdUsuarioServidor },
                            });

                            // Insertar returns the row with its new Id, which is why tabla is
                            // reassigned. An update keeps the same instance.
                            if (esNuevo)
                                tabla = BDHelper.Insertar(bdConfig, tabla);
                            else
                                BDHelper.Actualizar(bdConfig, tabla);

                            ImpuestoTasa.Id = tabla.ObtenerValorCampo<int>("Id");

                            tran.Complete();

                            return ImpuestoTasa.Id;
                        }
                    }
                    catch (Exception ex)
                    {
                        BDManager.log.Error("Error al tratar de guardar la ImpuestoTasa", ex);
                        // Logs and rethrows with the original stack trace. Complete was not
                        // reached, so nothing from this save commits.
                        throw;
                    }
                }

                /// <summary>
                /// The compiled query is filtered by the tax type as a byte and by the given server
                /// user id. Both branches complete the scope before returning: the mapped rate when
                /// a row exists, null otherwise.
                /// </summary>
                public static RalnoNex.Clases.ImpuestoTasa BuscarPorTipoImpuesto(TipoImpuesto tipoImpuesto, int idUsuarioServidor)
                {
                    using (TransactionScope tran = BDManager.ObtenerTran(System.Transactions.IsolationLevel.ReadUncommitted, 2))
                    {
                        var tabla = CompilacionConsultas.SEFEL.ImpuestoTasa.BuscarPorIdTipoImpuesto(ObtenerBDConfig(), (byte)tipoImpuesto, idUsuarioServidor);

                        if (tabla != null)
                        {
                            var impuestoTasa = ObtenerObjetoImpuestoTasa(tabla);

                            tran.Complete();

                            return impuestoTasa;
                        }

                        tran.Complete();

                        return null;
                    }
                }
            }
        }
    }
}
