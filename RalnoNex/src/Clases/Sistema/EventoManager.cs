/*
 * Expands stored events into dated occurrences for a date range, and passes saves and status
 * changes to the server data layer. ObtenerEventos loads the events once and keeps non-recurring
 * ones as they are. It hands each daily, weekly, monthly or yearly event to its own generator,
 * which clones the event once per occurrence and sets that copy's Fecha and Atendido. The merged
 * list is then trimmed to the requested days and, on request, stripped of attended or deleted
 * items.
 */
using RalnoNex.Clases.Servidor;
using RalnoNex.DAO;
using RalnoNex.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalnoNex.Clases.Sistema
{
    public static class EventoManager
    {
        /// <summary>
        /// Returns an empty list when the data layer yields null or no events. The include flags go
        /// to the query and are applied again after expansion, because the generators recompute
        /// Atendido on each copy.
        /// </summary>
        public static List<Evento> ObtenerEventos(Guid? guidUsuarioServidor, TipoEvento tipoEvento, DateTime fechaInicio, DateTime fechaFinal, bool incluirAtendidos = true, bool incluirEliminados = false)
        {
            List<Evento> lista = new List<Evento>();

            List<Evento> eventos = BDManager.SEFELServidor.Evento.ObtenerLista(guidUsuarioServidor, tipoEvento, fechaInicio, fechaFinal, incluirAtendidos, incluirEliminados);
            if (eventos != null && eventos.Count > 0)
            {
                //Eventos unicos
                lista.AddRange(eventos.Where(item => item.TipoRecurrencia == Enums.TipoRecurrencia.Ninguno));

                List<Evento> eventosDiario = eventos.Where(item => item.TipoRecurrencia == Enums.TipoRecurrencia.Diario).ToList();
                if (eventosDiario.Count > 0)
                {
                    foreach (Evento evt in eventosDiario)
                    {
                        var lstDiario = ObtenerEventosRecurrentesDiarios(evt, fechaInicio, fechaFinal);
                        lista.AddRange(lstDiario);
                    }
                }
                List<Evento> eventosSemanal = eventos.Where(item => item.TipoRecurrencia == Enums.TipoRecurrencia.Semanal).ToList();
                if (eventosSemanal.Count > 0)
                {
                    foreach (Evento evt in eventosSemanal)
                    {
                        var lstSemanal = ObtenerEventosRecurrentesSemanales(evt, fechaInicio, fechaFinal);
                        lista.AddRange(lstSemanal);
                    }
                }
                List<Evento> eventosMensual = eventos.Where(item => item.TipoRecurrencia == Enums.TipoRecurrencia.Mensual)
                    .ToList();
                if (eventosMensual.Count > 0)
                {
                    foreach (Evento evt in eventosMensual)
                    {
                        var lstMensual = ObtenerEventosRecurrentesMensuales(evt, fechaInicio, fechaFinal);
                        lista.AddRange(lstMensual);
                    }
                }
                List<Evento> eventosAnual = eventos.Where(item => item.TipoRecurrencia == Enums.TipoRecurrencia.Anual)
                    .ToList();
                if (eventosAnual.Count > 0)
                {
                    foreach (Evento evt in eventosAnual)
                    {
                        var lstAnual = ObtenerEventosRecurrentesAnuales(evt, fechaInicio, fechaFinal);
                        lista.AddRange(lstAnual);
                    }
                }
                // Weekly, monthly and yearly generators start at the event's own date, so they can
                // emit occurrences before fechaInicio. This date-only comparison ignores time of
                // day and drops those occurrences, along with any unique event outside the range.
                lista = lista.Where(item => item.Fecha.Date >= fechaInicio.Date && item.Fecha.Date <= fechaFinal.Date).ToList();
                if (!incluirAtendidos)
                {
                    // An item is kept only when both Atendido and AtendidoHoy are false.
                    lista = lista.Where(item => item.Atendido == false && item.AtendidoHoy == false).ToList();
                }
                if (!incluirEliminados)
                {
                    lista = lista.Where(item => item.Eliminado == false).ToList();
                }
            }
            return lista;
        }

        /// <summary>
        /// Steps year by year from FechaInicio up to fechaFinal and emits a copy for each year not
        /// past FechaFinal. A copy counts as attended when any entry in Registros falls in the same
        /// calendar year.
        /// </summary>
        private static List<Evento> ObtenerEventosRecurrentesAnuales(Evento evtAnual, DateTime fechaInicio, DateTime fechaFinal)
        {
            List<Evento> lista = new List<Evento>();
            DateTime fechaEvento = evtAnual.FechaInicio;
            while (fechaEvento.Date <= fechaFinal.Date)
            {
                if (evtAnual.FechaInicio.Year <= fechaEvento.Year && evtAnual.FechaFinal.Date >= fechaEvento.Date)
                {
                    Evento evtAnioNuevo = evtAnual.Clonar();
                    evtAnioNuevo.Fecha = fechaEvento;
                    evtAnioNuevo.Atendido = evtAnual.Registros.Any(item => item.Fecha.Year == evtAnioNuevo.Fecha.Year);
                    lista.Add(evtAnioNuevo);
                }
                // The day is re-read from FechaInicio on every step and clamped to the month's
                // length, while the month is carried over unchanged. A start on the 29th of
                // February therefore gives the 28th in common years and the 29th again in the next
                // leap year.
                int dia = evtAnual.FechaInicio.Day;
                int mes = fechaEvento.Month;
                fechaEvento = new DateTime(fechaEvento.Year + 1, mes, Math.Min(dia, DateTime.DaysInMonth(fechaEvento.Year + 1, mes)));
            }
            return lista;
        }

        /// <summary>
        /// Steps month by month from the event's Fecha, not FechaInicio, and emits copies dated
        /// between FechaInicio and FechaFinal. Attendance matches any registro in the same year and
        /// month.
        /// </summary>
        private static List<Evento> ObtenerEventosRecurrentesMensuales(Evento evtMensual, DateTime fechaInicio, DateTime fechaFinal)
        {
            List<Evento> lista = new List<Evento>();
            DateTime fechaEvento = evtMensual.Fecha;
            while (fechaEvento.Date <= fechaFinal.Date)
            {
                if (evtMensual.FechaInicio.Date <= fechaEvento.Date)
                {
                    if (evtMensual.FechaFinal.Date >= fechaEvento.Date)
                    {
                        Evento evtMesNuevo = evtMensual.Clonar();
                        evtMesNuevo.Fecha = fechaEvento.Date;
                        evtMesNuevo.Atendido = evtMensual.Registros.Any(item => item.Fecha.Year == evtMesNuevo.Fecha.Year && item.Fecha.Month == evtMesNuevo.Fecha.Month);
                        lista.Add(evtMesNuevo);
                    }
                }
                // The day is taken from the event's Fecha each time, so month-end events stay
                // anchored: a day of 31 becomes 30 in April and 31 again in May, instead of
                // drifting down.
                int dia = evtMensual.Fecha.Day;
                if (fechaEvento.Month < 12)
                {
                    fechaEvento = new DateTime(fechaEvento.Year, fechaEvento.Month + 1, Math.Min(dia, DateTime.DaysInMonth(fechaEvento.Year, fechaEvento.Month + 1)));
                }
                else
                {
                    // January always has 31 days, so the unclamped day is valid when rolling over
                    // from December.
                    fechaEvento = new DateTime(fechaEvento.Year + 1, 1, dia);
                }
            }
            return lista;
        }
        /// <summary>
        /// Advances from the event's Fecha in seven-day steps and emits copies inside
        /// FechaInicio..FechaFinal. The two-sided comparison on Registros marks a copy attended
        /// only when a registro falls on that exact day.
        /// </summary>
        private static List<Evento> ObtenerEventosRecurrentesSemanales(Evento evtSemanal, DateTime fechaInicio, DateTime fechaFinal)
        {
            List<Evento> lista = new List<Evento>();
            DateTime fechaEvento = evtSemanal.Fecha;
            while (fechaEvento.Date <= fechaFinal.Date)
            {
                if (evtSemanal.FechaInicio.Date <= fechaEvento.Date)
                {
                    if (evtSemanal.FechaFinal.Date >= fechaEvento.Date)
                    {
                        Evento evtSemanaNuevo = evtSemanal.Clonar();
                        evtSemanaNuevo.Fecha = fechaEvento.Date;
                        evtSemanaNuevo.Atendido = evtSemanal.Registros.Any(item => item.Fecha.Date <= fechaEvento.Date && item.Fecha.Date >= fechaEvento.Date);
                        lista.Add(evtSemanaNuevo);
                    }
                }
                fechaEvento = fechaEvento.Date.AddDays(7);
            }
            return lista;
        }
        /// <summary>
        /// Unlike the other generators, this one starts at the range's fechaInicio, because a daily
        /// event has an occurrence on every active day. The parameter is a local value copy, so
        /// advancing it leaves the caller's date unchanged.
        /// </summary>
        private static List<Evento> ObtenerEventosRecurrentesDiarios(Evento evtDiario, DateTime fechaInicio, DateTime fechaFinal)
        {
            List<Evento> lista = new List<Evento>();
            while (fechaInicio.Date <= fechaFinal.Date)
            {
                if (evtDiario.FechaInicio.Date <= fechaInicio.Date)
                {
                    if (evtDiario.FechaFinal.Date >= fechaInicio.Date)
                    {
                        Evento evtDiaNuevo = evtDiario.Clonar();
                        evtDiaNuevo.Fecha = fechaInicio.Date;
                        evtDiaNuevo.Atendido = evtDiario.Registros.Any(item => item.Fecha.Date == evtDiaNuevo.Fecha.Date);
                        lista.Add(evtDiaNuevo);
                    }
                }
                fechaInicio = fechaInicio.Date.AddDays(1);
            }
            return lista;
        }

        public static int Guardar(Evento evento)
        {
            return BDManager.SEFELServidor.Evento.Guardar(evento);
        }

        public static bool MarcarAtendido(Evento eventoActual, bool todos,bool atendido=true)
        {
            return BDManager.SEFELServidor.Evento.MarcarComoAtendido(eventoActual, todos,atendido);
        }

        public static bool MarcarEliminado(Evento eventoActual, bool todos)
        {
            return BDManager.SEFELServidor.Evento.MarcarComoEliminado(eventoActual, todos);
        }

        /// <summary>
        /// Substitutes three placeholders, with both dates formatted as two-digit day and month and
        /// four-digit year. Replace is case-sensitive, so any other token, or a differently cased
        /// one, is left as written.
        /// </summary>
        public static string ReemplazarVariables(Evento evento, string mensaje)
        {
            mensaje = mensaje.Replace("{DiasRestantes}", evento.DiasRestantes.ToString());
            mensaje = mensaje.Replace("{FechaFinal}", evento.FechaFinal.ToString("dd/MM/yyyy"));
            mensaje = mensaje.Replace("{FechaInicial}", evento.FechaInicio.ToString("dd/MM/yyyy"));
            return mensaje;
        }

        public static bool MarcarAtendidoSiguientesMenosPrincipal(Evento evento, bool atendido)
        {
            return BDManager.SEFELServidor.Evento.MarcarAtendidosSiguientesMenosPrincipal(evento, atendido);
        }
    }
}
