/*
 * Abstract base for a connector to a stamping provider (PAC). It stores the issuer credentials, a
 * provider kind and production/debug URL pairs for stamping, cancellation, registration, utilities
 * and signing, while subclasses implement stamping and cancelling, each returning a
 * RespuestaWSPAC. Timbrar takes the comprobante by ref, so an implementation may replace the
 * caller's object with a new one.
 */
namespace RalnoNex.Clases.Sistema
{
    public abstract class ServicioTimbrado<T>
    {
        private EmisorCredencial credenciales;
        private Enums.PAC tipoServicio;

        /// <summary>
        /// Each service area has a production URL and a debug URL; the constructor sets none of
        /// them, so they stay null until assigned through the properties.
        /// </summary>
        private string urlWSProduccion, urlWSDebug;
        private string urlWSProduccionCancelacion, urlWSDebugCancelacion;
        private string urlWSProduccionRegistro, urlWSDebugRegistro;
        private string urlWSProduccionUtilerias, urlWSDebugUtilerias;

        private string urlWSDebugSign, urlWSProduccionSign;
        public EmisorCredencial Credenciales { get => credenciales; set => credenciales = value; }
        public Enums.PAC TipoServicio { get => tipoServicio; set => tipoServicio = value; }
        public string UrlWSProduccion { get => urlWSProduccion; set => urlWSProduccion = value; }
        public string UrlWSDebug { get => urlWSDebug; set => urlWSDebug = value; }
        public string UrlWSProduccionCancelacion { get => urlWSProduccionCancelacion; set => urlWSProduccionCancelacion = value; }
        public string UrlWSDebugCancelacion { get => urlWSDebugCancelacion; set => urlWSDebugCancelacion = value; }
        public string UrlWSProduccionRegistro { get => urlWSProduccionRegistro; set => urlWSProduccionRegistro = value; }
        public string UrlWSDebugRegistro { get => urlWSDebugRegistro; set => urlWSDebugRegistro = value; }
        public string UrlWSProduccionUtilerias { get => urlWSProduccionUtilerias; set => urlWSProduccionUtilerias = value; }
        public string UrlWSDebugUtilerias { get => urlWSDebugUtilerias; set => urlWSDebugUtilerias = value; }
        public string UrlWSDebugSign { get => urlWSDebugSign; set => urlWSDebugSign = value; }
        public string UrlWSProduccionSign { get => urlWSProduccionSign; set => urlWSProduccionSign = value; }
        /// <summary>
        /// Read-only flags that each subclass defines for its provider: whether credentials are
        /// needed, and whether a cancellation uses up a stamp.
        /// </summary>
        public abstract bool RequiereCredenciales { get; }
        public abstract bool CancelacionConsumeTimbre { get; }

        /// <summary>
        /// Timbra el comprobante con el PAC del conector
        /// </summary>
        public abstract RespuestaWSPAC Timbrar(ref ComprobanteObj comprobante);

        /// <summary>
        /// Cancela el comprobante con el PAC del conector
        /// </summary>
        public abstract RespuestaWSPAC Cancelar(ComprobanteObj comprobante, string codigoMotivo, string folioFiscalSustitucion);

        /// <summary>
        /// Only the credentials are set here; TipoServicio keeps its enum default until assigned.
        /// </summary>
        public ServicioTimbrado(EmisorCredencial credenciales)
        {
            this.credenciales = credenciales;
        }
    }
}
