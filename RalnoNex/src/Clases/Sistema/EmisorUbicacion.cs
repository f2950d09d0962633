/*
 * Links an emitter to the location of one of its branches and stores that link through the SEFEL
 * data-access layer. A new instance starts active and carries a new active location preset to
 * Aguascalientes, Mexico. Guardar runs the base save step, stores the record and copies the
 * returned id into Id, and Eliminar deletes by that Id.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace RalnoNex.Clases.Sistema
{
    /// <summary>
    /// Clase para definir la ubicación de una sucursal
    /// </summary>
    public class EmisorUbicacion : ObjetoBase<EmisorUbicacion>
    {
        private Emisor emisor;

        private Ubicacion ubicacion;

        /// <summary>
        /// Emisor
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
        /// Ubicacion de la sucursal
        /// </summary>
        public RalnoNex.Clases.Ubicacion Ubicacion
        {
            get
            {
                return ubicacion;
            }

            set
            {
                ubicacion = value;
            }
        }

        public override NombreTipoTabla ObtenerTabla()
        {
            throw new NotImplementedException();
        }
        public EmisorUbicacion() :base()
        {
            // Estado and Pais are filled with the enums' description text, not their numeric
            // values.
            ubicacion = new Ubicacion(false) { Estado = UtileriasCore.DescripcionEnum( Enums.EstadosMexico.Aguascalientes), Pais = UtileriasCore.DescripcionEnum( Enums.Pais.Mexico),Estatus= Enums.Estatus.Activo };
            this.Estatus = Enums.Estatus.Activo;
        }

        ///<inheritdoc cref="ObjetoBase{EmisorUbicacion}.Cargar(int)"/>
        public override void Cargar(int idObjeto)
        {
            throw new NotImplementedException();
        }

        ///<inheritdoc cref="ObjetoBase{EmisorUbicacion}.Guardar(bool)"/>
        public override int Guardar(bool esSincronizacion = false)
        {
            // The base step runs before the record is written, so anything it throws stops the DAO
            // call.
            base.Guardar();

            //lleno el Id con el Id del BD
            this.Id = DAO.BDManager.SEFEL.EmisorUbicacion.Guardar(this, esSincronizacion);

            //regreso el id de Insert
            return this.Id;
        }
        ///<inheritdoc cref="ObjetoBase{EmisorUbicacion}.Eliminar"/>
        public override bool Eliminar()
        {
            // Deletes by the current Id, so an instance that was never saved passes its default
            // Id.
            return DAO.BDManager.SEFEL.EmisorUbicacion.Eliminar(this.Id);
        }

    }
}
