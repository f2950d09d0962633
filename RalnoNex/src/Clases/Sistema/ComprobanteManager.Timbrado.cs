/*
 * Stamps a prepared invoice record through an external stamping service and persists the outcome.
 * Timbrar first rejects bad input (emisor and receptor RFC format, payment combinations, missing
 * Id, emisor, receptor or concepts, inactive status), waits for connectivity and checks remaining
 * stamps. It then picks a service implementation by PAC, prepares and serializes the XML, and
 * sends it, or builds a fixed canned reply when TimbradoDummyLocal is set. On success it marks the
 * database row as stamped, consumes one stamp and completes the enclosing transaction. It shares
 * static state (RutaXSLTActual, XmlTmp, UltimoMensajeError) with the rest of the partial class,
 * and GuardarXmlEnTemp keeps a best-effort copy of each outgoing XML on disk.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Transactions;
using System.Xml.Schema;
using System.Xml.Serialization;
using NLog;
using RalnoNex.Clases;
using RalnoNex.Clases.PACS;
using RalnoNex.Clases.Servidor;
using RalnoNex.DAO;
using RalnoNex.DAO.Tablas.SEFEL;
using RalnoNex.Enums;
using RalnoNex.Interfaces;
using RalnoNex.SAT.v33;
using VELDEVAN;
using VELDEVAN.Base;
using System.Net.Mail;

namespace RalnoNex.Clases.Sistema
{
  public static partial class ComprobanteManager
  {
        /// <summary>
        /// Returns the service's response instead of throwing when the service reports an error
        /// (HuboError true), so callers must check that flag. Validation failures surface as
        /// InvalidOperationException; compTimbrar is passed by ref because the service call may
        /// replace it.
        /// </summary>
        public static RespuestaWSPAC Timbrar(ref ComprobanteObj compTimbrar, string rutaArchivoCOXslt = null, bool esWeb = false, bool comprobarCnxInternet = true, bool ignorarCompTimbresRestantes = false, bool ignorarActualizarComprobanteSEFEL = false, int? pacEspecifico = null, Func<bool> validacionExtra = null)
        {
            // Declared outside the try so the general catch can tell whether stamping had already
            // succeeded before the failure.
            RespuestaWSPAC respuesta = null;
            try
            {

                // Stored in shared static state, so a later call overwrites it, including with
                // null when no path is given.
                RutaXSLTActual = rutaArchivoCOXslt;

                if (!RFCValido(compTimbrar.Emisor.RFC))
                {
                    log.Warn($"No se puede realizar el timbrado ya que el formato de RFC del emisor ({compTimbrar.Emisor.RFC}) es incorrecto");
                    throw new InvalidOperationException($"No se puede realizar el timbrado ya que el formato de RFC del emisor ({compTimbrar.Emisor.RFC}) es incorrecto");
                }
                // Square brackets are stripped before validation, and the cleaned RFC is written
                // back to the comprobante, so the stamped XML carries it too.
                compTimbrar.Receptor.RFC = compTimbrar.Receptor.RFC.Replace("[", "").Replace("]", "");
                if (!RFCValido(compTimbrar.Receptor.RFC))
                {
                    log.Warn($"No se puede realizar el timbrado ya que el formato de RFC del receptor ({compTimbrar.Receptor.RFC}) es incorrecto");
                    throw new InvalidOperationException($"No se puede realizar el timbrado ya que el formato de RFC del receptor ({compTimbrar.Receptor.RFC}) es incorrecto");
                }
                // Only an income voucher paid in a single payment (PUE) is restricted here; the
                // message is also kept in UltimoMensajeError for callers that read it.
                if (compTimbrar.TipoDeComprobante == c_TipoDeComprobante.I && compTimbrar.MetodoDePago == c_MetodoPago.PUE)
                {
                    if (compTimbrar.FormaDePago == c_FormaPago.PorDefinir)
                    {
                        UltimoMensajeError = "Combinación Método de Pago 'PUE' y Tipo de pago 'Por Definir' no permitido, favor de actualizarlo en los parámetros o en los datos del cliente";
                        throw new InvalidOperationException(UltimoMensajeError);
                    }
                    if (compTimbrar.FormaDePago == c_FormaPago.AplicacionAnticipos)
                    {
                        UltimoMensajeError = "Tipo de pago 'Aplicación de anticipos' no permitido, solo aplica para comprobantes de tipo Egreso";
                        throw new InvalidOperationException(UltimoMensajeError);
                    }
                }

                // RequiresNew opens a transaction independent of any ambient one, with a
                // ten-minute limit. It is completed only on the success path further down; leaving
                // the using block any other way disposes it uncompleted, which rolls it back.
                var trans = new TransactionScope(TransactionScopeOption.RequiresNew, new TransactionOptions
                {
                    IsolationLevel = IsolationLevel.ReadUncommitted,
                    Timeout = TimeSpan.FromMinutes(10)
                });
                using (trans)
                {
                    var intentos = 0;
                    // Reads the session's web flag, not the esWeb parameter. Web sessions skip the
                    // connectivity wait entirely.
                    if (!SesionManager.EsWeb)
                    {
                        // Up to five checks with a 500 ms pause between them. Trace: intentos 0–3
                        // fail and increment, and at intentos 4 a fifth failure throws. When
                        // comprobarCnxInternet is false the first pass breaks at once.
                        while (intentos <= 4)
                        {
                            if (!comprobarCnxInternet || Utilerias.Red.ExisteConexionAInternet())
                                break;
                            if (intentos >= 4)
                            {
                                log.Warn("No se puede realizar el timbrado ya que no se encontró conexión a internet (Excedido 5 intentos), favor de intentarlo mas tarde");
                                throw new InvalidOperationException("No se puede realizar el timbrado ya que no se encontró conexión a internet (Excedido 5 intentos), favor de intentarlo mas tarde");
                            }
                            intentos++;
                            System.Threading.Thread.Sleep(500);
                        }
                    }
                    // An Id of 0 means the row was never saved, and the status update after
                    // stamping is keyed by this Id.
                    if (compTimbrar.Id == 0)
                    {
                        log.Warn("No se puede realizar el timbrado ya que el id del comprobante es 0");
                        throw new InvalidOperationException("No se puede realizar el timbrado ya que el id del comprobante es 0");
                    }
                    if (compTimbrar.Emisor == null || compTimbrar.Receptor == null || compTimbrar.Conceptos.Count == 0)
                    {
                        log.Warn("No se puede realizar el timbrado ya que el comprobante no está cargado correctamente");
                        var msj = "No se puede realizar el timbrado ya que el comprobante no está cargado correctamente";
                        // Each missing part is appended, so one message can name several causes,
                        // e.g. "(Emisor nulo) (0 Conceptos)".
                        if (compTimbrar.Emisor == null)
                        {
                            msj += " (Emisor nulo)";
                        }
                        if (compTimbrar.Receptor == null)
                        {
                            msj += " (Receptor nulo)";
                        }
                        if (compTimbrar.Conceptos.Count == 0)
                        {
                            msj += " (0 Conceptos)";
                        }
                        throw new InvalidOperationException(msj);
                    }
                    // The returned emisor is what every service implementation below is
                    // constructed with; pacEspecifico is forwarded so validation targets the same
                    // PAC used for stamping.
                    var emisor = ValidarOperacionPAC(compTimbrar, true, pacEspecifico);
                    if (compTimbrar.Estatus != Estatus.Activo)
                    {
                        log.Warn($"El comprobante con id={compTimbrar.Id} no está activo, no se puede Timbrar");
                        throw new InvalidOperationException($"El comprobante con id={compTimbrar.Id} no está activo, no se puede Timbrar");
                    }
                    log.Info("intentando obtener timbres restantes CM");
                    // Refreshes the cached count only when it is missing or non-positive. Like
                    // every stamp check here, it is skipped when ignorarCompTimbresRestantes is
                    // set or in debug mode outside production.
                    if (!ignorarCompTimbresRestantes && (!SesionManager.TimbresActualPACSeleccionado.HasValue || SesionManager.TimbresActualPACSeleccionado <= 0))
                    {
                        if (!SesionManager.ModoDebug || (SesionManager.ModoDebug && SesionManager.Entorno == Entorno.Produccion))
                        {
                            SesionManager.ActualizarTimbresActual();
                        }
                    }
                    // Re-reads the cached value after the refresh; a count of 0 or less still
                    // blocks stamping.
                    if (!ignorarCompTimbresRestantes && (!SesionManager.ModoDebug || (SesionManager.ModoDebug && SesionManager.Entorno == Entorno.Produccion)) &&
                      SesionManager.TimbresActualPACSeleccionado <= 0)
                    {
                        log.Info("Modo debug=" + (SesionManager.ModoDebug ? "Si" : "No"));
                        log.Warn($"No se puede timbrar el comprobante ya que no se encontraron timbres restantes para el PAC actual ({SesionManager.PACSeleccionado.DescripcionEnum()})", new Exception("timbresRestantes"));
                        throw new InvalidOperationException($"No se puede timbrar el comprobante ya que no se encontraron timbres restantes para el PAC actual ({SesionManager.PACSeleccionado.DescripcionEnum()})", new Exception("timbresRestantes"));
                    }
                    log.Info("pasa intentando obtener timbres restantes CM: restantes=" + SesionManager.TimbresActualPACSeleccionado.ToString());
                    var pacTimbrado = SesionManager.PACSeleccionado;
                    // A caller-supplied PAC id overrides the session's selection through a cast to
                    // the PAC enum.
                    if (pacEspecifico != null)
                    {
                        pacTimbrado = (PAC)pacEspecifico;
                    }
                    // The callback may set UltimoMensajeError to explain a false result. Otherwise
                    // a generic message is thrown.
                    if (validacionExtra != null && !validacionExtra())
                    {
                        if (!string.IsNullOrEmpty(UltimoMensajeError))
                        {
                            throw new InvalidOperationException(UltimoMensajeError);
                        }
                        throw new InvalidOperationException("Resultado de Validación Extra fue false");
                    }
                    IServicioTimbradoCancelado servicioToimbrado;
                    // Each supported PAC maps to its own IServicioTimbradoCancelado
                    // implementation.
                    switch (pacTimbrado)
                    {
                        case PAC.FacturaModerna:
                            servicioToimbrado = new STFacturacionModerna(emisor);
                            break;
                        case PAC.FacturasElectronicasMexico:
                            servicioToimbrado = new STFacturasElectronicasMexico(emisor);
                            break;
                        case PAC.FacturadorElectronico:
                            servicioToimbrado = new STFacturadorElectronico(emisor);
                            break;
                        case PAC.Certifac:
                            servicioToimbrado = new STCertifac(emisor);
                            break;
                        case PAC.Interscape:
                            servicioToimbrado = new STInterscape(emisor);
                            break;
                        case PAC.PACFk10852:
                            servicioToimbrado = new STFinkok(emisor);
                            break;
                        // Throws a plain Exception, not InvalidOperationException, so it goes
                        // through the general catch below and is logged as an error.
                        default:
                            log.Warn($"El PAC seleccionado '{SesionManager.PACSeleccionado.DescripcionEnum()}' no tiene implementado el proceso de timbrado");
                            throw new Exception($"El PAC seleccionado '{SesionManager.PACSeleccionado.DescripcionEnum()}' no tiene implementado el proceso de timbrado");
                    }
                    // Passes the same skip flag to the service as the database update after
                    // stamping uses.
                    servicioToimbrado.IgnorarActualizarComprobanteSEFEL = ignorarActualizarComprobanteSEFEL;
                    var restantes = 0;
                    // Second, server-side count check under the same gating as the cached one.
                    // When the first query returns 0 or less, it is queried once more before
                    // failing.
                    if (!ignorarCompTimbresRestantes && (!SesionManager.ModoDebug || (SesionManager.ModoDebug && SesionManager.Entorno == Entorno.Produccion)))
                      restantes = UsuarioServidor.ObtenerTimbresRestantesPorGuidUsuarioServidorIdPAC(SesionManager.GuidUsuarioServidor, SesionManager.PACSeleccionado);
                    if (!ignorarCompTimbresRestantes && (!SesionManager.ModoDebug || (SesionManager.ModoDebug && SesionManager.Entorno == Entorno.Produccion)) &&
                      restantes <= 0)
                    {
                        if (restantes <= 0)
                            restantes = UsuarioServidor.ObtenerTimbresRestantesPorGuidUsuarioServidorIdPAC(SesionManager.GuidUsuarioServidor, SesionManager.PACSeleccionado);
                        if (restantes <= 0)
                        {
                            log.Warn($"No se encontraron timbres restantes para el PAC '{SesionManager.PACSeleccionado.DescripcionEnum()}', no se puede realizar la operación", new Exception("timbresRestantes"));
                            throw new InvalidOperationException($"No se encontraron timbres restantes para el PAC '{SesionManager.PACSeleccionado.DescripcionEnum()}', no se puede realizar la operación", new Exception("timbresRestantes"));
                        }
                    }
                    // In development with a debugger attached, Fecha is first moved one hour back.
                    // The next block also runs whenever a debugger is attached, so Fecha ends at
                    // the current time.
                    if (Debugger.IsAttached && SesionManager.Entorno == Entorno.Desarrollo)
                    {
                        Debugger.Break();
                        compTimbrar.Fecha = DateTime.Now.AddHours(-1);
                    }

                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                        compTimbrar.Fecha = DateTime.Now;
                    }

                    SesionManagerBase.DebugMsg("Inicia preparar timbrado...", NivelAlerta.Debug);
                    // Preparation runs before serialization, and both use the XSLT path and web
                    // flag given to this method.
                    compTimbrar.PrepararTimbrado(rutaArchivoCOXslt, esWeb);
                    SesionManagerBase.DebugMsg("Pasa preparar timbrado...", NivelAlerta.Debug);
                    // The two GenerarXML calls differ only in the second argument, chosen by
                    // whether the current CFDI version is 3.3 or lower.
                    if (VersionCFDIActual <= 3.3M)
                    {
                        XmlTmp = compTimbrar.GenerarXML(false, false, false);
                    }
                    else
                    {
                        XmlTmp = compTimbrar.GenerarXML(false, true, false);
                    }

                    // Only runs under a debugger, to inspect the generated XML against the
                    // comprobante.
                    if (Debugger.IsAttached)
                      InspeccionarXMlComp(ref compTimbrar, XmlTmp, false);

                    log.Info("El xml de la factura va a ser-->:" + XmlTmp);
                    // File name pattern is Serie-Folio_RFC_ddMMyyyy_HHmmss. A second stamp of the
                    // same voucher within the same second overwrites the earlier file.
                    GuardarXmlEnTemp(XmlTmp, $"{compTimbrar.Serie}-{compTimbrar.Folio}_{compTimbrar.Emisor.RFC}_{DateTime.Now.ToString("ddMMyyyy_HHmmss")}");

                    // In development or production the dummy flag can bypass the real service.
                    // Every other environment always calls the service.
                    if (SesionManager.Entorno == Entorno.Desarrollo || SesionManager.Entorno == Entorno.Produccion)
                    {
                        if (TimbradoDummyLocal)
                        {
                            // A fixed canned reply built locally with no network call; the service
                            // is not contacted.
                            respuesta = new RespuestaWSPAC(false, "0", "", @"<?xml version='1.0' encoding='utf-8'?><cfdi:Comprobante xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' version='3.2' folio='14' fecha='2014-10-18T04:22:55' sello='gnKKNptEhZRfOTXFmUF40U1CFY8XBPlkgH3KPdMxks2m3LbN0RFaLtRDCR1255nd4NodfibCw09QHS5a52OL3EtMq1C2hi/xS4Is+V8MDIasGUkuAJzPIGmdtll6OLMggR4iuHPGTQ7EwcK0AK0TknqzWPKOqaN7b0K+XWfRxTE=' formaDePago='Pago en una sola exhibición' noCertificado='20001000000200000192' certificado='MIIERjCCAy6gAwIBAgIUMjAwMDEwMDAwMDAyMDAwMDAxOTIwDQYJKoZIhvcNAQEFBQAwggFcMRowGAYDVQQDDBFBLkMuIDIgZGUgcHJ1ZWJhczEvMC0GA1UECgwmU2VydmljaW8gZGUgQWRtaW5pc3RyYWNpw7NuIFRyaWJ1dGFyaWExODA2BgNVBAsML0FkbWluaXN0cmFjacOzbiBkZSBTZWd1cmlkYWQgZGUgbGEgSW5mb3JtYWNpw7NuMSkwJwYJKoZIhvcNAQkBFhphc2lzbmV0QHBydWViYXMuc2F0LmdvYi5teDEmMCQGA1UECQwdQXYuIEhpZGFsZ28gNzcsIENvbC4gR3VlcnJlcm8xDjAMBgNVBBEMBTA2MzAwMQswCQYDVQQGEwJNWDEZMBcGA1UECAwQRGlzdHJpdG8gRmVkZXJhbDESMBAGA1UEBwwJQ295b2Fjw6FuMTQwMgYJKoZIhvcNAQkCDCVSZXNwb25zYWJsZTogQXJhY2VsaSBHYW5kYXJhIEJhdXRpc3RhMB4XDTEyMTAyMjIwNDgwNloXDTE2MTAyMjIwNDgwNlowgcAxITAfBgNVBAMTGEVESVRPUklBTCBTSVNUQSBTQSBERSBDVjEhMB8GA1UEKRMYRURJVE9SSUFMIFNJU1RBIFNBIERFIENWMSEwHwYDVQQKExhFRElUT1JJQUwgU0lTVEEgU0EgREUgQ1YxJTAjBgNVBC0THEVTSTkyMDQyNzg4NiAvIEhFR1Q3NjEwMDM0UzIxHjAcBgNVBAUTFSAvIEhFR1Q3NjEwMDNNREZSTk4wOTEOMAwGA1UECxMFQW1pZ2EwgZ8wDQYJKoZIhvcNAQEBBQADgY0AMIGJAoGBAK6YqAg3LHOPpAKD9OFkcNgB5wj+3k4oHPK3bFfku4TCEswtMhIt5LnZCt4UK0cp9SYpKMa2kZVYm6k6zphWg9bzv3pvHwt9mB6kFGyApU71cOk16unqL2o/pDj65zNtUBfDyKkKBUGQMYgtqvVq6aXJipqKOS/NsDKEUt0q1ghTAgMBAAGjHTAbMAwGA1UdEwEB/wQCMAAwCwYDVR0PBAQDAgbAMA0GCSqGSIb3DQEBBQUAA4IBAQCgCCpYDbmN8npLX6vHCEJAF/1G3KhuAGY48wVt1va1YXRy6yj+tJZ9HZ3l8TY7J6n10XkrbzedOArKyjdpfqWbNabZHw6b2IlSN8HrHliiAEor5hwTUJnkg6S1nm0mmirInxCmWoVV+qrEX/XHylJ+OjIql/GyZrH9sEPCY+LYFfVhO0U73jKqajMEeZtWYq5wro4UhPUhlYgwhlzUN6XNWtiC8ohjE6QJaf8jYRsJjHraZL257O1o5T/3ULMJhASN7R211FmyAuiYsq8H3buPE0kl+EmN8DUNpTDkB9Xf1ba6gXZ0PRXF1oGUwxvX9FiI5eIau2RLfy9AfJPcpAXN' subTotal='5.3000' Moneda='MXN' total='5.3000' tipoDeComprobante='ingreso' metodoDePago='Efectivo' LugarExpedicion='México' xmlns:cfdi='http://www.sat.gob.mx/cfd/3' xsi:schemaLocation='http://www.sat.gob.mx/cfd/3 http://www.sat.gob.mx/sitio_internet/cfd/3/cfdv32.xsd'><cfdi:Emisor rfc='ESI920427886' nombre='Empresa usuario serv2'><cfdi:DomicilioFiscal calle='calle' noExterior='150' municipio='mun' estado='Oaxaca' pais='México' codigoPostal='77000' /><cfdi:RegimenFiscal Regimen='De las personas físicas con actividades empresariales y profesionales.' /></cfdi:Emisor><cfdi:Receptor rfc='CEM970305PM2' nombre='Cliente de Prueba SA.de Cv.' /><cfdi:Conceptos><cfdi:Concepto cantidad='1.0000' unidad='CJ' noIdentificacion='343' descripcion='PRIMER ART 01' valorUnitario='5.3000' importe='5.3000' /></cfdi:Conceptos><cfdi:Impuestos /><cfdi:Complemento><tfd:TimbreFiscalDigital version='1.0' UUID='0EB49193-4339-4C01-A625-341E3B5A6440' FechaTimbrado='2014-10-18T04:22:58' selloCFD='gnKKNptEhZRfOTXFmUF40U1CFY8XBPlkgH3KPdMxks2m3LbN0RFaLtRDCR1255nd4NodfibCw09QHS5a52OL3EtMq1C2hi/xS4Is+V8MDIasGUkuAJzPIGmdtll6OLMggR4iuHPGTQ7EwcK0AK0TknqzWPKOqaN7b0K+XWfRxTE=' noCertificadoSAT='20001000000100005761' selloSAT='baNXk40KBmJvgk68WBPu0i5hMjCBPBnAttnyrNVVoIo/lHI3KUoXMC8wk4jVbHRzhbj3+9noKX5SjQ+VPTEPsFXE/Yqn/qFo4HRdxP7twXguovivHZ159u0PnR76RDGNkU0f5WCoVItpcbvz9kNweud1k+YjV5qs3+uxZLn4S8A=' xmlns:tfd='http://www.sat.gob.mx/TimbreFiscalDigital' xsi:schemaLocation='http://www.sat.gob.mx/TimbreFiscalDigital TimbreFiscalDigital.xsd' /></cfdi:Complemento></cfdi:Comprobante>");
                            // The prepared XML becomes the timbre, and the comprobante XML gets a
                            // fixed TimbreFiscalDigital complement inserted before its closing
                            // tag.
                            respuesta.XmlTimbre = XmlTmp;
                            respuesta.XmlComprobante = XmlTmp;
                            respuesta.XmlComprobante = respuesta.XmlComprobante.Replace("</cfdi:Comprobante>", "<cfdi:Complemento><tfd:TimbreFiscalDigital version='1.0' UUID='0EB49193-4339-4C01-A625-341E3B5A6440' FechaTimbrado='2014-10-18T04:22:58' selloCFD='gnKKNptEhZRfOTXFmUF40U1CFY8XBPlkgH3KPdMxks2m3LbN0RFaLtRDCR1255nd4NodfibCw09QHS5a52OL3EtMq1C2hi/xS4Is+V8MDIasGUkuAJzPIGmdtll6OLMggR4iuHPGTQ7EwcK0AK0TknqzWPKOqaN7b0K+XWfRxTE=' noCertificadoSAT='20001000000100005761' selloSAT='baNXk40KBmJvgk68WBPu0i5hMjCBPBnAttnyrNVVoIo/lHI3KUoXMC8wk4jVbHRzhbj3+9noKX5SjQ+VPTEPsFXE/Yqn/qFo4HRdxP7twXguovivHZ159u0PnR76RDGNkU0f5WCoVItpcbvz9kNweud1k+YjV5qs3+uxZLn4S8A=' xmlns:tfd='http://www.sat.gob.mx/TimbreFiscalDigital' xsi:schemaLocation='http://www.sat.gob.mx/TimbreFiscalDigital TimbreFiscalDigital.xsd' /></cfdi:Complemento></cfdi:Comprobante>");
                            // The canned path always records the timbre under one fixed PAC value,
                            // regardless of pacTimbrado.
                            respuesta.AgregarTimbreFiscal(compTimbrar, PAC.PACFk10852);
                        }
                        else
                        {
                            if (Debugger.IsAttached)
                                Debugger.Break();
                            SesionManagerBase.DebugMsg("Antes servicioToimbrado Timbrar...", NivelAlerta.Debug);
                            // The service receives compTimbrar by ref and may replace it.
                            respuesta = servicioToimbrado.Timbrar(ref compTimbrar);
                        }
                    }
                    else
                    {
                        if (Debugger.IsAttached)
                          Debugger.Break();
                        SesionManagerBase.DebugMsg("Antes servicioToimbrado Timbrar...", NivelAlerta.Debug);
                        respuesta = servicioToimbrado.Timbrar(ref compTimbrar);
                    }
                    // Both branches above assign respuesta, so it is dereferenced here without a
                    // null check.
                    log.Info($"Hubo Error en el PAC:{respuesta.HuboError.ToString()}, Respuesta PAC:{respuesta.Mensaje},");
                    if (!respuesta.HuboError)
                    {
                        if (!ignorarActualizarComprobanteSEFEL)
                        {
                            // Separate inner transaction for the status update. It is completed
                            // only after BDHelper.Actualizar returns.
                            using (var trans2 = BDManager.ObtenerTran(IsolationLevel.ReadUncommitted, 5))
                            {
                                var bdb = BDManager.ObtenerBDConfig();
                                var dc = new Comprobante(true);
                                // The Id set here identifies which row the listed fields update.
                                dc.EstablecerValorCampo("Id", compTimbrar.Id);
                                // Writes the stamped status, the returned XML, the certificate
                                // fields and the update date in one statement.
                                BDHelper.Actualizar(bdb, dc, new List<Campo>
                                {
                                  new Campo<byte>("IdEstatus",null,0,0,false,false,false,null,false,null)
                                  {Valor = (byte) Estatus.Timbrado},
                                  new Campo<string>("XmlTimbrado",null,0,0,false,false,false,null,false,null)
                                  {Valor = respuesta.XmlComprobante},
                                  new Campo<string>("NoCertificado",null,0,0,false,false,false,null,false,null)
                                  {Valor = compTimbrar.NoCertificado},
                                  new Campo<string>("Certificado",null,0,0,false,false,false,null,false,null)
                                  {Valor = compTimbrar.Certificado},
                                  new Campo<DateTime>("FechaActualizacion",null,0,0,false,false,false,null,false,null)
                                  {Valor = SesionManager.FechaActual},
                                });
                                trans2.Complete();
                            }
                        }
                        // Same gating as the stamp checks, so debug runs outside production and
                        // ignored-count calls consume nothing. XmlTimbrado is set in memory before
                        // ConsumirTimbre runs.
                        if (!ignorarCompTimbresRestantes && (!SesionManager.ModoDebug || (SesionManager.ModoDebug && SesionManager.Entorno == Entorno.Produccion)))
                        {
                            compTimbrar.XmlTimbrado = respuesta.XmlComprobante;
                            ConsumirTimbre(compTimbrar, TipoConsumo.Timbrado);
                        }
                        log.Info($"antes de transaccion complete de comprobante manager");
                        // Only reached when the service reported no error. On HuboError the method
                        // still returns respuesta, but the outer scope rolls back.
                        trans.Complete();
                    }
                }
                return respuesta;
            }
            catch (InvalidOperationException)
            {
                // Validation failures pass through unchanged, keeping their messages for the
                // caller.
                throw;
            }
            catch (Exception ex)
            {
                // A failure after a successful stamp is wrapped in a new Exception whose message
                // says the voucher was stamped, so the caller can tell this case apart.
                if (respuesta != null && !respuesta.HuboError)
                {
                    log.Error($"Ocurrió un problema no controlado al tratar de timbrar El comprobante con Id (si generó timbrando antes): {compTimbrar.Id}", ex);
                    throw new Exception($"Error pero si se timbró el comprobante, se puede recuperar el xml en la carpeta '\\XMLComprobantes' de la aplicación, error: {ex.Message}", ex);
                }
                log.Error($"Ocurrió un problema no controlado al tratar de timbrar El comprobante con Id: {compTimbrar.Id}", ex);
                throw;
            }
        }
    
    private static void GuardarXmlEnTemp(string xmlTmp, string nombreArchivo)
    {
      try
      {
        // Relative to the application folder; the folder is created on first use.
        string carpetaXmlPrevioTimbrado = Utilerias.ObtenerRutaActual() + "\\Temp\\XMLPrevioTimbrado";
        if (!Directory.Exists(carpetaXmlPrevioTimbrado))
        {
          Directory.CreateDirectory(carpetaXmlPrevioTimbrado);
        }
        // Encoding.UTF8 writes a byte-order mark ahead of the XML text.
        File.WriteAllText(carpetaXmlPrevioTimbrado + "\\" + nombreArchivo + ".xml", xmlTmp, Encoding.UTF8);
      }
      catch
      {
      }
    }

    /// <summary>
    /// Plain string replacement on exact matches. The schema name is rewritten only when it follows
    /// a space, and only a double-quoted lowercase utf-8 label is uppercased; single-quoted labels
    /// stay as they are.
    /// </summary>
    public static string HacerReplacesXml(string xmlTimbrado)
    {
      return xmlTimbrado.Replace(" TimbreFiscalDigitalv11.xsd", " http://www.sat.gob.mx/sitio_internet/cfd/TimbreFiscalDigital/TimbreFiscalDigitalv11.xsd")
                        .Replace("\"utf-8\"", "\"UTF-8\"");
    }
  }
}
