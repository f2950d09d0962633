/*
 * A company with id, Guid, name and its SucursalPOCO branches. The constructor starts Sucursales
 * as an empty list, not null.
 */
using System;
using System.Collections.Generic;

namespace RalnoNex.Clases.Servidor
{
    public class EmpresaPOCO
    {
        public int Id { get; set; }
        public Guid Guid { get; set; }
        public string Nombre { get; set; }
        public List<SucursalPOCO> Sucursales { get; set; }

        public EmpresaPOCO() {
            Sucursales = new List<SucursalPOCO>();
        }
    }
}
