/*
 * Exposes an order record through a wrapper whose properties pass reads and writes straight to the
 * wrapped object, so a change made through one wrapper is seen by any other wrapper over the same
 * object. Two getters add logic of their own: MPPaymentId reports the payment id only for settled
 * statuses, and PuedeFacturarse is forced true while a debugger is attached. Several values in the
 * read-only region have no setter here and can only change on the base object. The wrapped object
 * can be swapped after construction, and later accesses then go to the new one.
 */
using System;
using System.Diagnostics;

namespace RalnoNex.Clases.POCOS
{
    /// <summary>
    /// Wrapper with no state of its own: every property reads or writes the wrapped
    /// UsuarioServidorOrden. Every setter therefore changes the shared base object.
    /// </summary>
    public class UsuarioServidorOrdenPOCO
    {
        /// <summary>
        /// The wrapper's only field; every property reads through it.
        /// </summary>
        UsuarioServidorOrden usuarioServidorOrdenBase;

        /// <summary>
        /// Replacing the base sends all later property reads and writes to the new object.
        /// </summary>
        public UsuarioServidorOrden UsuarioServidorOrdenBase 
        { 
            get { return usuarioServidorOrdenBase; } 
            set { usuarioServidorOrdenBase = value; } 
        }

        /// <summary>
        /// The argument is not checked; a null base makes the first property access throw
        /// NullReferenceException.
        /// </summary>
        public UsuarioServidorOrdenPOCO(UsuarioServidorOrden usuarioServidorOrdenBaseP)
        {
            usuarioServidorOrdenBase = usuarioServidorOrdenBaseP;
        }

        /// <summary>
        /// Writing the status here also changes what MPPaymentId returns, because that getter reads
        /// the status on every call.
        /// </summary>
        public Enums.EstatusUsuarioServidorOrden EstatusUsuarioServidorOrden 
        { 
            get { 
                return this.usuarioServidorOrdenBase.EstatusUsuarioServidorOrden; 
            } 
            set 
            { 
                this.usuarioServidorOrdenBase.EstatusUsuarioServidorOrden = value; 
            } 
        }

        public DateTime FechaActualizacion 
        {
            get
            {
                return this.usuarioServidorOrdenBase.FechaActualizacion;
            }
            set
            {
                this.usuarioServidorOrdenBase.FechaActualizacion = value;
            }
        }

        public int Id 
        {
            get
            {
                return this.usuarioServidorOrdenBase.Id;
            }
            set
            {
                this.usuarioServidorOrdenBase.Id = value;
            }
        }

        public string MPMerchantOrderJson
        {
            get
            {
                return this.usuarioServidorOrdenBase.MPMerchantOrderJson;
            }
            set
            {
                this.usuarioServidorOrdenBase.MPMerchantOrderJson = value;
            }
        }

        public string MPUrl
        {
            get
            {
                return this.usuarioServidorOrdenBase.MPUrl;
            }
            set
            {
                this.usuarioServidorOrdenBase.MPUrl = value;
            }
        }

        /// <summary>
        /// Int64 rather than int, matching the type of the merchant order id on the base object.
        /// </summary>
        public Int64 MPMerchantOrderId
        {
            get
            {
                return this.usuarioServidorOrdenBase.MPMerchantOrderId;
            }
            set
            {
                this.usuarioServidorOrdenBase.MPMerchantOrderId = value;
            }
        }

        /// <summary>
        /// Empty string unless the status is Pagado, Activado or Cerrado and the stored payment
        /// id is above 0. A zero or negative id also gives an empty string.
        /// </summary>
        public string MPPaymentId
        {
            get
            {
                // Never reassigned, so the empty string is the result for every case that does not
                // return early.
                string paymentId = string.Empty;

                // Reads through the UsuarioServidorOrdenBase property rather than the field; both
                // give the same reference.
                if (
                    UsuarioServidorOrdenBase.EstatusUsuarioServidorOrden == Enums.EstatusUsuarioServidorOrden.Pagado
                    || UsuarioServidorOrdenBase.EstatusUsuarioServidorOrden == Enums.EstatusUsuarioServidorOrden.Activado
                    || UsuarioServidorOrdenBase.EstatusUsuarioServidorOrden == Enums.EstatusUsuarioServidorOrden.Cerrado
                    )
                {
                    // Example: status Pagado with id 12345 gives "12345", and Pagado with id 0
                    // gives an empty string. Any status other than Pagado, Activado or Cerrado
                    // gives an empty string even when the id is positive.
                    if (UsuarioServidorOrdenBase.MPPaymentId > 0)
                    {
                        return Convert.ToString(UsuarioServidorOrdenBase.MPPaymentId);
                    }

                }

                return paymentId;
            }
        }

        public POCOS.PropiedadesJsonUSO PropiedadesJson
        {
            get
            {
                return this.usuarioServidorOrdenBase.PropiedadesJson;
            }

            set
            {
                this.usuarioServidorOrdenBase.PropiedadesJson = value;
            }
        }

        /// <summary>
        /// Read-only here; only the base object decides this value, apart from the debugger
        /// override.
        /// </summary>
        public bool PuedeFacturarse
        {
            get
            {
                // Always true while a debugger is attached, whatever the base order holds.
                return Debugger.IsAttached || usuarioServidorOrdenBase.PuedeFacturarse;
            }
        }

        public bool FacturaPorSucursal
        {
            get
            {
                return usuarioServidorOrdenBase.FacturaPorSucursal;
            }

            set
            {
                usuarioServidorOrdenBase.FacturaPorSucursal = value;
            }
        }

        /// <summary>
        /// Stored on the base object, so a selection made through one wrapper is seen by any other
        /// wrapper over the same order.
        /// </summary>
        public bool Seleccionado
        {
            get
            {
                return usuarioServidorOrdenBase.Seleccionado;
            }

            set
            {
                usuarioServidorOrdenBase.Seleccionado = value;
            }
        }

        public Int32 IdUsuarioServidorPadre
        {
            get
            {
                return usuarioServidorOrdenBase.IdUsuarioServidorPadre;
            }

            set
            {
                usuarioServidorOrdenBase.IdUsuarioServidorPadre = value;
            }
        }

        #region Propiedades Solo de lectura

        /// <summary>
        /// No setter here, so the folio can only change on the base object.
        /// </summary>
        public int Folio
        {
            get
            {
                return this.usuarioServidorOrdenBase.Folio;
            }           
        }

        /// <summary>
        /// Unlike its neighbours in this region, it has a setter, and that setter writes through to
        /// the base object.
        /// </summary>
        public string Descripcion
        {
            get
            {
                return this.usuarioServidorOrdenBase.Descripcion;
            }

            set
            {
                this.usuarioServidorOrdenBase.Descripcion = value;
            }
        }

        public string FechaDescripcion
        {
            get
            {
                return this.usuarioServidorOrdenBase.FechaDescripcion;
            }           
        }

        /// <summary>
        /// Read as the base object holds it; nothing in this wrapper recalculates the total.
        /// </summary>
        public decimal Total
        {
            get
            {
                return this.usuarioServidorOrdenBase.Total;
            }
        }

        /// <summary>
        /// Taken from the base object on every read; this wrapper keeps no copy of its own.
        /// </summary>
        public string EstatusUsuarioServidorOrdenDescripcion
        {
            get
            {
                return this.usuarioServidorOrdenBase.EstatusUsuarioServidorOrdenDescripcion;
            }
        }

        #endregion
    }
}
