/*
 * Wraps the PAC's SOAP services for stamping, cancellation, status and XML queries, cancellation
 * requests and contract signing. Timbrar seals the invoice by building its original chain and
 * running openssl through a batch file in Temporal, checks the issuer's registration, sends the
 * XML and merges the stamp. Certificate-based calls write the DER files, run openssl, poll until
 * the outputs are free, then read and delete them. Most calls choose demo or production URLs by
 * SesionManager.ModoDebug, and several defer to a ComprobanteManager delegate when one is set. The
 * chain is kept per thread in cadenaOriginalActual, so Timbrar reads it on the same thread right
 * after sealing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Xml.Serialization;
using RalnoNex.FinkokWS;
using RalnoNex.Clases.Sistema;
using EmisorCredencial = RalnoNex.Clases.Sistema.EmisorCredencial;
using System.Threading;
using System.ServiceModel;
using RalnoNex.Clases.POCOS;
using System.Net;
using RalnoNex.SAT.v33;
using RalnoNex.Enums;
using RalnoNex.FinkokWS_Cancel;
using RalnoNex.Interfaces;

namespace RalnoNex.Clases.PACS
{
    /// <summary>
    /// Encargada de realizar el proceso de Timbrado utilizando el PAC Finkok
    /// </summary>
    public class STFinkok : ServicioTimbrado<STFinkok>, IServicioTimbradoCancelado
    {
        /// <summary>
        /// Variable Global para la clase que hace la llamada al log
        /// </summary>
        private static readonly NLog.Logger log = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Sent as the user name of the stamping, cancellation, registration and utilities
        /// requests. ObtenerContrato also sends it as the e-mail field of the contract request.
        /// </summary>
        static string UsuarioFinkok = "usuario.pac@correo.example";

        /// <summary>
        /// Password de Finkok
        /// </summary>
        private static string ContraseniaFinkok = Utilerias.ObtenerContraseniaValida().Replace("vv", "Vv");

        /// <summary>
        /// Formato para el PAC finkok para el sello de contrato
        /// </summary>
        static string SNIDProduccion = "SNID_PRODUCCION_PLACEHOLDER";

        /// <summary>
        /// Formato para el PAC finkok para el sello de contrato en modo debug
        /// </summary>
        static string SNIDDebug = "SNID_DEBUG_PLACEHOLDER";

        /// <summary>
        /// Cadena original del Comprobante actual
        /// </summary>
        [ThreadStatic]
        static string cadenaOriginalActual;

        /// <summary>
        /// Indica si el PAC requiere credenciales de usuario y contraseña
        /// </summary>
        public override bool RequiereCredenciales
        {
            get
            {
                //En finkok no requiere credenciales de usuario y contraseña
                return false;
            }
        }

        /// <summary>
        /// Determina si la cancelación de un comprobante consume o no un timbre
        /// </summary>
        public override bool CancelacionConsumeTimbre => false;

        /// <summary>
        /// Indica si se omite agregar el timbre fiscal al comprobante después de timbrar
        /// </summary>
        public bool IgnorarActualizarComprobanteSEFEL { get; set; }

        /// <summary>
        /// Constructor de la clase
        /// </summary>
        /// <param name="credenciales">Emisor credenciales a utilizar</param>
        public STFinkok(EmisorCredencial credenciales) : base(credenciales)
        {
            // Each service gets a demo URL and a production URL, both passed through
            // ComprobanteManager.AplicarUrlBasePAC. The operations below choose between them with
            // SesionManager.ModoDebug each time they build a client, so a change of mode takes
            // effect without a new instance.
            UrlWSDebug = ComprobanteManager.AplicarUrlBasePAC("https://demo-facturacion.finkok.com/servicios/soap/stamp.wsdl");
            UrlWSProduccion = ComprobanteManager.AplicarUrlBasePAC("https://facturacion.finkok.com/servicios/soap/stamp.wsdl");

            // The cancellation service also answers the receipt, SAT status, pending-cancellation,
            // pending-request, accept/reject and related-UUID requests, so all of those use this
            // pair.
            UrlWSDebugCancelacion = ComprobanteManager.AplicarUrlBasePAC("https://demo-facturacion.finkok.com/servicios/soap/cancel.wsdl");
            UrlWSProduccionCancelacion = ComprobanteManager.AplicarUrlBasePAC("https://facturacion.finkok.com/servicios/soap/cancel.wsdl");

            // Only VerificarRegistroCliente uses this pair.
            UrlWSDebugRegistro = ComprobanteManager.AplicarUrlBasePAC("https://demo-facturacion.finkok.com/servicios/soap/registration.wsdl");
            UrlWSProduccionRegistro = ComprobanteManager.AplicarUrlBasePAC("https://facturacion.finkok.com/servicios/soap/registration.wsdl");

            // ObtenerXMLDesdePACPorUUID uses this pair. GenerarReporte and GetXML build the
            // production utilities address themselves and do not read these fields.
            UrlWSDebugUtilerias = ComprobanteManager.AplicarUrlBasePAC("https://demo-facturacion.finkok.com/servicios/soap/utilities.wsdl");
            UrlWSProduccionUtilerias = ComprobanteManager.AplicarUrlBasePAC("https://facturacion.finkok.com/servicios/soap/utilities.wsdl");

            // ObtenerContrato and FirmarContrato use this pair, which points at a different host
            // from the other services.
            UrlWSDebugSign = ComprobanteManager.AplicarUrlBasePAC("https://manifiesto.cfdiquadrum.com.mx:8008/servicios/soap/firmar.wsdl");
            UrlWSProduccionSign = ComprobanteManager.AplicarUrlBasePAC("https://manifiesto.cfdiquadrum.com.mx/servicios/soap/firmar.wsdl");
            
        }

        /// <summary>
        /// Realiza una llamada al WS de STFinkok para timbrar el comprobante actual
        /// </summary>
        /// <param name="comprobante">Comprobante a Timbrar</param>
        /// <returns>La respuesta del WS</returns>
        public override RespuestaWSPAC Timbrar(ref ComprobanteObj comprobante)
        {
            // The whole stamping flow sits in one try, so any exception from sealing,
            // registration, the service call or the stamp merge is logged with the selected PAC's
            // description and then rethrown unchanged.
            try
            {
                RespuestaWSPAC resultadoPAC = null;

                //Si el sello generado del comprobante esta en blanco, obtener sello de un PAC, ya que no en todos los comprobantes se genera de acuerdo al estándar del SAT
                if (ComprobanteManager.VersionCFDIActual <= 3.3M || string.IsNullOrEmpty(comprobante.Sello))
                {
                    // Sealing runs for every invoice when the current CFDI version is 3.3 or
                    // lower, even one that already carries a seal. For later versions it runs only
                    // when the seal is empty. For example, version 4.0 with a seal already present
                    // skips this block.
                    SesionManagerBase.DebugMsg("Inicia generar sello ...", NivelAlerta.Debug);
                    comprobante.Sello = STFinkok.GenerarSelloFinkok(comprobante);
                    // The chain GenerarSelloFinkok just signed on this thread; an invoice that
                    // already carries its seal keeps its own chain.
                    comprobante.CadenaOriginal = STFinkok.cadenaOriginalActual;
                }

                //9OCT2020 Validar estatus del comprobante
                if (comprobante.Estatus != Enums.Estatus.Activo)
                {
                    // The status check comes after sealing. An inactive invoice therefore still
                    // goes through seal generation, with its temporary files, and gets its seal
                    // overwritten before it is rejected here.
                    log.Error("El comprobante no tiene estatus de activo, no puede realizar el proceso de Timbrado");
                    throw new Exception("El comprobante no tiene estatus de activo, no puede realizar el proceso de Timbrado");
                }

                // The XML is built after the seal and the status check, so the bytes sent carry
                // the seal set above. The same array goes to the delegate when one is configured.
                byte[] cfdi = comprobante.GenerarXMLBase64ByteArray();      //Obtener el CFDI al final, cuando ya contiene el sello

                #region Finkok
                // Definition of the request
                
                if (ComprobanteManager.FuncionTimbradoEspecialSTFinkok == null)
                {
                    // A new generated client is created on every call, and its address and
                    // security mode are overwritten below. The binding is cast to
                    // BasicHttpBinding, so any other binding type makes that cast throw
                    // InvalidCastException.
                    var stamp = new FinkokWS.ApplicationClient();
                    var request = new FinkokWS.stamp();

                    //Para efecto de la firma del contrato.
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;


                    //Ambiente real o pruebas
                    if (SesionManager.ModoDebug)
                    {
                        // The security mode comes from ObtenerModoSeguridadPAC given the final
                        // address, so it has to be set after the address is assigned.
                        stamp.Endpoint.Address = new System.ServiceModel.EndpointAddress(UrlWSDebug);
                        ((BasicHttpBinding)stamp.Endpoint.Binding).Security.Mode = ComprobanteManager.ObtenerModoSeguridadPAC(stamp.Endpoint.Address);
                    }
                    else
                    {
                        stamp.Endpoint.Address = new System.ServiceModel.EndpointAddress(UrlWSProduccion);
                        ((BasicHttpBinding)stamp.Endpoint.Binding).Security.Mode = ComprobanteManager.ObtenerModoSeguridadPAC(stamp.Endpoint.Address);
                    }

                    // The request carries the array from GenerarXMLBase64ByteArray together with
                    // the class-wide user and password.
                    request.xml = cfdi;
                    request.username = UsuarioFinkok;
                    request.password = ContraseniaFinkok;

                    // Invocation of the method stamp
                    stampResponse response = null;

                    // Registration is checked before every stamp, and this happens before the
                    // environment check, so the registration service is contacted even in
                    // Desarrollo. An RFC missing at the PAC is added. Any failure throws out of
                    // Timbrar before stamping. The boolean result is not read, because the method
                    // never returns false.
                    VerificarRegistroCliente(comprobante.Emisor);

                    //El entorno es real o no es debug ("Local")
                    if (SesionManager.Entorno != Entorno.Desarrollo)
                    {
                        //Se haya puesto para recopilar error de Finkok
                        if (Debugger.IsAttached && !SesionManager.EsWeb)
                        {
                            // With a debugger attached outside the web build, the request and the
                            // response are dumped to fixed files under Temporal. The text these
                            // dumps return is discarded.
                            ObtenerSoapRequest(request);
                        }

                        // Invocation of the method stamp of Service.
                        response = stamp.stamp(request);

                        if (Debugger.IsAttached && !SesionManager.EsWeb)
                        {
                            ObtenerSoapResponse(response);
                        }
                    }
                    else
                    {
                        //COMPLEMENTO FICTICIO PARA EFECTOS DE DEBUG
                        comprobante.Complemento = ObtenerComplementoDebug(comprobante);

                        // Invocation of the method stamp of Service.
                        response = new stampResponse() { stampResult = new AcuseRecepcionCFDI() { CodEstatus = "0", xml = comprobante.GenerarXML(), Incidencias = new Incidencia[0] } };

                        // Desarrollo never reaches the stamping service. The response is built
                        // locally with status "0", no incidences and the invoice's own XML, to
                        // which ObtenerXMLTimbradoDebug appends a fixed stamp complement. The
                        // result handling below then sees a successful stamp.
                        response.stampResult.xml = ObtenerXMLTimbradoDebug(comprobante, response.stampResult.xml);
                    }

                    #region FIN
                    log.Info("CodeStatusPAC=" + response.stampResult.CodEstatus);

                    if (response != null)
                    {
                        // ObtenerResultadoPAC turns any incidence, or a missing XML, into an error
                        // result. Only a non-empty XML counts as success.
                        resultadoPAC = ObtenerResultadoPAC(response);
                    }
                    #endregion
                }
                else
                {
                    // When the delegate is set, it replaces the whole exchange, including the
                    // registration check and the Desarrollo shortcut. It receives the XML bytes,
                    // the PAC credentials and the issuer RFC.
                    resultadoPAC = ComprobanteManager.FuncionTimbradoEspecialSTFinkok(cfdi, UsuarioFinkok, ContraseniaFinkok, comprobante.Emisor.RFC);
                }

                #endregion

                // A null result can only come from the delegate or from a null response. It is
                // turned into an error result instead of an exception.
                if (resultadoPAC  != null)
                {
                    if (!resultadoPAC.HuboError)
                    {
                        // On success the stamped XML is backed up first, keyed by id, series,
                        // folio and document type. The backup happens even when
                        // IgnorarActualizarComprobanteSEFEL is set.
                        ComprobanteManager.RespaldarXmlTimbre(comprobante.Id, comprobante.Serie, comprobante.Folio, comprobante.TipoDocumento.ToString(), resultadoPAC.XmlComprobante);
                        if (!IgnorarActualizarComprobanteSEFEL)
                        {
                            // AgregarTimbreFiscal returns the invoice to use from now on, and
                            // because comprobante is passed by ref, the caller's variable is
                            // replaced with it. With the flag set, the caller keeps the sealed
                            // object without the fiscal stamp added.
                            comprobante = resultadoPAC.AgregarTimbreFiscal(comprobante, Enums.PAC.PACFk10852);
                        }
                    }
                    else
                    {
                        // An error result is returned to the caller rather than thrown, so callers
                        // must check HuboError.
                        log.Error("---(inmediato)resultadoPAC tiene error");
                    }

                }
                else
                {
                    log.Error("La respuesta del Web Service fué nula");
                    resultadoPAC = new RespuestaWSPAC(true, string.Empty, "La respuesta del Web Service fué nula", string.Empty);
                }

                return resultadoPAC;
            }
            catch (Exception excGeneral)
            {
                log.Error(string.Format("Ocurrió un problema al tratar de realizar la llamada al web service del PAC: {0}", SesionManager.PACSeleccionado.DescripcionEnum()), excGeneral);
                throw;
            }
        }

        /// <summary>
        /// Obtiene el XML request del método de Finkok
        /// </summary>
        /// <param name="stamp"></param>
        /// <returns></returns>
        public static string ObtenerSoapRequest(stamp stamp)
        {
            // The request is serialized with XmlSerializer to Temporal\soaprequest.xml under
            // Utilerias.ObtenerRutaActual and then read back. Each call overwrites the previous
            // dump, and concurrent callers share the one file. The Temporal folder has to exist
            // already, because StreamWriter does not create it.
            string rutaSoap = $@"{Utilerias.ObtenerRutaActual()}\Temporal\soaprequest.xml";
            var writer = new System.IO.StreamWriter(rutaSoap);
            XmlSerializer serilizer = new XmlSerializer(stamp.GetType());

            serilizer.Serialize(writer, stamp);
            writer.Close();

            return File.ReadAllText(rutaSoap);
        }

        /// <summary>
        /// Obtiene el XML response del método de Finkok
        /// </summary>
        /// <param name="stampResp"></param>
        /// <returns></returns>
        public static string ObtenerSoapResponse(stampResponse stampResp)
        {
            string rutaSoap = $@"{Utilerias.ObtenerRutaActual()}\Temporal\soapresponse.xml";
            var writer = new System.IO.StreamWriter(rutaSoap);
            XmlSerializer serilizer = new XmlSerializer(stampResp.GetType());

            serilizer.Serialize(writer, stampResp);
            writer.Close();

            return File.ReadAllText(rutaSoap);
        }

        /// <summary>
        /// Valida si la razón social ya está dada de alta en el PAC. Sino se da de alta
        /// </summary>
        /// <param name="emisor"></param>
        /// <returns>true(ya existe o se logró alta), false</returns>
        public bool VerificarRegistroCliente(Emisor emisor)
        {
            EndpointAddress endPoint = null;

            //Para efecto de la firma del contrato.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;


            //Ambiente real o pruebas
            if (SesionManager.ModoDebug)
            {
                endPoint = new EndpointAddress(UrlWSDebugRegistro);
            }
            else
            {
                endPoint = new EndpointAddress(UrlWSProduccionRegistro);
            }

            // The registration client gets a binding built in code. Both size quotas are set to
            // int.MaxValue and the send and receive timeouts to five minutes.
            BasicHttpBinding bi = new BasicHttpBinding();

            // set the size quotas
            bi.MaxBufferSize = int.MaxValue;
            bi.MaxReceivedMessageSize = int.MaxValue;

            //set timeouts
            bi.SendTimeout = TimeSpan.FromMinutes(5);
            bi.ReceiveTimeout = TimeSpan.FromMinutes(5);

            //set text encoding and security
            bi.Security = new BasicHttpSecurity();
            // Transport is only a starting value. Right after the client is created, the mode that
            // ObtenerModoSeguridadPAC picks for the address replaces it.
            bi.Security.Mode = BasicHttpSecurityMode.Transport;

            var clienteRegistro = new FinkokRegWS.ApplicationClient(bi, endPoint);
            ((BasicHttpBinding)clienteRegistro.Endpoint.Binding).Security.Mode = ComprobanteManager.ObtenerModoSeguridadPAC(clienteRegistro.Endpoint.Address);

            // The lookup sends the reseller credentials and the issuer's RFC. An empty users array
            // means the RFC is not registered. When that array comes with a message, the lookup
            // itself failed and the method throws; when there is no message, the RFC is added.
            FinkokRegWS.getResponse response = clienteRegistro.get(new FinkokRegWS.get()
            {
                reseller_username = UsuarioFinkok,
                reseller_password = ContraseniaFinkok,
                taxpayer_id = emisor.RFC
            });

            if (response.getResult.users.Length == 0)
            {
                //Se hace mensaje nulo para indicar error de que la razon social no existe

                if (string.IsNullOrEmpty(response.getResult.message))
                {
                    //Si viene vacío es por que no existe el RFC y entonces indica que no se puede alta sin mensaje
                    //Entonces se da de alta en el PAC el cliente
                    try
                    {
                        FinkokRegWS.addResponse resp;

                        // The RFC is added with type_user "O". The added value is the local date
                        // and time joined by a literal T, in the form yyyy-MM-ddTHH:mm:ss.
                        resp = clienteRegistro.add(new FinkokRegWS.add() { reseller_password = ContraseniaFinkok, reseller_username = UsuarioFinkok, taxpayer_id = emisor.RFC, type_user = "O", added = DateTime.Now.ToString("yyyy-MM-dd") + "T" + DateTime.Now.ToString("HH:mm:ss") });

                        // Any result other than success equal to true throws. The message is the
                        // PAC's text, or "[Sin mensaje]" when none is sent.
                        if (resp.addResult.success != true)
                        {
                            throw new Exception(string.Format("No se pudo registrar el cliente ({0}) en el PAC: {1}", emisor.RFC, resp.addResult.message ?? "[Sin mensaje]"));
                        }

                        return true;
                    }
                    catch (Exception ex)
                    {
                        // This catch also catches the exception thrown just above. A rejected
                        // registration therefore reaches the caller wrapped in the web-service
                        // message, with the PAC's text nested inside ex.Message.
                        throw new Exception(string.Format("No se pudo registrar el cliente ({0}) en el PAC, problema con la llamada al webService: {1}", emisor.RFC, ex.Message));
                    }
                }
                else
                {
                    //Si no viene vacío el mensaje, es por que no existe algún dato de los parámetros que se enviaron
                    throw new Exception(string.Format("No se pudo validar la existencia del cliente con RFC () en el PAC: {0}", response.getResult.message));
                }
            }
            else
            {
                // An RFC with at least one user counts as registered. The method never returns
                // false, since every other path throws.
                return true;
            }
        }

        /// <summary>
        /// Si es debug, te regresa el mismo xml con un timbre cargado ficticio
        /// </summary>
        /// <param name="comprobante">Comprobante base</param>
        /// <param name="xml">xml original</param>
        /// <returns></returns>
        string ObtenerXMLTimbradoDebug(ComprobanteObj comprobante, string xml)
        {
            string rptaConfirmacion = "";

            rptaConfirmacion = @"<cfdi:Complemento><tfd:TimbreFiscalDigital xmlns:tfd=""http://www.sat.gob.mx/TimbreFiscalDigital"" "
              + "xsi:schemaLocation=\"http://www.sat.gob.mx/TimbreFiscalDigital http://www.sat.gob.mx/sitio_internet/cfd/TimbreFiscalDigital/TimbreFiscalDigitalv11.xsd\" "
              + @"Version=""1.1"" SelloCFD=""Ad8yeiId9+jwQQBhqRsuDBxHHFZJGtOZkQI5TXcwxmS2hpY8NoIlx7vxRdbCz8VnUBni2iCnwZWHYmQsMuMCAowpWjETjIth9puJv5nWWy24MSG+W4CYBd1x+tuqm5QO2vQj/t9DIf+INaVTa6eSR8UbYxMhLbSTmEgzZ9mMObiqIDglDuGUyjwE8d7cATi6LKEHHClR5sOUU7VocIyJkcRbE/CwnU53HrDe/HJ8GvXF5ihIOBJt+0KOgksTC/RBZRzjDQBZvktBa3ztFGzhQ99lZg6300xqnzEK91pjPE1v7L8GXLPKpTq+8Hg83Z8diLfhfpJWHpZagPJ78acSKg=="" NoCertificadoSAT=""20001000000300022323"" RfcProvCertif=""FIN1203015JA"" UUID=""00000000-0000-0000-0000-000000000000"" FechaTimbrado=""2017-06-23T08:19:57"" SelloSAT=""ddvQE9t3vV9cI+B7Rys280pMXh6ibaddwgxiHFnQwjb25HgaWiYYOvBBlsroDfXbnl63jOFWwSqwIBZ5GuY3rDMiB9ngnkgVsMjIETqDQJ6DQisJ6sKkbsUkq8tiaHvRLx6idIJ0YAr/TjVr93ppC+4h4xtfzqrCP3oafUaaADbxGqQQpd9U4U7oR7SCg7B7hpLKOuNT6/mqqp99buMLAGGLrk7jqh/t16xbO2fnqgTEqugmnMNM/E7PIem3dnV+tZNeKnivfLtoEqsx/5/8ZiN0XJgpszJFI4/HSqUhgvyjiUzDrJtLl1zHtjLxYvq8o2swlhrIEDcDxK0jaX9bSg==""/>";

            rptaConfirmacion += "</cfdi:Complemento>";

            rptaConfirmacion += "</cfdi:Comprobante>";

            // Every "</cfdi:Comprobante>" in the text is replaced by the fixed complement followed
            // by the closing tag, so the root has to close with exactly that prefix. An XML
            // without that closing tag comes back unchanged.
            xml = xml.Replace("</cfdi:Comprobante>", rptaConfirmacion);

            return xml;

        }


        /// <summary>
        /// Timbrar calls this only in the Desarrollo environment and assigns the Complemento it
        /// returns, built from the invoice passed in, before that invoice's XML is generated.
        /// </summary>
        Complemento ObtenerComplementoDebug(ComprobanteObj comprobante)
        {
            TimbreFiscalDigitalObj tfd = new TimbreFiscalDigitalObj();
            tfd.UUID = Guid.NewGuid().ToString();
            tfd.FechaTimbrado = DateTime.Now;
            tfd.SelloSAT = "00001000000000000000";
            tfd.Version = "1.1";
            tfd.NoCertificadoSAT = "DafwpSOhM4uPO5/frieRE8YTn+Y6JYpkikMcHoJMjkM+5dWqog+vqRRuVhZpd3ZutAEjG9C/7LaaRhYf/dJak9184tsyGZdyMjgBKRGKaiVjt4wHrf894ArS3uRBskuvfIV/E92RDGaGNqUE/LtqAtTiTddsXBd6Hs6E3IP9Djo=";
            tfd.Eliminado = false;
            tfd.RfcProvCertif = "FIN1203015JA";
            tfd.Estatus = Enums.Estatus.Activo;
            tfd.FechaActualizacion = SesionManager.FechaActual;
            tfd.SelloCFD = "qt0mGWqwQB/I9xH838GexKIRcouF4hnyN3jMPNl1l7378/z1drUKXbI2YPZjHl0d6Tw6s+feMB8kU6CWU2bTtVMTOPWXobvCqen6x5Ybn02QDKQ8c5TfNRhmxoFqzn0mXlKsQ73FRvkM9Fq9KagAS0VrxBb3tbZ3AImvjS6oR1M=";
            tfd.PAC = Enums.PAC.PACFk10852;
            return new Complemento(comprobante);
        }



        /// <summary>
        /// Genera el sello del comprobante a partir de su cadena original utilizando openssl
        /// </summary>
        /// <param name="comprobante">Comprobante a sellar</param>
        /// <returns>El sello en base64</returns>
        public static string GenerarSelloFinkok(ComprobanteObj comprobante)
        {
            string path = string.Empty;

            // Outside the web build, when no XSLT path is configured, the chain stylesheet for
            // version 3.3 next to the executing assembly is used. The web build always uses
            // ComprobanteManager.RutaXSLTActual, with no fallback.
            if (!SesionManager.EsWeb)
            {
                if (string.IsNullOrEmpty(ComprobanteManager.RutaXSLTActual))
                {
                    path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\SAT\v33\cadenaoriginal_3_3.xslt";
                }
                else
                {
                    path = ComprobanteManager.RutaXSLTActual;
                }
            }
            else
            {
                path = ComprobanteManager.RutaXSLTActual;
            }

            // contadorIntentos and volverIntentar drive the loop below. The loop repeats the whole
            // preparation, chain included, with a fresh GUID whenever writing the batch file
            // fails.
            int contadorIntentos = 0;

            bool volverIntentar = true;

            // The GUID goes into every temporary file name, so concurrent seals for the same RFC
            // use separate chain, digest, seal and batch files.
            string guidCadOr = Guid.NewGuid().ToString();

            string codigo = string.Empty;
            string cer_pem = string.Empty;

            //Obtener la ruta de root del programa
            string temp = string.Empty;       //Carpeta temporal
            string sslT = string.Empty;             //Carpeta openssl

            string nombreArchivoCer = string.Format("{0}{1}{2}", comprobante.Emisor.RFC, guidCadOr, "_Cer"); //Evitar caracteres
            string nombreArchivoKey = string.Format("{0}{1}{2}", comprobante.Emisor.RFC, guidCadOr, "_Key");
            string ruta_cer = string.Empty;
            string ruta_key = string.Empty;
            // Each pass rebuilds the folders, the chain and the command lines. The loop ends when
            // the batch file is written, or it throws on the sixth failure, when contadorIntentos
            // has reached 5 after the failures counted as 0 through 4.
            while (volverIntentar)
            {
                SesionManagerBase.DebugMsg($"intengo crear bat cadena original: {contadorIntentos} ",  NivelAlerta.Debug);
                if (!SesionManager.EsWeb)
                {
                    // The root is Utilerias.ObtenerRutaActual outside the web build and
                    // RutaRootServidor in the web build. A backslash is appended in both cases,
                    // then openssl\ and Temporal\ are added beneath it.
                    temp = Utilerias.ObtenerRutaActual() + "\\";
                }
                else
                {
                    temp = ComprobanteManager.RutaRootServidor + "\\";
                }
                sslT = temp + "openssl\\";
                temp = temp + "Temporal\\";
                ruta_cer = string.Format(@"{0}{1}{2}.cer", temp, comprobante.Emisor.RFC, guidCadOr);
                ruta_key = string.Format(@"{0}{1}{2}.key", temp, comprobante.Emisor.RFC, guidCadOr);

                // Only Temporal is created on demand. The openssl folder and openssl.exe must
                // already exist, or the batch fails silently and the wait below ends in a timeout.
                if (!Directory.Exists(temp))
                {
                    Directory.CreateDirectory(temp);
                }
                string comando1, comando2, comando3, comando4, comando5, comando6;
                #region comando cadena original
                try
                {
                    // When XSLTLocal is false, the configured path is used as is. When it is true,
                    // the local stylesheet is used and the asynchronous generator is waited on
                    // through .Result, so its failure arrives as an AggregateException, which the
                    // catch logs and rethrows.
                    if (SesionManager.XSLTLocal == false)
                    {
                        SesionManagerBase.DebugMsg("Generando sello cadena original con ruta '" + path + "'", NivelAlerta.Debug);
                        // If building the chain throws or gives no chain, the exception is
                        // logged and rethrown, so nothing is signed over an earlier or empty chain.
                        cadenaOriginalActual = ComprobanteManager.GenerarCadenaOriginalCadenaXML(comprobante.GenerarXML(), path);
                    }
                    else
                    {
                        SesionManagerBase.DebugMsg("Generando sello con cadenaoriginal_local.xslt...",NivelAlerta.Debug );
                        // Only a path containing "cadenaoriginal.xslt" is rewritten. For example,
                        // the default path ending in cadenaoriginal_3_3.xslt is passed through
                        // unchanged.
                        cadenaOriginalActual = ComprobanteManager.GenerarCadenaOriginalCadenaXMLLocal(comprobante.GenerarXML(), path.Replace("cadenaoriginal.xslt", "cadenaoriginal_local.xslt")).Result;
                    }
                    if (string.IsNullOrEmpty(cadenaOriginalActual))
                        throw new Exception("No se pudo generar la cadena original");

                    log.Info("la cadena original es:  " + cadenaOriginalActual);
                }
                catch (Exception e)
                {
                    log.Warn("No se pudo crear la cadena original", e);
                    SesionManagerBase.DebugMsg("No se pudo generar la cadena original", NivelAlerta.Error);
                    throw;
                }

                #endregion
                // Entities are unescaped so the text that gets signed holds the literal
                // characters. "&amp;" is replaced first, so a doubly escaped "&amp;lt;" becomes
                // "&lt;" and then "<" on the following lines. Only the amp, lt and gt spellings
                // listed here are handled; other entities stay as they are.
                cadenaOriginalActual = cadenaOriginalActual.Replace("&amp;", "&");
                cadenaOriginalActual = cadenaOriginalActual.Replace("&Amp;", "&");
                cadenaOriginalActual = cadenaOriginalActual.Replace("&AMP;", "&");
                cadenaOriginalActual = cadenaOriginalActual.Replace("&lt;", "<");
                cadenaOriginalActual = cadenaOriginalActual.Replace("&gt;", ">");
                cadenaOriginalActual = cadenaOriginalActual.Replace("&Lt;", "<");
                cadenaOriginalActual = cadenaOriginalActual.Replace("&Gt;", ">");
                cadenaOriginalActual = cadenaOriginalActual.Replace("&Lt;", "<");
                cadenaOriginalActual = cadenaOriginalActual.Replace("&Gt;", ">");
                cadenaOriginalActual = cadenaOriginalActual.Replace("&LT;", "<");
                cadenaOriginalActual = cadenaOriginalActual.Replace("&GT;", ">");


                Console.WriteLine("Cadena Original-->" + cadenaOriginalActual);
                // The chain is echoed to the console and written to cadenaOr{GUID}.txt, which is
                // the file the dgst step signs. The signed bytes are therefore this text as
                // File.WriteAllText encodes it by default, which is UTF-8 without a byte-order
                // mark.
                File.WriteAllText(temp + "cadenaOr" + guidCadOr + ".txt", cadenaOriginalActual);

                #region comando llaves y sello
                // The issuer's certificate and key bytes are copied into Temporal for openssl to
                // read. The raw key file is removed again in the cleanup, or before the timeout is
                // thrown.
                System.IO.File.WriteAllBytes(ruta_cer, comprobante.Emisor.ArchivoCER);
                System.IO.File.WriteAllBytes(ruta_key, comprobante.Emisor.ArchivoKEY);

                // Step 1 converts the DER certificate to PEM, and -pubkey also writes its public
                // key into the same .pem output.
                comando1 = "\"" + sslT + "openssl.exe\" x509 -inform DER -outform PEM -in \"" + ruta_cer + "\" " + "-pubkey -out \"" + temp + nombreArchivoCer + ".pem\"";

                // Step 2 writes a DER copy of that PEM, which the cleanup removes.
                comando2 = "\"" + sslT + "openssl.exe\" x509 -outform DER -in \"" + temp + nombreArchivoCer + ".pem\"  -out \"" + temp + nombreArchivoCer + ".der\"";

                // Step 3 decrypts the PKCS#8 DER key into a PEM private key. The passphrase is
                // read from the SELLO_FIEL_PASS environment variable, so it does not appear in the
                // batch file text.
                comando3 = "\"" + sslT + "openssl.exe\" pkcs8 -inform DER -in \"" + ruta_key + "\"  -passin env:SELLO_FIEL_PASS -out \"" + temp + nombreArchivoKey + ".pem\"";

                // Step 4 writes a DES3-encrypted copy of the key under the SELLO_PAC_PASS
                // passphrase. The cleanup removes it.
                comando4 = "\"" + sslT + "openssl.exe\" rsa -in \"" + temp + nombreArchivoKey + ".pem\" -des3 -out \"" + temp + nombreArchivoKey + ".enc\" -passout env:SELLO_PAC_PASS";

                // Step 5 signs the chain file with SHA-256 using the plain PEM key, which produces
                // the binary signature digestion{GUID}.bin.
                comando5 = "\"" + sslT + "openssl.exe\" dgst -sha256 -out  \"" + temp + "digestion" + guidCadOr + ".bin" + "\" -sign \""
                     + temp + nombreArchivoKey + ".pem" + "\" \"" + temp + "cadenaOr" + guidCadOr + ".txt" + "\"";

                // Step 6 Base64-encodes the signature on one line (-a -A) into sello{GUID}.txt,
                // the file the wait loop below looks for.
                comando6 = "\"" + sslT + "openssl.exe\" enc -in \"" + temp + "digestion" + guidCadOr + ".bin" + "\" -a -A -out \"" + temp + "sello" + guidCadOr + ".txt" + "\"";

                try
                {
                    // The six commands run in order in one batch. A failing step does not stop the
                    // later ones, so a problem surfaces only as a missing or unreadable seal file.
                    StreamWriter escritor = new StreamWriter(temp + "generarsello" + guidCadOr + ".bat");
                    escritor.WriteLine(comando1);
                    escritor.WriteLine(comando2);
                    escritor.WriteLine(comando3);
                    escritor.WriteLine(comando4);
                    escritor.WriteLine(comando5);
                    escritor.WriteLine(comando6);
                    escritor.Close();
                    // Reaching this line means the chain and the batch are ready. A chain failure
                    // rethrows rather than retrying, so only errors while writing the batch are
                    // retried.
                    volverIntentar = false;
                }
                catch (Exception exc)
                {
                    SesionManagerBase.DebugMsg($"falló crear bat cadena original #{contadorIntentos}: {exc.Message}", NivelAlerta.Error);
                    if (contadorIntentos >= 5)
                    {
                        throw new Exception("Se superó el máximo número de intentos de creación del archivo .bat de generación de sello: " + exc.Message);
                    }

                    // The new GUID changes the batch, chain, digest, seal, .cer and .key file
                    // names for the next pass.
                    guidCadOr = Guid.NewGuid().ToString();
                    contadorIntentos++;
                }
                #endregion
            }

            string salidaEPAC = string.Empty;

            try
            {
                log.Info("se va a ejecutar el siguiente comando para crear el sello: " + $@"{temp}generarsello{guidCadOr}.bat" + " ");
                SesionManagerBase.DebugMsg("se va a ejecutar el siguiente comando para crear el sello: " + $@"{temp}generarsello{guidCadOr}.bat" + " ", NivelAlerta.Debug);
                // By default the batch starts without a shell and its standard output is read to
                // the end. That read blocks until the batch closes its output, and the text is
                // used only in the timeout message.
                if (ComprobanteManager.SegundaOpcionGenerarSello==false)
                {
                    Process p = new Process();
                    p.StartInfo = new ProcessStartInfo($@"{temp}generarsello{guidCadOr}.bat");
                    p.StartInfo.CreateNoWindow = true;
                    p.StartInfo.RedirectStandardOutput = true;
                    p.StartInfo.UseShellExecute = false;
                    // Both passphrases reach the child process through its environment, and a null
                    // FIEL or PAC password becomes an empty string.
                    p.StartInfo.Environment["SELLO_FIEL_PASS"] = comprobante.Emisor.ContraseniaFIEL ?? string.Empty;
                    p.StartInfo.Environment["SELLO_PAC_PASS"] = ContraseniaFinkok ?? string.Empty;
                    p.Start();
                    salidaEPAC = p.StandardOutput.ReadToEnd();
                }
                else
                {
                    // The second option starts the batch and returns at once without reading its
                    // output, so only the file polling below waits for it.
                    Process.Start(new ProcessStartInfo($@"{temp}generarsello{guidCadOr}.bat") { Environment = { ["SELLO_FIEL_PASS"] = comprobante.Emisor.ContraseniaFIEL ?? string.Empty, ["SELLO_PAC_PASS"] = ContraseniaFinkok ?? string.Empty } });
                }
            }
            catch (Exception ex)
            {
                // A failure to start the batch is logged and swallowed. The method then waits for
                // a seal file that never appears and ends with the TimeoutException below.
                log.Error("Error en ejecución comando crear sello", ex);

                SesionManagerBase.DebugMsg("falló crear bat cadena original segunda opción: " + ex.Message, NivelAlerta.Error);
            }

            //Esperar a que se genere el txt de la respuesta del sello
            DateTime inicio = SesionManager.FechaActual;
            int cicloRevisarArch = 0;
            // The loop waits until sello{GUID}.txt exists and can be opened exclusively, checking
            // every 10 ms, so the seal is not read while openssl is still writing it.
            while (!File.Exists(temp + "sello" + guidCadOr + ".txt") || ArchivoEnUso(temp + "sello" + guidCadOr + ".txt"))
            {
                System.Threading.Thread.Sleep(10);

                // The start time is never reset, so once 20 seconds have passed every pass
                // increments cicloRevisarArch. Four passes move it from 0 to 4, and the fifth (4 >
                // 3) throws, roughly 20 seconds plus four 10 ms sleeps after the wait began.
                if (SesionManager.FechaActual - inicio > TimeSpan.FromSeconds(20))
                {
                    if (cicloRevisarArch > 3)
                    {
                        log.Warn("se sobre pasó la espera de creación de sello");
                        // Before the timeout is thrown, only the decrypted .pem key and the raw
                        // .key file are removed. The other temporary files stay in Temporal.
                        File.Delete(temp + nombreArchivoKey + ".pem");
                        File.Delete(ruta_key);
                        throw new TimeoutException("No se generó el archivo .txt del sello, se sobrepasó el tiempo de espera, salida: " + salidaEPAC);
                    }

                    log.Info("incrementando contador espera de sello");
                    SesionManagerBase.DebugMsg($"incrementando contador espera de sello #{cicloRevisarArch}", NivelAlerta.Debug);
                    cicloRevisarArch++;
                }
            }
            //Leer el txt de la respuesta del sello
            System.IO.StreamReader file2 = new System.IO.StreamReader(temp + "sello" + guidCadOr + ".txt");
            // The seal is returned exactly as the file holds it, with no trimming.
            string sello = file2.ReadToEnd();
            file2.Close();

            //Eliminar todos los archivos que se crearon para generar el sello
            if (!Directory.Exists(temp))
            {
                // Temporal is recreated if it is missing, so the existence checks below have a
                // folder to look in. Each delete runs only after File.Exists confirms the file.
                Directory.CreateDirectory(temp);
            }

            if (File.Exists(temp + nombreArchivoCer + ".pem"))
            {
                System.IO.File.Delete(temp + nombreArchivoCer + ".pem");
            }
            if (File.Exists(temp + nombreArchivoKey + ".pem"))
            {
                System.IO.File.Delete(temp + nombreArchivoKey + ".pem");
            }
            if (File.Exists(ruta_cer))
            {
                System.IO.File.Delete(ruta_cer);
            }
            if (File.Exists(ruta_key))
            {
                System.IO.File.Delete(ruta_key);
            }
            if (File.Exists(temp + string.Format(@"\cadenaOr{0}.txt", guidCadOr)))
            {
                System.IO.File.Delete(temp + string.Format(@"\cadenaOr{0}.txt", guidCadOr));
            }
            if (File.Exists(temp + string.Format(@"\sello{0}.txt", guidCadOr)))
            {
                System.IO.File.Delete(temp + string.Format(@"\sello{0}.txt", guidCadOr));
            }
            if (File.Exists(temp + string.Format(@"\generarsello{0}.bat", guidCadOr)))
            {
                // Only the batch-file delete is wrapped in a try. A failure there is logged as a
                // warning and the seal is still returned; the other deletes can throw out of the
                // method.
                try
                {
                    System.IO.File.Delete(temp + string.Format(@"\generarsello{0}.bat", guidCadOr));
                }
                catch (Exception exc)
                {
                    log.Warn("No se pudo eliminar el archivo temporal '" + temp + string.Format(@"\generarsello{0}.bat", guidCadOr) + "':" + exc.Message);
                }
            }
            if (File.Exists(temp + string.Format(@"\digestion{0}.bin", guidCadOr)))
            {
                System.IO.File.Delete(temp + string.Format(@"\digestion{0}.bin", guidCadOr));
            }
            if (File.Exists(temp + nombreArchivoCer + ".der"))
            {
                System.IO.File.Delete(temp + nombreArchivoCer + ".der");
            }
            if (File.Exists(temp + nombreArchivoKey + ".enc"))
            {
                System.IO.File.Delete(temp + nombreArchivoKey + ".enc");
            }

            SesionManagerBase.DebugMsg("fin generar sello fink... ", NivelAlerta.Debug);
            return sello;
        }


        /// <summary>
        /// Obtener el RespuestaWSPAC del Web Service original
        /// </summary>
        /// <param name="resWS">Respuesta del timbrado</param>
        /// <returns></returns>
        private RespuestaWSPAC ObtenerResultadoPAC(FinkokWS.stampResponse resWS)
        {
            // Any incidence makes the result an error, and only the first one is read: its code
            // and its message, with ExtraInfo appended after "-> " when present.
            if (resWS.stampResult.Incidencias != null&&resWS.stampResult.Incidencias.Count()>0)
            {
                string idCInv = resWS.stampResult.Incidencias[0].IdIncidencia;
                string codError = resWS.stampResult.Incidencias[0].CodigoError;
                string mensaje = resWS.stampResult.Incidencias[0].MensajeIncidencia;

                if (!string.IsNullOrEmpty(resWS.stampResult.Incidencias[0].ExtraInfo))
                {
                    mensaje = $"{mensaje}-> {resWS.stampResult.Incidencias[0].ExtraInfo}";
                }
                string xmlPAC1 = "";
                string xmlPAC2 = "";

                // This one incidence id replaces the code with the id itself and the message with
                // the expired-certificate text.
                if (idCInv== "b8e1c3f6-0cf2-46a8-aadd-bdfea7c66731")
                {
                    codError = idCInv;
                    mensaje = "Incidencia de Certificado Vencido";
                }
                // Error results carry the incidence id as TipoExcepcion and have empty XML fields.
                return new RespuestaWSPAC(true, codError, mensaje, xmlPAC2) { TipoExcepcion = idCInv, XmlComprobante = xmlPAC1 };
            }

            // Without incidences, CodEstatus becomes TipoExcepcion and faultcode and faultstring
            // become the error code and message, with null values turned into empty strings.
            string resultado = resWS.stampResult.CodEstatus ?? "";
            string faultcode = resWS.stampResult.faultcode ?? "";
            string faultstring = resWS.stampResult.faultstring ?? "";

            string xmlPAC = resWS.stampResult.xml;
            // The stamped XML is also stored in the shared ComprobanteManager.XMLUltimoTimbrado,
            // even when it is null or empty.
            ComprobanteManager.XMLUltimoTimbrado = xmlPAC;
            byte[] codigoBidimensional = null;
            string xmlCFDTimbrado = resWS.stampResult.xml;

            // HuboError depends only on whether the returned XML is null or empty, and CodEstatus
            // does not affect it. For example, CodEstatus "0" with an empty xml is still an error.
            return new RespuestaWSPAC(string.IsNullOrEmpty(xmlCFDTimbrado), faultcode, faultstring, xmlCFDTimbrado) { CodigoBidimensional = codigoBidimensional, TipoExcepcion = resultado, XmlComprobante = xmlPAC };
        }


        /// <summary>
        /// This overload lets ObtenerUUIDsRelacionadosCFDISAT dump its related-UUID request to the
        /// same fixed soaprequest.xml, overwriting any stamping dump.
        /// </summary>
        public static string ObtenerSoapRequest(RalnoNex.FinkokWS_Cancel.get_related request)
        {
            string rutaSoap = $@"{Utilerias.ObtenerRutaActual()}\Temporal\soaprequest.xml";
            var writer = new System.IO.StreamWriter(rutaSoap);
            XmlSerializer serilizer = new XmlSerializer(request.GetType());

            serilizer.Serialize(writer, request);
            writer.Close();

            return File.ReadAllText(rutaSoap);
        }

        /// <summary>
        /// This overload lets ObtenerUUIDsRelacionadosCFDISAT dump its related-UUID response to the
        /// same fixed soapresponse.xml, overwriting any stamping dump.
        /// </summary>
        public static string ObtenerSoapResponse(RalnoNex.FinkokWS_Cancel.get_relatedResponse response)
        {
            string rutaSoap = $@"{Utilerias.ObtenerRutaActual()}\Temporal\soapresponse.xml";
            var writer = new System.IO.StreamWriter(rutaSoap);
            XmlSerializer serilizer = new XmlSerializer(response.GetType());

            serilizer.Serialize(writer, response);
            writer.Close();

            return File.ReadAllText(rutaSoap);
        }

        public override RespuestaWSPAC Cancelar(ComprobanteObj comprobante, string codigoMotivo,string folioFiscalSustitucion)
        {
            try
            {
                RespuestaWSPAC resultado = null;

                // Only an invoice with status Timbrado can be cancelled. Any other status throws,
                // and the outer catch logs and rethrows it.
                if (comprobante.Estatus != Enums.Estatus.Timbrado)
                {
                    throw new Exception("El comprobante no tiene estatus de Timbrado, no puede realizar el proceso de Cancelación");
                }

                // The GUID keeps this call's certificate, key and batch file names apart from
                // those of other calls for the same RFC.
                string guid = Guid.NewGuid().ToString();
                string cer_pem = string.Empty;
                string key_enc = string.Empty;

                //Obtener la ruta de root del programa
                string root = string.Empty;    //Carpeta raíz
                string temp = string.Empty;    //Carpeta temporal
                string sslT = string.Empty;             //Carpeta openssl

                string nombreArchivoCer = string.Format("{0}{1}{2}", comprobante.Emisor.RFC, guid, "_Cer"); //Evitar caracteres
                string nombreArchivoKey = string.Format("{0}{1}{2}", comprobante.Emisor.RFC, guid, "_Key");
                string ruta_cer = string.Empty;
                string ruta_key = string.Empty;
               
                // Outside the web build a backslash is appended to the root, while the web root is
                // used as is. For Temporal\ to sit inside the web root, RutaRootServidor has to
                // end with a backslash.
                if (!SesionManager.EsWeb)
                {
                    root = Utilerias.ObtenerRutaActual() + "\\";
                }
                else
                {
                    root = ComprobanteManager.RutaRootServidor;
                }

                temp = root + "Temporal\\";


                // A configured RutaOpenssl is used directly, and openssl.exe is appended with no
                // separator, so the value has to end with one.
                if (string.IsNullOrEmpty(ComprobanteManager.RutaOpenssl))
                {
                    sslT = root + "openssl\\";

                }
                else
                {
                    sslT = ComprobanteManager.RutaOpenssl;
                }


                ruta_cer = string.Format(@"{0}{1}{2}.cer", temp, comprobante.Emisor.RFC, guid);
                ruta_key = string.Format(@"{0}{1}{2}.key", temp, comprobante.Emisor.RFC, guid);

                if (!Directory.Exists(temp))
                {
                    Directory.CreateDirectory(temp);
                }

                System.IO.File.WriteAllBytes(ruta_cer, comprobante.Emisor.ArchivoCER);
                System.IO.File.WriteAllBytes(ruta_key, comprobante.Emisor.ArchivoKEY);

                // Three steps are needed here: the certificate to PEM with its public key, the DER
                // key to a PEM private key using SELLO_FIEL_PASS, and that key re-encrypted with
                // DES3 under SELLO_PAC_PASS. The encrypted key is what the service receives.
                string comando1 = "\"" + sslT + "openssl.exe\" x509 -inform DER -outform PEM -in \"" + ruta_cer + "\" " + "-pubkey -out \"" + temp + nombreArchivoCer + ".pem\"";
                string comando2 = "\"" + sslT + "openssl.exe\" pkcs8 -inform DER -in \"" + ruta_key + "\" -passin env:SELLO_FIEL_PASS -out \"" + temp + nombreArchivoKey + ".pem\"";
                string comando3 = "\"" + sslT + "openssl.exe\" rsa -in \"" + temp + nombreArchivoKey + ".pem\" -des3 -out \"" + temp + nombreArchivoKey + ".enc\" -passout env:SELLO_PAC_PASS";

                StreamWriter escritor = new StreamWriter(temp + "Certificado" + guid + ".bat");
                escritor.WriteLine(comando1);
                escritor.WriteLine(comando2);
                escritor.WriteLine(comando3);
                escritor.Close();

                // The batch is started and neither waited on nor read. Completion is detected only
                // by the polling loop below.
                Process.Start(new ProcessStartInfo($@"{temp}Certificado{guid}.bat") { CreateNoWindow = true, RedirectStandardOutput = true, UseShellExecute = false, Environment = { ["SELLO_FIEL_PASS"] = comprobante.Emisor.ContraseniaFIEL ?? string.Empty, ["SELLO_PAC_PASS"] = ContraseniaFinkok ?? string.Empty } });

                #region obtener archivos correspondientes de certificado y key en base64
                //espera a que se cree el cer_pem
                try
                {
                    DateTime inicio = SesionManager.FechaActual;
                    // The loop waits for the certificate .pem and the encrypted .enc to exist and
                    // be openable exclusively, checking every 10 ms for at most 20 seconds. The
                    // plain key .pem is not checked, since the batch writes it before the .enc
                    // that depends on it.
                    while (!File.Exists(temp + nombreArchivoCer + ".pem") || ArchivoEnUso(temp + nombreArchivoCer + ".pem") || !File.Exists(temp + nombreArchivoKey + ".enc") || ArchivoEnUso(temp + nombreArchivoKey + ".enc"))
                    {
                        System.Threading.Thread.Sleep(10);

                        if (SesionManager.FechaActual - inicio > TimeSpan.FromSeconds(20))
                        {
                            throw new TimeoutException("No se generó el archivo .pem ni enc para el proceso de cancelado");
                        }
                    }

                    System.IO.StreamReader file2 = new System.IO.StreamReader(temp + nombreArchivoCer + ".pem");

                    // cer_pem and key_enc hold the PEM text of the certificate and of the
                    // encrypted key. They are later sent as their UTF-8 bytes through
                    // stringToBase64ByteArray.
                    cer_pem = file2.ReadToEnd();
                    file2.Close();

                    file2 = new System.IO.StreamReader(temp + nombreArchivoKey + ".enc");
                    key_enc = file2.ReadToEnd();
                    file2.Close();

                    // Once both texts are read, all six temporary files are deleted, including the
                    // decrypted private-key .pem, before any service is called.
                    if (File.Exists(temp + "Certificado" + guid + ".bat"))
                    {
                        System.IO.File.Delete(temp + "Certificado" + guid + ".bat");

                    }

                    if (File.Exists(temp + nombreArchivoCer + ".pem"))
                    {
                        System.IO.File.Delete(temp + nombreArchivoCer + ".pem");

                    }
                    if (File.Exists(temp + nombreArchivoKey + ".pem"))
                    {
                        System.IO.File.Delete(temp + nombreArchivoKey + ".pem");
                    }

                    if (File.Exists(temp + nombreArchivoKey + ".enc"))
                    {
                        System.IO.File.Delete(temp + nombreArchivoKey + ".enc");
                    }

                    if (File.Exists(ruta_cer))
                    {
                        System.IO.File.Delete(ruta_cer);

                    }
                    if (File.Exists(ruta_key))
                    {
                        System.IO.File.Delete(ruta_key);
                    }
                }
                catch (TimeoutException e)
                {
                    // A timeout is returned as an error response, not thrown. The decrypted key
                    // and the raw key are removed; the other temp files stay behind.
                    log.Error("No se pudieron genera los archivos .pem y enc.", e);
                    File.Delete(temp + nombreArchivoKey + ".pem");
                    File.Delete(ruta_key);
                    return new RespuestaWSPAC(true, string.Empty, "No se pudieron generar los archivos .pem y .enc (Se exedió el limite de espera) ", string.Empty);
                }

                #endregion

                if (ComprobanteManager.FuncionCancelarEspecialSTFinkok == null)
                {
                    var uuid = new List<RalnoNex.FinkokWS_Cancel.UUID>();



                    // The request cancels exactly one UUID, taken from the invoice. The reason
                    // code and the substitution folio are passed through as the caller gave them.
                    uuid.Add(new RalnoNex.FinkokWS_Cancel.UUID() { UUID1 = comprobante.ObtenerUUID(), FolioSustitucion = folioFiscalSustitucion , Motivo = codigoMotivo});

                    var request = new RalnoNex.FinkokWS_Cancel.cancel();
                    request.cer = stringToBase64ByteArray(cer_pem);
                    request.key = stringToBase64ByteArray(key_enc);
                    request.username = UsuarioFinkok;
                    request.password = ContraseniaFinkok;
                    // taxpayer_id is the issuer's RFC, the same issuer whose certificate and key
                    // were converted above.
                    request.taxpayer_id = comprobante.Emisor.RFC;

                    request.UUIDS = uuid.ToArray();

                    var cancela = new RalnoNex.FinkokWS_Cancel.ApplicationClient();

                    //Para efecto de la firma del contrato.
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;


                    //Ambiente real o pruebas
                    if (SesionManager.ModoDebug)
                    {
                        cancela.Endpoint.Address = new System.ServiceModel.EndpointAddress(UrlWSDebugCancelacion);
                        ((BasicHttpBinding)cancela.Endpoint.Binding).Security.Mode = ComprobanteManager.ObtenerModoSeguridadPAC(cancela.Endpoint.Address);
                    }
                    else
                    {
                        cancela.Endpoint.Address = new System.ServiceModel.EndpointAddress(UrlWSProduccionCancelacion);
                        ((BasicHttpBinding)cancela.Endpoint.Binding).Security.Mode = ComprobanteManager.ObtenerModoSeguridadPAC(cancela.Endpoint.Address);
                    }

                    // In Desarrollo the service is not called and a success with code "0" is
                    // returned, even though the certificate files were still generated and deleted
                    // above.
                    if (SesionManager.Entorno != Entorno.Desarrollo)
                    {
                        RalnoNex.FinkokWS_Cancel.cancelResponse result = cancela.cancel(request);

                        if (result != null)
                        {
                            // ObtenerResultadoPAC maps the status texts and the first folio's
                            // status to HuboError and a numeric code.
                            resultado = ObtenerResultadoPAC(result);

                            if (!resultado.HuboError)
                            {
                                log.Info($"Operación=Cancelación|Id={comprobante.Id}|Mensaje={resultado.Mensaje}");
                                // Only successful cancellations are logged and backed up, with the
                                // current SesionManager date.
                                ComprobanteManager.RespaldarCancelacion(comprobante.Id, comprobante.Serie, comprobante.Folio, comprobante.TipoDocumento.ToString(), resultado.XmlTimbre, SesionManager.FechaActual);
                            }
                        }
                        else
                        {
                            resultado = new RespuestaWSPAC(true, string.Empty, "La respuesta del Web Service fué nula", string.Empty);
                        }
                    }
                    else
                    {
                        resultado = new RespuestaWSPAC(false, "0", "Cancelado Debug Correctamente", string.Empty);
                    }

                }
                else
                {
                    // The delegate receives a JSON of the invoice's identifying fields, the
                    // reason, the substitution folio, the PAC credentials and the UTF-8 bytes of
                    // the two PEM texts produced above.
                    resultado = ComprobanteManager.FuncionCancelarEspecialSTFinkok(UtileriasCore.SerializarJson(new DatosComprobante { EmisorRFC = comprobante.Emisor.RFC, Folio = comprobante.Folio, Id = comprobante.Id, Serie = comprobante.Serie, TipoDocumento = comprobante.TipoDocumento, UUID = comprobante.ObtenerUUID() }), codigoMotivo, folioFiscalSustitucion, UsuarioFinkok, ContraseniaFinkok, stringToBase64ByteArray(cer_pem), stringToBase64ByteArray(key_enc));
                }

                return resultado;
            }
            catch (Exception excGeneral)
            {
                log.Error(string.Format("Ocurrió un problema al tratar de realizar la llamada al web service del PAC: {0}", SesionManager.PACSeleccionado.DescripcionEnum()), excGeneral);
                throw;
            }

        }

        /// <summary>
        /// Reports a file as in use when it cannot be opened for read-write with FileShare.None. A
        /// missing file also returns true, because FileNotFoundException is an IOException; the
        /// wait loops check File.Exists first. UnauthorizedAccessException is not an IOException,
        /// so it propagates to the caller.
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
                return true;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
            return false;
        }

        /// <summary>
        /// Obtiene un resultado de la cancelación del PAC
        /// </summary>
        /// <param name="resWS">Respuesta de la cancelación</param>
        /// <returns></returns>
        private RespuestaWSPAC ObtenerResultadoPAC(RalnoNex.FinkokWS_Cancel.cancelResponse resWS)
        {
            // The CodEstatus texts are tested in a fixed order and compared in lower case, before
            // the folio list is looked at, and the first match wins. Both "cancelacion en proceso"
            // and folio status 708 give -7.
            if (resWS.cancelResult != null)
            {
                string acuse = string.Empty;
                string numError = resWS.cancelResult.CodEstatus;
                string tipoExcepcion = resWS.cancelResult.CodEstatus;
                // mensaje starts as the acknowledgement text and every branch overwrites it. acuse
                // stays empty unless the folio comes back as cancelled.
                string mensaje = resWS.cancelResult.Acuse;

                bool huboError = true;

                if (resWS.cancelResult.CodEstatus != null && resWS.cancelResult.CodEstatus.ToLower() == "invalid username or password")
                {
                    // Only an exact match, ignoring case, of the invalid-credentials text maps to
                    // -1 with a Spanish message.
                    huboError = true;
                    mensaje = "Nombre de usuario o contraseña invalidos";
                    numError = "-1";
                }
                else if (resWS.cancelResult.CodEstatus != null && resWS.cancelResult.CodEstatus.ToLower().Contains("no encontrado"))
                {
                    huboError = true;
                    mensaje = resWS.cancelResult.CodEstatus;
                    numError = "-3";
                }
                else if (resWS.cancelResult.CodEstatus != null && resWS.cancelResult.CodEstatus.ToLower().Contains("fecha de timbrado menor a"))
                {
                    huboError = true;
                    mensaje = resWS.cancelResult.CodEstatus;
                    numError = "-6";
                }
                else if (resWS.cancelResult.CodEstatus != null && resWS.cancelResult.CodEstatus.ToLower().Contains("cancelacion en proceso"))
                {
                    huboError = true;
                    mensaje = resWS.cancelResult.CodEstatus;
                    numError = "-7";
                }
                else if (resWS.cancelResult.CodEstatus!=null&&resWS.cancelResult.CodEstatus.ToLower().Contains("Already in PendingBuffer".ToLower()))
                {
                    // A request already in the PAC's pending buffer counts as success, with the
                    // status text as both code and message and no acknowledgement.
                    huboError = false;

                    mensaje = resWS.cancelResult.CodEstatus;
                    numError = resWS.cancelResult.CodEstatus;
                }
                else if (resWS.cancelResult.Folios != null && resWS.cancelResult.Folios.Length>0)
                {
                    // Only the first folio is evaluated. Its EstatusUUID is first parsed with
                    // Convert.ToInt32, so a non-null, non-numeric status throws FormatException,
                    // which Cancelar logs and rethrows.
                    if (Convert.ToInt32(resWS.cancelResult.Folios[0].EstatusUUID) == (int)EstatusCancelacionCFDI.Cancelado)
                    {
                        // A status equal to the Cancelado value of EstatusCancelacionCFDI gives
                        // code "0" and a message naming the folio's UUID. The acknowledgement,
                        // when present, is passed as the fourth constructor argument.
                        huboError = false;
                        mensaje = "Folio '" + resWS.cancelResult.Folios[0].UUID + "' cancelado correctamente";
                        numError = "0";
                        if (!string.IsNullOrEmpty(resWS.cancelResult.Acuse))
                        {
                            acuse = resWS.cancelResult.Acuse;
                        }
                    }
                    else if (resWS.cancelResult.Folios[0].EstatusUUID == "704")
                    {
                        // The remaining statuses map to fixed codes: 704 to -4, 708 to -7, 202 to
                        // -9, 205 to -8 and 207 to -10. Any other value gives -5 with the status
                        // quoted in the message.
                        huboError = true;
                        mensaje = "Existe un problema con el encripyado o generacion de los archivos pem";
                        numError = "-4";
                    }
                    else if (resWS.cancelResult.Folios[0].EstatusUUID == "708")
                    {
                        huboError = true;
                        mensaje = "Respuesta de PAC: No se pudo conectar al SAT";
                        numError = "-7";
                    }
                    else if (resWS.cancelResult.Folios[0].EstatusUUID == "202")
                    {
                        huboError = true;
                        mensaje = "Respuesta de PAC: UUID Previamente cancelado";
                        numError = "-9";
                    }
                    else if (resWS.cancelResult.Folios[0].EstatusUUID == "205")
                    {
                        huboError = true;
                        mensaje = "Respuesta de PAC: UUID No existe";
                        numError = "-8";
                    }
                    else if (resWS.cancelResult.Folios[0].EstatusUUID == "207")
                    {
                        huboError = true;
                        mensaje = $@"No se pudo cancelar por los siguientes motivos: 
                            * Se debe esperar al menos una media hora para que la informacion del SAT se actualice (motivo 01) 
                            * La factura sustituyente no se pudo relacionar con la factura a cancelar
                            * Relacion de CFDI incorrecta: Relacion entre las facturas no es la correcta
                            * Folio de sustitución no existe o es incorrecto
                            ";
                        numError = "-10";
                    }
                    else
                    {
                        huboError = true;
                        mensaje = string.Format("No se pudo cancelar el folio, el resultado fue '{0}'", resWS.cancelResult.Folios[0].EstatusUUID);
                        numError = "-5";
                    }
                }
                else
                {
                    // A result with no recognized status text and no folios is an error with code
                    // -2.
                    huboError = true;
                    mensaje = "El proceso de cancelación no regresó los folios cancelados";
                    numError = "-2";
                }

                // TipoExcepcion always carries the raw CodEstatus, even when the code and the
                // message were replaced.
                return new RespuestaWSPAC(huboError, numError, mensaje, acuse) { TipoExcepcion = tipoExcepcion };
            }
            else
            {
                // A null cancelResult gives -1, the same code as bad credentials; only
                // TipoExcepcion and the message tell the two apart.
                var resultado = "cancelResult == nulo";
                var numError = "-1";
                var Mensaje = "Cancel Result es nulo";
                var XmlTimbre = "";
                var respuestaWSPAC = new RespuestaWSPAC(true, numError, Mensaje, XmlTimbre);
                respuestaWSPAC.TipoExcepcion = resultado;
                respuestaWSPAC.XmlComprobante = XmlTimbre;
                return respuestaWSPAC;
            }
        }

        /// <summary>
        /// Obtiene RespuestaWSPAC de resultado del web service original de Finkok de descargar el comprobante de cancelación
        /// </summary>
        /// <param name="resWS"></param>
        /// <returns></returns>
        private RespuestaWSPAC ObtenerResultadoPAC(RalnoNex.FinkokWS_Cancel.get_receiptResponse resWS)
        {
            if (resWS.get_receiptResult != null)
            {
                // When a receipt is present, the success flag decides the outcome. On failure the
                // message becomes the error text, then " : ", then the receipt.
                if (resWS.get_receiptResult.receipt != null)
                {
                    string resultado = resWS.get_receiptResult.error;
                    string numError = resWS.get_receiptResult.error;
                    string mensaje = resWS.get_receiptResult.receipt;
                    // &lt; and &gt; in the receipt are turned back into angle brackets to give XML
                    // text. Other entities are left as they are.
                    string xmlPAC = resWS.get_receiptResult.receipt.Replace("&lt;", "<").Replace("&gt;", ">");

                    bool huboError = false;
                    if (resWS.get_receiptResult.success == true)
                    {
                        huboError = false;
                        mensaje = "Se generó el comprobante de cancelación correctamente para el comprobante con UUID= '" + resWS.get_receiptResult.uuid + "'";
                        numError = "0";

                    }
                    else
                    {
                        huboError = true;
                        mensaje = resultado + " : " + mensaje;
                        numError = "-1";
                    }

                    return new RespuestaWSPAC(huboError, numError, mensaje, xmlPAC) { TipoExcepcion = resultado, XmlComprobante = xmlPAC };
                }
                else
                {
                    // Without a receipt, the result is -2, with the PAC's error text as both
                    // message and TipoExcepcion.
                    var resultado = resWS.get_receiptResult.error;
                    var numError = "-2";
                    var Mensaje = resWS.get_receiptResult.error;
                    var XmlTimbre = "";
                    var respuestaWSPAC = new RespuestaWSPAC(true, numError, Mensaje, XmlTimbre);
                    respuestaWSPAC.TipoExcepcion = resultado;
                    respuestaWSPAC.XmlComprobante = XmlTimbre;
                    return respuestaWSPAC;
                }
            }
            else
            {
                var resultado = "get_receiptResult == nulo";
                var numError = "-1";
                var Mensaje = "GetReceipt Result es nulo";
                var XmlTimbre = "";
                var respuestaWSPAC = new RespuestaWSPAC(true, numError, Mensaje, XmlTimbre);
                respuestaWSPAC.TipoExcepcion = resultado;
                respuestaWSPAC.XmlComprobante = XmlTimbre;
                return respuestaWSPAC;
            }
        }

        /// <summary>
        /// Realiza el proceso de descargar el CFDI de Cancelación desde el web service de Finkok
        /// </summary>
        /// <param name="comprobante">Comprobante a descargar</param>
        /// <returns>Resultado de la descarga de comprobante</returns>
        public RespuestaWSPAC ComprobanteCancelacion(ComprobanteObj comprobante)
        {
            try
            {
                RespuestaWSPAC resultado;

                var cancela = new RalnoNex.FinkokWS_Cancel.ApplicationClient();

                //9OCT2020 Validar estatus del comprobante
                if (comprobante.Estatus != Enums.Estatus.Cancelado)
                {
                    // Only an invoice already marked Cancelado can ask for the cancellation
                    // receipt.
                    throw new Exception("El comprobante no tiene estatus de Cancelado, no puede realizar el proceso de Generación de Proceso de Cancelación");
                }

                //Para efecto de la firma del contrato.
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

                //Ambiente real o pruebas
                if (SesionManager.ModoDebug)
                {
                    cancela.Endpoint.Address = new System.ServiceModel.EndpointAddress(UrlWSDebugCancelacion);
                    ((BasicHttpBinding)cancela.Endpoint.Binding).Security.Mode = ComprobanteManager.ObtenerModoSeguridadPAC(cancela.Endpoint.Address);
                }
                else
                {
                    cancela.Endpoint.Address = new System.ServiceModel.EndpointAddress(UrlWSProduccionCancelacion);
                    ((BasicHttpBinding)cancela.Endpoint.Binding).Security.Mode = ComprobanteManager.ObtenerModoSeguridadPAC(cancela.Endpoint.Address);
                }
                var request = new RalnoNex.FinkokWS_Cancel.get_receipt();
                request.username = UsuarioFinkok;
                request.password = ContraseniaFinkok;
                request.taxpayer_id = comprobante.Emisor.RFC;
                request.uuid = comprobante.ObtenerUUID();
                request.type = "C";

                // Unlike Cancelar, this call is made in every environment, Desarrollo included.
                RalnoNex.FinkokWS_Cancel.get_receiptResponse result = cancela.get_receipt(request);

                if (result != null)
                {
                     resultado = ObtenerResultadoPAC(result);

                    if (!resultado.HuboError)
                    {
                        log.Info($"Operación=Cancelación|Id={comprobante.Id}|Mensaje={resultado.Mensaje}");
                        // A successful download is backed up through the same RespaldarCancelacion
                        // that Cancelar uses, and logged under the same operation name.
                        ComprobanteManager.RespaldarCancelacion(comprobante.Id, comprobante.Serie, comprobante.Folio, comprobante.TipoDocumento.ToString(), resultado.XmlTimbre, SesionManager.FechaActual);
                    }
                }
                else
                {
                    resultado = new RespuestaWSPAC(true, string.Empty, "La respuesta del Web Service fué nula", string.Empty);
                }

                return resultado;
            }
            catch (Exception excGeneral)
            {
                log.Error(string.Format("Ocurrió un problema al tratar de realizar la llamada al web service del PAC: {0}", SesionManager.PACSeleccionado.DescripcionEnum()), excGeneral);
                throw;
            }
        }

        /// <summary>
        /// Obtiene el estatus del SAT, realizando la llamada a el web service de Finkok
        /// </summary>
        /// <param name="xmlTimbrado">XML del Comprobante Timbrado</param>
        /// <returns>Respuesta del Web Service</returns>
        public RespuestaWSPAC ObtenerEstatusSAT(string xmlTimbrado)
        {
            try
            {
                RespuestaWSPAC resultado;

                // The XML is deserialized into a dynamic object, so Complemento, Emisor.Rfc,
                // Receptor.Rfc and Total are resolved at run time, and a missing member throws a
                // RuntimeBinderException that the catch logs and rethrows.
                dynamic comp = ComprobanteManager.DeserializarComprobanteXml(xmlTimbrado);

                // The UUID comes from the first Complemento entry holding an element whose name
                // contains "timbrefiscaldigital" in any case. With no such element, First throws
                // InvalidOperationException.
                string uuid = ((RalnoNex.SAT.v33.ComprobanteComplemento[])comp.Complemento).ToList().Where(items => items.Any.Any(item2 => item2.Name.ToLower().Contains("timbrefiscaldigital"))).Select(item => item.Any.Where(anyitem => anyitem.Name.ToLower().Contains("timbrefiscaldigital")).First()).First().GetAttribute("UUID");


                //Si es real y si yo lo he certificado, forzar mostrar como cancelado
                if (ComprobanteManager.FuncionObtenerEstatusSATEspecialSTFinkok == null)
                {
                    // Only in Produccion is the pending-cancellation query asked first. A state
                    // "C" with UUID status "201" returns a non-error "cancelado" result carrying
                    // the PAC's XML, and the SAT status is not requested.
                    if (SesionManager.Entorno == Entorno.Produccion)
                    {
                        var porCancelar = ObtenerPendienteCancelacion(uuid);

                        if (porCancelar.Estado == "C" && porCancelar.EstatusUUID == "201")
                        {
                            return new RespuestaWSPAC(false, String.Empty, "", "") { Estado = "cancelado", EstatusCancelacion = "cancelado", EsCancelable = "[N/A]", XmlComprobante = porCancelar.XmlComprobante };
                        }
                    }


                    var cancela = new RalnoNex.FinkokWS_Cancel.ApplicationClient();

                    //Para efecto de la firma del contrato.
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

                    //Ambiente real o pruebas
                    if (SesionManager.ModoDebug)
                    {
                        cancela.Endpoint.Address = new System.ServiceModel.EndpointAddress(UrlWSDebugCancelacion);
                        ((BasicHttpBinding)cancela.Endpoint.Binding).Security.Mode = ComprobanteManager.ObtenerModoSeguridadPAC(cancela.Endpoint.Address);
                    }
                    else
                    {
                        cancela.Endpoint.Address = new System.ServiceModel.EndpointAddress(UrlWSProduccionCancelacion);
                        ((BasicHttpBinding)cancela.Endpoint.Binding).Security.Mode = ComprobanteManager.ObtenerModoSeguridadPAC(cancela.Endpoint.Address);
                    }

                    var request = new RalnoNex.FinkokWS_Cancel.get_sat_status();
                    request.username = UsuarioFinkok;
                    request.password = ContraseniaFinkok;
                    // The status request identifies the invoice by issuer RFC, receiver RFC, UUID
                    // and the string form of the total.
                    request.taxpayer_id = comp.Emisor.Rfc;
                    request.rtaxpayer_id = comp.Receptor.Rfc;
                    request.uuid = uuid;
                    request.total = comp.Total.ToString();

                    // In Desarrollo no request is sent, and a fixed non-error result is returned
                    // without setting Estado or EsCancelable.
                    if (SesionManager.Entorno != Entorno.Desarrollo)
                    {
                        RalnoNex.FinkokWS_Cancel.get_sat_statusResponse result = cancela.get_sat_status(request);

                        if (result != null)
                        {
                            resultado = ObtenerResultadoPAC(result);

                            if (!resultado.HuboError)
                            {
                                log.Info($"Operación=Get Status SAT|UUID={uuid}|Mensaje={resultado.Mensaje}");
                            }
                        }
                        else
                        {
                            resultado = new RespuestaWSPAC(true, string.Empty, "La respuesta del Web Service fué nula", string.Empty);
                        }
                    }
                    else
                    {
                        resultado = new RespuestaWSPAC(false, "0", "Get Status SAT Debug Correcto", string.Empty);
                    }
                }
                else
                {
                    // The delegate path skips both the production pending check and the Desarrollo
                    // shortcut, and receives the UUID, both RFCs and the total as JSON.
                    resultado = ComprobanteManager.FuncionObtenerEstatusSATEspecialSTFinkok(UtileriasCore.SerializarJson(new DatosComprobante { UUID = uuid, EmisorRFC = comp.Emisor.Rfc, ReceptorRFC = comp.Receptor.Rfc, Total = comp.Total.ToString() }), UsuarioFinkok, ContraseniaFinkok);
                }
                return resultado;
            }
            catch (Exception excGeneral)
            {
                log.Error(string.Format("Ocurrió un problema al tratar de realizar la llamada al web service del PAC: {0}", SesionManager.PACSeleccionado.DescripcionEnum()), excGeneral);
                throw;
            }
        }

        /// <summary>
        /// Queries the PAC's pending-cancellation record for one UUID, and ObtenerEstatusSAT calls
        /// it first in production. In Desarrollo it returns a fixed success without contacting the
        /// service.
        /// </summary>
        public RespuestaWSPAC ObtenerPendienteCancelacion(string uuid)
        {
            try
            {
                RespuestaWSPAC resultado;

                var cancela = new RalnoNex.FinkokWS_Cancel.ApplicationClient();

                //Para efecto de la firma del contrato.
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

                //Ambiente real o pruebas
                if (SesionManager.ModoDebug)
                {
                    cancela.Endpoint.Address = new System.ServiceModel.EndpointAddress(UrlWSDebugCancelacion);
                    ((BasicHttpBinding)cancela.Endpoint.Binding).Security.Mode = ComprobanteManager.ObtenerModoSeguridadPAC(cancela.Endpoint.Address);
                }
                else
                {
                    cancela.Endpoint.Address = new System.ServiceModel.EndpointAddress(UrlWSProduccionCancelacion);
                    ((BasicHttpBinding)cancela.Endpoint.Binding).Security.Mode = ComprobanteManager.ObtenerModoSeguridadPAC(cancela.Endpoint.Address);
                }

                var request = new RalnoNex.FinkokWS_Cancel.query_pending_cancellation();
                request.username = UsuarioFinkok;
                request.password = ContraseniaFinkok;
                request.uuid = uuid;

                if (SesionManager.Entorno != Entorno.Desarrollo)
                {
                    RalnoNex.FinkokWS_Cancel.query_pending_cancellationResponse result = cancela.query_pending_cancellation(request);

                    if (result != null)
                    {
                        resultado = ObtenerResultadoPAC(result);

                        if (!resultado.HuboError)
                        {
                            log.Info($"Operación=Get Status SAT|UUID={uuid}|Mensaje={resultado.Mensaje}");
                        }
                    }
                    else
                    {
                        resultado = new RespuestaWSPAC(true, string.Empty, "La respuesta del Web Service fué nula", string.Empty);
                    }
                }
                else
                {
                    resultado = new RespuestaWSPAC(false, "0", "Get Status SAT Debug Correcto", string.Empty);
                }

                return resultado;
            }
            catch (Exception excGeneral)
            {
                log.Error(string.Format("Ocurrió un problema al tratar de realizar la llamada al web service del PAC: {0}", SesionManager.PACSeleccionado.DescripcionEnum()), excGeneral);
                throw;
            }
        }

        /// <summary>
        /// Obtener el RespuestaWSPAC del Web Service original
        /// </summary>
        /// <param name="resultado">Respuesta de la consulta de cancelación pendiente</param>
        /// <returns></returns>
        private RespuestaWSPAC ObtenerResultadoPAC(query_pending_cancellationResponse resultado)
        {
            // No error text means success. status, uuid_status and the returned XML are copied
            // into Estado, EstatusUUID and XmlComprobante.
            if (string.IsNullOrEmpty(resultado.query_pending_cancellationResult.error))
            {
                return new RespuestaWSPAC(false, String.Empty, "", "") { Estado = resultado.query_pending_cancellationResult.status, EstatusUUID = resultado.query_pending_cancellationResult.uuid_status, XmlComprobante = resultado.query_pending_cancellationResult.xml };
            }
            else
            {
                string strError = string.Empty;
                // The error text appears twice. For example, an error "X" gives the message
                // "[X]:X" and the code "X".
                strError = $"[{resultado.query_pending_cancellationResult.error}]:{resultado.query_pending_cancellationResult.error}";
                return new RespuestaWSPAC(true, resultado.query_pending_cancellationResult.error, strError, string.Empty);
            }

        }

        /// <summary>
        /// Obtener el RespuestaWSPAC del Web Service original
        /// </summary>
        /// <param name="resultado">Respuesta de la consulta de estatus en el SAT</param>
        /// <returns></returns>
        private RespuestaWSPAC ObtenerResultadoPAC(get_sat_statusResponse resultado)
        {
            // A missing EstatusCancelacion becomes "[N/A]", while EsCancelable and Estado are
            // copied as received.
            if (string.IsNullOrEmpty(resultado.get_sat_statusResult.error))
            {
                return new RespuestaWSPAC(false, String.Empty, "", "") { EsCancelable = resultado.get_sat_statusResult.sat.EsCancelable, Estado = resultado.get_sat_statusResult.sat.Estado, EstatusCancelacion = resultado.get_sat_statusResult.sat.EstatusCancelacion ?? "[N/A]" };
            }
            else
            {
                string strError = string.Empty;
                // On error the SAT status code is placed in brackets ahead of the error text. For
                // example, code C with error E gives "[C]:E", and C is also the error code.
                strError = $"[{resultado.get_sat_statusResult.sat.CodigoEstatus}]:{resultado.get_sat_statusResult.error}";
                return new RespuestaWSPAC(true, resultado.get_sat_statusResult.sat.CodigoEstatus, strError, string.Empty);
            }

        }


        /// <summary>
        /// Lists, as strings, the UUIDs that have cancellation requests pending for a receiver RFC.
        /// Failures are thrown except when a debugger is attached.
        /// </summary>
        public List<string> ObtenerSolicitudesCancelacionSAT(string rFCReceptor)
        {
            var rptaFinal = new List<string>();

            try
            {
                Entorno entornoActual = SesionManager.Entorno;

                if (ComprobanteManager.FuncionObtenerEstatusSATEspecialSTFinkok == null)
                {
                    var cancela = new RalnoNex.FinkokWS_Cancel.ApplicationClient();

                    //Para efecto de la firma del contrato.
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

                    //Ambiente real o pruebas
                    if (SesionManager.ModoDebug)
                    {
                        cancela.Endpoint.Address = new System.ServiceModel.EndpointAddress(UrlWSDebugCancelacion);
                        ((BasicHttpBinding)cancela.Endpoint.Binding).Security.Mode = BasicHttpSecurityMode.None;
                        ((BasicHttpBinding)cancela.Endpoint.Binding).Security.Mode = ComprobanteManager.ObtenerModoSeguridadPAC(cancela.Endpoint.Address);
                    }
                    else
                    {
                        cancela.Endpoint.Address = new System.ServiceModel.EndpointAddress(UrlWSProduccionCancelacion);
                        ((BasicHttpBinding)cancela.Endpoint.Binding).Security.Mode = ComprobanteManager.ObtenerModoSeguridadPAC(cancela.Endpoint.Address);
                    }

                    var request = new RalnoNex.FinkokWS_Cancel.get_pending();
                    request.username = UsuarioFinkok;
                    request.password = ContraseniaFinkok;
                    // Only the receiver's RFC goes with the credentials, so this query needs no
                    // certificate or key.
                    request.rtaxpayer_id = rFCReceptor;

                    RalnoNex.FinkokWS_Cancel.get_pendingResponse result = cancela.get_pending(request);

                    if (result != null)
                    {
                        rptaFinal = ObtenerResultadoPAC(result);

                    }
                    else
                    {
                        throw new Exception("La respuesta del Web Service fué nula");
                    }
                }
                else
                {
                    // The delegate gets a JSON that holds only the receiver RFC, serialized with
                    // the extra false argument, together with the PAC credentials.
                    rptaFinal = ComprobanteManager.FuncionObtenerSolicitudesCancelacionSATFinkok(UtileriasCore.SerializarJson(new DatosComprobante { ReceptorRFC = rFCReceptor }, false),UsuarioFinkok , ContraseniaFinkok);
                }
                return rptaFinal;
            }
            catch (Exception excGeneral)
            {
                log.Error(string.Format("Ocurrió un problema al tratar de realizar la llamada al web service del PAC: {0}", SesionManager.PACSeleccionado.DescripcionEnum()), excGeneral);
                // With a debugger attached, a failure is logged and an empty list is returned
                // instead, so in that case an empty list can also mean an error.
                if (Debugger.IsAttached)
                {
                    return new List<string>();
                }
                throw;
            }
        }

        /// <summary>
        /// Obtener los UUIDs pendientes de la respuesta del Web Service original
        /// </summary>
        /// <param name="response">Respuesta del Web Service</param>
        private List<string> ObtenerResultadoPAC(get_pendingResponse response)
        {
            var resultado = new List<string>();

            if (string.IsNullOrEmpty(response.get_pendingResult.error))
            {
                
                // A null uuids array with no error would make ToList throw ArgumentNullException.
                resultado = response.get_pendingResult.uuids.ToList();

            }
            else
            {
                // A PAC error is thrown here, and ObtenerSolicitudesCancelacionSAT logs and
                // rethrows it.
                throw new Exception("Error de PAC: " + response.get_pendingResult.error);
            }

            return resultado;
        }

        /// <summary>
        /// Answers one pending cancellation request on behalf of the receiver, using the receiver's
        /// own certificate and key, found by RFC among the current user's emisores.
        /// </summary>
        public bool AceptarRechazarSolicitudCancelacionSAT(string rfcReceptor, string uuid, string aceptarRechazarStr)
        {
            try
            {
                RalnoNex.FinkokWS_Cancel.ApplicationClient cancela = new RalnoNex.FinkokWS_Cancel.ApplicationClient();

                //Para efecto de la firma del contrato.
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

                //Ambiente real o pruebas
                if (SesionManager.ModoDebug)
                {
                    cancela.Endpoint.Address = new System.ServiceModel.EndpointAddress(UrlWSDebugCancelacion);
                    ((BasicHttpBinding)cancela.Endpoint.Binding).Security.Mode = ComprobanteManager.ObtenerModoSeguridadPAC(cancela.Endpoint.Address);
                }
                else
                {
                    cancela.Endpoint.Address = new System.ServiceModel.EndpointAddress(UrlWSProduccionCancelacion);
                    ((BasicHttpBinding)cancela.Endpoint.Binding).Security.Mode = ComprobanteManager.ObtenerModoSeguridadPAC(cancela.Endpoint.Address);
                }

                // The receiver has to be stored locally with its certificate, key and FIEL
                // password, because those feed the openssl batch below.
                Emisor receptor = Emisor.BuscarPorRFC(SesionManager.Usuario.IdUsuarioServidor, rfcReceptor);

                #region obtenerCer
                //Obtener la ruta de root del programa
                string guid = Guid.NewGuid().ToString();
                string cer_pem = string.Empty;
                string key_enc = string.Empty;
                string root = string.Empty;    //Carpeta raíz
                string temp = string.Empty;    //Carpeta temporal
                string sslT = string.Empty;             //Carpeta openssl

                string nombreArchivoCer = string.Format("{0}{1}{2}", rfcReceptor, guid, "_Cer"); //Evitar caracteres
                string nombreArchivoKey = string.Format("{0}{1}{2}", rfcReceptor, guid, "_Key");
                string ruta_cer = string.Empty;
                string ruta_key = string.Empty;

                
                if (!SesionManager.EsWeb)
                {
                    root = Utilerias.ObtenerRutaActual() + "\\";
                }
                else
                {
                    root = ComprobanteManager.RutaRootServidor;
                }
                

                temp = root + "Temporal\\";

                if (string.IsNullOrEmpty(ComprobanteManager.RutaOpenssl))
                {
                    sslT = root + "openssl\\";
                    
                }
                else
                {
                    sslT = ComprobanteManager.RutaOpenssl;
                }

                ruta_cer = string.Format(@"{0}{1}{2}.cer", temp, receptor.RFC, guid);
                ruta_key = string.Format(@"{0}{1}{2}.key", temp, receptor.RFC, guid);

                if (!Directory.Exists(temp))
                {
                    Directory.CreateDirectory(temp);
                }

                System.IO.File.WriteAllBytes(ruta_cer, receptor.ArchivoCER);
                System.IO.File.WriteAllBytes(ruta_key, receptor.ArchivoKEY);

                string comando1 = "\"" + sslT + "openssl.exe\" x509 -inform DER -outform PEM -in \"" + ruta_cer + "\" " + "-pubkey -out \"" + temp + nombreArchivoCer + ".pem\"";
                string comando2 = "\"" + sslT + "openssl.exe\" pkcs8 -inform DER -in \"" + ruta_key + "\" -passin env:SELLO_FIEL_PASS -out \"" + temp + nombreArchivoKey + ".pem\"";
                string comando3 = "\"" + sslT + "openssl.exe\" rsa -in \"" + temp + nombreArchivoKey + ".pem\" -des3 -out \"" + temp + nombreArchivoKey + ".enc\" -passout env:SELLO_PAC_PASS";

                StreamWriter escritor = new StreamWriter(temp + "Certificado" + guid + ".bat");
                escritor.WriteLine(comando1);
                escritor.WriteLine(comando2);
                escritor.WriteLine(comando3);
                escritor.Close();

                // Same conversion as in Cancelar, with the receiver's FIEL password in
                // SELLO_FIEL_PASS.
                Process.Start(new ProcessStartInfo($@"{temp}Certificado{guid}.bat") { CreateNoWindow = true, RedirectStandardOutput = true, UseShellExecute = false, Environment = { ["SELLO_FIEL_PASS"] = receptor.ContraseniaFIEL ?? string.Empty, ["SELLO_PAC_PASS"] = ContraseniaFinkok ?? string.Empty } });
                #endregion

                #region obtener archivos correspondientes de certificado y key en base64
                //espera a que se cree el cer_pem
                try
                {
                    DateTime inicio = SesionManager.FechaActual;
                    while (!File.Exists(temp + nombreArchivoCer + ".pem") || ArchivoEnUso(temp + nombreArchivoCer + ".pem") || !File.Exists(temp + nombreArchivoKey + ".enc") || ArchivoEnUso(temp + nombreArchivoKey + ".enc"))
                    {
                        System.Threading.Thread.Sleep(10);

                        if (SesionManager.FechaActual - inicio > TimeSpan.FromSeconds(20))
                        {
                            throw new TimeoutException("No se generó el archivo .pem ni enc para el proceso de cancelado");
                        }
                    }

                    System.IO.StreamReader file2 = new System.IO.StreamReader(temp + nombreArchivoCer + ".pem");

                    cer_pem = file2.ReadToEnd();
                    file2.Close();

                    file2 = new System.IO.StreamReader(temp + nombreArchivoKey + ".enc");
                    key_enc = file2.ReadToEnd();
                    file2.Close();

                    if (File.Exists(temp + "Certificado" + guid + ".bat"))
                    {
                        System.IO.File.Delete(temp + "Certificado" + guid + ".bat");

                    }

                    if (File.Exists(temp + nombreArchivoCer + ".pem"))
                    {
                        System.IO.File.Delete(temp + nombreArchivoCer + ".pem");

                    }
                    if (File.Exists(temp + nombreArchivoKey + ".pem"))
                    {
                        System.IO.File.Delete(temp + nombreArchivoKey + ".pem");
                    }

                    if (File.Exists(temp + nombreArchivoKey + ".enc"))
                    {
                        System.IO.File.Delete(temp + nombreArchivoKey + ".enc");
                    }

                    if (File.Exists(ruta_cer))
                    {
                        System.IO.File.Delete(ruta_cer);

                    }
                    if (File.Exists(ruta_key))
                    {
                        System.IO.File.Delete(ruta_key);
                    }
                }
                catch (TimeoutException e)
                {
                    // Unlike Cancelar, a timeout here becomes a plain Exception after the
                    // decrypted and raw keys are removed, and the outer catch logs and rethrows
                    // it.
                    log.Error("No se pudieron genera los archivos .pem y enc.", e);
                    File.Delete(temp + nombreArchivoKey + ".pem");
                    File.Delete(ruta_key);
                    throw new Exception("No se pudieron generar los archivos .pem y .enc (Se exedió el limite de espera) ");
                }



                #endregion

                var request = new RalnoNex.FinkokWS_Cancel.accept_reject();
                // The request answers exactly one UUID, and aceptarRechazarStr is sent as the
                // answer text exactly as given.
                request.UUIDS_AR = new UUIDS_AR() { uuids_ar = new UUID_AR[]{ new UUID_AR { uuid = uuid, respuesta = aceptarRechazarStr} } };
                request.cer = stringToBase64ByteArray(cer_pem);
                request.key = stringToBase64ByteArray(key_enc);
                request.username = UsuarioFinkok;
                request.password = ContraseniaFinkok;
                request.rtaxpayer_id = receptor.RFC;

                var response = cancela.accept_reject(request);

                if (response != null)
                {
                    // The answer counts as acceptance only when its trimmed, lower-cased text is
                    // "aceptacion", and anything else reads the rejection list. For example, "
                    // Aceptacion " is acceptance, while "aceptación" with an accent is read as a
                    // rejection.
                    return ObtenerResultadoPAC(response, aceptarRechazarStr.Trim().ToLower() == "aceptacion");
                }
                else
                {
                    throw new Exception("La respuesta del Web Service fué nula");
                }
            }
            catch (Exception excGeneral)
            {
                log.Error(string.Format("Ocurrió un problema al tratar de realizar la llamada al web service del PAC: {0}", SesionManager.PACSeleccionado.DescripcionEnum()), excGeneral);
                throw;
            }
        }

        /// <summary>
        /// Obtener el RespuestaWSPAC del Web Service original
        /// </summary>
        /// <param name="response">Respuesta del WEb Service</param>
        /// <param name="aceptacion"><see cref="bool"/>: true(aceptar), false(rechazar)></param>
        /// <returns></returns>
        private bool ObtenerResultadoPAC(RalnoNex.FinkokWS_Cancel.accept_rejectResponse response, bool aceptacion)
        {
            // With no PAC error, the result is true only when the first entry of the list matching
            // the requested answer has status "1000" after trimming. An empty or missing list
            // gives false, and the other list is ignored.
            if (string.IsNullOrEmpty(response.accept_rejectResult.error))
            {
                bool codigoRespuesta;

                if (aceptacion)
                {
                    codigoRespuesta = false;

                    if (response.accept_rejectResult.aceptacion != null && response.accept_rejectResult.aceptacion.Count() > 0)
                    {
                        codigoRespuesta = (response.accept_rejectResult.aceptacion.First().status ?? "").Trim() == "1000";
                    }
                   
                    return codigoRespuesta;
                }
                else
                {
                    codigoRespuesta = false;

                    if (response.accept_rejectResult.rechazo != null && response.accept_rejectResult.rechazo.Count() > 0)
                    {
                        codigoRespuesta = (response.accept_rejectResult.rechazo.First().status ?? "").Trim() == "1000";
                    }
                    
                    return codigoRespuesta;
                }   
            }
            else
            {
                // A PAC error throws instead of returning false.
                throw new Exception("Error de PAC: " + response.accept_rejectResult.error);
            }
        }

        /// <summary>
        /// Asks the PAC for the parent and child CFDIs related to one UUID of a receiver RFC, after
        /// converting the receiver's certificate and key with the same openssl batch as the other
        /// receiver calls.
        /// </summary>
        public Tuple<string, List<UUIDEmisorReceptor>, List<UUIDEmisorReceptor>> ObtenerUUIDsRelacionadosCFDISAT(string rFCReceptor, string uuid)
        {
            try
            {
                var cancela = new FinkokWS_Cancel.ApplicationClient();

                //Para efecto de la firma del contrato.
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

                //Ambiente real o pruebas
                if (SesionManager.ModoDebug)
                {
                    cancela.Endpoint.Address = new System.ServiceModel.EndpointAddress(UrlWSDebugCancelacion);
                    ((BasicHttpBinding)cancela.Endpoint.Binding).Security.Mode = ComprobanteManager.ObtenerModoSeguridadPAC(cancela.Endpoint.Address);
                }
                else
                {
                    cancela.Endpoint.Address = new System.ServiceModel.EndpointAddress(UrlWSProduccionCancelacion);
                    ((BasicHttpBinding)cancela.Endpoint.Binding).Security.Mode = ComprobanteManager.ObtenerModoSeguridadPAC(cancela.Endpoint.Address);
                }

                Emisor receptor = Emisor.BuscarPorRFC(SesionManager.Usuario.IdUsuarioServidor, rFCReceptor);

                #region obtenerCer
                //Obtener la ruta de root del programa
                string guid = Guid.NewGuid().ToString();
                string cer_pem = string.Empty;
                string key_enc = string.Empty;
                string root = string.Empty;    //Carpeta raíz
                string temp = string.Empty;    //Carpeta temporal
                string sslT = string.Empty;             //Carpeta openssl

                string nombreArchivoCer = string.Format("{0}{1}{2}", rFCReceptor, guid, "_Cer"); //Evitar caracteres
                string nombreArchivoKey = string.Format("{0}{1}{2}", rFCReceptor, guid, "_Key");
                string ruta_cer = string.Empty;
                string ruta_key = string.Empty;

                if (!SesionManager.EsWeb)
                {
                    root = Utilerias.ObtenerRutaActual() + "\\";
                }
                else
                {
                    root = ComprobanteManager.RutaRootServidor;
                }
                

                temp = root + "Temporal\\";

                if (string.IsNullOrEmpty(ComprobanteManager.RutaOpenssl))
                {
                    sslT = root + "openssl\\";
                    
                }
                else
                {
                    sslT = ComprobanteManager.RutaOpenssl;
                }

                ruta_cer = string.Format(@"{0}{1}{2}.cer", temp, receptor.RFC, guid);
                ruta_key = string.Format(@"{0}{1}{2}.key", temp, receptor.RFC, guid);

                if (!Directory.Exists(temp))
                {
                    Directory.CreateDirectory(temp);
                }

                System.IO.File.WriteAllBytes(ruta_cer, receptor.ArchivoCER);
                System.IO.File.WriteAllBytes(ruta_key, receptor.ArchivoKEY);

                string comando1 = "\"" + sslT + "openssl.exe\" x509 -inform DER -outform PEM -in \"" + ruta_cer + "\" " + "-pubkey -out \"" + temp + nombreArchivoCer + ".pem\"";
                string comando2 = "\"" + sslT + "openssl.exe\" pkcs8 -inform DER -in \"" + ruta_key + "\" -passin env:SELLO_FIEL_PASS -out \"" + temp + nombreArchivoKey + ".pem\"";
                string comando3 = "\"" + sslT + "openssl.exe\" rsa -in \"" + temp + nombreArchivoKey + ".pem\" -des3 -out \"" + temp + nombreArchivoKey + ".enc\" -passout env:SELLO_PAC_PASS";

                StreamWriter escritor = new StreamWriter(temp + "Certificado" + guid + ".bat");
                escritor.WriteLine(comando1);
                escritor.WriteLine(comando2);
                escritor.WriteLine(comando3);
                escritor.Close();

                Process.Start(new ProcessStartInfo($@"{temp}Certificado{guid}.bat") { CreateNoWindow = true, RedirectStandardOutput = true, UseShellExecute = false, Environment = { ["SELLO_FIEL_PASS"] = receptor.ContraseniaFIEL ?? string.Empty, ["SELLO_PAC_PASS"] = ContraseniaFinkok ?? string.Empty } });
                #endregion

                #region obtener archivos correspondientes de certificado y key en base64
                //espera a que se cree el cer_pem
                try
                {
                    DateTime inicio = SesionManager.FechaActual;
                    while (!File.Exists(temp + nombreArchivoCer + ".pem") || ArchivoEnUso(temp + nombreArchivoCer + ".pem") || !File.Exists(temp + nombreArchivoKey + ".enc") || ArchivoEnUso(temp + nombreArchivoKey + ".enc"))
                    {
                        System.Threading.Thread.Sleep(10);

                        if (SesionManager.FechaActual - inicio > TimeSpan.FromSeconds(20))
                        {
                            throw new TimeoutException("No se generó el archivo .pem ni enc para el proceso de cancelado");
                        }
                    }

                    System.IO.StreamReader file2 = new System.IO.StreamReader(temp + nombreArchivoCer + ".pem");

                    cer_pem = file2.ReadToEnd();
                    file2.Close();

                    file2 = new System.IO.StreamReader(temp + nombreArchivoKey + ".enc");
                    key_enc = file2.ReadToEnd();
                    file2.Close();

                    if (File.Exists(temp + "Certificado" + guid + ".bat"))
                    {
                        System.IO.File.Delete(temp + "Certificado" + guid + ".bat");

                    }

                    if (File.Exists(temp + nombreArchivoCer + ".pem"))
                    {
                        System.IO.File.Delete(temp + nombreArchivoCer + ".pem");

                    }
                    if (File.Exists(temp + nombreArchivoKey + ".pem"))
                    {
                        System.IO.File.Delete(temp + nombreArchivoKey + ".pem");
                    }

                    if (File.Exists(temp + nombreArchivoKey + ".enc"))
                    {
                        System.IO.File.Delete(temp + nombreArchivoKey + ".enc");
                    }

                    if (File.Exists(ruta_cer))
                    {
                        System.IO.File.Delete(ruta_cer);

                    }
                    if (File.Exists(ruta_key))
                    {
                        System.IO.File.Delete(ruta_key);
                    }
                }
                catch (TimeoutException e)
                {
                    log.Error("No se pudieron genera los archivos .pem y enc.", e);
                    File.Delete(temp + nombreArchivoKey + ".pem");
                    File.Delete(ruta_key);
                    throw new Exception("No se pudieron generar los archivos .pem y .enc (Se exedió el limite de espera) ");
                }

                

                #endregion

                var request = new FinkokWS_Cancel.get_related();
                request.cer = stringToBase64ByteArray(cer_pem);
                request.key = stringToBase64ByteArray(key_enc);
                request.username = UsuarioFinkok;
                request.password = ContraseniaFinkok;
                request.rtaxpayer_id = rFCReceptor;
                request.uuid = uuid;


                // With a debugger attached outside the web build, the request and the response are
                // dumped to Temporal through the get_related overloads, and the returned text is
                // discarded.
                if (Debugger.IsAttached && !SesionManager.EsWeb)
                {
                    ObtenerSoapRequest(request);
                }

                var response = cancela.get_related(request);

                if (Debugger.IsAttached && !SesionManager.EsWeb)
                {
                    ObtenerSoapResponse(response);
                }

                if (response != null)
                {
                    return ObtenerResultadoPAC(response, uuid);
                }
                else
                {
                    throw new Exception("La respuesta del Web Service fué nula");
                }
            }
            catch (Exception excGeneral)
            {
                log.Error(string.Format("Ocurrió un problema al tratar de realizar la llamada al web service del PAC: {0}", SesionManager.PACSeleccionado.DescripcionEnum()), excGeneral);
                throw;
            }
        }

        /// <summary>
        /// Obtener los UUIDs relacionados de la respuesta del Web Service original
        /// </summary>
        /// <param name="response">Respuesta del WEb Service</param>
        /// <param name="uuid">UUID consultado</param>
        /// <returns></returns>
        private Tuple<string, List<UUIDEmisorReceptor>, List<UUIDEmisorReceptor>> ObtenerResultadoPAC(RalnoNex.FinkokWS_Cancel.get_relatedResponse response, string uuid)
        {
            // The tuple holds the queried UUID, then the parents (Padres), then the children
            // (Hijos), each entry mapped to its UUID, issuer RFC and receiver RFC. Missing lists
            // come back as empty lists, never as null.
            Tuple<string, List<UUIDEmisorReceptor>, List<UUIDEmisorReceptor>> retorno = new Tuple<string, List<UUIDEmisorReceptor>, List<UUIDEmisorReceptor>>(uuid, new List<UUIDEmisorReceptor>(), new List<UUIDEmisorReceptor>());

            // A PAC error throws before either list is read.
            if (!string.IsNullOrEmpty(response.get_relatedResult.error))
            {
                throw new Exception("Error en procesar solicitud en PAC: " + response.get_relatedResult.error);
            }

            if (response.get_relatedResult.Padres != null && response.get_relatedResult.Padres.Count() > 0)
            {
                response.get_relatedResult.Padres.ToList().ForEach(x =>
                {
                    retorno.Item2.Add(new UUIDEmisorReceptor() { UUID = x.uuid, RFCEmisor = x.emisor, RFCReceptor = x.receptor });
                });
            }

            if (response.get_relatedResult.Hijos != null && response.get_relatedResult.Hijos.Count() > 0)
            {
                response.get_relatedResult.Hijos.ToList().ForEach(x =>
                {
                    retorno.Item3.Add(new UUIDEmisorReceptor() { UUID = x.uuid, RFCEmisor = x.emisor, RFCReceptor = x.receptor });
                });
            }

            return retorno;
        }


        /// <summary>
        /// Obtiene el XML de un CFDI a traves de su UUID
        /// </summary>
        /// <param name="rfcEmisor">RFC del emisor del comprobante</param>
        /// <param name="uuid">UUID del comprobante</param>
        /// <returns>El CFDI solícitado a través del PAC</returns>
        public string ObtenerXMLDesdePACPorUUID(string rfcEmisor, string uuid)
        {
            try
            {
                // RptaFinal stays null when the PAC reports the UUID as not existing under both
                // invoice types, and in that case the caller gets null.
                string RptaFinal = null;

                if (ComprobanteManager.FuncionObtenerXMLDesdePACPorUUIDEspecialSTFinkok == null)
                {
                    var clienteUtilerias = new RalnoNex.UtilitiesFinkokWS.ApplicationClient();

                    //Para efecto de la firma del contrato.
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

                    //Ambiente real o pruebas
                    if (SesionManager.ModoDebug)
                    {
                        clienteUtilerias.Endpoint.Address = new System.ServiceModel.EndpointAddress(UrlWSDebugUtilerias);
                        ((BasicHttpBinding)clienteUtilerias.Endpoint.Binding).Security.Mode = ComprobanteManager.ObtenerModoSeguridadPAC(clienteUtilerias.Endpoint.Address);
                    }
                    else
                    {
                        clienteUtilerias.Endpoint.Address = new System.ServiceModel.EndpointAddress(UrlWSProduccionUtilerias);
                        ((BasicHttpBinding)clienteUtilerias.Endpoint.Binding).Security.Mode = ComprobanteManager.ObtenerModoSeguridadPAC(clienteUtilerias.Endpoint.Address);
                    }

                    // The utilities binding is enlarged so that large CFDIs fit: messages and
                    // buffers up to int.MaxValue bytes, and a buffer pool of 512 * 1024 = 524,288
                    // bytes.
                    var binding = clienteUtilerias.Endpoint.Binding as System.ServiceModel.BasicHttpBinding;
                    binding.MaxReceivedMessageSize = int.MaxValue;
                    binding.MaxBufferSize = Int32.MaxValue;
                    binding.MaxBufferPoolSize = 512 * 1024;

                    var request = new RalnoNex.UtilitiesFinkokWS.get_xml();
                    request.username = UsuarioFinkok;
                    request.password = ContraseniaFinkok;
                    request.taxpayer_id = rfcEmisor;
                    request.uuid = uuid;
                    // The request first asks with type "I"; a null response or a UUID not found
                    // triggers the second attempt with "R".
                    request.invoice_type = "I";


                    var response = clienteUtilerias.get_xml(request);

                    if (response != null)
                    {
                        //Si no se obtiene nada, retornar nulo
                        RptaFinal = ObtenerResultadoPAC(response);
                    }
                    // The retry reuses the same request with only invoice_type changed. A null
                    // second response returns null directly.
                    if (RptaFinal == null)
                    {
                        request.invoice_type = "R";

                        //Si no se obtiene nada, retornar nulo
                        response = clienteUtilerias.get_xml(request);

                        if (response != null)
                        {
                            RptaFinal = ObtenerResultadoPAC(response);
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
                else
                {
                    // The delegate gets the UUID first and the RFC second, the reverse of this
                    // method's parameter order.
                    RptaFinal = ComprobanteManager.FuncionObtenerXMLDesdePACPorUUIDEspecialSTFinkok(uuid, rfcEmisor, UsuarioFinkok, ContraseniaFinkok);
                }

                return RptaFinal;

            }
            catch (Exception excGeneral)
            {
                log.Error(string.Format("Ocurrió un problema al tratar de realizar la llamada al web service del PAC: {0}", SesionManager.PACSeleccionado.DescripcionEnum()), excGeneral);
                throw;
            }
        }

        /// <summary>
        /// Obtener el XML de la respuesta del Web Service original
        /// </summary>
        /// <param name="response">Respuesta del WEb Service</param>
        /// <returns></returns>
        private string ObtenerResultadoPAC(RalnoNex.UtilitiesFinkokWS.get_xmlResponse response)
        {
            //si el timbre no existe en el PAC se retorna nulo
            if (!string.IsNullOrEmpty(response.get_xmlResult.error))
            {
                // The match ignores case through ToUpper, so an error containing "not exists"
                // returns null and any other error throws.
                if (!response.get_xmlResult.error.ToUpper().Contains("NOT EXISTS"))
                {
                    throw new Exception("Error en procesar solicitud en PAC: " + response.get_xmlResult.error);
                }
                else
                {
                    return null;
                }
            }

            return response.get_xmlResult.xml;
        }






        #region Empieza sección de contratos
        /// <summary>
        /// Fetches the contract and privacy texts for a company from the contract service. The
        /// tuple holds success, then the contract or an error message, then the privacy text or an
        /// empty string.
        /// </summary>
        public Tuple<bool, string, string> ObtenerContrato(DatosEmpresaFirmaContrato datosEmpresaFirmaContrato)
        {
            try
            {

                if (ComprobanteManager.FuncionObtenerContratoEspecialSTFinkok == null)
                {
                    var clienteFirma = new FinkokWS_Sign.ApplicationClient();

                    //Para efecto de la firma del contrato.
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

                    //Ambiente real o pruebas
                    if (SesionManager.ModoDebug)
                    {
                        clienteFirma.Endpoint.Address = new System.ServiceModel.EndpointAddress(UrlWSDebugSign);
                        ((BasicHttpBinding)clienteFirma.Endpoint.Binding).Security.Mode = ComprobanteManager.ObtenerModoSeguridadPAC(clienteFirma.Endpoint.Address);
                    }
                    else
                    {
                        clienteFirma.Endpoint.Address = new System.ServiceModel.EndpointAddress(UrlWSProduccionSign);
                        ((BasicHttpBinding)clienteFirma.Endpoint.Binding).Security.Mode = ComprobanteManager.ObtenerModoSeguridadPAC(clienteFirma.Endpoint.Address);
                    }


                    log.Info($"Url manifiesto: {clienteFirma.Endpoint.Address.Uri}");

                    var request = new FinkokWS_Sign.get_contracts();

                    request.name = datosEmpresaFirmaContrato.Nombre;
                    request.taxpayer_id = datosEmpresaFirmaContrato.RFC;
                    request.address = datosEmpresaFirmaContrato.Direccion;

                    // The email field is filled with the PAC user name, not with data from the
                    // company.
                    request.email = UsuarioFinkok;

                    var response = clienteFirma.get_contracts(request);

                    if (response != null)
                    {
                        RespuestaWSPAC respuesta = ObtenerResultadoPAC(response);

                        if (!respuesta.HuboError)
                        {
                            Console.WriteLine("Correcto..");
                            return new Tuple<bool, string, string>(true, respuesta.Contrato, respuesta.Privacidad);
                        }
                        else
                        {
                            return new Tuple<bool, string, string>(false, respuesta.Mensaje, String.Empty);
                        }
                    }
                    else
                    {
                        return new Tuple<bool, string, string>(false, "El resultado fue nulo", String.Empty);
                    }
                }
                else
                {
                    return ComprobanteManager.FuncionObtenerContratoEspecialSTFinkok(datosEmpresaFirmaContrato, UsuarioFinkok);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The success flag decides the outcome. On success, any error text is still passed through
        /// as the error code.
        /// </summary>
        private RespuestaWSPAC ObtenerResultadoPAC(FinkokWS_Sign.get_contractsResponse resWS)
        {
            if (resWS.get_contractsResult.success == true)
            {
                var error = resWS.get_contractsResult.error;

                return new RespuestaWSPAC(false, error, "", "") { Contrato = resWS.get_contractsResult.contract, Privacidad = resWS.get_contractsResult.privacy };
            }
            else
            {
                var tipoError = resWS.get_contractsResult.error;
                var numError = resWS.get_contractsResult.error;
                var mensajeStr = resWS.get_contractsResult.error;
                return new RespuestaWSPAC(true, numError, mensajeStr, "") { TipoExcepcion = tipoError };
            }
        }

        /// <summary>
        /// Genera la estructura del xml para firmar
        /// </summary>
        /// <param name="rfc"></param>
        /// <param name="fecha"></param>
        /// <param name="contratoStr"></param>
        /// <returns></returns>
        public string ObtenerContratoFormatoXml(string rfc, string fecha, string contratoStr)
        {
            // The arguments are inserted without escaping, so contratoStr lands as raw markup:
            // text containing & or < has to be escaped already, and a double quote in rfc or fecha
            // would end the attribute.
            return $"<?xml version=\"1.0\" encoding=\"UTF-8\"?><documento><contrato rfc=\"{rfc}\" fecha=\"{fecha}\">{contratoStr}</contrato></documento>";
        }

        /// <summary>
        /// Wraps both texts with the same RFC and timestamp, has SignXmlHelper.FirmarXml sign each
        /// with the given certificate under Temporal, and passes what it returns to FirmarContrato.
        /// </summary>
        public Tuple<bool, string> FirmarContratoPAC(string rFC, string contrato, string privacidad, string archivoCer)
        {
            var rptaFinal = new Tuple<bool, string>(false, "No controlado");

            string root = "";

            if (!SesionManager.EsWeb)
            {
                root = Utilerias.ObtenerRutaActual() + "\\";
            }
            else
            {
                root = ComprobanteManager.RutaRootServidor;
            }

            //Obtener la ruta Temporal
            string temp = root + "Temporal\\";

            // Local time is used. The T in the pattern is not a format specifier, so it is copied
            // literally between the date and the time.
            string fecha = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");

            //Generar la estructura del string que va dentro de la cadena
            string contratoXml = ObtenerContratoFormatoXml(rFC, fecha, contrato);
            string privacidadXml = ObtenerContratoFormatoXml(rFC, fecha, privacidad);


            // FirmarXml's result is treated as a file path, since FirmarContrato reads it with
            // File.ReadAllText.
            string contratoFile = SignXmlHelper.FirmarXml(contratoXml, archivoCer, temp, "contrato.xml");
            string privacidadFile = SignXmlHelper.FirmarXml(privacidadXml, archivoCer, temp, "privacidad.xml");

            return FirmarContrato(rFC, contratoFile, privacidadFile);
        }

        private Tuple<bool, string> FirmarContrato(string rFC, string archivoXmlContrato, string archivoXmlPrivacidad)
        {
            try
            {
                string snid = string.Empty;

                // snid follows ModoDebug the same way the URLs do, so the debug identifier always
                // pairs with the demo signing endpoint.
                if (SesionManager.ModoDebug)
                {
                    snid = SNIDDebug;
                }
                else
                {
                    snid = SNIDProduccion;
                }

                string contract_xml = File.ReadAllText(archivoXmlContrato);
                string privacy_xml = File.ReadAllText(archivoXmlPrivacidad);

                // Both signed files are sent as their UTF-8 bytes. The signing request carries no
                // user name or password, only snid and the two documents.
                var contract_xml_byte = stringToBase64ByteArray(contract_xml);
                var privacy_xml_byte = stringToBase64ByteArray(privacy_xml);

                if (ComprobanteManager.FuncionFirmarContratoEspecialSTFinkok == null)
                {
                    var clienteFirma = new FinkokWS_Sign.ApplicationClient();

                    //Para efecto de la firma del contrato.
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

                    //Ambiente real o pruebas
                    if (SesionManager.ModoDebug)
                    {
                        clienteFirma.Endpoint.Address = new System.ServiceModel.EndpointAddress(UrlWSDebugSign);
                        ((BasicHttpBinding)clienteFirma.Endpoint.Binding).Security.Mode = ComprobanteManager.ObtenerModoSeguridadPAC(clienteFirma.Endpoint.Address);
                    }
                    else
                    {
                        clienteFirma.Endpoint.Address = new System.ServiceModel.EndpointAddress(UrlWSProduccionSign);
                        ((BasicHttpBinding)clienteFirma.Endpoint.Binding).Security.Mode = ComprobanteManager.ObtenerModoSeguridadPAC(clienteFirma.Endpoint.Address);
                    }





                    var request = new FinkokWS_Sign.sign_contract();
                    request.snid = snid;

                    request.contract_xml = contract_xml_byte;
                    request.privacy_xml = privacy_xml_byte;

                    RespuestaWSPAC respuesta;

                    var response = clienteFirma.sign_contract(request);

                    if (response != null)
                    {
                        respuesta = ObtenerResultadoPAC(response);

                        if (!respuesta.HuboError)
                        {
                            Console.WriteLine("Correcto..");
                            Console.WriteLine(respuesta.Mensaje);
                            return new Tuple<bool, string>(true, respuesta.Mensaje);
                        }
                        else
                        {
                            Console.WriteLine("Error");
                            Console.WriteLine(respuesta.NumeroError);
                            Console.WriteLine(respuesta.Mensaje);
                            return new Tuple<bool, string>(false, respuesta.Mensaje);
                        }
                    }
                    else
                    {
                        respuesta = new RespuestaWSPAC(true, string.Empty, "La respuesta del Web Service fué nula", string.Empty);

                        return new Tuple<bool, string>(false, "La respuesta del Web Service fué nula");

                    }
                }
                else
                {
                    // The delegate gets the RFC, both byte arrays and the chosen snid.
                    return ComprobanteManager.FuncionFirmarContratoEspecialSTFinkok(rFC, contract_xml_byte, privacy_xml_byte, snid);
                }

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The service message serves as description and message on success, and as code, message
        /// and TipoExcepcion on failure.
        /// </summary>
        private RespuestaWSPAC ObtenerResultadoPAC(FinkokWS_Sign.sign_contractResponse resWS)
        {
            if (resWS.sign_contractResult.success == true)
            {

                return new RespuestaWSPAC(false, string.Empty, "", "") { Descripcion = resWS.sign_contractResult.message, Mensaje = resWS.sign_contractResult.message };
            }
            else
            {
                var tipoError = resWS.sign_contractResult.message;
                var numError = resWS.sign_contractResult.message;
                var mensajeStr = resWS.sign_contractResult.message;
                return new RespuestaWSPAC(true, numError, mensajeStr, "") { TipoExcepcion = tipoError };
            }
        }
        
        #endregion termina sección de contratos


        /// <summary>
        /// Encodes the text as UTF-8, converts it to Base64 and decodes it straight back, so the
        /// result is the UTF-8 bytes of input. A null input throws ArgumentNullException from
        /// GetBytes.
        /// </summary>
        public byte[] stringToBase64ByteArray(string input)
        {
            string base64_string = Convert.ToBase64String(Encoding.UTF8.GetBytes(input));
            byte[] byteArray = Convert.FromBase64String(base64_string);

            return byteArray;
        }

        /// <summary>
        /// Lists the invoices the PAC holds for an RFC between two dates. It always targets the
        /// production utilities address through AplicarUrlBasePAC, whatever ModoDebug says, and a
        /// PAC error comes back in error with a null array.
        /// </summary>
        public RalnoNex.UtilitiesFinkokWS.ReportUUID[] GenerarReporte(DateTime fechaInicio, DateTime fechaFinal, string rfc, out string error)
        {
            error = string.Empty;

            var request = new RalnoNex.UtilitiesFinkokWS.report_uuid();

            request.date_from = fechaInicio;
            request.date_to = fechaFinal;
            request.password = ContraseniaFinkok;
            request.username = UsuarioFinkok;
            request.taxpayer_id = rfc;

            var client = new RalnoNex.UtilitiesFinkokWS.ApplicationClient();

            //Para efecto de la firma del contrato.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

            client.Endpoint.Address = new System.ServiceModel.EndpointAddress(ComprobanteManager.AplicarUrlBasePAC("https://facturacion.finkok.com/servicios/soap/utilities"));
            ((BasicHttpBinding)client.Endpoint.Binding).Security.Mode = ComprobanteManager.ObtenerModoSeguridadPAC(client.Endpoint.Address);

            var response = client.report_uuid(request);

            if (!string.IsNullOrEmpty(response.report_uuidResult.error))
            {
                error = response.report_uuidResult.error;
                return null;
            }
            else
            {
                return response.report_uuidResult.invoices;
            }
        }

        /// <summary>
        /// Downloads one CFDI's XML by UUID and RFC from the production utilities address, without
        /// setting invoice_type as ObtenerXMLDesdePACPorUUID does. A PAC error comes back in error
        /// with a null result instead of an exception.
        /// </summary>
        public string GetXML(string uuid, string rfc, out string error)
        {
            error = string.Empty;

            var request = new RalnoNex.UtilitiesFinkokWS.get_xml();

            request.uuid = uuid;
            request.password = ContraseniaFinkok;
            request.username = UsuarioFinkok;
            request.taxpayer_id = rfc;

            var client = new RalnoNex.UtilitiesFinkokWS.ApplicationClient();

            //Para efecto de la firma del contrato.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

            client.Endpoint.Address = new System.ServiceModel.EndpointAddress(ComprobanteManager.AplicarUrlBasePAC("https://facturacion.finkok.com/servicios/soap/utilities"));
            ((BasicHttpBinding)client.Endpoint.Binding).Security.Mode = ComprobanteManager.ObtenerModoSeguridadPAC(client.Endpoint.Address);

            var response = client.get_xml(request);

            if (!string.IsNullOrEmpty(response.get_xmlResult.error))
            {
                error = response.get_xmlResult.error;
                return null;
            }
            else
            {
                return response.get_xmlResult.xml;
            }

        }
    }
}
