/*
 * A branch linked to its company through IdEmpresa, with a branch number and a description.
 */
using System;

namespace RalnoNex.Clases.Servidor
{
    public class SucursalPOCO
    {
        public int Id { get; set; }
        public Guid Guid { get; set; }
        public int IdEmpresa { get; set; }
        public int NoSucursal { get; set; }
        public string Descripcion { get; set; }
    }
}
