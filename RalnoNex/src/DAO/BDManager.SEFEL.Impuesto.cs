/*
 * Saves a tax summary together with its retention and transfer lists. Guardar resolves insert or
 * update the same way as the other saves and writes totals summed from the lists. It then calls
 * the object's GuardarRetenciones and GuardarTraslados, all in one transaction that completes only
 * if every step succeeds. The static GuardarRetenciones and GuardarTraslados replace the link rows
 * of one tax: they delete its existing links, save each item and insert one link per item,
 * reporting failure as false instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using RalnoNex.Clases;
using RalnoNex.Clases.Sistema;
using VELDEVAN.Base;

namespace RalnoNex.DAO
{
    public static partial class BDManager
    {
        public static partial class SEFEL
        {
            public static class Impuesto
            {
                /// <summary>
                /// Returns the saved Id, which is also stored in Impuesto.Id; any failure is logged
                /// and rethrown.
                /// </summary>
                public static int Guardar(Clases.Impuesto Impuesto, bool esSincronizacion = false)
                {
                    try
                    {
                        using (var Tran = BDManager.ObtenerTran(IsolationLevel.ReadUncommitted, 2))
                        {
                            var bdCfg = BDManager.ObtenerBDConfig();

                            bool esInsercion = true;
                            var dImpuesto = new DAO.Tablas.RENDALOR.Impuesto();
                            if (Impuesto.Id == 0 && !esSincronizacion)
                            {
                                dImpuesto.EstablecerValorCampo("Guid", Impuesto.Guid);
                            }
                            else
                            {
                                if (!esSincronizacion)
                                    dImpuesto = BDHelper.BuscarPorId<DAO.Tablas.RENDALOR.Impuesto>(bdCfg, dImpuesto, Impuesto.Id);
                                else
                                    dImpuesto = BDHelper.BuscarPorGuid<DAO.Tablas.RENDALOR.Impuesto>(bdCfg, dImpuesto, Impuesto.Guid);

                                if (dImpuesto == null)
                                {
                                    dImpuesto = new DAO.Tablas.RENDALOR.Impuesto();
                                }
                                else
                                {
                                    esInsercion = false;
                                    Impuesto.Id = dImpuesto.ObtenerValorCampo<int>("Id");
                                }
                                dImpuesto.EstablecerValorCampo("Guid", Impuesto.Guid);
                            }
                            // A null list counts as 0. Example: retentions with Importe 10.5 and
                            // 4.5 sum to 15 and set TotalImpuestosRetenidosSpecified to true,
                            // while no transfers give 0 and leave
                            // TotalImpuestosTrasladadosSpecified false.
                            decimal TotalImpuestosRetenidos = Impuesto.Retenciones?.Sum(item => item.Importe) ?? 0m;
                            decimal TotalImpuestosTrasladados = Impuesto.Traslados?.Sum(item => item.Importe) ?? 0m;

                            //Guardar campos por tabla
                            BDHelper.EstablecerValoresCampos(Impuesto, dImpuesto,
                                new TupleList<string, object>
                                {
                                    { "IdEstatus", (byte)Impuesto.Estatus },
                                    { "TotalImpuestosRetenidos", TotalImpuestosRetenidos },
                                    { "TotalImpuestosTrasladados", TotalImpuestosTrasladados },
                                    { "TotalImpuestosRetenidosSpecified", TotalImpuestosRetenidos > 0 },
                                    { "TotalImpuestosTrasladadosSpecified", TotalImpuestosTrasladados > 0 },
                                    { "IdUsuarioServidor", SesionManager.Usuario.IdUsuarioServidor }
                                });
                            // Insertar's result replaces dImpuesto so the generated Id can be read
                            // below.
                            if (esInsercion)
                                dImpuesto = BDHelper.Insertar(bdCfg, dImpuesto);
                            else
                                BDHelper.Actualizar(bdCfg, dImpuesto, null, null, true);

                            Impuesto.Id = dImpuesto.ObtenerValorCampo<int>("Id");

                            // Children are saved only after the tax Id is known; false from either
                            // list aborts with an exception before Complete.
                            if (!Impuesto.GuardarRetenciones())
                            {
                                throw new Exception("No se pudieron guardar las retenciones");
                            }

                            if (!Impuesto.GuardarTraslados())
                            {
                                throw new Exception("No se pudieron guardar los traslados");
                            }

                            Tran.Complete();

                            return Impuesto.Id;
                        }
                    }
                    catch (Exception ex)
                    {
                        BDManager.log.Error("Error al tratar de guardar la Impuesto", ex);
                        throw;
                    }
                }

                /// <summary>
                /// Rewrites the retention links of one tax. Existing link rows for idImpuesto are
                /// deleted, then each retention is saved and linked through the Id its Guardar
                /// returns. A null or empty list leaves the tax with no links and still returns
                /// true. Any exception is logged and turned into false, and Complete is not called.
                /// </summary>
                public static bool GuardarRetenciones(int idImpuesto, List<Clases.ImpuestoRetencion> retenciones)
                {
                    try
                    {
                        using (var Tran = BDManager.ObtenerTran(IsolationLevel.ReadUncommitted, 2))
                        {
                            var bdCfg = BDManager.ObtenerBDConfig();

                            // Deleting first stops a second save from duplicating links. Only link
                            // rows are removed here, not the retention rows themselves.
                            BDHelper.Ejecutar(bdCfg, $@" delete from  Impuesto_ImpuestoRetencione where IdImpuesto = {idImpuesto}");

                            if (retenciones != null && retenciones.Count > 0)
                            {
                                foreach (var retencion in retenciones)
                                {
                                    int _IdImpuestoRetencion = retencion.Guardar();
                                    BDHelper.Ejecutar(bdCfg, $@"
                                                    INSERT INTO [dbo].[Impuesto_ImpuestoRetencione]
                                                               ([IdImpuesto]
                                                               ,[IdImpuestoRetencion]
                                                               ,[IdUsuarioServidor])
                                                         VALUES
                                                               ({idImpuesto}
                                                               ,{_IdImpuestoRetencion}
                                                               ,{SesionManager.Usuario.IdUsuarioServidor})
                                            ");
                                }
                            }

                            Tran.Complete();
                        }
                    }
                    catch (Exception ex)
                    {
                        BDManager.log.Error("Ocurrió un problema al tratar de guardar las retenciones", ex);
                        return false;
                    }
                    return true;
                }

                /// <summary>
                /// Follows the same delete-then-relink steps as GuardarRetenciones, this time for
                /// transfer links, saving each transfer with Guardar(false).
                /// </summary>
                public static bool GuardarTraslados(int idImpuesto, List<Clases.ImpuestoTraslado> traslados)
                {
                    try
                    {
                        using (var Tran = BDManager.ObtenerTran(IsolationLevel.ReadUncommitted, 2))
                        {
                            var bdCfg = BDManager.ObtenerBDConfig();

                            BDHelper.Ejecutar(bdCfg, $@" delete from  Impuesto_ImpuestoTraslado where IdImpuesto = {idImpuesto}");

                            if (traslados != null && traslados.Count > 0)
                            {
                                foreach (var traslado in traslados)
                                {
                                    try
                                    {
                                        int _IdImpuestoTraslado = traslado.Guardar(false);
                                        BDHelper.Ejecutar(bdCfg, $@"
                                                    INSERT INTO [dbo].[Impuesto_ImpuestoTraslado]
                                                               ([IdImpuesto]
                                                               ,[IdImpuestoTraslado]
                                                               ,[IdUsuarioServidor])
                                                         VALUES
                                                               ({idImpuesto}
                                                               ,{_IdImpuestoTraslado}
                                                               ,{SesionManager.Usuario.IdUsuarioServidor})
                                            ");
                                    }
                                    catch (Exception)
                                    {
                                        // The inner catch rethrows the exception unchanged, so a
                                        // failing transfer reaches the outer catch and the method
                                        // returns false.
                                        throw;
                                    }
                                }
                            }

                            Tran.Complete();
                        }
                    }
                    catch (Exception ex)
                    {
                        BDManager.log.Error("Ocurrió un problema al tratar de guardar las Traslados", ex);
                        return false;
                    }
                    return true;
                }
            }
        }
    }
}
