// Stand-in for what the PAC (Finkok) holds and answers (part of the Finkok stand-in, see Program.cs): the RFCs
// registered under the reseller account (registration get/add), the CFDIs it stamped (stamp) with their SAT status,
// cancellation requests and acuses (cancel, get_receipt, get_sat_status, query_pending_cancellation, get_pending,
// accept_reject, get_related), the stamped XML and the stamp report (get_xml, report_uuid), and the service
// contracts it issued and got signed (get_contracts, sign_contract). Only the operations the library calls.
// Each request is logged on stdout as "<operación> <dato>".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Pac
{
    public class ServicioPac
    {
        private static readonly XNamespace Vistas = "apps.services.soap.core.views";
        private static readonly XNamespace VistasContrato = "agreement.apps.services.soap.contract.views";
        private static readonly XNamespace Tfd = "http://www.sat.gob.mx/TimbreFiscalDigital";
        private static readonly XNamespace Xsi = "http://www.w3.org/2001/XMLSchema-instance";
        private const string RfcProvCertif = "SPR190613I52";

        private readonly object candado = new object();
        private readonly HashSet<string> rfcsRegistrados = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, Documento> documentos = new Dictionary<string, Documento>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> contratosEmitidos = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        private class Documento
        {
            public string Uuid, RfcEmisor, RfcReceptor, TipoDeComprobante, SelloCFD, Xml, Acuse;
            public decimal Total;
            public X509Certificate2 Certificado;
            public DateTime FechaTimbrado;
            public string Estado = "Vigente";
            public string EstatusCancelacion = string.Empty;
            /// <summary>Estado en la cola de cancelación del PAC: null, "P" (en espera del receptor) o "C" (cancelado)</summary>
            public string EstatusCola;
            public List<string> Relacionados = new List<string>();
        }

        public XElement Atender(XElement operacion)
        {
            lock (candado)
            {
                switch (operacion.Name.LocalName)
                {
                    case "get": return Get(operacion);
                    case "add": return Add(operacion);
                    case "stamp": return Stamp(operacion);
                    case "get_xml": return GetXml(operacion);
                    case "report_uuid": return ReportUuid(operacion);
                    case "get_sat_status": return GetSatStatus(operacion);
                    case "query_pending_cancellation": return QueryPendingCancellation(operacion);
                    case "cancel": return Cancel(operacion);
                    case "get_receipt": return GetReceipt(operacion);
                    case "get_pending": return GetPending(operacion);
                    case "accept_reject": return AcceptReject(operacion);
                    case "get_related": return GetRelated(operacion);
                    case "get_contracts": return GetContracts(operacion);
                    case "sign_contract": return SignContract(operacion);
                    default: throw new InvalidOperationException($"Operación no soportada: {operacion.Name}");
                }
            }
        }

        #region Registro

        private XElement Get(XElement op)
        {
            string rfc = Campo(op, "taxpayer_id");
            bool registrado = !string.IsNullOrEmpty(rfc) && rfcsRegistrados.Contains(rfc);
            Registrar(op, rfc, registrado ? "registrado" : "no registrado");
            // Un RFC sin registro trae la lista vacía y el mensaje vacío; sin RFC, el mensaje dice qué falta
            return Respuesta(op, "getResult",
                V("message", string.IsNullOrEmpty(rfc) ? "taxpayer_id es requerido" : string.Empty),
                V("users", registrado ? new XElement(Vistas + "ResellerUser", V("status", "A"), V("taxpayer_id", rfc.ToUpperInvariant()), V("credit", "-1")) : (object)string.Empty));
        }

        private XElement Add(XElement op)
        {
            string rfc = Campo(op, "taxpayer_id");
            string mensaje;
            bool exito = false;
            if (string.IsNullOrEmpty(rfc))
                mensaje = "taxpayer_id es requerido";
            else if (rfcsRegistrados.Contains(rfc))
                mensaje = "Account Already exists";
            else
            {
                rfcsRegistrados.Add(rfc);
                exito = true;
                mensaje = "Account Created successfully";
            }
            Registrar(op, rfc, mensaje);
            return Respuesta(op, "addResult", V("message", mensaje), V("success", exito));
        }

        #endregion

        #region Timbrado

        private XElement Stamp(XElement op)
        {
            string xml;
            try
            {
                xml = Encoding.UTF8.GetString(Convert.FromBase64String(Campo(op, "xml") ?? string.Empty)).TrimStart('\uFEFF');
            }
            catch (FormatException)
            {
                return Incidencia(op, "301", "XML mal formado", "El xml no viene en base64");
            }

            XDocument cfdi;
            try
            {
                cfdi = XDocument.Parse(xml, LoadOptions.PreserveWhitespace);
            }
            catch (XmlException ex)
            {
                return Incidencia(op, "301", "XML mal formado", ex.Message);
            }

            XElement comprobante = cfdi.Root;
            XNamespace ns = comprobante.Name.Namespace;
            string version = (string)comprobante.Attribute("Version");
            if (comprobante.Name.LocalName != "Comprobante" || !(ns == "http://www.sat.gob.mx/cfd/4" && version == "4.0" || ns == "http://www.sat.gob.mx/cfd/3" && version == "3.3"))
                return Incidencia(op, "301", "XML mal formado", "No es un CFDI 3.3 o 4.0");
            if (comprobante.Descendants(Tfd + "TimbreFiscalDigital").Any())
                return Incidencia(op, "307", "El CFDI contiene un timbre previamente", null);

            string rfcEmisor = (string)comprobante.Element(ns + "Emisor")?.Attribute("Rfc");
            string rfcReceptor = (string)comprobante.Element(ns + "Receptor")?.Attribute("Rfc");
            string sello = (string)comprobante.Attribute("Sello");
            Registrar(op, rfcEmisor, null);
            if (string.IsNullOrEmpty(rfcEmisor) || !rfcsRegistrados.Contains(rfcEmisor))
                return Incidencia(op, "702", "No se encontró el RFC del emisor", rfcEmisor);

            // Un comprobante ya timbrado (mismo sello) se regresa con su timbre
            Documento previo = documentos.Values.FirstOrDefault(d => d.SelloCFD == sello);
            if (previo != null)
                return RespuestaTimbrado(op, previo, "Comprobante timbrado previamente");

            X509Certificate2 certificado;
            try
            {
                certificado = X509CertificateLoader.LoadCertificate(Convert.FromBase64String((string)comprobante.Attribute("Certificado") ?? string.Empty));
            }
            catch (Exception ex) when (ex is FormatException || ex is System.Security.Cryptography.CryptographicException)
            {
                return Incidencia(op, "308", "Certificado no expedido por el SAT", "El atributo Certificado no es un certificado");
            }
            if (!certificado.Subject.ToUpperInvariant().Contains(rfcEmisor.ToUpperInvariant()))
                return Incidencia(op, "303", "Sello no corresponde a emisor", null);

            string cadena = Sellos.CadenaOriginal(xml, version);
            if (!Sellos.VerificarSello(cadena, sello, certificado))
                return Incidencia(op, "302", "Sello mal formado o inválido", null);

            DateTime ahora = DateTime.Now;
            var documento = new Documento
            {
                Uuid = Guid.NewGuid().ToString().ToUpperInvariant(),
                RfcEmisor = rfcEmisor,
                RfcReceptor = rfcReceptor,
                TipoDeComprobante = (string)comprobante.Attribute("TipoDeComprobante"),
                Total = decimal.Parse((string)comprobante.Attribute("Total") ?? "0", CultureInfo.InvariantCulture),
                SelloCFD = sello,
                Certificado = certificado,
                FechaTimbrado = ahora.AddTicks(-(ahora.Ticks % TimeSpan.TicksPerSecond)),
                Relacionados = comprobante.Elements(ns + "CfdiRelacionados").Elements(ns + "CfdiRelacionado").Select(r => (string)r.Attribute("UUID")).ToList()
            };
            string fecha = documento.FechaTimbrado.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);

            // Timbre Fiscal Digital 1.1, sellado por el PAC sobre su cadena original
            string selloSAT = Sellos.SellarPAC($"||1.1|{documento.Uuid}|{fecha}|{RfcProvCertif}|{sello}|{Sellos.NoCertificadoPAC}||");
            var timbre = new XElement(Tfd + "TimbreFiscalDigital",
                new XAttribute(XNamespace.Xmlns + "tfd", Tfd.NamespaceName),
                new XAttribute(Xsi + "schemaLocation", "http://www.sat.gob.mx/TimbreFiscalDigital http://www.sat.gob.mx/sitio_internet/cfd/TimbreFiscalDigital/TimbreFiscalDigitalv11.xsd"),
                new XAttribute("Version", "1.1"),
                new XAttribute("UUID", documento.Uuid),
                new XAttribute("FechaTimbrado", fecha),
                new XAttribute("RfcProvCertif", RfcProvCertif),
                new XAttribute("SelloCFD", sello),
                new XAttribute("NoCertificadoSAT", Sellos.NoCertificadoPAC),
                new XAttribute("SelloSAT", selloSAT));
            XElement complemento = comprobante.Element(ns + "Complemento");
            if (complemento == null)
            {
                complemento = new XElement(ns + "Complemento");
                XElement addenda = comprobante.Element(ns + "Addenda");
                if (addenda != null)
                    addenda.AddBeforeSelf(complemento);
                else
                    comprobante.Add(complemento);
            }
            complemento.Add(timbre);
            documento.Xml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + comprobante.ToString(SaveOptions.DisableFormatting);

            documentos.Add(documento.Uuid, documento);
            Registrar(op, documento.Uuid, "timbrado");
            return RespuestaTimbrado(op, documento, "Comprobante timbrado satisfactoriamente");
        }

        private XElement RespuestaTimbrado(XElement op, Documento documento, string codEstatus)
        {
            XElement timbre = XDocument.Parse(documento.Xml).Descendants(Tfd + "TimbreFiscalDigital").First();
            // AcuseRecepcionCFDI lleva orden (xs:sequence): xml, UUID, faultstring, Fecha, CodEstatus, faultcode, SatSeal, Incidencias, NoCertificadoSAT
            return Respuesta(op, "stampResult",
                V("xml", documento.Xml),
                V("UUID", documento.Uuid),
                V("Fecha", (string)timbre.Attribute("FechaTimbrado")),
                V("CodEstatus", codEstatus),
                V("SatSeal", (string)timbre.Attribute("SelloSAT")),
                V("Incidencias", string.Empty),
                V("NoCertificadoSAT", Sellos.NoCertificadoPAC));
        }

        private XElement Incidencia(XElement op, string codigo, string mensaje, string extra)
        {
            Registrar(op, codigo, mensaje);
            return Respuesta(op, "stampResult",
                V("Incidencias", new XElement(Vistas + "Incidencia",
                    V("IdIncidencia", Guid.NewGuid().ToString()),
                    V("CodigoError", codigo),
                    V("MensajeIncidencia", mensaje),
                    V("ExtraInfo", extra))));
        }

        #endregion

        #region Utilerías

        private XElement GetXml(XElement op)
        {
            Documento documento = Buscar(Campo(op, "uuid"));
            string rfc = Campo(op, "taxpayer_id");
            bool recibido = Campo(op, "invoice_type") == "R";
            bool delRfc = documento != null && string.Equals(recibido ? documento.RfcReceptor : documento.RfcEmisor, rfc, StringComparison.OrdinalIgnoreCase);
            Registrar(op, Campo(op, "uuid"), delRfc ? "encontrado" : "no existe");
            return delRfc
                ? Respuesta(op, "get_xmlResult", V("xml", documento.Xml), V("error", string.Empty))
                : Respuesta(op, "get_xmlResult", V("error", "UUID NOT EXISTS"));
        }

        private XElement ReportUuid(XElement op)
        {
            string rfc = Campo(op, "taxpayer_id");
            Registrar(op, rfc, null);
            if (string.IsNullOrEmpty(rfc) || !rfcsRegistrados.Contains(rfc))
                return Respuesta(op, "report_uuidResult", V("error", "El RFC no se encuentra registrado"));

            DateTime desde = DateTime.Parse(Campo(op, "date_from"), CultureInfo.InvariantCulture);
            DateTime hasta = DateTime.Parse(Campo(op, "date_to"), CultureInfo.InvariantCulture);
            return Respuesta(op, "report_uuidResult",
                V("invoices", documentos.Values
                    .Where(d => string.Equals(d.RfcEmisor, rfc, StringComparison.OrdinalIgnoreCase) && d.FechaTimbrado >= desde && d.FechaTimbrado <= hasta)
                    .OrderBy(d => d.FechaTimbrado)
                    .Select(d => new XElement(Vistas + "ReportUUID",
                        V("uuid", d.Uuid),
                        V("taxpayer_id", d.RfcEmisor),
                        V("date", d.FechaTimbrado.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)),
                        V("total", d.Total.ToString(CultureInfo.InvariantCulture))))),
                V("error", string.Empty));
        }

        #endregion

        #region Cancelación

        /// <summary>
        /// Reglas del SAT: no se cancela con CFDI relacionados vigentes (sin contar el que lo sustituye en la
        /// solicitud); con aceptación del receptor si es ingreso o egreso de más de 1000 pesos a un receptor que no es
        /// el genérico; sin aceptación en otro caso
        /// </summary>
        private string EsCancelable(Documento documento, string sustituto = null)
        {
            if (documentos.Values.Any(d => d.Estado == "Vigente" && !string.Equals(d.Uuid, sustituto, StringComparison.OrdinalIgnoreCase)
                && d.Relacionados.Contains(documento.Uuid, StringComparer.OrdinalIgnoreCase)))
                return "No cancelable";
            bool conAceptacion = documento.Total > 1000m && (documento.TipoDeComprobante == "I" || documento.TipoDeComprobante == "E")
                && documento.RfcReceptor != "XAXX010101000" && documento.RfcReceptor != "XEXX010101000";
            return conAceptacion ? "Cancelable con aceptación" : "Cancelable sin aceptación";
        }

        private XElement GetSatStatus(XElement op)
        {
            Documento documento = Buscar(Campo(op, "uuid"));
            bool coincide = documento != null
                && string.Equals(documento.RfcEmisor, Campo(op, "taxpayer_id"), StringComparison.OrdinalIgnoreCase)
                && string.Equals(documento.RfcReceptor, Campo(op, "rtaxpayer_id"), StringComparison.OrdinalIgnoreCase)
                && decimal.TryParse(Campo(op, "total"), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal total) && total == documento.Total;
            Registrar(op, Campo(op, "uuid"), coincide ? documento.Estado : "no encontrado");
            if (!coincide)
            {
                return Respuesta(op, "get_sat_statusResult",
                    V("sat", new object[] { V("CodigoEstatus", "N - 602: Comprobante no encontrado."), V("Estado", "No Encontrado") }),
                    V("error", "Comprobante no encontrado"));
            }
            return Respuesta(op, "get_sat_statusResult",
                V("sat", new object[]
                {
                    V("EstatusCancelacion", documento.EstatusCancelacion),
                    V("CodigoEstatus", "S - Comprobante obtenido satisfactoriamente."),
                    V("EsCancelable", EsCancelable(documento)),
                    V("Estado", documento.Estado),
                    V("ValidacionEFOS", "200")
                }));
        }

        private XElement QueryPendingCancellation(XElement op)
        {
            Documento documento = Buscar(Campo(op, "uuid"));
            Registrar(op, Campo(op, "uuid"), documento?.EstatusCola ?? "sin solicitud");
            if (documento?.EstatusCola == null)
                return Respuesta(op, "query_pending_cancellationResult", V("error", "UUID no encontrado en la cola de cancelación"));
            return Respuesta(op, "query_pending_cancellationResult",
                V("status", documento.EstatusCola), V("xml", documento.Acuse), V("uuid_status", "201"));
        }

        private XElement Cancel(XElement op)
        {
            string rfc = Campo(op, "taxpayer_id");
            Registrar(op, rfc, null);
            if (string.IsNullOrEmpty(rfc) || !rfcsRegistrados.Contains(rfc))
                return Respuesta(op, "cancelResult", V("CodEstatus", "El RFC del emisor no se encuentra registrado"));

            X509Certificate2 certificado = Sellos.LeerCerKey(Bytes(op, "cer"), Bytes(op, "key"), Campo(op, "password"));
            var folios = new List<XElement>();
            var acuses = new List<string>();
            foreach (XElement solicitud in Hijo(op, "UUIDS")?.Elements() ?? Enumerable.Empty<XElement>())
            {
                string uuid = (string)solicitud.Attribute("UUID"), sustituto = (string)solicitud.Attribute("FolioSustitucion");
                Documento documento = Buscar(uuid);
                string estatus;
                if (documento == null || !string.Equals(documento.RfcEmisor, rfc, StringComparison.OrdinalIgnoreCase))
                    estatus = "205";
                else if (certificado == null || !certificado.RawData.SequenceEqual(documento.Certificado.RawData))
                    estatus = "704";
                else if (documento.Estado == "Cancelado" || documento.EstatusCola != null)
                    estatus = "202";
                else if ((string)solicitud.Attribute("Motivo") == "01" && Buscar(sustituto)?.RfcEmisor != documento.RfcEmisor)
                    estatus = "207";
                else if (EsCancelable(documento, sustituto) == "No cancelable")
                    estatus = "207";
                else
                {
                    estatus = "201";
                    if (EsCancelable(documento, sustituto) == "Cancelable con aceptación")
                    {
                        documento.EstatusCancelacion = "En proceso";
                        documento.EstatusCola = "P";
                    }
                    else
                    {
                        documento.Estado = "Cancelado";
                        documento.EstatusCancelacion = "Cancelado sin aceptación";
                        documento.EstatusCola = "C";
                    }
                    documento.Acuse = Acuse(documento, estatus);
                    acuses.Add(documento.Acuse);
                }
                Registrar(op, uuid, estatus);
                folios.Add(new XElement(Vistas + "Folio", V("EstatusUUID", estatus), V("UUID", uuid)));
            }
            return Respuesta(op, "cancelResult", V("Folios", folios), V("Acuse", acuses.FirstOrDefault()));
        }

        private string Acuse(Documento documento, string estatus)
        {
            XNamespace cancela = "http://cancelacfd.sat.gob.mx";
            string fecha = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
            return new XElement(cancela + "Acuse",
                new XAttribute("Fecha", fecha),
                new XAttribute("RfcEmisor", documento.RfcEmisor),
                new XElement(cancela + "Folios", new XElement(cancela + "UUID", documento.Uuid), new XElement(cancela + "EstatusUUID", estatus)),
                new XElement(cancela + "SelloPAC", Sellos.SellarPAC($"||{fecha}|{documento.RfcEmisor}|{documento.Uuid}|{estatus}||"))).ToString(SaveOptions.DisableFormatting);
        }

        private XElement GetReceipt(XElement op)
        {
            Documento documento = Buscar(Campo(op, "uuid"));
            bool hay = documento?.Acuse != null && string.Equals(documento.RfcEmisor, Campo(op, "taxpayer_id"), StringComparison.OrdinalIgnoreCase);
            Registrar(op, Campo(op, "uuid"), hay ? "acuse" : "sin acuse");
            return hay
                ? Respuesta(op, "get_receiptResult", V("uuid", documento.Uuid), V("success", true), V("receipt", documento.Acuse), V("error", string.Empty))
                : Respuesta(op, "get_receiptResult", V("uuid", Campo(op, "uuid")), V("success", false), V("error", "No se encontró el acuse de cancelación del UUID"));
        }

        private XElement GetPending(XElement op)
        {
            string rfc = Campo(op, "rtaxpayer_id");
            Registrar(op, rfc, null);
            if (string.IsNullOrEmpty(rfc) || !rfcsRegistrados.Contains(rfc))
                return Respuesta(op, "get_pendingResult", V("error", "El RFC del receptor no se encuentra registrado"));
            return Respuesta(op, "get_pendingResult",
                V("uuids", PendientesDe(rfc).Select(d => V("string", d.Uuid))),
                V("error", string.Empty));
        }

        private IEnumerable<Documento> PendientesDe(string rfcReceptor)
        {
            return documentos.Values.Where(d => d.EstatusCola == "P" && string.Equals(d.RfcReceptor, rfcReceptor, StringComparison.OrdinalIgnoreCase));
        }

        private XElement AcceptReject(XElement op)
        {
            string rfc = Campo(op, "rtaxpayer_id");
            Registrar(op, rfc, null);
            if (string.IsNullOrEmpty(rfc) || !rfcsRegistrados.Contains(rfc))
                return Respuesta(op, "accept_rejectResult", V("error", "El RFC del receptor no se encuentra registrado"));

            X509Certificate2 certificado = Sellos.LeerCerKey(Bytes(op, "cer"), Bytes(op, "key"), Campo(op, "password"));
            bool certificadoDelReceptor = certificado != null && certificado.Subject.ToUpperInvariant().Contains(rfc.ToUpperInvariant());
            var aceptaciones = new List<XElement>();
            var rechazos = new List<XElement>();
            foreach (XElement respuesta in Hijo(op, "UUIDS_AR")?.Elements() ?? Enumerable.Empty<XElement>())
            {
                string uuid = (string)respuesta.Attribute("uuid");
                bool acepta = ((string)respuesta.Attribute("respuesta") ?? string.Empty).Trim().ToLowerInvariant() == "aceptacion";
                Documento documento = PendientesDe(rfc).FirstOrDefault(d => string.Equals(d.Uuid, uuid, StringComparison.OrdinalIgnoreCase));
                string estatus;
                if (!certificadoDelReceptor)
                    estatus = "1003";
                else if (documento == null)
                    estatus = "1001";
                else
                {
                    estatus = "1000";
                    if (acepta)
                    {
                        documento.Estado = "Cancelado";
                        documento.EstatusCancelacion = "Cancelado con aceptación";
                        documento.EstatusCola = "C";
                    }
                    else
                    {
                        documento.EstatusCancelacion = "Solicitud rechazada";
                        documento.EstatusCola = null;
                    }
                }
                Registrar(op, uuid, (acepta ? "aceptacion " : "rechazo ") + estatus);
                (acepta ? aceptaciones : rechazos).Add(new XElement(Vistas + "AcceptRejectItem", V("uuid", uuid), V("status", estatus)));
            }
            return Respuesta(op, "accept_rejectResult", V("aceptacion", aceptaciones), V("rechazo", rechazos), V("error", string.Empty));
        }

        private XElement GetRelated(XElement op)
        {
            string rfc = Campo(op, "rtaxpayer_id");
            Documento documento = Buscar(Campo(op, "uuid"));
            Registrar(op, Campo(op, "uuid"), rfc);
            if (string.IsNullOrEmpty(rfc) || !rfcsRegistrados.Contains(rfc))
                return Respuesta(op, "get_relatedResult", V("error", "El RFC no se encuentra registrado"));
            X509Certificate2 certificado = Sellos.LeerCerKey(Bytes(op, "cer"), Bytes(op, "key"), Campo(op, "password"));
            if (certificado == null || !certificado.Subject.ToUpperInvariant().Contains(rfc.ToUpperInvariant()))
                return Respuesta(op, "get_relatedResult", V("error", "El certificado no corresponde al RFC"));
            if (documento == null || !(string.Equals(documento.RfcReceptor, rfc, StringComparison.OrdinalIgnoreCase) || string.Equals(documento.RfcEmisor, rfc, StringComparison.OrdinalIgnoreCase)))
                return Respuesta(op, "get_relatedResult", V("error", "UUID no encontrado"));

            // Padres: los CFDI que relacionan a este; hijos: los que este relaciona
            Func<Documento, XElement> relacionado = d => new XElement(Vistas + "RelatedItem", V("uuid", d.Uuid), V("emisor", d.RfcEmisor), V("receptor", d.RfcReceptor));
            return Respuesta(op, "get_relatedResult",
                V("Padres", documentos.Values.Where(d => d.Relacionados.Contains(documento.Uuid, StringComparer.OrdinalIgnoreCase)).Select(relacionado)),
                V("Hijos", documento.Relacionados.Select(Buscar).Where(d => d != null).Select(relacionado)),
                V("error", string.Empty));
        }

        #endregion

        #region Contratos

        private XElement GetContracts(XElement op)
        {
            string rfc = Campo(op, "taxpayer_id");
            Registrar(op, rfc, null);
            if (string.IsNullOrEmpty(rfc))
                return Respuesta(op, "get_contractsResult", VC("success", false), VC("error", "taxpayer_id es requerido"));

            string contrato = $"CONTRATO DE PRESTACION DE SERVICIOS DE CERTIFICACION DE CFDI que celebran el proveedor de certificacion {RfcProvCertif} y {Campo(op, "name")}, RFC {rfc}, con domicilio en {Campo(op, "address")}.";
            contratosEmitidos[rfc] = contrato;
            return Respuesta(op, "get_contractsResult",
                VC("success", true),
                VC("privacy", $"AVISO DE PRIVACIDAD: el proveedor de certificacion {RfcProvCertif} trata los datos de {Campo(op, "name")} (RFC {rfc}) solo para certificar sus CFDI."),
                VC("contract", contrato),
                VC("error", string.Empty));
        }

        private XElement SignContract(XElement op)
        {
            string rfcContrato = null;
            string mensaje = null;
            foreach (string nombre in new[] { "contract_xml", "privacy_xml" })
            {
                var documento = new XmlDocument { PreserveWhitespace = true };
                try
                {
                    documento.LoadXml(Encoding.UTF8.GetString(Bytes(op, nombre) ?? Array.Empty<byte>()).TrimStart('\uFEFF'));
                }
                catch (XmlException)
                {
                    mensaje = $"{nombre} no es un XML";
                    break;
                }
                var firmas = documento.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl);
                var firmado = new SignedXml(documento);
                X509Certificate2 certificado = null;
                if (firmas.Count == 1)
                {
                    firmado.LoadXml((XmlElement)firmas[0]);
                    certificado = firmado.KeyInfo.OfType<KeyInfoX509Data>().SelectMany(d => d.Certificates.Cast<X509Certificate2>()).FirstOrDefault();
                }
                string rfc = (documento.SelectSingleNode("/documento/contrato") as XmlElement)?.GetAttribute("rfc");
                if (certificado == null || !firmado.CheckSignature(certificado, true))
                    mensaje = $"La firma de {nombre} no es válida";
                else if (string.IsNullOrEmpty(rfc) || !certificado.Subject.ToUpperInvariant().Contains(rfc.ToUpperInvariant()))
                    mensaje = $"El certificado de {nombre} no corresponde al RFC {rfc}";
                else if (nombre == "contract_xml" && (!contratosEmitidos.TryGetValue(rfc, out string emitido) || documento.SelectSingleNode("/documento/contrato").InnerText != emitido))
                    mensaje = $"El contrato firmado no es el emitido para el RFC {rfc}";
                else if (rfcContrato != null && rfcContrato != rfc)
                    mensaje = "El contrato y el aviso de privacidad son de RFC distintos";
                if (mensaje != null)
                    break;
                rfcContrato = rfc;
            }
            Registrar(op, rfcContrato, mensaje ?? "firmado");
            return Respuesta(op, "sign_contractResult",
                VC("success", mensaje == null),
                VC("message", mensaje ?? $"Contrato firmado correctamente para el RFC {rfcContrato}"));
        }

        #endregion

        #region Utilidades SOAP

        private Documento Buscar(string uuid)
        {
            return uuid != null && documentos.TryGetValue(uuid, out Documento documento) ? documento : null;
        }

        private static XElement Hijo(XElement op, string nombre)
        {
            return op.Elements().FirstOrDefault(e => e.Name.LocalName == nombre);
        }

        private static string Campo(XElement op, string nombre)
        {
            XElement elemento = Hijo(op, nombre);
            return elemento == null || (string)elemento.Attribute(Xsi + "nil") == "true" ? null : elemento.Value;
        }

        private static byte[] Bytes(XElement op, string nombre)
        {
            string valor = Campo(op, nombre);
            return string.IsNullOrEmpty(valor) ? null : Convert.FromBase64String(valor);
        }

        /// <summary>
        /// Elemento de resultado en el espacio de las vistas del servicio; los valores nulos no se escriben
        /// </summary>
        private static XElement V(string nombre, object valor)
        {
            return valor == null ? null : new XElement(Vistas + nombre, valor is bool b ? (b ? "true" : "false") : valor);
        }

        private static XElement VC(string nombre, object valor)
        {
            return valor == null ? null : new XElement(VistasContrato + nombre, valor is bool b ? (b ? "true" : "false") : valor);
        }

        /// <summary>
        /// &lt;op&gt;Response&gt;&lt;resultado&gt;...&lt;/resultado&gt;&lt;/op&gt;Response&gt; en el espacio del servicio de la operación
        /// </summary>
        private static XElement Respuesta(XElement op, string resultado, params object[] contenido)
        {
            XNamespace servicio = op.Name.Namespace;
            return new XElement(servicio + (op.Name.LocalName + "Response"), new XElement(servicio + resultado, contenido));
        }

        private static void Registrar(XElement op, string dato, string detalle)
        {
            Console.WriteLine($"{op.Name.LocalName} {dato}{(detalle == null ? string.Empty : " " + detalle)}");
        }

        #endregion
    }
}
