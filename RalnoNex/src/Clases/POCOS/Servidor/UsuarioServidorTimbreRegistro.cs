/*
 * Records one timbre purchase by a user with a PAC: how many were acquired and when, the payment
 * type and reference, subtotal and taxes, the proof file and its blob path, and the linked server
 * order id, plus status, update time and soft-delete flag.
 */
using System;

namespace RalnoNex.Clases.POCOS.Servidor
{
    public class UsuarioServidorTimbreRegistro
    {
        #region Propiedades

        public int Id { get; set; }

        public Guid Guid { get; set; }

        public int IdUsuario { get; set; }

        public byte IdPAC { get; set; }

        public int TimbresAdquiridos { get; set; }

        public byte IdEstatus { get; set; }

        public DateTime FechaAdquisicion { get; set; }

        public DateTime FechaActualizacion { get; set; }

        public bool Eliminado { get; set; }

        public byte IdTipoPago { get; set; }

        public string Referencia { get; set; }

        public decimal Subtotal { get; set; }

        public decimal Impuestos { get; set; }

        public string ArchivoComprobante { get; set; }

        public string RutaBlobArchivoComprobante { get; set; }
        public int UsuarioServidorOrdenId { get; set; }
        #endregion      
    }
}
