using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using Newtonsoft.Json.Linq;
using RalnoNex.Clases.POCOS;
using RalnoNex.Enums;
using RalnoNex.Interfaces;
using RalnoNex.SAT.v33;

namespace RalnoNex.Clases
{
    public partial class ComprobanteObj : ComprobanteObjBase, IObjetoSAT
    {
        /// <summary>
        /// Every SAT attribute property below reads and writes this object through dynamic binding.
        /// Member names are resolved only at run time, so a misspelled name or a null object fails
        /// when the property is used, not when the code is compiled.
        /// </summary>
        dynamic comprobante;

        // Emisor del comprobante
        [Required (ErrorMessage = "Emisor del comprobante no proporcionado.")]
        public Emisor Emisor { get => emisor;
            set => emisor = value; }
        Emisor emisor;

        // Reporte de progreso de ciertas acciones
        public Action<decimal, object> AccionReporteProgreso { get => accionReporteProgreso;
            // The callback receives a decimal progress value and an object payload. Callers may
            // leave it unset, so it can be null.
            set => accionReporteProgreso = value; }

        Action<decimal, object> accionReporteProgreso;

        // Receptor del comprobante
        [Required (ErrorMessage = "Receptor del comprobante no proporcionado.")]
        public Receptor Receptor
        {
            get => receptor;
            set => receptor = value;
        }

        /// <summary>
        /// The Required attributes only take effect when DataAnnotations validation is run on this
        /// object. Assigning null here is not blocked.
        /// </summary>
        Receptor receptor;

        // Conceptos del comprobante
        [Required (ErrorMessage = "Conceptos del comprobante no proporcionado.")]
        public List<Concepto> Conceptos
        {
            get => conceptos;
            set => conceptos = value;
        }

        List<Concepto> conceptos;

        // Impuesto del comprobante
        public Impuesto Impuestos
        {
            get => impuestos;
            set => impuestos = value;
        }

        Impuesto impuestos;

        // Complemento adicional
        public Complemento Complemento
        {
            get => complemento;
            set => complemento = value;
        }

        Complemento complemento;

        // Tipo de cambio de la Moneda
        decimal tipoCambio;

        // Moneda en la que se guarda y procesa el comprobante
        c_Moneda moneda;

        // Forma de pago del comprobante
        c_FormaPago formaDePago;

        // Metodo de pago del comprobante
        c_MetodoPago metodoDePago;

        // Uso del CFDI
        c_UsoCFDI usoCFDI;

        // Lugar de expedicion
        Ubicacion lugarExpedicion;

        // Número de cuenta de pago
        string numCtaPago;

        /// <summary>
        /// These fields back members declared in other parts of this partial class. They are not
        /// tied to the dynamic object, so changes here are not reflected in it.
        /// </summary>
        string cadenaOriginal;
        decimal totalImpuestos;
        decimal totalDescuentos;
        decimal totalIVA;
        decimal totalIEPS;
        decimal totalRetIVA;
        decimal totalRetISR;
        TipoDocumento tipoDocumento;
        string xmlStrBase;
        string xmlTimbrado;
        string xmlComprobanteCancelacion;
        DateTime? fechaCancelacion;
        bool correoEnviado;
        string observaciones;
        EstatusComprobante estatusComprobante;
        List<decimal> pagosMontos;
        List<PagosPagoObj> pagos;
        ComplementoPagoObj complementoPago;
        TipoComplemento tipoComplemento;
        JObject jPreComplemento;
        string numRegIdTribReceptor;
        string residenciaFiscalReceptor;
        string propiedadesJsonStr;
        PropiedadesJsonComprobante propiedadesJson;


        // versión estándar de comprobante requerido
        [Required (ErrorMessage = "versión estándar de comprobante requerido no proporcionado.")]
        public string Version {
            // Version is stored on the dynamic object, not in a field, so it follows whatever that
            // object holds.
            get => comprobante.Version;
            set => comprobante.Version = value;
        }

        // Serie del comprobante
        [Range(typeof(string), "1", "10", ErrorMessage = "El número de serie no proporcionado o excede el máximo de 10 caracteres de longitud permitidos")]
        public string Serie {
            get => comprobante.Serie;
            set => comprobante.Serie = value;
        }

        // Número de folio del comprobante
        [Range(typeof(string), "1", "20", ErrorMessage = "El folio del comprobante no especificado o excede el máximo de longitud (20 caracter(es))")]
        public string Folio {
            get => comprobante.Folio;
            set => comprobante.Folio = value;
        }

        // fecha del comprobante requerido
        [Required (ErrorMessage = "fecha del comprobante requerido no proporcionado.")]
        public DateTime Fecha {
            // The value coming from the dynamic object is converted to DateTime at run time, so a
            // stored value of another type fails on read.
            get => comprobante.Fecha;
            set => comprobante.Fecha = value;
        }

        // Sello del comprobante
        [Range(typeof(string), "1", "", ErrorMessage = "El sello digital del comprobante no especificado")]
        public string Sello {
            get => comprobante.Sello;
            set => comprobante.Sello = value;
        }

        // número de serie del certificado de sello digital que ampara al comprobante
        [Range(typeof(string), "1", "20", ErrorMessage = "El número de serie del certificado de sello digital que ampara al comprobante no especificado excede los 10 caracteres de longitud permitidos")]
        public string NoCertificado {
            get => comprobante.NoCertificado;
            set => comprobante.NoCertificado = value;
        }

        public bool ActualizarSello()
        {
            // Only the seal is written, keyed by this comprobante's Id, so Id must already
            // identify a stored row. Sello is read through the dynamic object, and the return
            // value is whatever the data layer reports.
            return DAO.BDManager.SEFEL.Comprobante.ActualizarSello(this.Id, this.Sello);
        }

        // certificado de sello digital que ampara al comprobante
        [Range(typeof(string), "1", "", ErrorMessage = "El certificado de sello digital que ampara al comprobante no especificado")]
        public string Certificado {
            get => comprobante.Certificado;
            set => comprobante.Certificado = value;
        }

        // Condiciones sobre el pago del comprobante
        [Range(typeof(string), "1", "", ErrorMessage = "Las condiciones para el pago del comprobante no especificado")]
        public string CondicionesDePago {
            get => comprobante.CondicionesDePago;
            set => comprobante.CondicionesDePago = value;
        }

        // subtotal antes de impuestos (como string), se usa para el serializado del objeto. Porque en el objeto se le
        // almacena como decimal.
        [XmlAttribute(AttributeName = "Subtotal")]
        public string xmlSubtotal
        {
            // The "0.####" format keeps at most four decimals and drops trailing zeros. For
            // example, 1234.5000 becomes "1234.5" and 10.123456 rounds to "10.1235". It uses the
            // current culture's decimal separator, and a value of zero produces "0".
            get { return Subtotal.ToString("0.####"); }
        }

        // Subtotal antes de impuestos
        [XmlIgnore]
        [Range(0, Double.MaxValue, ErrorMessage = "Subtotal de comprobante inválido")]
        public decimal Subtotal {
            // The dynamic member is named SubTotal, with a capital T, while this property is
            // Subtotal. The spelling must match the member on the dynamic object, because it is
            // resolved at run time.
            get => comprobante.SubTotal;
            set => comprobante.SubTotal = value;
        }
    }
}
