/*
 * Contract for a PAC stamping and cancellation service. It covers stamping and cancelling
 * vouchers, querying SAT status, handling pending cancellation requests and related UUIDs,
 * retrieving XML by UUID, and contract signing. RequiereCredenciales and CancelacionConsumeTimbre
 * let callers adapt to each implementation.
 */
using System;
using System.Collections.Generic;
using RalnoNex.Clases;
using RalnoNex.Clases.Sistema;
using RalnoNex.Clases.POCOS;

namespace RalnoNex.Interfaces
{
    public interface IServicioTimbradoCancelado
    {
        bool RequiereCredenciales { get; }
        bool CancelacionConsumeTimbre { get; }
        bool IgnorarActualizarComprobanteSEFEL { get; set; }

        /// <summary>
        /// Taking the voucher by ref lets an implementation replace the caller's object with the
        /// stamped one.
        /// </summary>
        RespuestaWSPAC Timbrar(ref ComprobanteObj comprobante);

        RespuestaWSPAC Cancelar(ComprobanteObj comprobante, string codigoMotivo, string folioFiscalSustitucion);
        RespuestaWSPAC ComprobanteCancelacion(ComprobanteObj comprobante);
        RespuestaWSPAC ObtenerEstatusSAT(string xmlTimbrado);
        List<string> ObtenerSolicitudesCancelacionSAT(string rFCReceptor);
        bool AceptarRechazarSolicitudCancelacionSAT(string rfcReceptor, string uuid, string aceptarRechazarStr);
        /// <summary>
        /// Returns text plus two lists of UUID pairs from one call.
        /// </summary>
        Tuple<string, List<UUIDEmisorReceptor>, List<UUIDEmisorReceptor>> ObtenerUUIDsRelacionadosCFDISAT(string rfcReceptor, string uuid);
        string ObtenerXMLDesdePACPorUUID(string rfcEmisor, string uuid);
        Tuple<bool, string, string> ObtenerContrato(DatosEmpresaFirmaContrato datosEmpresaFirmaContrato);
        Tuple<bool, string> FirmarContratoPAC(string rFC, string contrato, string privacidad, string archivoCer);
        bool VerificarRegistroCliente(Emisor emisor);
    }
}
