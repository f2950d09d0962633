using Newtonsoft.Json;
using NLog;
using QRCoder;
using VELDEVAN.Base;
using VELDEVAN.SQL;
using RENDALORServices.RENDALORAccesoDatos;
using RalnoNex.Clases.CFDI.Catalogos;
using RalnoNex.Clases.OpcionesUtileria;
using RalnoNex.Clases.POCOS;
using RalnoNex.Clases.PorAdmin;
using RalnoNex.Clases.PorEmisor;
using RalnoNex.Clases.Servidor;
using RalnoNex.Clases.Sistema;
using RalnoNex.DAO.Tablas;
using RalnoNex.DAO.Tablas.RENDALORServidor;
using RalnoNex.Enums;
using RalnoNex.Enums.Servicio;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Policy;
using System.Timers;
using System.Transactions;
using WCFClienteRENDALORLib.ServicioRENDALOR;

namespace RalnoNex.DAO
{
    public static partial class BDManager
    {

        #region ServidorComercial

        #region CatLogoRecargaServicio

        public static partial class RENDALORServidor
        {
            public static class CatLogoRecargaServicio
            {
                /// <summary>
                /// Returns true only when the statement affects at least one row. Exceptions are
                /// logged and reported as false.
                /// </summary>
                public static bool Guardar(Clases.Servidor.CatLogoRecargaServicio catLogoRecargaServicio)
                {
                    try
                    {
                        BDConfig bDConfigServidor = BDManager.ObtenerBDConfigServidor();
                        string query = QuerysServidor.CatLogoRecargaServicio.Guardar(catLogoRecargaServicio);
                        int resp = Clases.Sistema.ScriptServidorManager.Ejecutar(query, bDConfigServidor);
                        return resp > 0;
                    }
                    catch (Exception ex)
                    {
                        BDManager.log.Error("error al insertar/modificar el logo", ex);
                    }
                    return false;
                }
                /// <summary>
                /// Returns an empty list, never null, both when no rows match and when the query
                /// fails. The error is only logged.
                /// </summary>
                public static List<Clases.Servidor.CatLogoRecargaServicio> ObtenerLista(bool descartarEliminados, DateTime? fechaActualizacionAPartir, bool ignorarImagen = false)
                {
                    List<Clases.Servidor.CatLogoRecargaServicio> lista = new List<Clases.Servidor.CatLogoRecargaServicio>();
                    try
                    {
                        BDConfig bDConfigServidor = BDManager.ObtenerBDConfigServidor();
                        string query = QuerysServidor.CatLogoRecargaServicio.ObtenerLista(descartarEliminados, fechaActualizacionAPartir, ignorarImagen);
                        DataTable dtResultados = Clases.Sistema.ScriptServidorManager.Consultar(query, bDConfigServidor);
                        if (dtResultados.Rows.Count > 0)
                        {
                            foreach (DataRow fila in dtResultados.Rows)
                            {
                                Clases.Servidor.CatLogoRecargaServicio catLogo = ObtenerLogoPorFila(fila, ignorarImagen);
                                lista.Add(catLogo);
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        BDManager.log.Error("error al insertar/modificar el logo", ex);
                    }
                    return lista;
                }
                private static Clases.Servidor.CatLogoRecargaServicio ObtenerLogoPorFila(DataRow fila, bool ignorarImagen)
                {
                    Clases.Servidor.CatLogoRecargaServicio catLogo = new Clases.Servidor.CatLogoRecargaServicio();
                    catLogo.Id = Convert.ToInt32(fila["id"]);
                    catLogo.FechaActualizacion = Convert.ToDateTime(fila["FechaActualizacion"]);
                    // When ignorarImagen is true, LogoBase64 is left unset, because the query may
                    // not select that column.
                    if (!ignorarImagen)
                    {
                        catLogo.LogoBase64 = fila["LogoBase64"].ToString();
                    }
                    catLogo.Nombre = fila["Nombre"].ToString();
                    catLogo.NombresAplica = fila["NombresAplica"].ToString();
                    // Eliminado is stored as an integer, and only the value 1 counts as deleted.
                    catLogo.Eliminado = Convert.ToInt32(fila["Eliminado"]) == 1;
                    return catLogo;
                }
                /// <summary>
                /// A null or empty id list returns an empty list without a database round trip.
                /// </summary>
                public static List<Clases.Servidor.CatLogoRecargaServicio> ObtenerListaPorIds(List<int> idLogosDescargarImagen, bool descartarEliminados, bool ignorarImagen)
                {
                    List<Clases.Servidor.CatLogoRecargaServicio> lista = new List<Clases.Servidor.CatLogoRecargaServicio>();
                    if (idLogosDescargarImagen != null && idLogosDescargarImagen.Count > 0)
                    {
                        try
                        {
                            BDConfig bDConfigServidor = BDManager.ObtenerBDConfigServidor();
                            string query = QuerysServidor.CatLogoRecargaServicio.ObtenerListaPorIds(idLogosDescargarImagen, descartarEliminados, ignorarImagen);
                            DataTable dtResultados = Clases.Sistema.ScriptServidorManager.Consultar(query, bDConfigServidor);
                            if (dtResultados.Rows.Count > 0)
                            {
                                foreach (DataRow fila in dtResultados.Rows)
                                {
                                    Clases.Servidor.CatLogoRecargaServicio catLogo = ObtenerLogoPorFila(fila, ignorarImagen);
                                    lista.Add(catLogo);
                                }
                            }

                        }
                        catch (Exception ex)
                        {
                            BDManager.log.Error("error al insertar/modificar el logo", ex);
                        }
                    }
                    return lista;
                }
                /// <summary>
                /// Returns true only when at least one row was affected, so an unknown id gives
                /// false.
                /// </summary>
                public static bool Eliminar(int id)
                {
                    try
                    {
                        BDConfig bDConfigServidor = BDManager.ObtenerBDConfigServidor();
                        string query = QuerysServidor.CatLogoRecargaServicio.Eliminar(id);
                        int resp = Clases.Sistema.ScriptServidorManager.Ejecutar(query, bDConfigServidor);
                        return resp > 0;
                    }
                    catch (Exception ex)
                    {
                        BDManager.log.Error("error al eliminar el logo", ex);
                    }
                    return false;
                }
            }
            #endregion


            #region UsuarioServidorModulo

            public static class UsuarioServidorModulo
            {
                /// <summary>
                /// Busca los módulos del usuario servidor por su Id.
                /// </summary>
                /// <param name="idUsuarioServidor">Id del usuario servidor.</param>
                /// <returns>Lista de módulos del usuario.</returns>
                public static Clases.Servidor.UsuarioServidorModulo BuscarPorIdUsuarioServidor(int idUsuarioServidor)
                {
                    try
                    {
                        return CompilacionConsultas.RENDALORServidor.UsuarioServidorModulo.BuscarPorIdUsuarioServidor(BDManager.ObtenerBDConfigServidor(), idUsuarioServidor);
                    }
                    catch (Exception ex)
                    {
                        log.Warn("No se pudieron obtener los módulos del usuario servidor", ex);
                    }

                    return null;
                }
                /// <summary>
                /// Convierte los datos de base de datos en objeto con valores específicos.
                /// </summary>
                /// <param name="usuarioServidorM">Registro del módulo del usuario servidor de la tabla UsuarioModuloSistema.</param>
                /// <returns>Retorna el objeto con valores específicos de entidades.</returns>
                public static Clases.Servidor.UsuarioServidorModulo ObtenerObjetoUsuarioServidorModulo(UsuarioServidorModulos usuarioServidorM)
                {
                    if (usuarioServidorM != null)
                    {
                        return BDHelper.Mapear<Clases.Servidor.UsuarioServidorModulo>(usuarioServidorM, new TupleList<string, Func<string, object>>() {
                            { UsuarioServidorModulos.Columnas.Estatus.NombreEnObjetoNegocio, p => (Enums.Estatus)usuarioServidorM.ObtenerValorCampo<byte>(p) },
                        });
                    }

                    return null;
                }

                #region Usuarios servidor CRUD

                /// <summary>
                /// Busca un usuario servidor por su Guid.
                /// </summary>
                /// <param name="guidUsuario">Guid del usuario.</param>
                /// <returns>Usuario servidor.</returns>
                public static Clases.Servidor.UsuarioServidor BuscarPorGuid(Guid guidUsuario)
                {
                    if (guidUsuario != Guid.Empty)
                    {
                        BDConfig bdConfigService = BDManager.ObtenerBDConfigServidor();
                        var sqlUsuario = CompilacionConsultas.RENDALORServidor.UsuarioServidor.BuscarPorGuid(bdConfigService, guidUsuario);
                        Clases.Servidor.UsuarioServidor usuarioServidor = BDManager.RENDALORServidor.UsuarioServidor.ObtenerObjetoUsuario(sqlUsuario);
                        return usuarioServidor;
                    }

                    return null;
                }

                /// <summary>
                /// Inserts one configuration row for every ParamConfiguracion value, using each
                /// parameter's default, all in one transaction. It does not check for existing
                /// rows, so calling it for a user who already has settings would insert duplicates.
                /// </summary>
                private static void CrearConfiguracion(int idUsuarioServidor)
                {
                    using (TransactionScope ts = BDManager.ObtenerTran(System.Transactions.IsolationLevel.ReadUncommitted, 2))
                    {
                        BDConfig bDConfigServidor = BDManager.ObtenerBDConfig();
                        foreach (var parametro in Utilerias.EnumALista<ParamConfiguracion>())
                        {
                            BDHelper.Ejecutar(bDConfigServidor, $@"

                                        INSERT INTO [dbo].[UsuarioServidorConfiguracion]
                                                   ([Guid]
                                                   ,[IdUsuarioServidor]
                                                   ,[IdParamConfiguracion]
                                                   ,[Valor]
                                                   ,[IdEstatus]
                                                   ,[FechaActualizacion]
                                                   ,[Eliminado]
                                                   ,[Valor2])
                                             VALUES
                                                   ('{Guid.NewGuid()}'
                                                   ,{idUsuarioServidor}
                                                   ,{(byte)parametro.Key}
                                                   ,'{SesionManager.ObtenerValorDefaultParam(parametro.Key, idUsuarioServidor)?.ToString().Replace("'", "''")}'
                                                   ,{(byte)Estatus.Activo}
                                                   ,{BDHelper.FechaSQLActualComillas()}
                                                   ,0
                                                   ,null)
                                    ");
                        }
                        ts.Complete();
                    }
                }
                /// <summary>
                /// Inserts only the ParamConfiguracion values that the user has no row for yet, so
                /// it can be run repeatedly. Parameters added to the enum later get their default
                /// value.
                /// </summary>
                private static void ChecarParametrosConfiguracion(int idUsuarioServidor)
                {
                    // Unlike the other methods here, this one uses ObtenerBDConfig rather than
                    // ObtenerBDConfigServidor.
                    using (TransactionScope ts = BDManager.ObtenerTran(System.Transactions.IsolationLevel.ReadUncommitted, 2))
                    {
                        BDConfig bDConfigServidor = BDManager.ObtenerBDConfig();
                        var parametrosExisten = CompilacionConsultas.RENDALORServidor.Configuracion.ObtenerListaIdParams(bDConfigServidor, idUsuarioServidor).ToList();
                        foreach (var parametro in Utilerias.EnumALista<ParamConfiguracion>())
                        {
                            var existeParam = false;
                            // Linear scan per parameter. The cost is parameters times existing
                            // rows, and the loop does not stop early on a match.
                            foreach (dynamic paramExiste in parametrosExisten)
                            {
                                if ((ParamConfiguracion)paramExiste.IdParamConfiguracion == parametro.Key)
                                {
                                    existeParam = true;
                                }

                            }
                            if (!existeParam)
                            {
                                BDHelper.Ejecutar(bDConfigServidor, $@"

                                        INSERT INTO [dbo].[UsuarioServidorConfiguracion]
                                                   ([Guid]
                                                   ,[IdUsuarioServidor]
                                                   ,[IdParamConfiguracion]
                                                   ,[Valor]
                                                   ,[IdEstatus]
                                                   ,[FechaActualizacion]
                                                   ,[Eliminado]
                                                   ,[Valor2])
                                             VALUES
                                                   ('{Guid.NewGuid()}'
                                                   ,{idUsuarioServidor}
                                                   ,{(byte)parametro.Key}
                                                   ,'{SesionManager.ObtenerValorDefaultParam(parametro.Key, idUsuarioServidor)?.ToString().Replace("'", "''")}'
                                                   ,{(byte)Estatus.Activo}
                                                   ,{BDHelper.FechaSQLActualComillas()}
                                                   ,0
                                                   ,null)
                                    ");
                            }
                        }
                        // All the missing parameters are inserted in one transaction, so a failure
                        // part-way leaves none of them added.
                        ts.Complete();
                    }
                }
                /// <summary>
                /// Busca si existe un nombre de empresa ya registrado. Este nombre puede buscarse excluyendo a un usuario pasado
                /// como parámetro.
                /// </summary>
                /// <param name="idUsuario">Id del usuario que no se va a tomar en cuenta en la busqueda. Si no se desea excluir a ningún
                /// usuario, se le debe pasar un valor 0.</param>
                /// <param name="nombreVerificar">Nombre de la empresa a buscar en el catálogo de usuarios.</param>
                /// <returns>Indica si el nombre existe en usuarios registrados.</returns>
                public static bool ExisteNombre(int idUsuario, string nombreVerificar)
                {
                    BDConfig dbConfigService = BDManager.ObtenerBDConfigServidor();
                    return CompilacionConsultas.RENDALORServidor.UsuarioServidor.ExisteNombreIdUsuarioExistente(dbConfigService, idUsuario, nombreVerificar);
                }
                /// <summary>
                /// Obtiene los timbres restantes de un usuario servidor por cada PAC.
                /// </summary>
                /// <param name="idUsuarioServidor">Id del usuario servidor.</param>
                /// <returns>Lista con los timbres restantes por PAC.</returns>
                public static List<Clases.Servidor.PACTimbresRestantes> ObtenerTimbresRestantes(int idUsuarioServidor)
                {
                    List<Clases.Servidor.PACTimbresRestantes> lista = new List<Clases.Servidor.PACTimbresRestantes>();
                    List<Clases.POCOS.Servidor.UsuarioServidorTimbre> listaUsuarioServidorLocal = CompilacionConsultas.RENDALORServidor.UsuarioServidor.ObtenerTimbresRestantesPorIdUsuarioServidor(BDManager.ObtenerBDConfigServidor(), idUsuarioServidor).ToList();

                    foreach (var c in listaUsuarioServidorLocal)
                    {
                        var ob = new Clases.Servidor.PACTimbresRestantes();
                        ob.PAC = (PAC)c.IdPAC;
                        ob.TimbresRestantes = c.TimbresRestantes;
                        lista.Add(ob);
                    }

                    return lista;
                }

                /// <summary>
                /// Retorna el total de timbres restantes que le quedan a un usuario (todos los pac's)
                /// </summary>
                /// <param name="guidUsuarioServidor">Guid del usuario servidor.</param>
                /// <returns>Total de timbres restantes, 0 si no se pudo obtener.</returns>
                public static double ObtenerTotalTimbresRestantes(string guidUsuarioServidor)
                {
                    try
                    {

                        // The total is read under ReadUncommitted, so it may include uncommitted
                        // changes from other transactions. It is a quick read, not an exact
                        // balance.
                        using (TransactionScope ts = BDManager.ObtenerTran(System.Transactions.IsolationLevel.ReadUncommitted, 5))
                        {
                            var resp = CompilacionConsultas.RENDALORServidor.UsuarioServidor.ObtenerTotalTimbresRestantesPorGuidUsuarioServidor(BDManager.ObtenerBDConfigServidor(), guidUsuarioServidor);
                            ts.Complete();
                            // A null total from the query becomes 0, so 0 means either no credits
                            // left or no data found.
                            return Convert.ToDouble(resp.GetValueOrDefault());
                        }
                    }
                    catch (Exception ex)
                    {
                        // The connection string is logged only after OcultarContraseniasConexion
                        // has processed it.
                        BDManager.log.Warn($"No se pudo obtener el total de timbres restantes del usuario {guidUsuarioServidor}, cadena de conexión='{BDManager.OcultarContraseniasConexion(BDManager.ObtenerConexion(BaseDeDatos.RENDALORServidor))}' (ObtenerTotalTimbresRestantes)", ex);
                        return 0;
                    }
                }
                /// <summary>
                /// Retorna el total de timbres restantes que le quedan a un usuario para un pac específico
                /// </summary>
                /// <param name="guidUsuario">Guid del usuario servidor.</param>
                /// <param name="pAC">PAC del que se consultan los timbres.</param>
                /// <returns>Total de timbres restantes, 0 si no se pudo obtener.</returns>
                public static int ObtenerTotalTimbresRestantesGuidUsuarioIdPac(string guidUsuario, PAC pAC)
                {
                    // Returns 0 both when the query gives no value and when it fails, so callers
                    // cannot tell "none left" from "lookup failed".
                    try
                    {
                        using (TransactionScope ts = BDManager.ObtenerTran(System.Transactions.IsolationLevel.ReadUncommitted, 5))
                        {

                            var resp = CompilacionConsultas.RENDALORServidor.UsuarioServidor.ObtenerTotalTimbresRestantesPorGuidUsuarioIdPac(BDManager.ObtenerBDConfigServidor(), guidUsuario, pAC);
                            ts.Complete();
                            if (resp.HasValue)
                            {
                                return resp.Value;
                            }
                            return 0; ;
                        }
                    }
                    catch (Exception ex)
                    {
                        BDManager.log.Warn($"No se pudo obtener el total de timbres restantes del usuario {guidUsuario}, pac={pAC.ToString()}, cadena de conexión='{BDManager.OcultarContraseniasConexion(BDManager.ObtenerConexion(BaseDeDatos.RENDALORServidor))}' (ObtenerTotalTimbresRestantesGuidUsuarioIdPac)", ex);
                        return 0;
                    }
                }
                /// <summary>
                /// Same query as ObtenerTotalTimbresRestantesGuidUsuarioIdPac but without a
                /// transaction scope, so the read runs under whatever transaction is already
                /// active. Its warning message names the transactional method.
                /// </summary>
                public static int ObtenerTotalTimbresRestantesGuidUsuarioIdPacSinTransaccion(string guidUsuario, PAC pAC)
                {
                    try
                    {
                        log.Info("iniciando transacción de obtencion de timbres restantes...sin transacción 333");
                        log.Info("esta es la conexion:" + BDManager.OcultarContraseniasConexion(BDManager.ObtenerConexion(BaseDeDatos.RENDALORServidor)));
                        var resp = CompilacionConsultas.RENDALORServidor.UsuarioServidor.ObtenerTotalTimbresRestantesPorGuidUsuarioIdPac(BDManager.ObtenerBDConfigServidor(), guidUsuario, pAC);
                        if (resp.HasValue)
                        {
                            log.Info("timbres restantes obtenido..");
                            return resp.Value;
                        }
                        return 0; ;
                    }
                    catch (Exception ex)
                    {
                        BDManager.log.Warn($"No se pudo obtener el total de timbres restantes del usuario {guidUsuario}, pac={pAC.ToString()}, cadena de conexión='{BDManager.OcultarContraseniasConexion(BDManager.ObtenerConexion(BaseDeDatos.RENDALORServidor))}' (ObtenerTotalTimbresRestantesGuidUsuarioIdPac)", ex);
                        return 0;
                    }
                }
                /// <summary>
                /// Busca si existe un correo  ya registrado. Este correo puede buscarse excluyendo a un usuario pasado
                /// como parámetro.
                /// </summary>
                /// <param name="idUsuario">Id del usuario que no se va a tomar en cuenta en la busqueda. Si no se desea excluir a ningún
                /// usuario, se le debe pasar un valor 0.</param>
                /// <param name="correoVerificar">Correo de la empresa a buscar en el catálogo de usuarios.</param>
                /// <returns>Indica si el correo existe en usuarios registrados.</returns>
                public static bool ExisteCorreo(int idUsuario, string correoVerificar)
                {
                    BDConfig dbConfigService = BDManager.ObtenerBDConfigServidor();
                    return CompilacionConsultas.RENDALORServidor.UsuarioServidor.ExisteCorreoIdUsuarioExistente(dbConfigService, idUsuario, correoVerificar);
                }
                #endregion
            }
            #endregion


            #region Nota aviso

            public static class NotaAviso
            {
                public static Clases.Servidor.NotaAviso BuscarPorTipoNotaAviso(TipoNotaAviso tipoNotaAviso)
                {
                    try
                    {
                        return CompilacionConsultas.RENDALORServidor.NotaAviso.BuscarPorTipoNotaAviso(BDManager.ObtenerBDConfigServidor(), tipoNotaAviso);
                    }
                    catch (Exception ex)
                    {
                        log.Warn(ex, "No se pudo obtener la nota de aviso ");
                    }
                    return null;
                }

                /// <summary>
                /// Convierte los datos proporcionados por Base de datos en objeto de tipo Nota de aviso.
                /// </summary>
                /// <param name="notaAvisoM">Registro de base de datos que representa a la nota de aviso.</param>
                /// <returns>Retorna el objeto.</returns>
                public static Clases.Servidor.NotaAviso ObtenerObjetoNotaAviso(RalnoNex.DAO.Tablas.RENDALORServidor.NotaAviso notaAvisoM)
                {
                    if (notaAvisoM != null)
                    {
                        Clases.POCOS.PropiedadesJsonNotaAviso propiedadesJson;
                        string propiedadesJsonStr = notaAvisoM.ObtenerValorCampo<string>("PropiedadesJson");
                        propiedadesJson = null;
                        // PropiedadesJson is deserialized only when present. A null or empty
                        // column leaves the property null. Malformed JSON throws from here.
                        if (propiedadesJsonStr != null && !string.IsNullOrEmpty(propiedadesJsonStr))
                        {
                            propiedadesJson = JsonConvert.DeserializeObject<Clases.POCOS.PropiedadesJsonNotaAviso>(propiedadesJsonStr);
                        }

                        return BDHelper.Mapear<Clases.Servidor.NotaAviso>(notaAvisoM, new TupleList<string, Func<string, object>>() {
                            { NotaAvisoCol.Estatus.NombreEnObjetoNegocio, p => (Enums.Estatus) notaAvisoM.ObtenerValorCampo<byte>(p)  },
                            { NotaAvisoCol.TipoNotaAviso.NombreEnObjetoNegocio, p => (Enums.TipoNotaAviso) notaAvisoM.ObtenerValorCampo<Int16>(p)  },
                            { NotaAvisoCol.PropiedadesJson.NombreEnObjetoNegocio, p => propiedadesJson }, });
                    }

                    return null;
                }
                /// <summary>
                /// Obtiene la lista de notas de aviso de un plugin.
                /// </summary>
                /// <param name="plugin">Plugin del que se obtienen las notas.</param>
                /// <param name="soloActivos">Indica si solo se obtienen las notas activas.</param>
                /// <returns>Lista de notas de aviso, null si no se pudo obtener.</returns>
                public static List<Clases.Servidor.NotaAviso> ObtenerLista(Enums.Plugin plugin, bool soloActivos)
                {
                    try
                    {
                        return CompilacionConsultas.RENDALORServidor.NotaAviso.ObtenerLista(BDManager.ObtenerBDConfigServidor(), plugin, soloActivos);
                    }
                    catch (Exception ex)
                    {
                        log.Warn(ex, "No se pudo obtener la nota de aviso ");
                    }
                    return null;
                }

            }
            #endregion
            #region Evento
            public static partial class Evento
            {
                /// <summary>
                /// Convierte los datos proporcionados por Base de datos en objeto de tipo Evento.
                /// </summary>
                /// <param name="eventoM">Registro de base de datos que representa al evento.</param>
                /// <returns>Retorna el objeto.</returns>
                public static Clases.Servidor.Evento ObtenerObjetoEvento(RalnoNex.DAO.Tablas.RENDALORServidor.Evento eventoM)
                {
                    if (eventoM != null)
                    {
                        return BDHelper.Mapear<Clases.Servidor.Evento>(eventoM, new TupleList<string, Func<string, object>>() {
                            { EventoCol.TipoEvento.NombreEnObjetoNegocio, p => (Enums.TipoEvento) eventoM.ObtenerValorCampo<byte>(p)  },
                            { EventoCol.TipoRecurrencia.NombreEnObjetoNegocio, p => (Enums.TipoRecurrencia) eventoM.ObtenerValorCampo<byte>(p)  },
                            { EventoCol.TipoRegistroReferencia.NombreEnObjetoNegocio, p => (Enums.TipoRegistroReferencia) eventoM.ObtenerValorCampo<Int16>(p)  },});
                    }

                    return null;
                }
                /// <summary>
                /// Returns null when the query fails, and the warning logged mentions a notice, not
                /// an event.
                /// </summary>
                public static List<Clases.Servidor.Evento> ObtenerLista(Guid? guidUsuarioServidor, Enums.TipoEvento tipoEvento, DateTime fechaInicio, DateTime fechaFinal, bool incluirAtendidos = true, bool incluirEliminados = false)
                {
                    try
                    {
                        return CompilacionConsultas.RENDALORServidor.Evento.ObtenerLista(BDManager.ObtenerBDConfigServidor(), guidUsuarioServidor, tipoEvento, fechaInicio, fechaFinal, incluirAtendidos, incluirEliminados);
                    }
                    catch (Exception ex)
                    {
                        log.Warn(ex, "No se pudo obtener la nota de aviso ");
                    }
                    return null;
                }
                /// <summary>
                /// Convierte el objeto de tipo Evento a registro Evento de las tablas de la base de datos.
                /// </summary>
                /// <param name="evento">Evento que representa el objeto a guardar.</param>
                /// <returns>Retorna el id del evento guardado, zero si no se guardó correctamente</returns>
                public static int Guardar(Clases.Servidor.Evento evento)
                {
                    // insertarBD is never set to true here, so a record is loaded only when
                    // evento.Id is non-zero; otherwise a new row is inserted.
                    bool insertarBD = false;
                    try
                    {
                        using (TransactionScope ts = BDManager.ObtenerTran(System.Transactions.IsolationLevel.ReadUncommitted, 2))
                        {
                            BDConfig bDConfigServidor = BDManager.ObtenerBDConfigServidor();
                            bool nuevoRegistro = true;
                            RalnoNex.DAO.Tablas.RENDALORServidor.Evento eventoM = new RalnoNex.DAO.Tablas.RENDALORServidor.Evento();
                            if (evento.Id != 0 || insertarBD)
                            {
                                if (!insertarBD)
                                {
                                    eventoM = BDHelper.BuscarPorId(bDConfigServidor, eventoM, evento.Id);
                                }
                                // If the id is not found in the table, the event is inserted as a
                                // new row. Its given id is then replaced by the one the insert
                                // returns.
                                if (eventoM == null)
                                {
                                    eventoM = new RalnoNex.DAO.Tablas.RENDALORServidor.Evento();
                                }
                                else
                                {
                                    nuevoRegistro = false;
                                    // The id is copied back from the stored row, so the caller's
                                    // object carries the id that is actually stored.
                                    evento.Id = eventoM.ObtenerValorCampo<int>(EventoCol.Id.Nombre);
                                }
                            }

                            BDHelper.EstablecerValoresCampos(evento, eventoM, new TupleList<string, object>() {
                                { EventoCol.TipoEvento.Nombre, (byte)evento.TipoEvento},
                                { EventoCol.TipoRecurrencia.Nombre, (byte)evento.TipoRecurrencia},
                                { EventoCol.TipoRegistroReferencia.Nombre, (Int16)evento.TipoRegistroReferencia},
                                { EventoCol.PropiedadesJsonStr.Nombre, string.IsNullOrEmpty(evento.PropiedadesJsonStr) ? "{}" : evento.PropiedadesJsonStr},
                            });
                            if (nuevoRegistro)
                            {
                                eventoM = BDHelper.Insertar(bDConfigServidor, eventoM);
                            }
                            else
                            {
                                BDHelper.Actualizar(bDConfigServidor, eventoM);
                            }
                            // After an insert, eventoM is the object returned by Insertar, so the
                            // id read here is the newly assigned one. For example, a new event
                            // with Id 0 comes back with the database id.
                            evento.Id = eventoM.ObtenerValorCampo<int>(EventoCol.Id.Nombre);

                            // The scope is completed only after the insert or update succeeds. An
                            // exception skips Complete, the work is rolled back, and the exception
                            // is logged and rethrown to the caller.
                            ts.Complete();
                            return evento.Id;

                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error(ex, "Error al tratar de guardar  el evento ");
                        throw;
                    }
                }
                /// <summary>
                /// Marca un evento como atendido o no atendido, ya sea en todas sus ocurrencias o solo en su fecha.
                /// </summary>
                /// <param name="evento">Evento a marcar.</param>
                /// <param name="todos">Indica si se marcan todas las ocurrencias del evento.</param>
                /// <param name="atendido">Indica si el evento se marca como atendido.</param>
                /// <returns>Indica si la operación se realizó correctamente.</returns>
                public static bool MarcarComoAtendido(Clases.Servidor.Evento evento, bool todos, bool atendido = true)
                {
                    var resp = false;
                    if (todos)
                    {
                        evento.Atendido = atendido;
                        resp = Guardar(evento) > 0;
                        // When unmarking all occurrences, per-date registry rows are removed after
                        // the event is saved. Otherwise dates marked individually would still show
                        // as attended.
                        if (!atendido)
                        {
                            resp = BDManager.RENDALORServidor.EventoRegistro.EliminarRegistrosEvento(evento.Id);
                        }
                    }
                    else
                    {
                        // The per-date record is always saved with Atendido = true, even when
                        // unmarking. When atendido is false, the next step deletes the registry
                        // rows for that date, which include this record.
                        resp = BDManager.RENDALORServidor.EventoRegistro.Guardar(new Clases.Servidor.EventoRegistro() { Atendido = true, Fecha = evento.Fecha.Date, GuidUsuarioServidor = evento.GuidUsuarioServidor, IdEvento = evento.Id, Observaciones = "" }) > 0;
                        if (!atendido)
                        {
                            resp = BDManager.RENDALORServidor.EventoRegistro.EliminarRegistrosEvento(evento.Id, evento.Fecha.Date);
                        }
                    }
                    return resp;
                }

                /// <summary>
                /// Marca un evento como eliminado, ya sea en todas sus ocurrencias o solo en su fecha.
                /// </summary>
                /// <param name="evento">Evento a marcar.</param>
                /// <param name="todos">Indica si se eliminan todas las ocurrencias del evento.</param>
                /// <returns>Indica si la operación se realizó correctamente.</returns>
                public static bool MarcarComoEliminado(Clases.Servidor.Evento evento, bool todos)
                {
                    var resp = false;
                    if (todos)
                    {
                        evento.Eliminado = true;
                        resp = Guardar(evento) > 0;
                    }
                    else
                    {
                        // Only the date part of evento.Fecha is used, so the time of day does not
                        // create separate records for the same day.
                        resp = BDManager.RENDALORServidor.EventoRegistro.Guardar(new Clases.Servidor.EventoRegistro() { Eliminado = true, Fecha = evento.Fecha.Date, GuidUsuarioServidor = evento.GuidUsuarioServidor, IdEvento = evento.Id, Observaciones = "" }) > 0;
                    }
                    return resp;
                }

            }
            #endregion

        }
        #endregion


    }
}
