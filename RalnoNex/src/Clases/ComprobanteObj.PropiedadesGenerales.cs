/*
 * Exposes the general fields of a comprobante through properties on ComprobanteObj. Some
 * properties read and write straight through to the wrapped `comprobante` object. Others write
 * both to that object and to a local field, and read only the local field. The rest, such as the
 * totals, XML strings, status and notes, live only in local fields. `comprobante` is dereferenced
 * without a null check, so it must exist before any pass-through property is touched.
 */
using Newtonsoft.Json;
using RalnoNex.Clases.Sistema;
using RalnoNex.Enums;
using RalnoNex.Interfaces;
using RalnoNex.SAT.v33;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Xml;
using System.Xml.Serialization;

namespace RalnoNex.Clases
{
    public partial class ComprobanteObj : ComprobanteObjBase, IObjetoSAT
    {
        #region Propiedades generales: >= v33
        [Range(0, Double.MaxValue, ErrorMessage = "Importe total de descuentos aplicables antes de impuestos del comprobante inválido")]
        public decimal Descuento
        {
            get
            {
                return this.comprobante.Descuento;
            }
            set
            {
                // The value goes straight into the wrapped object; nothing is stored locally.
                this.comprobante.Descuento = value;
                // The flag follows the value: 12.5 sets it to true, and 0 clears it. Setting
                // DescuentoSpecified after this line overrides that choice.
                this.comprobante.DescuentoSpecified = (value != 0);
            }
        }
        /// <summary>
        /// The flag can be set on its own, even to true while Descuento is 0. A later Descuento
        /// assignment will overwrite it.
        /// </summary>
        public bool DescuentoSpecified
        {
            get
            {
                return this.comprobante.DescuentoSpecified;
            }
            set
            {
                this.comprobante.DescuentoSpecified = value;
            }
        }
        [Range(0, Double.MaxValue, ErrorMessage = "El tipo de cambio de la moneda usada del comprobante inválido")]
        public decimal TipoCambio
        {
            get
            {
                // Reads the local copy, not the wrapped object, so it only reflects values
                // assigned through this setter.
                return this.tipoCambio;
            }
            set
            {
                // Both copies are written together so the getter and the wrapped object agree.
                this.comprobante.TipoCambio = value;
                this.tipoCambio = value;
            }
        }
        public c_Moneda Moneda
        {
            get
            {
                return this.moneda;
            }
            set
            {
                // Same dual write as TipoCambio: the wrapped object gets the value, and the getter
                // reads the local copy.
                this.comprobante.Moneda = value;
                this.moneda = value;
            }
        }
        /// <summary>
        /// Excluded from XmlSerializer so the "Total" attribute is produced only by the xmlTotal
        /// string property.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [Range(0, Double.MaxValue, ErrorMessage = "Total de comprobante inválido")]
        public decimal Total
        {
            get
            {
                return this.comprobante.Total;
            }
            set
            {
                this.comprobante.Total = value;
            }
        }
        [XmlAttribute(AttributeName = "Total")]
        public string xmlTotal
        {
            get
            {
                // Writes at most four decimals and drops trailing zeros. For example, 1160.50
                // becomes "1160.5", 100 becomes "100", and 12.345678 becomes "12.3457".
                return this.Total.ToString("0.####");
            }
            set
            {
                // Parsing uses the current thread culture. Null or non-numeric text throws, and in
                // that case Total is left unchanged.
                this.Total = decimal.Parse(value);
            }
        }
        public c_TipoDeComprobante TipoDeComprobante
        {
            get
            {
                return this.comprobante.TipoDeComprobante;
            }
            set
            {
                this.comprobante.TipoDeComprobante = value;
            }
        }
        public c_FormaPago FormaDePago
        {
            get
            {
                return this.formaDePago;
            }
            set
            {
                // Unlike Descuento, this setter does not touch the matching Specified flag, so
                // FormaDePagoSpecified has to be set separately.
                this.comprobante.FormaPago = value;
                this.formaDePago = value;
            }
        }
        public bool FormaDePagoSpecified
        {
            get
            {
                return this.comprobante.FormaPagoSpecified;
            }
            set
            {
                this.comprobante.FormaPagoSpecified = value;
            }
        }
        public c_MetodoPago MetodoDePago
        {
            get
            {
                return this.metodoDePago;
            }
            set
            {

                // Written to the wrapped object and mirrored locally, the same way as FormaDePago.
                this.comprobante.MetodoPago = value;
                this.metodoDePago = value;
            }
        }
        public c_UsoCFDI UsoCFDI
        {
            get
            {
                return this.usoCFDI;
            }
            set
            {
                // When Receptor is null, only the local field is updated. The wrapped receptor
                // then does not get the value unless this property is set again after Receptor
                // exists.
                if (this.comprobante.Receptor != null)
                {
                    ((IReceptor)this.comprobante.Receptor).UsoCFDI = value;
                }
                this.usoCFDI = value;
            }
        }
        public Ubicacion LugarExpedicion
        {
            get
            {
                return this.lugarExpedicion;
            }
            set
            {
                // Kept only locally; this setter does not forward the value to the wrapped object.
                this.lugarExpedicion = value;
            }
        }
        public string NumCtaPago
        {
            get
            {
                return this.numCtaPago;
            }
            set
            {
                this.numCtaPago = value;
            }
        }
        public string CadenaOriginal
        {
            get
            {
                return this.cadenaOriginal;
            }
            set
            {
                this.cadenaOriginal = value;
            }
        }
        /// <summary>
        /// These totals are plain stored values. Nothing in these accessors computes them from
        /// concepts or taxes, so whoever fills them decides their consistency with Total.
        /// </summary>
        public decimal TotalImpuestos
        {
            get
            {
                return this.totalImpuestos;
            }
            set
            {
                this.totalImpuestos = value;
            }
        }
        public decimal TotalDescuentos
        {
            get
            {
                return this.totalDescuentos;
            }
            set
            {
                this.totalDescuentos = value;
            }

        }
        public decimal TotalIVA
        {
            get
            {
                return this.totalIVA;
            }
            set
            {
                this.totalIVA = value;
            }
        }
        public decimal TotalIEPS
        {
            get
            {
                return this.totalIEPS;
            }
            set
            {
                this.totalIEPS = value;
            }
        }
        public decimal TotalRetIVA
        {
            get
            {
                return this.totalRetIVA;
            }
            set
            {
                this.totalRetIVA = value;
            }
        }
        public decimal TotalRetISR
        {
            get
            {
                return this.totalRetISR;
            }
            set
            {
                this.totalRetISR = value;
            }
        }
        public TipoDocumento TipoDocumento
        {
            get
            {
                return this.tipoDocumento;
            }
            set
            {
                this.tipoDocumento = value;
            }
        }
        [System.Xml.Serialization.XmlIgnore]
        [JsonIgnore]
        public string TipoDocumentoDescripcion
        {
            get
            {
                // Recomputed from the enum on every read. It is skipped by both XML and JSON
                // serialization because it has no setter to restore it.
                return UtileriasCore.DescripcionEnum(tipoDocumento);
            }
        }
        public string XmlTimbrado
        {
            get
            {
                return this.xmlTimbrado;
            }
            set
            {
                this.xmlTimbrado = value;
            }
        }
        public string XmlComprobanteCancelacion
        {
            get
            {
                return this.xmlComprobanteCancelacion;
            }
            set
            {
                this.xmlComprobanteCancelacion = value;
            }
        }
        /// <summary>
        /// Nullable; it reads null until a value is assigned.
        /// </summary>
        public DateTime? FechaCancelacion
        {
            get
            {
                return this.fechaCancelacion;
            }
            set
            {
                this.fechaCancelacion = value;
            }
        }
        public bool CorreoEnviado
        {
            get
            {
                return this.correoEnviado;
            }
            set
            {
                this.correoEnviado = value;
            }
        }
        public string Observaciones
        {
            get
            {
                return this.observaciones;
            }
            set
            {
                this.observaciones = value;
            }
        }
        public EstatusComprobante EstatusComprobante
        {
            get
            {
                return this.estatusComprobante;
            }
            set
            {
                this.estatusComprobante = value;
            }
        }
        /// <summary>
        /// Skipped by both serializers, so the list is lost on a round trip. The getter returns the
        /// stored instance itself, so changes to it affect this object.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [JsonIgnore]
        public List<decimal> PagosMontos
        {
            get
            {
                return this.pagosMontos;
            }
            set
            {
                this.pagosMontos = value;
            }
        }
        #endregion

    }
}
