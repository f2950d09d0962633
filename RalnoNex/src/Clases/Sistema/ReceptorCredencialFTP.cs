using RalnoNex.DAO;
using RalnoNex.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ReceptorCredencialFTPDAO = RalnoNex.DAO.BDManager.SEFEL.ReceptorCredencialFTP;

namespace RalnoNex.Clases.Sistema
{
    /// <summary>
    /// Clase que representa la credencial de acceso al servicio FTP de un receptor
    /// </summary>
    public class ReceptorCredencialFTP : ObjetoBase<ReceptorCredencialFTP>
    {

        /*Propiedades y campos*/
        private Receptor receptor;
        /// <summary>
        /// Obtiene o establece el receptor al cual pertenece la credencial para autenticarse en el Servicio FTP
        /// </summary>
        [Required(ErrorMessage = "Se debe especificar el receptor al cual le pertenece la credencial")]
        public Receptor Receptor
        {
            get { return receptor; }
            set { receptor = value; }
        }

        private String url;
        /// <summary>
        /// Obtiene o establece la URL del terminal del servidor FTP del cliente
        /// </summary>
        public String Url
        {
            // Url carries no validation attributes, so a null or empty address passes the same
            // validation that Usuario must satisfy.
            get { return url; }
            set { url = value; }
        }

        private string contrasenia;
        /// <summary>
        /// Obtiene o establece la contrasenia de acceso al servicio FTP
        /// </summary>
        public string Contrasenia
        {
            get { return contrasenia; }
            set { contrasenia = value; }
        }

        private string usuario;
        /// <summary>
        /// Obtiene o establece el nombre del Usuario
        /// </summary>
        [Required(ErrorMessage = "No se especificó el nombre de Usuario de la cuenta del PAC.")]
        [StringLength(50, ErrorMessage = "Nombre de usuario de la cuenta de PAC " +
            " inválido o excede la longitud máxima de 50 caracteres")]
        public string Usuario
        {
            get { return usuario; }
            set { usuario = value; }
        }

        private bool modoPasivo;
        /// <summary>
        /// Obtiene o establece si el modo Pasivo está activado o desactivado en la comunicacion con el FTP
        /// </summary>
        public bool ModoPasivo
        {
            get { return modoPasivo; }
            set { modoPasivo = value; }
        }

        /// <summary>
        /// Constructor por defecto de la clase
        /// </summary>
        public ReceptorCredencialFTP()
        {
            // New credentials start as active, so a record built and saved without setting Estatus
            // is stored as active.
            Estatus = Estatus.Activo;
        }

        public override NombreTipoTabla ObtenerTabla()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Guarda la información de la instancia en la base de datos
        /// </summary>
        /// <param name="esSincronizacion">Indica si el guardado corresponde a una sincronización</param>
        /// <returns>Entero, identificador asignado por la base de datos</returns>
        public override int Guardar(bool esSincronizacion = false)
        {
            // The base save always runs with false, whatever esSincronizacion holds; only the DAO
            // call below receives the caller's flag.
            base.Guardar(false);
            // Id is overwritten with the identifier the DAO returns, so after saving it reflects
            // the database record rather than any value set earlier.
            this.Id = ReceptorCredencialFTPDAO.Guardar(this, esSincronizacion);
            return Id;
        }

        /// <summary>
        /// Elimina el registro de la credencial de la bd
        /// </summary>
        /// <returns>true si se elimino, false si ocurrio un error</returns>
        public override bool Eliminar()
        {
            // Deletes by the current Id; if the instance was never saved, that Id is whatever it
            // held before.
            return ReceptorCredencialFTPDAO.Eliminar(this.Id);
        }

        /// <summary>
        /// Busca una credencial por el id dado en la bd
        /// </summary>
        /// <param name="idCredencialCargar"></param>
        /// <returns>La credencial si se encuentra, en caso de no existir o error retorna nulo</returns>
        public static ReceptorCredencialFTP? Buscar(int idCredencialCargar)
        {

            // Returns null when no credential has the given id or the lookup fails, so callers
            // must check before use.
            return ReceptorCredencialFTPDAO.BuscarPorId(idCredencialCargar);
        }

        /// <summary>
        /// Elimina el registro de la credencial de la bd
        /// </summary>
        /// <param name="idCredencialEliminar"></param>
        /// <returns>true si se elimino, false si ocurrio un error</returns>
        public static bool Eliminar(int idCredencialEliminar)
        {

            return ReceptorCredencialFTPDAO.Eliminar(idCredencialEliminar);
        }


        public static List<ReceptorCredencialFTP> ObtenerListaPorIdReceptor(int idReceptor)
        {
            // Always passes true to the DAO as its second argument; callers cannot change it
            // through this method.
            return ReceptorCredencialFTPDAO.ObtenerListaPorIdReceptor(idReceptor, true);
        }


    }
}
