using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using RalnoNex.Clases.POCOS;
using RalnoNex.Clases.Servidor;
using RalnoNex.Enums;
using static RalnoNex.Clases.Sistema.Utilerias;

namespace RalnoNex.Clases.Sistema
{
    /// <summary>
    /// Filters the server's notice list down to those this user should see, fills in their links
    /// and hands them to a callback, all from a background timer.
    /// </summary>
    public static class NotaAvisoManager
    {
        private static readonly NLog.Logger log = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Held in a static field so the timer stays referenced and is built once per process; once
        /// it exists, later calls change nothing and their arguments are not used.
        /// </summary>
        static Timer timerNotasAvisos;
        /// <summary>
        /// Checked at the start of each tick; a tick that finds it set does nothing.
        /// </summary>
        private static bool procesandoNotaAvisos = false;

        public static void InicializarTimerNotaAvisos(int idUsuarioServidor, Plugin pluginAplica, bool esSefelite, int diasRestantes,Action<List<NotaAviso>> onUrlNotaAplicaEvt)
        {

            // Runs off the caller's thread, so this method returns before the timer exists.
            Task.Run(async () =>
            {

                PropiedadesJsonUsuarioServidor props = null;
                #region Timer

                if (timerNotasAvisos == null)
                {
                    timerNotasAvisos = new Timer((cb) =>
                    {
                        if(!procesandoNotaAvisos && Red.ExisteConexionAInternet())
                        {
                            procesandoNotaAvisos = true;
                            // Starts from every notice for the plugin; each block below removes
                            // one notice type unless all of its conditions hold.
                            List<NotaAviso> lstNotaAviso = NotaAviso.ObtenerLista(pluginAplica, true);
                            // Fetched only when a block needs them and at most once per tick, then
                            // shared between the blocks.
                            int? conta, contaRegistroTimbre, contaTimbreMen;
                            conta = contaRegistroTimbre = contaTimbreMen = null;
                            try
                            {
                                if (Red.ExisteConexionAInternet())
                                {
                                    bool ignorar = false;
                                    RalnoNex.Clases.Servidor.UsuarioServidor usuSrv = RalnoNex.Clases.Servidor.UsuarioServidor.BuscarPorId(idUsuarioServidor);
                                    props = RalnoNex.Clases.Servidor.UsuarioServidor.ObtenerPropiedadesJson(idUsuarioServidor);
                                    if (usuSrv != null && props != null )
                                    {
                                        // Both lists must exist so the Any checks below cannot
                                        // throw on null.
                                        if(props.TipoNotaAvisosIgnorados == null)
                                        {
                                            props.TipoNotaAvisosIgnorados = new List<int>();
                                        }
                                        if (props.GuidsNotaAvisosIgnorados == null)
                                        {
                                            props.GuidsNotaAvisosIgnorados = new List<Guid>();
                                        }
                                            if (esSefelite)
                                        {
                                            ignorar = true;
                                        }
                                        // The expiring-licence notice stays only when esSefelite
                                        // is false, 1 to 5 days remain, type 1 is not in the
                                        // user's ignored types and the activation count is 2 or
                                        // less. Example: 3 days and conta 2 keep it; conta 3
                                        // removes it.
                                        if (!ignorar && diasRestantes > 0 && diasRestantes <= 5)
                                        {                                            
                                            if(props != null)
                                            {
                                                if (props.TipoNotaAvisosIgnorados.Any(item => item == 1))
                                                {
                                                    ignorar = true;
                                                }
                                            }
                                            if (!ignorar)
                                            {
                                                conta = conta ?? RalnoNex.Clases.Servidor.Activacion.ObtenerConta(idUsuarioServidor, pluginAplica);
                                                if (conta > 2)
                                                {
                                                    ignorar = true;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            ignorar = true;
                                        }
                                        if (ignorar)
                                        {
                                            lstNotaAviso.RemoveAll(item => item.TipoNotaAviso == TipoNotaAviso.LicenciaPorCaducar);
                                        }                                                                              
                                    
                                        ignorar = false;
                                        if (esSefelite)
                                        {
                                            ignorar = true;
                                        }
                                        // The expired-licence notice follows the same rules, but
                                        // for 0 or fewer days left and ignored type 2.
                                        if (!ignorar && diasRestantes <= 0)
                                        {
                                            if (props != null)
                                            {
                                                if (props.TipoNotaAvisosIgnorados.Any(item => item == 2))
                                                {
                                                    ignorar = true;
                                                }
                                            }
                                            if (!ignorar)
                                            {
                                                conta = conta ?? RalnoNex.Clases.Servidor.Activacion.ObtenerConta(idUsuarioServidor, pluginAplica);
                                                if (conta > 2)
                                                {
                                                    ignorar = true;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            ignorar = true;
                                        }
                                        if (ignorar)
                                        {
                                            lstNotaAviso.RemoveAll(item => item.TipoNotaAviso == TipoNotaAviso.LicenciaCaducado);
                                        }

                                        // The low-stamps notice applies only to esSefelite or
                                        // ManejaTimbrado users. It stays when 1 to 5 stamps
                                        // remain, type 3 is not ignored and the stamp registration
                                        // count is 2 or less. Example: 4 left keeps it; 0 or 6
                                        // removes it.
                                        ignorar = false;
                                        if (props != null)
                                        {
                                            if (esSefelite || usuSrv.ManejaTimbrado)
                                            {
                                                if (props != null)
                                                {
                                                    if (props.TipoNotaAvisosIgnorados.Any(item => item == (int)TipoNotaAviso.TimbresPorAgotar))
                                                    {
                                                        ignorar = true;
                                                    }
                                                }
                                                if (!ignorar)
                                                {
                                                    contaTimbreMen = contaTimbreMen ?? Convert.ToInt32(RalnoNex.Clases.Servidor.UsuarioServidor.ObtenerTimbresRestantesPorGuidUsuarioServidor(usuSrv.Guid.ToString()));
                                                    if (contaTimbreMen <= 0 || contaTimbreMen > 5)
                                                    {
                                                        ignorar = true;
                                                    }
                                                    if (!ignorar)
                                                    {
                                                        contaRegistroTimbre = contaRegistroTimbre ?? RalnoNex.Clases.Servidor.RegistroTimbre.ObtenerConta(idUsuarioServidor);
                                                        if (contaRegistroTimbre > 2)
                                                        {
                                                            ignorar = true;
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                ignorar = true;
                                            }
                                        }
                                        else
                                        {
                                            ignorar = true;
                                        }
                                        
                                        if (ignorar)
                                        {
                                            lstNotaAviso.RemoveAll(item => item.TipoNotaAviso == TipoNotaAviso.TimbresPorAgotar);
                                        }

                                        // The stamps-used-up notice has the same gate, but stays
                                        // only when 0 or fewer stamps remain and type 4 is not
                                        // ignored.
                                        ignorar = false;
                                        if (props != null)
                                        {
                                            if (esSefelite || usuSrv.ManejaTimbrado)
                                            {
                                                if (props != null)
                                                {
                                                    if (props.TipoNotaAvisosIgnorados.Any(item => item == (int)TipoNotaAviso.TimbresAgotados))
                                                    {
                                                        ignorar = true;
                                                    }
                                                }
                                                if (!ignorar)
                                                {
                                                    contaTimbreMen = contaTimbreMen ?? Convert.ToInt32(RalnoNex.Clases.Servidor.UsuarioServidor.ObtenerTimbresRestantesPorGuidUsuarioServidor(usuSrv.Guid.ToString()));
                                                    if (contaTimbreMen > 0)
                                                    {
                                                        ignorar = true;
                                                    }
                                                    if (!ignorar)
                                                    {
                                                        contaRegistroTimbre = contaRegistroTimbre ?? RalnoNex.Clases.Servidor.RegistroTimbre.ObtenerConta(idUsuarioServidor);
                                                        if (contaRegistroTimbre > 2)
                                                        {
                                                            ignorar = true;
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                ignorar = true;
                                            }
                                        }
                                        else
                                        {
                                            ignorar = true;
                                        }

                                        if (ignorar)
                                        {
                                            lstNotaAviso.RemoveAll(item => item.TipoNotaAviso == TipoNotaAviso.TimbresAgotados);
                                        }

                                        // ignorar starts true here, so informative notices are
                                        // removed whatever esSefelite is.
                                        ignorar = true;
                                        if (esSefelite)
                                        {
                                            ignorar = true;
                                        }
                                        if (ignorar)
                                        {
                                            lstNotaAviso.RemoveAll(item => item.TipoNotaAviso == TipoNotaAviso.NOTA_AVISO_INFORMATIVA);
                                        }

                                        // WooCommerce update notices are always removed.
                                        ignorar = true;
                                        if (ignorar)
                                        {
                                            lstNotaAviso.RemoveAll(item => item.TipoNotaAviso == TipoNotaAviso.NOTA_ACTUALIZACION_WOO_COMMERCE);
                                        }

                                        // General-information notices are always removed as well.
                                        ignorar = true;
                                        if (esSefelite)
                                        {
                                            ignorar = true;
                                        }
                                        if (ignorar)
                                        {
                                            lstNotaAviso.RemoveAll(item => item.TipoNotaAviso == TipoNotaAviso.NOTA_INFORMACION_GENERAL);
                                        }                                        

                                        // Stops the timer. Once a tick gets this far no further
                                        // ticks run, so notices are handed on at most once per
                                        // process.
                                        timerNotasAvisos.Change(Timeout.Infinite, Timeout.Infinite);
                                        
                                        procesandoNotaAvisos = false;
                                        if (lstNotaAviso != null && lstNotaAviso.Count > 0)
                                        {
                                            foreach(var noti in lstNotaAviso)
                                            {
                                                // Notices meant for another plugin, or whose Guid
                                                // the user chose to ignore, are marked ELIMINADO but
                                                // stay in the list that is passed on.
                                                if (!noti.PropiedadesJson.IdPluginAplica.Any(item => item == (int)pluginAplica))
                                                {
                                                    noti.Estatus = Estatus.Oculto;
                                                    continue;
                                                }
                                                if (props.GuidsNotaAvisosIgnorados.Any(item => item == noti.Guid))
                                                {
                                                    noti.Estatus = Estatus.Oculto;
                                                    continue;
                                                }      
                                                // Fills the link placeholders with the plugin id as
                                                // a number, the server user's Guid and the encrypted
                                                // config string for sucursal 0.
                                                noti.Url = noti.Url.Replace("{IdPluginActual}", ((int)pluginAplica).ToString());
                                                noti.Url = noti.Url.Replace("{GuidUsuarioServidor}", usuSrv.Guid.ToString());
                                                string configUsrSrvSucursal = UtileriasCore.ObtenerConfigUsrSrvSucEncriptado(idUsuarioServidor, 0);
                                                noti.Url =noti.Url.Replace("{configUsrSrvSucursal}", configUsrSrvSucursal);

                                            }
                                            // Called on the timer thread, not the UI thread. It
                                            // runs only when at least one notice is left, counting
                                            // those marked ELIMINADO.
                                            onUrlNotaAplicaEvt(lstNotaAviso);
                                        }

                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Failures are logged as warnings and not rethrown, since an
                                // unhandled exception in a timer callback would end the process.
                                log.Warn(ex, "Problema al determinar si existe nuevo pedido pagado 1");
                            }
                            finally
                            {
                                procesandoNotaAvisos = false;
                            }
                        }

                    });
                    // Ticks every 5 s under a debugger and every 35 s otherwise, and the first
                    // tick comes after the same delay.
                    if (Debugger.IsAttached)
                    {
                        timerNotasAvisos.Change(TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(5));
                    }
                    else
                    {
                        timerNotasAvisos.Change(TimeSpan.FromSeconds(35), TimeSpan.FromSeconds(35));
                    }
                }
                #endregion
            });

        }

    }
}
