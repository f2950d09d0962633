/*
 * Sends a comprobante by email and records the delivery on it. The code first builds the
 * attachment list: an optional PDF taken from a given path, and an optional XML written from
 * XmlTimbrado into a temporary file. It then takes the sender name from the comprobante's Emisor
 * or, failing that, from objetoEmpresa. The mail settings come from the parameter or from the
 * current SesionManager session, and the message goes out through
 * CorreoHelper.EnviarCorreoMailKit. A successful send marks the comprobante as emailed.
 */
using RalnoNex.Enums;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;

namespace RalnoNex.Clases.Sistema
{
    public static partial class ComprobanteManager
    {
        // Parámetros "opcionales" al final de la función corresponden a Cancelación Comprobantes
        public static bool EnviarPorCorreo(dynamic comprobante, List<string> correosPara, List<string> correosCopia, string asunto, string mensaje, bool incluirXML, string rutaArchivoPDF = null, string nombreArchivoPDFParam = null, dynamic objetoEmpresa = null,
            // Evitar hacer un obtener configuración correo a cada rato, hay que obtenerla de forma externa y pasarla a esta función
            ConfiguracionCorreo configuracionCorreo = null)
        {
            // Each tuple pairs the file's path on disk with the name the recipient sees for that
            // attachment.
            List<Tuple<string, string>> archivosAdjuntos = new List<Tuple<string, string>>();
            #region SelecAttach
            if (!string.IsNullOrEmpty(rutaArchivoPDF))
            {
                // A custom name wins; otherwise the name is built as Type_Serie-Folio_Date. For
                // example, Serie "A", Folio 15 and date 3 May 2024 give "X_A-15_03-05-2024.pdf",
                // where X is the type description. With a null or empty Serie, both the serie and
                // the dash drop out, giving "X_15_03-05-2024.pdf".
                string nombreArchivoPDF = !string.IsNullOrEmpty(nombreArchivoPDFParam) ? $"{nombreArchivoPDFParam}.pdf"
                    : string.Format("{0}_{1}{4}{2}_{3}.pdf", UtileriasCore.DescripcionEnum(comprobante.TipoDocumento), //Tipo
                                                         comprobante.Serie ?? "",  //Serie
                                                         comprobante.Folio, //Folio
                                                         comprobante.Fecha.ToString("dd-MM-yyyy"),  //Fecha
                                                         !string.IsNullOrEmpty(comprobante.Serie) ? "-" : ""); //Separador
                archivosAdjuntos.Add(new Tuple<string, string>(rutaArchivoPDF, nombreArchivoPDF));
            }
            if (incluirXML)
            {
                // The XML uses the same naming rule as the PDF, so a custom PDF name also names
                // the XML.
                string nombreArchivoXML = !string.IsNullOrEmpty(nombreArchivoPDFParam) ? $"{nombreArchivoPDFParam}.xml"
                        : string.Format("{0}_{1}{4}{2}_{3}.xml", UtileriasCore.DescripcionEnum(comprobante.TipoDocumento), //Tipo
                                                               comprobante.Serie ?? "",  //Serie
                                                               comprobante.Folio, //Folio
                                                               comprobante.Fecha.ToString("dd-MM-yyyy"), //Fecha
                                                               !string.IsNullOrEmpty(comprobante.Serie) ? "-" : ""); //Separador
                // The XML is written under the Temporal folder of the current path, which must
                // already exist. A file with the same name is overwritten.
                string rutaArchivoXML = $@"{Utilerias.ObtenerRutaActual()}\Temporal\{nombreArchivoXML}";
                byte[] byteXML = Encoding.UTF8.GetBytes(comprobante.XmlTimbrado);
                File.WriteAllBytes(rutaArchivoXML, byteXML);
                archivosAdjuntos.Add(new Tuple<string, string>(rutaArchivoXML, nombreArchivoXML));
            }
            #endregion

            string nombreRemitente = string.Empty;
            // Comprobantes without an Emisor property need objetoEmpresa. If objetoEmpresa is
            // null, the dynamic member access throws at run time.
            if (ExistePropiedad(comprobante, "Emisor"))
            {
                nombreRemitente = comprobante.Emisor.Nombre;//Configuraciones de datos del emisor del CFDI

                // 20-NOV-2019: Añadir Logo de la empresa si la propiedad Logo contiene información
                if (comprobante.Emisor.Logo != null)
                {
                    MemoryStream ms = new MemoryStream(comprobante.Emisor.Logo);
                }
            }
            else
            {
                nombreRemitente = objetoEmpresa.Nombre; // Solucion porque CCE
                // 20-NOV-2019: Añadir Logo de la empresa si la propiedad Logo contiene información
                if (objetoEmpresa.Logo != null)
                {
                    MemoryStream ms = new MemoryStream(objetoEmpresa.Logo);
                }
            }

            bool seEnvio = false;

            // With no configuration passed in, one is built from the session's email values. The
            // SSL flag maps to either SSL or Ninguno.
            if (configuracionCorreo == null)
            {
                configuracionCorreo = new ConfiguracionCorreo
                {
                    Correo = SesionManager.EmailCorreo,
                    Usuario = SesionManager.EmailUsuario,
                    Contrasenia = SesionManager.EmailContrasenia,
                    ServidorSMTP = SesionManager.EmailServidorSMTP,
                    TipoSeguridad = SesionManager.EmailSSL ? TipoSeguridadCorreo.SSL : TipoSeguridadCorreo.Ninguno,
                    Puerto = SesionManager.EmailPuerto,
                    EmailIdModoAtachImagenes = (ModoAtachImagenesCorreo)(int)SesionManager.EmailIdModoAtachImagenes
                };
            }

            #region BorrarAntesDePasarAPROD
            // SOLO PARA EFECTOS DE DEBUGGING
            if (System.Diagnostics.Debugger.IsAttached)
            {
                System.Diagnostics.Debugger.Break();
                configuracionCorreo = CorreoHelper.ObtenerConfigCorreoSistemaRENDALOR();
            }
            #endregion

            // The result of this call alone decides the return value. The attachment list may be
            // empty if neither the PDF nor the XML was requested.
            seEnvio = CorreoHelper.EnviarCorreoMailKit(correosPara,
                                             correosCopia,
                                             nombreRemitente, asunto, mensaje,
                                             configuracionCorreo,
                                             archivosAdjuntos);
            // The sent flag is updated only after a successful send, and only when it is not
            // already set, so repeated sends skip the update.
            if (seEnvio && !comprobante.CorreoEnviado)
            {
                comprobante.ActualizarCorreoEnviado(true);
            }

            return seEnvio;
        }
    }
}
