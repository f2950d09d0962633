/*
 * Holds the payer of a server user's order: the order id and the MP-prefixed payer id, type,
 * e-mail, phone and names, plus status text derived from the inherited Estatus.
 */
using RalnoNex.Clases.Sistema;
using RalnoNex.DAO;
using RalnoNex.Enums;
using System;

namespace RalnoNex.Clases
{
    public class UsuarioServidorPayer : ObjetoBase<UsuarioServidorPayer>
    {
        public int UsuarioServidorOrdenId { get; set; }
        public string MPPayerId { get; set; }
        public string EstatusDescripcion => UtileriasCore.DescripcionEnum<Estatus>(Estatus);
        public string MPPayerType { get; set; }
        public string MPPayerEmail { get; set; }
        public string MPPayerPhoneNumber { get; set; }
        public string MPPayerFirstName { get; set; }
        public string MPPayerLastName { get; set; }

        public override NombreTipoTabla ObtenerTabla()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Leaves every property at its default.
        /// </summary>
        public UsuarioServidorPayer()
        {
        }

        public override void Cargar(int idObjeto)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Ignores esSincronizacion and calls the base save with false, then returns Id as it
        /// stands after that call.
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
