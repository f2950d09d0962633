/*
 * Holds one tax rate for an order item: the id of the item it belongs to, the tax type and the
 * rate, with status text derived from the inherited Estatus.
 */
using RalnoNex.Clases.Sistema;
using RalnoNex.DAO;
using RalnoNex.Enums;
using System;

namespace RalnoNex.Clases
{
    public class UsuarioServidorOrdenItemTasaImpuesto : ObjetoBase<UsuarioServidorOrdenItemTasaImpuesto>
    {
        public int UsuarioServidorOrdenItemId { get; set; }
        public TipoImpuesto TipoImpuesto { get; set; }
        public decimal Tasa { get; set; }
        public string EstatusDescripcion => UtileriasCore.DescripcionEnum<Estatus>(Estatus);

        public override NombreTipoTabla ObtenerTabla()
        {
            throw new NotImplementedException();
        }

        public override void Cargar(int idObjeto)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Saves through the base class with false whatever esSincronizacion is, then returns Id.
        /// </summary>
        public override int Guardar(bool esSincronizacion = false)
        {
            base.Guardar(false);
            return Id;
        }

        public override bool Eliminar()
        {
            throw new NotImplementedException();
        }

        public static bool Eliminar(int idUsuarioEliminar)
        {
            throw new NotImplementedException();
        }
    }
}
