/*
 * Handles several jobs for invoices, each on its own. It converts between the app's TipoImpuesto
 * values and the SAT c_Impuesto catalog. It builds the original string of a stamp complement, and
 * it cancels a stamp when only its UUID is known. It also deserializes a stamped XML by version.
 * The CSD checks write the .cer and .key bytes into a Temporal folder and put openssl commands in
 * a .bat file, which they run with the key password in an environment variable. They then read the
 * command output, or wait for output files, and delete the temporary files. The three VerificarX
 * checks get their first three commands and input files from ObtenerComandosBaseCSD, and
 * EliminarArchivosBaseCSD removes them; their file names come only from the RFC, while
 * VerificarCerKeyValidos adds a new GUID to its own names.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using System.Xml.XPath;

using System.Runtime.InteropServices;
using NLog;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using RalnoNex;
using RalnoNex.Clases;
using RalnoNex.Enums;
using RalnoNex.SAT.v33;
using RalnoNex.SAT.v40;

using Comprobante33 = RalnoNex.SAT.v33.Comprobante33;
using Comprobante40 = RalnoNex.SAT.v40.Comprobante40;
using c_Impuesto = RalnoNex.SAT.v33.c_Impuesto;
using TimbreFiscalDigital = RalnoNex.SAT.v33.TimbreFiscalDigital;
using Emisor = RalnoNex.Clases.Emisor;

namespace RalnoNex.Clases.Sistema
{
	public static partial class ComprobanteManager
	{
		/// <summary>
		/// Maps a SAT withholding tax to the internal type: ISR gives RetencionISR and IVA gives
		/// RetencionIVA. Any other catalog value, such as IEPS, throws.
		/// </summary>
		public static TipoImpuesto ObtenerTipoImpuestoRetencionSAT(c_Impuesto comprobanteImpuestosRetencionImpuesto)
		{
			switch (comprobanteImpuestosRetencionImpuesto)
			{
				case c_Impuesto.ISR:
					return TipoImpuesto.RetencionISR;
				case c_Impuesto.IVA:
					return TipoImpuesto.RetencionIVA;
				default:
					throw new Exception(string.Format("Tipo de impuesto de retención '{0}' inválido", comprobanteImpuestosRetencionImpuesto.ToString()));
			}
		}

		/// <summary>
		/// Maps a SAT transferred tax: IEPS and IVA are accepted, and ISR or any other value
		/// throws, because ISR is only handled as a withholding.
		/// </summary>
		public static TipoImpuesto ObtenerTipoImpuestoTrasladoSAT(c_Impuesto comprobanteImpuestosTrasladoImpuesto)
		{
			switch (comprobanteImpuestosTrasladoImpuesto)
			{
				case c_Impuesto.IEPS:
					return TipoImpuesto.IEPS;
				case c_Impuesto.IVA:
					return TipoImpuesto.IVA;
				default:
					throw new Exception(string.Format("Tipo de impuesto de traslado '{0}' inválido", comprobanteImpuestosTrasladoImpuesto.ToString()));
			}
		}

		/// <summary>
		/// Reverse mapping, usable as an extension method. IVA and RetencionIVA both become
		/// c_Impuesto.IVA, so the trip back is lossy: RetencionIVA gives IVA, and
		/// ObtenerTipoImpuestoTrasladoSAT turns that into TipoImpuesto.IVA. Any TipoImpuesto not
		/// listed throws.
		/// </summary>
		public static c_Impuesto ObtenerTipoImpuestoSAT(this TipoImpuesto tipoImpuestoRENDALOR)
		{
			switch (tipoImpuestoRENDALOR)
			{
				case TipoImpuesto.IVA:
				case TipoImpuesto.RetencionIVA:
					return c_Impuesto.IVA;
				case TipoImpuesto.RetencionISR:
					return c_Impuesto.ISR;
				case TipoImpuesto.IEPS:
					return c_Impuesto.IEPS;
				default:
					throw new Exception(string.Format("Tipo de impuesto SAT '{0}' inválido", tipoImpuestoRENDALOR.ToString()));
			}
		}

		/// <summary>
		/// When the lookup yields null, the overload below returns an empty string instead of
		/// failing.
		/// </summary>
		public static string ObtenerCadenaOriginalDelComplementoCDSAT(int idComprobante)
		{
			TimbreFiscalDigitalObj timbreFiscalTmp = TimbreFiscalDigitalObj.BuscarPorIdComprobante(idComprobante);
			return ObtenerCadenaOriginalDelComplementoCDSATTimbre(timbreFiscalTmp);
		}

		/// <summary>
		/// The cast needs ObtenerObjetoSAT to return the v33 TimbreFiscalDigital type; any other
		/// runtime type raises InvalidCastException.
		/// </summary>
		public static string ObtenerCadenaOriginalDelComplementoCDSATTimbre(TimbreFiscalDigitalObj timbreFiscalTmp)
		{
			if (timbreFiscalTmp == null)
				return string.Empty;
			return ObtenerCadenaOriginalDelComplementoCDSATTimbre((TimbreFiscalDigital)timbreFiscalTmp.ObtenerObjetoSAT());
		}

		public static string ObtenerCadenaOriginalDelComplementoCDSATTimbre(TimbreFiscalDigital timbreFiscalTmp)
		{
			if (timbreFiscalTmp == null)
				return string.Empty;
			// Builds the original string of the stamp complement (Anexo 20) with the date in sortable
			// "s" form: a 1.0 stamp as "||1.0|uuid|2023-01-05T10:20:30|seal|certno||"; a 1.1 stamp
			// (CFDI 3.3 and 4.0) also carries RfcProvCertif, and the Leyenda when it has one, before
			// the seal. A null stamp gives an empty string.
			if (timbreFiscalTmp.Version == "1.0")
				return String.Format("||{0}|{1}|{2}|{3}|{4}||", "1.0", timbreFiscalTmp.UUID, timbreFiscalTmp.FechaTimbrado.ToString("s"), timbreFiscalTmp.SelloCFD, timbreFiscalTmp.NoCertificadoSAT);
			// The Leyenda carries its own trailing pipe inside the {4}{5} slot, so a missing
			// Leyenda leaves no empty field. The result is ||1.1|uuid|date|rfc|seal|cert|| without
			// one and ||1.1|uuid|date|rfc|leyenda|seal|cert|| with one.
			return String.Format("||{0}|{1}|{2}|{3}|{4}{5}|{6}||", timbreFiscalTmp.Version, timbreFiscalTmp.UUID, timbreFiscalTmp.FechaTimbrado.ToString("s"), timbreFiscalTmp.RfcProvCertif, string.IsNullOrEmpty(timbreFiscalTmp.Leyenda) ? "" : timbreFiscalTmp.Leyenda + "|", timbreFiscalTmp.SelloCFD, timbreFiscalTmp.NoCertificadoSAT);
		}

		/// <summary>
		/// Builds a stand-alone comprobante that holds only the emisor, the Cancelado status and a
		/// complement with one TimbreFiscalDigitalObj carrying the UUID. This lets the full
		/// Cancelar overload run when no stored comprobante is at hand; its two middle arguments
		/// are passed as null.
		/// </summary>
		public static RespuestaWSPAC Cancelar(Emisor emisor, string uUID, bool ignorarActualizarEstatus)
		{
			ComprobanteObj comprobanteCancelar =
				new ComprobanteObj(emisor) { Estatus = Estatus.Cancelado };
			comprobanteCancelar.Complemento = new Complemento(comprobanteCancelar);
			comprobanteCancelar.Complemento.Items = new List<object>();
			comprobanteCancelar.Complemento.Items.Add(new TimbreFiscalDigitalObj() { UUID = uUID });
			comprobanteCancelar.Id = Int32.MaxValue;
			return Cancelar(comprobanteCancelar, null, null, ignorarActualizarEstatus);
		}
		/// <summary>
		/// Chooses the target type by plain substring search, and 3.3 is checked first. An
		/// attribute written with single quotes or spaces around "=" matches neither and throws,
		/// and a null string fails at Contains.
		/// </summary>
		public static object DeserializarComprobanteXml(string xmlTimbrado)
		{
			object comprobante = null;
			if (xmlTimbrado.Contains("Version=\"3.3\""))
				comprobante = Utilerias.DesSerializar<Comprobante33>(xmlTimbrado, null);
			else if (xmlTimbrado.Contains("Version=\"4.0\""))
				comprobante = Utilerias.DesSerializar<Comprobante40>(xmlTimbrado, null);
			else
				throw new Exception("Versión de comprobante no soportado o no especificado");
			return comprobante;
		}

		/// <summary>
		/// Converts the certificate to PEM, decrypts the PKCS#8 key with the FIEL password, and
		/// re-encrypts it with DES3 under a password from Utilerias. It then waits up to 20 seconds
		/// for both outputs. Success means the certificate .pem and the key .enc both appeared and
		/// could be opened. When the password is wrong or the key can't be read, the pkcs8 step
		/// writes no key .pem, the rsa step then writes no .enc, and the wait ends in the timeout
		/// branch.
		/// </summary>
		public static async Task<Tuple<bool, string>> VerificarCerKeyValidos(string rfc, string contraseniaFIEL, byte[] archivoCerBytes, byte[] archivoKeyBytes, bool esWeb = false)
		{

			// The GUID goes into every file name, so two calls for the same RFC work on separate
			// files.
			var cadenaIdentificadorCert = Guid.NewGuid();
			string rutaActual = string.Empty;
			string rutaTemporal = string.Empty;
			string rutaOpenSsl = string.Empty;
			string contraseniaValida = string.Empty;
			string nombreRfc = NombreArchivoRfc(rfc);
			string nombreCertificado = $"{nombreRfc}{cadenaIdentificadorCert}_Cer";
			string nombreKey = $"{nombreRfc}{cadenaIdentificadorCert}_Key";
			string nombreCertificadoCompletoCer = string.Empty;
			string nombreCertificadoCompletoKey = string.Empty;
			// SesionManager.EsWeb picks the base folder. On desktop it is the executable folder
			// plus a backslash. On the web RutaRootServidor is used as given, so it must already
			// end in a backslash for the Temporal path to join.
			if (!SesionManager.EsWeb)
			{
				rutaActual = $"{Utilerias.ObtenerRutaActual()}\\";
			}
			else
			{
				rutaActual = RutaRootServidor;
			}

			rutaTemporal = rutaActual + "Temporal\\";

			// A configured RutaOpenssl is used as given and must end in a backslash, because
			// "openssl.exe" is appended directly.
			if (string.IsNullOrEmpty(RutaOpenssl))
				rutaOpenSsl = rutaActual + "openssl\\";
			else
				rutaOpenSsl = RutaOpenssl;

			nombreCertificadoCompletoCer = $"{rutaTemporal}{nombreRfc}{cadenaIdentificadorCert}.cer";
			nombreCertificadoCompletoKey = $"{rutaTemporal}{nombreRfc}{cadenaIdentificadorCert}.key";
			if (!Directory.Exists(rutaTemporal))
			{
				Directory.CreateDirectory(rutaTemporal);
			}

			// Every "vv" in the value from Utilerias is replaced by "Vv" before it is used as the
			// -passout password.
			contraseniaValida = Utilerias.ObtenerContraseniaValida().Replace("vv", "Vv");

			File.WriteAllBytes(nombreCertificadoCompletoCer, archivoCerBytes);
			File.WriteAllBytes(nombreCertificadoCompletoKey, archivoKeyBytes);

			string linea1 = $"\"{rutaOpenSsl}openssl.exe\" x509 -inform DER -outform PEM -in \"{nombreCertificadoCompletoCer}\" -pubkey -out \"{rutaTemporal}{nombreCertificado}.pem\"";
			// "-passin env:" makes openssl read the password from the variable set on the process
			// below, so the FIEL password is never written into the .bat file.
			string linea2 = $"\"{rutaOpenSsl}openssl.exe\" pkcs8 -inform DER -in \"{nombreCertificadoCompletoKey}\" -passin env:{VariableContraseniaFIEL} -out \"{rutaTemporal}{nombreKey}.pem\"";
			string linea3 = $"\"{rutaOpenSsl}openssl.exe\" rsa -in \"{rutaTemporal}{nombreKey}.pem\" -des3 -out \"{rutaTemporal}{nombreKey}.enc\" -passout pass:\"{contraseniaValida}\"";

			// The batch file is written and closed before the process starts, so the shell reads
			// all three commands.
			StreamWriter fileStreamWriter = new StreamWriter($"{rutaTemporal}Certificado{cadenaIdentificadorCert}.bat");
			fileStreamWriter.WriteLine(linea1);
			fileStreamWriter.WriteLine(linea2);
			fileStreamWriter.WriteLine(linea3);
			fileStreamWriter.Close();

			Process proceso = new Process();
			proceso.StartInfo.UseShellExecute = false;
			proceso.StartInfo.CreateNoWindow = true;
			proceso.StartInfo.RedirectStandardOutput = true;
			proceso.StartInfo.FileName = $"{rutaTemporal}Certificado{cadenaIdentificadorCert}.bat";
			proceso.StartInfo.EnvironmentVariables[VariableContraseniaFIEL] = contraseniaFIEL ?? string.Empty;
			proceso.Start();
			try
			{
				DateTime inicio = SesionManager.FechaActual;
				// Polls every 10 ms until both outputs exist and ArchivoEnUso can open them
				// exclusively, which means openssl has finished writing. Thread.Sleep blocks the
				// calling thread for the whole wait.
				while (!File.Exists($"{rutaTemporal}{nombreCertificado}.pem") || ArchivoEnUso($"{rutaTemporal}{nombreCertificado}.pem")
				                                                               || !File.Exists($"{rutaTemporal}{nombreKey}.enc") || ArchivoEnUso($"{rutaTemporal}{nombreKey}.enc"))
				{
					Thread.Sleep(10);
					var totalSegundos = (SesionManager.FechaActual - inicio).TotalSeconds;
					// Elapsed time is measured with SesionManager.FechaActual; once it passes 20
					// seconds the wait gives up.
					if (totalSegundos > 20)
					{
						// On timeout the .bat and .cer files stay in the temporary folder; the
						// decrypted and raw keys are removed below.
						throw new TimeoutException("No se generó el archivo .pem ni enc para el proceso de validación");
					}
				}

				StreamReader reader = new StreamReader($"{rutaTemporal}{nombreCertificado}.pem");
				string salidaCertificado = reader.ReadToEnd();
				reader.Close();

				StreamReader reader2 = new StreamReader($"{rutaTemporal}{nombreKey}.enc");
				string salidaKey = reader2.ReadToEnd();
				reader2.Close();

				// On success all six files are removed: the .bat, the certificate PEM, both key
				// files, and the raw .cer and .key.
				if (File.Exists($"{rutaTemporal}Certificado{cadenaIdentificadorCert}.bat"))
					File.Delete($"{rutaTemporal}Certificado{cadenaIdentificadorCert}.bat");
				if (File.Exists($"{rutaTemporal}{nombreCertificado}.pem"))
					File.Delete($"{rutaTemporal}{nombreCertificado}.pem");
				if (File.Exists($"{rutaTemporal}{nombreKey}.pem"))
					File.Delete($"{rutaTemporal}{nombreKey}.pem");
				if (File.Exists($"{rutaTemporal}{nombreKey}.enc"))
					File.Delete($"{rutaTemporal}{nombreKey}.enc");
				if (File.Exists($"{ nombreCertificadoCompletoCer}"))
					File.Delete($"{ nombreCertificadoCompletoCer}");
				if (File.Exists($"{ nombreCertificadoCompletoKey}"))
					File.Delete($"{ nombreCertificadoCompletoKey}");
				return new Tuple<bool, string>(true, "OK");
			}
			catch (TimeoutException)
			{
				// The message reports a mismatch because the missing output is taken as a sign
				// that openssl could not read the key with the given password.
				EliminarArchivoSiExiste($"{rutaTemporal}{nombreKey}.pem");
				EliminarArchivoSiExiste(nombreCertificadoCompletoKey);
				return new Tuple<bool, string>(false, "Archivo Key y Cer no coinciden");
			}
		}

		/// <summary>
		/// Name of the environment variable that carries the FIEL password to openssl through
		/// "-passin env:".
		/// </summary>
		private const string VariableContraseniaFIEL = "CONTRASENIA_FIEL";

		/// <summary>
		/// Polls every 100 ms until the file exists and is unlocked. Past 20 seconds each further
		/// poll raises conta, and the throw comes when conta exceeds 3, on the fifth poll after the
		/// 20-second mark, about 0.4 s later.
		/// </summary>
		private static async Task<bool> VerificarExistenciaArchivo(string archivo)
		{
			DateTime inicio = SesionManager.FechaActual;
			int conta = 0;
			while (!File.Exists($"{archivo}") || ArchivoEnUso($"{archivo}"))
			{
				await Task.Delay(100);
				var totalSegundos = (SesionManager.FechaActual - inicio).TotalSeconds;
				if (totalSegundos > 20)
				{
					if (conta > 3)
					{
						log.Warn($"se sobre pasó la espera de verificación existencia de archivo '{archivo}'");
						throw new TimeoutException($"se sobre pasó la espera de verificación existencia de archivo '{archivo}'");
					}
					log.Info($"incrementando contador espera de archivo");
					conta++;
				}
			}
			return true;
		}

		/// <summary>
		/// Opens the file for exclusive read and write and reports true on any IOException.
		/// FileNotFoundException is an IOException, so a missing file also counts as in use;
		/// UnauthorizedAccessException is not caught and propagates.
		/// </summary>
		private static bool ArchivoEnUso(string nombreArchivo)
		{
			FileInfo file = new FileInfo(nombreArchivo);
			FileStream stream = null;

			try
			{
				stream = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
			}
			catch (IOException)
			{
				//the file is unavailable because it is:
				//still being written to
				//or being processed by another thread
				//or does not exist (has already been processed)
				return true;
			}
			finally
			{
				if (stream != null)
					stream.Close();
			}

			//file is not locked
			return false;
		}

		/// <summary>
		/// Desktop openssl folder under the executable path; the trailing backslash lets
		/// "openssl.exe" be appended directly.
		/// </summary>
		private static string ObtenerRutaOpenSsl()
		{
			return $"{Utilerias.ObtenerRutaActual()}\\openssl\\";
		}

		/// <summary>
		/// Desktop temporary folder; it must match the Temporal folder that ObtenerComandosBaseCSD
		/// writes into for the same esWeb value.
		/// </summary>
		private static string ObtenerRutaTemp()
		{
			return $"{Utilerias.ObtenerRutaActual()}\\Temporal\\";
		}

		/// <summary>
		/// Runs the base commands and then prints the certificate subject in RFC2253 form. It takes
		/// the x500UniqueIdentifier value and compares it with the given RFC, ignoring case.
		/// </summary>
		public static async Task<Tuple<bool, string>> VerificarRFCValidoCSD(string rfc, string contraseniaFIEL, byte[] archivoCerBytes, byte[] archivoKeyBytes, bool esWeb = false)
		{
			string rutaTemporal = string.Empty;
			string rutaOpenSsl = string.Empty;
			if (!esWeb)
			{
				rutaTemporal = ObtenerRutaTemp();
				rutaOpenSsl = ObtenerRutaOpenSsl();
			}
			else
			{
				string RutaWeb = $"{RutaRootServidor}\\";
				rutaTemporal = $"{RutaWeb}Temporal\\";
				rutaOpenSsl = $"{RutaWeb}openssl\\";
			}
			if (!Directory.Exists(rutaTemporal))
			{
				Directory.CreateDirectory(rutaTemporal);
			}

			string nombreRfc = NombreArchivoRfc(rfc);
			string nombreCertificado = $"{nombreRfc}_Cer";
			string nombreKey = $"{nombreRfc}_Key";

			List<string> lineasComandos = ObtenerComandosBaseCSD(rfc, contraseniaFIEL, archivoCerBytes, archivoKeyBytes, esWeb);
			string linea4 = $"\"{rutaOpenSsl}openssl.exe\" x509  -in \"{rutaTemporal}{nombreCertificado}.pem\" -noout -subject -nameopt RFC2253";
			lineasComandos.Add(linea4);
			StreamWriter fileStreamWriter = new StreamWriter($"{rutaTemporal}verificarRFC_{nombreRfc}.bat");
			foreach (string linea in lineasComandos)
			{
				fileStreamWriter.WriteLine(linea);
			}
			fileStreamWriter.Close();
			try
			{
				Process proceso = new Process();
				proceso.StartInfo.UseShellExecute = false;
				proceso.StartInfo.CreateNoWindow = true;
				proceso.StartInfo.RedirectStandardOutput = true;
				proceso.StartInfo.FileName = $"{rutaTemporal}verificarRFC_{nombreRfc}.bat";
				proceso.StartInfo.EnvironmentVariables[VariableContraseniaFIEL] = contraseniaFIEL ?? string.Empty;
				proceso.Start();
				// The output is read to the end before waiting for exit, so a full redirected pipe
				// cannot stall the process.
				string output = proceso.StandardOutput.ReadToEnd();
				// cmd echoes each batch command before running it, so the text before the marker
				// is skipped and element [1] holds what follows it. For
				// "x500UniqueIdentifier=ABC123 / XYZ,..." only "ABC123" is kept, cut at the first
				// "/" or ",". A missing marker throws and ends in the generic error below.
				string rfcStr = output.Split(new[] { "x500UniqueIdentifier=" }, StringSplitOptions.RemoveEmptyEntries)[1].Split(new string[] { "/", "," }, StringSplitOptions.RemoveEmptyEntries)[0].Trim();
				await Task.Run(new Action(proceso.WaitForExit));
				// A null rfc throws here and is also reported as the generic error.
				if (rfcStr.ToLower().Trim().Equals(rfc.ToLower()))
				{
					return new Tuple<bool, string>(true, $"RFC '{rfc}' de CSD válido");
				}
				else
				{
					return new Tuple<bool, string>(false, $"RFC de CSD inválido{Environment.NewLine}RFC encontrado: '{rfcStr}'");
				}
			}
			catch (Exception ex)
			{
				// Every failure, whether process start, parsing or comparison, returns this same
				// message.
				return new Tuple<bool, string>(false, $"Error en ejecución comando verificar sello 2");
			}
			finally
			{
				// Runs after either return, so the temporary files are removed on both the success
				// and the failure path.
				EliminarArchivosBaseCSD(rutaTemporal, nombreRfc, $"{rutaTemporal}verificarRFC_{nombreRfc}.bat");
			}
		}

		/// <summary>
		/// Reads the subject of the raw DER certificate and treats any "OU=" in it as the sign of a
		/// CSD. Without it the certificate is reported as a FIEL.
		/// </summary>
		public static async Task<Tuple<bool, string>> VerificarCSDYNoFIEL(string rfc, string contraseniaFIEL, byte[] archivoCerBytes, byte[] archivoKeyBytes, bool esWeb = false)
		{
			string rutaTemporal = string.Empty;
			string rutaOpenSsl = string.Empty;
			if (!esWeb)
			{
				rutaTemporal = ObtenerRutaTemp();
				rutaOpenSsl = ObtenerRutaOpenSsl();
			}
			else
			{
				string RutaWeb = $"{RutaRootServidor}\\";
				rutaTemporal = $"{RutaWeb}Temporal\\";
				rutaOpenSsl = $"{RutaWeb}openssl\\";
			}
			if (!Directory.Exists(rutaTemporal))
			{
				Directory.CreateDirectory(rutaTemporal);
			}

			string nombreRfc = NombreArchivoRfc(rfc);
			string nombreCertificadoCompletoCer = $"{rutaTemporal}{nombreRfc}.cer";
			List<string> lineasComandos = ObtenerComandosBaseCSD(rfc, contraseniaFIEL, archivoCerBytes, archivoKeyBytes, esWeb);
			string linea4 = $"\"{rutaOpenSsl}openssl.exe\" x509 -inform DER -in \"{nombreCertificadoCompletoCer}\" -subject -noout ";
			lineasComandos.Add(linea4);
			StreamWriter fileStreamWriter = new StreamWriter($"{rutaTemporal}verificarCSDNoFIEL_{nombreRfc}.bat");
			foreach (string linea in lineasComandos)
			{
				fileStreamWriter.WriteLine(linea);
			}
			fileStreamWriter.Close();
			try
			{
				Process proceso = new Process();
				proceso.StartInfo.UseShellExecute = false;
				proceso.StartInfo.CreateNoWindow = true;
				proceso.StartInfo.RedirectStandardOutput = true;
				proceso.StartInfo.FileName = $"{rutaTemporal}verificarCSDNoFIEL_{nombreRfc}.bat";
				proceso.StartInfo.EnvironmentVariables[VariableContraseniaFIEL] = contraseniaFIEL ?? string.Empty;
				proceso.Start();
				string output = proceso.StandardOutput.ReadToEnd();
				// As above, the echoed command lines come before the marker, so element [1] is the
				// subject text.
				output = output.Split(new[] { "subject=" }, StringSplitOptions.RemoveEmptyEntries)[1];
				await Task.Run(new Action(proceso.WaitForExit));
				// The text is upper-cased first, so "ou=" matches as well.
				if (output.Trim().ToUpper().Contains("OU="))
				{
					return new Tuple<bool, string>(true, $"El certificado SI pertenece a un CSD");
				}
				else
				{
					return new Tuple<bool, string>(false, $"El archivo de certificado es de una FIEL, NO pertenece a un CSD");
				}
			}
			catch (Exception ex)
			{
				return new Tuple<bool, string>(false, $"Error en ejecución comando verificar sello 2");
			}
			finally
			{
				EliminarArchivosBaseCSD(rutaTemporal, nombreRfc, $"{rutaTemporal}verificarCSDNoFIEL_{nombreRfc}.bat");
			}
		}

		/// <summary>
		/// Reads the notBefore and notAfter dates with "-dates" and accepts the CSD only while
		/// DateTime.Now lies strictly between them and more than three days have passed since
		/// notBefore.
		/// </summary>
		public static async Task<Tuple<bool, string>> VerificarPeriodoValidezCSD(string rfc, string contraseniaFIEL, byte[] archivoCerBytes, byte[] archivoKeyBytes, bool esWeb = false)
		{
			string rutaTemporal = string.Empty;
			string rutaOpenSsl = string.Empty;
			if (!esWeb)
			{
				rutaTemporal = ObtenerRutaTemp();
				rutaOpenSsl = ObtenerRutaOpenSsl();
			}
			else
			{
				string RutaWeb = $"{RutaRootServidor}\\";
				rutaTemporal = $"{RutaWeb}Temporal\\";
				rutaOpenSsl = $"{RutaWeb}openssl\\";
			}
			if (!Directory.Exists(rutaTemporal))
			{
				Directory.CreateDirectory(rutaTemporal);
			}

			string nombreRfc = NombreArchivoRfc(rfc);
			string nombreCertificado = $"{nombreRfc}_Cer";
			string nombreKey = $"{nombreRfc}_Key";
			List<string> lineasComandos = ObtenerComandosBaseCSD(rfc, contraseniaFIEL, archivoCerBytes, archivoKeyBytes, esWeb);
			string linea4 = $"\"{rutaOpenSsl}openssl.exe\" x509 -noout  -in \"{rutaTemporal}{nombreCertificado}.pem\" -dates ";
			lineasComandos.Add(linea4);
			StreamWriter fileStreamWriter = new StreamWriter($"{rutaTemporal}VerificarCerKeyValidos2_{nombreRfc}.bat");
			foreach (string linea in lineasComandos)
			{
				fileStreamWriter.WriteLine(linea);
			}
			fileStreamWriter.Close();
			try
			{
				// este proceso imprime una salida como la siguiente en la consola estandar -> notBefore=Feb 19 01:10:00 2019 GMT notAfter=Feb 19 01:20:00 2023 GMT
				Process proceso = new Process();
				proceso.StartInfo.UseShellExecute = false;
				proceso.StartInfo.CreateNoWindow = true;
				proceso.StartInfo.RedirectStandardOutput = true;
				proceso.StartInfo.FileName = $"{rutaTemporal}VerificarCerKeyValidos2_{nombreRfc}.bat";
				proceso.StartInfo.EnvironmentVariables[VariableContraseniaFIEL] = contraseniaFIEL ?? string.Empty;
				proceso.Start();
				string output = proceso.StandardOutput.ReadToEnd();
				// Takes the text after the marker up to "GMT" and collapses double spaces. openssl
				// pads single-digit days, so "Feb  9 01:10:00 2019 " becomes "Feb 9 01:10:00
				// 2019", which the "MMM d" format parses.
				string fechaInicialStr = output.Split(new[] { "notBefore=" }, StringSplitOptions.RemoveEmptyEntries)[1].Split(new string[] { "GMT" }, StringSplitOptions.RemoveEmptyEntries)[0].Replace("  ", " ");
				string fechaFinalStr = output.Split(new[] { "notAfter=" }, StringSplitOptions.RemoveEmptyEntries)[1].Split(new string[] { "GMT" }, StringSplitOptions.RemoveEmptyEntries)[0].Replace("  ", " ");
				DateTime fechaIni = DateTime.MinValue;
				DateTime fechaFin = DateTime.MaxValue;
				// Both the two-digit and the one-digit day forms are tried, with month names read
				// in the invariant culture.
				string[] formatosFecha = new string[] { "MMM dd HH:mm:ss yyyy", "MMM d HH:mm:ss yyyy" };
				if (!DateTime.TryParseExact(fechaInicialStr.Trim(), formatosFecha, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out fechaIni))
				{
					return new Tuple<bool, string>(false, $"No se pudo determinar la fecha " + fechaInicialStr);
				}
				if (!DateTime.TryParseExact(fechaFinalStr.Trim(), formatosFecha, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out fechaFin))
				{
					return new Tuple<bool, string>(false, $"No se pudo determinar la fecha " + fechaFinalStr);
				}
				await Task.Run(new Action(proceso.WaitForExit));
				if (fechaIni < DateTime.Now && fechaFin > DateTime.Now)
				{
					// A CSD issued 2 days ago gives TotalDays 2, which is 3 or less, so it is
					// rejected with the wait notice. One issued 5 days ago passes on to the
					// success result.
					if ((DateTime.Now - fechaIni).TotalDays <= 3)
					{
						return new Tuple<bool, string>(false, $"Es necesario esperar 48-72 Horas para que el SAT agrege el csd a las listas de contribuyentes con obligación (LCO){Environment.NewLine}Fecha de Creación: {fechaIni.ToString("dd/MM/yyyy")}'");
					}
					return new Tuple<bool, string>(true, $"Periodo de vigencia de CSD válido{Environment.NewLine}Vigencia: '{fechaIni.ToString("dd/MM/yyyy")}' - '{fechaFin.ToString("dd/MM/yyyy")}'");
				}
				else
				{
					return new Tuple<bool, string>(false, $"El periodo de vigencia del CSD es inválido{Environment.NewLine}Vigencia: '{fechaIni.ToString("dd/MM/yyyy")}' - '{fechaFin.ToString("dd/MM/yyyy")}'");
				}
			}
			catch (Exception ex)
			{
				return new Tuple<bool, string>(false, $"Error en ejecución comando verificar sello 2");
			}
			finally
			{
				EliminarArchivosBaseCSD(rutaTemporal, nombreRfc, $"{rutaTemporal}VerificarCerKeyValidos2_{nombreRfc}.bat");
			}

		}

		/// <summary>
		/// First deletes leftovers with the same RFC-based names, then writes the .cer and .key
		/// bytes. It returns three commands: DER certificate to PEM with the public key, that PEM
		/// back to a .der copy, and decryption of the PKCS#8 key with the password from the
		/// environment variable. Callers append their own command, set the variable on the process
		/// and later call EliminarArchivosBaseCSD, which deletes exactly these names. Callers must
		/// pass the same esWeb value they use for their own paths, or the folders differ.
		/// </summary>
		public static List<string> ObtenerComandosBaseCSD(string rfc, string contraseniaFIEL, byte[] archivoCerBytes, byte[] archivoKeyBytes, bool esWeb = false)
		{
			string rutaActual = string.Empty;
			string rutaTemporal = string.Empty;
			string rutaOpenSsl = string.Empty;
			string nombreCertificadoCompletoCer = string.Empty;
			string nombreCertificadoCompletoKey = string.Empty;
			if (!esWeb)
			{
				rutaActual = $"{Utilerias.ObtenerRutaActual()}\\";
				rutaTemporal = $"{rutaActual}Temporal\\";
				rutaOpenSsl = $"{rutaActual}openssl\\";
			}
			else
			{
				string RutaWeb = $"{RutaRootServidor}\\";
				rutaTemporal = $"{RutaWeb}Temporal\\";
				rutaOpenSsl = $"{RutaWeb}openssl\\";
			}
			string nombreRfc = NombreArchivoRfc(rfc);
			nombreCertificadoCompletoCer = $"{rutaTemporal}{nombreRfc}.cer";
			nombreCertificadoCompletoKey = $"{rutaTemporal}{nombreRfc}.key";
			string nombreCertificado = $"{nombreRfc}_Cer";
			string nombreKey = $"{nombreRfc}_Key";
			EliminarArchivoSiExiste(nombreCertificadoCompletoCer);
			EliminarArchivoSiExiste(nombreCertificadoCompletoKey);
			EliminarArchivoSiExiste($"{rutaTemporal}{nombreCertificado}.pem");
			EliminarArchivoSiExiste($"{rutaTemporal}{nombreKey}.pem");
			File.WriteAllBytes(nombreCertificadoCompletoCer, archivoCerBytes);
			File.WriteAllBytes(nombreCertificadoCompletoKey, archivoKeyBytes);

			string linea1 = $"\"{rutaOpenSsl}openssl.exe\" x509 -inform DER -outform PEM -in \"{nombreCertificadoCompletoCer}\" -pubkey -out \"{rutaTemporal}{nombreCertificado}.pem\"";
			string linea2 = $"\"{rutaOpenSsl}openssl.exe\" x509 -outform DER -in \"{rutaTemporal}{nombreCertificado}.pem\"  -out \"{rutaTemporal}{nombreCertificado}.der\"";
			string linea3 = $"\"{rutaOpenSsl}openssl.exe\" pkcs8 -inform DER -in \"{nombreCertificadoCompletoKey}\"  -passin env:{VariableContraseniaFIEL} -out \"{rutaTemporal}{nombreKey}.pem\"";

			return new List<string>() { linea1, linea2, linea3 };
		}

		/// <summary>
		/// Keeps letters and digits and turns every other character into "_" plus its four-digit
		/// hex code, so "AB&amp;C" becomes "AB_0026C". The names stay distinct and free of path
		/// characters, and a null RFC gives an empty name.
		/// </summary>
		private static string NombreArchivoRfc(string rfc)
		{
			var nombre = new System.Text.StringBuilder();
			foreach (char c in rfc ?? string.Empty)
				nombre.Append(char.IsLetterOrDigit(c) ? c.ToString() : $"_{(int)c:X4}");
			return nombre.ToString();
		}

		/// <summary>
		/// Removes the five files named from the RFC plus the caller's own .bat, since each check
		/// names its batch file differently.
		/// </summary>
		private static void EliminarArchivosBaseCSD(string rutaTemporal, string nombreRfc, string archivoBat)
		{
			foreach (string archivo in new[] { $"{rutaTemporal}{nombreRfc}.cer", $"{rutaTemporal}{nombreRfc}.key", $"{rutaTemporal}{nombreRfc}_Cer.pem", $"{rutaTemporal}{nombreRfc}_Cer.der", $"{rutaTemporal}{nombreRfc}_Key.pem", archivoBat })
				EliminarArchivoSiExiste(archivo);
		}

		private static void EliminarArchivoSiExiste(string archivo)
		{
			if (File.Exists(archivo))
			{
				File.Delete(archivo);
			}
		}
	}
}
