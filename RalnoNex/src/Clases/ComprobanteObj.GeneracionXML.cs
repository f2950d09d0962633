/*
 * Builds, seals and stores a CFDI comprobante, version 3.3 or 4.0 depending on
 * ComprobanteManager.VersionCFDIActual. The constructor picks the matching SAT object and sets
 * defaults. PrepararTimbrado rounds the amounts, reads the emisor certificate, serializes the XML,
 * derives the cadena original through an XSLT, signs it and serializes again into the shared
 * xmlStrBase cache. GenerarXML and GenerarXMLBase64ByteArray return that cache unless it is empty
 * or a refresh is forced, so PrepararTimbrado has to run before them to get sealed XML. Saving,
 * loading and deleting go to BDManager.SEFEL.Comprobante.
 */
using TorroRia;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NLog;
using QRCoder;
using RalnoNex.Clases.PACS;
using RalnoNex.Clases.Sistema;
using RalnoNex.DAO;
using RalnoNex.Enums;
using RalnoNex.Interfaces;
using RalnoNex.SAT.v33;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace RalnoNex.Clases
{
    public partial class ComprobanteObj : ComprobanteObjBase, IObjetoSAT
    {
        /// <summary>
        /// The XmlIgnore and JsonIgnore attributes keep the payment list on the object in memory
        /// but out of both serialized forms of ComprobanteObj.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public List<PagosPagoObj> Pagos
        {
            get
            {
                return pagos;
            }
            set
            {
                pagos = value;
            }
        }

        public ComplementoPagoObj ComplementoPago
        {
            get
            {
                return complementoPago;
            }
            set
            {
                complementoPago = value;
            }
        }

        /// <summary>
        /// GenerarXMLBase reads this to choose the cartaporte prefix, the extra xsi:schemaLocation
        /// entry and the tag rename. The constructor sets it to Ninguno.
        /// </summary>
        public TipoComplemento TipoComplemento
        {
            get
            {
                return tipoComplemento;
            }
            set
            {
                tipoComplemento = value;
            }
        }

        public JObject JPreComplemento
        {
            get
            {
                return jPreComplemento;
            }
            set
            {
                jPreComplemento = value;
            }
        }

        public string NumRegIdTribReceptor
        {
            get
            {
                return numRegIdTribReceptor;
            }
            set
            {
                numRegIdTribReceptor = value;
            }
        }

        public string ResidenciaFiscalReceptor
        {
            get
            {
                return residenciaFiscalReceptor;
            }
            set
            {
                residenciaFiscalReceptor = value;
            }
        }

        /// <summary>
        /// JSON text form of PropiedadesJson. A non-empty value is deserialized straight into the
        /// propiedadesJson field. A null or empty value goes through the PropiedadesJson setter
        /// instead, which also rewrites the propiedadesJsonStr field.
        /// </summary>
        public string PropiedadesJsonStr
        {
            // Reading goes through the PropiedadesJson getter, so a comprobante with no properties
            // yields the JSON of a new empty PropiedadesJsonComprobante, not null.
            get => JsonConvert.SerializeObject(PropiedadesJson);
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    propiedadesJson = JsonConvert.DeserializeObject<POCOS.PropiedadesJsonComprobante>(value);
                    return;
                }
                PropiedadesJson = new POCOS.PropiedadesJsonComprobante();
            }
        }

        /// <summary>
        /// Built lazily from the propiedadesJsonStr field. When that text is empty, a new object is
        /// created and its JSON is written back, so the field and the text agree. When the setter
        /// gets null, it stores a new empty object and leaves propiedadesJsonStr with its previous
        /// text.
        /// </summary>
        [XmlIgnore, JsonIgnore]
        public POCOS.PropiedadesJsonComprobante PropiedadesJson
        {
            get
            {
                if (propiedadesJson == null)
                {

                    if (!string.IsNullOrEmpty(propiedadesJsonStr))
                    {
                        propiedadesJson = JsonConvert.DeserializeObject<POCOS.PropiedadesJsonComprobante>(propiedadesJsonStr);
                    }
                    else
                    {
                        propiedadesJson = new POCOS.PropiedadesJsonComprobante();
                        propiedadesJsonStr = JsonConvert.SerializeObject(propiedadesJson);
                    }

                }
                return propiedadesJson;
            }

            set
            {
                propiedadesJson = value;
                if (value != null)
                {
                    propiedadesJsonStr = JsonConvert.SerializeObject(PropiedadesJson);
                }
                else
                {
                    propiedadesJson = new POCOS.PropiedadesJsonComprobante();
                }
            }
        }

        /// <summary>
        /// Any version other than 3.3 or 4.0 throws before any field is set. Defaults are MXN, PUE,
        /// Efectivo, Factura, Pendiente and a tipoCambio of 1. emisor may be null, and then
        /// PrepararTimbrado fails on its first access to emisor.
        /// </summary>
        public ComprobanteObj(Emisor emisor)
        {

            // Exact decimal comparison, so 3.3m and 4.0m are the only values accepted. The same
            // test is repeated in GenerarXMLBase.
            if (ComprobanteManager.VersionCFDIActual == 3.3m)
            {
                comprobante = new SAT.v33.Comprobante33();
                Version = "3.3";
            }
            else if (ComprobanteManager.VersionCFDIActual == 4.0m)
            {
                comprobante = new SAT.v40.Comprobante40();
                Version = "4.0";
            }
            else
            {
                throw new Exception($"Versión de Comprobante '{ComprobanteManager.VersionCFDIActual}' No Soportado");
            }

            this.emisor = emisor;

            this.receptor = new Receptor();

            this.conceptos = new List<Concepto>();

            this.impuestos = new Impuesto(null, null, c_Moneda.XXX);
            this.Moneda = c_Moneda.MXN;
            this.MetodoDePago = c_MetodoPago.PUE;
            this.FormaDePago = c_FormaPago.Efectivo;
            this.LugarExpedicion = null;
            this.Fecha = RalnoNex.Clases.Sistema.SesionManager.FechaActual;
            this.Estatus = Estatus.Activo;
            this.tipoDocumento = TipoDocumento.Factura;
            // Because the cache starts empty, the first GenerarXML or GenerarXMLBase64ByteArray
            // call serializes the object instead of returning cached text.
            this.xmlStrBase = string.Empty;
            this.estatusComprobante = EstatusComprobante.Pendiente;
            this.tipoCambio = 1;
            this.tipoComplemento = TipoComplemento.Ninguno;
            this.jPreComplemento = null;
        }

        /// <summary>
        /// emisor stays null here and has to be assigned before PrepararTimbrado is called.
        /// </summary>
        public ComprobanteObj() : this(null) { }

        /// <summary>
        /// Routes the base-class save to the overload below with incrementarFolio set to true.
        /// </summary>
        public override int Guardar(bool esSincronizacion = false)
        {

            return this.Guardar(true, esSincronizacion);
        }

        /// <summary>
        /// Runs the base save with false first. It then hands the whole object to the data layer,
        /// whose returned key becomes Id, which GuardarConceptos and GuardarImpuestos depend on.
        /// </summary>
        public int Guardar(bool incrementarFolio = true, bool esSincronizacion = false)
        {
            base.Guardar(false);
            // The progress callback is placed on the static BDManager only for this call and reset
            // to null afterwards, so later data operations do not report to this object.
            BDManager.AccionReportaProgreso = this.accionReporteProgreso;
            this.Id = BDManager.SEFEL.Comprobante.Guardar(this, incrementarFolio, esSincronizacion);
            BDManager.AccionReportaProgreso = null;
            return this.Id;
        }

        public static ComprobanteObj Buscar(int idComprobanteCargar)
        {
            return BDManager.SEFEL.Comprobante.BuscarPorId(idComprobanteCargar);
        }

        public static bool Eliminar(int idComprobanteEliminar)
        {
            return BDManager.SEFEL.Comprobante.Eliminar(idComprobanteEliminar);
        }



        /// <summary>
        /// Uses this.Id, so it only targets the right record after Guardar or Buscar has supplied
        /// an Id.
        /// </summary>
        public bool GuardarConceptos()
        {
            return BDManager.SEFEL.Comprobante.GuardarConceptos(this.Id, this.conceptos);
        }

        public int GuardarImpuestos()
        {
            return BDManager.SEFEL.Comprobante.GuardarImpuestos(this.Id, this.impuestos);
        }

        /// <summary>
        /// Without prepararTimbrado, the file gets whatever XML is cached, or a fresh unsealed
        /// serialization if nothing is cached. Parsing through XmlDocument makes malformed text
        /// throw before anything is written.
        /// </summary>
        public void GuardarXML(string rutaNombreArchivo, bool prepararTimbrado = false)
        {
            if (prepararTimbrado)
            {
                this.PrepararTimbrado();
            }
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(this.GenerarXML(false, false, false));
            xmlDocument.Save(rutaNombreArchivo);
        }

        public void GuardarXML(string rutaArchivo, string nombreXML, bool prepararTimbrado = false)
        {
            // Joins the folder and file name with a backslash. For example, "C:\out" and "f.xml"
            // give "C:\out\f.xml".
            string parPath = string.Format("{0}\\{1}", rutaArchivo, nombreXML);
            this.GuardarXML(parPath, prepararTimbrado);
        }

        /// <summary>
        /// Steps run in this order: validate, round, read the certificate, serialize, derive the
        /// cadena original, sign, store, serialize again. esWeb only decides whether the XSLT path
        /// is passed to VerificarCarpetaSEFELSAT.
        /// </summary>
        public void PrepararTimbrado(string rutaArchivoCOXsltParam = null, bool esWeb = false)
        {
            string certificadoBase64 = null;
            string numCertificado = null;
            string selloDigitalGenerado = null;
            string strCadenaOriginal = null;
            // Sello, Certificado and NoCertificado are cleared first, so the first serialization
            // below carries no seal from an earlier run.
            this.Sello = null;
            this.Certificado = null;

            this.NoCertificado = null;

            log.Info("rutaarchivoCXXlstParam=" + (rutaArchivoCOXsltParam ?? "NULO"));

           
            // The three emisor inputs are checked before any amount is rounded, so a failure here
            // leaves the object unchanged apart from the cleared seal fields.
            if (emisor.ArchivoCER.Length == 0)
            {
                throw new InvalidOperationException("No se ha especificado el archivo de certificado (.cer) para la empresa");
            }
            if (emisor.ArchivoKEY.Length == 0)
            {
                throw new InvalidOperationException("No se ha especificado el archivo de llave de serguridad (.key) para la empresa");
            }
            if (emisor.ContraseniaFIEL == null || emisor.ContraseniaFIEL.Length <= 0)
            {
                throw new InvalidOperationException("No se ha especificado la contraseña de la firma digital para la empresa");
            }

            byte[] rb;
            // Amounts are rounded to four decimals with Math.Round's default midpoint-to-even
            // rule. For example, a decimal 2.12345 becomes 2.1234.
            if (this.impuestos != null)
            {
                if (this.impuestos.Traslados != null)
                {
                    foreach (ImpuestoTraslado impuesto in this.impuestos.Traslados)
                    {
                        impuesto.Importe = Math.Round(impuesto.Importe, 4);
                        impuesto.Tasa = Math.Round(impuesto.Tasa, 4);
                    }
                }
                if (this.impuestos.Retenciones != null)
                {
                    // Retentions round only Importe, while traslados above also round Tasa.
                    ImpuestoRetencion[] retenciones = this.impuestos.Retenciones.ToArray();
                    for (int i = 0; i < retenciones.Length; i++)
                    {
                        ImpuestoRetencion retencion = retenciones[i];
                        retencion.Importe = Math.Round(retencion.Importe, 4);
                    }
                }
            }
            // conceptos is never null after the constructor, which starts it as an empty list, so
            // this loop runs zero times for a comprobante with no concepts.
            foreach (Concepto concepto in this.conceptos)
            {
                concepto.ValorUnitario = Math.Round(concepto.ValorUnitario, 4);
                concepto.Importe = Math.Round(concepto.Importe, 4);
            }
            // The header amounts get the same four-decimal rounding, so every amount serialized
            // below has at most four decimals.
            this.Descuento = Math.Round(this.Descuento, 4);
            // Total already has the discount taken off (ActualizarTotalesEImpuestos), so it is
            // only rounded here.
            this.Total = Math.Round(this.Total, 4);
            this.Subtotal = Math.Round(this.Subtotal, 4);
            this.TotalDescuentos = Math.Round(this.TotalDescuentos, 4);

            // A Fecha later than the local clock, for example one taken from
            // SesionManager.FechaActual when it runs ahead, is pulled back to DateTime.Now before
            // it enters the XML.
            if (this.Fecha > DateTime.Now)
            {
                this.Fecha = DateTime.Now;
            }

            if (this.FechaActualizacion > DateTime.Now)
            {
                this.FechaActualizacion = DateTime.Now;
            }

            // Loads the emisor's .cer bytes. GetRawCertData gives the DER encoding, which becomes
            // the base64 Certificado.
            X509Certificate x509Certificate = new X509Certificate(emisor.ArchivoCER);

            rb = x509Certificate.GetRawCertData();

            certificadoBase64 = Convert.ToBase64String(rb);
            // GetSerialNumber returns bytes least significant first. Decoding them as UTF-8 and
            // reversing gives the serial most significant first, but it reads as digits only when
            // every byte is a character code. For example, bytes spelling "4321" become "1234".
            rb = x509Certificate.GetSerialNumber();
            numCertificado = Reverse(Encoding.UTF8.GetString(rb));
            this.NoCertificado = numCertificado;

            // This first XML is built after rounding and after NoCertificado is set, so the cadena
            // original covers the rounded amounts and the certificate number but not the Sello. It
            // replaces any XML generated before, which STFinkok.GenerarSelloFinkok seals in 4.0.
            string xmlStr = xmlStrBase = GenerarXMLBase();

            // Appends to the static ComprobanteManager.strLogger, so the text keeps growing across
            // calls and comprobantes.
            Clases.Sistema.ComprobanteManager.strLogger += "xmlStr despues de GenerarXMLBase=" + xmlStr + "\\n\\r" + Environment.NewLine + "<br>";

            string rutaCadenaXSLTLocalEDITABLE = string.Empty;

            // With no path given, the XSLT is looked up next to the running assembly under
            // SAT\v33\cadenaoriginal_3_3.xslt. This default is the same whatever the CFDI version.
            if (string.IsNullOrEmpty(rutaArchivoCOXsltParam))
            {
                rutaCadenaXSLTLocalEDITABLE = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\SAT\\v33\\cadenaoriginal_3_3.xslt";
            }
            else
            {
                rutaCadenaXSLTLocalEDITABLE = rutaArchivoCOXsltParam;
            }

            //verifica carpetas
            ComprobanteManager.VerificarCarpetaSEFELSAT(esWeb == true ? rutaCadenaXSLTLocalEDITABLE : null);

            // The transform runs over the unsealed XML built just above.
            strCadenaOriginal = ComprobanteManager.GenerarCadenaOriginalCadenaXML(xmlStr, rutaCadenaXSLTLocalEDITABLE);

            // Versions up to 3.3 sign locally with the decrypted private key over a SHA-256 digest
            // of the UTF-8 cadena original, as CFDI 3.3 requires. Other versions get the Sello from
            // STFinkok.GenerarSelloFinkok instead.
            if (ComprobanteManager.VersionCFDIActual <= 3.3m)
            {
                // This emptiness check exists only on the local-signing path.
                if (string.IsNullOrEmpty(strCadenaOriginal))
                    throw new Exception("No se pudo generar la cadena original");
                string password = emisor.ContraseniaFIEL;
                //Crear un Objeto de Tipo SecureString
                SecureString securePwd = new SecureString();

                securePwd.Clear();

                foreach (char x in password.ToCharArray())
                {
                    securePwd.AppendChar(x);
                }

                // Decrypts the emisor's .key bytes with the FIEL password into the RSA provider
                // used to sign.
                RSACryptoServiceProvider rsaSSL = opensslkey.DecodeEncryptedPrivateKeyInfo(emisor.ArchivoKEY, securePwd);

                var sha256 = SHA256.Create();

                byte[] b_strCadenaOriginal = Encoding.UTF8.GetBytes(strCadenaOriginal);

                // RSACryptoServiceProvider.SignData hashes the bytes with the given algorithm and
                // signs with PKCS#1 v1.5 padding. The base64 result becomes Sello.
                selloDigitalGenerado = Convert.ToBase64String(rsaSSL.SignData(b_strCadenaOriginal, sha256));


            }
            else
            {
                selloDigitalGenerado = STFinkok.GenerarSelloFinkok(this);
            }

            // cadenaOriginal is kept on the object along with the seal fields before the final
            // serialization.
            Sello = selloDigitalGenerado;
            Certificado = certificadoBase64;
            this.NoCertificado = numCertificado;
            this.cadenaOriginal = strCadenaOriginal;
            // The XML is generated a second time so the result carries Sello, Certificado and
            // NoCertificado, and kept: it is the XML that GenerarXML returns and STFinkok sends.
            xmlStrBase = GenerarXMLBase();
        }

        /// <summary>
        /// Signs any given cadena original with the emisor's .key. It uses the caller's password,
        /// not emisor.ContraseniaFIEL, and changes no state on any comprobante.
        /// </summary>
        public static string ObtenerSelloDigital2(string cadenaOriginal, Emisor emisor, string password)
        {
            //Crear un Objeto de Tipo SecureString
            SecureString securePwd = new SecureString();

            securePwd.Clear();

            foreach (char x in password.ToCharArray())
            {
                securePwd.AppendChar(x);
            }

            RSACryptoServiceProvider rsaSSL =
                opensslkey.DecodeEncryptedPrivateKeyInfo(emisor.ArchivoKEY, securePwd);

            // This variant signs with an MD5 digest, unlike the SHA-256 used for versions up to 3.3
            // in PrepararTimbrado.
            var hasher = new MD5CryptoServiceProvider();

            byte[] byteCadenaOriginal = Encoding.UTF8.GetBytes(cadenaOriginal);


            return Convert.ToBase64String(rsaSSL.SignData(byteCadenaOriginal, hasher));

        }

        /// <summary>
        /// Serializes the current state again and transforms it with the assembly-folder XSLT.
        /// Neither xmlStrBase nor the seal fields are touched.
        /// </summary>
        public string GenerarCadenaOriginal()
        {
            string strCadenaOriginal = string.Empty;
            string xmlStr = this.GenerarXMLBase();

            string rutaCadenaXSLTLocalEDITABLE = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\SAT\\v33\\cadenaoriginal_3_3.xslt";
            strCadenaOriginal = ComprobanteManager.GenerarCadenaOriginalCadenaXML(xmlStr, rutaCadenaXSLTLocalEDITABLE);
            return strCadenaOriginal;
        }

        /// <summary>
        /// Genera el XML del Comprobante CFD
        /// </summary>
        /// <param name="base64">Indica si el XML debe retornarse en formato base64</param>
        /// <param name="forzarActualizacion">Indica si se fuerza la actualización del XML almacenado como cadena.
        /// Se puede usar cuando se hayan realizado cambios en el objeto, y se requiera tener la ultima versión del XML.</param>
        /// <returns></returns>
        public string GenerarXML(bool base64 = false, bool forzarActualizacion = false, bool quitarSelloYCertificado = false)
        {
            // Clearing only shows in the returned text when the XML is regenerated, that is, when
            // forzarActualizacion is true or nothing is cached.
            if (quitarSelloYCertificado)
            {
                this.Sello = null;
                this.Certificado = null;
            }

            // Serializes only when the cache is empty or a refresh is forced, and the result
            // replaces the cache. Otherwise the text from the last PrepararTimbrado is returned
            // unchanged, even after later edits to the object.
            if (string.IsNullOrEmpty(xmlStrBase) | forzarActualizacion)
            {
                xmlStrBase = GenerarXMLBase();
            }
            if (!base64)
            {
                return xmlStrBase;
            }
            else
            {
                // With base64 set, the UTF-8 bytes of the cached XML are base64-encoded.
                return Convert.ToBase64String(Encoding.UTF8.GetBytes(xmlStrBase));
            }
        }

        /// <summary>
        /// Follows the same caching rule as GenerarXML and returns the UTF-8 bytes of the XML text
        /// itself, with no base64 encoding.
        /// </summary>
        public byte[] GenerarXMLBase64ByteArray(bool forzarActualizacion = false)
        {
            if (string.IsNullOrEmpty(xmlStrBase) | forzarActualizacion)
            {
                xmlStrBase = GenerarXMLBase();
            }

            return Encoding.UTF8.GetBytes(xmlStrBase);

        }


        /// <summary>
        /// Serializes the object from ObtenerObjetoSAT with the namespace prefixes chosen by
        /// version, PAC, status and complement. It reloads the result into an XmlDocument to add
        /// xsi:schemaLocation, and in 4.0 also patches the text. Any failure is logged and
        /// rethrown.
        /// </summary>
        private string GenerarXMLBase()
        {
            try
            {
                if (ComprobanteManager.VersionCFDIActual == 3.3m)
                {

                    var serializer = new XmlSerializer(typeof(SAT.v33.Comprobante33));

                    using (var ms = new MemoryStream())
                    {
                        var sw = new StreamWriter(ms, Encoding.UTF8);

                        // For PAC.SW this also declares a namespace whose prefix is
                        // schemaLocation. The real xsi:schemaLocation attribute is added after the
                        // reload below.
                        var ns = new XmlSerializerNamespaces();
                        ns.Add("cfdi", "http://www.sat.gob.mx/cfd/3");
                        ns.Add("xsi", "http://www.w3.org/2001/XMLSchema-instance");
                        if (SesionManager.PACSeleccionado == PAC.SW)
                        {
                            ns.Add("schemaLocation", "http://www.sat.gob.mx/cfd/3 http://www.sat.gob.mx/sitio_internet/cfd/3/cfdv33.xsd");
                        }
                        else if (SesionManager.PACSeleccionado == PAC.Evolution)
                        { ns.Add("xs", "http://www.w3.org/2001/XMLSchema"); }


                        // The tfd prefix is declared only once the comprobante is Timbrado.
                        if (this.Estatus == Estatus.Timbrado)
                        {
                            ns.Add("tfd", "http://www.sat.gob.mx/TimbreFiscalDigital");
                        }
                        if (this.TipoDeComprobante == c_TipoDeComprobante.N)
                        {
                            ns.Add("nomina12", "http://www.sat.gob.mx/nomina12");
                        }


                        if (this.tipoComplemento == TipoComplemento.CartaPorte20)
                        {

                            ns.Add("cartaporte20", "http://www.sat.gob.mx/CartaPorte20");
                        }

                        if (this.tipoComplemento == TipoComplemento.CartaPorte30)
                        {

                            ns.Add("cartaporte30", "http://www.sat.gob.mx/CartaPorte30");
                        }

                        if (this.tipoComplemento == TipoComplemento.CartaPorte31)
                        {

                            ns.Add("cartaporte31", "http://www.sat.gob.mx/CartaPorte31");
                        }


                        serializer.Serialize(sw, ObtenerObjetoSAT(), ns);

                        var writer = new StreamWriter(ms);

                        // Rewinds the stream so the serialized output can be read back into a DOM.
                        ms.Position = 0;

                        var sr = new StreamReader(ms);


                        var doc = new XmlDocument();

                        doc.Load(sr);

                        var elemento = doc.DocumentElement;

                        // Only the first matching complement is added to the schema list, since
                        // the branches are exclusive.
                        var schemaLocationAtributo = doc.CreateAttribute("xsi", "schemaLocation", "http://www.w3.org/2001/XMLSchema-instance");

                        schemaLocationAtributo.Value = "http://www.sat.gob.mx/cfd/3 http://www.sat.gob.mx/sitio_internet/cfd/3/cfdv33.xsd";


                        if (this.TipoComplemento == TipoComplemento.ComercioExterior11)
                        {
                            schemaLocationAtributo.Value += " http://www.sat.gob.mx/ComercioExterior11 http://www.sat.gob.mx/sitio_internet/cfd/ComercioExterior11/ComercioExterior11.xsd";
                        }
                        else if (this.TipoComplemento == TipoComplemento.CartaPorte20)
                        {
                            schemaLocationAtributo.Value += " http://www.sat.gob.mx/CartaPorte20 http://www.sat.gob.mx/sitio_internet/cfd/CartaPorte/CartaPorte20.xsd";
                        }
                        else if (this.TipoComplemento == TipoComplemento.CartaPorte30)
                        {
                            schemaLocationAtributo.Value += " http://www.sat.gob.mx/CartaPorte30 http://www.sat.gob.mx/sitio_internet/cfd/CartaPorte/CartaPorte30.xsd";
                        }

                        elemento.Attributes.Append(schemaLocationAtributo);


                        // XmlAttributeCollection.Append replaces an attribute with the same name.
                        // So for nómina this value, which lists cfdv33 and nomina12 only,
                        // overwrites the one appended above.
                        if (this.TipoDeComprobante == c_TipoDeComprobante.N)
                        {
                            var schemaLocationAtributoComplemento = doc.CreateAttribute("xsi", "schemaLocation", "http://www.w3.org/2001/XMLSchema-instance");
                            schemaLocationAtributoComplemento.Value = "http://www.sat.gob.mx/cfd/3 http://www.sat.gob.mx/sitio_internet/cfd/3/cfdv33.xsd http://www.sat.gob.mx/nomina12 http://www.sat.gob.mx/sitio_internet/cfd/nomina/nomina12.xsd";
                            elemento.Attributes.Append(schemaLocationAtributoComplemento);
                        }


                        return doc.InnerXml;



                    }
                }
                else if (ComprobanteManager.VersionCFDIActual == 4.0m)
                {
                    var serializer = new XmlSerializer(typeof(SAT.v40.Comprobante40));

                    using (var ms = new MemoryStream())
                    {
                        var sw = new StreamWriter(ms, Encoding.UTF8);

                        var ns = new XmlSerializerNamespaces();
                        // Unlike 3.3, the xs prefix is declared for every PAC here.
                        ns.Add("cfdi", "http://www.sat.gob.mx/cfd/4");
                        ns.Add("xsi", "http://www.w3.org/2001/XMLSchema-instance");

                        ns.Add("xs", "http://www.w3.org/2001/XMLSchema");

                        if (SesionManager.PACSeleccionado == PAC.SW)
                        {
                            ns.Add("schemaLocation", "http://www.sat.gob.mx/cfd/4 http://www.sat.gob.mx/sitio_internet/cfd/4/cfdv40.xsd");
                        }
                        else if (SesionManager.PACSeleccionado == PAC.Evolution)
                        {
                            ns.Add("xs", "http://www.w3.org/2001/XMLSchema");
                        }
                        if (this.Estatus == Estatus.Timbrado)
                        {
                            ns.Add("tfd", "http://www.sat.gob.mx/TimbreFiscalDigital");
                        }
                        if (this.TipoDeComprobante == c_TipoDeComprobante.N)
                        {
                            ns.Add("nomina12", "http://www.sat.gob.mx/nomina12");
                        }



                        if (this.tipoComplemento == TipoComplemento.CartaPorte20)
                        {

                            ns.Add("cartaporte20", "http://www.sat.gob.mx/CartaPorte20");
                        }

                        if (this.tipoComplemento == TipoComplemento.CartaPorte30)
                        {

                            ns.Add("cartaporte30", "http://www.sat.gob.mx/CartaPorte30");
                        }
                        if (this.tipoComplemento == TipoComplemento.CartaPorte31)
                        {

                            ns.Add("cartaporte31", "http://www.sat.gob.mx/CartaPorte31");
                        }
                        // Payment comprobantes (P) declare pago20 on the root element.
                        if (TipoDeComprobante == c_TipoDeComprobante.P)
                        { ns.Add("pago20", "http://www.sat.gob.mx/Pagos20"); }

                        serializer.Serialize(sw, ObtenerObjetoSAT(), ns);

                        var writer = new StreamWriter(ms);

                        ms.Position = 0;

                        var sr = new StreamReader(ms);


                        var doc = new XmlDocument();

                        doc.Load(sr);

                        var elemento = doc.DocumentElement;

                        var schemaLocationAtributo = doc.CreateAttribute("xsi", "schemaLocation", "http://www.w3.org/2001/XMLSchema-instance");

                        schemaLocationAtributo.Value = "http://www.sat.gob.mx/cfd/4 http://www.sat.gob.mx/sitio_internet/cfd/4/cfdv40.xsd";


                        if (this.TipoComplemento == TipoComplemento.ComercioExterior11)
                        {
                            schemaLocationAtributo.Value += " http://www.sat.gob.mx/ComercioExterior11 http://www.sat.gob.mx/sitio_internet/cfd/ComercioExterior11/ComercioExterior11.xsd";
                        }
                        else if (this.TipoComplemento == TipoComplemento.CartaPorte20)
                        {
                            schemaLocationAtributo.Value += " http://www.sat.gob.mx/CartaPorte20 http://www.sat.gob.mx/sitio_internet/cfd/CartaPorte/CartaPorte20.xsd";
                        }
                        else if (this.TipoComplemento == TipoComplemento.CartaPorte30)
                        {
                            schemaLocationAtributo.Value += " http://www.sat.gob.mx/CartaPorte30 http://www.sat.gob.mx/sitio_internet/cfd/CartaPorte/CartaPorte30.xsd";
                        }
                        else if (this.TipoComplemento == TipoComplemento.CartaPorte31)
                        {
                            schemaLocationAtributo.Value += " http://www.sat.gob.mx/CartaPorte31 http://www.sat.gob.mx/sitio_internet/cfd/CartaPorte/CartaPorte31.xsd";
                        }

                        // In 4.0, nomina12 is added to the single root attribute, not a second
                        // one. The loop then removes xmlns:nomina12 and xsi:schemaLocation from
                        // the first child of each cfdi:Complemento, so they appear only on the
                        // root. It expects every Complemento to have a child.
                        if (this.TipoDeComprobante == c_TipoDeComprobante.N)
                        {
                            schemaLocationAtributo.Value += " http://www.sat.gob.mx/nomina12 http://www.sat.gob.mx/sitio_internet/cfd/nomina/nomina12.xsd";

                            for (int i = 0; i <= doc.DocumentElement.ChildNodes.Count - 1; i++)
                            {

                                if (doc.DocumentElement.ChildNodes[i].Name == "cfdi:Complemento")
                                {

                                    doc.DocumentElement.ChildNodes[i].ChildNodes[0].Attributes.RemoveNamedItem("xmlns:nomina12");
                                    doc.DocumentElement.ChildNodes[i].ChildNodes[0].Attributes.RemoveNamedItem("xsi:schemaLocation");

                                }
                            }
                        }
                        else if (this.TipoDeComprobante == c_TipoDeComprobante.P)
                        {
                            schemaLocationAtributo.Value += " http://www.sat.gob.mx/Pagos20 http://www.sat.gob.mx/sitio_internet/cfd/Pagos/Pagos20.xsd";
                        }

                        elemento.Attributes.Append(schemaLocationAtributo);

                        // The fixes from here on work on the text, not the DOM.
                        var xml = doc.InnerXml;


                        // Two patterns cover both attribute orders. The match is on exact text, so
                        // any other spacing or Version value is left as it is.
                        if (this.TipoDeComprobante == c_TipoDeComprobante.P)
                        {
                            //replace en el XML para quitar la declaración repetida del namespace pago20 en el tag pago20:Pagos
                            xml = xml.Replace("pago20:Pagos xmlns:pago20=\"http://www.sat.gob.mx/Pagos20\" Version=\"2.0\"", "pago20:Pagos Version=\"2.0\"");
                            xml = xml.Replace("pago20:Pagos Version=\"2.0\" xmlns:pago20=\"http://www.sat.gob.mx/Pagos20\"", "pago20:Pagos Version=\"2.0\"");
                        }

                        // A substring replace, so the closing tag </cartaporte30:CartaPorte30> is
                        // renamed as well as the opening tag.
                        if (this.TipoComplemento == TipoComplemento.CartaPorte30)
                        {
                            //replace en el XML para cambiar el tag cartaporte30:CartaPorte30 por cartaporte30:CartaPorte
                            xml = xml.Replace("cartaporte30:CartaPorte30", "cartaporte30:CartaPorte");
                        }
                        else if (this.TipoComplemento == TipoComplemento.CartaPorte31)
                        {
                            //replace en el XML para cambiar el tag cartaporte31:CartaPorte31 por cartaporte31:CartaPorte
                            xml = xml.Replace("cartaporte31:CartaPorte31", "cartaporte31:CartaPorte");
                        }


                        // With a debugger attached, execution stops on every 4.0 serialization,
                        // twice per PrepararTimbrado.
                        if (Debugger.IsAttached)
                        {
                            Debugger.Break();
                        }
                        return xml;

                    }
                }
                else
                {
                    throw new Exception($"Versión '{ComprobanteManager.VersionCFDIActual}' no soportado en generar xml");
                }


            }
            catch (Exception ex)
            {
                // A bare throw rethrows the original exception with its stack trace after logging.
                log.Error("Error GenerarXMLBase() de Comprobante.cs", ex);
                throw;
            }
        }

        /// <summary>
        /// Reverses character by character. For example, "abc" gives "cba" and "" gives "". A null
        /// argument throws NullReferenceException when Length is read.
        /// </summary>
        public string Reverse(string Original)
        {
            string Reversed = "";
            for (int i = Original.Length - 1; i >= 0; i--)
            {
                Reversed = Reversed + Original.Substring(i, 1);
            }
            return Reversed;
        }
    }
}
