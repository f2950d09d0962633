/*
 * Wraps a SAT ComprobanteConcepto and forwards its core properties to it, while keeping extra
 * state of its own: tax rate tuples, precomputed tax entries, the first unit price given, and JSON
 * properties. Guardar runs the base validation, then saves through the DAO and keeps the returned
 * Id. ObtenerObjetoSAT builds the tax node from the rate tuples through
 * ObtenerRetencionesConceptoSAT and ObtenerTrasladosConceptosSAT, merges the entries from
 * TipoImpuestoBaseImporteTmp, and recomputes Importe for known currencies. It then returns the
 * wrapped 3.3 object or a 4.0 clone with ObjetoImp set. Because the wrapped object is shared, that
 * method changes what the properties return afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Newtonsoft.Json.Linq;
using RalnoNex.SAT.v33;
using System.Xml;
using ThoughtWorks.QRCode.Codec;
using System.Drawing.Imaging;
using RalnoNex.Clases.Sistema;
using System.Diagnostics;
using RalnoNex.Interfaces;
using RalnoNex.Enums;
using RalnoNex.Clases.POCOS;
using System.Xml.Serialization;

namespace RalnoNex.Clases
{
    /// <summary>
    /// Most properties from Cantidad down to Descuento read and write the wrapped
    /// comprobanteConcepto, so that object must exist before any of them is set, as the main
    /// constructor does first.
    /// </summary>
    public class Concepto: ObjetoBase<Concepto>, IObjetoSAT
    {
        #region Propiedades

        /// <summary>
        /// Created by the main constructor and returned itself, not a copy, by ObtenerObjetoSAT
        /// when no version or a version up to 3.3 is asked for, so any changes made to it there
        /// stay visible through these properties.
        /// </summary>
        private ComprobanteConcepto comprobanteConcepto;
        /// <summary>
        /// Cantidad del concepto facturado
        /// </summary>
        [Required(ErrorMessage = "Cantidad de concepto requerido no proporcionado.")]
        [Range(0.0, Double.MaxValue, ErrorMessage = "Cantidad de concepto inválido")]
        public decimal Cantidad
        {
            get { return comprobanteConcepto.Cantidad; }
            set { comprobanteConcepto.Cantidad = value; }
        }

        /// <summary>
        /// Unidad de medida de concepto facurado
        /// </summary>
        [Range(typeof(string), "1", "", ErrorMessage = "La unidad de medida del concepto requerido no especificado")]
        public string Unidad
        {
            get { return comprobanteConcepto.Unidad; }
            set { comprobanteConcepto.Unidad = value; }
        }

        public string ClaveUnidad
        {
            get { return comprobanteConcepto.ClaveUnidad; }
            set { comprobanteConcepto.ClaveUnidad = value;  }
        }

        /// <summary>
        /// Clave de producto o servicio del concepto facturado
        /// </summary>
        [Required(ErrorMessage = "Clave/Producto Servicio del concepto requerido no proporcionado.")]
        [Range(typeof(string), "1", "", ErrorMessage = "Clave/Producto Servicio del concepto requerido no especificado")]
        public string ClaveProdServ
        {
            get { return comprobanteConcepto.ClaveProdServ; }
            set { comprobanteConcepto.ClaveProdServ = value; }
        }
        /// <summary>
        /// Número de identificación único para el concepto
        /// </summary>
        public string NoIdentificacion
        {
            get { return comprobanteConcepto.NoIdentificacion; }
            set { comprobanteConcepto.NoIdentificacion = value; }
        }

        [Required(ErrorMessage = "Descripción del concepto requerido no proporcionado.")]
        [Range(typeof(string), "1", "", ErrorMessage = "La descripción del concepto no especificado")]
        ///Descripción del concepto facturado
        public string Descripcion
        {
            get { return comprobanteConcepto.Descripcion; }
            set { comprobanteConcepto.Descripcion = value; }
        }

        /// <summary>
        /// Valor unitario del concepto facturado
        /// </summary>
        [XmlAttribute]
        [Range(0.0, Double.MaxValue, ErrorMessage = "Valor unitario de concepto inválido")]
        public decimal ValorUnitario
        {
            get { return comprobanteConcepto.ValorUnitario; }
            set
            {
                comprobanteConcepto.ValorUnitario = value;
                // Only the first non-zero price is kept as ValorUnitarioOriginal, which is the
                // price used for the IVA, Exento and retention bases. Example: setting 100 and
                // then 90 leaves ValorUnitario at 90 while ValorUnitarioOriginal stays 100.
                if (ValorUnitarioOriginal == 0)
                {
                    ValorUnitarioOriginal = value;
                }
            }
        }

        /// <summary>
        /// Facturado por la cantidad del concepto y el valor unitario del mismo
        /// </summary>
        [XmlIgnore]
        [Range(0.0, Double.MaxValue, ErrorMessage = "Importe de concepto inválido")]
        public decimal Importe
        {
            // The value given to the constructor is kept until ObtenerObjetoSAT overwrites it with
            // Cantidad times ValorUnitario for MXN, USD or XXX.
            get { return comprobanteConcepto.Importe; }
            set { comprobanteConcepto.Importe = value; }
        }

        /// <summary>
        /// Descuento global del concepto facturado
        /// </summary>
        public decimal Descuento
        {
            // Subtracted from the base of the IVA, Exento and retention nodes built from
            // tasasImpuesto, but not from Subtotal or from the IEPS base.
            get { return comprobanteConcepto.Descuento; }
            set { comprobanteConcepto.Descuento = value; }
        }

        /// <summary>
        /// Importe Formateado
        /// </summary>
        [XmlAttribute(AttributeName = "Importe")]
        public string xmlImporte
        {
            // The "0.####" format gives "0" for zero and at most four decimals, without
            // trailing zeros.
            get { return Importe.ToString("0.####"); }
        }

        private decimal tasaDescuento;
        /// <summary>
        /// Porcentaje de descuento especial del concepto
        /// </summary>
        public decimal TasaDescuento
        {
            get { return tasaDescuento; }
            set { tasaDescuento = value; }
        }

        /// <summary>
        /// Item1 is the tax kind and Item2 is a rate written as a percentage: 16 means 16%, and it
        /// is divided by 100 wherever it is used.
        /// </summary>
        private List<Tuple<TipoImpuesto, decimal, decimal>> tasasImpuesto;
        /// <summary>
        /// Diferentes tasas de impuestos aplicados
        /// </summary>
        public List<Tuple<TipoImpuesto, decimal, decimal>> TasasImpuesto
        {
            get { return tasasImpuesto; }
            set { tasasImpuesto = value; }
        }

        /// <summary>
        /// Total de impuestos trasladados
        /// </summary>
        public decimal ImpuestosTrasladados
        {
            get
            {
                // Only rates above zero count, and each is applied to the unrounded Subtotal.
                // Example: Subtotal 100 with 16% IVA and 8% IEPS gives 24, like the IEPS in the
                // SAT node, which also uses the subtotal only.
                return tasasImpuesto.Where(item => (item.Item1 == TipoImpuesto.IEPS || item.Item1 == TipoImpuesto.IVA) && item.Item2 > 0).Sum(items => Subtotal * (items.Item2 / 100));
            }
        }

        /// <summary>
        /// Total de impuestos Retenidos
        /// </summary>
        public decimal ImpuestosRetenidos
        {
            get
            {
                // Same scheme for the retention kinds. Example: a Subtotal of 1000 with 10% ISR
                // and 10.6667% IVA retention gives 100 + 106.667 = 206.667, unrounded.
                return tasasImpuesto.Where(item => (item.Item1 == TipoImpuesto.RetencionISR || item.Item1 == TipoImpuesto.RetencionIVA) && item.Item2 > 0).Sum(items => Subtotal * (items.Item2 / 100));
            }
        }

        /// <summary>
        /// Subtotal del concepto # Cantidad * ValorUnitario
        /// </summary>
        public decimal Subtotal
        {
            // Recomputed on every read from the current Cantidad and ValorUnitario, so it follows
            // the latest price rather than ValorUnitarioOriginal, and it ignores Descuento.
            get { return Cantidad * ValorUnitario; }
        }

        //Extras
        private JObject jPropiedadesComplemento;
        /// <summary>
        /// Lista de tags de complemento(json) que tiene referencia al concepto
        /// </summary>
        public JObject JPropiedadesComplemento
        {
            get { return jPropiedadesComplemento; }
            set { jPropiedadesComplemento = value; }
        }

        private decimal facDesc;

        /// <summary>
        /// Propiedad de factor de descuento
        /// </summary>
        public decimal FacDesc
        {
            get { return facDesc; }
            set
            {
                facDesc = value;
            }
        }

        /// <summary>
        /// Each entry carries a base, an importe and a rate that are used as given. When the list
        /// is non-empty, ObtenerObjetoSAT turns the entries into transfer and retention nodes
        /// placed ahead of the ones derived from tasasImpuesto.
        /// </summary>
        public List<TipoImpuestoBaseImporte> TipoImpuestoBaseImporteTmp { get; set; }

        private decimal ValorUnitarioOriginal;

        private bool descartarImpuestos;
        /// <summary>
        /// Descartar la creación del nodo impuestos
        /// </summary>
        public bool DescartarImpuestos
        {
            get { return descartarImpuestos; }
            set { descartarImpuestos = value; }
        }

        /// <summary>
        /// For version 4.0, ObtenerObjetoSAT reads the c_ObjetoImpuesto key from this object to
        /// decide ObjetoImp.
        /// </summary>
        private JObject propiedadesJson;
        /// <summary>
        /// Colección de propiedades cargadas desde la propiedad Json
        /// </summary>
        public JObject PropiedadesJson
        {
            get { return propiedadesJson; }
            set { propiedadesJson = value; }
        }

        /// <summary>
        /// Propiedad temporal para indicar artículo utilizado de un producto DMS
        /// </summary>
        public dynamic ArticuloTmp { get; set; }

        /// <summary>
        /// Propiedad temporal para indicar presentación utilizado de un producto DMS
        /// </summary>
        public dynamic PresentacionTmp { get; set; }


        #endregion

        /// <summary>
        /// Starts as XXX and changes only when ObtenerObjetoSAT receives a currency, so a later
        /// call made without a currency keeps the last currency that was given.
        /// </summary>
        private c_Moneda tipoMoneda = c_Moneda.XXX;

        /// <summary>
        /// Constructor que nos permite seleccionar cantidad, unidad medida, descripcion, importe y valor
        /// </summary>
        /// <param name="cantidad">cantidad del concepto a facturar</param>
        /// <param name="unidad">unidad de medida del concepto a facturar</param>
        /// <param name="descripcion">descripción del concepto a facturar</param>
        /// <param name="importe">importe de la cantidad y valor del concepto aplicando al descuento</param>
        /// <param name="valorUnitario">precio por unidad del concepto sin aplicar descuento</param>
        /// /// <param name="noIdentificacion">Número de identificación del cocepto, cuando no se asigna, se guarda como valor vacío</param>
        public Concepto(decimal cantidad, string unidad, string descripcion, decimal importe, decimal valorUnitario, string noIdentificacion)
        {
            // Must come first, because every property assignment below writes through to this
            // object.
            comprobanteConcepto = new ComprobanteConcepto { };
            Cantidad = cantidad;
            Unidad = unidad;
            Descripcion = descripcion;
            Importe = importe;
            ValorUnitario = valorUnitario;
            // Also assigned explicitly here. When valorUnitario is 0 it stays 0, so the first
            // non-zero price set later becomes the original.
            ValorUnitarioOriginal = valorUnitario;
            // Null becomes empty here. ObtenerObjetoSAT later turns empty back into null, so the
            // SAT object holds no value for it.
            NoIdentificacion = noIdentificacion ?? string.Empty;

            tasasImpuesto = new List<Tuple<TipoImpuesto, decimal, decimal>>();
            jPropiedadesComplemento = null;
            TipoImpuestoBaseImporteTmp = new List<TipoImpuestoBaseImporte>();
            facDesc = 1;
        }

        /// <summary>
        /// Constructor que nos permite seleccionar cantidad, unidad medida, descripcion, importe y valor
        /// </summary>
        /// <param name="cantidad">cantidad del concepto a facturar</param>
        /// <param name="unidad">unidad de medida del concepto a facturar</param>
        /// <param name="descripcion">descripción del concepto a facturar</param>
        /// <param name="importe">importe de la cantidad y valor del concepto aplicando al descuento</param>
        /// <param name="valorUnitario">precio por unidad del concepto sin aplicar descuento</param>
        public Concepto(decimal cantidad, string unidad, string descripcion, decimal importe, decimal valorUnitario) : this(cantidad, unidad, descripcion, importe, valorUnitario, null)
        {
        }

        /// <summary>
        /// Uses unit H87, zero amounts and empty text. With a zero price, ValorUnitarioOriginal is
        /// taken from the first non-zero ValorUnitario set afterwards.
        /// </summary>
        public Concepto() : this(0, "H87", string.Empty, 0, 0, string.Empty)
        {

        }

        public override NombreTipoTabla ObtenerTabla()
        {
            // Any call to ObtenerTabla throws NotImplementedException.
            throw new NotImplementedException();
        }

        public override int Guardar(bool esSincronizacion = false)
        {
            // When zero prices are allowed, attribute validation is switched off before the base
            // save, so the Range and Required checks are skipped. The flag is not reset here, so
            // it stays on for later saves of this instance.
            if (ComprobanteManager.PermitirPreciosEnCero)
            {
                IgnorarValidacionesAttributos = true;
            }

            // The base save uses its own default for the flag; esSincronizacion is passed only to
            // the DAO call.
            base.Guardar();

            // The DAO returns the id of the stored row, which is kept in Id and also returned.
            Id = RalnoNex.DAO.BDManager.SEFEL.Concepto.Guardar(this, esSincronizacion);

            return Id;
        }

        public static bool Eliminar(int idConceptoEliminar) => RalnoNex.DAO.BDManager.SEFEL.Concepto.Eliminar(idConceptoEliminar);

        /// <summary>
        /// Loads the concepts of one comprobante through the DAO.
        /// </summary>
        public static List<Concepto> ObtenerListaPorIdComprobante(int idComprobante) => RalnoNex.DAO.BDManager.SEFEL.Concepto.ObtenerListaPorIdComprobante(idComprobante);

        public object ObtenerObjetoSAT(decimal? version = null)
        {
            // Passing no currency leaves tipoMoneda unchanged and skips the Importe recomputation
            // and the currency check.
            return ObtenerObjetoSAT(null, version);
        }

        public object ObtenerObjetoSAT(int? c_MonedaComprobante, decimal? version = null)
        {
            // This local refers to the same object as the field, not a copy. Every change below
            // (currency, nulled text, Impuestos, Importe) therefore stays on the concept after the
            // call returns.
            ComprobanteConcepto comprobanteConcepto = this.comprobanteConcepto;
            comprobanteConcepto.c_MonedaComprobante = c_MonedaComprobante;

            if (c_MonedaComprobante != null)
            {
                tipoMoneda = (c_Moneda)c_MonedaComprobante;
            }

            // Empty NoIdentificacion and Unidad become null so the SAT object carries no value for
            // these fields. The matching properties return null afterwards.
            if (string.IsNullOrEmpty(comprobanteConcepto.NoIdentificacion))
            {
                comprobanteConcepto.NoIdentificacion = null;
            }

            if (string.IsNullOrEmpty(comprobanteConcepto.Unidad))
            {
                comprobanteConcepto.Unidad = null;
            }


            //Establecer impuestos de los conceptos
            ComprobanteConceptoImpuestos impuestosCFDI = new ComprobanteConceptoImpuestos
            {
                Retenciones = ObtenerRetencionesConceptoSAT(comprobanteConcepto),
                Traslados = ObtenerTrasladosConceptosSAT(comprobanteConcepto, c_MonedaComprobante)
            };

            // The rate-derived retentions and transfers are already built at this point.
            // Precomputed entries are copied as given with factor Tasa. Kinds other than IVA,
            // IEPS, RetencionIVA and RetencionISR match no case and are skipped.
            if (TipoImpuestoBaseImporteTmp != null && TipoImpuestoBaseImporteTmp.Count > 0)
            {
                List<ComprobanteConceptoImpuestosRetencion> retenciones = new List<ComprobanteConceptoImpuestosRetencion>();
                List<ComprobanteConceptoImpuestosTraslado> traslados = new List<ComprobanteConceptoImpuestosTraslado>();

                foreach (var item in TipoImpuestoBaseImporteTmp)
                {
                    switch ((TipoImpuesto)item.IdTipoImpuesto)
                    {
                        case TipoImpuesto.IVA:
                        case TipoImpuesto.IEPS:
                            traslados.Add(new ComprobanteConceptoImpuestosTraslado
                            {
                                Base = item.Base,
                                Importe = item.Importe,
                                Impuesto = ComprobanteManager.ObtenerTipoImpuestoSAT((TipoImpuesto)item.IdTipoImpuesto),
                                TasaOCuota = item.Tasa,
                                TipoFactor = c_TipoFactor.Tasa
                            });
                            break;
                        case TipoImpuesto.RetencionIVA:
                        case TipoImpuesto.RetencionISR:
                            retenciones.Add(new ComprobanteConceptoImpuestosRetencion
                            {
                                Base = item.Base,
                                Importe = item.Importe,
                                Impuesto = ComprobanteManager.ObtenerTipoImpuestoSAT((TipoImpuesto)item.IdTipoImpuesto),
                                TasaOCuota = item.Tasa,
                                TipoFactor = c_TipoFactor.Tasa
                            });
                            break;
                    }
                }

                // Precomputed entries come first and the rate-derived ones are appended after
                // them. When there are no precomputed transfers, the rate-derived array is left as
                // it was.
                if (traslados != null && traslados.Count > 0 && impuestosCFDI.Traslados != null && impuestosCFDI.Traslados.Count() > 0)
                {
                    traslados.AddRange(impuestosCFDI.Traslados.ToList());
                }

                if (traslados != null && traslados.Count > 0)
                {
                    impuestosCFDI.Traslados = traslados.ToArray();
                }

                if (retenciones != null && retenciones.Count > 0 && impuestosCFDI.Retenciones != null && impuestosCFDI.Retenciones.Count() > 0)
                {
                    retenciones.AddRange(impuestosCFDI.Retenciones.ToList());
                }

                if (retenciones != null && retenciones.Count > 0)
                {
                    impuestosCFDI.Retenciones = retenciones.ToArray();
                }

                // Repeats the CFDI40114 filtering, because precomputed entries may carry IEPS or
                // ISR with a base of zero or less.
                if (impuestosCFDI.Traslados != null)
                {
                    if (impuestosCFDI.Traslados.Where(item => item.Impuesto == c_Impuesto.IEPS && item.Base <= 0).Any())
                    {
                        impuestosCFDI.Traslados = impuestosCFDI.Traslados.Where(item => item.Impuesto != c_Impuesto.IEPS || item.Base > 0).ToArray();
                    }

                    if (impuestosCFDI.Traslados.Where(item => item.Impuesto == c_Impuesto.ISR && item.Base <= 0).Any())
                    {
                        impuestosCFDI.Traslados = impuestosCFDI.Traslados.Where(item => item.Impuesto != c_Impuesto.ISR || item.Base > 0).ToArray();
                    }
                }
            }

            // Cleared first, so a tax node left from an earlier call is not kept when neither list
            // exists now.
            comprobanteConcepto.Impuestos = null;

            //Relacionar impuestos en el concepto
            if (impuestosCFDI.Retenciones != null || impuestosCFDI.Traslados != null)
            {
                comprobanteConcepto.Impuestos = impuestosCFDI;
            }

            comprobanteConcepto.Descuento = this.comprobanteConcepto.Descuento;

            // Stays 0 when no currency is given, so the limits below are then computed with zero
            // decimals.
            int numDecimal = 0;

            if (comprobanteConcepto.c_MonedaComprobante.HasValue)
            {
                switch ((c_Moneda)comprobanteConcepto.c_MonedaComprobante.Value)
                {
                    case c_Moneda.MXN:
                    case c_Moneda.USD:
                    case c_Moneda.XXX:
                        // Overwrites any importe given to the constructor. Example: 3 × 12.50
                        // gives 37.50. Any other currency throws at the default case, so only
                        // these three can be emitted.
                        comprobanteConcepto.Importe = comprobanteConcepto.Cantidad * comprobanteConcepto.ValorUnitario;
                        numDecimal = 2;
                        break;
                    default:
                        throw new Exception($"Tipo moneda {(c_Moneda)comprobanteConcepto.c_MonedaComprobante.Value} no registrada en obtener TotalImpuestosRetenidos");
                }
            }

            // Both limits are computed from the formatted string forms of the quantity and the
            // price. When Importe falls outside them, the code only breaks into an attached
            // debugger and otherwise carries on.
            decimal limiteInferior = ComprobanteManager.ObtenerLimiteInferiorValorUnitario(
                Convert.ToDecimal(comprobanteConcepto.CantidadFormateadoString), Convert.ToDecimal(comprobanteConcepto.ValorUnitarioFormateadoString), numDecimal);

            decimal limiteSuperior = ComprobanteManager.ObtenerLimiteSuperiorValorUnitario(
                Convert.ToDecimal(comprobanteConcepto.CantidadFormateadoString), Convert.ToDecimal(comprobanteConcepto.ValorUnitarioFormateadoString), numDecimal);

            if (comprobanteConcepto.Importe < limiteInferior || comprobanteConcepto.Importe > limiteSuperior)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
            }

            // No version, or any version up to 3.3, returns the wrapped object itself, and exactly
            // 4.0 returns a clone. Any other value, such as 3.4 or 4.1, reaches the exception at
            // the end.
            if (!version.HasValue || version <= 3.3m)
            {
                return comprobanteConcepto;
            }
            else if (version == 4.0m)
            {
                // The clone is taken after all the changes above, so it carries the tax node and
                // the recomputed Importe.
                RalnoNex.SAT.v40.ComprobanteConcepto40 comprobanteConcepto40 = (RalnoNex.SAT.v40.ComprobanteConcepto40)RalnoNex.SAT.v40.ComprobanteConcepto40.Clonar(comprobanteConcepto);

                // Without a usable c_ObjetoImpuesto value, ObjetoImp is derived: Item02 when at
                // least one transfer or retention exists, Item01 otherwise.
                if (this.PropiedadesJson == null || this.propiedadesJson["c_ObjetoImpuesto"] == null || string.IsNullOrEmpty(this.propiedadesJson["c_ObjetoImpuesto"].ToString()))
                {
                    RalnoNex.SAT.v40.c_ObjetoImp c_ObjetoImp = RalnoNex.SAT.v40.c_ObjetoImp.Item01;

                    if (impuestosCFDI != null && (
                        (impuestosCFDI.Traslados != null && impuestosCFDI.Traslados.Count() > 0) ||
                        (impuestosCFDI.Retenciones != null && impuestosCFDI.Retenciones.Count() > 0)))
                    {
                        c_ObjetoImp = RalnoNex.SAT.v40.c_ObjetoImp.Item02;
                    }

                    comprobanteConcepto40.ObjetoImp = c_ObjetoImp;
                }
                else
                {
                    string strObjImpProp = this.propiedadesJson["c_ObjetoImpuesto"].ToString();
                    comprobanteConcepto40.ObjetoImp = Utilerias.GetEnumValueFromXmlEnumAttributeValue<RalnoNex.SAT.v40.c_ObjetoImp>(strObjImpProp);
                }

                return comprobanteConcepto40;
            }

            throw new Exception("Versión no soportada");
        }

        /// <summary>
        /// Builds one transfer per IVA or Exento tuple, with base Cantidad × ValorUnitarioOriginal
        /// − Descuento rounded to 2 decimals away from zero. Example: 3 × 10.005 = 30.015 gives
        /// base 30.02, and at 16% the importe 4.8032 rounds to 4.80. Exento entries get importe 0,
        /// factor Exento and no rate or importe marked as specified.
        /// </summary>
        private ComprobanteConceptoImpuestosTraslado[] ObtenerTrasladosConceptosSAT(ComprobanteConcepto concepto, int? c_MonedaComprobante = null)
        {
            var impuestos =
                from item in tasasImpuesto
                where item.Item1 == TipoImpuesto.IVA || item.Item1 == TipoImpuesto.Exento
                let baseImpuesto = Math.Round(Cantidad * ValorUnitarioOriginal - Descuento, 2, MidpointRounding.AwayFromZero)
                let tasa = item.Item2 / 100
                select new ComprobanteConceptoImpuestosTraslado ()
                {
                    Base = baseImpuesto,
                    Importe = item.Item1 != TipoImpuesto.Exento ? Math.Round(baseImpuesto * tasa, 2, MidpointRounding.AwayFromZero) : 0,
                    TasaOCuota = tasa,
                    TasaOCuotaSpecified = item.Item1 != TipoImpuesto.Exento,
                    TipoFactor = item.Item1 != TipoImpuesto.Exento ? c_TipoFactor.Tasa : c_TipoFactor.Exento,
                    ImporteSpecified = item.Item1 != TipoImpuesto.Exento,
                    Impuesto = ObtenerImpuesto(item.Item1),
                    c_MonedaComprobante = c_MonedaComprobante
                };

            // IEPS tuples add their own transfers with a different base, as described in
            // AgregarIEPSAcumulado, appended after the IVA and Exento entries.
            if (tasasImpuesto.Any(item => item.Item1 == TipoImpuesto.IEPS) == true)
            {

                impuestos = AgregarIEPSAcumulado(concepto, impuestos.ToList(), tasasImpuesto);
            }

            if (impuestos.Count() > 0)
            {
                foreach (var i in impuestos)
                {
                    i.c_MonedaComprobante = (int)tipoMoneda;
                }

                /* REGLA SAT CFDI40114 - No debe incluir información del impuesto trasladado cuando la operación no es objeto de impuestos 
                 * Eliminar los traslados que tengan base en cero */

                if (impuestos.Where(item => item.Impuesto == c_Impuesto.IEPS && item.Base <= 0).Any())
                {
                    // Removes only the IEPS transfers with a base of zero or less. Example: with
                    // Cantidad 0 the IEPS entry is dropped, while a zero-base IVA entry stays.
                    impuestos = impuestos.Where(item => item.Impuesto != c_Impuesto.IEPS || item.Base > 0);     
                }

                if (impuestos.Where(item => item.Impuesto == c_Impuesto.ISR && item.Base <= 0).Any())
                {
                    impuestos = impuestos.Where(item => item.Impuesto != c_Impuesto.ISR || item.Base > 0);
                }

                return impuestos.ToArray();
            }

            // Returns null rather than an empty array, so the caller's null checks decide whether
            // a Traslados node exists and which ObjetoImp is derived.
            return null;
        }

        /// <summary>
        /// Appends one IEPS transfer per IEPS tuple to the given list and returns that same list.
        /// Unlike the IVA base, this base uses the current ValorUnitario rather than the original
        /// price.
        /// </summary>
        private List<ComprobanteConceptoImpuestosTraslado> AgregarIEPSAcumulado(ComprobanteConcepto concepto, List<ComprobanteConceptoImpuestosTraslado> traslados, List<Tuple<TipoImpuesto, decimal, decimal>> tasasImpuestoP)
        {
            var subtotal = concepto.Cantidad * concepto.ValorUnitario;

            // The IEPS base here is the line subtotal rounded to 2 decimals, without the IVA
            // already built. Example: Cantidad 2, ValorUnitario 50, IEPS 8% gives base 100 and
            // importe 8.00.
            var impuestos =
                from item in tasasImpuestoP
                where item.Item1 == TipoImpuesto.IEPS
                select new ComprobanteConceptoImpuestosTraslado ()
                {
                    Base = Math.Round(subtotal, 2, MidpointRounding.AwayFromZero),
                    Importe = Math.Round(Math.Round(subtotal, 2, MidpointRounding.AwayFromZero) * (item.Item2 / 100), 2, MidpointRounding.AwayFromZero),
                    TasaOCuota = item.Item2 / 100,
                    TasaOCuotaSpecified = true,
                    TipoFactor = c_TipoFactor.Tasa,
                    ImporteSpecified = true,
                    Impuesto = ObtenerImpuesto(item.Item1)
                };

            // The query runs here, so the new entries start with no currency set.
            traslados.AddRange(impuestos);

            return traslados;
        }

        /// <summary>
        /// Maps each internal kind to the SAT catalog: IVA, RetencionIVA and Exento become IVA,
        /// IEPS stays IEPS, and RetencionISR becomes ISR. Any other kind throws during the LINQ
        /// enumeration that calls it.
        /// </summary>
        private c_Impuesto ObtenerImpuesto(TipoImpuesto tipoImpuesto)
        {
            switch (tipoImpuesto)
            {
                case TipoImpuesto.IVA:
                case TipoImpuesto.RetencionIVA:
                    return c_Impuesto.IVA;

                case TipoImpuesto.IEPS:
                    return c_Impuesto.IEPS;

                case TipoImpuesto.RetencionISR:
                    return c_Impuesto.ISR;

                case TipoImpuesto.Exento:
                    return c_Impuesto.IVA;

                default:
                    throw new Exception($"Tipo Impuesto {tipoImpuesto} no permitido");
            }
        }

        /// <summary>
        /// Same base as the transfers, but neither the base nor the importe is rounded here.
        /// Example: 2 × 100 − 0 with 10% ISR gives base 200 and importe 20, and 10.6667% IVA
        /// retention gives 21.3334. Returns null when there is no retention tuple.
        /// </summary>
        private ComprobanteConceptoImpuestosRetencion[] ObtenerRetencionesConceptoSAT(ComprobanteConcepto concepto)
        {
            var impuestos =
                from item in tasasImpuesto
                where item.Item1 == TipoImpuesto.RetencionISR || item.Item1 == TipoImpuesto.RetencionIVA
                select new ComprobanteConceptoImpuestosRetencion()
                {
                    Base = Cantidad * ValorUnitarioOriginal - Descuento,
                    Importe = (Cantidad * ValorUnitarioOriginal - Descuento) * (item.Item2 / 100),
                    TasaOCuota = item.Item2 / 100,
                    TipoFactor = c_TipoFactor.Tasa,
                    Impuesto = ObtenerImpuesto(item.Item1)
                };

            if (impuestos.Count() > 0)
            {
                return impuestos.ToArray();
            }

            return null;
        }

        /// <summary>
        /// Obtiene la suma de los impuestos del objeto del concepto
        /// </summary>
        /// <param name="item">objeto del concepto</param>
        /// <returns></returns>
        public static decimal ObtenerImpuestos(dynamic item)
        {
            decimal totalImpuestos = 0;
            if (item.Impuestos != null)                                                             //Si tiene impuestos
            {
                if ((item.Impuestos.Traslados != null) && (((ComprobanteConceptoImpuestosTraslado[])item.Impuestos.Traslados).Count() > 0))   //Si tiene nodo de traslados
                {
                    foreach (var impuestoT in item.Impuestos.Traslados)
                    {                                                                               //Sumamos todos los impuestos de traslados
                        // Exento transfers are added too, using whatever TasaOCuota they hold,
                        // even though their rate is not marked as specified.
                        totalImpuestos += (decimal)(item.Cantidad * item.ValorUnitario * impuestoT.TasaOCuota);
                    }
                }
                if ((item.Impuestos.Retenciones != null) && (((ComprobanteConceptoImpuestosRetencion[])item.Impuestos.Retenciones).Count() > 0))//Si tiene nodo de retenciones
                {
                    foreach (var impuestoR in item.Impuestos.Retenciones)
                    {                                                                               //Sumamos todos los impuestos de retenciones
                        // Retentions reduce the total, so the result can be negative when
                        // retention rates are higher than transfer rates.
                        totalImpuestos -= (decimal)(item.Cantidad * item.ValorUnitario * impuestoR.TasaOCuota);
                    }
                }
            }

            return totalImpuestos;
        }
    }
}
