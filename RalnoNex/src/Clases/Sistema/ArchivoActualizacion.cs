/*
 * Plain data record for one update file, holding its id, FTP path with file name, update date and
 * size.
 */
using RalnoNex.Clases.Servidor;
using System;

namespace RalnoNex.Clases.Sistema
{
    public class ArchivoActualizacion
    {

        public int Id { get; set; }
        public string RutaFTPNombreArchivo { get; set; }
        public DateTime FechaActualizacion { get; set; }
        public long Tamanio { get; set; }
    }
}
