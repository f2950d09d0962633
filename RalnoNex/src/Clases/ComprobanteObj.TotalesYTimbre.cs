/*
 * Recomputes a comprobante's discounts, taxes, subtotal and total from its concepts, reads timbre
 * data from its complement, and hands persistence work to the SEFEL DAO.
 * ActualizarTotalesEImpuestos resets its accumulators and sums discounts per concept. It then
 * builds the SAT concept array for version 3.3 or 4.0 through ObtenerConceptosSAT if it is
 * missing, derives the taxes, and sets the subtotal and total. The timbre getters find the
 * complement item whose runtime type name is TimbreFiscalDigitalObj. Only ObtenerUUID loads the
 * complement from storage when it is absent, so the PAC and date getters return empty or null
 * until it, or other code, has filled that field.
 */
using TorroRia;
using NLog;
using RalnoNex.Clases.Sistema;
using RalnoNex.DAO;
using RalnoNex.Enums;
using RalnoNex.Interfaces;
using RalnoNex.SAT.v33;
using RalnoNex.SAT.v40;
using RalnoNex.SAT;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using static RalnoNex.Clases.Sistema.UtileriasCore;
using c_Moneda = RalnoNex.SAT.v33.c_Moneda;
using c_TipoCadenaPago = RalnoNex.SAT.v33.c_TipoCadenaPago;
using c_TipoDeComprobante = RalnoNex.SAT.v33.c_TipoDeComprobante;

namespace RalnoNex.Clases
{
    public partial class ComprobanteObj : ComprobanteObjBase, IObjetoSAT
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Copies each 4.0 transfer into a 3.3 transfer with the same Importe, Impuesto, TasaOCuota
        /// and TipoFactor, keeping the order; null input gives null and an empty array gives an
        /// empty array.
        /// </summary>
        public static ComprobanteImpuestosTraslado[]? ConvertirAVersion(ComprobanteImpuestosTraslado40[]? traslados40, decimal versionCFDI)
        {
            if (traslados40 != null)
            {
                List<SAT.v33.ComprobanteImpuestosTraslado> lista = new List<SAT.v33.ComprobanteImpuestosTraslado>();
                foreach (ComprobanteImpuestosTraslado40 traslado40 in traslados40)
                {
                    SAT.v33.ComprobanteImpuestosTraslado traslado33 = new SAT.v33.ComprobanteImpuestosTraslado()
                    {
                        Importe = traslado40.Importe,
                        Impuesto = traslado40.Impuesto,
                        TasaOCuota = traslado40.TasaOCuota,
                        TipoFactor = traslado40.TipoFactor
                    };

                    lista.Add(traslado33);
                }
                return lista.ToArray();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Yields one SAT item per concept, in concept order, built from the comprobante's currency
        /// as an int and its version as a decimal; any concept that yields null stops the whole
        /// build with an exception naming its Guid and description.
        /// </summary>
        private T?[] ObtenerConceptosSAT<T>()
        {
            List<T?> lista = new List<T?>();
            foreach (Concepto concepto in conceptos)
            {
                try
                {
                    // The cast throws InvalidCastException if the concept returns an object of
                    // another type; that exception is caught and rethrown like the null case.
                    T? itemSAT = (T?)concepto.ObtenerObjetoSAT(Convert.ToInt32(moneda), Convert.ToDecimal(Version));
                    if (itemSAT != null)
                    {
                        lista.Add(itemSAT);
                    }
                    else
                    {
                        throw new Exception($"No se pudo obtener el objeto sat del concepto '{concepto.Guid}' ({concepto.Descripcion})");
                    }
                }
                catch (Exception ex)
                {
                    // With a debugger attached, execution pauses at the failing concept before the
                    // exception propagates; otherwise it is rethrown straight away.
                    if (Debugger.IsAttached)
                        Debugger.Break();
                    throw ex;
                }
            }
            if (lista != null)
            {
                return lista.ToArray();
            }
            else
            {
                return new T?[] { };
            }
        }

        /// <summary>
        /// Returns an empty string when there is no complement, no items, or no timbre item. If the
        /// lookup by Id returns null, the field stays null and the next call queries again.
        /// </summary>
        public string ObtenerUUID()
        {
            if (complemento == null)
            {
                this.complemento = Complemento.BuscarPorIdComprobante(Id);
            }
            if (complemento != null && this.complemento.Items != null && this.complemento.Items.Count > 0)
            {
                // Matching is by type name, not by type, and dynamic defers the UUID member lookup
                // to run time.
                dynamic? item = this.complemento.Items.Where(item => item.GetType().Name == "TimbreFiscalDigitalObj").FirstOrDefault();
                if (item != null)
                {
                    return item.UUID;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads only the complement already held in memory and never loads it; DescripcionEnum,
        /// from the static UtileriasCore import, turns the PAC value into its description.
        /// </summary>
        public string ObtenerNombrePACTimbrado()
        {
            if (this.complemento != null && this.complemento.Items != null && this.complemento.Items.Count > 0)
            {
                dynamic? item = this.complemento.Items.Where(item => item.GetType().Name == "TimbreFiscalDigitalObj").FirstOrDefault();
                if (item != null)
                {
                    return DescripcionEnum(item.PAC);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Like the PAC getter, this returns null rather than loading the complement when it has
        /// not been loaded.
        /// </summary>
        public DateTime? ObtenerFechaTimbrado()
        {
            if (this.complemento != null && this.complemento.Items != null && this.complemento.Items.Count > 0)
            {
                dynamic? item = this.complemento.Items.Where(item => item.GetType().Name == "TimbreFiscalDigitalObj").FirstOrDefault();
                if (item != null)
                {
                    return item.FechaTimbrado;
                }
            }
            return null;
        }

        /// <summary>
        /// Persists the in-memory complement under this comprobante's Id and returns the DAO's
        /// result.
        /// </summary>
        public bool GuardarComplemento()
        {
            return RalnoNex.DAO.BDManager.SEFEL.Comprobante.GuardarComplemento(Id, complemento);
        }

        /// <summary>
        /// When esAltaFactura is true, discounts come only from each concept's Descuento, passed
        /// through TruncarSAT to two places, whatever its rate.
        /// </summary>
        public void ActualizarTotalesEImpuestos(bool esAltaFactura = false)
        {
            // The accumulators are reset first, so repeated calls do not add the same discounts
            // twice.
            this.TotalImpuestos = decimal.Zero;
            this.TotalDescuentos = decimal.Zero;
            this.TotalIVA = decimal.Zero;
            this.totalIEPS = decimal.Zero;
            this.totalRetIVA = decimal.Zero;
            this.TotalRetISR = decimal.Zero;

            foreach (Concepto concepto in this.Conceptos)
            {
                Decimal importe = 0.0M, descuento = 0.0M;

                // For types other than N, a positive rate wins over a fixed Descuento. For
                // example, Cantidad 3, ValorUnitario 10.005 and TasaDescuento 10 give importe
                // 30.015 and descuento 3.0015; Math.Round then adds 3.00.
                if (TipoDeComprobante != c_TipoDeComprobante.N)
                {
                    importe = concepto.Cantidad * concepto.ValorUnitario;          // Antes de aplicar descuentos

                    if (esAltaFactura == false)
                    {
                        if (concepto.TasaDescuento > 0)
                        {
                            descuento = importe * (concepto.TasaDescuento / 100M);
                            this.TotalDescuentos += Math.Round(descuento, 2);
                        }
                        else if (concepto.Descuento > 0)
                        {
                            this.TotalDescuentos += ComprobanteManager.TruncarSAT(concepto.Descuento, 2);
                        }
                    }
                    else
                    {
                        this.TotalDescuentos += ComprobanteManager.TruncarSAT(concepto.Descuento, 2);
                    }
                }
                else
                {
                    // For N, only rate-based discounts are accumulated here; a fixed Descuento is
                    // subtracted from Total separately at the end.
                    importe = concepto.Cantidad * concepto.ValorUnitario;          // Antes de aplicar descuentos

                    if (concepto.TasaDescuento > 0)
                    {
                        descuento = importe * (concepto.TasaDescuento / 100M);
                        this.TotalDescuentos += Math.Round(descuento, 2);
                    }
                }
            }

            // An existing SAT concept array is reused and built only when null. An unsupported
            // version throws after the discounts have already been accumulated.
            if (comprobante.Conceptos == null)
            {
                switch (Version)
                {
                    case "3.3":
                        comprobante.Conceptos = ObtenerConceptosSAT<ComprobanteConcepto>();
                        break;
                    case "4.0":
                        comprobante.Conceptos = ObtenerConceptosSAT<ComprobanteConcepto40>();
                        break;
                    default:
                        throw new Exception("Versión no soportada");
                }
            }

            // The typed SAT arrays are arrays of reference types, so the cast to object[] works
            // through array covariance.
            List<dynamic?> lista = ((object[])comprobante.Conceptos).ToList();

            // If no tax object comes back, TotalImpuestos stays zero and Impuestos keeps its
            // earlier value. For example, 160 transferred and 106.67 withheld give TotalImpuestos
            // 53.33.
            dynamic? impuestos = ObtenerImpuestosDeConceptos(lista, comprobante.Moneda, Convert.ToDecimal(Version));
            if (impuestos != null)
            {
                this.Impuestos = ComprobanteManager.ObtenerImpuestosDeObjSAT(impuestos);
                TotalImpuestos = impuestos.TotalImpuestosTrasladados - impuestos.TotalImpuestosRetenidos;
            }

            // Subtotal del comprobante
            if (TipoDeComprobante != c_TipoDeComprobante.N)
            {
                // Descuento is overwritten only when some discount was accumulated. For example,
                // Subtotal 150, discounts 3 and taxes 24 give a Total of 171.
                if (TotalDescuentos > decimal.Zero)
                    Descuento = TotalDescuentos;
                Subtotal = Conceptos.Sum(item => ComprobanteManager.TruncarSAT(item.Subtotal, 2));
                Total = Subtotal - TotalDescuentos + TotalImpuestos;
            }
            else
            {
                // For N the concept subtotals are summed without TruncarSAT, and Descuento is
                // subtracted on top of TotalDescuentos. For example, Subtotal 1000, no accumulated
                // discounts or taxes, and Descuento 50 give a Total of 950.
                Subtotal = Conceptos.Sum(item => item.Subtotal);  // Suma de todos los conceptos
                Total = Subtotal - TotalDescuentos + TotalImpuestos;
                Total -= Descuento;
            }
        }

        /// <summary>
        /// Sums the Importe of the IEPS transfers only; a null or empty list gives zero.
        /// </summary>
        public static decimal ObtenerTotalIEPS(List<ImpuestoTraslado> listaTraslados)
        {
            if (listaTraslados != null && listaTraslados.Count > 0)
            {
                return listaTraslados.Where(item => item.TipoImpuesto == TipoImpuesto.IEPS).Sum(items => items.Importe);
            }
            return decimal.Zero;
        }

        /// <summary>
        /// Derives the private key from the emisor's trimmed PEM content, and throws
        /// InvalidOperationException when there is no emisor.
        /// </summary>
        public string ObtenerLlaveCertificado()
        {
            if (this.emisor != null)
            {
                return opensslkey.ObtenerLlavePrivada(emisor.ObtenerContenidoArchivoPEM().Trim());
            }
            else
            {
                throw new InvalidOperationException("El emisor es nulo, no se puede obtener la llave de certificado");
            }
        }

        /// <summary>
        /// Returns whatever the DAO finds for this folio, serie, estatus and server user, which may
        /// be null.
        /// </summary>
        public static ComprobanteObj? BuscarPorFolioSerie(string folio, string serie, Estatus estatus, int idUsuarioServidor)
        {
            ComprobanteObj? comprobanteObj = RalnoNex.DAO.BDManager.SEFEL.Comprobante.BuscarPorFolioSerieEstatus(folio, serie, estatus, idUsuarioServidor);
            return comprobanteObj;
        }

        /// <summary>
        /// Works on the stored record by id and changes no ComprobanteObj already in memory.
        /// </summary>
        public static bool ActualizarEstatusComprobante(int idComprobante, EstatusComprobante estatusComprobante)
        {
            return RalnoNex.DAO.BDManager.SEFEL.Comprobante.ActualizarEstatusComprobante(idComprobante, estatusComprobante);
        }

        /// <summary>
        /// Marca si el comprobante ya se envió por correo, en el objeto y en la BD (por su Id).
        /// </summary>
        public bool ActualizarCorreoEnviado(bool correoEnviado)
        {
            // The in-memory flag is set before the database write, so it stays changed even when
            // the write returns false.
            this.correoEnviado = correoEnviado;
            return RalnoNex.DAO.BDManager.SEFEL.Comprobante.ActualizarCorreoEnviado(Id, correoEnviado);
        }

        /// <summary>
        /// Stores the cancellation XML against this comprobante's Id through the Complemento DAO,
        /// not the Comprobante DAO.
        /// </summary>
        public bool ActualizarXmlComprobanteCancelacion(string xmlComprobante)
        {
            return RalnoNex.DAO.BDManager.SEFEL.Complemento.ActualizarXmlComprobanteCancelacion(Id, xmlComprobante);
        }

        /// <summary>
        /// Looks up the stamped XML by the comprobante's Guid instead of its numeric Id.
        /// </summary>
        public static string ObtenerXMLTimbrado(Guid guidComprobante)
        {
            return RalnoNex.DAO.BDManager.SEFEL.Comprobante.ObtenerXMLTimbrado(guidComprobante);
        }

        /// <summary>
        /// The same lookup, keyed by the timbre UUID string that ObtenerUUID returns.
        /// </summary>
        public static string ObtenerXMLTimbradoPorUUID(string uuid)
        {
            return RalnoNex.DAO.BDManager.SEFEL.Comprobante.ObtenerXMLTimbradoPorUUID(uuid);
        }
    }
}
