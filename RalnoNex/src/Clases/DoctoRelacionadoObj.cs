/*
 * Wraps a payment-complement related-document record so callers read and write its fields through
 * properties, and keeps an order total, the CFDI XML and a JSON bag of extra properties beside it.
 * ObtenerObjetoSAT is the export step. It first normalizes the currency and series fields in
 * place. For versions up to 3.3 it hands out the wrapped record itself; for version 4 it copies
 * the record into the newer type.
 */
using Newtonsoft.Json;
using RalnoNex.Clases.Sistema;
using RalnoNex.DAO;
using RalnoNex.Interfaces;
using RalnoNex.SAT;
using RalnoNex.SAT.v33;
using System;
using System.ComponentModel.DataAnnotations;

namespace RalnoNex.Clases
{
    public class DoctoRelacionadoObj : ObjetoBase<DoctoRelacionadoObj>, IObjetoSAT
    {
        private static readonly NLog.Logger log = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Backing record for most properties, created in the constructor. Version 3.3 exports
        /// return this same instance, so later setter calls change the exported object.
        /// </summary>
        private PagosPagoDoctoRelacionado doctoRelacionado;
        private decimal total;
        private string xmlCFDI;
        private string propiedadesJsonStr;
        private Clases.POCOS.PropiedadesJsonDocumentoRelacionadoP propiedadesJson;

        public string IdDocumento { get => doctoRelacionado.IdDocumento; set => doctoRelacionado.IdDocumento = value; }
        public string Serie { get => doctoRelacionado.Serie; set => doctoRelacionado.Serie = value; }
        public string Folio { get => doctoRelacionado.Folio; set => doctoRelacionado.Folio = value; }
        public c_Moneda Moneda { get => doctoRelacionado.MonedaDR; set => doctoRelacionado.MonedaDR = value; }
        public string MonedaDescripcion { get => UtileriasCore.DescripcionEnum(doctoRelacionado.MonedaDR); }
        /// <summary>
        /// The Specified flag is true only for positive values, so a zero or negative rate is
        /// marked absent for XML serialization. The three amount properties below follow the same
        /// rule.
        /// </summary>
        public decimal TipoCambio { get => doctoRelacionado.TipoCambioDR; set { doctoRelacionado.TipoCambioDR = value; doctoRelacionado.TipoCambioDRSpecified = value > 0; } }
        public c_MetodoPago MetodoDePago { get => doctoRelacionado.MetodoDePagoDR; set => doctoRelacionado.MetodoDePagoDR = value; }
        public string MetodoDePagoDescripcion { get => UtileriasCore.DescripcionEnum(doctoRelacionado.MetodoDePagoDR); }
        public decimal Total { get => total; set => total = value; }
        /// <summary>
        /// Stored as a string: a null value reads as 0, and non-numeric text throws on read.
        /// </summary>
        public int NumParcialidad { get => Convert.ToInt32(doctoRelacionado.NumParcialidad); set => doctoRelacionado.NumParcialidad = value.ToString(); }
        public decimal ImporteSaldoAnt { get => doctoRelacionado.ImpSaldoAnt; set { doctoRelacionado.ImpSaldoAnt = value; doctoRelacionado.ImpSaldoAntSpecified = value > 0; } }
        public decimal ImportePagado { get => doctoRelacionado.ImpPagado; set { doctoRelacionado.ImpPagado = value; doctoRelacionado.ImpPagadoSpecified = value > 0; } }
        public decimal ImporteSaldoInsoluto { get => doctoRelacionado.ImpSaldoInsoluto; set { doctoRelacionado.ImpSaldoInsoluto = value; doctoRelacionado.ImpSaldoInsolutoSpecified = value > 0; } }
        public string XmlCFDI { get => xmlCFDI; set => xmlCFDI = value; }
        /// <summary>
        /// Reading serializes the current PropiedadesJson each time. Writing non-empty JSON
        /// replaces the cached object. Writing null or empty assigns a fresh empty object through
        /// PropiedadesJson.
        /// </summary>
        public string PropiedadesJsonStr { get => JsonConvert.SerializeObject(PropiedadesJson); set { if (!string.IsNullOrEmpty(value)) { propiedadesJson = JsonConvert.DeserializeObject<Clases.POCOS.PropiedadesJsonDocumentoRelacionadoP>(value); } else PropiedadesJson = new Clases.POCOS.PropiedadesJsonDocumentoRelacionadoP(); } }
        /// <summary>
        /// Built lazily: the first read deserializes propiedadesJsonStr when present, otherwise it
        /// creates an empty object and caches its JSON. Assigning null stores a fresh empty object.
        /// </summary>
        public Clases.POCOS.PropiedadesJsonDocumentoRelacionadoP PropiedadesJson { get { if (propiedadesJson == null) { if (!string.IsNullOrEmpty(propiedadesJsonStr)) propiedadesJson = JsonConvert.DeserializeObject<Clases.POCOS.PropiedadesJsonDocumentoRelacionadoP>(propiedadesJsonStr); else { propiedadesJson = new Clases.POCOS.PropiedadesJsonDocumentoRelacionadoP(); propiedadesJsonStr = JsonConvert.SerializeObject(propiedadesJson); } } return propiedadesJson; } set { propiedadesJson = value; if (value != null) { propiedadesJsonStr = JsonConvert.SerializeObject(PropiedadesJson); } else propiedadesJson = new Clases.POCOS.PropiedadesJsonDocumentoRelacionadoP(); } }

        public override NombreTipoTabla ObtenerTabla()
        {
            throw new NotImplementedException();
        }

        public DoctoRelacionadoObj()
        {
            doctoRelacionado = new PagosPagoDoctoRelacionado();
        }

        public override void Cargar(int idObjeto)
        {
            throw new NotImplementedException();
        }

        public override int Guardar(bool esSincronizacion = false)
        {
            // The base save runs first with false whatever esSincronizacion is, and the DAO then
            // returns the Id for this record.
            base.Guardar(false);
            Id = RalnoNex.DAO.BDManager.SEFEL.DocumentoRelacionado.Guardar(this, esSincronizacion);
            return Id;
        }

        public override bool Eliminar()
        {
            throw new NotImplementedException();
        }

        public object ObtenerObjetoSAT(decimal? version = null)
        {
            try
            {

                // A peso document carries no exchange rate, so any rate that was set is zeroed and
                // flagged absent.
                if (doctoRelacionado.MonedaDR == c_Moneda.MXN)
                {
                    doctoRelacionado.TipoCambioDR = 0;
                    doctoRelacionado.TipoCambioDRSpecified = false;
                }


                if (string.IsNullOrEmpty(doctoRelacionado.Serie)) doctoRelacionado.Serie = null;

                switch (version)
                {


                    // A null version matches neither case, because the lifted comparison with null
                    // is false, and it throws below. For example, 3.3 returns the wrapped record,
                    // 4 builds a new object and 3.5 throws.
                    case var value when value <= 3.3m:
                        return doctoRelacionado;
                    case 4m:
                        // EquivalenciaDR is fixed at 1 and the taxes come from
                        // PropiedadesJson.Impuestos. The exchange rate and payment method are not
                        // copied.
                        return new global::PagosPagoDoctoRelacionado20() { Folio = doctoRelacionado.Folio, IdDocumento = doctoRelacionado.IdDocumento, ImpPagado = doctoRelacionado.ImpPagado, ImpSaldoAnt = doctoRelacionado.ImpSaldoAnt, ImpSaldoInsoluto = doctoRelacionado.ImpSaldoInsoluto, MonedaDR = doctoRelacionado.MonedaDR, EquivalenciaDR = 1, NumParcialidad = doctoRelacionado.NumParcialidad, Serie = doctoRelacionado.Serie, ImpuestosDR = PropiedadesJson.Impuestos };
                    default:
                        throw new Exception($"Version '{version}' no implementado en docuemnto relacionado obtener objeteo sat");
                }
            }
            catch (Exception e)

            {
                // Logs the error, then rethrows it with its original stack trace.
                log.Error("Error en ObtenerObjetoSAT", e);
                throw;
            }
        }
    }
}
