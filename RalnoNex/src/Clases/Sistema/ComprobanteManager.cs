/*
 * Builds the original string of a CFDI XML by running an XSLT stylesheet, picks a PAC service
 * class to fetch or sign the PAC contract and to check client registration, and adds helpers for
 * certificate checks, PAC address rewriting and checking stylesheet URLs.
 * GenerarCadenaOriginalCadenaXML is the entry point for the original string. With the local option
 * on, it only runs a PowerShell script over a rewritten local stylesheet. Otherwise it tries the
 * in-memory stylesheet string, then on .NET Core reloads that string from the file, and last loads
 * the stylesheet from its path. CadenaOriginalXSLTString and strLogger are static and shared by
 * every caller, so a stylesheet read on one call is reused by later calls.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using NLog;
using QRCoder;
using RalnoNex.Clases.PACS;
using RalnoNex.Clases.POCOS;
using RalnoNex.Enums;
using RalnoNex.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Xml.Xsl;
using ThoughtWorks.QRCode.Codec;

namespace RalnoNex.Clases.Sistema
{
    public static partial class ComprobanteManager
    {
        public static decimal VersionCFDIActual
        {
            get
            {
                return versionCFDIActual;
            }
            set
            {
                versionCFDIActual = value;
            }
        }
        public static string RutaXSLTActual { get; set; }
        public static string RutaRootServidor { get; set; }
        public static string RutaOpenssl { get; set; }
        /// <summary>
        /// Base (esquema, servidor y puerto, p. ej. "http://127.0.0.1:8080") que, si se establece, reemplaza la de las
        /// direcciones de los servicios del PAC (STFinkok y ComprobanteManagerNetX); la ruta de cada servicio se conserva.
        /// Sin valor se usan las direcciones del PAC tal cual.
        /// </summary>
        public static string UrlBasePAC { get; set; }
        /// <summary>
        /// These are process-wide settings: being static, a value set by one caller holds for every
        /// later call on any thread.
        /// </summary>
        public static bool SegundaOpcionGenerarSello { get; set; }
        public static bool RecalcularImportesConceptosComplemento { get; set; }
        public static bool PermitirPreciosEnCero { get; set; }
        public static bool DescartarConceptosConImporteCero { get; set; }
        public static int? MonedaComprobanteActual { get; set; }
        /// <summary>
        /// Holds the XSLT text that GenerarCadenaOriginalCadenaXMLCore compiles;
        /// GenerarCadenaOriginalCadenaXML overwrites it with the file contents on the .NET Core
        /// path, so it keeps the last stylesheet read.
        /// </summary>
        public static string CadenaOriginalXSLTString { get; set; }

        /// <summary>
        /// Static delegate slots; whatever is assigned here is shared by every caller in the
        /// process.
        /// </summary>
        public static Func<byte[], string, string, string, RespuestaWSPAC> FuncionTimbradoEspecialSTFinkok { get; set; }
        public static Func<string, string, string, string, string, byte[], byte[], RespuestaWSPAC> FuncionCancelarEspecialSTFinkok { get; set; }
        public static Func<string, string, string, RespuestaWSPAC> FuncionObtenerEstatusSATEspecialSTFinkok { get; set; }
        public static Func<string, string, string, string, string> FuncionObtenerXMLDesdePACPorUUIDEspecialSTFinkok { get; set; }
        public static Func<DatosEmpresaFirmaContrato, string, Tuple<bool, string, string>> FuncionObtenerContratoEspecialSTFinkok { get; set; }
        public static Func<string, byte[], byte[], string, Tuple<bool, string>> FuncionFirmarContratoEspecialSTFinkok { get; set; }
        public static Func<string, string, string, List<string>> FuncionObtenerSolicitudesCancelacionSATFinkok { get; set; }
        public static int IdTipoDocumentoUltimoTimbrado { get; set; }
        public static string XMLUltimoTimbrado { get; set; }

        public static string GenerarCadenaOriginalArchivo(string rutaComprobanteXML, string rutaCadOrigXSLT)
        {
            XPathDocument myXPathDoc = new XPathDocument(new StreamReader(rutaComprobanteXML));
            XslCompiledTransform myXslTrans = new XslCompiledTransform();
            // Loading by path gives the stylesheet a base URI, so relative include and import
            // hrefs resolve against the XSLT file's folder.
            myXslTrans.Load(rutaCadOrigXSLT);
            StringWriter str = new StringWriter();
            // Into the TextWriter, so xsl:output method="text" applies: through an XmlWriter "&" and "<" came out as "&amp;" and "&lt;".
            myXslTrans.Transform(myXPathDoc, null, str);
            return str.ToString();
        }

        public static Tuple<bool, string, string> ObtenerContratoPAC(DatosEmpresaFirmaContrato datosEmpresaFirmaContrato, int? pacEspecifico = null)
        {
            // The throwaway comprobante with Id int.MaxValue only feeds ValidarOperacionPAC, whose
            // result is the credential every service class below is built with; a failed
            // validation stops the call before any PAC is chosen.
            var emisorCredencial = ValidarOperacionPAC(new ComprobanteObj() { Id = int.MaxValue }, true, pacEspecifico);
            IServicioTimbradoCancelado servicioTimbradoCancelado;
            // The session PAC is the default; a non-null pacEspecifico overrides it, so a caller
            // can reach another PAC without changing the session.
            PAC pac = SesionManager.PACSeleccionado;
            if (pacEspecifico != null)
                pac = (PAC)pacEspecifico;
            switch (pac)
            {
                case PAC.FacturaModerna:
                    servicioTimbradoCancelado = new STFacturacionModerna(emisorCredencial);
                    break;
                case PAC.FacturasElectronicasMexico:
                    servicioTimbradoCancelado = new STFacturasElectronicasMexico(emisorCredencial);
                    break;
                case PAC.FacturadorElectronico:
                    servicioTimbradoCancelado = new STFacturadorElectronico(emisorCredencial);
                    break;
                case PAC.Certifac:
                    servicioTimbradoCancelado = new STCertifac(emisorCredencial);
                    break;
                case PAC.Interscape:
                    servicioTimbradoCancelado = new STInterscape(emisorCredencial);
                    break;
                case PAC.PACFk10852:
                    servicioTimbradoCancelado = new STFinkok(emisorCredencial);
                    break;
                // Any PAC value without a case logs a warning and throws, so the method never
                // returns without a service.
                default:
                    log.Warn(string.Format("El PAC seleccionado '{0}' no tiene implementado el proceso de timbrado", UtileriasCore.DescripcionEnum(SesionManager.PACSeleccionado)));
                    throw new Exception(string.Format("El PAC seleccionado '{0}' no tiene implementado el proceso de timbrado", UtileriasCore.DescripcionEnum(SesionManager.PACSeleccionado)));
            }

            return servicioTimbradoCancelado.ObtenerContrato(datosEmpresaFirmaContrato);
        }

        public static bool VerificarRegistroCliente(Emisor emisor, int? pacEspecifico = null)
        {
            // Same validation and PAC choice as ObtenerContratoPAC; only the final call on the
            // service differs.
            var emisorCredencial = ValidarOperacionPAC(new ComprobanteObj() { Id = int.MaxValue }, true, pacEspecifico);
            IServicioTimbradoCancelado servicioTimbradoCancelado;
            PAC pac = SesionManager.PACSeleccionado;
            if (pacEspecifico != null)
                pac = (PAC)pacEspecifico;
            switch (pac)
            {
                case PAC.FacturaModerna:
                    servicioTimbradoCancelado = new STFacturacionModerna(emisorCredencial);
                    break;
                case PAC.FacturasElectronicasMexico:
                    servicioTimbradoCancelado = new STFacturasElectronicasMexico(emisorCredencial);
                    break;
                case PAC.FacturadorElectronico:
                    servicioTimbradoCancelado = new STFacturadorElectronico(emisorCredencial);
                    break;
                case PAC.Certifac:
                    servicioTimbradoCancelado = new STCertifac(emisorCredencial);
                    break;
                case PAC.Interscape:
                    servicioTimbradoCancelado = new STInterscape(emisorCredencial);
                    break;
                case PAC.PACFk10852:
                    servicioTimbradoCancelado = new STFinkok(emisorCredencial);
                    break;
                default:
                    log.Warn(string.Format("El PAC seleccionado '{0}' no tiene implementado el proceso de timbrado", UtileriasCore.DescripcionEnum(SesionManager.PACSeleccionado)));
                    throw new Exception(string.Format("El PAC seleccionado '{0}' no tiene implementado el proceso de timbrado", UtileriasCore.DescripcionEnum(SesionManager.PACSeleccionado)));
            }
            return servicioTimbradoCancelado.VerificarRegistroCliente(emisor);
        }

        public static string GenerarCadenaOriginalCadenaXML(string cadenaXml, string rutaCadOrigXSLT)
        {
            String retval = string.Empty;
            // The local branch returns straight away and blocks on the async PowerShell run
            // through .Result, so none of the fallbacks below are tried, and an exception from the
            // script comes out of this method.
            if (SesionManager.XSLTLocal == true)
            {
                log.Info("usando XSLTLocal");
                // Only a path containing the exact file name "cadenaoriginal.xslt" is redirected
                // to the "_local" copy; any other path is passed through unchanged.
                rutaCadOrigXSLT = rutaCadOrigXSLT.Replace("cadenaoriginal.xslt", "cadenaoriginal_local.xslt");
                return GenerarCadenaOriginalCadenaXMLLocal(cadenaXml, rutaCadOrigXSLT).Result;
            }

            log.Info("Ruta xslt para cadena original a USAR es :  " + rutaCadOrigXSLT);

            // On the web the cached stylesheet string is tried first, so no file is read when a
            // previous call already filled it.
            if (SesionManager.EsWeb && !string.IsNullOrEmpty(CadenaOriginalXSLTString))
            {
                log.Info("cadena original es web y no hay cadena origitnalk xsltstring");
                retval = GenerarCadenaOriginalCadenaXMLCore(cadenaXml);
            }
            else
            {
                log.Info("No es WEB o hay cadena origitnal xsltstring:" + CadenaOriginalXSLTString);
            }

            if (string.IsNullOrEmpty(retval))
            {
                log.Info("cadena original vacio resultado");

                // Reached when no cached result was produced; only .NET Core reloads the
                // stylesheet text from the file here, while other targets go straight to the
                // path-based load further down.
                if (Constantes.TargetDotNetActual == TargetDotNet.NETCORE)
                {
                    log.Info("cadena original , es dot.net");
                    try
                    {
                        // The file contents replace the shared cached string for all later calls,
                        // even when the transform below fails.
                        CadenaOriginalXSLTString = System.IO.File.ReadAllText(rutaCadOrigXSLT);
                        log.Info("se lee la cadena xslt string, vacio?" + (string.IsNullOrEmpty(CadenaOriginalXSLTString) ? "SI" : "NO") + " ");
                        retval = GenerarCadenaOriginalCadenaXMLCore(cadenaXml);
                        log.Info("ya se genera el resultado, vacio?->" + (string.IsNullOrEmpty(retval) ? "SI" : "NO") + " ");
                    }
                    catch (System.Xml.Xsl.XsltException xslEx)
                    {
                        log.Warn($"❌ Error en XSLT:\n" +
                             $"Mensaje : {xslEx.Message}\n" +
                             $"Archivo : {xslEx.SourceUri}\n" +
                             $"Linea   : {xslEx.LineNumber}, Pos: {xslEx.LinePosition}");
                        // An XSLT compile error leaves retval null, which still sends control to
                        // the path-based load below.
                        retval = null;

                    }
                    catch (Exception ex2)
                    {
                        log.Warn("excepción en generar cadena: " + ex2.Message);

                        // On any other error, a 3.3 stylesheet that does not already point at the
                        // tax authority's online site is swapped for its "(En Linea)" copy and the
                        // transform is retried once; errors from this retry are not caught here.
                        if (!CadenaOriginalXSLTString.Contains("http://www.sat.gob.mx/sitio_internet/") && rutaCadOrigXSLT.Contains("cadenaoriginal_3_3"))
                        {
                            CadenaOriginalXSLTString = System.IO.File.ReadAllText(rutaCadOrigXSLT.Replace("cadenaoriginal_3_3", "cadenaoriginal_3_3(En Linea)"));
                            retval = GenerarCadenaOriginalCadenaXMLCore(cadenaXml);
                        }
                    }
                }
            }
            else
            {
                // Reached when the cached-string transform already gave a result, so the file
                // reload and the path-based load are skipped.
                log.Warn("resutlado GenerarCadenaOriginalCadenaXMLCore vacío");
            }

            // Last attempt: the path-based load resolves includes against the file's folder. If it
            // also fails, the error is logged with the accumulated strLogger text and retval stays
            // empty or null.
            if (string.IsNullOrEmpty(retval))
            {
                try
                {
                    retval = GenerarCadenaOriginalCadenaXMLLegacy(cadenaXml, rutaCadOrigXSLT);
                }
                catch (System.Exception ex)
                {
                    log.Error(ex, "no se pudo generar la cadena orignal en el segundo intento,log:" + (strLogger ?? "Vacio"));
                }
            }
            return retval;
        }

        public static async Task<string> GenerarCadenaOriginalCadenaXMLLocal(string cadenaXml, string rutaCadOrigXSLTLocal)
        {
            // Doubled separators are collapsed because ObtenerRutaActual may end with a backslash;
            // for a root "C:\App\" the joined "C:\App\\Temp" becomes "C:\App\Temp".
            string carpetaTempGenCadOriginal = Utilerias.ObtenerRutaActual() + "\\Temp\\CMDSCadenaOriginalPrevioTimbrado";
            carpetaTempGenCadOriginal = carpetaTempGenCadOriginal.Replace("\\\\", "\\");
            string rutaPs1Original = Utilerias.ObtenerRutaActual() + "\\SAT\\GenCadenaOriginal.ps1";
            rutaPs1Original = rutaPs1Original.Replace("\\\\", "\\");
            string rutaPs1 = carpetaTempGenCadOriginal + "\\GenCadenaOriginal.ps1";
            rutaPs1 = rutaPs1.Replace("\\\\", "\\");

            if (!Directory.Exists(carpetaTempGenCadOriginal))
                Directory.CreateDirectory(carpetaTempGenCadOriginal);

            // The script is copied only when no copy exists yet, so an existing copy in the temp
            // folder is kept and not refreshed from the SAT folder.
            if (!File.Exists(rutaPs1))
                File.Copy(rutaPs1Original, rutaPs1, true);

            // A new GUID name per call keeps the input XML files of separate calls apart; they are
            // written as UTF-8 to match the stylesheet input.
            var rutaXml = $"{carpetaTempGenCadOriginal}\\{Guid.NewGuid()}.xml";
            await File.WriteAllTextAsync(rutaXml, cadenaXml, Encoding.UTF8);

            string rutaXsltNuevoScript = $"{carpetaTempGenCadOriginal}\\CadOriginalActual.xslt";
            rutaXsltNuevoScript = rutaXsltNuevoScript.Replace("\\\\", "\\");
            string contenidoXSLTLocal = File.ReadAllText(rutaCadOrigXSLTLocal);
            // Relative "./SAT/v40/xslt_local" references are made absolute with forward slashes,
            // so the script can resolve them whatever its working folder.
            contenidoXSLTLocal = contenidoXSLTLocal.Replace("./SAT/v40/xslt_local", Utilerias.ObtenerRutaActual().Replace("\\", "/") + "/SAT/v40/xslt_local".Replace("\\\\", "\\"));
            // Checks every include and import href of the rewritten stylesheet on disk first, so a
            // missing file fails here with its name rather than inside PowerShell.
            VerificarExistenTodosLosArchivosXSLT(contenidoXSLTLocal);
            // The rewritten stylesheet always goes to the same file name, so each call overwrites
            // the previous one.
            File.WriteAllText(rutaXsltNuevoScript, contenidoXSLTLocal);
            var psi = new ProcessStartInfo
            {
                FileName = "powershell.exe",
                Arguments = $"-NoProfile -ExecutionPolicy Bypass -File \"{rutaPs1}\" \"{rutaXml}\" \"{rutaXsltNuevoScript}\"",
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true,
                StandardOutputEncoding = Encoding.UTF8,
                StandardErrorEncoding = Encoding.UTF8
            };

            using var process = new Process { StartInfo = psi };

            var outputBuilder = new StringBuilder();
            var errorBuilder = new StringBuilder();

            // Output is read through events, so stdout and stderr drain while the process runs;
            // blank lines are dropped from both.
            process.OutputDataReceived += (_, e) =>
            {
                if (!string.IsNullOrWhiteSpace(e.Data))
                    outputBuilder.AppendLine(e.Data);
            };

            process.ErrorDataReceived += (_, e) =>
            {
                if (!string.IsNullOrWhiteSpace(e.Data))
                    errorBuilder.AppendLine(e.Data);
            };

            process.Start();

            process.BeginOutputReadLine();
            process.BeginErrorReadLine();

            await process.WaitForExitAsync();

            // Any text on stderr counts as failure even with exit code 0, and the message carries
            // both streams.
            if (process.ExitCode != 0 || errorBuilder.Length > 0)
                throw new Exception($"Error ejecutando PowerShell:\n{errorBuilder}{outputBuilder}");

            // The original string is taken as the last non-empty output line, so earlier lines the
            // script prints are ignored; with no output at all, Last throws.
            var resultLines = outputBuilder.ToString().Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            return resultLines.Last().Trim();
        }

        private static void VerificarExistenTodosLosArchivosXSLT(string contenidoXSLTLocal)
        {
            // Hrefs are checked as written, so after the rewrite they are absolute paths; a
            // relative href would be looked up from the process working folder.
            var rutasXslt = ExtraerRutasXslt(contenidoXSLTLocal);
            foreach (var rutaActual in rutasXslt)
            {
                if (!File.Exists(rutaActual))
                    throw new Exception("No se encontró el archivo requerido: " + rutaActual + ", para la generación de la cadena original.");
            }
        }


        public static List<string> ExtraerRutasXslt(string xsltContenido)
        {
            // Parse throws on text that is not well-formed XML; the result lists include hrefs
            // first, then import hrefs, with blank or missing ones left out.
            var doc = XDocument.Parse(xsltContenido);
            XNamespace xsl = "http://www.w3.org/1999/XSL/Transform";

            var hrefs = doc.Descendants(xsl + "include")
                           .Concat(doc.Descendants(xsl + "import"))
                           .Select(x => (string)x.Attribute("href"))
                           .Where(h => !string.IsNullOrWhiteSpace(h))
                           .ToList();

            return hrefs;
        }

        public static async Task<Tuple<bool, string, string, int>> ValidarURLSXLSAccesibles(string rutaCadOrigXSLT, bool lanzarException = true)
        {
            // This changes the protocols for the whole process, not just the requests made here.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;

            int contaUrls = 0;
            try
            {
                List<string> urlsEncontradas = new();
                // The reader swallows its own errors, so an unreadable file gives an empty list
                // and the method reports success with a count of 0. Only xsl:include hrefs are
                // collected here, not xsl:import.
                urlsEncontradas = ExtractUrlsFromXslt(rutaCadOrigXSLT);
                // With a debugger attached an extra URL is appended and counted in the returned
                // total.
                if (Debugger.IsAttached)
                {
                    //simulacion de url error
                    urlsEncontradas.Add("http://www.sat.gob.mx/sitio_internet/cfd/Pagos/Pagos320.xsl");
                }
                contaUrls = urlsEncontradas.Count;
                Console.WriteLine("Validando URLs encontradas en los <xsl:include>:");
                // URLs are checked one by one and the loop stops at the first inaccessible one.
                foreach (string url in urlsEncontradas)
                {
                    var esAccesible = await IsUrlAccessible(url);
                    if (!esAccesible.Item1)
                    {
                        log.Warn($"Url inaccesible:'{url}'  Estatus:{esAccesible.Item2}, mensaje: {esAccesible.Item3}");
                        if (lanzarException)
                            throw new Exception("La url: '" + url + "' no es accesible");
                        else
                            return new Tuple<bool, string, string, int>(false, url, string.Empty, contaUrls);
                    }
                }
            }
            catch (Exception ex)
            {
                log.Warn(ex, "Error al validar las urls");
                return new Tuple<bool, string, string, int>(false, string.Empty, ex.Message, contaUrls);
            }


            // Success tuple: Item2 and Item3 are "OK" and Item4 is the number of URLs checked.
            return new Tuple<bool, string, string, int>(true, "OK", "OK", contaUrls);
        }

        public static string GenerarCadenaOriginalCadenaXMLCore(string cadenaXml)
        {
            // The switch and the XmlUrlResolver let include, import and document() hrefs in the
            // stylesheet be fetched; scripts in the stylesheet are also allowed by the settings.
            AppContext.SetSwitch("Switch.System.Xml.AllowDefaultResolver", true);
            // A null cadenaXml becomes an empty document, which makes the XPathDocument
            // constructor throw rather than return an empty string.
            XPathDocument myXPathDoc = new XPathDocument(new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(cadenaXml ?? ""))));
            XslCompiledTransform myXslTrans = new XslCompiledTransform();
            XsltSettings settings = new XsltSettings(enableDocumentFunction: true, enableScript: true);
            XmlUrlResolver resolver = new XmlUrlResolver();
            //For .NetCore 
            myXslTrans.Load(System.Xml.XmlReader.Create(new System.IO.StringReader(CadenaOriginalXSLTString)), settings, resolver);

            StringWriter str = new StringWriter();
            // Into the TextWriter, so xsl:output method="text" applies: through an XmlWriter "&" and "<" came out as "&amp;" and "&lt;".
            myXslTrans.Transform(myXPathDoc, null, str);
            // Unlike the file-based and legacy methods, the result is trimmed.
            return str.ToString().Trim();
        }

        public static string GenerarCadenaOriginalCadenaXMLLegacy(string cadenaXml, string rutaCadOrigXSLT)
        {
            // strLogger grows on every call and is never cleared here; its text is written to the
            // error log when the legacy attempt fails.
            strLogger += "cadenaxml=" + cadenaXml + Environment.NewLine;
            strLogger += "rutacadoriginaxlst=" + rutaCadOrigXSLT + Environment.NewLine;

            XPathDocument myXPathDoc = new XPathDocument(new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(cadenaXml ?? ""))));
            XslCompiledTransform myXslTrans = new XslCompiledTransform();

            //For .NET  ---------- 
            myXslTrans.Load(rutaCadOrigXSLT);
            //--------------------------
            StringWriter str = new StringWriter();
            // Into the TextWriter, so xsl:output method="text" applies: through an XmlWriter "&" and "<" came out as "&amp;" and "&lt;".
            myXslTrans.Transform(myXPathDoc, null, str);
            return str.ToString();
        }


        static List<string> ExtractUrlsFromXslt(string filePath)
        {
            List<string> urls = new List<string>();

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(filePath);

                XmlNamespaceManager namespaceManager = new XmlNamespaceManager(doc.NameTable);
                namespaceManager.AddNamespace("xsl", "http://www.w3.org/1999/XSL/Transform");

                // Only xsl:include nodes at any depth are collected; a node without href is
                // skipped.
                XmlNodeList includeNodes = doc.SelectNodes("//xsl:include", namespaceManager);

                if (includeNodes != null)
                {
                    foreach (XmlNode node in includeNodes)
                    {
                        if (node.Attributes != null && node.Attributes["href"] != null)
                        {
                            urls.Add(node.Attributes["href"].Value);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are written to the console only and the list gathered so far is returned,
                // so the caller cannot tell a bad file from one with no includes.
                Console.WriteLine("Error al leer el archivo XSLT: " + ex.Message);
            }

            return urls;
        }

        public static async Task<Tuple<bool, string, string>> IsUrlAccessible(string url)
        {
            try
            {
                // A new HttpClient is created and disposed for each URL checked.
                using (var httpClient = new HttpClient())
                {
                    HttpResponseMessage response = await httpClient.GetAsync(url);

                    // Si la URL es accesible, retorna TRUE
                    string retContenidoBody = response?.IsSuccessStatusCode == false ? await response.Content?.ReadAsStringAsync() : null;
                    // Item2 is the status text and Item3 the body for a failure; a 404 gives
                    // (false, "HTTP Status Code: NotFound (404)", body), while success gives
                    // (true, "OK", null).
                    return response.IsSuccessStatusCode == true ? new(true, "OK", null) : new(false, $"HTTP Status Code: {response.StatusCode} ({(int)response.StatusCode})", retContenidoBody);
                }
            }
            catch (HttpRequestException ex)
            {
                // Si hay un error al hacer la solicitud HTTP, retorna FALSE
                return new(false, "HTTP Request Error: " + ex.Message, null);
            }
            catch (Exception ex)
            {
                // Maneja cualquier otro tipo de error que pueda ocurrir
                return new(false, "General Error: " + ex.Message, null);
            }
        }

        public static Tuple<bool, string> FirmarContratoPAC(string rFC, string contrato, string privacidad, string archivoCer, int? pacEspecifico = null)
        {
            // Same validation and PAC choice as ObtenerContratoPAC; the service then signs the
            // contract for the given RFC.
            var emisorCredencial = ValidarOperacionPAC(new ComprobanteObj() { Id = int.MaxValue }, true, pacEspecifico);
            IServicioTimbradoCancelado servicioTimbradoCancelado;
            PAC pac = SesionManager.PACSeleccionado;
            if (pacEspecifico != null)
                pac = (PAC)pacEspecifico;
            switch (pac)
            {
                case PAC.FacturaModerna:
                    servicioTimbradoCancelado = new STFacturacionModerna(emisorCredencial);
                    break;
                case PAC.FacturasElectronicasMexico:
                    servicioTimbradoCancelado = new STFacturasElectronicasMexico(emisorCredencial);
                    break;
                case PAC.FacturadorElectronico:
                    servicioTimbradoCancelado = new STFacturadorElectronico(emisorCredencial);
                    break;
                case PAC.Certifac:
                    servicioTimbradoCancelado = new STCertifac(emisorCredencial);
                    break;
                case PAC.Interscape:
                    servicioTimbradoCancelado = new STInterscape(emisorCredencial);
                    break;
                case PAC.PACFk10852:
                    servicioTimbradoCancelado = new STFinkok(emisorCredencial);
                    break;
                default:
                    log.Warn(string.Format("El PAC seleccionado '{0}' no tiene implementado el proceso de timbrado", UtileriasCore.DescripcionEnum(SesionManager.PACSeleccionado)));
                    throw new Exception(string.Format("El PAC seleccionado '{0}' no tiene implementado el proceso de timbrado", UtileriasCore.DescripcionEnum(SesionManager.PACSeleccionado)));
            }

            return servicioTimbradoCancelado.FirmarContratoPAC(rFC, contrato, privacidad, archivoCer);
        }


        public static int CrearVerificarReceptorPublicoGeneral()
        {
            // Looks up the general-public receptor by its fixed RFC and creates it only when
            // missing, so repeated calls return the same Id.
            var receptor = Receptor.BuscarPorRFC(Constantes.RFCPublicoEnGeneral, true);

            if (receptor == null)
            {
                if (receptor == null)
                    receptor = new Receptor();

                // A new record gets a placeholder address with code "0" and the current session
                // user's server Id; Guardar's return value is taken as the new Id.
                receptor.Nombre = Constantes.NombrePublicoEnGeneral;
                receptor.RFC = Constantes.RFCPublicoEnGeneral;
                receptor.Domicilio.Pais = "México";
                receptor.Domicilio.Calle = "Conocido";
                receptor.Domicilio.CodigoPostal = "0";
                receptor.Domicilio.Colonia = "Conocido";
                receptor.Domicilio.Localidad = "Conocido";
                receptor.Domicilio.Municipio = "NA";
                receptor.Domicilio.Estado = "NA";
                receptor.Domicilio.NoExterior = "0";
                receptor.IdUsuarioServidor = SesionManager.Usuario.IdUsuarioServidor;
                receptor.Id = receptor.Guardar(false);
            }

            if (receptor != null)
                return receptor.Id;

            return 0;
        }

        public static bool VerificarRFCValidoCer(string archivoCer, string rFC)
        {
            // The certificate is read from the file path; ToString(true) gives the verbose text
            // with subject, issuer and dates.
            var certificado = new X509Certificate(archivoCer);
            string principal = certificado.ToString(true);

            Console.WriteLine(principal);
            // Case-insensitive substring match over the whole verbose text, not only the subject,
            // so any occurrence of the RFC counts.
            if (principal.Trim().ToUpper().Contains(rFC.ToUpper()))
                return true;

            return false;
        }

        public static bool VerificarCSDYNoFIEL(string archivoCer)
        {
            X509Certificate x509 = new X509Certificate(archivoCer);
            string principal = x509.ToString(true);

            Console.WriteLine(principal);
            // True when an "OU=" attribute appears anywhere in the verbose certificate text,
            // issuer included.
            if (principal.Trim().ToUpper().Contains("OU="))
                return true;

            return false;
        }

        /// <summary>
        /// Dirección del servicio del PAC con la base de UrlBasePAC, si está establecida
        /// </summary>
        /// <param name="urlServicio">Dirección del servicio del PAC</param>
        /// <returns>La dirección a la que se llama</returns>
        public static string AplicarUrlBasePAC(string urlServicio)
        {
            if (string.IsNullOrEmpty(UrlBasePAC))
                return urlServicio;

            return UrlBasePAC.TrimEnd('/') + new Uri(urlServicio).PathAndQuery;
        }

        /// <summary>
        /// Seguridad del enlace según la dirección: TLS para https, ninguna para http
        /// </summary>
        /// <param name="direccion">Dirección del servicio del PAC</param>
        /// <returns>El modo de seguridad del BasicHttpBinding</returns>
        public static System.ServiceModel.BasicHttpSecurityMode ObtenerModoSeguridadPAC(System.ServiceModel.EndpointAddress direccion)
        {
            // Only an "http" address gets no security; https and any other scheme get Transport,
            // so a plain-http UrlBasePAC also needs this mode to connect.
            return direccion.Uri.Scheme == Uri.UriSchemeHttp ? System.ServiceModel.BasicHttpSecurityMode.None : System.ServiceModel.BasicHttpSecurityMode.Transport;
        }

        public static RespuestaWSPAC Timbrar(ComprobanteObj compTimbrar, string rutaArchivoCOXslt = null, bool esWeb = false, Func<bool> validacionExtra = null)
        {
            // The overload passes its own parameter by ref, so a replacement comprobante made by
            // the full overload does not reach the caller's variable. The development-environment
            // check fills the sixth argument.
            return Timbrar(ref compTimbrar, rutaArchivoCOXslt, esWeb, true, SesionManager.Entorno == Entorno.Desarrollo, false, null, validacionExtra);
        }
    }
}
