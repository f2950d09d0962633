/*
 * Wraps the SOAP services of the Finkok PAC (stamping, cancellation, SAT status, pending
 * cancellations, client registration, XML retrieval) and the Quadrum contract-signing service.
 * Each public method creates a generated WCF client and forces TLS 1.2. It points the endpoint at
 * the demo URL when SesionManager.ModoDebug is true and at the production URL otherwise, then sets
 * the binding security mode from ComprobanteManager.ObtenerModoSeguridadPAC. It fills the request,
 * calls the service and passes the reply to a private ObtenerResultadoPAC overload, picked by the
 * reply's type, which maps it to a RespuestaWSPACBase, a list of UUIDs or an XML string. Stamping
 * first makes sure the issuer is registered with the PAC. In the Desarrollo environment,
 * cancellation, SAT status and pending-cancellation queries return fixed successful answers
 * without calling the service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using System.Xml.Serialization;
using System.ServiceModel;
using MailKit.Net.Smtp;
using MimeKit;
using QRCoder;
using RalnoNex.Enums;
using RalnoNex.Clases.POCOS;
using NLog;
using System.Net;

namespace RalnoNex.Clases.Sistema
{
    /// <summary>
    /// Static and stateless except for XMLUltimoTimbrado and the process-wide
    /// ServicePointManager.SecurityProtocol that every public method sets. Calls from different
    /// threads therefore share both values. The six private ObtenerResultadoPAC methods are
    /// overloads resolved at compile time by the generated response type, so adding a new service
    /// call means adding a new overload for its response class.
    /// </summary>
    public static class ComprobanteManagerNetX
    {

        #region Propiedades

        /// <summary>
        /// One logger for the whole class. Stamping, cancellation, status and pending queries write
        /// their outcome and their exceptions here before rethrowing.
        /// </summary>
        private static readonly NLog.Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Public and static, so it is shared by every caller in the process. In this class it is
        /// assigned only by the stamp-result mapping, and only when the PAC reports no incidents. A
        /// failed stamp leaves the previous successful XML in place rather than clearing it.
        /// </summary>
        public static string XMLUltimoTimbrado;

        /// <summary>
        /// URL del Web Service Debug para los pac Finkok y Quadrum
        /// </summary>
        private static string UrlWSDebug => ComprobanteManager.AplicarUrlBasePAC("https://demo-facturacion.finkok.com/servicios/soap/stamp.wsdl");

        /// <summary>
        /// URL del Web Service Producción para el PAC Finkok
        /// </summary>
        private static string UrlWSProduccion => ComprobanteManager.AplicarUrlBasePAC("https://facturacion.finkok.com/servicios/soap/stamp.wsdl");

        /// <summary>
        /// URL del Web Service de cancelación de Debug para el pac Finkok
        /// </summary>
        private static string UrlWSDebugCancelacion => ComprobanteManager.AplicarUrlBasePAC("https://demo-facturacion.finkok.com/servicios/soap/cancel.wsdl");

        /// <summary>
        /// URL del Web Service de cancelación de Producción para el pac Finkok
        /// </summary>
        private static string UrlWSProduccionCancelacion => ComprobanteManager.AplicarUrlBasePAC("https://facturacion.finkok.com/servicios/soap/cancel.wsdl");

        /// <summary>
        /// URL del Web Service de registro de Debug para el pac Finkok
        /// </summary>
        private static string UrlWSDebugRegistro => ComprobanteManager.AplicarUrlBasePAC("https://demo-facturacion.finkok.com/servicios/soap/registration.wsdl");

        /// <summary>
        /// URL del Web Service de registro de Producción para el pac Finkok
        /// </summary>
        private static string UrlWSProduccionRegistro => ComprobanteManager.AplicarUrlBasePAC("https://facturacion.finkok.com/servicios/soap/registration.wsdl");

        /// <summary>
        /// URL del Web Service de utilerias de Debug para el pac Finkok
        /// </summary>
        private static string UrlWSDebugUtilerias => ComprobanteManager.AplicarUrlBasePAC("https://demo-facturacion.finkok.com/servicios/soap/utilities.wsdl");

        /// <summary>
        /// URL del Web Service de utilerias de Producción para el pac Finkok
        /// </summary>
        private static string UrlWSProduccionUtilerias => ComprobanteManager.AplicarUrlBasePAC("https://facturacion.finkok.com/servicios/soap/utilities.wsdl");

        /// <summary>
        /// URL del Web Service de firmado de Contratos para el pac Finkok
        /// </summary>
        private static string UrlWSDebugSign => ComprobanteManager.AplicarUrlBasePAC("https://manifiesto.cfdiquadrum.com.mx:8008/servicios/soap/firmar.wsdl");

        /// <summary>
        /// URL del Web Service de firmado de Contratos de Producción para el pac Finkok
        /// </summary>
        private static string UrlWSProduccionSign => ComprobanteManager.AplicarUrlBasePAC("https://manifiesto.cfdiquadrum.com.mx/servicios/soap/firmar.wsdl");


        #endregion

        #region FINKOK

        /// <summary>
        /// Método que timbra un XML a través de Finkok en Web Service.
        /// </summary>
        /// <param name="comprobanteBase64"></param>
        /// <param name="usuarioFinkok"></param>
        /// <param name="contraseniaFinkok"></param>
        /// <param name="emisorRFC"></param>
        /// <returns></returns>
        public static RespuestaWSPACBase TimbrarFinkok(byte[] comprobanteBase64, string usuarioFinkok, string contraseniaFinkok, string emisorRFC)
        {
            // Stays null until a non-null service reply is mapped. The null check further down
            // turns a missing mapping into an error response instead of returning null to the
            // caller.
            RespuestaWSPACBase respuestaPAC = null;

            // Any exception from building the client, the registration check, the SOAP call or the
            // mapping is logged with the PAC name and rethrown unchanged, so callers must still
            // handle exceptions as well as HuboError.
            try
            {
                // The parameterless client takes its binding from configuration. The address and
                // security mode set below replace the configured ones for this call only.
                FinkokWS.ApplicationClient finkokWSApplication = new FinkokWS.ApplicationClient();
                // ServicePointManager.SecurityProtocol is a static, process-wide setting.
                // Assigning Tls12 here also affects any other HTTPS connection opened afterwards
                // by the same process.
                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                // Only has an effect when a debugger is attached; in a normal run this block does
                // nothing.
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }

                // ModoDebug chooses the demo or production endpoint. Both use Transport security
                // because both URLs are HTTPS (an http ComprobanteManager.UrlBasePAC goes without).
                if (SesionManager.ModoDebug == true)
                {
                    // The binding is cast to BasicHttpBinding, so the configured binding for this
                    // client must be of that type or the cast throws InvalidCastException.
                    finkokWSApplication.Endpoint.Address = new System.ServiceModel.EndpointAddress(UrlWSDebug);
                    ((System.ServiceModel.BasicHttpBinding)(finkokWSApplication.Endpoint.Binding)).Security.Mode = ComprobanteManager.ObtenerModoSeguridadPAC(finkokWSApplication.Endpoint.Address); //Esta linea necesaria para consumir timbrado protegido con SSL
                }
                else
                {
                    finkokWSApplication.Endpoint.Address = new System.ServiceModel.EndpointAddress(UrlWSProduccion);
                    ((BasicHttpBinding)(finkokWSApplication.Endpoint.Binding)).Security.Mode = ComprobanteManager.ObtenerModoSeguridadPAC(finkokWSApplication.Endpoint.Address); //Esta linea necesaria para consumir timbrado protegido con SSL
                }

                // The stamp request carries the comprobante bytes exactly as received, plus the
                // PAC credentials. No encoding or validation happens in this method.
                FinkokWS.stamp finkokWSStamp = new FinkokWS.stamp();
                finkokWSStamp.xml = comprobanteBase64;
                finkokWSStamp.username = usuarioFinkok;
                finkokWSStamp.password = contraseniaFinkok;

                FinkokWS.stampResponse respuestaWS = null;
                // VerificarRegistroCliente throws when the issuer cannot be found or registered.
                // That exception is caught below, logged and rethrown, so the stamp call is never
                // reached for an unregistered issuer.
                bool clienteRegistrado = VerificarRegistroCliente(emisorRFC, usuarioFinkok, contraseniaFinkok);

                // Second pause point for an attached debugger, placed after the registration check
                // and before the stamp request is sent.
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }

                // Writes the outgoing request to a file only on desktop runs with a debugger
                // attached. Web sessions skip it because the Temporal folder lookup depends on the
                // executable's location.
                if (System.Diagnostics.Debugger.IsAttached && SesionManager.EsWeb == false)
                {
                    ObtenerSoapRequest(finkokWSStamp);
                }

                // The actual stamping round trip. A SOAP fault or communication error surfaces as
                // an exception and goes to the catch block.
                respuestaWS = finkokWSApplication.stamp(finkokWSStamp);

                // Same condition as the request dump, so in a debug desktop session both
                // soaprequest.xml and soapresponse.xml reflect the same call.
                if (System.Diagnostics.Debugger.IsAttached && SesionManager.EsWeb == false)
                {
                    ObtenerSoapResponse(respuestaWS);
                }

                // Records the PAC status code for every stamp attempt, whether it succeeded or
                // not.
                log.Info("CodeStatusPAC=" + respuestaWS.stampResult.CodEstatus);

                // A non-null reply is mapped by the stamp overload, which decides success purely
                // from the presence of incidents.
                if (respuestaWS != null)
                {
                    respuestaPAC = ObtenerResultadoPAC(respuestaWS);
                }

                // After mapping, an error result is only logged here; it is still returned to the
                // caller, who must check HuboError.
                if (respuestaPAC != null)
                {
                    if (respuestaPAC.HuboError == true)
                    {
                        log.Error("---(inmediato)resultadoPAC tiene error");
                    }
                }
                else
                {
                    // Reached when the reply was null and no mapping happened; a synthetic error
                    // response with an empty error number replaces the null.
                    log.Error("La respuesta del Web Service fué nula");
                    respuestaPAC = new RespuestaWSPACBase(huboError: true, numeroError: string.Empty, mensaje: "La respuesta del Web Service fué nula", cadenaTimbre: string.Empty);
                }

                // Returns the mapped result, which is either a success with the stamped XML or an
                // error built from the first incident.
                return respuestaPAC;

            }
            catch (Exception ex)
            {
                // The message names the PAC as the literal "Finkok", while the other Finkok
                // methods look the name up from SesionManagerBase.PACSeleccionado.
                log.Error(string.Format("Ocurrió un problema al tratar de realizar la llamada al web service del PAC: {0}", "Finkok"), ex);
                // A bare throw keeps the original stack trace for callers.
                throw;
            }


        }

        /// <summary>
        /// Método que retorna la tabla que representa la solicitud SOAP enviada al PAC (Finkok) respectivamente (Solamente en modo Debug).
        /// </summary>
        /// <remarks>La carpeta Temporal debe estar en la raíz del ejecutable.</remarks>
        /// <remarks>A partir de su ejecución encuentra un archivo en C:\SEFEL Escritorio\Bin\CFD40x(o3)\Temporal\soaprequest.xml.</remarks>
        /// <param name="stamp"></param>
        /// <returns></returns>
        public static string ObtenerSoapRequest(FinkokWS.stamp stamp)
        {
            // Builds a Windows-style path under the current application folder. The file is
            // overwritten on every call, so only the latest request is kept.
            string fileName = Utilerias.ObtenerRutaActual() + "\\Temporal\\soaprequest.xml";
            // StreamWriter creates or truncates the file. If the Temporal folder does not exist
            // the constructor throws and no request is written.
            System.IO.StreamWriter myWriter = new System.IO.StreamWriter(fileName);
            // The serializer is built from the runtime type of the stamp object, so the file holds
            // the stamp element as XmlSerializer renders it, not the full SOAP envelope.
            System.Xml.Serialization.XmlSerializer mySerializer = new System.Xml.Serialization.XmlSerializer(stamp.GetType());
            mySerializer.Serialize(myWriter, stamp);
            // Closing flushes the buffered text to disk; reading the file back before this would
            // return incomplete content.
            myWriter.Close();

            // Returns what was just written, so the caller gets the same text that now sits in
            // soaprequest.xml.
            return System.IO.File.ReadAllText(fileName);
        }

        /// <summary>
        /// Método que retorna la tabla que representa la respuesta recibida del PAC (Finkok) respectivamente (Solamente en Modo Debug)
        /// </summary>
        /// <remarks>La carpeta Temporal debe estar en la raiz del ejecutable.</remarks>
        /// <remarks>A partir de su ejecución encuentra un archivo en C:\SEFEL Escritorio\Bin\CFD40x(o3)\Temporal\soapresponse.xml.</remarks>
        /// <param name="stampResp"></param>
        /// <returns></returns>
        public static string ObtenerSoapResponse(FinkokWS.stampResponse stampResp)
        {
            // Mirrors the request dump but writes to soapresponse.xml, again replacing the
            // previous file on each call.
            string fileName = Utilerias.ObtenerRutaActual() + "\\Temporal\\soapresponse.xml";
            System.IO.StreamWriter myWriter = new System.IO.StreamWriter(fileName);
            // Serializes the response object from the generated client, so the file reflects the
            // data after WCF deserialized it, not the raw bytes received.
            System.Xml.Serialization.XmlSerializer mySerializer = new System.Xml.Serialization.XmlSerializer(stampResp.GetType());
            mySerializer.Serialize(myWriter, stampResp);
            // Must run before the read-back so the buffered output reaches the file.
            myWriter.Close();

            return System.IO.File.ReadAllText(fileName);

        }

        /// <summary>
        /// Maps a stamp reply. With no incidents it returns success carrying the status code, fault
        /// code and fault string (nulls turned into empty strings) and the stamped XML. Otherwise
        /// it builds an error from the first incident only.
        /// </summary>
        private static RespuestaWSPACBase ObtenerResultadoPAC(FinkokWS.stampResponse resWS)
        {
            // A stamp counts as successful only when there are no incidents. Success returns the
            // stamped XML, and this same XML also goes into XmlTimbre.
            if (resWS.stampResult.Incidencias == null || resWS.stampResult.Incidencias.Count() == 0)
            {
                // CodEstatus becomes TipoExcepcion even on success, so callers can read the PAC
                // status text from the success object.
                string tipoExcepcion = resWS.stampResult.CodEstatus ?? "";
                string numeroError = resWS.stampResult.faultcode ?? "";
                string mensaje = resWS.stampResult.faultstring ?? "";
                string xmlComprobante = resWS.stampResult.xml;
                // Updates the class-wide copy of the last stamped XML before the response is
                // built.
                XMLUltimoTimbrado = xmlComprobante;

                // No QR image is produced here; CodigoBidimensional is always null on a successful
                // stamp from this method.
                byte[] codigoBidimensionalBytes = null;

                // The stamped XML is read a second time and passed as cadenaTimbre, so the same
                // text reaches both XmlComprobante and the timbre field.
                var xmlTimbre = resWS.stampResult.xml;

                return new RespuestaWSPACBase(huboError: false, numeroError: numeroError, mensaje: mensaje, cadenaTimbre: xmlTimbre)
                {
                    CodigoBidimensional = codigoBidimensionalBytes,
                    TipoExcepcion = tipoExcepcion,
                    XmlComprobante = xmlComprobante
                };
            }

            // Only the first incident is reported. Any further incidents in the array are ignored
            // by this mapping.
            string tipoError = resWS.stampResult.Incidencias[0].IdIncidencia;
            string numeroErrorTipoError = resWS.stampResult.Incidencias[0].CodigoError;
            string mensajeError = resWS.stampResult.Incidencias[0].MensajeIncidencia;

            // When ExtraInfo has text it is appended after an arrow; for example MensajeIncidencia
            // "Sello invalido" and ExtraInfo "detalle" give "Sello invalido-> detalle".
            if (!string.IsNullOrEmpty(resWS.stampResult.Incidencias[0].ExtraInfo))
            {
                mensajeError = mensajeError + "-> " + resWS.stampResult.Incidencias[0].ExtraInfo;
            }

            // Error responses carry empty strings for both the XML and the timbre, never null.
            string xmlComprobanteRespuesta = "";
            string cadenaCodigoBidimensional = "";
            // When the first incident's id equals this fixed identifier, the id itself becomes the
            // error number and the message is replaced by the expired-certificate text, discarding
            // any ExtraInfo appended above.
            if (tipoError == "b8e1c3f6-0cf2-46a8-aadd-bdfea7c66731")
            {
                numeroErrorTipoError = tipoError;
                mensajeError = "Incidencia de Certificado Vencido";
            }
            // TipoExcepcion holds the incident id, which lets callers tell incident kinds apart
            // without parsing the message.
            return new RespuestaWSPACBase(huboError: true, numeroError: numeroErrorTipoError, mensaje: mensajeError, cadenaTimbre: cadenaCodigoBidimensional)
            {
                TipoExcepcion = tipoError,
                XmlComprobante = xmlComprobanteRespuesta
            };
        }


        /// <summary>
        /// Método que cancela un comprobante por medio de Finkok (PAC).
        /// </summary>
        /// <param name="jDatosComprobanteStr">Datos Extra del Comprobante (información necesaria para cancelar por medio del PAC).</param>
        /// <param name="codigoMotivo">Motivo por el que se cancela el Comprobante.</param>
        /// <param name="folioFiscalSustitucion">Folio Fiscal del comprobante que contienen en todos los comprobantes |Nunca</param>
        /// <param name="usuarioFinkok">Usuario del PAC.</param>
        /// <param name="contraseniaFinkok">Contraseña del PAC.</param>
        /// <param name="cerPemBytes"></param>
        /// <param name="llavePemBytes"></param>
        /// <returns></returns>
        public static RespuestaWSPACBase CancelarFinkok(string jDatosComprobanteStr, string codigoMotivo, string folioFiscalSustitucion, string usuarioFinkok, string contraseniaFinkok, byte[] cerPemBytes, byte[] llavePemBytes)
        {
            // Holds the mapped result or a synthetic error response; the method has no try/catch,
            // so exceptions from parsing or the service call reach the caller without being logged
            // here.
            RespuestaWSPACBase respuestaPAC = null;

            // The JSON must describe a DatosComprobante; its UUID, EmisorRFC, Id, Serie, Folio and
            // TipoDocumento are all read below.
            POCOS.DatosComprobante datosComprobante = UtileriasCore.DesSerializarJson<POCOS.DatosComprobante>(jDatosComprobanteStr);

            // The cancel request takes an array, but this method always sends exactly one UUID,
            // the one from the comprobante data.
            List<FinkokWS_Cancel.UUID> uuids = new List<FinkokWS_Cancel.UUID>();

            // The substitution folio and the reason code are passed through untouched; any rule
            // about which reason needs a substitution folio is left to the PAC.
            uuids.Add(new FinkokWS_Cancel.UUID()
            {
                UUID1 = datosComprobante.UUID,
                FolioSustitucion = folioFiscalSustitucion,
                Motivo = codigoMotivo
            });

            // The certificate and key arrive as PEM bytes and go straight into the request
            // together with the PAC credentials and the issuer RFC as taxpayer_id.
            FinkokWS_Cancel.cancel cancelOperation = new FinkokWS_Cancel.cancel();
            cancelOperation.cer = cerPemBytes;
            cancelOperation.key = llavePemBytes;
            cancelOperation.username = usuarioFinkok;
            cancelOperation.password = contraseniaFinkok;
            cancelOperation.taxpayer_id = datosComprobante.EmisorRFC;
            cancelOperation.UUIDS = uuids.ToArray();

            FinkokWS_Cancel.ApplicationClient finkokWSApplication = new FinkokWS_Cancel.ApplicationClient();
            // Sets the process-wide protocol again, since this method may be the first PAC call in
            // the process.
            System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            // Cancellation uses its own demo and production URLs, separate from the stamping ones.
            if (SesionManager.ModoDebug == true)
            {
                finkokWSApplication.Endpoint.Address = new System.ServiceModel.EndpointAddress(UrlWSDebugCancelacion);
                ((System.ServiceModel.BasicHttpBinding)(finkokWSApplication.Endpoint.Binding)).Security.Mode = ComprobanteManager.ObtenerModoSeguridadPAC(finkokWSApplication.Endpoint.Address);
            }
            else
            {
                finkokWSApplication.Endpoint.Address = new System.ServiceModel.EndpointAddress(UrlWSProduccionCancelacion);
                ((System.ServiceModel.BasicHttpBinding)(finkokWSApplication.Endpoint.Binding)).Security.Mode = ComprobanteManager.ObtenerModoSeguridadPAC(finkokWSApplication.Endpoint.Address);
            }

            // In Desarrollo no request is sent and no backup file is written; the fixed success
            // response below is returned instead.
            if (SesionManager.Entorno != Entorno.Desarrollo)
            {
                // The reply is interpreted by the cancellation overload, which looks at status
                // texts before folio codes.
                var respuestaWS = finkokWSApplication.cancel(cancelOperation);

                if (respuestaWS != null)
                {
                    respuestaPAC = ObtenerResultadoPAC(respuestaWS);

                    // Only a successful cancellation is logged with the comprobante id and backed
                    // up to disk; failures are returned without a log entry.
                    if (!respuestaPAC.HuboError)
                    {
                        log.Info($"Operación=Cancelación|Id={datosComprobante.Id}|Mensaje={respuestaPAC.Mensaje}");

                        // The backup content is the response's XmlTimbre. The cancellation mapping
                        // passes the acuse as its timbre text, and that acuse is empty unless the
                        // folio came back with status 201 and a non-empty acuse.
                        RespaldarCancelacion(datosComprobante.Id, datosComprobante.Serie, datosComprobante.Folio, datosComprobante.TipoDocumento.ToString(), respuestaPAC.XmlTimbre, SesionManager.FechaActual);
                    }

                }
                else
                {
                    // A null reply becomes an error result with an empty error number, matching
                    // the stamping method's null handling.
                    respuestaPAC = new RespuestaWSPACBase(huboError: true, numeroError: string.Empty, mensaje: "La respuesta del Web Service fué nula", cadenaTimbre: string.Empty);
                }
            }
            else
            {
                // Positional arguments: no error, number "0", a fixed message and an empty timbre.
                respuestaPAC = new RespuestaWSPACBase(false, "0", "Cancelado Debug Correctamente", "");
            }

            return respuestaPAC;

        }

        /// <summary>
        /// Método que retorna una tabla que representa el resultado de la operación de cancelación del PAC (FInkok).
        /// </summary>
        /// <param name="resWS">Resultado de la Cancelación que regresó el PAC.</param>
        /// <returns></returns>
        private static RespuestaWSPACBase ObtenerResultadoPAC(FinkokWS_Cancel.cancelResponse resWS)
        {
            // Maps a cancellation reply into HuboError, an internal error number and a message.
            // Status texts are checked first, then the first folio's status code. The acuse is
            // returned as the timbre text only on a 201 result.
            if (resWS.cancelResult != null)
            {
                // The acuse starts empty and is filled only in the 201 branch, so every other
                // outcome returns an empty timbre.
                string acuse = "";
                // The raw CodEstatus is kept as TipoExcepcion for every outcome, including those
                // whose number is replaced below.
                string tipoError = resWS.cancelResult.CodEstatus;
                string numeroErrorFinkok = resWS.cancelResult.CodEstatus;

                // This starting message is overwritten by every branch below; it only matters if a
                // new branch forgets to set its own message.
                string mensajePAC = resWS.cancelResult.Acuse;
                bool huboError = true;

                // Text checks are case-insensitive via ToLower and run in order. An
                // invalid-credentials status maps to -1, "no encontrado" to -3, "fecha de timbrado
                // menor a" to -6 and "cancelacion en proceso" to -7.
                if (resWS.cancelResult.CodEstatus != null && resWS.cancelResult.CodEstatus.ToLower() == "invalid username or password")
                {
                    huboError = true;
                    mensajePAC = "Nombre de usuario o contraseña invalidos";
                    numeroErrorFinkok = "-1";
                }
                else if (resWS.cancelResult.CodEstatus != null && resWS.cancelResult.CodEstatus.ToLower().Contains("no encontrado"))
                {
                    huboError = true;
                    mensajePAC = resWS.cancelResult.CodEstatus;
                    numeroErrorFinkok = "-3";
                }
                else if (resWS.cancelResult.CodEstatus != null && resWS.cancelResult.CodEstatus.ToLower().Contains("fecha de timbrado menor a"))
                {
                    huboError = true;
                    mensajePAC = resWS.cancelResult.CodEstatus;
                    numeroErrorFinkok = "-6";
                }
                else if (resWS.cancelResult.CodEstatus != null && resWS.cancelResult.CodEstatus.ToLower().Contains("cancelacion en proceso"))
                {
                    huboError = true;
                    mensajePAC = resWS.cancelResult.CodEstatus;
                    numeroErrorFinkok = "-7";
                }
                else
                {
                    // A status saying the UUID is already queued in either cancellation buffer is
                    // treated as success. The raw status is used as both message and number, so
                    // callers see the PAC text rather than a numeric code.
                    if (resWS.cancelResult.CodEstatus != null && 
                        (resWS.cancelResult.CodEstatus.ToLower().Contains("Already in PendingBuffer".ToLower()) 
                         || resWS.cancelResult.CodEstatus.ToLower().Contains("Already in BufferCancellation".ToLower())))
                    {
                        huboError = false;
                        mensajePAC = resWS.cancelResult.CodEstatus;
                        numeroErrorFinkok = resWS.cancelResult.CodEstatus;

                    }
                    else if (resWS.cancelResult.Folios != null && resWS.cancelResult.Folios.Length > 0)
                    {
                        // This comparison converts the code to an integer, while the later checks
                        // compare strings. A null code converts to 0 and falls to a later branch,
                        // but a non-numeric code makes Convert.ToInt32 throw FormatException
                        // before those checks run.
                        if (Convert.ToInt32(resWS.cancelResult.Folios[0].EstatusUUID) == 201)
                        {
                            huboError = false;
                            mensajePAC = "Folio '" + resWS.cancelResult.Folios[0].UUID + "' cancelado correctamente";
                            numeroErrorFinkok = "0";
                            // The acuse is copied only when the PAC actually returned one;
                            // otherwise the success response carries an empty timbre.
                            if (!string.IsNullOrEmpty(resWS.cancelResult.Acuse))
                            {
                                acuse = resWS.cancelResult.Acuse;
                            }
                        }
                        else if (resWS.cancelResult.Folios[0].EstatusUUID == "704")
                        {
                            huboError = true;
                            mensajePAC = "Existe un problema con el encripyado o generacion de los archivos pem";
                            numeroErrorFinkok = "-4";
                        }
                        else if (resWS.cancelResult.Folios[0].EstatusUUID == "708")
                        {
                            huboError = true;
                            mensajePAC = "Respuesta de PAC: No se pudo conectar al SAT";
                            // -7 is also used by the "cancelacion en proceso" branch, so the
                            // number alone does not tell these two cases apart; the message does.
                            numeroErrorFinkok = "-7";
                        }
                        else if (resWS.cancelResult.Folios[0].EstatusUUID == "202")
                        {
                            huboError = true;
                            mensajePAC = "Respuesta de PAC: UUID Previamente cancelado";
                            numeroErrorFinkok = "-9";
                        }
                        else if (resWS.cancelResult.Folios[0].EstatusUUID == "205")
                        {
                            huboError = true;
                            mensajePAC = "Respuesta de PAC: UUID No existe";
                            numeroErrorFinkok = "-8";
                        }
                        else if (resWS.cancelResult.Folios[0].EstatusUUID == "207")
                        {
                            huboError = true;
                            // The message is a multi-line literal that keeps its embedded
                            // indentation, so it appears with leading spaces on each bullet when
                            // shown to the user.
                            mensajePAC = "No se pudo cancelar por los siguientes motivos: \r\n                            * Se debe esperar al menos una media hora para que la informacion del SAT se actualice (motivo 01) \r\n                            * La factura sustituyente no se pudo relacionar con la factura a cancelar\r\n                            * Relacion de CFDI incorrecta: Relacion entre las facturas no es la correcta\r\n                            * Folio de sustitución no existe o es incorrecto\r\n                            ";
                            numeroErrorFinkok = "-10";
                        }
                        else
                        {
                            huboError = true;
                            // Any other code ends here; for example a folio status of "300" yields
                            // -5 with the text "No se pudo cancelar el folio, el resultado fue
                            // '300'".
                            mensajePAC = $"No se pudo cancelar el folio, el resultado fue '{resWS.cancelResult.Folios[0].EstatusUUID}'";
                            numeroErrorFinkok = "-5";
                        }
                    }
                    else
                    {
                        // No matching status text and no folios at all means the PAC gave nothing
                        // to judge, so this is reported as error -2.
                        huboError = true;
                        mensajePAC = "El proceso de cancelación no regresó los folios cancelados";
                        numeroErrorFinkok = "-2";
                    }
                }

                // The acuse goes in as cadenaTimbre, which is what CancelarFinkok later reads back
                // for its backup file.
                return new RespuestaWSPACBase(huboError, numeroErrorFinkok, mensajePAC, acuse) { TipoExcepcion = tipoError };
            }
            else
            {
                // A null cancelResult also maps to number -1, the same number as invalid
                // credentials; TipoExcepcion distinguishes the two.
                string tipoError = @"cancelResult == nulo";
                string numeroError = "-1";
                string mensaje = "Cancel Result es nulo";
                string xmlComprobante = "";
                string descripcion = "";

                return new RespuestaWSPACBase(huboError: true, numeroError: numeroError, mensaje: mensaje, cadenaTimbre: descripcion) { TipoExcepcion = tipoError, XmlComprobante = xmlComprobante };
            }
        }


        /// <summary>
        /// Respalda una cancelación en carpeta.
        /// </summary>
        /// <param name="idComprobante"></param>
        /// <param name="serie"></param>
        /// <param name="folio"></param>
        /// <param name="mensajePAC"></param>
        /// <param name="tipoDocumento"></param>
        /// <param name="dateTime"></param>
        public static void RespaldarCancelacion(int idComprobante, string serie, string folio, string tipoDocumento, string mensajePAC, DateTime dateTime)
        {
            // Backups go to an XMLComprobantes folder under the application path, which is created
            // on first use.
            string ruta = UtileriasCore.ObtenerRutaActual() + "\\XMLComprobantes";

            if (!System.IO.Directory.Exists(ruta))
            {
                System.IO.Directory.CreateDirectory(ruta);
            }

            // File.WriteAllText replaces an existing file with the same name. The name uses the
            // logged-in user's server id; for example type "Factura", user 7, serie null and folio
            // "15" give ComprobanteCancelación_Factura_Usr7_-15.xml. The dateTime argument is not
            // part of the name.
            System.IO.File.WriteAllText(ruta + $"\\ComprobanteCancelación_{tipoDocumento}_Usr{SesionManager.Usuario.IdUsuarioServidor}_{serie ?? ""}-{folio}.xml", mensajePAC);

        }

        /// <summary>
        /// Método que retorna una tabla que representa el estatus SAT del comprobante consultado en el PAC (FInkok).
        /// </summary>
        /// <param name="jDatosComprobanteStr">Datos Extra del comprobante que contiene información necesaria para realizar la operación.</param>
        /// <param name="usuarioFinkok">El usuario para acceder al PAC.</param>
        /// <param name="contraseniaFinkok">El password para acceder al PAC.</param>
        /// <returns></returns>
        public static RespuestaWSPACBase ObtenerEstatusSATFinkok(string jDatosComprobanteStr, string usuarioFinkok, string contraseniaFinkok)
        {
            // Any exception is logged with the PAC name from the session and rethrown unchanged.
            try
            {
                RespuestaWSPACBase respuestaPAC = null;

                // Only UUID, EmisorRFC, ReceptorRFC and Total are taken from the parsed data.
                DatosComprobante datosComprobante = UtileriasCore.DesSerializarJson<DatosComprobante>(jDatosComprobanteStr);


                // In Desarrollo the pending-cancellation query runs first. A result with Estado
                // "C" and EstatusUUID "201" short-circuits into a "cancelado" answer carrying that
                // query's XML.
                if (SesionManager.Entorno == Entorno.Desarrollo) //Comppeende los ambientes de Desarrollo y SandBox
                {
                    // ObtenerPendienteCancelacion also checks the environment. In Desarrollo it
                    // returns its fixed response, which is built without assigning Estado or
                    // EstatusUUID in this class.
                    var respuestaPendiente = ObtenerPendienteCancelacion(datosComprobante.UUID, usuarioFinkok, contraseniaFinkok);

                    if (respuestaPendiente.Estado == "C" && respuestaPendiente.EstatusUUID == "201")
                    {
                        return new RespuestaWSPACBase(false, String.Empty, "", "") { Estado = "cancelado", EstatusCancelacion = "cancelado", EsCancelable = "[N/A]", XmlComprobante = respuestaPendiente.XmlComprobante };
                    }
                }

                // Status queries reuse the cancellation service client and its URLs.
                FinkokWS_Cancel.ApplicationClient finkokWSApplication = new FinkokWS_Cancel.ApplicationClient();
                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;


                if (SesionManager.ModoDebug == true)
                {
                    finkokWSApplication.Endpoint.Address = new System.ServiceModel.EndpointAddress(UrlWSDebugCancelacion);
                    ((System.ServiceModel.BasicHttpBinding)(finkokWSApplication.Endpoint.Binding)).Security.Mode = ComprobanteManager.ObtenerModoSeguridadPAC(finkokWSApplication.Endpoint.Address);
                }
                else
                {
                    finkokWSApplication.Endpoint.Address = new System.ServiceModel.EndpointAddress(UrlWSProduccionCancelacion);
                    ((System.ServiceModel.BasicHttpBinding)(finkokWSApplication.Endpoint.Binding)).Security.Mode = ComprobanteManager.ObtenerModoSeguridadPAC(finkokWSApplication.Endpoint.Address);
                }


                // The SAT status query identifies the comprobante by issuer RFC, receiver RFC,
                // UUID and total.
                var finkokWSGetStatus = new FinkokWS_Cancel.get_sat_status();
                finkokWSGetStatus.username = usuarioFinkok;
                finkokWSGetStatus.password = contraseniaFinkok;
                finkokWSGetStatus.taxpayer_id = datosComprobante.EmisorRFC;
                finkokWSGetStatus.rtaxpayer_id = datosComprobante.ReceptorRFC;
                finkokWSGetStatus.uuid = datosComprobante.UUID;
                // The decimal-to-string conversion uses the current culture, so a total of 1160.5
                // becomes "1160.5" or "1160,5" depending on the machine's regional settings.
                finkokWSGetStatus.total = datosComprobante.Total.ToString();

                // Outside Desarrollo the real query runs; in Desarrollo the fixed success response
                // below is returned without contacting the PAC.
                if (SesionManager.Entorno != Entorno.Desarrollo)
                {
                    var respuestaWS = finkokWSApplication.get_sat_status(finkokWSGetStatus);

                    if (respuestaWS != null)
                    {
                        respuestaPAC = ObtenerResultadoPAC(respuestaWS);

                        // Only successful queries are logged; errors return to the caller without
                        // a log entry at this point.
                        if (!respuestaPAC.HuboError)
                        {
                            log.Info($"Operación=Get Status SAT|UUID={datosComprobante.UUID}|Mensaje={respuestaPAC.Mensaje}");

                        }
                    }
                    else
                    {
                        respuestaPAC = new RespuestaWSPACBase(huboError: true, numeroError: string.Empty, mensaje: "La respuesta del Web Service fué nula", cadenaTimbre: string.Empty);
                    }
                }
                else
                {
                    // The fixed response sets no Estado, EsCancelable or EstatusCancelacion, so
                    // those fields stay at the response's own defaults.
                    respuestaPAC = new RespuestaWSPACBase(false, "0", "Get Status SAT Debug Correcto", "");
                }

                return respuestaPAC;

            }
            catch (Exception ex)
            {
                log.Error(string.Format("Ocurrió un problema al tratar de realizar la llamada al web service del PAC: {0}", UtileriasCore.DescripcionEnum<PAC>(SesionManagerBase.PACSeleccionado)), ex);
                throw;
            }


        }

        /// <summary>
        /// Consulta las solicitudes de cancelación pendientes de un comprobante en lo especifico.
        /// </summary>
        /// <param name="jDatosComprobanteStr"></param>
        /// <param name="usuarioFinkok"></param>
        /// <param name="contraseniaFinkok"></param>
        /// <returns></returns>
        public static List<string> ObtenerSolicitudesCancelacionSATFinkok(string jDatosComprobanteStr, string usuarioFinkok, string contraseniaFinkok)
        {
            // Exceptions, including the one thrown for a null reply, are logged with the PAC name
            // and rethrown.
            try
            {
                // Returned as null only if it is never assigned; in practice the code either
                // assigns it or throws.
                List<string> uuidsCancelacionPendiente = null;

                // Only ReceptorRFC is used from the parsed data; the comprobante's own UUID is not
                // sent.
                DatosComprobante datosComprobante = UtileriasCore.DesSerializarJson<DatosComprobante>(jDatosComprobanteStr);


                FinkokWS_Cancel.ApplicationClient finkokWSApplication = new FinkokWS_Cancel.ApplicationClient();
                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;


                if (SesionManager.ModoDebug == true)
                {
                    // The security mode is set twice; the second assignment decides the mode
                    // actually used.
                    finkokWSApplication.Endpoint.Address = new System.ServiceModel.EndpointAddress(UrlWSDebugCancelacion);
                    ((System.ServiceModel.BasicHttpBinding)(finkokWSApplication.Endpoint.Binding)).Security.Mode = System.ServiceModel.BasicHttpSecurityMode.None;
                    ((System.ServiceModel.BasicHttpBinding)(finkokWSApplication.Endpoint.Binding)).Security.Mode = ComprobanteManager.ObtenerModoSeguridadPAC(finkokWSApplication.Endpoint.Address);
                }
                else
                {
                    finkokWSApplication.Endpoint.Address = new System.ServiceModel.EndpointAddress(UrlWSProduccionCancelacion);
                    ((System.ServiceModel.BasicHttpBinding)(finkokWSApplication.Endpoint.Binding)).Security.Mode = ComprobanteManager.ObtenerModoSeguridadPAC(finkokWSApplication.Endpoint.Address);
                }

                // get_pending lists cancellation requests pending for the receiver RFC, so the
                // result covers every pending UUID for that receiver and not just this
                // comprobante.
                var finkokWSGetPending = new FinkokWS_Cancel.get_pending();
                finkokWSGetPending.username = usuarioFinkok;
                finkokWSGetPending.password = contraseniaFinkok;
                finkokWSGetPending.rtaxpayer_id = datosComprobante.ReceptorRFC;


                // Unlike the status and cancellation methods, this query runs in every
                // environment, including Desarrollo.
                var respuestaWS = finkokWSApplication.get_pending(finkokWSGetPending);

                if (respuestaWS != null)
                {
                    uuidsCancelacionPendiente = ObtenerResultadoPAC(respuestaWS);
                }
                else
                {
                    // A null reply is turned into an exception rather than an empty list, so
                    // callers never receive null from a null reply.
                    throw new Exception("La respuesta del Web Service fué nula");
                }

                return uuidsCancelacionPendiente;

            }
            catch (Exception ex)
            {
                log.Error(string.Format("Ocurrió un problema al tratar de realizar la llamada al web service del PAC: {0}", UtileriasCore.DescripcionEnum<PAC>(SesionManagerBase.PACSeleccionado)), ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the pending UUIDs when the PAC error text is null or empty, and throws with the
        /// PAC error otherwise. If the PAC sends no error but a null uuids array, ToList throws
        /// ArgumentNullException.
        /// </summary>
        private static List<string> ObtenerResultadoPAC(FinkokWS_Cancel.get_pendingResponse response)
        {
            List<string> uuids = new List<string>();

            if (string.IsNullOrEmpty(response.get_pendingResult.error))
            {
                uuids = response.get_pendingResult.uuids.ToList();
            }
            else
            {
                // The thrown message prefixes the PAC text; the public caller logs it and rethrows
                // it.
                throw new Exception("Error de PAC: " + response.get_pendingResult.error);
            }

            return uuids;
        }


        /// <summary>
        /// Método que retorna el resultado obtenido proveniente del Web Service de cancelación del PAC Finkok.
        /// </summary>
        /// <param name="resultado">Resultado de la consulta que regresó el servicio web de Finkok</param>
        /// <returns>Tabla que representa el resultado de la solicitud del estatus del comprobante.</returns>
        private static RespuestaWSPACBase ObtenerResultadoPAC(FinkokWS_Cancel.get_sat_statusResponse resultado)
        {


            // Success requires an empty error and a ValidacionEFOS other than "404"; a null
            // ValidacionEFOS counts as not "404".
            if (string.IsNullOrEmpty(resultado.get_sat_statusResult.error))
            {
                if ((resultado.get_sat_statusResult.sat.ValidacionEFOS ?? "") != "404")
                {
                    // The success response copies the SAT fields; a missing EstatusCancelacion is
                    // shown as "[N/A]".
                    return new RespuestaWSPACBase(false, "", "", "")
                    {
                        EsCancelable = resultado.get_sat_statusResult.sat.EsCancelable,
                        Estado = resultado.get_sat_statusResult.sat.Estado,
                        EstatusCancelacion = resultado.get_sat_statusResult.sat.EstatusCancelacion ?? "[N/A]"
                    };
                }
            }

            string descripcion = string.Empty;
            // The description combines the SAT status code and the PAC error; for example code
            // "ABC" and error "fallo" give "[ABC]:fallo". This path also runs when the error is
            // empty but ValidacionEFOS is "404", which gives "[ABC]:".
            descripcion = $"[{resultado.get_sat_statusResult.sat.CodigoEstatus}]:{resultado.get_sat_statusResult.error}";
            // Estado is ValidacionEFOS only when error is null. An empty-string error, which
            // passed the IsNullOrEmpty check above, still sets Estado to "Error".
            return new RespuestaWSPACBase(true, resultado.get_sat_statusResult.sat.CodigoEstatus, descripcion, string.Empty) { Estado = (resultado.get_sat_statusResult.error == null ? resultado.get_sat_statusResult.sat.ValidacionEFOS : "Error") };
        }

        /// <summary>
        /// Consulta el estatus SAT del CFDI en cuestión.
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="usuarioFinkok"></param>
        /// <param name="contraseniaFinkok"></param>
        /// <returns></returns>
        public static RespuestaWSPACBase ObtenerPendienteCancelacion(string uuid, string usuarioFinkok, string contraseniaFinkok)
        {
            // Exceptions are logged with the PAC name from the session and rethrown.
            try
            {
                RespuestaWSPACBase respuestaPAC = null;
                var uuidParametro = uuid;

                FinkokWS_Cancel.ApplicationClient finkokWSApplication = new FinkokWS_Cancel.ApplicationClient();
                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                if (SesionManager.ModoDebug == true)
                {
                    finkokWSApplication.Endpoint.Address = new System.ServiceModel.EndpointAddress(UrlWSDebugCancelacion);
                    ((System.ServiceModel.BasicHttpBinding)(finkokWSApplication.Endpoint.Binding)).Security.Mode = ComprobanteManager.ObtenerModoSeguridadPAC(finkokWSApplication.Endpoint.Address);
                }
                else
                {
                    finkokWSApplication.Endpoint.Address = new System.ServiceModel.EndpointAddress(UrlWSProduccionCancelacion);
                    ((System.ServiceModel.BasicHttpBinding)(finkokWSApplication.Endpoint.Binding)).Security.Mode = ComprobanteManager.ObtenerModoSeguridadPAC(finkokWSApplication.Endpoint.Address);
                }


                // The pending-cancellation query needs only the credentials and the UUID; no RFC
                // is sent.
                FinkokWS_Cancel.query_pending_cancellation query_pending = new FinkokWS_Cancel.query_pending_cancellation();
                query_pending.username = usuarioFinkok;
                query_pending.password = contraseniaFinkok;
                query_pending.uuid = uuidParametro;

                // In Desarrollo the query is skipped and a fixed success response is returned
                // instead.
                if (SesionManager.Entorno != Entorno.Desarrollo)
                {
                    var respuestaWS = finkokWSApplication.query_pending_cancellation(query_pending);

                    if (respuestaWS != null)
                    {
                        // Success carries the PAC's status, the UUID status code and any XML the
                        // PAC returned for the comprobante.
                        respuestaPAC = ObtenerResultadoPAC(respuestaWS);

                        if (!respuestaPAC.HuboError)
                        {
                            // The log entry reuses the "Get Status SAT" operation label, so
                            // pending-cancellation queries appear under that label in the log.
                            log.Info($"Operación=Get Status SAT|UUID={uuidParametro}|Mensaje={respuestaPAC.Mensaje}");

                        }
                    }
                    else
                    {
                        respuestaPAC = new RespuestaWSPACBase(huboError: true, numeroError: string.Empty, mensaje: "La respuesta del Web Service fué nula", cadenaTimbre: string.Empty);
                    }
                }
                else
                {
                    respuestaPAC = new RespuestaWSPACBase(false, "0", "Get Status SAT Debug Correcto", "");
                }

                return respuestaPAC;

            }
            catch (Exception ex)
            {
                log.Error(string.Format("Ocurrió un problema al tratar de realizar la llamada al web service del PAC: {0}", UtileriasCore.DescripcionEnum<PAC>(SesionManagerBase.PACSeleccionado)), ex);
                throw;
            }
        }

        /// <summary>
        /// Método que retorna el resultado obtenido proveniente del Web Service de consulta perteneciente en el estatus SAT perteneciente a Finkok.
        /// </summary>
        /// <param name="resultado">Resultado de la consulta que regresó el servicio web de Finkok</param>
        /// <returns>Tabla que representa el resultado de la solicitud del estatus del comprobante.</returns>
        private static RespuestaWSPACBase ObtenerResultadoPAC(FinkokWS_Cancel.query_pending_cancellationResponse resultado)
        {

            // Any non-empty error text makes the result an error; otherwise status, uuid_status
            // and xml are copied as they are.
            if (string.IsNullOrEmpty(resultado.query_pending_cancellationResult.error))
            {
                return new RespuestaWSPACBase(false, "", "", "")
                {
                    Estado = resultado.query_pending_cancellationResult.status,
                    EstatusUUID = resultado.query_pending_cancellationResult.uuid_status,
                    XmlComprobante = resultado.query_pending_cancellationResult.xml
                };
            }

            string descripcion = string.Empty;
            // The same error text fills both parts; for example error "E1" gives "[E1]:E1", and
            // "E1" also becomes the error number.
            descripcion = $"[{resultado.query_pending_cancellationResult.error}]:{resultado.query_pending_cancellationResult.error}";
            // Estado keeps the PAC status even on error, so callers can still read it.
            return new RespuestaWSPACBase(true, resultado.query_pending_cancellationResult.error, descripcion, string.Empty) { Estado = resultado.query_pending_cancellationResult.status };
        }


        /// <summary>
        /// Método que verifica que los datos de registro del cliente existan en Finkok, por lo que si no existen realiza el registro necesario para realizar las operaciones de timbrado
        /// de los comprobantes.
        /// </summary>
        /// <param name="emisorRFC"></param>
        /// <param name="usuarioFinkok"></param>
        /// <param name="contraseniaFinkok"></param>
        /// <returns></returns>
        public static bool VerificarRegistroCliente(string emisorRFC, string usuarioFinkok, string contraseniaFinkok)
        {
            // Builds its own binding in code instead of using configuration, so the registration
            // client's settings do not depend on the config file.
            EndpointAddress endpointDir = null;

            System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            if (SesionManager.ModoDebug == true)
            {
                endpointDir = new EndpointAddress(UrlWSDebugRegistro);
            }
            else
            {
                endpointDir = new EndpointAddress(UrlWSProduccionRegistro);
            }

            System.ServiceModel.BasicHttpBinding finkokRegWSBinding = new System.ServiceModel.BasicHttpBinding();
            // Maximum buffer and message sizes allow replies up to int.MaxValue bytes.
            finkokRegWSBinding.MaxBufferSize = int.MaxValue;
            finkokRegWSBinding.MaxReceivedMessageSize = int.MaxValue;
            // Both send and receive time out after five minutes.
            finkokRegWSBinding.SendTimeout = TimeSpan.FromMinutes(5);
            finkokRegWSBinding.ReceiveTimeout = TimeSpan.FromMinutes(5);
            // Transport security is set here and then replaced right after the client is created
            // by the mode ObtenerModoSeguridadPAC gives for the endpoint address.
            finkokRegWSBinding.Security = new System.ServiceModel.BasicHttpSecurity()
            {
                Mode = System.ServiceModel.BasicHttpSecurityMode.Transport
            };

            FinkokRegWS.ApplicationClient finkokRegWSApplication = new FinkokRegWS.ApplicationClient(finkokRegWSBinding, endpointDir);
            ((System.ServiceModel.BasicHttpBinding)(finkokRegWSApplication.Endpoint.Binding)).Security.Mode = ComprobanteManager.ObtenerModoSeguridadPAC(finkokRegWSApplication.Endpoint.Address);

            // Looks up the issuer under the reseller account; the returned users array tells
            // whether the RFC is already registered.
            var respuestaGetWS = finkokRegWSApplication.get(new FinkokRegWS.get()
            {
                reseller_username = usuarioFinkok,
                reseller_password = contraseniaFinkok,
                taxpayer_id = emisorRFC
            });

            // An empty or null users array with no message means not registered, so registration
            // follows. An empty array with a message is treated as a failed lookup and throws.
            if (respuestaGetWS.getResult.users == null || respuestaGetWS.getResult.users.Length == 0)
            {
                if (string.IsNullOrEmpty(respuestaGetWS.getResult.message))
                {
                    try
                    {
                        // Registers the RFC with type_user "O". The added stamp is built from two
                        // separate reads of DateTime.Now in the format yyyy-MM-ddTHH:mm:ss, local
                        // time.
                        var respuestaAddWS = finkokRegWSApplication.add(new FinkokRegWS.add()
                        {
                            reseller_password = contraseniaFinkok,
                            reseller_username = usuarioFinkok,
                            taxpayer_id = emisorRFC,
                            type_user = "O",
                            added = DateTime.Now.ToString("yyyy-MM-dd") + "T" + DateTime.Now.ToString("HH:mm:ss")
                        });

                        // Any value other than true, including null, counts as failure.
                        if (respuestaAddWS.addResult.success != true)
                        {
                            throw new Exception("No se pudo registrar el cliente (" + emisorRFC + ") en el PAC: " + (respuestaAddWS.addResult.message ?? "[Sin mensaje]"));
                        }

                        return true;
                    }
                    catch (Exception ex)
                    {
                        // This catch also catches the exception thrown just above, so a rejected
                        // registration surfaces with both prefixes, e.g. "No se pudo registrar el
                        // cliente (RFC) en el PAC, problema con la llamada al webService: No se
                        // pudo registrar el cliente (RFC) en el PAC: mensaje".
                        throw new Exception("No se pudo registrar el cliente (" + emisorRFC + ") en el PAC, problema con la llamada al webService: " + ex.Message);
                    }
                }
                else
                {
                    throw new Exception("No se pudo validar la existencia del cliente con RFC (" + emisorRFC + ") en el PAC: " + respuestaGetWS.getResult.message);
                }
            }
            else
            {
                // Any registered user for the RFC counts as registered; the users themselves are
                // not inspected.
                return true;
            }

        }

        /// <summary>
        /// Retrieves the stamped XML for a UUID, trying issued and then received comprobantes. It
        /// returns null when neither lookup finds it and throws for any other PAC error. It has no
        /// try/catch of its own.
        /// </summary>
        public static string ObtenerXMLDesdePACPorUUIDSTFinkok(string uuid, string emisorRFC, string usuarioFinkok, string contraseniaFinkok)
        {
            string XMLComprobante = null;

            UtilitiesFinkokWS.ApplicationClient finkokWSApplication = new UtilitiesFinkokWS.ApplicationClient();
            System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;


            if (SesionManager.ModoDebug == true)
            {
                finkokWSApplication.Endpoint.Address = new System.ServiceModel.EndpointAddress(UrlWSDebugUtilerias);
                ((BasicHttpBinding)(finkokWSApplication.Endpoint.Binding)).Security.Mode = ComprobanteManager.ObtenerModoSeguridadPAC(finkokWSApplication.Endpoint.Address);
            }
            else
            {
                finkokWSApplication.Endpoint.Address = new System.ServiceModel.EndpointAddress(UrlWSProduccionUtilerias);
                ((BasicHttpBinding)(finkokWSApplication.Endpoint.Binding)).Security.Mode = ComprobanteManager.ObtenerModoSeguridadPAC(finkokWSApplication.Endpoint.Address);
            }

            ((BasicHttpBinding)(finkokWSApplication.Endpoint.Binding)).MaxReceivedMessageSize = int.MaxValue;
            ((BasicHttpBinding)(finkokWSApplication.Endpoint.Binding)).MaxBufferSize = int.MaxValue;
            ((BasicHttpBinding)(finkokWSApplication.Endpoint.Binding)).MaxBufferPoolSize = 512 * 1024;

            // The same request object is reused for both lookups; only invoice_type changes
            // between them.
            UtilitiesFinkokWS.get_xml finkokWSGetXML = new UtilitiesFinkokWS.get_xml();
            finkokWSGetXML.username = usuarioFinkok;
            finkokWSGetXML.password = contraseniaFinkok;
            finkokWSGetXML.taxpayer_id = emisorRFC;
            finkokWSGetXML.uuid = uuid;
            finkokWSGetXML.invoice_type = "I";

            var respuestaWS = finkokWSApplication.get_xml(finkokWSGetXML);

            // The first lookup is for issued comprobantes ("I"). A null response or a UUID not
            // found triggers a second lookup as received ("R").
            if (respuestaWS != null)
            {
                // The mapping returns null only for a "not exists" error, and throws for other
                // errors before the second lookup can run.
                XMLComprobante = ObtenerResultadoPAC(respuestaWS);
            }
            if (XMLComprobante == null)
            {
                //llamarlo también para los comprobantes recibidos
                finkokWSGetXML.invoice_type = "R";
                // The second call reuses the same client and credentials with invoice_type "R".
                respuestaWS = finkokWSApplication.get_xml(finkokWSGetXML);

                if (respuestaWS != null)
                {
                    XMLComprobante = ObtenerResultadoPAC(respuestaWS);
                }
                else
                {
                    // A null reply on the second lookup returns null directly, just as a "not
                    // exists" result would.
                    return null;
                }
            }

            return XMLComprobante;

        }

        /// <summary>
        /// Returns the XML when there is no error text, returns null when the error contains "NOT
        /// EXISTS" in any letter case, and throws for every other error.
        /// </summary>
        private static string ObtenerResultadoPAC(UtilitiesFinkokWS.get_xmlResponse response)
        {
            if (string.IsNullOrEmpty(response.get_xmlResult.error))
            {
                return response.get_xmlResult.xml;
            }
            else
            {
                // The ToUpper match means "not exists", "Not Exists" and "UUID NOT EXISTS" all
                // count as not found.
                if (!response.get_xmlResult.error.ToUpper().Contains("NOT EXISTS"))
                {
                    throw new Exception("Error en procesar solicitud en PAC: " + response.get_xmlResult.error);
                }
                else
                {
                    return null;
                }
            }

        }

        #endregion

        #region Quadrum

        /// <summary>
        /// Obtiene los archivos XML de contrato y de privacidad a firmar.
        /// </summary>
        public static Tuple<bool, string, string> ObtenerContratoSTFinkok(DatosEmpresaFirmaContrato datosEmpresaFirmaContrato, string usuarioFinkok)
        {
            // The contract client uses its own demo and production URLs, chosen by ModoDebug like
            // the other services.
            var finkokWSApplication = new FinkokWS_Sign.ApplicationClient();
            System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            if (SesionManager.ModoDebug == true)
            {
                finkokWSApplication.Endpoint.Address = new System.ServiceModel.EndpointAddress(UrlWSDebugSign);
                ((System.ServiceModel.BasicHttpBinding)(finkokWSApplication.Endpoint.Binding)).Security.Mode = ComprobanteManager.ObtenerModoSeguridadPAC(finkokWSApplication.Endpoint.Address);
            }
            else
            {
                finkokWSApplication.Endpoint.Address = new System.ServiceModel.EndpointAddress(UrlWSProduccionSign);
                ((System.ServiceModel.BasicHttpBinding)(finkokWSApplication.Endpoint.Binding)).Security.Mode = ComprobanteManager.ObtenerModoSeguridadPAC(finkokWSApplication.Endpoint.Address);
            }

            // The request sends the company name, RFC and address from the caller's data; the PAC
            // user name goes in the email field.
            var finkokWSGetContract = new FinkokWS_Sign.get_contracts();
            finkokWSGetContract.name = datosEmpresaFirmaContrato.Nombre;
            finkokWSGetContract.taxpayer_id = datosEmpresaFirmaContrato.RFC;
            finkokWSGetContract.address = datosEmpresaFirmaContrato.Direccion;
            finkokWSGetContract.email = usuarioFinkok;

            // Returns (true, contract, privacy) on success, (false, PAC error, "") on a PAC error
            // and (false, "El resultado fue nulo", "") on a null reply. Exceptions from the call
            // are not caught.
            var respuestaWS = finkokWSApplication.get_contracts(finkokWSGetContract);
            if (respuestaWS != null)
            {
                var respuestaPAC = ObtenerResultadoPAC(respuestaWS);

                if (!respuestaPAC.HuboError)
                {
                    // Console output only; it has no effect on the returned tuple.
                    Console.WriteLine("Correcto..");
                    return new Tuple<bool, string, string>(true, respuestaPAC.Contrato, respuestaPAC.Privacidad);
                }
                else
                {
                    return new Tuple<bool, string, string>(false, respuestaPAC.Mensaje, string.Empty);
                }
            }
            else
            {
                return new Tuple<bool, string, string>(false, "El resultado fue nulo", string.Empty);
            }

        }

        /// <summary>
        /// Se obtiene la respuesta del PAC para el get xml del contrato a firmar en Quadrum
        /// </summary>
        /// <param name="resWS"></param>
        /// <returns><see cref="RespuestaWSPACBase"/></returns>
        private static RespuestaWSPACBase ObtenerResultadoPAC(FinkokWS_Sign.get_contractsResponse resWS)
        {

            // Only an explicit true counts as success; a null success flag goes to the error path.
            if (resWS.get_contractsResult.success == true)
            {
                // Even on success the error text is kept as the error number, so callers should
                // rely on HuboError, not on this field.
                string numeroError = resWS.get_contractsResult.error;

                return new RespuestaWSPACBase(huboError: false, numeroError: numeroError, mensaje: "", cadenaTimbre: "")
                {
                    Contrato = resWS.get_contractsResult.contract,
                    Privacidad = resWS.get_contractsResult.privacy
                };
            }

            // The single error string fills the type, number and message alike, so all three hold
            // the same text.
            string tipoError = resWS.get_contractsResult.error;
            string numeroErrorTipoError = resWS.get_contractsResult.error;
            string mensajeError = resWS.get_contractsResult.error;

            return new RespuestaWSPACBase(huboError: true, numeroError: numeroErrorTipoError, mensaje: mensajeError, cadenaTimbre: "")
            {
                TipoExcepcion = tipoError,
            };
        }


        /// <summary>
        /// Firma el contrato seleccionado por el usuario en su empresa.
        /// </summary>
        /// <param name="rfc"></param>
        /// <param name="archivoXmlContratoBytes"></param>
        /// <param name="archivoXmlPrivacidadBytes"></param>
        /// <param name="snid"></param>
        /// <returns></returns>
        public static Tuple<bool, string> FirmarContratoSTFinkok(string rfc, byte[] archivoXmlContratoBytes, byte[] archivoXmlPrivacidadBytes, string snid)
        {
            // Same endpoint selection as the contract download, so signing in debug mode goes to
            // the same host that served the contracts.
            var finkokWSApplication = new FinkokWS_Sign.ApplicationClient();
            System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            if (SesionManager.ModoDebug == true)
            {
                finkokWSApplication.Endpoint.Address = new System.ServiceModel.EndpointAddress(UrlWSDebugSign);
                ((System.ServiceModel.BasicHttpBinding)(finkokWSApplication.Endpoint.Binding)).Security.Mode = ComprobanteManager.ObtenerModoSeguridadPAC(finkokWSApplication.Endpoint.Address);
            }
            else
            {
                finkokWSApplication.Endpoint.Address = new System.ServiceModel.EndpointAddress(UrlWSProduccionSign);
                ((System.ServiceModel.BasicHttpBinding)(finkokWSApplication.Endpoint.Binding)).Security.Mode = ComprobanteManager.ObtenerModoSeguridadPAC(finkokWSApplication.Endpoint.Address);
            }

            // The contract and privacy XML bytes are sent as received, together with the snid
            // value; no content check happens here.
            var finkokWSSignContract = new FinkokWS_Sign.sign_contract();
            finkokWSSignContract.snid = snid;
            finkokWSSignContract.contract_xml = archivoXmlContratoBytes;
            finkokWSSignContract.privacy_xml = archivoXmlPrivacidadBytes;

            // Returns (true, message) on success, (false, message) on a PAC error and (false,
            // null-reply text) when the reply is null. Exceptions from the call propagate.
            var respuestaWS = finkokWSApplication.sign_contract(finkokWSSignContract);
            if (respuestaWS != null)
            {
                var respuestaPAC = ObtenerResultadoPAC(respuestaWS);

                if (!respuestaPAC.HuboError)
                {
                    // Console output traces the outcome and does not change the returned tuple.
                    Console.WriteLine("Correcto..");
                    Console.WriteLine(respuestaPAC.Mensaje);

                    return new Tuple<bool, string>(true, respuestaPAC.Mensaje);
                }
                else
                {
                    // On error the number and the message are printed; both hold the same PAC
                    // text, as built by the signing overload.
                    Console.WriteLine("Error");
                    Console.WriteLine(respuestaPAC.NumeroError);
                    Console.WriteLine(respuestaPAC.Mensaje);

                    return new Tuple<bool, string>(false, respuestaPAC.Mensaje);
                }
            }
            else
            {
                return new Tuple<bool, string>(false, "La respuesta del Web Service fué nula");
            }

        }

        /// <summary>
        /// Se obtiene la respuesta del PAC para la firmeza del contrato Quadrum.
        /// </summary>
        /// <param name="resWS"></param>
        /// <returns></returns>
        private static RespuestaWSPACBase ObtenerResultadoPAC(FinkokWS_Sign.sign_contractResponse resWS)
        {
            // Success copies the PAC message into both Descripcion and Mensaje; the signing method
            // returns Mensaje.
            if (resWS.sign_contractResult.success == true)
            {
                return new RespuestaWSPACBase(false, "", "", "")
                {
                    Descripcion = resWS.sign_contractResult.message,
                    Mensaje = resWS.sign_contractResult.message
                };
            }

            // On failure the PAC message fills the type, number and message, so the caller
            // receives the PAC text unchanged.
            string tipoError = resWS.sign_contractResult.message;
            string numeroErrorTipoError = resWS.sign_contractResult.message;
            string mensajeError = resWS.sign_contractResult.message;

            return new RespuestaWSPACBase(huboError: true, numeroError: numeroErrorTipoError, mensaje: mensajeError, cadenaTimbre: "")
            {
                TipoExcepcion = tipoError,
            };
        }

        #endregion

    }
}
