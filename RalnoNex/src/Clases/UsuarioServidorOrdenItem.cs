/*
 * Holds one line item of a server user's order: MP-prefixed item fields, a unit price, SAT product
 * and unit keys, and the item's tax rates. Saving goes through the base class. The items of an
 * order are read as a list through the server data access layer.
 */
using RalnoNex.Clases.Sistema;
using RalnoNex.DAO;
using RalnoNex.Enums;
using System;
using System.Collections.Generic;

namespace RalnoNex.Clases
{
    public class UsuarioServidorOrdenItem : ObjetoBase<UsuarioServidorOrdenItemTasaImpuesto>
    {
        public int UsuarioServidorOrdenId { get; set; }
        public string MPCurrencyId { get; set; }
        public string MPDescription { get; set; }
        public string MPId { get; set; }
        public string MPPictureUrl { get; set; }
        public decimal MPQuantity { get; set; }
        public decimal PrecioUnitario { get; set; }

        public decimal MPUnitPrice { get; set; }
        public string MPTitle { get; set; }
        public string ClaveProdServ { get; set; }
        public string ClaveUnidadSAT { get; set; }
        /// <summary>
        /// Has no initializer, so it stays null until set.
        /// </summary>
        public List<UsuarioServidorOrdenItemTasaImpuesto> ImpuestoTasas { get; set; }
        /// <summary>
        /// Computed on each read from the inherited Estatus.
        /// </summary>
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
        /// esSincronizacion is not passed on, because the base save always gets false. The Id read
        /// after that call is returned.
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


        public static List<UsuarioServidorOrdenItem> ObtenerListaPorIdOrden(int idUsuarioServidorOrden, bool cargarTasasImpuesto = false)
        {
            var lista = BDManager.SEFELServidor.UsuarioServidorOrden.ObtenerListaItems(idUsuarioServidorOrden, true);


            return lista;
        }
    }
}
