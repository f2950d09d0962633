/*
 * Builds the SAT invoice object for serialization by filling the shared comprobante field from the
 * emitter, receiver, concepts, taxes, related documents and complements held by this object. The
 * steps run in a fixed order: version-specific receiver and concepts first, then taxes, rules by
 * voucher type and currency, complements, place of issue, currency tagging, and finally subtotal
 * and total. Later steps overwrite values set by earlier ones, so the order decides the result.
 * Because the same comprobante and complemento instances persist across calls, several steps reset
 * fields or check for duplicates before adding. Any failure is logged with a summary of which
 * members are null and then rethrown.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RalnoNex.Clases.Sistema;
using RalnoNex.Enums;
using RalnoNex.Interfaces;
using RalnoNex.SAT;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace RalnoNex.Clases
{
    /// <summary>
    /// Clase que implementa la logica del objeto comprobante en la capa de base de datos
    /// para los servicios soportados
    /// </summary>
    public partial class ComprobanteObj : ComprobanteObjBase, IObjetoSAT
    {
        #region IObjetoSAT Members
        /// <summary>
        /// Obtiene el objeto para su serializacion y almacenamiento en XML
        /// </summary>
        public object ObtenerObjetoSAT(decimal? version = default)
        {
            // Stays null until every step has succeeded, so the caller receives either the fully
            // built comprobante or the rethrown exception, never a partial result.
            object resultado = null;

            try
            {
                // The emitter is always converted to the 3.3 emitter type, whatever the version;
                // only the receiver and concepts differ by version.
                comprobante.Emisor = (SAT.v33.ComprobanteEmisor)Emisor.ObtenerObjetoSAT();
                // Version strings other than "3.3" and "4.0" match no case, so Receptor and
                // Conceptos keep whatever values they already had.
                switch (Version)
                {
                    case ("3.3"):
                        comprobante.Receptor = (SAT.v33.ComprobanteReceptor)Receptor.ObtenerObjetoSAT();
                        comprobante.Conceptos = ObtenerConceptosSAT<SAT.v33.ComprobanteConcepto>();
                        break;
                    case ("4.0"):
                        // The receiver conversion receives 4.0m so that it produces the 4.0
                        // receiver type expected by the cast.
                        comprobante.Receptor = (SAT.v40.ComprobanteReceptor40)Receptor.ObtenerObjetoSAT(4.0m);
                        comprobante.Conceptos = ObtenerConceptosSAT<SAT.v40.ComprobanteConcepto40>();
                        // Cleared on every call because comprobante is reused, so global
                        // information from an earlier call cannot survive into this one.
                        comprobante.InformacionGlobal = null;
                        // Global information applies only when both RFC and name match the
                        // general-public constants after trimming and ignoring case, and the
                        // voucher is not a payment; a matching RFC with a different name skips it.
                        if (receptor.RFC.Trim().ToUpper() == Constantes.RFCPublicoEnGeneral.Trim().ToUpper() && receptor.Nombre.Trim().ToUpper() == Constantes.NombrePublicoEnGeneral.Trim().ToUpper() && comprobante.TipoDeComprobante != SAT.v33.c_TipoDeComprobante.P)
                        {
                            if (propiedadesJson?.InformacionGlobalFG != null)
                            {
                                // Built only when the JSON properties carry global-invoice data;
                                // the year is narrowed to short to fit the SAT field.
                                comprobante.InformacionGlobal = new SAT.v40.ComprobanteInformacionGlobal()
                                {
                                    Periodicidad = propiedadesJson.InformacionGlobalFG.Periodicidad,
                                    Meses = propiedadesJson.InformacionGlobalFG.Meses,
                                    Año = (short)propiedadesJson.InformacionGlobalFG.Anio
                                };
                            }
                        }
                        // The export code is parsed by enum member name; an unknown name throws,
                        // which reaches the catch block below.
                        if (!string.IsNullOrEmpty(propiedadesJson?.Exportacion))
                            comprobante.Exportacion = (SAT.v40.c_Exportacion)Enum.Parse(typeof(SAT.v40.c_Exportacion), propiedadesJson.Exportacion);
                        break;
                }


                if (impuestos != null)
                {
                    // Taxes are recomputed from the concepts just assigned, using
                    // ComprobanteManager.VersionCFDIActual rather than comprobante.Version.
                    comprobante.Impuestos = ObtenerImpuestosDeConceptos(((object[])comprobante.Conceptos).ToList(), comprobante.Moneda, ComprobanteManager.VersionCFDIActual);

                }
                else
                {
                    comprobante.Impuestos = null;
                }

                // Below 4.0 the CFDI use comes from this object's usoCFDI field; for 4.0 it is
                // left as produced by the receiver conversion.
                if (Convert.ToDecimal(comprobante.Version) < 4.0m)
                {
                    comprobante.Receptor.UsoCFDI = usoCFDI;
                }

                // Payment vouchers discard the taxes computed above and force a fixed CFDI use per
                // version; any other version throws.
                if (TipoDeComprobante == SAT.v33.c_TipoDeComprobante.P)
                {
                    comprobante.Impuestos = null;
                    if (Convert.ToString(comprobante.Version) == "3.3")
                    {
                        comprobante.Receptor.UsoCFDI = SAT.v33.c_UsoCFDI.P01;
                    }
                    else if (Convert.ToString(comprobante.Version) == "4.0")
                    {
                        comprobante.Receptor.UsoCFDI = SAT.v33.c_UsoCFDI.CP01;
                    }
                    else
                    {
                        throw new Exception($"Version {comprobante.Version} no implementado en obtejer objetosat");
                    }


                    // Payment method, form and exchange rate are reset and their Specified flags
                    // cleared, marking them as not specified for payment vouchers.
                    comprobante.FormaPago = SAT.v33.c_FormaPago.PorDefinir;
                    comprobante.FormaPagoSpecified = false;
                    comprobante.MetodoPagoSpecified = false;
                    comprobante.TipoCambio = 0;
                    comprobante.TipoCambioSpecified = false;
                }

                // Transfer vouchers drop taxes and payment flags here; their totals are zeroed
                // later, after the generic total calculation.
                if (TipoDeComprobante == SAT.v33.c_TipoDeComprobante.T)
                {
                    comprobante.Impuestos = null;
                    comprobante.FormaPagoSpecified = false;
                    comprobante.MetodoPagoSpecified = false;
                }

                // A peso invoice never carries an exchange rate, so any value set earlier is
                // cleared.
                if (this.comprobante.Moneda == SAT.v33.c_Moneda.MXN)
                {
                    comprobante.TipoCambio = 0;
                    comprobante.TipoCambioSpecified = false;
                }
                // Reset first, then copied only when at least one related document exists, so an
                // empty or missing list leaves the element out.
                comprobante.CfdiRelacionados = null;
                if (propiedadesJson != null)
                {
                    if (propiedadesJson.CfdiRelacionados != null)
                    {
                        if (propiedadesJson.CfdiRelacionados.CfdiRelacionado != null && propiedadesJson.CfdiRelacionados.CfdiRelacionado.Count() > 0)
                        {
                            comprobante.CfdiRelacionados = propiedadesJson.CfdiRelacionados;
                        }
                    }
                }

                // Publishes the currency as an integer on ComprobanteManager before the complement
                // objects are produced below.
                ComprobanteManager.MonedaComprobanteActual = (int)(comprobante.Moneda);

                if (TipoDeComprobante != SAT.v33.c_TipoDeComprobante.P)
                {
                    //Cartas de Porte
                    if (tipoComplemento == TipoComplemento.ComercioExterior11)
                    {
                        // The export value is parsed from the JSON properties and must pass both
                        // tests for the foreign-trade complement to be attached; any other value
                        // discards the complement completely.
                        if (Convert.ToInt32((SAT.v40.c_Exportacion)Enum.Parse(typeof(SAT.v40.c_Exportacion), propiedadesJson.Exportacion)) == 0 && (SAT.v40.c_Exportacion)Enum.Parse(typeof(SAT.v40.c_Exportacion), propiedadesJson.Exportacion) == SAT.v40.c_Exportacion.Item03)
                        {
                            // The complement container is created lazily and reused across calls,
                            // which is why each branch checks for null before using it.
                            if (complemento == null)
                            {
                                complemento = new Complemento(this);
                            }
                            if (complemento.Items == null)
                            {
                                complemento.Items = new List<object>();
                            }
                            // The complement is deserialized from the pre-complement JSON held in
                            // jPreComplemento.
                            SAT.v33.ComercioExterior11.ComercioExterior comercioExterior = jPreComplemento.ToObject<SAT.v33.ComercioExterior11.ComercioExterior>();

                            // Concept amounts inside the complement are recalculated only when the
                            // manager flag is enabled.
                            if (ComprobanteManager.RecalcularImportesConceptosComplemento) comercioExterior = ComprobanteManager.RecalcularImportesConceptos(this, comercioExterior);

                            // Checking by exact type keeps repeated calls from adding a second
                            // foreign-trade complement to the persisted item list.
                            if (!complemento.Items.Any(item => item.GetType() == typeof(SAT.v33.ComercioExterior11.ComercioExterior))) complemento.Items.Add(comercioExterior);

                            // For foreign trade the receiver's foreign tax id is copied; the
                            // fiscal residence is marked specified only when it differs from the
                            // enum default.
                            if (!String.IsNullOrEmpty(receptor.NumRegIdTrib))
                            {
                                comprobante.Receptor.NumRegIdTrib = receptor.NumRegIdTrib;
                                if (receptor.ResidenciaFiscal != default(SAT.v33.c_Pais))
                                {
                                    comprobante.Receptor.ResidenciaFiscal = receptor.ResidenciaFiscal;
                                    comprobante.Receptor.ResidenciaFiscalSpecified = true;
                                }
                                else
                                {
                                    comprobante.Receptor.ResidenciaFiscalSpecified = false;
                                }
                            }
                        }
                        else
                        {
                            // Setting complemento to null causes the complement array below to be
                            // omitted for this voucher.
                            complemento = null;
                        }

                    }
                    else if (tipoComplemento == TipoComplemento.CartaPorte20)
                    {
                        if (complemento == null)
                        {
                            complemento = new Complemento(this);
                        }
                        if (complemento.Items == null)
                        {
                            complemento.Items = new List<object>();
                        }
                        // Carta Porte 2.0 follows the same lazy-creation and add-once pattern as
                        // the other complement types, keyed by the 2.0 type.
                        SAT.v33.CartaPorte20.CartaPorte cartaPorte = jPreComplemento.ToObject<SAT.v33.CartaPorte20.CartaPorte>();

                        if (!complemento.Items.Any(item => item.GetType() == typeof(SAT.v33.CartaPorte20.CartaPorte))) complemento.Items.Add(cartaPorte);
                    }
                    else if (tipoComplemento == TipoComplemento.CartaPorte30)
                    {
                        if (complemento == null)
                        {
                            complemento = new Complemento(this);
                        }
                        if (complemento.Items == null)
                        {
                            complemento.Items = new List<object>();
                        }
                        // Carta Porte 3.0 uses its own 4.0 namespace type, so the duplicate check
                        // is keyed by that type.
                        SAT.v40.CartaPorte30.CartaPorte30 cartaPorte = jPreComplemento.ToObject<SAT.v40.CartaPorte30.CartaPorte30>();

                        if (!complemento.Items.Any(item => item.GetType() == typeof(SAT.v40.CartaPorte30.CartaPorte30))) complemento.Items.Add(cartaPorte);
                    }
                    else if (tipoComplemento == TipoComplemento.CartaPorte31)
                    {
                        if (complemento == null) {
                            complemento = new Complemento(this);
                        }
                        if (complemento.Items == null) {
                            complemento.Items = new List<object>();
                        }
                        // Carta Porte 3.1 is handled the same way, keyed by its own type.
                        SAT.v40.CartaPorte31.CartaPorte31 cartaPorte = jPreComplemento.ToObject<SAT.v40.CartaPorte31.CartaPorte31>();

                        if (!complemento.Items.Any(item => item.GetType() == typeof(SAT.v40.CartaPorte31.CartaPorte31))) complemento.Items.Add(cartaPorte);
                    }

                    // The complement object is converted to an XmlElement array and wrapped in a
                    // single ComprobanteComplemento; without a complement the element is null.
                    comprobante.Complemento = (complemento != null) ? (new SAT.v33.ComprobanteComplemento[] { new SAT.v33.ComprobanteComplemento() { Any = (XmlElement[])complemento.ObtenerObjetoSAT() } }) : null;
                }
                else
                {
                    // Payment vouchers require a payment complement; without one the call fails,
                    // as the simple payment stamping path is rejected.
                    if (complementoPago != null)
                    {
                        //Complemento de Recepción de Pagos

                        comprobante.Complemento = new SAT.v33.ComprobanteComplemento[] { new SAT.v33.ComprobanteComplemento() { Any = (XmlElement[])complementoPago.ObtenerObjetoSAT() } };
                    }
                    else
                    {
                        //Complemento Simple


                        throw new Exception("Timbrado simple de recepción de pago no soportado (obsoleto)");


                    }
                }

                // Place of issue defaults to the fiscal address postal code, is overridden by
                // lugarExpedicion when its Id is positive, and then by ExpedidoEn when that code
                // differs after trimming. Example: fiscal "06600", lugarExpedicion Id 0,
                // ExpedidoEn "44100" gives 44100.
                comprobante.LugarExpedicion = Convert.ToInt32(emisor.DomicilioFiscal.CodigoPostal);
                if (lugarExpedicion != null)
                    if (lugarExpedicion.Id > 0)
                        comprobante.LugarExpedicion = Convert.ToInt32(lugarExpedicion.CodigoPostal);
                if (emisor.ExpedidoEn != null)
                    if (!String.IsNullOrEmpty(emisor.ExpedidoEn.CodigoPostal))
                        if (emisor.DomicilioFiscal.CodigoPostal.Trim() != emisor.ExpedidoEn.CodigoPostal.Trim())
                            comprobante.LugarExpedicion = Convert.ToInt32(emisor.ExpedidoEn.CodigoPostal);

                // Concepts are handled through dynamic because the array holds either 3.3 or 4.0
                // concept types; each concept and each of its transferred and withheld taxes is
                // tagged with the currency as an integer.
                foreach (dynamic concepto in (IEnumerable)comprobante.Conceptos)
                {
                    concepto.c_MonedaComprobante = Convert.ToInt32(comprobante.Moneda);
                    if (concepto.Impuestos != null)
                    {
                        if (concepto.Impuestos?.Traslados != null)
                        {
                            foreach (dynamic trasladado in (IEnumerable)concepto.Impuestos?.Traslados)
                            {
                                trasladado.c_MonedaComprobante = Convert.ToInt32(comprobante.Moneda);
                            }
                        }

                        if (concepto.Impuestos?.Retenciones != null)
                        {
                            foreach (dynamic retenido in (IEnumerable)concepto.Impuestos?.Retenciones)
                            {
                                retenido.c_MonedaComprobante = Convert.ToInt32(comprobante.Moneda);
                            }
                        }
                    }
                }

                // The invoice-level tax summary and its lines receive the same currency tag as the
                // concepts.
                if (comprobante.Impuestos != null)
                {
                    comprobante.Impuestos.c_MonedaComprobante = Convert.ToInt32(comprobante.Moneda);
                    if (comprobante.Impuestos.Traslados != null)
                    {
                        foreach (dynamic trasladado in (IEnumerable)comprobante.Impuestos.Traslados)
                        {
                            trasladado.c_MonedaComprobante = Convert.ToInt32(comprobante.Moneda);
                        }
                    }

                    if (comprobante.Impuestos.Retenciones != null)
                    {
                        foreach (dynamic retenido in (IEnumerable)comprobante.Impuestos.Retenciones)
                        {
                            retenido.c_MonedaComprobante = Convert.ToInt32(comprobante.Moneda);
                        }
                    }
                }

                switch (comprobante.Moneda)
                {
                    // XXX leaves SubTotal and Total exactly as already set.
                    case SAT.v33.c_Moneda.XXX:
                        break;
                    case SAT.v33.c_Moneda.MXN:
                    case SAT.v33.c_Moneda.USD:
                        switch (comprobante.Version)
                        {
                            case "3.3":

                                // The subtotal is the sum of each concept's formatted amount
                                // string, so it matches the rounded figures that are written out.
                                // Example: "100.00" plus "50.50" gives 150.50.
                                comprobante.SubTotal = ((SAT.v33.ComprobanteConcepto[])comprobante.Conceptos).Sum(item => Convert.ToDecimal(item.ImporteFormateadoString));

                                break;
                            case "4.0":

                                comprobante.SubTotal = ((SAT.v40.ComprobanteConcepto40[])comprobante.Conceptos).Sum(item => Convert.ToDecimal(item.ImporteFormateadoString));

                                break;
                        }
                        decimal impuestosNetos = 0;
                        if (comprobante.Impuestos != null)
                        {
                            // Net taxes are transferred minus withheld, and stay 0 when there is
                            // no tax summary, as for payment and transfer vouchers.
                            impuestosNetos = comprobante.Impuestos.TotalImpuestosTrasladados - comprobante.Impuestos.TotalImpuestosRetenidos;
                        }
                        // Example: subtotal 150.50, discount 0, transferred 24.08, withheld 0
                        // gives a total of 174.58.
                        comprobante.Total = comprobante.SubTotal - comprobante.Descuento + impuestosNetos;
                        break;
                    default:
                        // Any currency other than XXX, MXN or USD fails here, before the result is
                        // returned.
                        throw new Exception(string.Format("Tipo moneda {0} no registrado en calculo subtotal en  obtenerobjetosat comprobanteobj", comprobante.Moneda));
                }

                // Runs after the totals so it can override them: transfer vouchers end with zero
                // subtotal and total, and no taxes at either level.
                if (TipoDeComprobante == SAT.v33.c_TipoDeComprobante.T)
                {
                    comprobante.Impuestos = null;
                    comprobante.SubTotal = 0;
                    comprobante.Total = 0;
                    foreach (dynamic concepto in (IEnumerable)comprobante.Conceptos)
                    {
                        concepto.Impuestos = null;
                    }
                    if (comprobante.Version == "3.3")
                    {
                        comprobante.Receptor.UsoCFDI = SAT.v33.c_UsoCFDI.P01;
                    }
                    else if (comprobante.Version == "4.0")
                    {
                        comprobante.Receptor.UsoCFDI = SAT.v33.c_UsoCFDI.S01;
                    }
                }

                // For 4.0 general-public receivers the receiver address takes the place of issue,
                // padded to five digits, since the integer drops leading zeros: 6600 becomes
                // "06600".
                if (comprobante.Version == "4.0" && receptor.RFC.Trim().ToUpper() == Constantes.RFCPublicoEnGeneral.Trim().ToUpper())
                {
                    comprobante.Receptor.DomicilioFiscalReceptor = comprobante.LugarExpedicion.ToString("00000");
                }

                resultado = comprobante;
            }
            catch (System.Exception ex)
            {
                // After the error is logged, the null-check lines record which main members were
                // missing, and throw rethrows the original exception with its stack intact.
                log.Error("Error en ObtenerObjetoSAT", ex);
                log.Info("Emisor nulo? -> " + ((emisor)?.ToString() == null ? "SI" : "NO"));
                log.Info("Receptor nulo? -> " + (Receptor?.ToString() == null ? "SI" : "NO"));
                log.Info("Conceptos nulo? -> " + (Conceptos?.ToString() == null ? "SI" : "NO"));
                log.Info("Impuestos nulo? -> " + (Impuestos?.ToString() == null ? "SI" : "NO"));
                log.Info("Complemento nulo? -> " + (Complemento?.ToString() == null ? "SI" : "NO"));
                log.Info("LugarExpedicion nulo? -> " + ((lugarExpedicion == null ? UtileriasCore.DescripcionEnum<Pais>(Pais.Ninguno) : lugarExpedicion.ObtenerTexto()) == null ? "SI" : "NO"));
                throw;
            }

            return resultado;
        }
        #endregion


    }
}
