/*
 * Represents one payment. Most properties read and write a wrapped PagosPago, Serie and Folio go
 * to a ComprobanteObj, and the related documents sit in a separate list. Extra data is held twice,
 * as a parsed PropiedadesJsonPagosPago and as its JSON text, and the two accessors try to keep
 * them in step. ObtenerObjetoSATSimple fills the wrapped PagosPago's document array and returns
 * it. ObtenerObjetoSATSimple20 builds a fresh PagosPago20 from the current values, converts
 * documents with version 4.0 and adds tax totals drawn from their JSON data.
 */
namespace RalnoNex.Clases
{
    using Newtonsoft.Json;
    using NLog;
    using RalnoNex.Clases.POCOS;
    using RalnoNex.Clases.Sistema;
    using RalnoNex.DAO;
    using RalnoNex.Interfaces;
    using RalnoNex.SAT.v33;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;

    public class PagosPagoObj : ObjetoBase<PagosPagoObj>, IObjetoSAT
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Created in the constructor. The properties from FechaPago through SelloPago all pass
        /// through to it, so it carries the state that ObtenerObjetoSATSimple returns.
        /// </summary>
        private PagosPago pagosPago;
        /// <summary>
        /// Serie and Folio read and write this object. Replacing it through Comprobante changes
        /// what they return, and setting it to null makes them throw.
        /// </summary>
        private ComprobanteObj comprobante;
        /// <summary>
        /// Not assigned in the constructor, so it is null until DoctosRelacionados is set. Every
        /// conversion method reads its Count and indexes it.
        /// </summary>
        private List<DoctoRelacionadoObj> doctosRelacionados;
        /// <summary>
        /// JSON text and parsed form of the same extra data; the PropiedadesJson getter fills
        /// whichever one is missing on first read.
        /// </summary>
        private string propiedadesJsonStr;
        private PropiedadesJsonPagosPago propiedadesJson;

        public ComprobanteObj Comprobante
        {
            get
            {
                return comprobante;
            }

            set
            {
                comprobante = value;
            }
        }

        public string Serie
        {
            get { return comprobante.Serie; }
            set { comprobante.Serie = value; }
        }

        public string Folio
        {
            get { return comprobante.Folio; }
            set { comprobante.Folio = value; }
        }

        public DateTime FechaPago
        {
            get { return pagosPago.FechaPago; }
            set { pagosPago.FechaPago = value; }
        }

        public c_FormaPago FormaDePago
        {
            get { return pagosPago.FormaDePagoP; }
            set { pagosPago.FormaDePagoP = value; }
        }

        public c_Moneda Moneda
        {
            get { return pagosPago.MonedaP; }
            set { pagosPago.MonedaP = value; }
        }

        public decimal TipoCambio
        {
            get { return pagosPago.TipoCambioP; }
            set { pagosPago.TipoCambioP = value; }
        }

        public decimal Monto
        {
            get { return pagosPago.Monto; }
            set { pagosPago.Monto = value; }
        }

        public string NumOperacion
        {
            get { return pagosPago.NumOperacion; }
            set { pagosPago.NumOperacion = value; }
        }

        public string RfcEmisorCtaOrd
        {
            get { return pagosPago.RfcEmisorCtaOrd; }
            set { pagosPago.RfcEmisorCtaOrd = value; }
        }

        public string NomBancoOrdExt
        {
            get { return pagosPago.NomBancoOrdExt; }
            set { pagosPago.NomBancoOrdExt = value; }
        }

        public string CtaOrdenante
        {
            get { return pagosPago.CtaOrdenante; }
            set { pagosPago.CtaOrdenante = value; }
        }

        public string RfcEmisorCtaBen
        {
            get { return pagosPago.RfcEmisorCtaBen; }
            set { pagosPago.RfcEmisorCtaBen = value; }
        }

        public string CtaBeneficiario
        {
            get { return pagosPago.CtaBeneficiario; }
            set { pagosPago.CtaBeneficiario = value; }
        }

        public c_TipoCadenaPago TipoCadPago
        {
            get
            {
                return pagosPago.TipoCadPago;
            }
            set
            {
                // A value whose integer form is 255 is ignored: neither the field nor
                // TipoCadPagoSpecified changes, so any earlier value stays. Any other value also
                // sets TipoCadPagoSpecified to true, and nothing in this class sets it back to
                // false.
                if (Convert.ToInt32(value) != 255)
                {
                    pagosPago.TipoCadPago = value;
                    pagosPago.TipoCadPagoSpecified = true;
                }
            }
        }

        public byte[] CertPago
        {
            get { return pagosPago.CertPago; }
            set { pagosPago.CertPago = value; }
        }

        public string CadPago
        {
            get { return pagosPago.CadPago; }
            set { pagosPago.CadPago = value; }
        }

        public byte[] SelloPago
        {
            get { return pagosPago.SelloPago; }
            set { pagosPago.SelloPago = value; }
        }


        public List<DoctoRelacionadoObj> DoctosRelacionados
        {
            get { return doctosRelacionados; }
            set { doctosRelacionados = value; }
        }

        public string PropiedadesJsonStr
        {
            get
            {
                // Always serializes through the PropiedadesJson getter, so the text reflects the
                // parsed object rather than the stored string. On a fresh instance, reading it
                // first creates an empty object.
                return JsonConvert.SerializeObject(PropiedadesJson);
            }
            set
            {
                // Non-empty text is parsed into propiedadesJson only, and propiedadesJsonStr keeps
                // its old content. Null or empty text goes through the PropiedadesJson setter,
                // which stores a new empty object and its JSON.
                if (!string.IsNullOrEmpty(value))
                    propiedadesJson = JsonConvert.DeserializeObject<PropiedadesJsonPagosPago>(value);
                else
                    PropiedadesJson = new PropiedadesJsonPagosPago();
            }
        }

        public PropiedadesJsonPagosPago PropiedadesJson
        {
            get
            {
                if (propiedadesJson == null)
                {
                    // Lazy load: stored text is parsed once and cached. Without text, an empty
                    // object is created and its JSON is kept so both forms match.
                    if (!string.IsNullOrEmpty(propiedadesJsonStr))
                    {
                        propiedadesJson = JsonConvert.DeserializeObject<PropiedadesJsonPagosPago>(propiedadesJsonStr);
                    }
                    else
                    {
                        propiedadesJson = new PropiedadesJsonPagosPago();
                        propiedadesJsonStr = JsonConvert.SerializeObject(propiedadesJson);
                    }
                }

                return propiedadesJson;
            }
            set
            {
                propiedadesJson = value;
                // A non-null value also refreshes the text. A null value is swapped for an empty
                // object, but propiedadesJsonStr keeps its previous text.
                if (value != null)
                    propiedadesJsonStr = JsonConvert.SerializeObject(PropiedadesJson);
                else
                    propiedadesJson = new PropiedadesJsonPagosPago();
            }
        }

        public override NombreTipoTabla ObtenerTabla()
        {
            throw new NotImplementedException();
        }

        public PagosPagoObj()
        {
            pagosPago = new PagosPago();
            comprobante = new ComprobanteObj(null);
        }

        public override void Cargar(int idObjeto)
        {
            throw new NotImplementedException();
        }

        public override int Guardar(bool esSincronizacion = false)
        {
            base.Guardar(false);
            // The base save always gets false; the data access result replaces Id and is returned.
            Id = BDManager.SEFEL.PagosPago.Guardar(this, esSincronizacion);
            return Id;
        }

        public override bool Eliminar()
        {
            throw new NotImplementedException();
        }

        public object ObtenerObjetoSAT(decimal? version = null)
        {
            // Builds a new array sized to the list on every call, so entries from earlier calls
            // are dropped. It is stored on the wrapped object, and each document is converted with
            // no version argument.
            pagosPago.DoctoRelacionado = new PagosPagoDoctoRelacionado[DoctosRelacionados.Count];

            for (int i = 0; i <= DoctosRelacionados.Count - 1; i++)
            {
                pagosPago.DoctoRelacionado[i] = (PagosPagoDoctoRelacionado)DoctosRelacionados[i].ObtenerObjetoSAT();
            }

            return ObtenerArrayAnyPagosSAT();
        }

        public PagosPago ObtenerObjetoSATSimple()
        {
            // Same rebuild, but documents are converted with ComprobanteManager.VersionCFDIActual.
            // The wrapped instance itself is returned, so the caller and this object share its
            // state.
            pagosPago.DoctoRelacionado = new PagosPagoDoctoRelacionado[DoctosRelacionados.Count];

            for (int i = 0; i <= DoctosRelacionados.Count - 1; i++)
            {
                pagosPago.DoctoRelacionado[i] = (PagosPagoDoctoRelacionado)DoctosRelacionados[i].ObtenerObjetoSAT(ComprobanteManager.VersionCFDIActual);
            }

            return pagosPago;
        }

        public PagosPago20 ObtenerObjetoSATSimple20()
        {
            // Builds a new PagosPago20 on each call, copied from the current properties; inside
            // this method the local variable hides the field, which stays untouched.
            // TipoCadPagoSpecified here follows whether CadPago has text, not the flag kept on the
            // wrapped object. TipoCambioPSpecified is true only for a positive rate, so 0 leaves
            // it off.
            PagosPago20 pagosPago = new PagosPago20()
            {
                CadPago = this.CadPago,
                CertPago = this.CertPago,
                CtaBeneficiario = this.CtaBeneficiario,
                CtaOrdenante = this.CtaOrdenante,
                FechaPago = this.FechaPago,
                FormaDePagoP = this.FormaDePago,
                MonedaP = this.Moneda,
                Monto = this.Monto,
                NomBancoOrdExt = this.NomBancoOrdExt,
                NumOperacion = this.NumOperacion,
                RfcEmisorCtaBen = this.RfcEmisorCtaBen,
                RfcEmisorCtaOrd = this.RfcEmisorCtaOrd,
                SelloPago = this.SelloPago,
                TipoCadPago = this.TipoCadPago,
                TipoCadPagoSpecified = string.IsNullOrEmpty(this.CadPago) ? false : true,
                TipoCambioP = this.TipoCambio,
                TipoCambioPSpecified = this.TipoCambio > 0
            };

            pagosPago.DoctoRelacionado = new PagosPagoDoctoRelacionado20[DoctosRelacionados.Count];

            for (int i = 0; i <= DoctosRelacionados.Count - 1; i++)
            {
                // Each document is converted with version 4.0 and cast to the 20 type. If that
                // conversion returns another type, the cast throws.
                pagosPago.DoctoRelacionado[i] = (PagosPagoDoctoRelacionado20)DoctosRelacionados[i].ObtenerObjetoSAT(4.0M);
            }

            // ToList passes a copy of the list, so the helper cannot change DoctosRelacionados.
            // The result is null when no document carries taxes.
            pagosPago.ImpuestosP = ObtenerImpuestosPagosPagoDeDoctosRel(DoctosRelacionados.ToList());

            return pagosPago;
        }

        /// <summary>
        /// Collects every transfer and retention found in each document's
        /// PropiedadesJson.Impuestos, then totals them. Transfers are grouped by tax, rate and
        /// factor type with BaseP and ImporteP summed; retentions are grouped by tax with ImporteP
        /// summed.
        /// </summary>
        private PagosPagoImpuestosP ObtenerImpuestosPagosPagoDeDoctosRel(List<DoctoRelacionadoObj> doctoRelacionadoObjs)
        {
            PagosPagoImpuestosP impuestosP = new PagosPagoImpuestosP();
            List<PagosPagoImpuestosPTrasladoP> trasladosP = new List<PagosPagoImpuestosPTrasladoP>();
            List<PagosPagoImpuestosPRetencionP> retencionesP = new List<PagosPagoImpuestosPRetencionP>();

            foreach (DoctoRelacionadoObj doctoRelacionadoObj in doctoRelacionadoObjs)
            {
                // A document with no Impuestos, or with null or empty lists, adds nothing.
                if (doctoRelacionadoObj.PropiedadesJson.Impuestos != null)
                {
                    if (doctoRelacionadoObj.PropiedadesJson.Impuestos.TrasladosDR != null && doctoRelacionadoObj.PropiedadesJson.Impuestos.TrasladosDR.Count() > 0)
                    {
                        foreach (PagosPagoDoctoRelacionadoImpuestosDRTrasladoDR trasladoDR in doctoRelacionadoObj.PropiedadesJson.Impuestos.TrasladosDR)
                        {
                            // Exento entries keep their base, but their rate and amount are
                            // flagged as not specified.
                            trasladosP.Add(new PagosPagoImpuestosPTrasladoP()
                            {
                                BaseP = trasladoDR.BaseDR,
                                ImporteP = trasladoDR.ImporteDR,
                                ImpuestoP = trasladoDR.ImpuestoDR,
                                TasaOCuotaP = trasladoDR.TasaOCuotaDR,
                                TipoFactorP = trasladoDR.TipoFactorDR,
                                TasaOCuotaPSpecified = trasladoDR.TipoFactorDR != c_TipoFactor.Exento,
                                ImportePSpecified = trasladoDR.TipoFactorDR != c_TipoFactor.Exento
                            });
                        }
                    }

                    if (doctoRelacionadoObj.PropiedadesJson.Impuestos.RetencionesDR != null && doctoRelacionadoObj.PropiedadesJson.Impuestos.RetencionesDR.Count() > 0)
                    {
                        foreach (PagosPagoDoctoRelacionadoImpuestosDRRetencionDR retencionDR in doctoRelacionadoObj.PropiedadesJson.Impuestos.RetencionesDR)
                        {
                            // Retentions copy only amount and tax; no base or rate is kept for
                            // them.
                            retencionesP.Add(new PagosPagoImpuestosPRetencionP()
                            {
                                ImporteP = retencionDR.ImporteDR,
                                ImpuestoP = retencionDR.ImpuestoDR
                            });
                        }
                    }
                }
            }

            if (trasladosP != null && trasladosP.Count > 0)
            {
                // Example: two transfers with the same tax, TasaOCuota and factor type, with bases
                // 100 and 50 and amounts 16 and 8, merge into one entry with BaseP 150 and
                // ImporteP 24. A different rate or factor type gives a separate entry.
                impuestosP.TrasladosP = trasladosP
                    .GroupBy(item => new { item.ImpuestoP, item.TasaOCuotaP, item.TipoFactorP })
                    .Select(items => new PagosPagoImpuestosPTrasladoP()
                    {
                        ImpuestoP = items.Key.ImpuestoP,
                        TasaOCuotaP = items.Key.TasaOCuotaP,
                        TipoFactorP = items.Key.TipoFactorP,
                        BaseP = items.Sum(itemx => itemx.BaseP),
                        ImporteP = items.Sum(itemx => itemx.ImporteP),
                        TasaOCuotaPSpecified = items.Key.TipoFactorP != c_TipoFactor.Exento,
                        ImportePSpecified = items.Key.TipoFactorP != c_TipoFactor.Exento
                    })
                    .ToList()
                    .ToArray();
            }

            if (retencionesP != null && retencionesP.Count > 0)
            {
                // Grouping is by tax alone, so ISR amounts of 10 and 5 from different documents
                // become one ISR entry of 15.
                impuestosP.RetencionesP = retencionesP
                    .GroupBy(item => item.ImpuestoP)
                    .Select(items => new PagosPagoImpuestosPRetencionP()
                    {
                        ImpuestoP = items.Key,
                        ImporteP = items.Sum(itemx => itemx.ImporteP)
                    })
                    .ToList()
                    .ToArray();
            }

            // Returns null instead of an empty container when nothing was collected, so ImpuestosP
            // ends up null for payments whose documents carry no taxes.
            if (impuestosP.RetencionesP == null && impuestosP.TrasladosP == null)
                return null;

            return impuestosP;
        }

        private XmlElement[] ObtenerArrayAnyPagosSAT()
        {
            return null;
        }
    }
}
