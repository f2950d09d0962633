/*
 * A settings holder for a server-side user account: licensing and status flags, agent contact
 * data, payment-provider credentials, social login client ids, store colours and digital menu
 * settings. Only the constructor has logic. It fills the payment fields from shared constants,
 * sets a default colour scheme and flags it as the default, and creates three lists empty while
 * the other lists stay null. Every property is a plain auto-property, so a setter replaces a
 * default with no check and no side effect.
 */
using RalnoNex.Clases.Servidor;
using System;
using System.Collections.Generic;

namespace RalnoNex.Clases.POCOS
{
    /// <summary>
    /// List members the constructor does not assign start null: EmpresasExtra,
    /// ExternalAuthProviders, GuidsNotaAvisosIgnorados and both MercadoPago exclusion lists. So do
    /// Domicilio and ConfigMenuDigital, so readers must check them for null.
    /// </summary>
    public class PropiedadesJsonUsuarioServidor
    {
        public bool RegistrarDomicilio { get; set; }
        public string RazonSocial { get; set; }
        public Domicilio Domicilio { get; set; }
        /// <summary>
        /// Nullable, so a new instance has no activation date rather than a minimum date.
        /// </summary>
        public DateTime? FechaActivacion { get; set; }
        public bool PermitirConexionLocal { get; set; }        
        /// <summary>
        /// Nullable, so an unset branch count stays distinct from 0.
        /// </summary>
        public int? NumSucursales { get; set; }
        public string ModulosJsonBase64 { get; set; }        
        /// <summary>
        /// Starts null, unlike EmpresasRegistradas below, which starts as an empty list; the two
        /// company lists need different guards.
        /// </summary>
        public List<RFCNombEmp> EmpresasExtra { get; set; }
        public string Contacto { get; set; }
        public bool EsScammer{ get; set; }
        public bool EsMoroso { get; set; }
        /// <summary>
        /// Starts at 0, because the constructor leaves it unassigned.
        /// </summary>
        public int DiasVencimientoNotificar { get; set; }
        public bool OcultarActivarLicencia { get; set; }
        public bool OcultarAcercaSistema { get; set; }
        public bool FacturaPorSucursal { get; set; }
        public bool RequiereFactura { get; set; }
        public bool RequiereActivacionMovil { get; set; }
        public int IdUsuarioServidorDemo { get; set; }
        public string TelefonoAgente { get; set; }
        public string CorreoAgente { get; set; }
        public string WhatsappAgente { get; set; }
        public string DatosCuentaAgente { get; set; }
        /// <summary>
        /// Never null right after construction, because the constructor always creates it; only an
        /// explicit set can make it null.
        /// </summary>
        public DatosSistemaRecargasServicios DatosSisRecargasServicios { get; set; }
        public string RespaldoBDDesactivacion { get; set; }
        /// <summary>
        /// One of the three lists the constructor creates empty, so it can be enumerated at once
        /// after construction.
        /// </summary>
        public List<EmpresaPOCO> EmpresasRegistradas { get; set; }

        #region MercadoPago

        public string MercadoPago_ClientId { get; set; }

        public string MercadoPago_ClientSecret { get; set; }
        public string MercadoPago_UrlNotificacionesIPN { get; set; }
        public string MercadoPago_IntegratorId { get; set; }
        public string MercadoPago_BackUrl { get; set; }

        public string MercadoPago_CollectorId { get; set; }
        public string MercadoPago_PublicKey { get; set; }
        public string MercadoPago_AccessToken { get; set; }
        public string MercadoPago_PublicKeyDebug { get; set; }
        public string MercadoPago_AccessTokenDebug { get; set; }
        /// <summary>
        /// Read as null unless a value is assigned, so code that reads it must treat null as no
        /// limit set.
        /// </summary>
        public int? MercadoPago_MaximoNumeroCuotas { get; set; }
        public List<string> MercadoPago_MetodoPagosExluidos { get; set; }
        public List<string> MercadoPago_TiposPagosExluidos { get; set; }

        #endregion MercadoPago

        #region RedesSociales

        /// <summary>
        /// No provider client id or secret is assigned in the constructor, so all six start null.
        /// </summary>
        public string Facebook_ClientId { get; set; }
        public string Facebook_ClientSecret { get; set; }
        public string Instagram_ClientId { get; set; }
        public string Instagram_ClientSecret { get; set; }
        public string Google_ClientId { get; set; }
        public string Google_ClientSecret { get; set; }

        #endregion RedesSociales

        #region PersonalizarTienda

        public string Disenio_ColorPrimario { get; set; }
        public string Disenio_ColorSecundario { get; set; }
        public string Disenio_ColorBotones { get; set; }
        public string Disenio_ColorMenu { get; set; }
        public string Disenio_ColorFuente { get; set; }
        /// <summary>
        /// The constructor sets this true together with the colours below; nothing here sets it
        /// false when a colour changes.
        /// </summary>
        public bool Disenio_Default { get; set; }

        #endregion PersonalizarTienda
        public List<ExternalAuthProvider> ExternalAuthProviders { get; set; }
        public List<ActivacionSucursalTiendaWeb> SucursalesWebStoreActivas { get; set; }
        /// <summary>
        /// Starts empty, while the Guid-based list of ignored notices further down starts null.
        /// </summary>
        public List<int> TipoNotaAvisosIgnorados { get; set; }
        /// <summary>
        /// Starts false, because the constructor does not assign it.
        /// </summary>
        public bool PermitirEliminarCortes { get; set; }

        public ConfigMenuDigital ConfigMenuDigital { get; set; }

        public List<Guid> GuidsNotaAvisosIgnorados { get; set; }

        /// <summary>
        /// DatosSisRecargasServicios always starts as a new instance, so its strings begin empty
        /// rather than null.
        /// </summary>
        public PropiedadesJsonUsuarioServidor()
        {
            this.DatosSisRecargasServicios = new DatosSistemaRecargasServicios();
            
            // These four values come from shared constants, so every new instance starts with the
            // same application-level payment settings.
            this.MercadoPago_ClientId = Sistema.Constantes.ClientIdMP;
            this.MercadoPago_ClientSecret = Sistema.Constantes.ClientSecretMP;
            this.MercadoPago_UrlNotificacionesIPN = Sistema.Constantes.UrlNotificacionesIPN_MP;
            this.MercadoPago_IntegratorId = Sistema.Constantes.IntegratorIdMP;

            this.MercadoPago_BackUrl = "https://tienda.example/pago_en_proceso";
            // The non-Debug key and token start with the same values as the Debug pair, both taken
            // from the _Certificacion constants. They only differ once assigned afterwards.
            this.MercadoPago_PublicKey = Sistema.Constantes.PublicKeyDebug_Certificacion;
            this.MercadoPago_AccessToken = Sistema.Constantes.AccessTokenDebug_Certificacion;
            this.MercadoPago_PublicKeyDebug = Sistema.Constantes.PublicKeyDebug_Certificacion;
            this.MercadoPago_AccessTokenDebug = Sistema.Constantes.AccessTokenDebug_Certificacion;
            // Always set to this fixed value here; it only changes when assigned after
            // construction.
            this.MercadoPago_CollectorId = "000000000";
            // Left null rather than 0, so an unset limit stays distinguishable from zero.
            this.MercadoPago_MaximoNumeroCuotas = null;

            #region Disenio

            // Primary, menu and button colours start with one shared value, but they are separate
            // strings, so changing one leaves the others as they were.
            this.Disenio_ColorPrimario = "#A55B30";
            this.Disenio_ColorMenu = "#A55B30";
            this.Disenio_ColorSecundario = "#A06C50";
            this.Disenio_ColorBotones = "#A55B30";
            this.Disenio_ColorFuente = "#000000";
            this.Disenio_Default = true;

            #endregion Disenio

            // These three lists start empty, unlike the other list members, which start null.
            this.SucursalesWebStoreActivas = new List<ActivacionSucursalTiendaWeb>();
            this.TipoNotaAvisosIgnorados = new List<int>();
            this.EmpresasRegistradas = new List<EmpresaPOCO>();
        }
    }
}
