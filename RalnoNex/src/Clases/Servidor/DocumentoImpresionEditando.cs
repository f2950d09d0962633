using System;
using RalnoNex.Clases.Sistema;
using RalnoNex.Enums;

namespace RalnoNex.Clases.Servidor
{
    /// <summary>
    /// Documento de impresión (html) que se está editando (DocumentoImpresionEditando)
    /// </summary>
    public class DocumentoImpresionEditando : ObjetoBase<DocumentoImpresionEditando>
    {
        /// <summary>
        /// Tipo de documento de impresión (IdTipoDocumentoImpresion)
        /// </summary>
        public short TipoDocumentoImpresion { get; set; }
        public EstatusDocumentoImpresion EstatusDocumentoImpresion { get; set; }
        public string Html { get; set; }

        public override NombreTipoTabla ObtenerTabla()
        {
            throw new NotImplementedException();
        }
    }
}
