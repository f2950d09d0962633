/*
 * Data-access helpers for the server database covering a recharge-service logo catalog, per-user
 * server modules, notice notes and events. Most public methods get the server connection settings
 * from BDManager.ObtenerBDConfigServidor and then either build SQL text run through
 * ScriptServidorManager, or call a query in CompilacionConsultas or BDHelper. Most of them catch
 * exceptions, log them and return false, null or an empty list, so callers must check results
 * rather than expect exceptions. Evento.Guardar rethrows instead, and the event-marking methods
 * that call it let that exception through. The ObtenerObjeto* helpers turn raw table records into
 * business objects, casting numeric columns to enums. The marking methods write either to the
 * event itself or to EventoRegistro rows for a single date.
 */
using Newtonsoft.Json;
using NLog;
using QRCoder;
using VELDEVAN.Base;
using RalnoNex.Clases.POCOS;
using RalnoNex.Clases.Servidor;
using RalnoNex.Clases.Sistema;
using RalnoNex.DAO.Tablas;
using RalnoNex.DAO.Tablas.RENDALORServidor;
using RalnoNex.DAO.Tablas.SEFELServidor;
using RalnoNex.Enums;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Policy;
using System.Timers;
using System.Transactions;

namespace RalnoNex.DAO
{
    public static partial class BDManager
    {

        #region ServidorComercial

        #region CatLogoRecargaServicio

        public static partial class SEFELServidor
        {
            /// <summary>
            /// Unlike the other groups here, this class builds its SQL through QuerysServidor and
            /// runs it directly with ScriptServidorManager, and it maps DataRow results by hand.
            /// </summary>
            public static class CatLogoRecargaServicio
            {
                /// <summary>
                /// Returns true only when the statement reports at least one affected row. Zero
                /// rows and an exception both give false, so a caller cannot tell them apart; the
                /// exception only reaches the log.
                /// </summary>
                public static bool Guardar(Clases.Servidor.CatLogoRecargaServicio catLogoRecargaServicio)
                {
                    try
                    {
                        BDConfig bDConfigServidor = BDManager.ObtenerBDConfigServidor();
                        string query = QuerysServidor.CatLogoRecargaServicio.Guardar(catLogoRecargaServicio);
                        int resp = Clases.Sistema.ScriptServidorManager.Ejecutar(query, bDConfigServidor);
                        // For example, an update whose key matches no row returns 0 and so gives
                        // false.
                        return resp > 0;
                    }
                    catch (Exception ex)
                    {
                        BDManager.log.Error("error al insertar/modificar el logo", ex);
                    }
                    return false;
                }
                /// <summary>
                /// Never returns null: with no rows, or on any failure, the caller gets an empty
                /// list. ignorarImagen goes both to the query builder and to the row mapper, so
                /// rows are read without the LogoBase64 column when the image was not requested.
                /// </summary>
                public static List<Clases.Servidor.CatLogoRecargaServicio> ObtenerLista(bool descartarEliminados, DateTime? fechaActualizacionAPartir, bool ignorarImagen = false)
                {
                    List<Clases.Servidor.CatLogoRecargaServicio> lista = new List<Clases.Servidor.CatLogoRecargaServicio>();
                    try
                    {
                        BDConfig bDConfigServidor = BDManager.ObtenerBDConfigServidor();
                        string query = QuerysServidor.CatLogoRecargaServicio.ObtenerLista(descartarEliminados, fechaActualizacionAPartir, ignorarImagen);
                        DataTable dtResultados = Clases.Sistema.ScriptServidorManager.Consultar(query, bDConfigServidor);
                        // If a row fails to map partway through the loop, the catch below returns
                        // the logos added before that row, not an empty list.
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
                /// <summary>
                /// Reads id, FechaActualizacion, Nombre, NombresAplica and Eliminado by column
                /// name, so the query must return those columns. A DBNull in id, FechaActualizacion
                /// or Eliminado makes the Convert call throw, and that exception reaches the
                /// caller's catch.
                /// </summary>
                private static Clases.Servidor.CatLogoRecargaServicio ObtenerLogoPorFila(DataRow fila, bool ignorarImagen)
                {
                    Clases.Servidor.CatLogoRecargaServicio catLogo = new Clases.Servidor.CatLogoRecargaServicio();
                    catLogo.Id = Convert.ToInt32(fila["id"]);
                    catLogo.FechaActualizacion = Convert.ToDateTime(fila["FechaActualizacion"]);
                    // When the image is skipped, LogoBase64 keeps whatever value the constructor
                    // gave it.
                    if (!ignorarImagen)
                    {
                        catLogo.LogoBase64 = fila["LogoBase64"].ToString();
                    }
                    catLogo.Nombre = fila["Nombre"].ToString();
                    catLogo.NombresAplica = fila["NombresAplica"].ToString();
                    // Only the integer 1 counts as deleted: 0, or any other value, maps to false.
                    catLogo.Eliminado = Convert.ToInt32(fila["Eliminado"]) == 1;
                    return catLogo;
                }
                /// <summary>
                /// A null or empty id list returns an empty list without touching the database.
                /// Otherwise it behaves like ObtenerLista, including the partial list when a row
                /// fails to map.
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
                /// Same result rules as Guardar: true only when at least one row was affected,
                /// false on zero rows or a logged exception.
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

            /// <summary>
            /// Thin wrapper over the compiled query for a server user's modules, plus the mapper
            /// that turns a UsuarioServidorModulos record into the business object.
            /// </summary>
            public static class UsuarioServidorModulo
            {
                /// <summary>
                /// Busca los módulos del usuario servidor por su Id.
                /// </summary>
                /// <param name="idUsuarioServidor">Id del usuario servidor.</param>
                /// <returns>Lista de módulos del usuario.</returns>
                public static Clases.Servidor.UsuarioServidorModulo BuscarPorIdUsuarioServidor(int idUsuarioServidor)
                {
                    // Any failure is logged as a warning and becomes null, so callers must
                    // null-check the result.
                    try
                    {
                        return CompilacionConsultas.SEFELServidor.UsuarioServidorModulo.BuscarPorIdUsuarioServidor(BDManager.ObtenerBDConfigServidor(), idUsuarioServidor);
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
                    // Mapear copies the record into the business object. The one override, keyed
                    // by the property name, reads the Estatus column as a byte and casts it to
                    // Enums.Estatus; for example, a stored 1 becomes (Estatus)1. A null record
                    // gives null.
                    if (usuarioServidorM != null)
                    {
                        return BDHelper.Mapear<Clases.Servidor.UsuarioServidorModulo>(usuarioServidorM, new TupleList<string, Func<string, object>>() {
                            { UsuarioServidorModulos.Columnas.Estatus.NombreEnObjetoNegocio, p => (Enums.Estatus)usuarioServidorM.ObtenerValorCampo<byte>(UsuarioServidorModulos.Columnas.Estatus.Nombre) },
                        });
                    }

                    return null;
                }
            }
            #endregion


            #region Nota aviso

            /// <summary>
            /// Lookups of notice notes by type or by plugin, plus the mapper that parses a note's
            /// JSON properties column.
            /// </summary>
            public static class NotaAviso
            {
                /// <summary>
                /// Returns null both on failure and whenever the compiled query itself returns
                /// null.
                /// </summary>
                public static Clases.Servidor.NotaAviso BuscarPorTipoNotaAviso(TipoNotaAviso tipoNotaAviso)
                {
                    try
                    {
                        return CompilacionConsultas.SEFELServidor.NotaAviso.BuscarPorTipoNotaAviso(BDManager.ObtenerBDConfigServidor(), tipoNotaAviso);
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
                        // PropiedadesJson is read as a raw string first. A null or empty value
                        // leaves propiedadesJson null; anything else is deserialized with
                        // Json.NET.
                        string propiedadesJsonStr = notaAvisoM.ObtenerValorCampo<string>("PropiedadesJson");
                        propiedadesJson = null;
                        if (propiedadesJsonStr != null && !string.IsNullOrEmpty(propiedadesJsonStr))
                        {
                            // There is no try here, so malformed JSON throws out of
                            // ObtenerObjetoNotaAviso to whoever is mapping the record.
                            propiedadesJson = JsonConvert.DeserializeObject<Clases.POCOS.PropiedadesJsonNotaAviso>(propiedadesJsonStr);
                        }

                        // Estatus is read as a byte and TipoNotaAviso as an Int16 before each is
                        // cast to its enum. The PropiedadesJson property receives the parsed
                        // object rather than the raw string.
                        return BDHelper.Mapear<Clases.Servidor.NotaAviso>(notaAvisoM, new TupleList<string, Func<string, object>>() {
                            { NotaAvisoCol.Estatus.NombreEnObjetoNegocio, p => (Enums.Estatus) notaAvisoM.ObtenerValorCampo<byte>(NotaAvisoCol.Estatus.Nombre)  },
                            { NotaAvisoCol.TipoNotaAviso.NombreEnObjetoNegocio, p => (Enums.TipoNotaAviso) notaAvisoM.ObtenerValorCampo<Int16>(NotaAvisoCol.TipoNotaAviso.Nombre)  },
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
                    // On failure this returns null rather than an empty list, unlike the logo
                    // lists above.
                    try
                    {
                        return CompilacionConsultas.SEFELServidor.NotaAviso.ObtenerLista(BDManager.ObtenerBDConfigServidor(), plugin, soloActivos);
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
                public static Clases.Servidor.Evento ObtenerObjetoEvento(RalnoNex.DAO.Tablas.SEFELServidor.Evento eventoM)
                {
                    // TipoEvento and TipoRecurrencia are read as bytes and TipoRegistroReferencia
                    // as an Int16. Guardar writes them back with the same widths, so the two lists
                    // must stay in step when a column changes.
                    if (eventoM != null)
                    {
                        return BDHelper.Mapear<Clases.Servidor.Evento>(eventoM, new TupleList<string, Func<string, object>>() {
                            { EventoCol.TipoEvento.NombreEnObjetoNegocio, p => (Enums.TipoEvento) eventoM.ObtenerValorCampo<byte>(EventoCol.TipoEvento.Nombre)  },
                            { EventoCol.TipoRecurrencia.NombreEnObjetoNegocio, p => (Enums.TipoRecurrencia) eventoM.ObtenerValorCampo<byte>(EventoCol.TipoRecurrencia.Nombre)  },
                            { EventoCol.TipoRegistroReferencia.NombreEnObjetoNegocio, p => (Enums.TipoRegistroReferencia) eventoM.ObtenerValorCampo<Int16>(EventoCol.TipoRegistroReferencia.Nombre)  },});
                    }

                    return null;
                }
                /// <summary>
                /// guidUsuarioServidor may be null and is passed through unchanged. By default the
                /// list includes attended events and leaves out deleted ones. Failures are logged
                /// and give null.
                /// </summary>
                public static List<Clases.Servidor.Evento> ObtenerLista(Guid? guidUsuarioServidor, Enums.TipoEvento tipoEvento, DateTime fechaInicio, DateTime fechaFinal, bool incluirAtendidos = true, bool incluirEliminados = false)
                {
                    try
                    {
                        return CompilacionConsultas.SEFELServidor.Evento.ObtenerLista(BDManager.ObtenerBDConfigServidor(), guidUsuarioServidor, tipoEvento, fechaInicio, fechaFinal, incluirAtendidos, incluirEliminados);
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
                    // This flag stays false in the method, so the lookup path below runs only when
                    // evento.Id is nonzero.
                    bool insertarBD = false;
                    try
                    {
                        // The lookup and the insert or update share one TransactionScope at
                        // ReadUncommitted. If anything throws before ts.Complete, disposing the
                        // scope rolls the work back.
                        using (TransactionScope ts = BDManager.ObtenerTran(System.Transactions.IsolationLevel.ReadUncommitted, 2))
                        {
                            BDConfig bDConfigServidor = BDManager.ObtenerBDConfigServidor();
                            bool nuevoRegistro = true;
                            RalnoNex.DAO.Tablas.SEFELServidor.Evento eventoM = new RalnoNex.DAO.Tablas.SEFELServidor.Evento();
                            // Trace: with Id 0 the event is inserted. With Id 15 the row is looked
                            // up; if found it is updated. If no row has id 15, a fresh record is
                            // inserted, and evento.Id is overwritten later with the id read back
                            // from the inserted record.
                            if (evento.Id != 0 || insertarBD)
                            {
                                if (!insertarBD)
                                {
                                    eventoM = BDHelper.BuscarPorId(bDConfigServidor, eventoM, evento.Id);
                                }
                                if (eventoM == null)
                                {
                                    eventoM = new RalnoNex.DAO.Tablas.SEFELServidor.Evento();
                                }
                                else
                                {
                                    nuevoRegistro = false;
                                    evento.Id = eventoM.ObtenerValorCampo<int>(EventoCol.Id.Nombre);
                                }
                            }

                            // Copies the business properties onto the record, with overrides that
                            // store the enums as byte or Int16. An empty or null
                            // PropiedadesJsonStr is stored as "{}".
                            BDHelper.EstablecerValoresCampos(evento, eventoM, new TupleList<string, object>() {
                                { EventoCol.TipoEvento.Nombre, (byte)evento.TipoEvento},
                                { EventoCol.TipoRecurrencia.Nombre, (byte)evento.TipoRecurrencia},
                                { EventoCol.TipoRegistroReferencia.Nombre, (Int16)evento.TipoRegistroReferencia},
                                { EventoCol.PropiedadesJsonStr.Nombre, string.IsNullOrEmpty(evento.PropiedadesJsonStr) ? "{}" : evento.PropiedadesJsonStr},
                            });
                            if (nuevoRegistro)
                            {
                                // Insertar returns the stored record, and the generated id is read
                                // from it on the next step.
                                eventoM = BDHelper.Insertar(bDConfigServidor, eventoM);
                            }
                            else
                            {
                                BDHelper.Actualizar(bDConfigServidor, eventoM);
                            }
                            // Both paths write the id back into evento, so the caller's object
                            // carries the database id after saving.
                            evento.Id = eventoM.ObtenerValorCampo<int>(EventoCol.Id.Nombre);

                            ts.Complete();
                            return evento.Id;

                        }
                    }
                    catch (Exception ex)
                    {
                        // Unlike the other methods in this file, this one rethrows after logging,
                        // so MarcarComoAtendido and MarcarComoEliminado pass any save failure on
                        // to their callers.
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
                        if (!atendido)
                        {
                            resp = BDManager.SEFELServidor.EventoRegistro.EliminarRegistrosEvento(evento.Id);
                        }
                    }
                    else
                    {
                        // Only the date part of evento.Fecha is stored, so the register is tied to
                        // a calendar day whatever the time of the occurrence.
                        resp = BDManager.SEFELServidor.EventoRegistro.Guardar(new Clases.Servidor.EventoRegistro() { Atendido = true, Fecha = evento.Fecha.Date, GuidUsuarioServidor = evento.GuidUsuarioServidor, IdEvento = evento.Id, Observaciones = "" }) > 0;
                        if (!atendido)
                        {
                            resp = BDManager.SEFELServidor.EventoRegistro.EliminarRegistrosEvento(evento.Id, evento.Fecha.Date);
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
                        resp = BDManager.SEFELServidor.EventoRegistro.Guardar(new Clases.Servidor.EventoRegistro() { Eliminado = true, Fecha = evento.Fecha.Date, GuidUsuarioServidor = evento.GuidUsuarioServidor, IdEvento = evento.Id, Observaciones = "" }) > 0;
                    }
                    return resp;
                }

                /// <summary>
                /// Marca como atendidos o no atendidos los registros de las fechas siguientes a la del evento, sin tocar el
                /// evento principal.
                /// </summary>
                /// <param name="evento">Evento del que se marcan las fechas siguientes.</param>
                /// <param name="atendido">Indica si se marcan como atendidos.</param>
                /// <returns>Indica si la operación se realizó correctamente.</returns>
                public static bool MarcarAtendidosSiguientesMenosPrincipal(Clases.Servidor.Evento evento, bool atendido)
                {
                    // A parameterized update over EventoRegistro rows of this event dated strictly
                    // after the event's date. For an event on day 10, rows for days 11 and 12
                    // change but day 10 and the Evento row do not. The method returns true even
                    // when no rows matched; only an exception gives false.
                    try
                    {
                        Clases.Sistema.ScriptServidorManager.Ejecutar(" update EventoRegistro set Atendido = @Atendido where IdEvento = @IdEvento and Fecha > @Fecha ",
                            BDManager.ObtenerBDConfigServidor(), new { Atendido = atendido, IdEvento = evento.Id, Fecha = evento.Fecha.Date });
                        return true;
                    }
                    catch (Exception ex)
                    {
                        log.Warn(ex, "No se pudieron marcar los registros siguientes del evento ");
                        return false;
                    }
                }

            }
            #endregion

        }
        #endregion


    }
}
