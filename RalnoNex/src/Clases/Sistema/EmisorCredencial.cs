using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace RalnoNex.Clases.Sistema
{
    /// <summary>
    /// Clase para definir las credenciales de envios por emisor
    /// </summary>
    public class EmisorCredencial : ObjetoBase<EmisorCredencial>
    {
        private Emisor emisor;
        private Enums.PAC tipoServicioTimbrado;
        private string contrasenia;
        private string usuario;

        /// <summary>
        /// Propiedad definida para el emisor de las credenciales  
        /// </summary>
        [Required(ErrorMessage = "Se debe especificar el emisor al cual le pertenece la credencial")]
        public RalnoNex.Clases.Emisor Emisor
        {
            get
            {
                return emisor;
            }

            set
            {
                emisor = value;
            }
        }
        /// <summary>
        /// Propiedad definida para el pac guarda el id de un cat
        /// </summary>
        public RalnoNex.Enums.PAC PAC
        {
            get
            {
                return tipoServicioTimbrado;
            }

            set
            {
                tipoServicioTimbrado = value;
            }
        }
        /// <summary>
        /// Display text of the PAC, derived from the enum on every read.
        /// </summary>
        public string PACDescripcion => UtileriasCore.DescripcionEnum(tipoServicioTimbrado);

        /// <summary>
        /// Contrasenia que depende del PAC
        /// </summary>
        public string Contrasenia
        {
            get
            {
                return contrasenia;
            }

            set
            {
                contrasenia = value;
            }
        }
        /// <summary>
        /// Usuario del PAC
        /// </summary>
        [Required(ErrorMessage ="No se especificó el nombre de Usuario de la cuenta del PAC.")]
        [Range(typeof(string), "0", "50", ErrorMessage = "Nombre de usuario de la cuenta de PAC  inválido o excede la longitud máxima de 50 caracteres")]
        public string Usuario
        {
            get
            {
                return usuario;
            }

            set
            {
                usuario = value;
            }
        }

        /// <summary>
        /// Obtener el nombre de la tabla 
        /// </summary>
        /// <returns></returns>
        public override NombreTipoTabla ObtenerTabla()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Constructor de la clase  
        /// </summary>
        public EmisorCredencial():base()
        {
            // New credentials start out active.
            this.Estatus = Enums.Estatus.Activo;
        }

        ///<inheritdoc cref="ObjetoBase{EmisorCredencial}.Cargar(int)"/>
        public override void Cargar(int idObjeto)
        {
            throw new NotImplementedException();
        }

        ///<inheritdoc cref="ObjetoBase{EmisorCredencial}.Guardar(bool)"/>
        public override int Guardar(bool esSincronizacion=false)
        {
            // The base save runs first, then the data layer returns the record id, which is
            // written back into Id.
            base.Guardar();

            //lleno el Id con el Id del BD
            this.Id = DAO.BDManager.SEFEL.EmisorCredencial.Guardar(this, esSincronizacion);

            //regreso el id de Insert
            return this.Id;
        }
        ///<inheritdoc cref="ObjetoBase{EmisorCredencial}.Eliminar"/>
        public override bool Eliminar()
        {
            // Deletes by the current Id.
            return DAO.BDManager.SEFEL.EmisorCredencial.Eliminar(this.Id);
        }

        /// <summary>
        /// Permite buscar un clase EmiscredencialSAT para cargar la información.
        /// </summary>
        /// <param name="idCredencialCargar">Identificador del EmiscredencialSAT.</param>
        /// <returns>Objeto del tipo EmiscredencialSAT capturado.</returns>
        public static EmisorCredencial Buscar(int idCredencialCargar)
        {
            // Loads a credential by its id through the data layer.
            return DAO.BDManager.SEFEL.EmisorCredencial.BuscarPorId(idCredencialCargar);
        }

        /// <summary>
        /// Permite eliminar un registro de la tabla EmiscredencialSAT.
        /// </summary>
        /// <param name="idCredencialEliminar">Identificador del EmiscredencialSAT que se va a eliminar</param>
        /// <returns></returns>
        public static bool Eliminar(int idCredencialEliminar)
        {
            return DAO.BDManager.SEFEL.EmisorCredencial.Eliminar(idCredencialEliminar);
        }

        /// <summary>
        /// Permite obtner una lista de las credenciales de un emisor
        /// </summary>
        /// <param name="idEmisor"></param>
        /// <returns></returns>
        public static List<EmisorCredencial> ObtenerListaPorIdEmisor(int idEmisor)
        {
            // Returns all credentials stored for the given issuer.
            return DAO.BDManager.SEFEL.EmisorCredencial.ObtenerListaPorIdEmisor(idEmisor, true);
        }
    }
}
