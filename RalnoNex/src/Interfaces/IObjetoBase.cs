/*
 * Contract for stored records: Guid and Id identity, status, a deletion flag and update time, plus
 * saving, deleting, string serialization round-trip and table lookup.
 */
using RalnoNex.Clases.Sistema;
using RalnoNex.Enums;
using System;

namespace RalnoNex.Interfaces
{
    public interface IObjetoBase
    {
        Guid Guid { get; set; }
        int Id { get; set; }
        Estatus Estatus { get; set; }
        bool Eliminado { get; set; }
        DateTime FechaActualizacion { get; set; }

        int Guardar(bool esSincronizacion = false);
        bool Eliminar();

        string Serializar();
        object DesSerializar(string cadenaXMLObjeto);
        NombreTipoTabla ObtenerTabla();
        bool ForzarTablaBase { get; set; }
    }
}
