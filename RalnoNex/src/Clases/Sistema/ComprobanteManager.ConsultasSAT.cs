/*
 * Routes SAT status and cancellation queries to a service chosen by PAC, resolves postal codes and
 * colonia names against SAT catalogs, writes backup files, keeps the SAT stylesheet folders in
 * place, and reads the fiscal stamp out of a complemento. The three query methods share one
 * pattern: choose the PAC, request credentials through ValidarOperacionPAC, build the matching
 * IServicioTimbradoCancelado and forward one call to it. The catalog methods fill static list
 * fields on first use. ObtenerDomicilioPorCodigoPostal and BuscarColonia then filter those cached
 * lists, so they depend on whatever those fields hold.
 */
using RalnoNex.Clases.POCOS;
using RalnoNex.Enums;
using RalnoNex.Interfaces;
using RalnoNex.SAT.v33;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using c33 = RalnoNex.SAT.v33.ComercioExterior11;


namespace RalnoNex.Clases.Sistema
{
    public static partial class ComprobanteManager
    {
        /// <summary>
        /// Uses the session's PAC unless pacEspecifico is given. In that case the int is cast to
        /// PAC without a range check. One of six services is built, and its answer for the stamped
        /// XML is returned unchanged.
        /// </summary>
        public static RespuestaWSPAC ObtenerEstatusSAT(string xmlTimbrado, int? pacEspecifico = null)
        {
            PAC pacSel = SesionManager.PACSeleccionado;
            if(pacEspecifico != null)
            {
                pacSel = (PAC)pacEspecifico.Value;
            }
            // Credentials are requested before the switch, using an otherwise empty ComprobanteObj
            // whose Id is int.MinValue, with pacEspecifico passed on so the lookup gets the same
            // override that picks the service. If this call throws, that exception reaches the
            // caller before any PAC check.
            var credencialPAC = ValidarOperacionPAC(new ComprobanteObj(null) { Id = int.MinValue}, false, pacEspecifico);
            IServicioTimbradoCancelado servicio;

            switch (pacSel)
            {
                case PAC.FacturaModerna:
                    servicio = new PACS.STFacturacionModerna(credencialPAC);
                    break;
                case PAC.FacturasElectronicasMexico:
                    servicio = new PACS.STFacturasElectronicasMexico(credencialPAC);
                    break;
                case PAC.FacturadorElectronico:
                    servicio = new PACS.STFacturadorElectronico(credencialPAC);
                    break;
                case PAC.Certifac:
                    servicio = new PACS.STCertifac(credencialPAC);
                    break;
                case PAC.Interscape:
                    servicio = new PACS.STInterscape(credencialPAC);
                    break;
                case PAC.PACFk10852:
                    servicio = new PACS.STFinkok(credencialPAC);
                    break;
                // Any PAC value outside the six cases lands here, including an int override that
                // matches no enum member; it logs a warning and throws a plain Exception.
                default:
                    log.Warn(string.Format("El PAC seleccionado '{0}' no tiene implementado el proceso de ObtenerEstatusSAT", UtileriasCore.DescripcionEnum(SesionManager.PACSeleccionado)));
                    throw new Exception(string.Format("El PAC seleccionado '{0}' no tiene implementado el proceso de ObtenerEstatusSAT", UtileriasCore.DescripcionEnum(SesionManager.PACSeleccionado)));
            }


           return servicio.ObtenerEstatusSAT(xmlTimbrado);
        }

        /// <summary>
        /// Same selection as the status query, but passes rfcReceptor to the service's query for
        /// pending cancellation requests and returns its list as is.
        /// </summary>
        public static List<string> ObtenerSolicitudesCancelacionSAT(string rfcReceptor, int? pacEspecifico = null)
        {
            PAC pacSel = SesionManager.PACSeleccionado;
            if (pacEspecifico != null)
            {
                pacSel = (PAC)pacEspecifico.Value;
            }
            var credencialPAC = ValidarOperacionPAC(new ComprobanteObj(null) { Id = int.MinValue }, false, pacEspecifico);
            IServicioTimbradoCancelado servicio;

            switch (pacSel)
            {
                case PAC.FacturaModerna:
                    servicio = new PACS.STFacturacionModerna(credencialPAC);
                    break;
                case PAC.FacturasElectronicasMexico:
                    servicio = new PACS.STFacturasElectronicasMexico(credencialPAC);
                    break;
                case PAC.FacturadorElectronico:
                    servicio = new PACS.STFacturadorElectronico(credencialPAC);
                    break;
                case PAC.Certifac:
                    servicio = new PACS.STCertifac(credencialPAC);
                    break;
                case PAC.Interscape:
                    servicio = new PACS.STInterscape(credencialPAC);
                    break;
                case PAC.PACFk10852:
                    servicio = new PACS.STFinkok(credencialPAC);
                    break;
                // An unsupported PAC throws here as in the status query, with this method's name
                // in the message.
                default:
                    log.Warn(string.Format("El PAC seleccionado '{0}' no tiene implementado el proceso de ObtenerSolicitudesCancelacionSAT", UtileriasCore.DescripcionEnum(SesionManager.PACSeleccionado)));
                    throw new Exception(string.Format("El PAC seleccionado '{0}' no tiene implementado el proceso de ObtenerSolicitudesCancelacionSAT", UtileriasCore.DescripcionEnum(SesionManager.PACSeleccionado)));
            }

            return servicio.ObtenerSolicitudesCancelacionSAT(rfcReceptor);
        }

        /// <summary>
        /// Same dispatch again; the tuple of a string and two UUIDEmisorReceptor lists comes
        /// straight from the chosen service for the given rfcReceptor and uuid.
        /// </summary>
        public static Tuple<string, List<UUIDEmisorReceptor>, List<UUIDEmisorReceptor>>  ObtenerUUIDsRelacionadosCFDISAT(string rfcReceptor, string uuid, int? pacEspecifico = null)
        {
            PAC pacSel = SesionManager.PACSeleccionado;
            if (pacEspecifico != null)
            {
                pacSel = (PAC)pacEspecifico.Value;
            }
            var credencialPAC = ValidarOperacionPAC(new ComprobanteObj(null) { Id = int.MinValue }, false, pacEspecifico);
            IServicioTimbradoCancelado servicio;

            switch (pacSel)
            {
                case PAC.FacturaModerna:
                    servicio = new PACS.STFacturacionModerna(credencialPAC);
                    break;
                case PAC.FacturasElectronicasMexico:
                    servicio = new PACS.STFacturasElectronicasMexico(credencialPAC);
                    break;
                case PAC.FacturadorElectronico:
                    servicio = new PACS.STFacturadorElectronico(credencialPAC);
                    break;
                case PAC.Certifac:
                    servicio = new PACS.STCertifac(credencialPAC);
                    break;
                case PAC.Interscape:
                    servicio = new PACS.STInterscape(credencialPAC);
                    break;
                case PAC.PACFk10852:
                    servicio = new PACS.STFinkok(credencialPAC);
                    break;
                default:
                    log.Warn(string.Format("El PAC seleccionado '{0}' no tiene implementado el proceso de ObtenerUUIDsRelacionadosCFDISAT", UtileriasCore.DescripcionEnum(SesionManager.PACSeleccionado)));
                    throw new Exception(string.Format("El PAC seleccionado '{0}' no tiene implementado el proceso de ObtenerUUIDsRelacionadosCFDISAT", UtileriasCore.DescripcionEnum(SesionManager.PACSeleccionado)));
            }

            return servicio.ObtenerUUIDsRelacionadosCFDISAT(rfcReceptor, uuid);
        }

        /// <summary>
        /// Checks the runtime type of obj through reflection, so the answer depends on the object
        /// passed in, not on a declared type. Type.GetProperty(string) matches public properties by
        /// exact, case-sensitive name. A null obj fails at the GetType call instead of returning
        /// false.
        /// </summary>
        public static bool ExistePropiedad(dynamic obj, string nombrePropiedad)
        {
            return obj.GetType().GetProperty(nombrePropiedad) != null;
        }

        /// <summary>
        /// Saves the stamped XML as tipoDocumento_UsrN_serie-folio.xml in an XMLComprobantes
        /// folder, creating the folder when absent. For example, tipoDocumento "Factura", user 5,
        /// serie "A" and folio "120" give Factura_Usr5_A-120.xml, and a null serie gives
        /// Factura_Usr5_-120.xml. A file with the same name is overwritten.
        /// </summary>
        public static void RespaldarXmlTimbre(int idComprobante, string serie, string folio, string tipoDocumento, string xmlTimbrado)
        {
            string rutaRespaldo = Utilerias.ObtenerRutaActual() + "\\XMLComprobantes";

            // In web mode the folder sits under RutaRootServidor instead of the current path.
            if (SesionManager.EsWeb)
            {
                rutaRespaldo = RutaRootServidor + "\\XMLComprobantes";
            }

            if (!System.IO.Directory.Exists(rutaRespaldo))
            {
                System.IO.Directory.CreateDirectory(rutaRespaldo);
            }
            var rutaCompletaXML = rutaRespaldo + string.Format("\\{2}_Usr{3}_{0}-{1}.xml", serie ?? "", folio, tipoDocumento, SesionManagerBase.Usuario.IdUsuarioServidor);
            // XMLUltimoTimbrado is set before the write, so it holds this XML even when writing
            // the file throws.
            XMLUltimoTimbrado = xmlTimbrado;
            System.IO.File.WriteAllText(rutaCompletaXML, xmlTimbrado);
        }

        #region Catalogos SAT
        /// <summary>
        /// Resolves a colonia name within one postal code to its c_Colonia member. Returns the
        /// enum's zero value when the postal code has no catalog rows.
        /// </summary>
        public static async Task<c33.c_Colonia> BuscarColonia(string colonia, c_CodigoPostal codigoPostal)
        {
            c33.c_Colonia coloniaEnc = 0;

            Tuple<string, string, string> colItemEnc = null;
            // A null name becomes empty. Every catalog name contains the empty string, so every
            // row of the postal code matches and the last one is chosen.
            colonia = colonia ?? "";
            // This catalog field is shared with ListaColoniasSAT and is loaded only while it is
            // null.
            if (_listaColoniasSAT == null)
            {
                _listaColoniasSAT = await Utilerias.SAT.ObtenerClavesColoniasSAT();
            }

            // The catalog's postal code is the key ("37160"), which is the member's XmlEnum value, not its name.
            var enc = _listaColoniasSAT.Where(item => item.Item2.Equals(Utilerias.GetXmlEnumAttributeValueFromEnum(codigoPostal))).ToList();
            // A row matches when its name equals the input, or when either name contains the
            // other; the contains checks ignore case. Later matches overwrite earlier ones: with
            // rows "Centro" then "Centro Norte" and input "centro", both match and "Centro Norte"
            // is kept.
            foreach (var item in enc)
            {
                if(item.Item3.Equals(colonia.ToLower()) || item.Item3.ToLower().Contains(colonia.ToLower()) || colonia.ToLower().Contains(item.Item3.ToLower()))
                {
                    colItemEnc = item;
                }
            }
            // With no name match the first row of the postal code is used, so a known postal code
            // still returns a key from its own rows.
            if(colItemEnc == null && enc.Count > 0)
            {
                colItemEnc = enc.First();
            }

            if (colItemEnc != null)
            {
                // Item1 holds the colonia key; if TryParse fails, coloniaEnc becomes the enum's
                // zero value, the same as when nothing was found.
                Enum.TryParse<c33.c_Colonia>(colItemEnc.Item1, out coloniaEnc);
            }

            return coloniaEnc;
        }

        /// <summary>
        /// Each Lista…SAT method fills its static field from Utilerias.SAT on the first call and
        /// afterwards returns the same list object while the field is non-null. Callers share that
        /// list, so changing it changes what later lookups see.
        /// </summary>
        public static async Task<List<Tuple<string, string, string, string>>> ListaCPsSAT()
        {
            if (_listaCPsSAT == null)
            {
                _listaCPsSAT = await Utilerias.SAT.ObtenerClavesCodigoPostalSAT();
            }
            return _listaCPsSAT;
        }

        /// <summary>
        /// Municipio rows as used below: Item1 is the municipio key and Item2 the state key.
        /// </summary>
        public static async Task<List<Tuple<string, string, string>>> ListaMuniciposSAT()
        {
            if (_listaMuniciposSAT == null)
            {
                _listaMuniciposSAT = await Utilerias.SAT.ObtenerClavesMunicipiosSAT();
            }
            return _listaMuniciposSAT;
        }

        /// <summary>
        /// State rows as used below: Item1 is the state key and Item2 is parsed as the country.
        /// </summary>
        public static async Task<List<Tuple<string, string, string>>> ListaEstadosSAT()
        {
            if (_listaEstadosSAT == null)
            {
                _listaEstadosSAT = await Utilerias.SAT.ObtenerClavesEstadosSAT();
            }
            return _listaEstadosSAT;
        }

        /// <summary>
        /// Localidad rows as used below: Item1 is the localidad key and Item2 the state key.
        /// </summary>
        public static async Task<List<Tuple<string, string, string>>> ListaLocalidadesSAT()
        {
            if (_listaLocalidadesSAT == null)
            {
                _listaLocalidadesSAT = await Utilerias.SAT.ObtenerClavesLocalidadesSAT();
            }
            return _listaLocalidadesSAT;
        }

        /// <summary>
        /// Returns the same cached list that BuscarColonia filters, with the colonia key in Item1,
        /// postal code in Item2 and name in Item3.
        /// </summary>
        public static async Task<List<Tuple<string, string, string>>> ListaColoniasSAT()
        {
            if (_listaColoniasSAT == null)
            {
                _listaColoniasSAT = await Utilerias.SAT.ObtenerClavesColoniasSAT();
            }
            return _listaColoniasSAT;
        }
        /// <summary>
        /// Chains the cached catalogs: the postal code row gives the state key in Item2, the
        /// municipio key in Item3 and the localidad key in Item4, and each key is then looked up in
        /// its own list. Returns null when no row has the postal code, compared without case; a
        /// null codigoPostal throws at ToLower.
        /// </summary>
        public static async Task<Tuple<c_CodigoPostal, c_Pais, c_Estado, c33.c_Municipio, string>> ObtenerDomicilioPorCodigoPostal(string codigoPostal)
        {
            Tuple<c_CodigoPostal, c_Pais, c_Estado, c33.c_Municipio, string> resultado = null;

            var listaCps = await ListaCPsSAT();

            var cpEnc = listaCps.Where(item => item.Item1.ToLower().Equals(codigoPostal.ToLower())).FirstOrDefault();
            if (cpEnc != null)
            {
                // Each preset stays in the result when its lookup finds no row. A row whose key
                // TryParse rejects leaves the enum's zero value instead, because TryParse
                // overwrites its out argument on failure.
                c_CodigoPostal cp = c_CodigoPostal.Item00000;
                c_Estado est = c_Estado.AGU;
                c33.c_Municipio mun = c33.c_Municipio.Item001;
                c33.c_Localidad loc = c33.c_Localidad.Item01;
                string locString = "";
                c_Pais pais = c_Pais.MEX;

                Enum.TryParse(cpEnc.Item1, out cp);

                var listaEstados = await ListaEstadosSAT();
                // The state row's Item1 becomes the state and its Item2 the country, so both keep
                // their presets when the state key is not in the catalog.
                var estadoEnc = listaEstados.Where(item => item.Item1.ToLower().Equals(cpEnc.Item2.ToLower())).FirstOrDefault();
                if (estadoEnc != null)
                {
                    Enum.TryParse(estadoEnc.Item1, out est);
                    Enum.TryParse(estadoEnc.Item2, out pais);
                }

                var listaMunicipios = await ListaMuniciposSAT();
                // Municipio and localidad rows are matched on their own key and the postal code's
                // state key together, so a key listed under several states resolves to the row of
                // this state.
                var muniEnc = listaMunicipios.Where(item => item.Item1.ToLower().Equals(cpEnc.Item3.ToLower()) && item.Item2.ToLower().Equals(cpEnc.Item2.ToLower())).FirstOrDefault();
                if (muniEnc != null)
                {
                    Enum.TryParse(muniEnc.Item1, out mun);
                }

                var listaLocalidades = await ListaLocalidadesSAT();
                var locaEnc = listaLocalidades.Where(item => item.Item1.ToLower().Equals(cpEnc.Item4.ToLower()) && item.Item2.ToLower().Equals(cpEnc.Item2.ToLower())).FirstOrDefault();
                // Both branches give the XmlEnum text of loc; with no matching row that is the
                // text of the preset Item01.
                if (locaEnc != null)
                {
                    Enum.TryParse(locaEnc.Item1, out loc);
                    locString = Utilerias.GetXmlEnumAttributeValueFromEnum<c33.c_Localidad>(loc);
                }
                else
                {
                    locString = Utilerias.GetXmlEnumAttributeValueFromEnum<c33.c_Localidad>(loc);
                }

                // Order is postal code, country, state, municipio, localidad text; the parsed
                // c_Localidad itself is not returned.
                resultado = new Tuple<c_CodigoPostal, c_Pais, c_Estado, c33.c_Municipio, string>(cp, pais, est, mun, locString);
            }

            return resultado;
        }
        #endregion

        /// <summary>
        /// Finds the reason by exact key in ObtenerMotivosCancela and returns the text "code -
        /// description" typed as object. An unknown code makes First throw
        /// InvalidOperationException.
        /// </summary>
        public static object ObtenerMotivoCancelacionPorCodigo(string codigoMotivoCancelacion)
        {
            var itemEncontrado = ObtenerMotivosCancela().Where(item => item.Key == codigoMotivoCancelacion).First();
            return codigoMotivoCancelacion + " - " + itemEncontrado.Value;
        }

        /// <summary>
        /// Writes the PAC's cancellation message to
        /// ComprobanteCancelación_tipoDocumento_UsrN_serie-folio.xml under the current path's
        /// XMLComprobantes folder, creating the folder when absent and overwriting any existing
        /// file. Unlike RespaldarXmlTimbre it has no web branch.
        /// </summary>
        public static void RespaldarCancelacion(int idComprobante, string serie, string folio, string tipoDocumento, string mensajePAC, DateTime dateTime)
        {
            string rutaRespaldo = Utilerias.ObtenerRutaActual() + "\\XMLComprobantes";

            if (!System.IO.Directory.Exists(rutaRespaldo))
            {
                System.IO.Directory.CreateDirectory(rutaRespaldo);
            }
            System.IO.File.WriteAllText(rutaRespaldo + string.Format("\\ComprobanteCancelación_{2}_Usr{3}_{0}-{1}.xml", serie ?? "", folio, tipoDocumento, SesionManager.Usuario.IdUsuarioServidor), mensajePAC);
        }

        /// <summary>
        /// Returns whatever ComprobanteObj.ActualizarEstatusComprobante reports for this id and
        /// status.
        /// </summary>
        public static bool CambiarCondicion(int idComprobante, EstatusComprobante estatusComprobante)
        {
            return ComprobanteObj.ActualizarEstatusComprobante(idComprobante, estatusComprobante);
        }

        /// <summary>
        /// Restores the SAT stylesheet folders from the application's SAT folder whenever marker
        /// files are missing. Each block has its own try with an empty catch, so a failure skips
        /// only the rest of its block and no file error reaches the caller. Later blocks use
        /// whatever value of rutaSEFELSAT the first block left.
        /// </summary>
        public static void VerificarCarpetaSEFELSAT(string carpetaServidorWeb = "")
        {
            string rutaSEFELSAT = "C:\\SEFEL\\SAT\\";
            try
			{
                if (!string.IsNullOrEmpty(carpetaServidorWeb))
                {
                    // GetDirectoryName drops the last segment, so D:\web\xslt\file becomes
                    // D:\web\xslt\, while a path that already ends in a backslash keeps its own
                    // folder.
                    rutaSEFELSAT = System.IO.Path.GetDirectoryName(carpetaServidorWeb) + "\\";
                }
                // Both checks below run only when versionCFDIActual is 4.0 or lower; above that,
                // rutaSEFELSAT keeps the value set above for the later blocks.
                if (versionCFDIActual <= 4.0m)
                {
					// A missing cadenaoriginal_3_2.xslt causes the folder to be removed and
					// refilled from the SAT folder beside the executing assembly.
					if (!System.IO.File.Exists(string.Format("{0}cadenaoriginal_3_2.xslt", rutaSEFELSAT)))
					{
						if (System.IO.Directory.Exists(rutaSEFELSAT))
						{
							// Only C:\SEFEL\SAT is deleted with its contents. A web folder is a stylesheet
							// folder, which never holds the 3.2 marker; it is deleted only when empty.
							System.IO.Directory.Delete(rutaSEFELSAT, string.IsNullOrEmpty(carpetaServidorWeb));
						}
						Utilerias.CopiarCarpeta(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\SAT\\", rutaSEFELSAT, true, false);
					}

					// From here rutaSEFELSAT points at the 3.3 folder: the web folder without a
					// trailing backslash, or C:\SEFEL\SAT\v33\ on the desktop. The format string
					// below adds the separator.
					if (!string.IsNullOrEmpty(carpetaServidorWeb))
					{
						rutaSEFELSAT = System.IO.Path.GetDirectoryName(carpetaServidorWeb);

					}
					else
					{
						rutaSEFELSAT = "C:\\SEFEL\\SAT\\v33\\";
					}
					// A missing cadenaoriginal_3_3.xslt causes the whole folder to be deleted with
					// its contents and replaced by the assembly's SAT\v33 copy.
					if (!System.IO.File.Exists(string.Format("{0}\\cadenaoriginal_3_3.xslt", rutaSEFELSAT)))
					{
						if (System.IO.Directory.Exists(rutaSEFELSAT))
						{
							System.IO.Directory.Delete(rutaSEFELSAT, true);
						}
						Utilerias.CopiarCarpeta(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\SAT\\v33\\", rutaSEFELSAT, true, false);
					}
				}
			}
			catch
            { }
			// When CartaPorte20.xslt is absent from rutaSEFELSAT, the eight listed files are
			// copied from the current path's SAT\v33, overwriting existing copies. A missing
			// source file throws into the empty catch, and the files after it in the list are not
			// copied.
			try
			{
				//VERIFICAR SI TIENE LAS CARPETAS SAT
				if (!System.IO.File.Exists(rutaSEFELSAT + "CartaPorte20.xslt"))
				{
					string directorio = Utilerias.ObtenerRutaActual() + "\\SAT\\v33";
					List<string> lstArchivos = new List<string>();
					lstArchivos.Add("cadenaoriginal_3_3.xslt");
					lstArchivos.Add("cadenaoriginal_3_3(En Linea).xslt");
					lstArchivos.Add("ecc12.xslt");
					lstArchivos.Add("consumodeCombustibles11.xslt");
					lstArchivos.Add("GastosHidrocarburos10.xslt");
					lstArchivos.Add("IngresosHidrocarburos.xslt");
					lstArchivos.Add("CartaPorte.xslt");
					lstArchivos.Add("CartaPorte20.xslt");
					foreach (var item in lstArchivos)
					{
						var archivoDestino = rutaSEFELSAT + item;
						System.IO.File.Copy(directorio + "\\" + item, archivoDestino, true);
					}
				}
			}
			catch
			{ }
			// Runs only when versionCFDIActual equals 4.0 exactly, not for lower values.
			if (versionCFDIActual == 4.0m)
            {
				try
				{
					// Replacing v33 with v40 turns C:\SEFEL\SAT\v33\ into C:\SEFEL\SAT\v40\; a web
					// folder without v33 in its path is used unchanged.
					var rutaCarpetaSEFEL40 = rutaSEFELSAT.Replace("v33", "v40");
					if (!System.IO.Directory.Exists(rutaCarpetaSEFEL40))
					{
						System.IO.Directory.CreateDirectory(rutaCarpetaSEFEL40);
					}
					// If any of the four required files is missing, the folder is deleted with its
					// contents and copied again from the assembly's SAT\v40.
					if (
						!System.IO.File.Exists(string.Format("{0}\\cadenaoriginal.xslt", rutaCarpetaSEFEL40))
						|| !System.IO.File.Exists(string.Format("{0}\\cfdv40.xsd", rutaCarpetaSEFEL40))
						|| !System.IO.File.Exists(string.Format("{0}\\Pagos20_cadenaoriginal.xslt", rutaCarpetaSEFEL40))
                        || !System.IO.File.Exists(string.Format("{0}\\cadenaoriginal_local.xslt", rutaCarpetaSEFEL40))
                        )
					{
						if (System.IO.Directory.Exists(rutaCarpetaSEFEL40))
						{
							System.IO.Directory.Delete(rutaCarpetaSEFEL40, true);
						}
						Utilerias.CopiarCarpeta(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\SAT\\v40\\", rutaCarpetaSEFEL40, true, false);
					}
					// The same check runs once more, so a first copy that still left a required
					// file missing gets one more delete-and-copy attempt.
					if (
						!System.IO.File.Exists(string.Format("{0}\\cadenaoriginal.xslt", rutaCarpetaSEFEL40))
						|| !System.IO.File.Exists(string.Format("{0}\\cfdv40.xsd", rutaCarpetaSEFEL40))
						|| !System.IO.File.Exists(string.Format("{0}\\Pagos20_cadenaoriginal.xslt", rutaCarpetaSEFEL40))
                        || !System.IO.File.Exists(string.Format("{0}\\cadenaoriginal_local.xslt", rutaCarpetaSEFEL40))
						)
					{
						if (System.IO.Directory.Exists(rutaCarpetaSEFEL40))
						{
							System.IO.Directory.Delete(rutaCarpetaSEFEL40, true);
						}
						Utilerias.CopiarCarpeta(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\SAT\\v40\\", rutaCarpetaSEFEL40, true, false);
					}
				}
				catch
                { }
            }
			// Regardless of version or carpetaServidorWeb, the fixed C:\SEFEL\SAT\v33 and v40
			// folders are created and filled from the current path, but only when they do not
			// exist. An existing but incomplete folder is left as it is here.
			try
			{
				if (!System.IO.Directory.Exists("C:\\SEFEL\\SAT\\v33"))
				{
					System.IO.Directory.CreateDirectory("C:\\SEFEL\\SAT\\v33");
					Utilerias.CopiarCarpeta(Utilerias.ObtenerRutaActual() + "\\SAT\\v33", "C:\\SEFEL\\SAT\\v33", true, true);
				}
				if (!System.IO.Directory.Exists("C:\\SEFEL\\SAT\\v40"))
				{
					System.IO.Directory.CreateDirectory("C:\\SEFEL\\SAT\\v40");
					Utilerias.CopiarCarpeta(Utilerias.ObtenerRutaActual() + "\\SAT\\v40", "C:\\SEFEL\\SAT\\v40", true, true);
				}
			}
			catch
			{ }
		}

		/// <summary>
		/// Builds a TimbreFiscalDigitalObj from the first complemento element named
		/// tfd:TimbreFiscalDigital, reading its attributes by name and storing the given sello as
		/// SelloCFD. The object is marked active and not deleted, with the session's current date.
		/// </summary>
		public static TimbreFiscalDigitalObj ObtenerTimbreFiscalDeObjSAT(ComprobanteComplemento comprobanteComplemento, string sello)
        {
            TimbreFiscalDigitalObj timbreFiscal = null;

            #region Complemento

            // When Any is null, Any?.Count() is null and null > 0 is false, so a missing array is
            // handled like an empty one.
            if (comprobanteComplemento != null && comprobanteComplemento.Any?.Count() > 0)
            {
                // The match uses the qualified name, prefix included, so the same element under a
                // different prefix is not found.
                var anyComplem = comprobanteComplemento.Any.Where(item => item.Name == "tfd:TimbreFiscalDigital").FirstOrDefault();
                if (anyComplem == null)
                {
                    return timbreFiscal;
                }
                timbreFiscal = new TimbreFiscalDigitalObj();

                timbreFiscal.UUID = anyComplem.GetAttribute("UUID");
                // Convert.ToDateTime parses with the current culture; a value it cannot parse
                // throws instead of leaving the date empty.
                timbreFiscal.FechaTimbrado = Convert.ToDateTime(anyComplem.GetAttribute("FechaTimbrado"));
                // Attribute names are case-sensitive: selloSAT, version and noCertificadoSAT are
                // read in lower camel case, while UUID and FechaTimbrado are not.
                timbreFiscal.SelloSAT = anyComplem.GetAttribute("selloSAT");
                timbreFiscal.Version = anyComplem.GetAttribute("version");
                timbreFiscal.NoCertificadoSAT = anyComplem.GetAttribute("noCertificadoSAT");

                timbreFiscal.Eliminado = false;
                timbreFiscal.Estatus = Estatus.Activo;
                timbreFiscal.FechaActualizacion = SesionManager.FechaActual;

                timbreFiscal.SelloCFD = sello;
            }

            #endregion

            // This is null when there is no complemento, it holds no elements, or it has no fiscal stamp.
            return timbreFiscal;
        }
	}
}
