/*
 * Maps restaurant order status, kitchen status and order type enum values to display labels
 * through three static lists of id/label pairs, with the lookups grouped under the nested REST
 * class. Lookups by id fall back to "??" when the id has no entry, while the reverse lookup for
 * order status throws instead.
 */
using RalnoNex.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalnoNex.Clases.Sistema;


public static class EnumHelper
{
    public static class REST
    {
        public static string EstatusCocinaDescripcion(int idEstatusCocina)
        {
            // Linear scan; FirstOrDefault makes an unknown id yield null, which ?. and ?? turn
            // into "??". If two entries shared an id, the first listed would win.
            return estatusCocina.Where((Tuple<int, string> item) => item.Item1 == idEstatusCocina).FirstOrDefault()?.Item2 ?? "??";
        }

        public static string EstatusOrdenDescripcion(int idEstatusOrden)
        {
            return estatusOrden.Where((Tuple<int, string> item) => item.Item1 == idEstatusOrden).FirstOrDefault()?.Item2 ?? "??";
        }

        public static int IdEstatusOrden(string descripcionEstatus)
        {
            // Matches on the label, not the enum name, ignoring case through ToLower:
            // IdEstatusOrden("mesa ocupada") returns the Ocupada value, but
            // IdEstatusOrden("Ocupada") throws the not-found Exception. A null argument fails on
            // ToLower with NullReferenceException.
            return (estatusOrden.Where((Tuple<int, string> item) => item.Item2.ToLower() == descripcionEstatus.ToLower()).FirstOrDefault() ?? throw new Exception("Estatus de Orden '" + descripcionEstatus + "' no encontrado")).Item1;
        }

        public static string TipoOrdenDescripcion(int idTipoOrden)
        {
            return tipoOrden.Where((Tuple<int, string> item) => item.Item1 == idTipoOrden).FirstOrDefault()?.Item2 ?? "??";
        }
    }

    /// <summary>
    /// These labels are exactly the strings IdEstatusOrden accepts, so renaming one changes which
    /// text resolves to an id.
    /// </summary>
    private static List<Tuple<int, string>> estatusOrden = new List<Tuple<int, string>>
    {
        new Tuple<int, string>((int)EstatusOrdenRest.No_Seleccionado, "No Seleccionado"),
        new Tuple<int, string>((int)EstatusOrdenRest.Disponible, "Disponible"),
        new Tuple<int, string>((int)EstatusOrdenRest.Solicitando_Cuenta, "Solicitando Cuenta"),
        new Tuple<int, string>((int)EstatusOrdenRest.Cuenta_Solicitada, "Cuenta Solicitada"),
        new Tuple<int, string>((int)EstatusOrdenRest.Ocupada, "Mesa Ocupada"),
        new Tuple<int, string>((int)EstatusOrdenRest.Sucia, "Mesa Sucia"),
        new Tuple<int, string>((int)EstatusOrdenRest.Reservada, "Mesa Reservada"),
        new Tuple<int, string>((int)EstatusOrdenRest.Pagado, "Pagado"),
        new Tuple<int, string>((int)EstatusOrdenRest.Cancelada, "Cancelado"),
        new Tuple<int, string>((int)EstatusOrdenRest.Facturado, "Facturado")
    };

    /// <summary>
    /// Only these three kitchen states have text; any other id shows as "??".
    /// </summary>
    private static List<Tuple<int, string>> estatusCocina = new List<Tuple<int, string>>
    {
        new Tuple<int, string>((int)EstatusComandaCocinaOrdenRest.Enviada, "Enviado a Cocina"),
        new Tuple<int, string>((int)EstatusComandaCocinaOrdenRest.Preparando, "Preparando"),
        new Tuple<int, string>((int)EstatusComandaCocinaOrdenRest.Lista, "Listo")
    };

    private static List<Tuple<int, string>> tipoOrden = new List<Tuple<int, string>>
    {
        new Tuple<int, string>((int)TipoOrdenRest.Comedor, "Comedor"),
        new Tuple<int, string>((int)TipoOrdenRest.Llevar, "Llevar"),
        new Tuple<int, string>((int)TipoOrdenRest.Domicilio, "Domicilio"),
        new Tuple<int, string>((int)TipoOrdenRest.Recoger, "Recoger")
    };
}
