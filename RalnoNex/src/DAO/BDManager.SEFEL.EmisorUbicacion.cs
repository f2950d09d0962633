/*
 * Saves a row linking an emisor to a location inside its own transaction and returns the row's Id.
 * A new object with Id 0 is inserted with its Guid. Otherwise the row is looked up by Id, or by
 * Guid when synchronizing, and updated if found or inserted if not. The location is saved first so
 * its Id can be written next to the emisor's Id.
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
            public static partial class EmisorUbicacion
            {
                /// <summary>
                /// Any exception, including a failed location save, is logged and rethrown before
                /// Complete is reached, so the transaction is left uncompleted.
                /// </summary>
                public static int Guardar(Clases.Sistema.EmisorUbicacion EmisorUbicacion, bool esSincronizacion = false)
                {
                    try
                    {
                        using (var Tran = BDManager.ObtenerTran(IsolationLevel.ReadUncommitted, 2))
                        {
                            var bdCfg = BDManager.ObtenerBDConfig();

                            bool esInsercion = true;
                            var EmisorUbicaciones = new DAO.Tablas.RENDALOR.EmisorUbicaciones();
                            if (EmisorUbicacion.Id == 0 && !esSincronizacion)
                            {
                                EmisorUbicaciones.EstablecerValorCampo("Guid", EmisorUbicacion.Guid);
                            }
                            else
                            {
                                if (!esSincronizacion)
                                    EmisorUbicaciones = BDHelper.BuscarPorId<DAO.Tablas.RENDALOR.EmisorUbicaciones>(bdCfg, EmisorUbicaciones, EmisorUbicacion.Id);
                                else
                                    EmisorUbicaciones = BDHelper.BuscarPorGuid<DAO.Tablas.RENDALOR.EmisorUbicaciones>(bdCfg, EmisorUbicaciones, EmisorUbicacion.Guid);

                                // When a row is found, its stored Id replaces the object's Id, so
                                // a synchronized link keeps the local row's Id.
                                if (EmisorUbicaciones == null)
                                {
                                    EmisorUbicaciones = new DAO.Tablas.RENDALOR.EmisorUbicaciones();
                                }
                                else
                                {
                                    esInsercion = false;
                                    EmisorUbicacion.Id = EmisorUbicaciones.ObtenerValorCampo<int>("Id");
                                }
                                EmisorUbicaciones.EstablecerValorCampo("Guid", EmisorUbicacion.Guid);
                            }
                            // Ubicacion.Guardar(false) must return a positive Id or the save
                            // aborts. The emisor is not saved here, so Emisor.Id must already be
                            // set by the caller.
                            if (EmisorUbicacion.Ubicacion.Guardar(false) <= 0)
                            {
                                throw new Exception("Ocurrió un problema al tratar de guardar la ubicación del (EmisorUbicaciones)");
                            }
                            //Guardar campos por tabla
                            BDHelper.EstablecerValoresCampos(EmisorUbicacion, EmisorUbicaciones,
                                new TupleList<string, object>
                                {
                                    { "IdEmisor", EmisorUbicacion.Emisor.Id },
                                    { "IdUbicacion", EmisorUbicacion.Ubicacion.Id },
                                    { "IdUsuarioServidor", SesionManager.Usuario.IdUsuarioServidor }
                                });
                            // Insertar's result replaces the row so the generated Id can be read
                            // back below.
                            if (esInsercion)
                                EmisorUbicaciones = BDHelper.Insertar(bdCfg, EmisorUbicaciones);
                            else
                                BDHelper.Actualizar(bdCfg, EmisorUbicaciones, null, null, true);

                            EmisorUbicacion.Id = EmisorUbicaciones.ObtenerValorCampo<int>("Id");

                            Tran.Complete();

                            return EmisorUbicacion.Id;
                        }
                    }
                    catch (Exception ex)
                    {
                        BDManager.log.Error("Error al tratar de guardar elEmisorUbicacion", ex);
                        throw;
                    }
                }
            }
        }
    }
}
