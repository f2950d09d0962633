/*
 * Carries the outcome of a call to a CFDI certification or stamping web service as plain settable
 * properties: an error flag with number, message and exception type, the returned XML and stamp,
 * byte arrays for the two-dimensional code and the PDF, and cancellation status fields. Only the
 * constructor's four values are set at creation, and every other member stays null until a caller
 * assigns it.
 */
namespace RalnoNex.Clases.POCOS
{
    /// <summary>
    /// Contiene respuesta de un WS de certificacion/Timbrado de CFDI
    /// </summary>
    public class RespuestaWSPACBase
    {
        #region * Variables Globales *

        /// <summary>
        /// Backing fields for the properties below; each property reads and writes its field
        /// directly with no checks or conversion, so empty strings and nulls pass through
        /// unchanged.
        /// </summary>
        private string descripcion;
        private string numeroError;
        private string mensaje;
        private string xmlComprobante;
        private byte[] codigoBidimensional;
        private string xmlTimbre;
        private bool huboError;
        private string tipoExcepcion;
        private byte[] archivoPDF;
        private string esCancelable;
        private string estado;
        private string estatusCancelacion;
        private string estatusUUID;
        private string contrato;
        private string privacidad;

        #endregion

        #region * Propiedades Publicas *

        public string Descripcion
        {
            get { return descripcion; }
            set { descripcion = value; }
        }

        public string NumeroError
        {
            get { return numeroError; }
            set { numeroError = value; }
        }
        public string Mensaje
        {
            get { return mensaje; }
            set { mensaje = value; }
        }
        public string XmlComprobante
        {
            get { return xmlComprobante; }
            set { xmlComprobante = value; }
        }
        /// <summary>
        /// Raw bytes held as given; null unless assigned after construction.
        /// </summary>
        public byte[] CodigoBidimensional
        {
            get { return codigoBidimensional; }
            set { codigoBidimensional = value; }
        }
        public string XmlTimbre
        {
            get { return xmlTimbre; }
            set { xmlTimbre = value; }
        }
        /// <summary>
        /// Set by the constructor; nothing here ties the error number or message to this flag, so
        /// they agree only as far as the caller fills them.
        /// </summary>
        public bool HuboError
        {
            get { return huboError; }
            set { huboError = value; }
        }

        /// <summary>
        /// Tipo de excepcion comun existente en los WS consumidos
        /// </summary>
        public string TipoExcepcion
        {
            get { return tipoExcepcion; }
            set { tipoExcepcion = value; }
        }

        /// <summary>
        /// Contenido del archivo PDF
        /// </summary>
        public byte[] ArchivoPDF
        {
            get { return archivoPDF; }
            set { archivoPDF = value; }
        }

        /// <summary>
        /// Informacion de la cancelacion de la factura
        /// </summary>
        public string EsCancelable
        {
            // Kept as text like the other cancellation fields, so callers compare strings rather
            // than a boolean.
            get { return esCancelable; }
            set { esCancelable = value; }
        }
        public string Estado
        {
            get { return estado; }
            set { estado = value; }
        }

        public string EstatusCancelacion
        {
            get { return estatusCancelacion; }
            set { estatusCancelacion = value; }
        }

        public string EstatusUUID
        {
            get { return estatusUUID; }
            set { estatusUUID = value; }
        }

        public string Contrato
        {
            get { return contrato; }
            set { contrato = value; }
        }
        public string Privacidad
        {
            get { return privacidad; }
            set { privacidad = value; }
        }

        #endregion

        #region * Constructores *

        /// <summary>
        /// Constructor testigo simple  
        /// </summary>
        public RespuestaWSPACBase(bool huboError, string numeroError, string mensaje, string cadenaTimbre)
        {
            // The stamp arrives as cadenaTimbre and is stored in XmlTimbre; XmlComprobante, the
            // byte arrays and the cancellation fields keep their defaults. With no parameterless
            // constructor, every instance needs these four values up front.
            this.huboError = huboError;
            this.numeroError = numeroError;
            this.mensaje = mensaje;
            this.xmlTimbre = cadenaTimbre;
        }
        #endregion
    }
}
