/*
 * Holds an address as one of two t_Ubicacion nodes, and the EsFiscal flag picks which one is live.
 * Each field property branches on that flag, so it reads and writes only the active node. The
 * constructor creates just the node for its mode, and the EsFiscal setter creates the other one on
 * demand. As a result, the node for the current mode is never null. ObtenerObjetoSAT returns
 * either the live node or a field-by-field copy shaped for the other mode, and Guardar, Buscar and
 * Eliminar go through the data layer. Receptor builds its default address in non-fiscal mode.
 */
using System;
using System.ComponentModel.DataAnnotations;
using RalnoNex.Clases.Sistema;
using RalnoNex.DAO;
using RalnoNex.Enums;
using RalnoNex.Interfaces;
using RalnoNex.SAT;

namespace RalnoNex.Clases
{
    /// <summary>
    /// An address holds one of two SAT nodes. EsFiscal picks which one every property uses, and
    /// only that one is created at construction.
    /// </summary>
    public class Ubicacion : ObjetoBase<Ubicacion>, IObjetoSAT
    {
        /// <summary>
        /// Node used while esFiscal is false. It stays null until that mode is chosen in the
        /// constructor or through EsFiscal.
        /// </summary>
        private t_Ubicacion t_Ubicacion;
        /// <summary>
        /// Node used while esFiscal is true. It stays null until that mode is chosen in the
        /// constructor or through EsFiscal.
        /// </summary>
        private t_Ubicacion t_UbicacionFiscal;
        /// <summary>
        /// Selects the node every field property touches. The constructor and the EsFiscal setter
        /// keep the matching node non-null.
        /// </summary>
        private bool esFiscal;

        public bool EsFiscal
        {
            get
            {
                return esFiscal;
            }
            // Switching mode creates the target node when it is missing, but copies nothing.
            // Values set in the other mode stay in the other node and do not carry across.
            set
            {
                esFiscal = value;

                if (value)
                {
                    if (t_UbicacionFiscal == null)
                    {
                        t_UbicacionFiscal = new t_Ubicacion();
                    }
                }
                else
                {
                    if (t_Ubicacion == null)
                    {
                        t_Ubicacion = new t_Ubicacion();
                    }
                }
            }
        }

        [Required(ErrorMessage = "Calle de ubicación requerido no proporcionado.")]
        [Range(typeof(string), "1", "", ErrorMessage = "La calle de la ubicación del comprobante no especificado")]
        public string Calle
        {
            get
            {
                // Each mode reads its own node. For example, after new Ubicacion(true) and Calle =
                // "A", setting EsFiscal = false makes Calle read null, because the non-fiscal node
                // was just created empty.
                return esFiscal ? t_UbicacionFiscal.calle : t_Ubicacion.calle;
            }
            set
            {
                // A write lands only in the active node, and the inactive node keeps its old
                // value.
                if (esFiscal) t_UbicacionFiscal.calle = value;
                else t_Ubicacion.calle = value;
            }
        }

        /// <summary>
        /// Not marked Required, so a null exterior number passes validation.
        /// </summary>
        [Range(typeof(string), "1", "", ErrorMessage = "El número exterior de la ubicación del comprobante no especificado")]
        public string NoExterior
        {
            get
            {
                return esFiscal ? t_UbicacionFiscal.noExterior : t_Ubicacion.noExterior;
            }
            set
            {
                if (esFiscal) t_UbicacionFiscal.noExterior = value;
                else t_Ubicacion.noExterior = value;
            }
        }

        public string NoInterior
        {
            get
            {
                return esFiscal ? t_UbicacionFiscal.noInterior : t_Ubicacion.noInterior;
            }
            set
            {
                if (esFiscal) t_UbicacionFiscal.noInterior = value;
                else t_Ubicacion.noInterior = value;
            }
        }

        public string Colonia
        {
            get
            {
                return esFiscal ? t_UbicacionFiscal.colonia : t_Ubicacion.colonia;
            }
            set
            {
                if (esFiscal) t_UbicacionFiscal.colonia = value;
                else t_Ubicacion.colonia = value;
            }
        }

        public string Localidad
        {
            get
            {
                return esFiscal ? t_UbicacionFiscal.localidad : t_Ubicacion.localidad;
            }
            set
            {
                if (esFiscal) t_UbicacionFiscal.localidad = value;
                else t_Ubicacion.localidad = value;
            }
        }

        public string Referencia
        {
            get
            {
                return esFiscal ? t_UbicacionFiscal.referencia : t_Ubicacion.referencia;
            }
            set
            {
                if (esFiscal) t_UbicacionFiscal.referencia = value;
                else t_Ubicacion.referencia = value;
            }
        }

        [Required(ErrorMessage = "Municipio de la ubicación del comprobante requerido no proporcionado.")]
        [Range(typeof(string), "1", "", ErrorMessage = "El municipio del comprobante no especificado")]
        public string Municipio
        {
            get
            {
                return esFiscal ? t_UbicacionFiscal.municipio : t_Ubicacion.municipio;
            }
            set
            {
                if (esFiscal) t_UbicacionFiscal.municipio = value;
                else t_Ubicacion.municipio = value;
            }
        }

        [Required(ErrorMessage = "Estado de la ubicación del comprobante requerido no proporcionado.")]
        [Range(typeof(string), "1", "", ErrorMessage = "El estado de la ubicación del comprobante no especificado")]
        public string Estado
        {
            get
            {
                return esFiscal ? t_UbicacionFiscal.estado : t_Ubicacion.estado;
            }
            set
            {
                if (esFiscal) t_UbicacionFiscal.estado = value;
                else t_Ubicacion.estado = value;
            }
        }

        [Required(ErrorMessage = "País de la ubicación del comprobante requerido no proporcionado.")]
        [Range(typeof(string), "1", "", ErrorMessage = "El país de la ubicación del comprobante no especificado")]
        public string Pais
        {
            get
            {
                return esFiscal ? t_UbicacionFiscal.pais : t_Ubicacion.pais;
            }
            set
            {
                if (esFiscal) t_UbicacionFiscal.pais = value;
                else t_Ubicacion.pais = value;
            }
        }

        [Required(ErrorMessage = "Código postal de la ubicación del comprobante requerido no proporcionado.")]
        [Range(typeof(string), "1", "", ErrorMessage = "El código postal de la ubicación del comprobante no especificado o excede los 5 caracteres de longitud permitidos")]
        public string CodigoPostal
        {
            get
            {
                return esFiscal ? t_UbicacionFiscal.codigoPostal : t_Ubicacion.codigoPostal;
            }
            set
            {
                if (esFiscal) t_UbicacionFiscal.codigoPostal = value;
                else t_Ubicacion.codigoPostal = value;
            }
        }

        /// <summary>
        /// Turns the inherited Estatus into its display text through the shared enum helper.
        /// </summary>
        public string EstatusDescripcion
        {
            get
            {
                return UtileriasCore.DescripcionEnum(this.Estatus);
            }
        }

        public override NombreTipoTabla ObtenerTabla()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Defaults to the non-fiscal node.
        /// </summary>
        public Ubicacion()
            : this(false)
        {

        }

        /// <summary>
        /// Only the node for the requested mode is allocated, and the other stays null until
        /// EsFiscal switches to it.
        /// </summary>
        public Ubicacion(bool esFiscal)
        {
            this.esFiscal = esFiscal;

            if (esFiscal)
            {
                t_UbicacionFiscal = new t_Ubicacion();
            }
            else
            {
                t_Ubicacion = new t_Ubicacion();
            }
        }

        public override void Cargar(int idObjeto)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Unlike Receptor and Usuario, this passes the sync flag on to base.Guardar.
        /// </summary>
        public override int Guardar(bool esSincronizacion = false)
        {
            base.Guardar(esSincronizacion);
            // The id from the data layer replaces the current one, so a new address gets its id
            // from this call.
            this.Id = BDManager.SEFEL.Ubicacion.Guardar(this, esSincronizacion);
            return this.Id;
        }

        public override bool Eliminar()
        {
            throw new NotImplementedException();
        }

        public static Ubicacion Buscar(int idUbicacionCargar)
        {
            // Returns whatever the data layer finds for this id.
            return BDManager.SEFEL.Ubicacion.BuscarPorId(idUbicacionCargar);
        }

        new public static bool Eliminar(int idUbicacionEliminar)
        {
            // Static delete by id, for use without a loaded instance.
            return BDManager.SEFEL.Ubicacion.Eliminar(idUbicacionEliminar);
        }

        /// <summary>
        /// Returns the live node for the current mode, ignoring the version argument.
        /// </summary>
        public object ObtenerObjetoSAT(decimal? version = null)
        {
            return esFiscal ? t_UbicacionFiscal : t_Ubicacion;
        }

        /// <summary>
        /// When the requested mode matches, the live node is returned. Otherwise a new node is
        /// built with the same ten fields, so edits to the result do not reach this object.
        /// </summary>
        public object ObtenerObjetoSAT(bool comoFiscal)
        {
            // Branches on the stored mode first and then on the requested mode. The live node is
            // returned only when the two match.
            if (esFiscal)
            {
                if (comoFiscal)
                {
                    return t_UbicacionFiscal;
                }
                else
                {
                    // Both nodes share the t_Ubicacion type, so the non-fiscal view is a fresh
                    // copy of the fiscal node's ten fields. For example, a fiscal address with
                    // CodigoPostal "44100" returns a separate node with CodigoPostal "44100", and
                    // editing that node leaves this object unchanged.
                    t_Ubicacion newObj = new t_Ubicacion
                    {
                        calle = t_UbicacionFiscal.calle,
                        codigoPostal = t_UbicacionFiscal.codigoPostal,
                        colonia = t_UbicacionFiscal.colonia,
                        estado = t_UbicacionFiscal.estado,
                        localidad = t_UbicacionFiscal.localidad,
                        municipio = t_UbicacionFiscal.municipio,
                        noExterior = t_UbicacionFiscal.noExterior,
                        noInterior = t_UbicacionFiscal.noInterior,
                        pais = t_UbicacionFiscal.pais,
                        referencia = t_UbicacionFiscal.referencia
                    };

                    return newObj;
                }
            }
            else
            {
                if (!comoFiscal)
                {
                    return t_Ubicacion;
                }
                else
                {
                    // Builds the fiscal view the same way, copying the ten fields of the
                    // non-fiscal node into a new node that is not linked back to this object.
                    t_Ubicacion newObj = new t_Ubicacion
                    {
                        calle = t_Ubicacion.calle,
                        codigoPostal = t_Ubicacion.codigoPostal,
                        colonia = t_Ubicacion.colonia,
                        estado = t_Ubicacion.estado,
                        localidad = t_Ubicacion.localidad,
                        municipio = t_Ubicacion.municipio,
                        noExterior = t_Ubicacion.noExterior,
                        noInterior = t_Ubicacion.noInterior,
                        pais = t_Ubicacion.pais,
                        referencia = t_Ubicacion.referencia
                    };

                    return newObj;
                }
            }
        }

        /// <summary>
        /// Only municipality, state and country are included. Null parts show as empty, for example
        /// ", Jalisco, MEX".
        /// </summary>
        new public string ObtenerTexto()
        {
            return $"{Municipio}, {Estado}, {Pais}";
        }
    }
}
