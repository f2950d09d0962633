/*
 * Builds the SAT verification URL and QR image for a stamped invoice, recomputes foreign-trade
 * complement amounts, checks RFC format and private-key passwords, and routes cancellation,
 * cancellation-receipt, accept/reject and XML-retrieval requests to a PAC provider. Every
 * PAC-facing method calls ValidarOperacionPAC first to resolve an EmisorCredencial. It then
 * switches on the PAC enum to build an IServicioTimbradoCancelado and delegates to it, so a new
 * PAC must be added to each of these switches. State shared across methods is
 * SesionManager.PACSeleccionado, SesionManager.FechaActual and the class's log field. Cancelar can
 * call ObtenerXMLDesdePACPorUUID to fill in a missing stamped XML before it asks SAT for the
 * cancellation status.
 */
using NLog;
using RalnoNex.Enums;
using RalnoNex.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Security;
using System.Text.RegularExpressions;
using QRCoder;
using RalnoNex.Clases.Sistema;
using RalnoNex.Clases;
using RalnoNex.Clases.PACS;
using RalnoNex.SAT.v33;
using RalnoNex.SAT.v33.ComercioExterior11;

namespace RalnoNex.Clases.Sistema
{
    /// <summary>
    /// Clase con funciones estaticas utilerias para el manejo de comprobantes
    /// </summary>
    public static partial class ComprobanteManager
    {
        #region Métodos privados
        /// <summary>
        /// Obtiene los datos necesarios para generar el CBB de un comprobante timbrado
        /// </summary>
        /// <param name="uUID">UUID asignada por el PAC </param>
        /// <param name="rfcEmisor">RFC del emisor del comprobante</param>
        /// <param name="rfcReceptor">RFC del receptor del comprobante</param>
        /// <param name="sello">Sello del comprobante</param>
        /// <param name="total">Total del comprobante</param>
        /// <returns></returns>
        public static string ObtenerDatosCodigoQR(string uUID, string rfcEmisor, string rfcReceptor, string sello, decimal total)
        {
            // The dictionary only serves as named slots that are concatenated into the URL below,
            // in the fixed order id, re, rr, tt, fe.
            var datos = new Dictionary<string, string>();
            // A null or empty UUID becomes the all-zero GUID text, so the id parameter is never
            // blank.
            if (string.IsNullOrEmpty(uUID))
                uUID = Guid.Empty.ToString();
            // An empty seal is replaced with the same fixed value the preview method uses, which
            // is longer than 8 characters, so the Substring below cannot fail on it.
            if (string.IsNullOrEmpty(sello))
                sello = "VLi5SGo%3D";
            datos.Add("id", uUID);
            datos.Add("re", rfcEmisor);
            datos.Add("rr", rfcReceptor);
            // Total with up to 6 decimals and no non-significant zeros (CFDI 3.3/4.0); 1234.50
            // becomes "1234.5".
            datos.Add("tt", string.Format("{0:0.######}", Convert.ToDecimal(total)));
            // The fe parameter is the last 8 characters of the seal; a seal ending in
            // "...AbCdEfGh" gives "AbCdEfGh". A non-empty seal shorter than 8 characters throws
            // ArgumentOutOfRangeException.
            datos.Add("fe", sello.Substring(sello.Length - 8));

            var URLDecode = @"https://verificacfdi.facturaelectronica.sat.gob.mx/default.aspx?id="
                            + datos["id"]
                            + "&re=" + datos["re"] + "&rr="
                            + datos["rr"] + "&tt=" + datos["tt"] + "&fe=" + datos["fe"];

            return URLDecode;
        }

        /// <summary>
        /// Obtener el texto del código bidireccional para la vista previa
        /// </summary>
        /// <param name="rfcEmisor"></param>
        /// <param name="rfcReceptor"></param>
        /// <param name="total"></param>
        /// <returns>URL del código bidireccional</returns>
        public static string ObtenerDatosCodigoQRVistaPrevia(string rfcEmisor, string rfcReceptor, decimal total)
        {
            // Preview variant with no UUID or seal yet: it fixes id to the zero GUID and fe to the
            // same fallback used above, so the URL has the same shape as a stamped one.
            var datos = new Dictionary<string, string>();
            datos.Add("id", Guid.Empty.ToString());
            datos.Add("re", rfcEmisor);
            datos.Add("rr", rfcReceptor);
            // Same total formatting as the stamped version; 1500.000000 prints as "1500".
            datos.Add("tt", string.Format("{0:0.######}", Convert.ToDecimal(total)));
            datos.Add("fe", "VLi5SGo%3D");

            var URLDecode = @"https://verificacfdi.facturaelectronica.sat.gob.mx/default.aspx?id="
                            + datos["id"]
                            + "&re=" + datos["re"] + "&rr="
                            + datos["rr"] + "&tt=" + datos["tt"] + "&fe=" + datos["fe"];

            return URLDecode;
        }

        /// <summary>
        /// For each merchandise line, finds the first concept with the same NoIdentificacion,
        /// ignoring case, and copies its unit value and quantity. It sets ValorDolares = Cantidad ×
        /// ValorUnitario and sums the matched lines into TotalUSD, truncated by TruncarSAT.
        /// Unmatched merchandise keeps its values and adds nothing to the total. The exchange rate
        /// is also truncated on the invoice itself, and the same comext instance is returned. A
        /// null NoIdentificacion on either side throws NullReferenceException.
        /// </summary>
        public static ComercioExterior RecalcularImportesConceptos(ComprobanteObj comprobante, ComercioExterior comext)
        {
            decimal total = 0;
            foreach (var merc in comext.Mercancias)
            {
                // ToLower on both sides makes the match case-insensitive. If several concepts
                // share an identifier, the first one in the list wins.
                var conceptoSICO = comprobante.Conceptos.Where(item => item.NoIdentificacion.ToLower() == merc.NoIdentificacion.ToLower()).FirstOrDefault();
                if (conceptoSICO != null)
                {
                    merc.ValorUnitarioAduana = conceptoSICO.ValorUnitario;
                    // With Cantidad 3 and ValorUnitario 12.50, ValorDolares is 37.50.
                    merc.ValorDolares = conceptoSICO.Cantidad * conceptoSICO.ValorUnitario;
                    merc.CantidadAduana = conceptoSICO.Cantidad;                  
                    total = total + merc.ValorDolares;                   
                }

            }
            // Se trunca a 2 por especificación de formato SAT
            comext.TotalUSD = TruncarSAT(total, 2);
            
            // Se trunca porque cumple con el patron '\d{1,14}(\.\d{1,4})?'
            comprobante.TipoCambio = TruncarSAT(comprobante.TipoCambio, 2);
            // This reads the already truncated invoice rate, so TipoCambioUSD and TipoCambio end
            // up equal. Truncating a 2-decimal value again leaves it unchanged: 17.25 formats as
            // "17.250", the check digit 0 is not above 5, and the result is 17.25.
            comext.TipoCambioUSD = TruncarSAT(comprobante.TipoCambio, 2);
            return comext;
        }

        /// <summary>
        /// Verifica si un rfc es valido
        /// </summary>
        /// <param name="rFCChecar"></param>
        /// <returns></returns>
        public static bool RFCValido(string rFCChecar)
        {
            // The pattern takes a 3- or 4-letter prefix (physical persons use 4), a yymmdd date
            // and a 3-character suffix. Lowercase input fails and a null argument throws.
            var rfcPatron = "^[A-ZÑ&]{3,4}[0-9]{2}[0-1][0-9][0-3][0-9][A-Z0-9][A-Z0-9][0-9A]$";
            // No RegexOptions are given, so the match is case-sensitive.
            var rfcRegex = new Regex(rfcPatron);
            // IsMatch throws ArgumentNullException on a null RFC. The whole string must match
            // because of the ^ and $ anchors.
            var match = rfcRegex.IsMatch(rFCChecar);
            if (match)
                return true;
            else
                return false;
        }

        // metodo de apoyo para imprimir las pipexpipes
        /// <summary>
        /// Obtiene una cadena de texto + un pipe
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private static string GetPipeOf(string str)
        {
            // Purge strips pipes and collapses whitespace before the separator is appended, so a
            // field value cannot add an extra pipe-delimited field.
            return Purge(str) + "|";
        }
        /// <summary>
        /// Obtiene un numero en formato con 2 decimales + un pipe
        /// </summary>
        /// <param name="dbl"></param>
        /// <returns></returns>
        private static string GetPipeOf(double dbl)
        {
            // Rounds to two decimals, so 3.456 gives "3.46|". No format provider is passed, so the
            // decimal separator follows the current culture.
            return string.Format("{0:0.00}", dbl) + "|";
        }
        /// <summary>
        /// Obtiene un numero en formato convertido de int a string + un pipe
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        private static string GetPipeOf(int i)
        {
            // Uses the current culture's integer formatting, so -5 gives "-5|" under the usual
            // cultures.
            return i.ToString() + "|";
        }
        /// <summary>
        /// Obtiene una fecha en formato a string + un pipe
        /// </summary>
        /// <param name="datetime"></param>
        /// <returns></returns>
        private static string GetPipeOf(DateTime datetime)
        {
            // The timestamp has no time-zone suffix, and HH gives the 24-hour clock.
            return datetime.ToString("yyyy-MM-ddTHH:mm:ss") + "|";
        }

        /// <summary>
        /// Purifica una cadena de los caracteres invalidos
        /// </summary>
        /// <param name="str">cadena a purificar</param>
        /// <returns></returns>
        public static string Purge(string str)
        {
            // Null and empty input both return string.Empty, so callers never get null back.
            if (string.IsNullOrEmpty(str))
                return string.Empty;
            var result = string.Empty;
            // Pipes are removed character by character only when at least one is present;
            // otherwise the string is reused as is.
            if (str.Contains("|"))
                for (int i = 0; i < str.Length; i++)
                {
                    if (str[i] != '|')
                        result += str[i];
                }
            else
                result = str;

            // Consecutive separators yield empty entries, which the loop skips, so runs of spaces,
            // tabs or newlines collapse to one space. For example, "a  b\n|c" becomes "a b c". A
            // carriage return is not a separator and is kept.
            string[] arrResult = result.Split(new char[] { ' ', '\n', '\t' });
            result = string.Empty;

            foreach (string strDato in arrResult)
            {
                if (strDato != string.Empty)
                    result = result + strDato + " ";
            }
            // Trim removes the trailing space the loop always adds after the last word.
            result = result.Trim();
            return result;
        }

        /// <summary>
        /// Valida la operación del proceso de timbrado o cancelado, este método devuelve la credecial a utilizar 
        /// </summary>
        /// <param name="compValidar"></param>
        /// <param name="esTimbrado"></param>
        /// <param name="pacEspecifico"></param>
        /// <returns></returns>
        private static EmisorCredencial ValidarOperacionPAC(ComprobanteObj compValidar, bool esTimbrado = true, int? pacEspecifico = null)
        {            
            // This default only applies until the switch below, which either overwrites it for a
            // known PAC or throws.
            var requiereValidacionCredenciales = true;
            // Only the RequiereCredenciales lookup uses the pacEspecifico override. The credential
            // filter further down matches SesionManager.PACSeleccionado.
            var pacValidar = SesionManager.PACSeleccionado;
            if (pacEspecifico.HasValue)
                pacValidar = (PAC)pacEspecifico.Value;

            switch (pacValidar)
            {
                case PAC.FacturaModerna:
                    // The provider is built with a null credential only to read its
                    // RequiereCredenciales flag.
                    requiereValidacionCredenciales = new STFacturacionModerna(null).RequiereCredenciales;
                    break;
                case PAC.FacturasElectronicasMexico:
                    requiereValidacionCredenciales = new STFacturasElectronicasMexico(null).RequiereCredenciales;
                    break;
                case PAC.FacturadorElectronico:
                    requiereValidacionCredenciales = new STFacturadorElectronico(null).RequiereCredenciales;
                    break;
                case PAC.Certifac:
                    requiereValidacionCredenciales = new STCertifac(null).RequiereCredenciales;
                    break;
                case PAC.Interscape:
                    requiereValidacionCredenciales = new STInterscape(null).RequiereCredenciales;
                    break;
                case PAC.PACFk10852:
                    requiereValidacionCredenciales = new STFinkok(null).RequiereCredenciales;
                    break;
                default:
                    // An unknown PAC throws a plain Exception, not InvalidOperationException, so
                    // callers' InvalidOperationException handlers do not catch it. The message
                    // names the session PAC even when an override was passed.
                    log.Warn(string.Format("El PAC seleccionado '{0}' no tiene implementado el proceso de ValidarOperacionPAC", UtileriasCore.DescripcionEnum<PAC>(SesionManager.PACSeleccionado)));
                    throw new Exception(string.Format("El PAC seleccionado '{0}' no tiene implementado el proceso de ValidarOperacionPAC", UtileriasCore.DescripcionEnum<PAC>(SesionManager.PACSeleccionado)));
            }

            // Int32.MinValue is the value AceptarRechazarSolicitudCancelacionSAT and
            // ObtenerXMLDesdePACPorUUID set to skip this saved-invoice check. Any other Id of 0 or
            // less is treated as unsaved and throws. For example, Id 0 throws and Id
            // Int32.MinValue passes.
            if (compValidar.Id != Int32.MinValue && compValidar.Id <= 0)
            {
                log.Warn(string.Format("No se puede realizar el proceso de {0} ya que no se ha guardado la factrura en el sistema.", (esTimbrado ? "timbrado" : "cancelación")));
                throw new InvalidOperationException(string.Format("No se puede realizar el proceso de {0} ya que no se ha guardado la factrura en el sistema.", (esTimbrado ? "timbrado" : "cancelación")));
            }

            if (requiereValidacionCredenciales)
            {
                // With no emitter there is nothing to look up, and the method returns a null
                // credential without raising an error.
                if (compValidar.Emisor != null)
                {
                    var listaCredenciales = EmisorCredencial.ObtenerListaPorIdEmisor(compValidar.Emisor.Id);

                    // Both a null list and an empty list count as "no PAC account registered" and
                    // throw.
                    if (listaCredenciales == null || listaCredenciales.Count == 0)
                    {
                        log.Warn(string.Format("No se puede realizar {1} ya que el emisor ({0}) no tiene registrado cuenta de proveedor de facturación electrónica", compValidar.Emisor.Id, (esTimbrado ? "el timbrado" : "la cancelación")));
                        throw new InvalidOperationException(string.Format("No se puede realizar {1} ya que el emisor ({0}) no tiene registrado cuenta de proveedor de facturación electrónica", compValidar.Emisor.Id, (esTimbrado ? "el timbrado" : "la cancelación")));
                    }
                                       
                    // If the emitter has several credentials for the session PAC, the first one in
                    // the list is used.
                    var credencial = listaCredenciales.Where(item => item.PAC == SesionManager.PACSeleccionado).FirstOrDefault();
                    if (credencial == null)
                    {
                        log.Warn(string.Format("No se puede realizar {1} ya que el emisor ({0}) no tiene registrado cuenta con el PAC seleccionado: ", UtileriasCore.DescripcionEnum<PAC>(SesionManager.PACSeleccionado), compValidar.Emisor.Id, (esTimbrado ? "el timbrado" : "la cancelación")));
                        throw new InvalidOperationException(string.Format("No se puede realizar {1} ya que el emisor ({0}) no tiene registrado cuenta con el PAC seleccionado: ", UtileriasCore.DescripcionEnum<PAC>(SesionManager.PACSeleccionado), compValidar.Emisor.Id, (esTimbrado ? "el timbrado" : "la cancelación")));
                    }
                    // A credential is returned only on this path; when credentials are not
                    // required, or the emitter is null, the caller gets null.
                    return credencial;
                }
                return null;
            }
            return null;
        }


        #endregion

        /// <summary>
        /// Trunca un número a una cantidad de decimales dada de acuerdo a la regla del SAT (no es redondeo)
        /// </summary>
        /// <param name="importe"></param>
        /// <param name="numDecimales"></param>
        /// <returns></returns>
        public static decimal TruncarSAT(decimal importe, int numDecimales)
        {
            // Formats with one more decimal than requested so the next digit can be inspected. For
            // 1.23678 with 2 decimals, "#0.000" gives "1.237"; the digit 7 is above 5, so
            // Math.Round gives 1.24. This assumes '.' is the current culture's decimal separator,
            // because the Split('.')[1] lookup needs that second part.
            var trunc = importe.ToString("#0." + "".PadRight(numDecimales + 1, '0'));
            // Only a check digit strictly above 5 rounds up. For 1.2345, formatting gives "1.235";
            // the digit 5 is not above 5, so the else branch returns 1.23.
            if (Char.GetNumericValue(trunc.Split('.')[1][numDecimales]) > 5)
            {
                return Math.Round(importe, numDecimales);
            }
            else
            {
                // Cutting the last character drops the check digit, so "1.235" becomes 1.23. Note
                // that the formatting step above has already rounded that digit.
                return Convert.ToDecimal(trunc.Substring(0, trunc.Length - 1));
            }
        }
                       
        #region Métodos de cancelación

        /// <summary>
        /// Método para realizar el proceso de cancelación del comprobante de forma interna
        /// </summary>
        /// <param name="compCancelar"></param>
        /// <param name="codigoMotivo">Uno de los valores '01', '02', '03' ó '04'</param>
        /// <param name="folioFiscalSustitucion">UUID del comprobante sustituto</param>
        /// <param name="ignorarCambiarEstatusComprobante"></param>
        public static RespuestaWSPAC Cancelar(ComprobanteObj compCancelar, string codigoMotivo = null, string folioFiscalSustitucion = null, bool ignorarCambiarEstatusComprobante = false)
        {
            try
            {
                // esTimbrado is passed as true here, so validation errors raised during
                // cancellation mention "timbrado".
                var credencial = ValidarOperacionPAC(compCancelar, true);

                // Only stamped invoices go to the PAC; Cancelado and Activo are handled further
                // down, after this block.
                if (compCancelar.Estatus == Estatus.Timbrado)
                {
                    IServicioTimbradoCancelado proveedorPAC;
                    // FacturaModerna, FacturasElectronicasMexico and FacturadorElectronico receive
                    // the resolved credential. Certifac, Interscape and the Finkok provider are
                    // built with null here.
                    switch (SesionManager.PACSeleccionado)
                    {
                        case PAC.FacturaModerna:
                            proveedorPAC = new STFacturacionModerna(credencial);
                            break;
                        case PAC.FacturasElectronicasMexico:
                            proveedorPAC = new STFacturasElectronicasMexico(credencial);
                            break;
                        case PAC.FacturadorElectronico:
                            proveedorPAC = new STFacturadorElectronico(credencial);
                            break;
                        case PAC.Certifac:
                            proveedorPAC = new STCertifac(null);
                            break;
                        case PAC.Interscape:
                            proveedorPAC = new STInterscape(null);
                            break;
                        case PAC.PACFk10852:
                            proveedorPAC = new STFinkok(null);
                            break;
                        default:
                            throw new Exception(string.Format("El PAC seleccionado '{0}' no tiene implementado el proceso de cancelado", UtileriasCore.DescripcionEnum<PAC>(SesionManager.PACSeleccionado)));
                    }

                    // validador de XML para no caer en el error de que esta cancelado y ya no se obtiene
                    if (compCancelar.XmlTimbrado == null)
                        compCancelar.XmlTimbrado = ObtenerXMLDesdePACPorUUID(compCancelar.Emisor.RFC, compCancelar.ObtenerUUID());
                    // SAT cancellability is checked only when there is no substitute UUID. If the
                    // status reads "no cancelable" (trimmed, any case), an error response is
                    // returned without calling the PAC's Cancelar.
                    if (compCancelar.XmlTimbrado != null && string.IsNullOrEmpty(folioFiscalSustitucion))
                    {
                        var satResp = proveedorPAC.ObtenerEstatusSAT(compCancelar.XmlTimbrado);
                        if (!string.IsNullOrEmpty(satResp.EsCancelable) && satResp.EsCancelable.Trim().ToLower() == "no cancelable")
                            return new RespuestaWSPAC(true, "", "No se puede cancelar el comprobante ya que es de tipo 'No Cancelable', favor de consultar sus relaciones con otros CFDI", string.Empty);
                    }
                    var respuesta = proveedorPAC.Cancelar(compCancelar, codigoMotivo, folioFiscalSustitucion);

                    try
                    {
                        if (!respuesta.HuboError)
                        {
                            // On a successful PAC cancellation, the status and date are saved
                            // unless the caller asked to skip that. Ids of 0 or less and
                            // int.MaxValue are never saved.
                            if (!ignorarCambiarEstatusComprobante)
                            {
                                if (compCancelar.Id > 0 && compCancelar.Id != int.MaxValue)
                                {
                                    compCancelar.Estatus = Estatus.Cancelado;
                                    compCancelar.FechaCancelacion = SesionManager.FechaActual;
                                    compCancelar.Guardar(true);
                                }
                            }
                             
                            // A stamp is consumed only for providers whose cancellation is
                            // reported as consuming one, and only after a successful response.
                            if (proveedorPAC.CancelacionConsumeTimbre)
                            {
                                ConsumirTimbre(compCancelar, TipoConsumo.Cancelacion);
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        // The PAC has already cancelled the invoice at this point. A failure while
                        // saving or consuming a stamp turns the response into an error, but the
                        // cancellation itself is not undone.
                        log.Error(string.Format("Comprobante cancelada pero ocurrió un error al tratar de guardar El comprobante en la base de datos, Id #{0}, uuid = {1}", compCancelar.Id, compCancelar.ObtenerUUID()), ex);
                        respuesta.HuboError = true;
                        respuesta.Mensaje = string.Format("Comprobante cancelada pero ocurrió un error al tratar de guardar el estatus de El comprobante como cancelada, id = {0}, uuid = {1}", compCancelar.Id, compCancelar.ObtenerUUID());
                        return respuesta;
                    }

                    return respuesta;
                }
                if (compCancelar.Estatus == Estatus.Cancelado)
                    throw new InvalidOperationException(string.Format("El comprobante con Id #{0} ya está cancelado", compCancelar.Id));
                // An invoice that was never stamped is cancelled only locally, with no PAC call. A
                // save failure comes back as an error response ("-1") instead of an exception.
                if (compCancelar.Estatus == Estatus.Activo)
                {
                    try
                    {
                        compCancelar.Estatus = Estatus.Cancelado;
                        compCancelar.FechaCancelacion = SesionManager.FechaActual;
                        compCancelar.Guardar(true);
                        return new RespuestaWSPAC(false, "0", "Cancelado OK", "");
                    }
                    catch (Exception ex)
                    {
                        log.Error("ocurrió un error al tratar de cancelar el comprobante", ex);
                        return new RespuestaWSPAC(true, "-1", ex.Message, "");
                    }
                }
                // Any other status, for example a draft, is rejected.
                throw new InvalidOperationException(string.Format("El comprobante con Id #{0} no está timbrado, no se puede cancelar", compCancelar.Id));
            }
            catch (InvalidOperationException)
            {
                // InvalidOperationException is rethrown without logging, because the validation
                // paths have already logged it. Every other exception is logged once below and
                // then rethrown.
                throw;
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Ocurrió un problema no controlado al tratar de cancelar El comprobante con Id: {0}", compCancelar.Id), ex);
                throw;
            }
        }

        #endregion

        #region Métodos para obtener comprobante de cancelación

        /// <summary>
        /// Obtiene el comprobante de cancelación en formato XML
        /// </summary>
        /// <param name="compGenCompCancel"></param>
        public static RespuestaWSPAC ObtenerComprobanteCancelacion(ComprobanteObj compGenCompCancel)
        {
            try
            {
                // Runs the same credential and saved-invoice validation as Cancelar.
                var credencial = ValidarOperacionPAC(compGenCompCancel, true);

                // Preconditions: the invoice must already be cancelled, and no receipt may be
                // stored yet, so a second call for the same invoice throws.
                if (compGenCompCancel.Estatus != Estatus.Cancelado)
                    throw new InvalidOperationException(string.Format("El comprobante con Id #{0} no está cancelado, no se puede generar el comprobante de cancelación", compGenCompCancel.Id));
                if (!string.IsNullOrEmpty(compGenCompCancel.XmlComprobanteCancelacion))
                    throw new InvalidOperationException(string.Format("El comprobante de cancelación ya ha sido generado para el comprobante con id '{0}'", compGenCompCancel.Id));

                IServicioTimbradoCancelado proveedorPAC;
                switch (SesionManager.PACSeleccionado)
                {
                    case PAC.FacturaModerna:
                        proveedorPAC = new STFacturacionModerna(credencial);
                        break;
                    case PAC.FacturasElectronicasMexico:
                        proveedorPAC = new STFacturasElectronicasMexico(credencial);
                        break;
                    case PAC.FacturadorElectronico:
                        proveedorPAC = new STFacturadorElectronico(credencial);
                        break;
                    case PAC.Certifac:
                        proveedorPAC = new STCertifac(null);
                        break;
                    case PAC.Interscape:
                        proveedorPAC = new STInterscape(null);
                        break;
                    case PAC.PACFk10852:
                        proveedorPAC = new STFinkok(null);
                        break;
                    default:
                        throw new Exception(string.Format("El PAC seleccionado '{0}' no tiene implementado el proceso de generación de comprobante de  cancelación", UtileriasCore.DescripcionEnum<PAC>(SesionManager.PACSeleccionado)));
                }
                                
                // The returned response's XmlComprobante carries the receipt.
                var respuesta = proveedorPAC.ComprobanteCancelacion(compGenCompCancel);

                try
                {
                    // The receipt XML is persisted only when the provider reports no error.
                    if (!respuesta.HuboError)
                        compGenCompCancel.ActualizarXmlComprobanteCancelacion(respuesta.XmlComprobante);
                }
                catch (Exception ex)
                {
                    // The receipt was obtained but not stored, so the status check at 417 will
                    // still let it be requested again.
                    log.Error(string.Format("Se obtuvo el comprobante de cancelación pero no se pudo actualizar en la base de datos, Id #{0}, uuid = {1}", compGenCompCancel.Id, compGenCompCancel.ObtenerUUID()), ex);
                    respuesta.HuboError = true;
                    respuesta.Mensaje = string.Format("Se obtuvo el comprobante de cancelación pero no se pudo actualizar en la base de datos, id = {0}, uuid = {1}", compGenCompCancel.Id, compGenCompCancel.ObtenerUUID());
                    return respuesta;
                }

                return respuesta;
            }
            catch (InvalidOperationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Ocurrió un problema no controlado al tratar de cancelar El comprobante con Id: {0}", compGenCompCancel.Id), ex);
                throw;
            }
        }
        #endregion

        #region Métodos de cancelación

        /// <summary>
        /// Rechaza la cancelación desde el servicio del SAT de manera automatizada
        /// </summary>
        /// <param name="rfcEmisor"></param>
        /// <param name="uuid"></param>
        /// <returns></returns>
        public static bool RechazarSolicitudCancelacionSAT(string rfcEmisor, string uuid)
        {
            // Passes the literal "Rechazo" through unchanged; the provider decides how to
            // interpret it.
            return AceptarRechazarSolicitudCancelacionSAT(rfcEmisor, uuid, "Rechazo");
        }

        /// <summary>
        /// Acepta la cancelación desde el servicio del SAT de manera automatizada
        /// </summary>
        /// <param name="rfcEmisor"></param>
        /// <param name="uuid"></param>
        /// <returns></returns>
        public static bool AceptarSolicitudCancelacionSAT(string rfcEmisor, string uuid)
        {
            // Passes the literal "Aceptacion" through unchanged; the provider decides how to
            // interpret it.
            return AceptarRechazarSolicitudCancelacionSAT(rfcEmisor, uuid, "Aceptacion");
        }

        /// <summary>
        /// Acepta o Rechaza la cancelación desde el servicio del SAT de manera automatizada
        /// </summary>
        /// <param name="rfcEmisor"></param>
        /// <param name="uuid"></param>
        /// <param name="aceptarRechazarStr"></param>
        /// <param name="pacEspecifico">PAC específico se define cuando quieren aplicar una cancelación distinta al PAC vigente, se manda por parámetro el RalnoNex.Enums Ex.: STFacturacionModerna, STInterscape, etc</param>
        /// <returns></returns>
        private static bool AceptarRechazarSolicitudCancelacionSAT(string rfcEmisor, string uuid, string aceptarRechazarStr, int? pacEspecifico = null)
        {
            IServicioTimbradoCancelado servicioPAC;
            var pacUtilizar = SesionManager.PACSeleccionado;
            if (pacEspecifico.HasValue)
                pacUtilizar = (PAC)pacEspecifico.Value;

            // The Int32.MinValue Id bypasses the saved-invoice check in ValidarOperacionPAC,
            // because no invoice is loaded here. pacEspecifico is forwarded, so the override also
            // applies to the RequiereCredenciales lookup.
            var credencial = ValidarOperacionPAC(new ComprobanteObj(null) { Id = Int32.MinValue }, false, pacEspecifico);
            switch (pacUtilizar)
            {
                case PAC.FacturaModerna:
                    servicioPAC = new STFacturacionModerna(credencial);
                    break;
                case PAC.FacturasElectronicasMexico:
                    servicioPAC = new STFacturasElectronicasMexico(credencial);
                    break;
                case PAC.FacturadorElectronico:
                    servicioPAC = new STFacturadorElectronico(credencial);
                    break;
                case PAC.Certifac:
                    // Unlike Cancelar, every provider here, including Certifac, is built with the
                    // resolved credential, which may be null.
                    servicioPAC = new STCertifac(credencial);
                    break;
                case PAC.Interscape:
                    servicioPAC = new STInterscape(credencial);
                    break;
                case PAC.PACFk10852:
                    servicioPAC = new STFinkok(credencial);
                    break;
                default:
                    log.Warn(string.Format("El PAC seleccionado '{0}' no tiene implementado el proceso de AceptarRechazarSolicitudCancelacionSAT", UtileriasCore.DescripcionEnum<PAC>(SesionManager.PACSeleccionado)));
                    throw new Exception(string.Format("El PAC seleccionado '{0}' no tiene implementado el proceso de AceptarRechazarSolicitudCancelacionSAT", UtileriasCore.DescripcionEnum<PAC>(SesionManager.PACSeleccionado)));
            }
            // The boolean result comes straight from the provider.
            return servicioPAC.AceptarRechazarSolicitudCancelacionSAT(rfcEmisor, uuid, aceptarRechazarStr);
        }
        #endregion
        #region Métodos de obtener XML desde el PAC

        /// <summary>
        /// Obtiene el XML desde el servicio del PAC en base a la UUID y al RFC del emisor.
        /// </summary>
        /// <param name="rfcEmisor"></param>
        /// <param name="uuid"></param>
        /// <param name="pacEspecifico"></param>
        /// <returns></returns>
        public static string ObtenerXMLDesdePACPorUUID(string rfcEmisor, string uuid, int? pacEspecifico = null)
        {
            IServicioTimbradoCancelado proveedorPAC;
            var pacUtilizar = SesionManager.PACSeleccionado;
            if (pacEspecifico.HasValue)
                pacUtilizar = (PAC)pacEspecifico.Value;

            // Uses the same Int32.MinValue Id so the lookup works by RFC and UUID alone, without a
            // saved invoice.
            var credencial = ValidarOperacionPAC(new ComprobanteObj(null) { Id = Int32.MinValue }, false, pacEspecifico);                
            switch (pacUtilizar)
            {
                case PAC.FacturaModerna:
                    proveedorPAC = new STFacturacionModerna(credencial);
                    break;
                case PAC.FacturasElectronicasMexico:
                    proveedorPAC = new STFacturasElectronicasMexico(credencial);
                    break;
                case PAC.FacturadorElectronico:
                    proveedorPAC = new STFacturadorElectronico(credencial);
                    break;
                case PAC.Certifac:
                    proveedorPAC = new STCertifac(credencial);
                    break;
                case PAC.Interscape:
                    proveedorPAC = new STInterscape(credencial);
                    break;
                case PAC.PACFk10852:
                    proveedorPAC = new STFinkok(credencial);
                    break;
                default:
                    log.Warn(string.Format("El PAC seleccionado '{0}' no tiene implementado el proceso de ObtenerXMLDesdePACPorUUID", UtileriasCore.DescripcionEnum<PAC>(SesionManager.PACSeleccionado)));
                    throw new Exception(string.Format("El PAC seleccionado '{0}' no tiene implementado el proceso de ObtenerXMLDesdePACPorUUID", UtileriasCore.DescripcionEnum<PAC>(SesionManager.PACSeleccionado)));
            }

            // Cancelar reaches this method when XmlTimbrado is missing, so any failure here
            // surfaces inside the cancellation flow.
            return proveedorPAC.ObtenerXMLDesdePACPorUUID(rfcEmisor, uuid);
        }
        #endregion

        #region Métodos de Representación gráfica
        /// <summary>
        /// Obtiene el QR (PNG) en formato array de bytes que contiene el CBB de un comprobante timbrado
        /// </summary>
        /// <param name="comprobante"></param>
        /// <returns>Array de bytes que contiene el QR(PNG) del comprobante</returns>
        public static byte[] ObtenerQRCodeComprobanteTimbrado(ComprobanteObj comprobante)
        {
            // Needs Emisor and Receptor to be non-null. The text encoded in the QR is the full
            // verification URL built by ObtenerDatosCodigoQR.
            return ObtenerQRCodeComprobanteTimbradoBase(ObtenerDatosCodigoQR(comprobante.ObtenerUUID(),
                comprobante.Emisor.RFC, comprobante.Receptor.RFC, comprobante.Sello, comprobante.Total));
        }

        /// <summary>
        /// Obtiene el QR (PNG) en formato array de bytes
        /// </summary>
        /// <param name="datosComp">Datos del comprobante para el CBB</param>
        /// <returns>Array de bytes que contiene el QR(PNG) del comprobante</returns>
        public static byte[] ObtenerQRCodeComprobanteTimbradoBase(Dictionary<string, string> datosComp)
        {
            // This overload encodes only a query string that starts with "?&id=", not the full SAT
            // URL. A missing key among id, re, rr, tt and fe throws KeyNotFoundException.
            return ObtenerQRCodeComprobanteTimbradoBase("?&id=" + datosComp["id"] + "&re=" + datosComp["re"] + "&rr="
                        + datosComp["rr"] + "&tt=" + datosComp["tt"] + "&fe=" + datosComp["fe"]);
        }

        /// <summary>
        /// Obtiene el QR (PNG) en formato array de bytes
        /// </summary>
        /// <param name="datoCBB">Texto del CBB (después de introducir todos los datos).</param>
        /// <param name="pixelsPorModulo">Pixeles por módulo para los QR Cuadrados o tamaño del QR</param>
        /// <returns>Array de bytes que contiene el QR(PNG) del comprobante</returns>
        public static byte[] ObtenerQRCodeComprobanteTimbradoBase(string datoCBB, int pixelsPorModulo = 10)
        {
            // Null, empty and whitespace-only text are all rejected before any QR work starts.
            if (string.IsNullOrWhiteSpace(datoCBB))
                throw new ArgumentNullException("datoCBB", "La cadena URL del código bidimensional está vacía.");

            // create QR code
            using (QRCodeGenerator qrGenerator = new QRCodeGenerator())
            using (QRCodeData qrCodeData = qrGenerator.CreateQrCode(datoCBB, QRCodeGenerator.ECCLevel.Q))
            using (PngByteQRCode qrCode = new PngByteQRCode(qrCodeData))
            {
                // With pixelsPorModulo 10, each QR module becomes a 10×10 pixel square. The true
                // argument draws the quiet-zone border, and the result is PNG bytes.
                return qrCode.GetGraphic(pixelsPorModulo, true);
            }
        }
        /// <summary>
        /// Método para regresar la información de la imagen a Array de bytes
        /// </summary>
        /// <param name="image"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        public static byte[] ToByteArray(this Image image, ImageFormat format)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // This is an extension method on Image; the caller keeps ownership of the image
                // and must dispose it.
                image.Save(ms, format);
                return ms.ToArray();
            }
        }
        /// <summary>
        /// Returns false without trying to decode when the password is null or empty, or the key
        /// bytes are null. Otherwise it reports whether the OpenSSL-style decoder produced a
        /// non-null key with this password.
        /// </summary>
        public static bool ValidarContraseniaSEFEL(string contrasenaSEFEL, byte[] llavePrivadaBytes)
        {
            if (!string.IsNullOrEmpty(contrasenaSEFEL) && llavePrivadaBytes != null)
            {
                SecureString secureString = new SecureString();
                secureString.Clear();
                foreach (char i in contrasenaSEFEL.ToCharArray())
                {
                    // The password is copied character by character into a SecureString because
                    // the decoder takes one.
                    secureString.AppendChar(i);
                }
                return (TorroRia.opensslkey.DecodeEncryptedPrivateKeyInfo(llavePrivadaBytes, secureString) != null);
            }
            return false;
        }
        #endregion
    }
}
