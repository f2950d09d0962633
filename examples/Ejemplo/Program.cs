// Ejemplo de uso de la librería RalnoNex, como lo escribe quien la usa: un emisor con un CSD de prueba que se crea
// aquí, un receptor y dos conceptos; arma el CFDI 4.0 con ComprobanteObj, lo sella, lo guarda en la BD del cliente,
// registra al emisor en el PAC, timbra y consulta el estatus en el SAT, y lo envía por correo.
// Uso: Ejemplo <servidorBD> <urlPAC> <servidorSMTP>
//   servidorBD    servidor,puerto de SQL Server (p. ej. 127.0.0.1,14330)    o la variable RALNONEX_SERVIDOR_BD
//   urlPAC        dirección base de los servicios del PAC (http://...)      o la variable RALNONEX_URL_PAC
//   servidorSMTP  servidor:puerto SMTP, sin cifrado (p. ej. 127.0.0.1:2525)  o la variable RALNONEX_SMTP
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using RalnoNex.Clases;
using RalnoNex.Clases.POCOS;
using RalnoNex.Clases.Sistema;
using RalnoNex.Enums;
using RalnoNex.SAT.v33;
using VELDEVAN.Base;
using VELDEVAN.Clases;

namespace Ejemplo
{
    public static class Program
    {
        private const string ContraseniaCSD = "12345678a";
        // Cuenta con el PAC (la de quien timbra); el sustituto del PAC acepta cualquiera
        private const string UsuarioPAC = "facturacion@empresa.example";
        private const string ContraseniaPAC = "CONTRASENIA_PAC_PLACEHOLDER";

        public static int Main(string[] args)
        {
            string servidorBD = Argumento(args, 0, "RALNONEX_SERVIDOR_BD");
            string urlPAC = Argumento(args, 1, "RALNONEX_URL_PAC");
            string servidorSMTP = Argumento(args, 2, "RALNONEX_SMTP");
            if (servidorBD == null || urlPAC == null || servidorSMTP == null)
            {
                Console.Error.WriteLine("Uso: Ejemplo <servidorBD> <urlPAC> <servidorSMTP>   (o RALNONEX_SERVIDOR_BD, RALNONEX_URL_PAC, RALNONEX_SMTP)");
                return 2;
            }

            #region Sesión
            // RALNONEX_SERVIDOR_BD apunta la cadena del servidor de la librería (ConstantesDAO); la BD del cliente es la
            // misma cadena con su catálogo.
            Environment.SetEnvironmentVariable("RALNONEX_SERVIDOR_BD", servidorBD);
            string cadenaServidor = ConstantesDAO.CandenaConexionRENDALORServidor;
            string cadenaCliente = new SqlConnectionStringBuilder(cadenaServidor) { InitialCatalog = "RENDALOR" }.ConnectionString;
            SesionManager.EstablecerConfiguracionBasicaApp(false, Entorno.Produccion, cadenaCliente, cadenaServidor);
            SesionManager.Usuario = new Usuario { IdUsuarioServidor = 1 };
            SesionManager.EstablecerPAC(PAC.PACFk10852);
            ComprobanteManager.UrlBasePAC = urlPAC;
            ComprobanteManager.VersionCFDIActual = 4.0m;
            #endregion

            Titulo("1. CFDI 4.0: emisor con CSD de prueba, receptor y dos conceptos");
            var (archivoCER, archivoKEY) = CrearCSDPrueba("EKU9003173C9", "ESCUELA KEMPER URGATE", "30001000000500003416");
            var emisor = new Emisor(c_RegimenFiscal.GeneralDeLeyPersonasMorales, Domicilio("Av. Universidad", "Aguascalientes", "AGU", "20000"))
            {
                RFC = "EKU9003173C9",
                Nombre = "ESCUELA KEMPER URGATE",
                Correo = "facturas@kemper.example",
                ArchivoCER = archivoCER,
                ArchivoKEY = archivoKEY,
                ContraseniaFIEL = ContraseniaCSD,
            };
            var comprobante = new ComprobanteObj(emisor)
            {
                Serie = "A",
                Folio = DateTime.Now.ToString("HHmmss"),
                TipoDeComprobante = c_TipoDeComprobante.I,
                UsoCFDI = c_UsoCFDI.G03,
            };
            comprobante.Receptor.RFC = "URE180429TM6";
            comprobante.Receptor.Nombre = "UNIVERSIDAD ROBOTICA ESPANOLA";
            comprobante.Receptor.RegimenFiscal = c_RegimenFiscal.GeneralDeLeyPersonasMorales;
            comprobante.Receptor.UsoCFDI = c_UsoCFDI.G03;
            comprobante.Receptor.Domicilio = Domicilio("Paseo Tabasco", "Centro", "TAB", "86991");
            comprobante.Receptor.Correos = new List<string> { "compras@robotica.example" };
            comprobante.Conceptos.Add(ConceptoConIVA(2, 150m, "Licencia anual de facturación", "43232600"));
            comprobante.Conceptos.Add(ConceptoConIVA(1, 480.50m, "Instalación en sitio", "81111500"));
            comprobante.ActualizarTotalesEImpuestos();
            Console.WriteLine($"Subtotal {comprobante.Subtotal}, impuestos {comprobante.TotalImpuestos}, total {comprobante.Total}");

            Titulo("2. Sello, XML y cadena original");
            // ComprobanteObj.PrepararTimbrado sella CFDI 4.0 con STFinkok.GenerarSelloFinkok, que corre openssl desde un .bat.
            // En proceso se sella con lo que da la librería: la cadena original de su XSLT, firmada (SHA-256) con la llave
            // del CSD que da ObtenerLlaveCertificado.
            Console.WriteLine("PrepararTimbrado sella CFDI 4.0 con openssl en un .bat, sólo en Windows: aquí se sella en proceso.");
            string xsltCadenaOriginal = Path.Combine(AppContext.BaseDirectory, "SAT", "v40", "cadenaoriginal.xslt");
            comprobante.Certificado = Convert.ToBase64String(archivoCER);
            comprobante.NoCertificado = Encoding.ASCII.GetString(Convert.FromHexString(X509CertificateLoader.LoadCertificate(archivoCER).SerialNumber));
            comprobante.CadenaOriginal = ComprobanteManager.GenerarCadenaOriginalCadenaXML(comprobante.GenerarXML(forzarActualizacion: true), xsltCadenaOriginal);
            using (RSA llave = RSA.Create())
            {
                llave.ImportRSAPrivateKey(Convert.FromBase64String(comprobante.ObtenerLlaveCertificado()), out _);
                comprobante.Sello = Convert.ToBase64String(llave.SignData(Encoding.UTF8.GetBytes(comprobante.CadenaOriginal), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
            }
            string xml = comprobante.GenerarXML(forzarActualizacion: true);
            Console.WriteLine(xml);
            Console.WriteLine("Cadena original: " + comprobante.CadenaOriginal);

            Titulo("3. Guardado en la BD del cliente");
            CrearTablasCliente(cadenaCliente);
            // El emisor y el receptor que ya estén en la BD (de otra corrida) se usan por su Id, sin guardarlos de nuevo
            emisor.Id = Emisor.ObtenerIdPorRFC(emisor.RFC);
            comprobante.Receptor.Id = Receptor.ObtenerIdPorRFC(comprobante.Receptor.RFC);
            int id = comprobante.Guardar(false);
            ComprobanteObj guardado = ComprobanteObj.Buscar(id);
            Console.WriteLine($"Comprobante {id}: {guardado.Serie}-{guardado.Folio}, {guardado.Emisor.RFC} a {guardado.Receptor.RFC}, "
                + $"{guardado.Conceptos.Count} conceptos, total {guardado.Total}, estatus {guardado.EstatusComprobante}");

            Titulo("4. PAC: registro del emisor, timbrado y estatus en el SAT");
            Console.WriteLine("Emisor registrado en el PAC: " + ComprobanteManager.VerificarRegistroCliente(emisor));
            // ComprobanteManager.Timbrar pasa por PrepararTimbrado; el XML ya sellado se timbra como lo hace el servidor
            Console.WriteLine("ComprobanteManager.Timbrar sella antes con openssl (.bat), sólo en Windows: aquí timbra ComprobanteManagerNetX.TimbrarFinkok.");
            RespuestaWSPACBase timbrado = ComprobanteManagerNetX.TimbrarFinkok(Encoding.UTF8.GetBytes(xml), UsuarioPAC, ContraseniaPAC, emisor.RFC);
            if (timbrado.HuboError)
            {
                Console.WriteLine($"El PAC no timbró: {timbrado.NumeroError} {timbrado.Mensaje}");
                return 1;
            }
            // El timbre (TimbreFiscalDigital) y el sello quedan en la BD del cliente
            new RespuestaWSPAC(timbrado).AgregarTimbreFiscal(comprobante, PAC.PACFk10852);
            comprobante.XmlTimbrado = timbrado.XmlComprobante;
            ComprobanteObj.ActualizarEstatusComprobante(id, EstatusComprobante.Timbrado);
            guardado = ComprobanteObj.Buscar(id);
            Console.WriteLine($"Timbrado: UUID {guardado.ObtenerUUID()}, estatus en la BD {guardado.EstatusComprobante}");
            RespuestaWSPAC estatus = ComprobanteManager.ObtenerEstatusSAT(comprobante.XmlTimbrado);
            Console.WriteLine(estatus.HuboError ? $"Estatus SAT: error {estatus.NumeroError} {estatus.Mensaje}" : $"Estatus SAT: {estatus.Estado}, {estatus.EsCancelable}");

            Titulo("5. Envío por correo");
            string[] smtp = servidorSMTP.Split(':');
            var configuracionCorreo = new ConfiguracionCorreo
            {
                Correo = emisor.Correo,
                Usuario = "facturas",
                Contrasenia = "CONTRASENIA_CORREO_PLACEHOLDER",
                ServidorSMTP = smtp[0],
                Puerto = int.Parse(smtp[1]),
                TipoSeguridad = TipoSeguridadCorreo.Ninguno,
            };
            bool enviado = ComprobanteManager.EnviarPorCorreo(comprobante, comprobante.Receptor.Correos, null, $"Factura {comprobante.Serie}-{comprobante.Folio}",
                "<p>Le enviamos su factura.</p>", true, configuracionCorreo: configuracionCorreo);
            Console.WriteLine(enviado ? $"Correo enviado a {string.Join(", ", comprobante.Receptor.Correos)}; marcado como enviado en la BD: {ComprobanteObj.Buscar(id).CorreoEnviado}"
                : "No se envió el correo: " + CorreoHelper.UltimoError);
            return enviado ? 0 : 1;
        }

        private static string Argumento(string[] args, int posicion, string variable)
        {
            return args.Length > posicion ? args[posicion] : Environment.GetEnvironmentVariable(variable);
        }

        private static void Titulo(string texto)
        {
            Console.WriteLine();
            Console.WriteLine("== " + texto);
        }

        private static Ubicacion Domicilio(string calle, string municipio, string estado, string codigoPostal)
        {
            return new Ubicacion(true) { Calle = calle, NoExterior = "100", Colonia = "Centro", Municipio = municipio, Estado = estado, Pais = "MEX", CodigoPostal = codigoPostal };
        }

        private static Concepto ConceptoConIVA(decimal cantidad, decimal valorUnitario, string descripcion, string claveProdServ)
        {
            var concepto = new Concepto(cantidad, "Servicio", descripcion, 0, valorUnitario) { ClaveProdServ = claveProdServ, ClaveUnidad = "E48" };
            concepto.TasasImpuesto.Add(Tuple.Create(TipoImpuesto.IVA, 16m, 0m));
            return concepto;
        }

        /// <summary>
        /// CSD de prueba hecho como los del SAT: RSA 2048, el RFC en x500UniqueIdentifier (2.5.4.45), el número de
        /// certificado en el número de serie (sus dígitos en ASCII); .cer en DER y .key PKCS#8 cifrado.
        /// </summary>
        private static (byte[] Cer, byte[] Key) CrearCSDPrueba(string rfc, string nombre, string noCertificado)
        {
            using (RSA rsa = RSA.Create(2048))
            {
                var sujeto = new X500DistinguishedNameBuilder();
                sujeto.AddCommonName(nombre);
                sujeto.AddOrganizationName(nombre);
                sujeto.Add("2.5.4.45", rfc + " / XAXX010101000");
                sujeto.AddOrganizationalUnitName("Matriz");
                X500DistinguishedName nombreX500 = sujeto.Build();
                var solicitud = new CertificateRequest(nombreX500, rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                using (X509Certificate2 certificado = solicitud.Create(nombreX500, X509SignatureGenerator.CreateForRSA(rsa, RSASignaturePadding.Pkcs1),
                    DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(4), Encoding.ASCII.GetBytes(noCertificado)))
                {
                    return (certificado.Export(X509ContentType.Cert),
                        rsa.ExportEncryptedPkcs8PrivateKey(ContraseniaCSD, new PbeParameters(PbeEncryptionAlgorithm.Aes256Cbc, HashAlgorithmName.SHA256, 2048)));
                }
            }
        }

        /// <summary>
        /// Las tablas de la BD del cliente que falten, con lo que trae la librería: las clases de DAO/Tablas
        /// (Tabla.ObtenerCreateTable) y Scripts/RENDALOR.sql.
        /// </summary>
        private static void CrearTablasCliente(string cadenaCliente)
        {
            var tablas = typeof(Tabla).Assembly.GetTypes().Where(tipo => tipo.IsSubclassOf(typeof(Tabla)) && !tipo.IsAbstract
                && (tipo.Namespace == "RalnoNex.DAO.Tablas.SEFEL" || tipo.Namespace == "RalnoNex.DAO.Tablas.RENDALOR") && tipo.GetConstructor(Type.EmptyTypes) != null);
            foreach (Type tabla in tablas)
                ScriptServidorManager.Ejecutar(((Tabla)Activator.CreateInstance(tabla)).ObtenerCreateTable(false, true), BaseDeDatos.RENDALOR);
            ScriptServidorManager.ExecuteSqlScript(new SqlConnection(cadenaCliente), File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Scripts", "RENDALOR.sql")));
        }
    }
}
