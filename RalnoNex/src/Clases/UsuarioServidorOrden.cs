/*
 * Tracks a server user's purchase order and turns incoming payment notifications into order state
 * and purchased products. ProcesarPaymentRecibido and ProcesarMerchantRecibido read the
 * notification JSON as dynamic objects and map its status text onto EstatusUsuarioServidorOrden.
 * They then find the stored order and write the new data through the UsuarioServidorOrdenBD data
 * layer. When a payment is approved, ProcesarAgregarProductoOrdenSEFEL reads the order's first
 * item and, by its MPId key, creates a RegistroTimbre or an Activacion linked to the order. Most
 * other members pass straight through to the data layer, and a few inherited operations throw
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalnoNex.Clases.Servidor;
using RalnoNex.Clases.Sistema;
using UsuarioServidorOrdenBD = RalnoNex.DAO.BDManager.SEFELServidor.UsuarioServidorOrden;
using RalnoNex.Enums;
using Newtonsoft.Json;
using RalnoNex.Clases.POCOS;

namespace RalnoNex.Clases
{
    public class UsuarioServidorOrden : ObjetoBase<UsuarioServidorOrden>
    {
        /// <summary>
        /// Serialized text of propiedadesJson. The PropiedadesJson accessors refresh it whenever a
        /// non-null object is assigned or a default object is created.
        /// </summary>
        private string propiedadesJsonStr;
        /// <summary>
        /// Lazy cache that stays null until PropiedadesJson is first read or assigned.
        /// </summary>
        private PropiedadesJsonUSO propiedadesJson;

        public bool Seleccionado { get; set; }
        public int IdUsuarioServidorPadre { get; set; }
        /// <summary>
        /// Folio is the database Id, so it reads 0 until Guardar has stored the order.
        /// </summary>
        public int Folio
        {
            get
            {
                return Id;
            }
        }

        public string EstatusDescripcion
        {
            get
            {
                return UtileriasCore.DescripcionEnum<Estatus>(Estatus);
            }
        }

        public string Descripcion { get; set; }
        public string DescripcionDetalle { get; set; }
        public DateTime Fecha { get; set; }
        public DateTime FechaCancelado { get; set; }
        public DateTime FechaPagado { get; set; }
        public long MPMerchantOrderId { get; set; }
        public long MPMerchantCollectorId { get; set; }
        public string MPPreferenceId { get; set; }
        public string MPMerchantStatus { get; set; }
        public bool MPMerchantCancelled { get; set; }
        public long MPPaymentId { get; set; }
        public string MPPaymentTypeId { get; set; }
        public string MPPaymentMethodId { get; set; }
        public string MPPaymentStatus { get; set; }
        public string MPPaymentStatusDetail { get; set; }
        public string MPMerchantOrderJson { get; set; }
        public string MPPaymentJson { get; set; }
        public string MPUrl { get; set; }
        public bool Debug { get; set; }
        public int IdPlugin { get; set; }
        public string UrlDocumentoBlobAzure { get; set; }

        public string FechaDescripcion
        {
            get
            {
                // In a custom format string, "/" is replaced by the current culture's date
                // separator, so the output does not use slashes under every culture.
                return this.Fecha.ToString("dd/MM/yyyy");
            }
        }

        public decimal Subtotal { get; set; }
        public decimal Impuestos { get; set; }
        /// <summary>
        /// Computed on each read and never stored. For Subtotal 100 and Impuestos 16 it returns
        /// 116.
        /// </summary>
        public decimal Total
        {
            get
            {
                return Subtotal + Impuestos;
            }
        }
        public EstatusUsuarioServidorOrden EstatusUsuarioServidorOrden { get; set; }
        public string EstatusUsuarioServidorOrdenDescripcion
        {
            get
            {
                return UtileriasCore.DescripcionEnum<EstatusUsuarioServidorOrden>(this.EstatusUsuarioServidorOrden);
            }
        }
        public UsuarioServidorPayer Payer { get; set; }
        public List<UsuarioServidorOrdenItem> Items { get; set; }
        public bool FacturaPorSucursal { get; set; }
        public bool PuedeFacturarse
        {
            get
            {
                // Only orders of a user with no parent (0) or whose parent is the admin user can
                // qualify. Orders under any other parent always return false.
                if (this.IdUsuarioServidorPadre == 0 || this.IdUsuarioServidorPadre == Constantes.IdUsuarioServidorAdmin)
                {
                    if (this.EstatusUsuarioServidorOrden == EstatusUsuarioServidorOrden.Pagado)
                    {
                        // TotalDays keeps fractions. An order paid 30 days ago gives 30 and
                        // returns true, while one paid 35.5 days ago fails the check and returns
                        // false.
                        double diasTotales = (DateTime.Now - this.FechaPagado).TotalDays;
                        if (diasTotales <= 35)//cambio dic 2019
                            return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// The getter always yields JSON text, because PropiedadesJson creates a default object
        /// when none exists. Setting null or empty text replaces the current object with a new
        /// default PropiedadesJsonUSO.
        /// </summary>
        public string PropiedadesJsonStr { get { return JsonConvert.SerializeObject(this.PropiedadesJson); } set { if (!string.IsNullOrEmpty(value)) this.PropiedadesJson = JsonConvert.DeserializeObject<PropiedadesJsonUSO>(value); else this.PropiedadesJson = new PropiedadesJsonUSO(); } }

        /// <summary>
        /// Works only from its arguments and never uses this order's Id or state.
        /// </summary>
        public bool ActualizarEstatus(int idUsuarioServidorOrden, EstatusUsuarioServidorOrden estatusOrden)
        {
            return UsuarioServidorOrdenBD.ActualizarEstatus(idUsuarioServidorOrden, estatusOrden);
        }
        public PropiedadesJsonUSO PropiedadesJson
        {
            get
            {
                // On the first read, stored text is deserialized if present. Otherwise a default
                // object is created and its serialization recorded, so both fields agree
                // afterwards.
                if (this.propiedadesJson == null)
                {
                    if (!string.IsNullOrEmpty(this.propiedadesJsonStr))
                    {
                        this.propiedadesJson = JsonConvert.DeserializeObject<PropiedadesJsonUSO>(this.propiedadesJsonStr);
                    }
                    else
                    {
                        this.propiedadesJson = new PropiedadesJsonUSO();
                        this.propiedadesJsonStr = JsonConvert.SerializeObject(this.propiedadesJson);
                    }
                }
                return this.propiedadesJson;
            }
            set
            {
                this.propiedadesJson = value;
                // A null assignment is swapped for a new default object, so the getter does not
                // return null after a set.
                if (value != null)
                {
                    this.propiedadesJsonStr = JsonConvert.SerializeObject(this.PropiedadesJson);
                }
                else
                    this.propiedadesJson = new PropiedadesJsonUSO();
            }
        }

        /// <summary>
        /// Throws on every call, so code that relies on the base type's table lookup cannot use
        /// this type.
        /// </summary>
        public override NombreTipoTabla ObtenerTabla()
        {
            throw new NotSupportedException();
        }

        public UsuarioServidorOrden()
        {

        }

        /// <summary>
        /// Loading by id through the base type is not available here. Orders are fetched through
        /// the static Buscar/ObtenerLista methods instead.
        /// </summary>
        public override void Cargar(int idObjeto)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Return values: a positive id of the provisioned record, Int32.MaxValue for an unknown
        /// item key, -1 for a repeated payment, and 0 when nothing was provisioned. Every failure
        /// is rethrown wrapped.
        /// </summary>
        public static int ProcesarPaymentRecibido(string paymentJson)
        {
            try
            {
                int resultado = 0;
                // The payload is read as dynamic, so a missing order.id or status fails at run
                // time and ends in the outer catch.
                var payment = JsonConvert.DeserializeObject<dynamic>(paymentJson);

                long merchantorderid = Convert.ToInt64(payment.order.id);
                string status = Convert.ToString(payment.status);
                EstatusUsuarioServidorOrden estatusOrden = EstatusUsuarioServidorOrden.Ninguno;
                // "pending" and "in_process" both map to Pendiente. Any status not listed leaves
                // estatusOrden as Ninguno.
                switch (status)
                {
                    case "pending":
                        estatusOrden = EstatusUsuarioServidorOrden.Pendiente;
                        break;
                    case "approved":
                        estatusOrden = EstatusUsuarioServidorOrden.Pagado;
                        break;
                    case "authorized":
                        estatusOrden = EstatusUsuarioServidorOrden.Autorizado;
                        break;
                    case "in_process":
                        estatusOrden = EstatusUsuarioServidorOrden.Pendiente;
                        break;
                    case "in_mediation":
                        estatusOrden = EstatusUsuarioServidorOrden.EnMediacion;
                        break;
                    case "rejected":
                        estatusOrden = EstatusUsuarioServidorOrden.Rechazado;
                        break;
                    case "cancelled":
                        estatusOrden = EstatusUsuarioServidorOrden.Cancelado;
                        break;
                    case "refunded":
                        estatusOrden = EstatusUsuarioServidorOrden.Devuelto;
                        break;
                    case "charged_back":
                        estatusOrden = EstatusUsuarioServidorOrden.ContraCargo;
                        break;
                }

                // The order is located by the merchant order id carried inside the payment. If
                // none is found, the exception is wrapped by the outer catch.
                UsuarioServidorOrden ordenDB = BuscarPorMerchantOrderId(merchantorderid);
                if (ordenDB == null)
                    throw new Exception("No se pudo encontrar el orden con merchantoorderid = " + merchantorderid + " en la base de datos!!");

                try
                {
                    // RequiresNew opens its own transaction regardless of any ambient one. The
                    // payment update and any provisioning below commit together only if Complete
                    // is reached, and disposing the scope without it rolls back enlisted work. The
                    // two-minute timeout bounds the whole block.
                    using (var ts = new System.Transactions.TransactionScope(System.Transactions.TransactionScopeOption.RequiresNew, new System.Transactions.TransactionOptions() { IsolationLevel = System.Transactions.IsolationLevel.ReadUncommitted, Timeout = TimeSpan.FromMinutes(2) }))
                    {

                        // Dates are read only for the statuses that use them, so other payloads
                        // need no date_approved or date_last_updated.
                        DateTime? date_approved = null, date_last_updated = null;
                        if (estatusOrden == EstatusUsuarioServidorOrden.Pagado)
                            date_approved = Convert.ToDateTime(payment.date_approved);

                        if (estatusOrden == EstatusUsuarioServidorOrden.Cancelado)
                            date_last_updated = Convert.ToDateTime(payment.date_last_updated);

                        // Writes the payment id, method, type, raw status text, detail, dates, raw
                        // JSON and mapped status onto the stored order. A false result throws
                        // while still inside the scope.
                        if (ActualizarDatosMPPayment(ordenDB.Id, Convert.ToInt64(payment.id), Convert.ToString(payment.payment_method_id),
                            Convert.ToString(payment.payment_type_id), status, Convert.ToString(payment.status_detail),
                            date_approved, date_last_updated, paymentJson, estatusOrden))
                        {
                            // The comparison below uses ordenDB as loaded before this update, so
                            // it reflects the order's state prior to this notification.
                            if (status == "approved")
                            {
                                // First approval: either the stored payment status was not yet
                                // "approved" or the order was not yet Pagado, so the product is
                                // provisioned now.
                                if (ordenDB.MPPaymentStatus != status || ordenDB.EstatusUsuarioServidorOrden != EstatusUsuarioServidorOrden.Pagado)
                                {
#region Agrego lo que se compro
                                    //agregando lo que se compró
                                    resultado = 0;
                                    resultado = ProcesarAgregarProductoOrdenSEFEL(ordenDB);
#endregion
                                }
                                else
                                {
#region No pasa nada, para duplicado de un nuevo pago Payment
                                    // no pasa nada se repite la consulta del mismo payment , se valida si el estado que se actualizo es igual el registrado en la base de datos
                                    //por lo tanto se procesa en nuevo proceso de la entidad
                                    if (ordenDB.MPPaymentId != Convert.ToInt64(payment.id))
                                    {
#region Guardar Nuevo , y proceso de la orden
                                        //desanclando items de la orden y punto registrado
                                        ordenDB.Items = UsuarioServidorOrdenItem.ObtenerListaPorIdOrden(ordenDB.Id, true);
                                        // Clearing Id and assigning a fresh Guid lets Guardar
                                        // insert a new row instead of updating the original. The
                                        // items are loaded into the object before this reset.
                                        ordenDB.Id = 0;
                                        ordenDB.Guid = Guid.NewGuid();
                                        ordenDB.MPPaymentId = payment.id;

                                        //guardando nueva orden
                                        UsuarioBase usuarioAux = new UsuarioBase() { IdUsuarioServidor = ordenDB.IdUsuarioServidor };
                                        // Sets the shared session user to one holding only the
                                        // order owner's IdUsuarioServidor before Guardar saves the
                                        // copy.
                                        SesionManagerBase.Usuario = usuarioAux;
                                        ordenDB.Guardar();

                                        resultado = 0;
                                        resultado = ProcesarAgregarProductoOrdenSEFEL(ordenDB);
#endregion
                                    }
                                    else
                                    {
                                        //no se inserto la orden ya que es recibida por la misma referencia de pago
                                        resultado = -1;
                                    }
#endregion
                                }
                            }

                            #region Confirmacion
                            // Only a positive result commits. A 0 (non-approved status or nothing
                            // created) or -1 (repeated payment) leaves the scope uncompleted, so
                            // the payment update above is not committed either.
                            if (resultado > 0)
                            {
                                ts.Complete();
                            }
                            #endregion
                        }
                        else
                            throw new Exception("No se pudo actualizar el estatus del pago bd sefel");
                    }
                }
                catch (Exception exx)
                {
                    // Inner failures are rewrapped with the original message and stack trace, then
                    // wrapped again by the outer catch, so callers see two layers of context.
                    throw new Exception("!!!$$$$$ Se recibió el Pago pero no se pudo actualizar el estatus $$$$$$!!!!:" + exx.Message + ", stacktrace: " + exx.StackTrace, exx);
                }

                return resultado;
            }
            catch (Exception ex)
            {
                throw new Exception("No se pudo actualizar los datos de MPPayment:" + ex.Message, ex);
            }
        }

        public static bool ActualizarEstatusOrden(int id, EstatusUsuarioServidorOrden estatusUSO)
        {
            return UsuarioServidorOrdenBD.ActualizarEstatusOrden(id, estatusUSO);
        }

        public static List<Tuple<Guid, Guid>> ObtenerListaGuidComprobantesSucursalesOrden(int idOrden)
        {
            return UsuarioServidorOrdenBD.ObtenerListaGuidComprobantesSucursalesOrden(idOrden);
        }

        /// <summary>
        /// Uses this order's Id and IdPlugin, so the order should be saved and its plugin set
        /// before calling.
        /// </summary>
        public bool RegistrarComprobanteSucursal(Guid guidSucursal, Guid guidComprobante)
        {
            return UsuarioServidorOrdenBD.RegistrarComprobanteSucursal(Id, guidSucursal, guidComprobante,this.IdPlugin);
        }

        /// <summary>
        /// Takes the merchant order id as text, whereas BuscarPorMerchantOrderId takes a long.
        /// </summary>
        public static EstatusUsuarioServidorOrden ObtenerEstatusPorMerchantId(string merchantOrderId)
        {
            return UsuarioServidorOrdenBD.ObtenerEstatusPorMerchantOrderId(merchantOrderId);
        }

        public static Tuple<DateTime, EstatusUsuarioServidorOrden> ObtenerFechaActualizacionEstatusOrden(int idUsuarioServidorOrden)
        {
            return UsuarioServidorOrdenBD.ObtenerFechaActualizacion(idUsuarioServidorOrden);
        }

        /// <summary>
        /// Each branch first looks up a record by the order id. Running again for the same order
        /// therefore returns the existing id instead of creating a second record.
        /// </summary>
        private static int ProcesarAgregarProductoOrdenSEFEL(UsuarioServidorOrden orden)
        {
            //agrega el producto comprado a cada usuario
            var item = UsuarioServidorOrdenItem.ObtenerListaPorIdOrden(orden.Id, false).FirstOrDefault();
            var usuarioServidor = UsuarioServidor.BuscarPorId(orden.IdUsuarioServidor);//obj de usuarioServidor
            if (item != null)
            {
                #region Item Tipo Timbres
                if (!string.IsNullOrEmpty(item.MPId))
                {
                    // Configures the shared session for the production environment and the server
                    // connection string before any record is created.
                    SesionManager.Usuario = new Usuario() { IdUsuarioServidor = usuarioServidor.Id };
                    SesionManager.EstablecerConfiguracionBasicaApp(false, Enums.Entorno.Produccion, string.Empty, VELDEVAN.Clases.ConstantesDAO.CandenaConexionRENDALORServidor);
                    SesionManager.EstablecerConfiguracion(new ConfiguracionSEFEL());
                    SesionManager.EstablecerMSDTCConfigurado(true);

                    switch (item.MPId.ToUpper())
                    {
                        case "T001":
                            #region Item Tipo Timbres
                            {
                                int idRegistroTimbre = RegistroTimbre.ObtenerIdPorIdOrden(orden.Id);
                                // Creation is skipped if a record already exists for this order or
                                // if the quantity is zero. With zero quantity and no record, the
                                // non-positive id reaches the caller, which then does not commit.
                                if (idRegistroTimbre <= 0 && item.MPQuantity > 0)
                                {
                                    idRegistroTimbre = new RegistroTimbre()
                                    {
                                        Eliminado = false,
                                        Estatus = Enums.Estatus.Activo,
                                        FechaActualizacion = DateTime.Now,
                                        FechaAdquisicion = DateTime.Now,
                                        IdUsuarioServidor = orden.IdUsuarioServidor,
                                        PAC = PAC.ZZZ,
                                        TimbresAdquiridos = Convert.ToInt32(item.MPQuantity),
                                        UsuarioServidor = usuarioServidor,
                                        Orden = new UsuarioServidorOrden() { Id = orden.Id }
                                    }.Guardar();
                                }
                                return idRegistroTimbre;
                            }
                            #endregion
                        // Both license keys share this branch; they differ only in days per unit.
                        case "LSP01":
                        case "LSP12":
                            #region Item Tipo Licencia SEFEL
                            {
                                //activacion
                                int idRegistroActivacion = Activacion.ObtenerIdPorIdOrden(orden.Id);
                                if (idRegistroActivacion <= 0 && item.MPQuantity > 0)
                                {
                                    // Days per unit are 31, or 366 when the key is LSP12.
                                    int dias = 31;
                                    if ("LSP12" == item.MPId.ToUpper()) { dias = 366; }

                                    // Start defaults to yesterday. If the latest activation for
                                    // this user and plugin is still running and not open-ended,
                                    // the new one starts the day after it expires, so purchased
                                    // time is appended. Lookup errors are swallowed and the
                                    // default is kept.
                                    DateTime fechavenciminetoantiguo = DateTime.Now.AddDays(-1);
                                    try
                                    {
                                        Activacion activacion = Activacion.ObtenerUltima(orden.IdUsuarioServidor, orden.IdPlugin);
                                        if (activacion != null && activacion.FechaVencimiento != DateTime.MaxValue && activacion.FechaVencimiento > DateTime.Now)
                                        {
                                            fechavenciminetoantiguo = activacion.FechaVencimiento.AddDays(1);
                                        }
                                    }
                                    catch (Exception) { }

                                    try
                                    {
                                        // The user's applicable plugin replaces orden.IdPlugin
                                        // when they differ, and errors keep the order's value. The
                                        // previous activation above was looked up with the order's
                                        // plugin before this change.
                                        int idPluginAplica = usuarioServidor.ObtenerPluginAplica().Item1;
                                        if (idPluginAplica != orden.IdPlugin)
                                            orden.IdPlugin = idPluginAplica;
                                    }
                                    catch { }

                                    // Three extra days are added and the start moves three days
                                    // earlier. Example: LSP12 with quantity 1 gives 366 + 3 = 369
                                    // days. LSP01 with quantity 2 gives 62 + 3 = 65. With no
                                    // running activation, the start becomes now minus 4 days.
                                    int diasVigencia = Convert.ToInt32(item.MPQuantity * dias);
                                    diasVigencia = diasVigencia + 3;
                                    fechavenciminetoantiguo = fechavenciminetoantiguo.AddDays(-3);

                                    idRegistroActivacion = new Activacion()
                                    {
                                        DiasVigencia = diasVigencia,
                                        Eliminado = false,
                                        Estatus = Enums.Estatus.Activo,
                                        FechaActivacion = fechavenciminetoantiguo,
                                        FechaActualizacion = DateTime.Now,
                                        IdPlugin = orden.IdPlugin,
                                        IdUsuarioServidor = orden.IdUsuarioServidor,
                                        IdUsuarioServidorActivacion = orden.IdUsuarioServidor,
                                        Orden = new UsuarioServidorOrden() { Id = orden.Id },
                                        Sincronizado = true
                                    }.Guardar();
                                }
                                return idRegistroActivacion;
                            }
                        #endregion
                        // Unknown keys return Int32.MaxValue, a positive value, so the caller
                        // commits the payment update without creating any record.
                        default:
                            return Int32.MaxValue;
                    }
                }
                // Reached when the first item has an empty MPId.
                throw new Exception(String.Format("No se especificó la clave del item de la orden {0}, posible problema de integridad", orden.Id));
                #endregion
            }
            // Reached when the order has no items at all.
            throw new Exception(String.Format("No se encontró ningún item para la orden {0}, posible problema de integridad", orden.Id));
        }

        /// <summary>
        /// Deducts timbres from the balance of the given user's parent account, recording the child
        /// user against the charge.
        /// </summary>
        private static void VerificarDescontarTimbresUsuarioServidorPadre(int timbresDescontar, int idUsuarioServidor, PAC pACActual)
        {

            // The admin user is never charged. Users without a parent, or whose parent is the
            // admin, are skipped too.
            if (idUsuarioServidor != Constantes.IdUsuarioServidorAdmin)//nunca descontar si el usuarioservidor es ilimitado
            {
                int? idUsuarioServidorPadre = UsuarioServidor.ObtenerIdUsuarioServidorPadre(idUsuarioServidor);
                if (idUsuarioServidorPadre != null)
                {
                    Guid guidUsuarioServidor = UsuarioServidor.ObtenerGuidPorId(idUsuarioServidor);
                    if (idUsuarioServidorPadre != Constantes.IdUsuarioServidorAdmin)
                    {
                        // Charges the parent's account, identified by its Guid, under
                        // TipoConsumo.AdquisicionClienteAgente. It records the child's Guid and an
                        // "Agente {parent id}" label, with empty Guids for the two other reference
                        // arguments.
                        UsuarioServidor.ConsumirTimbres(UsuarioServidor.ObtenerGuidPorId(idUsuarioServidorPadre.Value).ToString(), pACActual, Guid.Empty.ToString(), Guid.Empty.ToString(), guidUsuarioServidor.ToString(), $"Agente {idUsuarioServidorPadre}", TipoConsumo.AdquisicionClienteAgente, timbresDescontar);
                    }
                }
            }
        }

        /// <summary>
        /// Never throws. It returns the resolved status name on success, or "NO ENCONTRADO", "ERROR
        /// AL ACTUALIZAR" or "ERROR", so callers must inspect the text.
        /// </summary>
        public static string ProcesarMerchantRecibido(string merchantJson)
        {
            try
            {
                var merchantOrder = JsonConvert.DeserializeObject<dynamic>(merchantJson);

                string mpPreferenceId = Convert.ToString(merchantOrder.preference_id);
                string status = Convert.ToString(merchantOrder.status);
                EstatusUsuarioServidorOrden estatusOrden = EstatusUsuarioServidorOrden.Ninguno;

                //0 - opened: La orden de venta y el envío se encuentran pendientes de pago.
                //1 - closed: Esta orden de venta ya fue pagada y su envío(si contiene) se ha entregado.
                //2 - expired: Se venció el plazo para el pago de esta orden de venta.
                //3 - cancelada

                switch (status)
                {
                    // "open" and "opened" both map to Abierto. Statuses not listed stay Ninguno.
                    case "open":
                    case "opened":
                        estatusOrden = EstatusUsuarioServidorOrden.Abierto;
                        break;
                    case "closed":
                        estatusOrden = EstatusUsuarioServidorOrden.Cerrado;
                        break;
                    case "expired":
                        estatusOrden = EstatusUsuarioServidorOrden.Expirado;
                        break;
                }

                UsuarioServidorOrden ordenDB = BuscarPorPreferenceId(mpPreferenceId);
                if (ordenDB == null)
                    return "NO ENCONTRADO";

                // Once an order is Pagado, a merchant notification cannot move it to Abierto,
                // Cerrado or Expirado. It stays Pagado unless the notification's cancelled flag is
                // true, in which case it becomes Cancelado.
                if (ordenDB.EstatusUsuarioServidorOrden == EstatusUsuarioServidorOrden.Pagado)
                {
                    if (Convert.ToBoolean(merchantOrder.cancelled) == false)
                    {
                        estatusOrden = EstatusUsuarioServidorOrden.Pagado;
                    }
                    else
                    {
                        estatusOrden = EstatusUsuarioServidorOrden.Cancelado;
                    }
                }

                // Stores the merchant order id, collector id, raw status text, cancelled flag and
                // JSON together with the resolved status.
                if (ActualizarDatosMPMerchant(ordenDB.Id, Convert.ToInt64(merchantOrder.id), Convert.ToInt64(merchantOrder.collector.id), null, status,
                    Convert.ToBoolean(merchantOrder.cancelled), merchantJson, estatusOrden))
                {
                    return estatusOrden.ToString();
                }
                else
                {
                    return "ERROR AL ACTUALIZAR";
                }
            }
            catch (Exception)
            {
                // Any failure, including missing fields in the dynamic payload, collapses into
                // this single text.
                return "ERROR";
            }
        }

        /// <summary>
        /// Runs the base Guardar first, then saves through the data layer and keeps the returned id
        /// as this order's Id.
        /// </summary>
        public override int Guardar(bool esSincronizacion = false)
        {
            base.Guardar();
            this.Id = UsuarioServidorOrdenBD.Guardar(this);
            return this.Id;
        }

        public override bool Eliminar()
        {
            // Deletes by this instance's Id.
            return UsuarioServidorOrdenBD.Eliminar(this.Id);
        }

        /// <summary>
        /// The static overload always throws; deletion goes through the instance Eliminar.
        /// </summary>
        public static bool Eliminar(int idUsuarioEliminar)
        {
            throw new NotSupportedException();
        }

        public static List<UsuarioServidorOrden> ObtenerLista(int idUsuarioServidor, bool soloActivos = true, bool descartarEliminados = true)
        {
            return UsuarioServidorOrdenBD.ObtenerLista(idUsuarioServidor);
        }

        public static UsuarioServidorOrden BuscarPorPreferenceId(string mPPreferenceId)
        {
            return UsuarioServidorOrdenBD.BuscarPorPreferenceId(mPPreferenceId);
        }

        public static bool ActualizarDatosMPMerchant(int idUsuarioServidorOrden, long? mPMerchantOrderId, long? mPMerchantCollectorId, string mPPreferenceId, string mPMerchantStatus, bool? mPMerchantCancelled, string mPMerchantOrderJson, EstatusUsuarioServidorOrden estatusOrden = EstatusUsuarioServidorOrden.Ninguno)
        {
            return UsuarioServidorOrdenBD.ActualizarDatosMPMerchant(idUsuarioServidorOrden, mPMerchantOrderId, mPMerchantCollectorId, mPPreferenceId, mPMerchantStatus, mPMerchantCancelled, mPMerchantOrderJson, estatusOrden);
        }

        /// <summary>
        /// fechaPagado and fechaCancelado are nullable. ProcesarPaymentRecibido fills only the one
        /// that matches the mapped status.
        /// </summary>
        public static bool ActualizarDatosMPPayment(int idUsuarioServidorOrden, long? mPPaymentId, string mPPaymentMethodId, string mPPaymentTypeId, string mPPaymentStatus, string mPPaymentStatusDetail, DateTime? fechaPagado, DateTime? fechaCancelado, string mPPaymentJson, EstatusUsuarioServidorOrden estatusOrden = EstatusUsuarioServidorOrden.Ninguno)
        {
            return UsuarioServidorOrdenBD.ActualizarDatosMPPayment(idUsuarioServidorOrden, mPPaymentId, mPPaymentMethodId, mPPaymentTypeId, mPPaymentStatus, mPPaymentStatusDetail, fechaPagado, fechaCancelado, mPPaymentJson, estatusOrden);
        }

        public static UsuarioServidorOrden BuscarPorMerchantOrderId(long mPMerchantOrderId)
        {
            return UsuarioServidorOrdenBD.BuscarPorMerchantOrderId(mPMerchantOrderId);
        }
    }
}
