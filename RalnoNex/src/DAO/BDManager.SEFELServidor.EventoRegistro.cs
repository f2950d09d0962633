using RalnoNex.Clases.Sistema;
using System;
using System.Transactions;
using VELDEVAN.Base;

namespace RalnoNex.DAO
{
    public static partial class BDManager
    {
        public static partial class SEFELServidor
        {
            /// <summary>
            /// Registros por fecha (atendido/eliminado) de los eventos
            /// </summary>
            public static class EventoRegistro
            {
                /// <summary>
                /// Guarda el registro del evento: lo inserta si su Id es 0, si no lo actualiza.
                /// </summary>
                /// <param name="eventoRegistro">Registro a guardar</param>
                /// <returns>Id del registro guardado</returns>
                public static int Guardar(Clases.Servidor.EventoRegistro eventoRegistro)
                {
                    try
                    {
                        using (TransactionScope ts = BDManager.ObtenerTran(System.Transactions.IsolationLevel.ReadUncommitted, 2))
                        {
                            BDConfig bDConfigServidor = BDManager.ObtenerBDConfigServidor();
                            var eventoRegistroM = BDHelper.EstablecerValoresCampos(eventoRegistro, new Tablas.RENDALORServidor.EventoRegistro());

                            if (eventoRegistro.Id == 0)
                            {
                                eventoRegistroM = BDHelper.Insertar(bDConfigServidor, eventoRegistroM);
                            }
                            else
                            {
                                BDHelper.Actualizar(bDConfigServidor, eventoRegistroM);
                            }

                            eventoRegistro.Id = eventoRegistroM.ObtenerValorCampo<int>("Id");
                            ts.Complete();
                            return eventoRegistro.Id;
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error(ex, "Error al tratar de guardar el registro del evento ");
                        throw;
                    }
                }

                /// <summary>
                /// Elimina los registros del evento; si se da la fecha, solo los de esa fecha.
                /// </summary>
                /// <param name="idEvento">Id del evento</param>
                /// <param name="fecha">Fecha de los registros a eliminar, null para todos</param>
                /// <returns>Indica si se ejecutó la eliminación</returns>
                public static bool EliminarRegistrosEvento(int idEvento, DateTime? fecha = null)
                {
                    try
                    {
                        string query = " delete from EventoRegistro where IdEvento = @IdEvento ";
                        if (fecha.HasValue)
                        {
                            query += " and Fecha = @Fecha ";
                        }

                        ScriptServidorManager.Ejecutar(query, BDManager.ObtenerBDConfigServidor(), new { IdEvento = idEvento, Fecha = fecha ?? MinFechaBD });
                        return true;
                    }
                    catch (Exception ex)
                    {
                        log.Warn(ex, "No se pudieron eliminar los registros del evento ");
                        return false;
                    }
                }
            }
        }
    }
}
