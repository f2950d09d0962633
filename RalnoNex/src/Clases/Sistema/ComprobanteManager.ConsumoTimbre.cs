/*
 * Records the use of one stamp for a stamped document with the server, and keeps a local queue of
 * uses the server did not accept. ConsumirTimbre works out the UUID and calls
 * UsuarioServidor.ConsumirTimbre. If that call returns false, the use is queued and nothing else
 * happens. On success it refreshes the session's stamp count and may email a notice. The queue is
 * one serialized list stored in the session, and the load and save methods below read and write it
 * in full.
 */
using RalnoNex.Clases;
using RalnoNex.Clases.Servidor;
using RalnoNex.Enums;
using RalnoNex.SAT.v33;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalnoNex.Clases.Sistema
{
	public static partial class ComprobanteManager
	{
		private static void ConsumirTimbre(ComprobanteObj compTimbrar, TipoConsumo tipoConsumo)
		{
			var uuid = string.Empty;

			var guidUsuarioActual = SesionManagerBase.Usuario.Guid.ToString();
			var nombreUsuarioActual = SesionManagerBase.Usuario.Nombre;
			var guidComprobante = compTimbrar.Guid.ToString();

			// Outside web mode the object supplies its own UUID; in web mode the UUID is read from
			// the stamped XML.
			if (!SesionManagerBase.EsWeb)
			{
				uuid = compTimbrar.ObtenerUUID();
			}
			else
			{
				dynamic comp = DeserializarComprobanteXml(compTimbrar.XmlTimbrado);

				// Picks the first complement that has an element whose name contains
				// "timbrefiscaldigital" (case-insensitive), then the first such element. Its
				// OuterXml is deserialized to get the UUID. First throws if no such element
				// exists.
				uuid = ((TimbreFiscalDigital)Utilerias.DesSerializar<TimbreFiscalDigital>(((ComprobanteComplemento[])comp.Complemento).Where((item) => item.Any.Any((items) => items.Name.ToLower().Contains("timbrefiscaldigital"))).First().Any.Where((itemf) => itemf.Name.ToLower().Contains("timbrefiscaldigital")).First().OuterXml, null)).UUID;
			}
			log.Info("antes de ct");
			// A false result queues the use and returns early, so the count refresh and the notice
			// are skipped.
			if (!UsuarioServidor.ConsumirTimbre(SesionManagerBase.GuidUsuarioServidor, SesionManagerBase.PACSeleccionado, guidComprobante, uuid, guidUsuarioActual, nombreUsuarioActual, tipoConsumo))
			{
				PonerPendienteConsumoTimbre(SesionManagerBase.GuidUsuarioServidor, SesionManagerBase.PACSeleccionado, guidComprobante, uuid, guidUsuarioActual, nombreUsuarioActual, tipoConsumo);
				return;
			}

			log.Info("antes de actualizar timbres actual 2");
			SesionManager.ActualizarTimbresActual();

			// The notice is sent only when the count exactly equals the minimum or is zero. With a
			// minimum of 10, a count of 10 sends it, but a count of 9 does not.
			if (SesionManager.TimbresActual == SesionManager.TimbresMinimo || SesionManager.TimbresActual == 0)
			{
				if (SesionManager.TimbresNotificarMinimo && !string.IsNullOrEmpty(SesionManager.TimbresCorreoNotiMinimo))
				{
					var agotados = false;
					var asunto = string.Empty;
					var mensaje = string.Empty;

					// A zero count gets the exhausted message; a count equal to a positive minimum
					// gets the message that includes the remaining count.
					if (SesionManager.TimbresActual <= 0)
					{
						agotados = true;
						asunto = "Se han agotado los timbres disponibles";
						mensaje = "Se han agotados los timbres disponibles para el sistema por lo que no se pueden realizar más timbrados de comprobantes, se recomienda obtener una serie de timbres.";
					}
					else
					{
						asunto = "Se alcanzó el mínimo de timbres disponibles";
						mensaje = $"Se alcanzó el mínimo de timbres disponibles configurado para el sistema, actualmente quedan {SesionManager.TimbresActual} timbres, se recomienda obtener más para estar en el rango óptimo de timbres.";
					}

					// Send errors are logged rather than rethrown, so a mail problem never breaks
					// the stamping flow.
					try
					{
						if (!CorreoHelper.EnviarCorreoMailKit(new List<String>() { SesionManager.TimbresCorreoNotiMinimo }, new List<string>(), "SEFELPOS", asunto, mensaje, new ConfiguracionCorreo() { Correo = SesionManager.EmailCorreo, Usuario = SesionManager.EmailUsuario, Contrasenia = SesionManager.EmailContrasenia, ServidorSMTP = SesionManager.EmailServidorSMTP, TipoSeguridad = (SesionManager.EmailSSL ? TipoSeguridadCorreo.SSL : TipoSeguridadCorreo.Ninguno), Puerto = SesionManager.EmailPuerto, EmailIdModoAtachImagenes = (ModoAtachImagenesCorreo)SesionManager.EmailIdModoAtachImagenes, }))
						{
							log.Warn($"No se pudo enviar el correo de notificación de timbres disponibles", (Exception)null);
						}
					}
					catch (Exception ex)
					{
						log.Error($"Ocurrió un problema al tratar de enviar el correo de notificación de timbres disponibles ({(agotados ? "Agotados" : "Minimo")})", ex);
					}
				}
			}
		}

		/// <summary>
		/// Loads the whole list, appends one entry and saves it back. Nothing removes duplicates,
		/// so queuing the same document twice stores two entries.
		/// </summary>
		private static void PonerPendienteConsumoTimbre(string guidUsuarioServidor, PAC pAC, string guidComprobante, string folioFiscal, string guidUsuarioActual, string nombreUsuarioActual, TipoConsumo tipoConsumo)
		{
			var ptimbres = ObtenerPendientesConsumoTimbre();

			ptimbres.Add(new PendienteConsumoTimbre(guidUsuarioServidor, pAC, guidComprobante, folioFiscal, guidUsuarioActual, nombreUsuarioActual, SesionManager.FechaActual, tipoConsumo));

			GuardarPendientesConsumoTimbre(ptimbres);
		}

		public static void GuardarPendientesConsumoTimbre(List<PendienteConsumoTimbre> pendientesConsumoTimbre)
		{
			SesionManager.EstablecerConsumoTimbrePendiente(Utilerias.Serializar(pendientesConsumoTimbre));
		}

		/// <summary>
		/// Returns an empty list when the session is not set up or nothing is stored, so callers
		/// can always add to the result.
		/// </summary>
		public static List<PendienteConsumoTimbre> ObtenerPendientesConsumoTimbre()
		{
			var pt = new List<PendienteConsumoTimbre>();
			if (SesionManager.Instanciado && !string.IsNullOrEmpty(SesionManager.ConsumoTimbrePendiente))
			{
				pt = (List<PendienteConsumoTimbre>)Utilerias.DesSerializar<List<PendienteConsumoTimbre>>(SesionManager.ConsumoTimbrePendiente, null);
			}
			return pt;
		}
	}
}
