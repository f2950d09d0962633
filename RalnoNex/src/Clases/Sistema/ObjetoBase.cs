/*
 * Abstract base for business objects that pairs identity and audit fields (Guid, Id, status,
 * deleted flag, update date, server user, sync flag) with the XML serialization inherited from
 * ObjetoSerializable<T>. Guardar is the shared pre-save step: it stamps the session user, sets a
 * Guid and update date unless the save is a synchronization, then walks the public properties by
 * reflection and enforces their Required and Range attributes, logging and rethrowing any failure.
 * The base Guardar, Cargar and Eliminar persist nothing, and ObtenerTabla is abstract, so each
 * derived type must supply its table type and name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using RalnoNex.Clases.Sistema;
using RalnoNex.Interfaces;
using RalnoNex.Enums;
using System.Xml.Serialization;
using System.ComponentModel.DataAnnotations.Schema;

namespace RalnoNex.Clases.Sistema
{
    /// <summary>
    /// Clase abstracta pensada para objetos de negocio.
    /// </summary>
    public abstract class ObjetoBase<T> : ObjetoSerializable<T>, IObjetoBase
    {
        #region * Metodos relacionados a la interface IObjetoBase *

        /// <summary>
        /// Obtiene el tipo y nombre de la tabla BD asociada a la clase.
        /// </summary>
        /// <returns>Objeto de tipo NombreTipoTabla con el tipo y nombre de la tabla</returns>
        public abstract NombreTipoTabla ObtenerTabla();
        /// <summary>
        /// Does nothing in the base, so calling it on a type that does not override it leaves every
        /// field unchanged.
        /// </summary>
        public virtual void Cargar(int idObjeto)
        {

        }

        /// <summary>
        /// Guarda el objeto en la BD
        /// </summary>
        /// <returns>Retorna el numero de registros modificados</returns>
        public virtual int Guardar(bool esSincronizacion = false)
        {
            // Stamped before validation so the Required and Range checks on IdUsuarioServidor see
            // the session value. This also runs on synchronization, so a synced record is
            // attributed to the current session user.
            IdUsuarioServidor = SesionManagerBase.Usuario.IdUsuarioServidor;

            // A new record (Id 0) gets a fresh Guid on every non-sync save, replacing any Guid
            // already set; a synchronization keeps the incoming Guid.
            if (Id == 0 && !esSincronizacion)
            {
                Guid = Guid.NewGuid();
            }

            // Covers existing records (Id not 0) that arrive without a Guid.
            if (!esSincronizacion && Guid == Guid.Empty)
            {
                Guid = Guid.NewGuid();
            }

            // Synchronized records keep the update date they arrived with, preserving the source's
            // timestamp.
            if (!esSincronizacion)
            {
                FechaActualizacion = SesionManagerBase.FechaActual;
            }

            /***************************ANTES DE SALVAR SE VERIFICA QUE CUMPLA CON LA CONFIGURACION PERMITIDA EN LAS PROPIEDADES********/
            try
            {
                // Setting IgnorarValidacionesAttributos skips the whole reflection pass; the
                // stamping above still happens.
                if (!IgnorarValidacionesAttributos)
                {
                    // Reads the public properties of the runtime type, so attributes declared in
                    // derived classes are checked along with the ones on this base.
                    foreach (var prop in this.GetType().GetProperties())
                    {
                        var propRequired = prop.GetCustomAttributes(typeof(RequiredAttribute), true).FirstOrDefault();
                        var propRango = prop.GetCustomAttributes(typeof(RangeAttribute), true).FirstOrDefault();
                        var propNotMapped = prop.GetCustomAttributes(typeof(NotMappedAttribute), true).FirstOrDefault();

                        // NotMapped properties are skipped entirely; neither Required nor Range
                        // applies to them.
                        if (propNotMapped == null)
                        {
                            var valorPropiedad = prop.GetValue(this, new object[] { });
                            // Required rules by runtime type: null fails; Int32 0 fails except for
                            // a property named IdUsuarioServidor or any property of a type named
                            // UsuarioServidor (case-insensitive); decimal 0 fails; a string fails
                            // only when null, so "" passes; DateTime fails at MinValue or
                            // MaxValue; an IObjetoBase instance passes; an
                            // IEnumerable<IObjetoBase> fails when empty; any other type raises a
                            // plain Exception instead of a ValidationException.
                            if (propRequired != null)
                            {
                                if (valorPropiedad != null)
                                {
                                    // A boxed nullable reports its underlying type name, so int?
                                    // and int values both land in the int32 case.
                                    switch (valorPropiedad.GetType().Name.ToLower())
                                    {
                                        case "int32":
                                            if (valorPropiedad == null || Convert.ToInt32(valorPropiedad) == 0)
                                                if ((prop.Name != "IdUsuarioServidor") && (this.GetType().Name.ToLower() != "usuarioservidor"))
                                                {
                                                    throw new ValidationException(((RequiredAttribute)propRequired).ErrorMessage);
                                                }
                                            break;
                                        case "decimal":
                                            if (valorPropiedad == null || Convert.ToDecimal(valorPropiedad) == 0m)
                                                throw new ValidationException(((RequiredAttribute)propRequired).ErrorMessage);
                                            break;
                                        case "string":
                                            if (valorPropiedad == null)
                                                throw new ValidationException(((RequiredAttribute)propRequired).ErrorMessage);
                                            break;
                                        case "datetime":
                                            // An unassigned DateTime field holds MinValue, so a
                                            // date that was never set is rejected.
                                            if (Convert.ToDateTime(valorPropiedad) == DateTime.MinValue || Convert.ToDateTime(valorPropiedad) == DateTime.MaxValue)
                                                throw new ValidationException(((RequiredAttribute)propRequired).ErrorMessage);
                                            break;
                                        default:
                                            if (typeof(IObjetoBase).IsAssignableFrom(valorPropiedad.GetType()))
                                            {
                                                if (((IObjetoBase)valorPropiedad) == null)
                                                    throw new ValidationException(((RequiredAttribute)propRequired).ErrorMessage);
                                            }
                                            else if (typeof(IEnumerable<IObjetoBase>).IsAssignableFrom(valorPropiedad.GetType()))
                                            {
                                                // Count() enumerates the collection; a collection
                                                // with zero items is treated as missing.
                                                if ((valorPropiedad as IEnumerable<IObjetoBase>).Count() == 0)
                                                {
                                                    throw new ValidationException(((RequiredAttribute)propRequired).ErrorMessage);
                                                }
                                            }
                                            else
                                                throw new Exception(String.Format("Tipo {0} no registrado para su validación de propiedad requerida", valorPropiedad.GetType().Name));
                                            break;
                                    }
                                }
                                else
                                {
                                    throw new ValidationException(((RequiredAttribute)propRequired).ErrorMessage);
                                }
                            }
                            // Range is applied only to non-null values, and the case is chosen by
                            // the attribute's OperandType, not the property's type; Range(0,
                            // int.MaxValue) on IdUsuarioServidor takes the int32 case.
                            if (propRango != null && valorPropiedad != null)
                            {
                                switch (((RangeAttribute)propRango).OperandType.Name.ToLower())
                                {
                                    case "string":
                                        // For strings the bounds are lengths:
                                        // Range(typeof(string), "1", "10") rejects "" (length 0)
                                        // and any value over 10 characters; when Maximum's text is
                                        // empty there is no upper limit.
                                        var minimoValorCadena = Convert.ToInt32(((RangeAttribute)propRango).Minimum);
                                        int? maximoValorCadena = null;
                                        if (!String.IsNullOrEmpty(((RangeAttribute)propRango).Maximum.ToString()))
                                            maximoValorCadena = Convert.ToInt32(((RangeAttribute)propRango).Maximum);

                                        var longitudCadena = valorPropiedad.ToString().Length;

                                        if (longitudCadena < minimoValorCadena || (maximoValorCadena != null && longitudCadena > maximoValorCadena.Value))
                                        {
                                            throw new ValidationException(((RangeAttribute)propRango).ErrorMessage);
                                        }
                                        break;
                                    case "decimal":
                                        var minimoValorDecimal = Convert.ToDecimal(((RangeAttribute)propRango).Minimum);
                                        var maximoValorDecimal = Convert.ToDecimal(((RangeAttribute)propRango).Maximum);
                                        decimal? nuleableMaximo = null;
                                        // Decimal.MaxValue as the maximum means no upper bound, so
                                        // only the minimum is checked; with minimum 0, -0.01 is
                                        // rejected and any positive amount is accepted.
                                        if (maximoValorDecimal != Decimal.MaxValue)
                                        {
                                            nuleableMaximo = maximoValorDecimal;
                                        }
                                        if (((decimal)valorPropiedad) < minimoValorDecimal || (nuleableMaximo != null && ((decimal)valorPropiedad) > nuleableMaximo.Value))
                                        {
                                            throw new ValidationException(((RangeAttribute)propRango).ErrorMessage);
                                        }
                                        break;
                                    case "double":
                                        var minimoValorDouble = Convert.ToDouble(((RangeAttribute)propRango).Minimum);
                                        var maximoValorDouble = (double)((RangeAttribute)propRango).Maximum;
                                        double? nuleableMaximoDouble = null;
                                        // Same convention for doubles: Double.MaxValue disables
                                        // the upper check.
                                        if (maximoValorDouble != Double.MaxValue)
                                        {
                                            nuleableMaximoDouble = maximoValorDouble;
                                        }
                                        if (Convert.ToDouble(valorPropiedad) < minimoValorDouble || (nuleableMaximoDouble != null && Convert.ToDouble(valorPropiedad) > nuleableMaximoDouble.Value))
                                        {
                                            throw new ValidationException(((RangeAttribute)propRango).ErrorMessage);
                                        }
                                        break;
                                    case "int32":
                                        var minimo = Convert.ToInt32(((RangeAttribute)propRango).Minimum);
                                        var maximo = (int)((RangeAttribute)propRango).Maximum;

                                        // Both ends are inclusive with no open-ended case; for
                                        // IdUsuarioServidor, 0..int.MaxValue rejects only negative
                                        // ids.
                                        if (((int)valorPropiedad) < minimo || ((int)valorPropiedad) > maximo)
                                        {
                                            throw new ValidationException(((RangeAttribute)propRango).ErrorMessage);
                                        }
                                        break;
                                    case "int16":
                                        var minimoShort = Convert.ToInt16(((RangeAttribute)propRango).Minimum);
                                        var maximoShort = Convert.ToInt16(((RangeAttribute)propRango).Maximum);
                                        // Bounds are converted with Convert.ToInt16, and both ends
                                        // are inclusive.
                                        if (((short)valorPropiedad) < minimoShort || ((short)valorPropiedad) > maximoShort)
                                        {
                                            throw new ValidationException(((RangeAttribute)propRango).ErrorMessage);
                                        }
                                        break;
                                    default:
                                        // Any other OperandType ends the save with a plain
                                        // Exception, which the general catch below logs as an
                                        // error.
                                        throw new Exception(String.Format("Tipo {0} no registrado para su validación de propiedad requerida", valorPropiedad.GetType().Name));
                                }
                            }
                        }
                    }
                }
            }
            catch (ValidationException vex)
            {
                // Validation failures are logged as warnings with the type name and Guid, then
                // rethrown with throw; so the original exception type and stack reach the caller.
                log.Warn(String.Format("Error de validacion objeto base, tipoObjeto={0}, guid={1}", this.GetType().Name, this.Guid.ToString()), vex);
                throw;
            }
            catch (Exception ex)
            {
                // Every other failure, including unregistered types, is written to the console and
                // logged as an error before being rethrown.
                Console.WriteLine("Error en función guardar de objeto base");
                log.Error("Error en función guardar de ObjetoBase", ex);
                throw;
            }


            // Reached only when validation passes; the base reports zero modified records and
            // persists nothing.
            return 0;
        }

        /// <summary>
        /// Indica si se puede eliminar el registro
        /// </summary>
        /// <returns>Devuelve si se puede elimar el registro</returns>
        public virtual bool Eliminar()
        {

            // The base answer is always true, so any type that does not override this can be
            // deleted.
            return true;
        }
        #endregion

        #region *Propiedades relacionadas con la interfaz IObjetoBase y aplicacion *

        /// <summary>
        /// Campo GUID para identtificar el objeto cuando se guarde
        /// </summary>
        [StringLength(38, ErrorMessage = "El campo Guid Excede el máximo de 38 caracteres de longitud. ")]
        public Guid Guid
        {
            get { return guid; }
            set { guid = value; }
        }

        /// <summary>
        /// Id de tipo consecutivo
        /// </summary>
        public int Id
        {
            get { return id; }
            set { id = value; }
        }
        /// <summary>
        /// Shares its backing field with Estatus; only this integer form is serialized, since
        /// Estatus is excluded from XML and JSON.
        /// </summary>
        public int IdEstatus
        {
            get
            {
                return idEstatus;
            }
            set
            {
                idEstatus = value;
            }
        }

        /// <summary>
        /// Estatus de disponibilidad del registro
        /// </summary>
        [XmlIgnore, Newtonsoft.Json.JsonIgnore]
        public Estatus Estatus
        {
            // Casts the stored int to Estatus without a range check, so an id with no enum member
            // still reads back as that number.
            get { return (Estatus)idEstatus; }
            set { idEstatus = Convert.ToInt32(value); }
        }

        /// <summary>
        /// Establece si el registro ha sido marcado como eliminado
        /// </summary>
        public bool Eliminado
        {
            get { return this.eliminado; }
            set { this.eliminado = value; }
        }

        /// <summary>
        /// Fecha de actualización del registro
        /// </summary>
        public DateTime FechaActualizacion
        {
            get { return this.fechaActualizacion; }
            set { this.fechaActualizacion = value; }
        }

        /// <summary>
        /// IdUsuario de actualizacion de objetobase
        /// </summary>
        [Required(ErrorMessage = "Id Usuario Servidor no proporcionado."), Range(0, int.MaxValue, ErrorMessage = "Id Usuario Servidor inválido")]
        [XmlIgnore, Newtonsoft.Json.JsonIgnore]
        public int IdUsuarioServidor
        {
            // Excluded from XML and JSON, so it is not read from serialized input; Guardar
            // overwrites it from the session before validating.
            get { return idUsuarioServidor; }
            set { idUsuarioServidor = value; }
        }

        /// <summary>
        /// indica si el registro esta desinconizado y debe sincronizarse o no.
        /// </summary>
        [XmlIgnore, Newtonsoft.Json.JsonIgnore]
        public bool Sincronizado
        {
            get { return sincronizado; }
            set { sincronizado = value; }
        }

        /// <summary>
        /// Propiedad para indicar al objetoBase  que no tome las validaciones de los attributos como required, lenght, etc.
        /// </summary>
        [XmlIgnore, Newtonsoft.Json.JsonIgnore]
        public bool IgnorarValidacionesAttributos;

        /// <summary>
        /// Propiedad para forzar que todo el guardado sea de la tabla base y no la tabla de la interfaz seleccionada en las bases de datos.
        /// </summary>
        [XmlIgnore, Newtonsoft.Json.JsonIgnore]
        public bool ForzarTablaBase { get; set; }

        #endregion

        #region * Variables Globales*

        private Guid guid;
        private int id;
        private int idEstatus;
        private bool eliminado;
        private DateTime fechaActualizacion;
        private int idUsuarioServidor;
        private bool sincronizado;

        /// <summary>
        /// NLog logger; as a static field in a generic class, there is one per closed
        /// ObjetoBase&lt;T&gt; type.
        /// </summary>
        private static readonly NLog.Logger log = NLog.LogManager.GetCurrentClassLogger();

        #endregion

    }
}
