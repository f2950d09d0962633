/*
 * Reads tax retentions from a dynamically typed CFDI, picks the XSLT for a 3.3 or 4.0 comprobante
 * to build its original string, and fits a tax amount to the tolerance range set by its base and
 * rate. It also holds static state shared by the rest of the partial class: the current CFDI
 * version, a logger, the last error message and caches for SAT postal-code, municipality, state,
 * locality and neighborhood catalogs, all starting null. For Carta Porte 2.0 it recomputes
 * distance, weight and goods-count totals and infers the transport key. For Carta Porte 3.0 it
 * builds an identifier.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using Newtonsoft.Json.Linq;
using RalnoNex.SAT.v33;
using System.Linq;
using NLog;
using Microsoft.Win32;
using System.Net.Http;
using System.Net.Http.Headers;
using Microsoft.SqlServer.Server;
using System.Data.SqlClient;
using MailKit;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;
using RalnoNex.SAT.v40;
using System.Xml.Xsl;
using System.Security.Cryptography.X509Certificates;
using System;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using System.Security.AccessControl;
using System.Data;
using System.Runtime.InteropServices;
using Microsoft.SqlServer.Management.Smo;
using System.Reflection;
using System.Security.Principal;
#nullable disable
namespace RalnoNex.Clases.Sistema
{
    public static partial class ComprobanteManager
    {
        /// <summary>
        /// Adds up the Importe of each retention whose Impuesto equals tipoImpuesto and returns the
        /// sum negated. For example, matching retentions of 10 and 5 give -15, and a null Impuestos
        /// or Retenciones gives 0. Retenciones has to be an object array at run time because of the
        /// cast.
        /// </summary>
        public static decimal ObtenerTotalRetenciones(dynamic comprobante, global::RalnoNex.SAT.v33.c_Impuesto tipoImpuesto)
        {
            decimal result = 0m;
            if (comprobante.Impuestos != null && comprobante.Impuestos.Retenciones != null && ((object[])comprobante.Impuestos.Retenciones).Count() > 0)
            {
                foreach (dynamic item in (object[])comprobante.Impuestos.Retenciones)
                {
                    if (item.Impuesto == tipoImpuesto)
                    {
                        result += item.Importe;
                    }
                }
            }

            return result * -1;
        }

        /// <summary>
        /// The version is found by a plain substring search, and 3.3 is tested before 4.0. Any
        /// other version, or none, throws. The chosen XSLT path is passed to the two-argument
        /// overload.
        /// </summary>
        public static string GenerarCadenaOriginalCadenaXML(string xmlTimbrado)
        {
            string rutaXslt = string.Empty;
            if (xmlTimbrado.Contains("Version=\"3.3\""))
            {
                // The XSLT is looked up in a SAT folder under the directory of the running
                // assembly, and the path is built with backslashes.
                rutaXslt = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\SAT\\v33\\cadenaoriginal_3_3.xslt";
            }
            else
            {
                if (!xmlTimbrado.Contains("Version=\"4.0\""))
                {
                    throw new Exception("Versión de comprobante no soportado o no especificado (generar cadena original xml)");
                }

                rutaXslt = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\SAT\\v40\\cadenaoriginal.xslt";
            }

            return GenerarCadenaOriginalCadenaXML(xmlTimbrado, rutaXslt);
        }

        /// <summary>
        /// The amount goes through TruncarSAT and is formatted with exactly numDecimales digits. It
        /// is then checked against the range (base ± half a unit in the base's last decimal) ×
        /// rate, with 1e-12 taken off the upper end. For example, base 100.00 with 2 decimals and
        /// rate 0.16 gives limits 15.9992 and 16.0008, so 16.00 is kept.
        /// </summary>
        public static string ValidarLimitesTruncarYFormatearStringSAT(this decimal importeDRField, decimal baseField, decimal tasaOCuota, int numDecimales, int numDecimalesBase)
        {
            string result = TruncarSAT(importeDRField, numDecimales).ToString("#0." + new string('0', numDecimales));
            decimal importeTruncado = Convert.ToDecimal(result);
            double baseDouble = (double)baseField;
            int exponent = numDecimalesBase * -1;
            // The limits are computed in double, so they may carry binary rounding before the cast
            // back to decimal.
            decimal limiteInferior = (decimal)((baseDouble - Math.Pow(10.0, exponent) / 2.0) * (double)tasaOCuota);
            decimal limiteSuperior = (decimal)((baseDouble + Math.Pow(10.0, exponent) / 2.0 - Math.Pow(10.0, -12.0)) * (double)tasaOCuota);
            // An amount outside the range, such as 17.00 in the example above, is replaced by the
            // midpoint 16.0000 sent through TruncarSAT and formatted as "16.00".
            if (importeTruncado < limiteInferior || importeTruncado > limiteSuperior)
            {
                result = TruncarSAT((limiteInferior + limiteSuperior) / 2m, numDecimales).ToString("#0." + new string('0', numDecimales));
            }

            return result;
        }

        private static decimal versionCFDIActual = 4.0m;

        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        public static string strLogger = string.Empty;

        public static bool TimbradoDummyLocal = false;

        public static string UltimoMensajeError = null;

        public static string XmlTmp = string.Empty;

        private static List<Tuple<string, string, string, string>> _listaCPsSAT = null;

        private static List<Tuple<string, string, string>> _listaMuniciposSAT = null;

        private static List<Tuple<string, string, string>> _listaEstadosSAT = null;

        private static List<Tuple<string, string, string>> _listaLocalidadesSAT = null;

        private static List<Tuple<string, string, string>> _listaColoniasSAT = null;

        public static class CartaPorte20
        {
            /// <summary>
            /// Changes the given object in place and returns the same instance. TotalDistRec is
            /// always reset and then adds up DistanciaRecorrida of Destino locations only, so
            /// destinations of 120 and 80 give 200. The weight and count totals are reset only when
            /// a Mercancia list exists. The count equals the number of items in that list.
            /// </summary>
            public static global::RalnoNex.SAT.v33.CartaPorte20.CartaPorte ActualizarTotalesCartaPorte(global::RalnoNex.SAT.v33.CartaPorte20.CartaPorte cartaPorte)
            {
                cartaPorte.TotalDistRec = 0m;
                if (cartaPorte.Ubicaciones != null)
                {
                    foreach (global::RalnoNex.SAT.v33.CartaPorte20.CartaPorteUbicacion cartaPorteUbicacion in cartaPorte.Ubicaciones.Where(item => item.TipoUbicacion == global::RalnoNex.SAT.v33.CartaPorte20.CartaPorteUbicacionTipoUbicacion.Destino))
                    {
                        cartaPorte.TotalDistRec += cartaPorteUbicacion.DistanciaRecorrida;
                    }
                }

                if (cartaPorte.Mercancias != null && cartaPorte.Mercancias.Mercancia != null)
                {
                    cartaPorte.Mercancias.PesoBrutoTotal = 0m;
                    cartaPorte.Mercancias.NumTotalMercancias = 0;
                    foreach (global::RalnoNex.SAT.v33.CartaPorte20.CartaPorteMercanciasMercancia cartaPorteMercanciasMercancia in cartaPorte.Mercancias.Mercancia)
                    {
                        cartaPorte.Mercancias.PesoBrutoTotal += cartaPorteMercanciasMercancia.PesoEnKg;
                        cartaPorte.Mercancias.NumTotalMercancias++;
                    }
                }

                return cartaPorte;
            }

            /// <summary>
            /// The checks follow a fixed order, so Autotransporte wins when more than one transport
            /// is set. Item05 is returned when Mercancias has none of the four, and Item01 when
            /// Mercancias itself is null.
            /// </summary>
            public static global::RalnoNex.SAT.v33.CartaPorte20.c_CveTransporte TipoViaAplica(global::RalnoNex.SAT.v33.CartaPorte20.CartaPorte cartaPorte)
            {
                if (cartaPorte.Mercancias != null)
                {
                    if (cartaPorte.Mercancias.Autotransporte != null)
                    {
                        return global::RalnoNex.SAT.v33.CartaPorte20.c_CveTransporte.Item01;
                    }

                    if (cartaPorte.Mercancias.TransporteMaritimo != null)
                    {
                        return global::RalnoNex.SAT.v33.CartaPorte20.c_CveTransporte.Item02;
                    }

                    if (cartaPorte.Mercancias.TransporteAereo != null)
                    {
                        return global::RalnoNex.SAT.v33.CartaPorte20.c_CveTransporte.Item03;
                    }

                    if (cartaPorte.Mercancias.TransporteFerroviario != null)
                    {
                        return global::RalnoNex.SAT.v33.CartaPorte20.c_CveTransporte.Item04;
                    }

                    return global::RalnoNex.SAT.v33.CartaPorte20.c_CveTransporte.Item05;
                }

                return global::RalnoNex.SAT.v33.CartaPorte20.c_CveTransporte.Item01;
            }
        }

        public static partial class CartaPorte30
        {
            /// <summary>
            /// A GUID string has 36 characters. Dropping its first three and adding "CCC" keeps the
            /// length at 36, with the hex letters in uppercase.
            /// </summary>
            public static string GenerarIdCCP()
            {
                return "CCC" + Guid.NewGuid().ToString().Substring(3).ToUpper();
            }
        }
    }
}
