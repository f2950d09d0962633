/*
 * Wraps a CFDI receiver's data around one internal ComprobanteReceptor40 instance, which most
 * properties read and write directly. UsoCFDI and RegimenFiscal are also stored in a
 * PropiedadesJsonReceptor, which can be turned into or read from a JSON string. Saving, deleting
 * and lookups pass through to BDManager.SEFEL.Receptor, and saving also reloads the session cache.
 * ObtenerObjetoSAT builds a new SAT receiver object for schema 3.3 or 4.0 from the internal
 * instance, applying the UsoCFDI override held in usoCFDIEspecifico.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Xml.Serialization;

using NLog;

using RalnoNex.Clases.POCOS;
using RalnoNex.Clases.Sistema;
using RalnoNex.DAO;
using RalnoNex.Enums;
using RalnoNex.Interfaces;
using RalnoNex.SAT.v33;
using RalnoNex.SAT.v40;
using ReceptorCredencialFTP = RalnoNex.Clases.Sistema.ReceptorCredencialFTP;

namespace RalnoNex.Clases
{
    public class Receptor : ObjetoBase<Receptor>, IObjetoSAT
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Backing store for RFC, Nombre, NumRegIdTrib, ResidenciaFiscal, UsoCFDI, RegimenFiscal
        /// and the fiscal postal code; the constructor creates it, so these properties never see it
        /// null.
        /// </summary>
        private ComprobanteReceptor40 comprobanteReceptor;
        private Ubicacion domicilio;
        private List<string> correos;
        private List<ReceptorCredencialFTP> credencialesFTP;

        private c_Pais residenciaFiscal;

        private string propiedadesJsonStr;
        private PropiedadesJsonReceptor propiedadesJson;

        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        private int? usoCFDIEspecifico;

        public Ubicacion Domicilio
        { 
            get
            {
                return domicilio;
            }
            // The postal code is copied only when the new address has one, so assigning null or an
            // address without a code keeps the previous DomicilioFiscalReceptor.
            set
            {
                domicilio = value;

                //Seteamos el código postal
                if(domicilio != null && !string.IsNullOrEmpty(domicilio.CodigoPostal))
                {
                    comprobanteReceptor.DomicilioFiscalReceptor = domicilio.CodigoPostal;
                }
            }
        }

        [Required(ErrorMessage = "RFC de contribuyente receptor del comprobante requerido no proporcionado.")]
        [Range(typeof(string), "1", "", ErrorMessage = "El RFC del receptor del comprobante no especificado")]
        public string RFC
        {
            get
            {
                return this.comprobanteReceptor.Rfc;
            }
            set
            {
                this.comprobanteReceptor.Rfc = value;
            }
        }

        public c_UsoCFDI UsoCFDI
        {
            // The getter first copies the value stored in PropiedadesJson into the internal
            // instance, so it returns that stored value and not usoCFDIEspecifico, even when the
            // setter had applied the override.
            get
            {
                comprobanteReceptor.UsoCFDI = PropiedadesJson.UsoCFDI;
                return comprobanteReceptor.UsoCFDI;
            }
            set
            {
                // The plain value goes to PropiedadesJson, while the internal instance receives
                // usoCFDIEspecifico when it has a value.
                PropiedadesJson.UsoCFDI = value;

                comprobanteReceptor.UsoCFDI = value;

                //Si existe un uso de cfdi específico, se hace override
                if (usoCFDIEspecifico.HasValue) comprobanteReceptor.UsoCFDI = (c_UsoCFDI)usoCFDIEspecifico.Value;

            }
        }

        public c_RegimenFiscal RegimenFiscal 
        { 
            get 
            {
                //Se copia el valor seteado en la propiedad json al valor de comprobanteReceptor
                comprobanteReceptor.RegimenFiscalReceptor = PropiedadesJson.RegimenFiscal;
                return comprobanteReceptor.RegimenFiscalReceptor;
            }
            set 
            {
                //Se setea el valor en la propiedad json
                this.PropiedadesJson.RegimenFiscal = value;

                comprobanteReceptor.RegimenFiscalReceptor = value;
            }
        }
        
        [Required(ErrorMessage = "Nombre, denominación o razón social del contribuyente receptor del comprobante requerido no proporcionado.")]
        [Range(typeof(string), "1", "", ErrorMessage = "El Nombre, denominación o razón social del contribuyente receptor del comprobante no especificado")]
        public string Nombre
        {
            get
            {
                return this.comprobanteReceptor.Nombre;
            }
            set
            {
                this.comprobanteReceptor.Nombre = value;
            }
        }

        public List<string> Correos
        {
            get
            {
                return correos;
            }
            set
            {
                correos = value;
            }
        }

        public List<ReceptorCredencialFTP> CredencialesFTP
        {
            get
            {
                return credencialesFTP;
            }
            set
            {
                credencialesFTP = value;
            }
        }
        
        public string NumRegIdTrib
        {
            get
            {
                return this.comprobanteReceptor.NumRegIdTrib;
            }
            set
            {
                this.comprobanteReceptor.NumRegIdTrib = value;
            }
        }

        public c_Pais ResidenciaFiscal
        {
            get
            {
                return this.comprobanteReceptor.ResidenciaFiscal;
            }
            set
            {
                // The Specified flag follows XmlSerializer's optional-member pattern: a zero
                // country value gives false, so the attribute is left out of the XML.
                this.comprobanteReceptor.ResidenciaFiscal = value;
                this.comprobanteReceptor.ResidenciaFiscalSpecified = value != 0;
            }
        }

        public string PropiedadesJsonStr
        {
            // Returns "{}" only if PropiedadesJson yields null; otherwise it serializes the
            // object, which the PropiedadesJson getter creates on demand.
            get
            {
                if (this.PropiedadesJson != null) return Newtonsoft.Json.JsonConvert.SerializeObject(this.PropiedadesJson);
                else return "{}";
            }
            set
            {
                // A literal "{}" clears the field, and the next PropiedadesJson read replaces it
                // with a new empty object. A null or empty string goes through the PropiedadesJson
                // setter, which also refreshes the cached string.
                if (!string.IsNullOrEmpty(value))
                {
                    if (value != "{}") this.propiedadesJson = Newtonsoft.Json.JsonConvert.DeserializeObject<PropiedadesJsonReceptor>(value);
                    else this.propiedadesJson = null;
                }
                else this.PropiedadesJson = new PropiedadesJsonReceptor();
            }
        }

        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public PropiedadesJsonReceptor PropiedadesJson
        {
            get
            {
                // Lazy creation lets UsoCFDI and RegimenFiscal read PropiedadesJson without
                // checking for null.
                if (this.propiedadesJson == null) this.propiedadesJson = new PropiedadesJsonReceptor();
                return this.propiedadesJson;
            }
            set
            {
                this.propiedadesJson = value;

                // A null value does not leave the field null; it is replaced with a new empty
                // object.
                if (value != null)
                {
                    this.propiedadesJsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(this.PropiedadesJson);
                }
                else this.propiedadesJson = new PropiedadesJsonReceptor();
            }
        }

        public int? UsoCFDIEspecifico
        {
            get
            {
                return usoCFDIEspecifico;
            }
            set
            {
                usoCFDIEspecifico = value;
            }
        }

        public override NombreTipoTabla ObtenerTabla()
        {
            throw new NotImplementedException();
        }

        public Receptor()
        {
            // Every collection and helper object is created here, so a new receiver has empty mail
            // and FTP lists instead of null ones.
            comprobanteReceptor = new ComprobanteReceptor40();
            domicilio = new Ubicacion(false);
            credencialesFTP = new List<ReceptorCredencialFTP>();
            correos = new List<string>();
            propiedadesJson = new PropiedadesJsonReceptor();
        }

        public override void Cargar(int idObjeto)
        {
            throw new NotImplementedException();
        }

        public override int Guardar(bool esSincronizacion = false)
        {
            // The base save always runs with false, whatever esSincronizacion is; that flag only
            // reaches the DAO call.
            base.Guardar(false);

            // RFC is normalized before it is stored: for example " abc-12 3 " becomes "ABC123", by
            // trimming, removing spaces and dashes, and changing to upper case.
            this.RFC = this.RFC.Trim().Replace(" ", "").Replace("-", "").ToUpper();
            this.Id = BDManager.SEFEL.Receptor.Guardar(this, esSincronizacion);

            // The record is already saved when the cache reload runs, so a reload failure is only
            // logged and the new Id is still returned.
            try
            {
                //Actualizamos el cache
                Sistema.SesionManager.Cache.CargarCache(true, false);
            }
            catch(Exception ex)
            {
                log.Error("Error al tartar de actualizar el cache de receptores", ex);
            }

            return this.Id;
        }

        public override bool Eliminar()
        {
            return BDManager.SEFEL.Receptor.Eliminar(this.Id);
        }

        public static Receptor Buscar(int idReceptorCargar, bool ligero = false)
        {
            return BDManager.SEFEL.Receptor.BuscarPorId(idReceptorCargar, ligero);
        }

        new public static bool Eliminar(int idReceptorEliminar)
        {
            return BDManager.SEFEL.Receptor.Eliminar(idReceptorEliminar);
        }

        public static List<Receptor> ObtenerLista(int idUsuarioServidor, bool soloActivos = true, bool descartarEliminados = true, bool ligero = false)
        {
            return BDManager.SEFEL.Receptor.ObtenerLista(idUsuarioServidor, soloActivos, descartarEliminados, ligero);
        }

        public object ObtenerObjetoSAT(decimal? version = null)
        {
            // A null version or any version up to 3.3 gives the 3.3 object, which has no fiscal
            // regime or postal code; for example 4.0 takes the other branch.
            if (!version.HasValue || version.Value <= 3.3M)
            {
                return new ComprobanteReceptor()
                {
                    Rfc = this.comprobanteReceptor.Rfc.Trim(),
                    Nombre = this.comprobanteReceptor.Nombre.Trim(),

                    NumRegIdTrib = this.comprobanteReceptor.NumRegIdTrib,
                    ResidenciaFiscal = this.comprobanteReceptor.ResidenciaFiscal,
                    ResidenciaFiscalSpecified = this.comprobanteReceptor.ResidenciaFiscalSpecified,
                    UsoCFDI = usoCFDIEspecifico.HasValue ? (c_UsoCFDI)usoCFDIEspecifico.Value : this.comprobanteReceptor.UsoCFDI
                };
            }
            else
            {
                // Only an empty postal code is filled from the address, so a code set earlier
                // through Domicilio is kept.
                if(string.IsNullOrEmpty(this.comprobanteReceptor.DomicilioFiscalReceptor))
                if(this.domicilio != null && !string.IsNullOrEmpty(this.domicilio.CodigoPostal))
                    this.comprobanteReceptor.DomicilioFiscalReceptor = this.domicilio.CodigoPostal;

                // The comparison trims and ignores case on both sides. When it matches, fixed
                // regime, postal code and UsoCFDI values are written into the internal instance
                // itself, and so persist after this call.
                if (this.comprobanteReceptor.Rfc.Trim().ToUpper() == Constantes.RFCPublicoEnGeneral.Trim().ToUpper())
                {
                    this.comprobanteReceptor.RegimenFiscalReceptor = c_RegimenFiscal.SinObligacionesFiscales;
                    this.comprobanteReceptor.DomicilioFiscalReceptor = "66039";
                    this.comprobanteReceptor.UsoCFDI = c_UsoCFDI.S01;
                }

                // A regime whose numeric value is zero pauses an attached debugger; the object is
                // still built and returned.
                if (Convert.ToInt32(this.comprobanteReceptor.RegimenFiscalReceptor) == 0)
                {
                    if (Debugger.IsAttached) Debugger.Break();
                }

                // The regime comes straight from the internal instance, which holds whatever the
                // RegimenFiscal getter or setter last copied there. Null NumRegIdTrib and postal
                // code become empty strings.
                return new ComprobanteReceptor40()
                {
                    Rfc = this.comprobanteReceptor.Rfc.Trim(),
                    Nombre = this.comprobanteReceptor.Nombre.Trim(),

                    NumRegIdTrib = (this.comprobanteReceptor.NumRegIdTrib ?? "").Trim(),
                    ResidenciaFiscal = this.comprobanteReceptor.ResidenciaFiscal,
                    ResidenciaFiscalSpecified = this.comprobanteReceptor.ResidenciaFiscalSpecified,
                    RegimenFiscalReceptor = this.comprobanteReceptor.RegimenFiscalReceptor,
                    DomicilioFiscalReceptor = (this.comprobanteReceptor.DomicilioFiscalReceptor ?? "").Trim(),
                    UsoCFDI = usoCFDIEspecifico.HasValue ? (c_UsoCFDI)usoCFDIEspecifico.Value : this.comprobanteReceptor.UsoCFDI
                };
            }
        }

        public static Receptor BuscarPorRFC(string rfc, bool descartarEliminados = false)
        {
            return BDManager.SEFEL.Receptor.BuscarPorRFC(rfc, descartarEliminados);
        }

        public static List<ReceptorCredencialFTP> ObtenerCredencialesFTPPorId(int idReceptor)
        {
            return BDManager.SEFEL.ReceptorCredencialFTP.ObtenerListaPorIdReceptor(idReceptor, true);
        }

        public static int ObtenerIdPorRFC(string rFC)
        {
            return BDManager.SEFEL.Receptor.ObtenerIdPorRFC(rFC);
        }
    }
}
