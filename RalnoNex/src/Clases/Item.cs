/*
 * Holds one line's unit, identifier, description and unit value in plain fields, together with a
 * tax type and a list of tax type and rate pairs. Unlike the tax classes, it wraps no SAT object.
 * The DataAnnotations attributes only produce their messages where a validator is run over the
 * object. Deletion goes to the Item data access by Id, and saving uses the base implementation
 * because Guardar is not overridden.
 */
namespace RalnoNex.Clases
{
    using NLog;
    using RalnoNex.Clases.Sistema;
    using RalnoNex.DAO;
    using RalnoNex.Enums;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Xml.Serialization;

    /// <summary>
    /// Representa cada uno de los productos o servicios de un comprobante
    /// </summary>
    public class Item : ObjetoBase<Item>
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();
        private string unidad;
        private string noIdentificacion;
        private string descripcion;
        private decimal valorUnitario;
        private TipoImpuesto tipoImpuesto;
        /// <summary>
        /// No constructor assigns this list, so it stays null until TasasImpuesto is set. Callers
        /// must set it before enumerating it.
        /// </summary>
        private List<KeyValuePair<TipoImpuesto, decimal>> tasasImpuesto;

        /// <summary>
        /// Unidad del concepto.
        /// </summary>
        [Required(ErrorMessage = "Unidad de medida del item requerido no proporcionado.")]
        [Range(typeof(string), "1", "20", ErrorMessage = "La unidad de medida del concepto requerido no especificado o excede el máximo de longitud (20)")]
        public string Unidad
        {
            get
            {
                return unidad;
            }
            set
            {
                unidad = value;
            }
        }

        /// <summary>
        /// Identificador o número de serie
        /// </summary>
        [Range(typeof(string), "1", "20", ErrorMessage = "El identificador o número de serie del concepto no especificado o excede el máximo de longitud (20)")]
        public string NoIdentificacion
        {
            get
            {
                return noIdentificacion;
            }
            set
            {
                noIdentificacion = value;
            }
        }

        /// <summary>
        /// Descripción del concepto.
        /// </summary>
        [Required(ErrorMessage = "Descripción del concepto requerido no proporcionado.")]
        [Range(typeof(string), "1", "255", ErrorMessage = "La descripción del concepto no especificado o excede el máximo de longitud (255)")]
        public string Descripcion
        {
            get { return descripcion; }
            set { descripcion = value; }
        }

        /// <summary>
        /// Valor Unitario de concepto
        /// </summary>
        [XmlAttribute]
        [Required(ErrorMessage = "Valor unitario de concepto requerido no proporcionado.")]
        [Range(0, double.MaxValue, ErrorMessage = "Valor unitario de item inválido")]
        public decimal ValorUnitario
        {
            get { return valorUnitario; }
            set { valorUnitario = value; }
        }

        public TipoImpuesto TipoImpuesto
        {
            get
            {
                return tipoImpuesto;
            }
            set
            {
                tipoImpuesto = value;
            }
        }

        public List<KeyValuePair<TipoImpuesto, decimal>> TasasImpuesto
        {
            get
            {
                return tasasImpuesto;
            }
            set
            {
                tasasImpuesto = value;
            }
        }

        public string EstatusDescripcion
        {
            get
            {
                return UtileriasCore.DescripcionEnum(Estatus);
            }
        }

        public override NombreTipoTabla ObtenerTabla()
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// Strings start empty and the unit value at zero, so a fresh Item has no null text fields.
        /// TasasImpuesto is still null.
        /// </summary>
        public Item() : this(string.Empty, string.Empty, 0, string.Empty)
        {
        }

        public Item(string unidad, string descripcion, decimal valorUnitario, string noIdentificacion)
        {
            this.Unidad = unidad;
            this.Descripcion = descripcion;
            this.ValorUnitario = valorUnitario;
            // Only the identifier is null-guarded, becoming an empty string. A null unidad or
            // descripcion is stored as given.
            this.NoIdentificacion = noIdentificacion == null ? string.Empty : noIdentificacion;
        }

        /// <summary>
        /// Passes null for the identifier, which the main constructor turns into an empty string.
        /// </summary>
        public Item(string unidad, string descripcion, decimal valorUnitario) : this(unidad, descripcion, valorUnitario, null)
        {
        }

        public override void Cargar(int idObjeto)
        {
            throw new NotImplementedException();
        }

        public override bool Eliminar()
        {
            // Deletes by the current Id. An unsaved Item passes whatever Id ObjetoBase holds by
            // default.
            return BDManager.SEFEL.Item.Eliminar(Id);
        }
    }
}
