/*
 * Saves one tax transfer row in its own transaction. A new object with Id 0 is inserted with its
 * Guid. Otherwise the row is looked up by Id, or by Guid when synchronizing, and updated if found
 * or inserted if not. Status and tax type are written as bytes along with the server user id, and
 * the resulting Id is stored on the object and returned.
 */
using System;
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
            public static class ImpuestoTraslado
            {
                /// <summary>
                /// Any exception is logged and rethrown, so Complete is never reached on failure.
                /// </summary>
                public static int Guardar(Clases.ImpuestoTraslado ImpuestoTraslado, bool esSincronizacion = false)
                {
                    try
                    {
                        using (var Tran = BDManager.ObtenerTran(IsolationLevel.ReadUncommitted, 2))
                        {
                            var bdCfg = BDManager.ObtenerBDConfig();

                            bool esInsercion = true;
                            var dImpuestoTraslado = new DAO.Tablas.RENDALOR.ImpuestoTraslado();
                            if (ImpuestoTraslado.Id == 0 && !esSincronizacion)
                            {
                                dImpuestoTraslado.EstablecerValorCampo("Guid", ImpuestoTraslado.Guid);
                            }
                            else
                            {
                                if (!esSincronizacion)
                                    dImpuestoTraslado = BDHelper.BuscarPorId<DAO.Tablas.RENDALOR.ImpuestoTraslado>(bdCfg, dImpuestoTraslado, ImpuestoTraslado.Id);
                                else
                                    dImpuestoTraslado = BDHelper.BuscarPorGuid<DAO.Tablas.RENDALOR.ImpuestoTraslado>(bdCfg, dImpuestoTraslado, ImpuestoTraslado.Guid);

                                // A match turns the save into an update and adopts the stored Id;
                                // no match starts a fresh row that is then inserted.
                                if (dImpuestoTraslado == null)
                                {
                                    dImpuestoTraslado = new DAO.Tablas.RENDALOR.ImpuestoTraslado();
                                }
                                else
                                {
                                    esInsercion = false;
                                    ImpuestoTraslado.Id = dImpuestoTraslado.ObtenerValorCampo<int>("Id");
                                }
                                dImpuestoTraslado.EstablecerValorCampo("Guid", ImpuestoTraslado.Guid);
                            }
                            //Guardar campos por tabla
                            BDHelper.EstablecerValoresCampos(ImpuestoTraslado, dImpuestoTraslado,
                                new TupleList<string, object>
                                {
                                    { "IdEstatus", (byte)ImpuestoTraslado.Estatus },
                                    { "IdTipoImpuesto", (byte)ImpuestoTraslado.TipoImpuesto },
                                    { "IdUsuarioServidor", SesionManager.Usuario.IdUsuarioServidor }
                                });
                            // Insertar's result replaces the row because it carries the generated
                            // Id; an update keeps the row already loaded.
                            if (esInsercion)
                                dImpuestoTraslado = BDHelper.Insertar(bdCfg, dImpuestoTraslado);
                            else
                                BDHelper.Actualizar(bdCfg, dImpuestoTraslado, null, null, true);

                            ImpuestoTraslado.Id = dImpuestoTraslado.ObtenerValorCampo<int>("Id");

                            Tran.Complete();

                            return ImpuestoTraslado.Id;
                        }
                    }
                    catch (Exception ex)
                    {
                        BDManager.log.Error("Error al tratar de guardar la ImpuestoTraslado", ex);
                        throw;
                    }
                }
            }
        }
    }
}
