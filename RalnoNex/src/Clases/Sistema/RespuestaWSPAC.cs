/*
 * Wraps a stamping-service response and turns the XML it returned into stamp objects for a local
 * comprobante. AgregarTimbreFiscal and ObtenerTimbreFiscal both prefer XmlComprobante: they
 * deserialize it as a 3.3 or 4.0 CFDI and read the TimbreFiscalDigital attributes from its
 * complement. When no comprobante XML is present, they fall back to deserializing XmlTimbre on its
 * own. AgregarTimbreFiscal also attaches the stamp to the comprobante's complement and reads
 * payment data for type P documents. Unless local dummy stamping is on, it then refreshes the seal
 * and persists the complement, throwing if saving fails. GuardarArchivoPDF writes the returned PDF
 * bytes to disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using NLog;

using RalnoNex.Clases;
using RalnoNex.Clases.POCOS;
using RalnoNex.SAT.v33;
using RalnoNex.SAT.v40;
using RalnoNex.Enums;

namespace RalnoNex.Clases.Sistema
{
    public class RespuestaWSPAC : RespuestaWSPACBase
    {

        #region Variables

        /// <summary>
        /// One static logger serves every instance; it records failures from saving the complement
        /// and from writing the PDF.
        /// </summary>
        private static readonly NLog.Logger log = NLog.LogManager.GetCurrentClassLogger();

        #endregion

        #region Constructores

        public RespuestaWSPAC(bool huboError, string numeroError, string mensaje, string cadenaTimbre)
            : base(huboError,numeroError, mensaje, cadenaTimbre)
        {
            
        }

        /// <summary>
        /// Builds a derived response from an existing base response. After the base constructor
        /// runs with the error flag, number, message and stamp XML, the listed properties are
        /// assigned again from respBase, so every value shown here ends up equal to the source.
        /// </summary>
        public RespuestaWSPAC(RespuestaWSPACBase respBase)
            : base(respBase.HuboError, respBase.NumeroError, respBase.Mensaje, respBase.XmlTimbre)
        {
            XmlComprobante = respBase.XmlComprobante;
            XmlTimbre = respBase.XmlTimbre;
            Estado = respBase.Estado;
            EstatusUUID = respBase.EstatusUUID;
            EstatusCancelacion = respBase.EstatusCancelacion;
            EsCancelable = respBase.EsCancelable;
            NumeroError = respBase.NumeroError;
            Contrato = respBase.Contrato;
            Privacidad = respBase.Privacidad;
        }

        #endregion

        #region Métodos

        /// <summary>
        /// Fills comprobante.Complemento with the fiscal stamp taken from this response and returns
        /// the same instance. The stamp comes from XmlComprobante when present, otherwise from
        /// XmlTimbre. If both are null, the complement is left as it was, but the seal update and
        /// save below still run.
        /// </summary>
        public ComprobanteObj AgregarTimbreFiscal(ComprobanteObj comprobante, PAC pACEmite)
        {
            #region Analizando y generando los datos para el complemento

            if (this.XmlComprobante != null)
            {
                dynamic cfdi = null;

                #region Deserialización de comprobante

                // The version string is parsed as a decimal. For example, "3.3" gives 3.3 and
                // selects the 3.3 schema, while "4.0" gives 4.0 and selects the 4.0 schema. A
                // version string that is not numeric makes Convert.ToDecimal throw.
                if (Convert.ToDecimal(comprobante.Version) <= 3.3M)
                {
                    cfdi =
                        (SAT.v33.Comprobante33)
                        Utilerias.DesSerializar<SAT.v33.Comprobante33>(this.XmlComprobante, null);
                }
                else
                {

                    cfdi =
                        (Comprobante40)Utilerias.DesSerializar<Comprobante40>(this.XmlComprobante,
                                                                               null);
                }

                #endregion

                // For each complement node that holds an element whose name contains
                // "TimbreFiscalDigital", takes the first element whose name contains
                // "TimbreFiscal". The complement array is cast to the 3.3 complement type for both
                // schema versions. The query is lazy, so each First() call below runs it again,
                // and First() throws InvalidOperationException when no stamp element exists.
                IEnumerable<XmlElement> xTimbreFiscal =
                    ((SAT.v33.ComprobanteComplemento[])cfdi.Complemento).ToList().Where(
                        items => items.Any.Any(item2 => item2.Name.Contains("TimbreFiscalDigital"))).
                        Select(
                            complemento =>
                            complemento.Any.Where(item => item.Name.Contains("TimbreFiscal")).First());


                #region Generación de timbre fiscal

                // Copies the stamp attributes into a new active, non-deleted object. FechaTimbrado
                // must parse as a date or Convert.ToDateTime throws. SelloCFD is the comprobante's
                // own seal from the deserialized document, not from the stamp element, and the
                // update date comes from the session clock.
                TimbreFiscalDigitalObj tFiscalDigital = new TimbreFiscalDigitalObj
                {
                    UUID = xTimbreFiscal.First().GetAttribute("UUID"),
                    FechaTimbrado = Convert.ToDateTime(xTimbreFiscal.First().GetAttribute("FechaTimbrado")),
                    SelloSAT = xTimbreFiscal.First().GetAttribute("SelloSAT"),
                    Version = xTimbreFiscal.First().GetAttribute("Version"),
                    NoCertificadoSAT = xTimbreFiscal.First().GetAttribute("NoCertificadoSAT"),
                    RfcProvCertif = xTimbreFiscal.First().GetAttribute("RfcProvCertif"),
                    Leyenda = (xTimbreFiscal.First().GetAttribute("Leyenda") ?? ""),
                    Eliminado = false,
                    Estatus = Estatus.Activo,
                    FechaActualizacion = SesionManager.FechaActual,
                    SelloCFD = cfdi.Sello,
                    PAC = pACEmite
                };

                #endregion

                #region Generación de complemento

                // Replaces any existing complement with a fresh one whose item list starts with
                // the stamp object.
                comprobante.Complemento = new Complemento(comprobante);
                comprobante.Complemento.Items = new List<object>();
                comprobante.Complemento.Items.Add(tFiscalDigital);

                // Only payment-type documents (P) enter this branch and read the Pagos complement.
                if (comprobante.TipoDeComprobante == SAT.v33.c_TipoDeComprobante.P)
                {
                    // Same lookup as the stamp query, but it matches elements whose name contains
                    // "Pagos". The first matching element is the payments container whose children
                    // are read below.
                    IEnumerable<XmlElement> xTimbrePagos =
                        ((SAT.v33.ComprobanteComplemento[])cfdi.Complemento).ToList().Where(
                            items => items.Any.Any(item2 => item2.Name.Contains("Pagos"))).
                            Select(
                                complemento =>
                                complemento.Any.Where(item => item.Name.Contains("Pagos")).First());

                    #region Generación de complemento de pago

                    // Payment fields are gathered into this object. The 3.3 path reads the
                    // container's first child directly, while the 4.0 path scans the children for
                    // Pago elements.
                    PagosPagoObj pagOB = new PagosPagoObj();

                    if (Convert.ToDecimal(comprobante.Version) <= 3.3M)
                    {
                        // Under 3.3, the first child of the Pagos element is cast to XmlElement
                        // and taken as the single Pago node. If that child is not an element, for
                        // example a comment, the cast throws.
                        pagOB.CadPago = ((XmlElement)(xTimbrePagos.First().FirstChild)).GetAttribute("CadPago");
                        pagOB.CtaBeneficiario =
                            ((XmlElement)(xTimbrePagos.First().FirstChild)).GetAttribute("CtaBeneficiario");
                        pagOB.CtaOrdenante = ((XmlElement)(xTimbrePagos.First().FirstChild)).GetAttribute("CtaOrdenante");
                        pagOB.FechaPago = Convert.ToDateTime(((XmlElement)(xTimbrePagos.First().FirstChild)).GetAttribute("FechaPago") ?? "1753-01-01");
                        // Enum.Parse throws ArgumentException when FormaDePagoP or MonedaP is
                        // empty or names no member of the 3.3 catalog enum.
                        pagOB.FormaDePago =
                            (SAT.v33.c_FormaPago)
                            Enum.Parse(typeof(SAT.v33.c_FormaPago),
                                       ((XmlElement)(xTimbrePagos.First().FirstChild)).GetAttribute("FormaDePagoP"));
                        pagOB.Moneda =
                            (SAT.v33.c_Moneda)
                            Enum.Parse(typeof(SAT.v33.c_Moneda), ((XmlElement)(xTimbrePagos.First().FirstChild)).GetAttribute("MonedaP"));
                        pagOB.NomBancoOrdExt = ((XmlElement)(xTimbrePagos.First().FirstChild)).GetAttribute("NomBancoOrdExt") ?? "";
                        pagOB.Monto = Convert.ToDecimal(
                            ((XmlElement)(xTimbrePagos.First().FirstChild)).GetAttribute("Monto") ?? "0");
                        pagOB.NomBancoOrdExt = ((XmlElement)(xTimbrePagos.First().FirstChild)).GetAttribute("NomBancoOrdExt") ?? "";
                        pagOB.NumOperacion = ((XmlElement)(xTimbrePagos.First().FirstChild)).GetAttribute("NumOperacion") ?? "";
                        pagOB.RfcEmisorCtaBen =
                            ((XmlElement)(xTimbrePagos.First().FirstChild)).GetAttribute("RfcEmisorCtaBen") ?? "";
                        pagOB.RfcEmisorCtaOrd =
                            ((XmlElement)(xTimbrePagos.First().FirstChild)).GetAttribute("RfcEmisorCtaOrd") ?? "";
                        // TipoCadPago is parsed only when the attribute has text. When it is
                        // absent or empty, the value 255 cast to the enum is stored instead.
                        pagOB.TipoCadPago =
                            !string.IsNullOrEmpty(((XmlElement)(xTimbrePagos.First().FirstChild)).GetAttribute("TipoCadPago"))
                                ? (SAT.v33.c_TipoCadenaPago)
                                  Enum.Parse(typeof(SAT.v33.c_TipoCadenaPago),
                                             ((XmlElement)(xTimbrePagos.First().FirstChild)).GetAttribute("TipoCadPago"))
                                : (SAT.v33.c_TipoCadenaPago)255;
                        // An absent or empty TipoCambioP becomes "0" before conversion, so the
                        // exchange rate is 0 rather than an exception.
                        pagOB.TipoCambio =
                            Convert.ToDecimal(
                                !string.IsNullOrEmpty(((XmlElement)(xTimbrePagos.First().FirstChild)).GetAttribute("TipoCambioP"))
                                    ? ((XmlElement)(xTimbrePagos.First().FirstChild)).GetAttribute("TipoCambioP")
                                    : "0");
                    }
                    else
                    {
                        // Under 4.0, walks every child of the first Pagos element and matches on
                        // the qualified name "pago20:Pago", so the prefix must be exactly pago20.
                        // Each match overwrites the same pagOB fields. With two Pago nodes, the
                        // values from the second one remain.
                        for (int i = 0; i <= xTimbrePagos.ToList()[0].ChildNodes.Count - 1; i++)
                        {
                            if (xTimbrePagos.ToList()[0].ChildNodes[i].Name == "pago20:Pago")
                            {
                                XmlElement pagoDato = (XmlElement)xTimbrePagos.ToList()[0].ChildNodes[i];
                                pagOB.CadPago = pagoDato.GetAttribute("CadPago");
                                pagOB.CtaBeneficiario = pagoDato.GetAttribute("CtaBeneficiario");
                                pagOB.CtaOrdenante = pagoDato.GetAttribute("CtaOrdenante");
                                // Each matched Pago is read with the same attribute rules as the
                                // 3.3 path, including the 3.3 catalog enums for payment form,
                                // currency and chain type.
                                pagOB.FechaPago = Convert.ToDateTime(pagoDato.GetAttribute("FechaPago") ?? "1753-01-01");
                                pagOB.FormaDePago =
                                    (SAT.v33.c_FormaPago)
                                    Enum.Parse(typeof(SAT.v33.c_FormaPago),
                                               pagoDato.GetAttribute("FormaDePagoP"));
                                pagOB.Moneda =
                                    (SAT.v33.c_Moneda)
                                    Enum.Parse(typeof(SAT.v33.c_Moneda), pagoDato.GetAttribute("MonedaP"));
                                pagOB.NomBancoOrdExt = pagoDato.GetAttribute("NomBancoOrdExt") ?? "";
                                pagOB.Monto = Convert.ToDecimal(pagoDato.GetAttribute("Monto") ?? "0");
                                pagOB.NomBancoOrdExt = pagoDato.GetAttribute("NomBancoOrdExt") ?? "";
                                pagOB.NumOperacion = pagoDato.GetAttribute("NumOperacion") ?? "";
                                pagOB.RfcEmisorCtaBen =
                                    pagoDato.GetAttribute("RfcEmisorCtaBen") ?? "";
                                pagOB.RfcEmisorCtaOrd = pagoDato.GetAttribute("RfcEmisorCtaOrd") ?? "";
                                pagOB.TipoCadPago =
                                    !string.IsNullOrEmpty(pagoDato.GetAttribute("TipoCadPago"))
                                        ? (SAT.v33.c_TipoCadenaPago)
                                          Enum.Parse(typeof(SAT.v33.c_TipoCadenaPago),
                                                     pagoDato.GetAttribute("TipoCadPago"))
                                        : (SAT.v33.c_TipoCadenaPago)255;
                                pagOB.TipoCambio =
                                    Convert.ToDecimal(
                                        !string.IsNullOrEmpty(pagoDato.GetAttribute("TipoCambioP"))
                                            ? pagoDato.GetAttribute("TipoCambioP")
                                            : "0");
                            }
                        }

                    }

                    #region Se inserta el objeto
                    // Marks the payment object active and stamps it with the session date,
                    // whichever version path filled it.
                    pagOB.Estatus = Estatus.Activo;
                    pagOB.FechaActualizacion = SesionManager.FechaActual;
                    #endregion

                    #endregion

                    #region Generación de complemento

                    comprobante.Complemento = new Complemento(comprobante);
                    comprobante.Complemento.Items = new List<object>();
                    comprobante.Complemento.Items.Add(tFiscalDigital);

                    #endregion
                }

                #endregion

            }
            else if (XmlTimbre != null)
            {
                // Fallback when only the stamp XML was returned: it is deserialized as a
                // standalone 3.3 TimbreFiscalDigital, converted through the object's constructor,
                // and tagged with the issuing PAC.
                TimbreFiscalDigitalObj tFiscalDigital =
                    new TimbreFiscalDigitalObj((SAT.v33.TimbreFiscalDigital)Utilerias.DesSerializar<SAT.v33.TimbreFiscalDigital>(XmlTimbre, null));
                tFiscalDigital.PAC = pACEmite;

                comprobante.Complemento = new Complemento(comprobante);
                comprobante.Complemento.Items = new List<object>();
                comprobante.Complemento.Items.Add(tFiscalDigital);


            }

            #endregion

            #region Actualizando Sello

            // When local dummy stamping is enabled, the seal is not refreshed and nothing is
            // saved. The comprobante is then returned with only its in-memory complement.
            if (!ComprobanteManager.TimbradoDummyLocal)
            {
                // The seal update runs after the complement is built and before it is saved.
                comprobante.ActualizarSello();

                #region Guardando el complemento en base de datos local

                // A failed save is logged with the comprobante id and then surfaces as an
                // exception, so callers never receive a comprobante whose complement failed to
                // persist.
                if (!comprobante.GuardarComplemento())
                {
                    log.Error(string.Format("Error al tratar de guardar el complemento para el idcomprobante={0}",
                                                comprobante.Id));

                    throw new Exception("No se pudo guardar el complemento");
                }

                #endregion
            }

            #endregion

            return comprobante;
        }

        /// <summary>
        /// Returns the stamp without touching any comprobante. It prefers XmlComprobante, then
        /// XmlTimbre, and returns null when neither is present. Unlike AgregarTimbreFiscal, it does
        /// not fill RfcProvCertif or Leyenda.
        /// </summary>
        public TimbreFiscalDigitalObj ObtenerTimbreFiscal(PAC pACEmite)
        {
            if (this.XmlComprobante != null)
            {
                dynamic cfdi = null;

                #region Deserialización de comprobante

                // The version is detected by searching the raw XML text for the exact attribute
                // Version="3.3" or Version="4.0". Any other spelling, such as single quotes or
                // extra spaces, reaches the exception below.
                if (XmlComprobante.Contains("Version=\"3.3\""))
                {
                    cfdi =
                        (SAT.v33.Comprobante33)
                        Utilerias.DesSerializar<SAT.v33.Comprobante33>(
                            this.XmlComprobante, null);
                }
                else if (XmlComprobante.Contains("Version=\"4.0\""))
                {
                    cfdi =
                        (Comprobante40)Utilerias.DesSerializar<Comprobante40>(
                            this.XmlComprobante, null);
                }
                else
                {
                    throw new Exception("Versión de comprobante no soportado o no especificado");
                }

                #endregion

                // Element names are lowercased before matching, so this lookup ignores case,
                // unlike the one in AgregarTimbreFiscal. As there, First() throws when the
                // complement has no stamp element.
                IEnumerable<XmlElement> xTimbreFiscal =
                    ((SAT.v33.ComprobanteComplemento[])cfdi.Complemento).ToList().Where(
                        items => items.Any.Any(item2 => item2.Name.ToLower().Contains("timbrefiscaldigital"))).
                        Select(
                            item =>
                            item.Any.Where(anyitem => anyitem.Name.ToLower().Contains("timbrefiscaldigital")).First());


                #region Generación de timbre fiscal

                TimbreFiscalDigitalObj tFiscalDigital = new TimbreFiscalDigitalObj
                {
                    UUID = xTimbreFiscal.First().GetAttribute("UUID"),
                    FechaTimbrado = Convert.ToDateTime(xTimbreFiscal.First().GetAttribute("FechaTimbrado")),
                    SelloSAT = xTimbreFiscal.First().GetAttribute("SelloSAT"),
                    Version = xTimbreFiscal.First().GetAttribute("Version"),
                    NoCertificadoSAT = xTimbreFiscal.First().GetAttribute("NoCertificadoSAT"),
                    Eliminado = false,
                    Estatus = Estatus.Activo,
                    FechaActualizacion = SesionManager.FechaActual,
                    SelloCFD = cfdi.Sello,
                    PAC = pACEmite
                };

                #endregion

                return tFiscalDigital;
            }
            if (XmlTimbre != null)
            {

                // The standalone stamp XML is deserialized with the 3.3 type and returned with the
                // issuing PAC set.
                TimbreFiscalDigitalObj tFiscalDigital =
                    new TimbreFiscalDigitalObj((SAT.v33.TimbreFiscalDigital)Utilerias.DesSerializar<SAT.v33.TimbreFiscalDigital>(XmlTimbre, null)) {
                                                                                                                                                                PAC = pACEmite
                                                                                                                                                            };
                return tFiscalDigital;

            }

            return null;
        }

        /// <summary>
        /// Writes ArchivoPDF to the given path, replacing any existing file. Returns false without
        /// writing when there are no PDF bytes. Any I/O error is logged and reported as false
        /// rather than thrown.
        /// </summary>
        public bool GuardarArchivoPDF(string nombreArchivo)
        {
            try
            {
                if (ArchivoPDF != null)
                {
                    File.WriteAllBytes(nombreArchivo, ArchivoPDF);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                log.Error("Error al tratar de generar el archivo PDF", ex);
                return false;
            }
        }

        #endregion

    }
}
