/*
 * Declares the integer-backed enumerations used across the program: record and document statuses,
 * document, user and tax types, country and province catalogs, configuration keys, app identifiers
 * and theme variables, plus three tax-catalog enums serialized to XML. Many members carry a
 * Description attribute holding human-readable text, often with spaces or accents an identifier
 * cannot hold. Some enums pin every value explicitly, while others number their members implicitly
 * from zero by position, so inserting or reordering members there changes their integers. The
 * second namespace's enums use XmlEnum codes, so their XML form is a fixed code string and not the
 * member name.
 */
using System.ComponentModel;

namespace RalnoNex.Enums
{

    /// <summary>
    /// Values are implicit, running from 0 (Aguascalientes) to 31 (Zacatecas) in declaration order,
    /// so inserting or reordering a member renumbers every member after it. Descriptions can differ
    /// from the identifier entirely: DistritoFederal is shown as 'Ciudad de México', so a search by
    /// shown text must read the Description, not the name.
    /// </summary>
    public enum EstadosMexico
    {
        Aguascalientes,
        [Description("Baja California")]
        BajaCalifornia,
        [Description("Baja California Sur")]
        BajaCaliforniaSur,
        Campeche,
        Chiapas,
        Chihuahua,
        Coahuila,
        Colima,
        [Description("Ciudad de México")]
        DistritoFederal,
        Durango,
        [Description("Estado de México")]
        EstadodeMexico,
        Guanajuato,
        Guerrero,
        Hidalgo,
        Jalisco,
        [Description("Michoacán")]
        Michoacan,
        Morelos,
        Nayarit,
        [Description("Nuevo León")]
        NuevoLeon,
        Oaxaca,
        Puebla,
        [Description("Querétaro")]
        Queretaro,
        [Description("Quintana Roo")]
        QuintanaRoo,
        [Description("San Luis Potosí")]
        SanLuisPotosi,
        Sinaloa,
        Sonora,
        Tabasco,
        Tamaulipas,
        Tlaxcala,
        Veracruz,
        [Description("Yucatán")]
        Yucatan,
        Zacatecas,
    }
    /// <summary>
    /// NoSeleccionado is declared first but has the value 255, while 0 belongs to Inactivo. An
    /// Estatus field that is never assigned (default 0) therefore reads as Inactivo, not as not
    /// selected. Source order does not follow numeric order: Activo is 1 and Inactivo is 0.
    /// </summary>
    public enum Estatus
    {
        [Description("[No Seleccionado]")]
        NoSeleccionado = 255,
        Activo = 1,
        Inactivo = 0,
        Timbrado = 2,
        Cancelado = 3,
        Facturado = 4,
        Oculto = 5,
        /// <summary>
        /// Resultado correcto de un proceso (por ejemplo la creación de la BD de un usuario servidor)
        /// </summary>
        Ok = 6,
        /// <summary>
        /// Resultado con error de un proceso
        /// </summary>
        Error = 7,
        /// <summary>
        /// Registro pendiente de procesar (por ejemplo un documento relacionado de un pago)
        /// </summary>
        Pendiente = 8
    }
    /// <summary>
    /// The unselected marker is again 255, so the default value 0 is Pendiente and a status never
    /// assigned looks pending.
    /// </summary>
    public enum EstatusCFDIProveedor
    {
        [Description("No Seleccionado")]
        NoSeleccionado = 255,
        Pendiente = 0,
        Pagado = 1
    }
    /// <summary>
    /// No member has the value 0, so default(EstatusCancelacionCFDI) matches no named member. Every
    /// member pins an explicit code and its own Description.
    /// </summary>
    public enum EstatusCancelacionCFDI
    {
        [Description("Cancelado")]
        Cancelado = 201,
        [Description("Cancelado Previamente")]
        CanceladoPreviamente = 202,
        [Description("UUID No Corresponde al Emisor")]
        UUIDNoCorrespondeEmisor = 203,
        [Description("No Aplica Cancelación")]
        NoAplicaCancelacion = 204,
        [Description("UUID Inexistente")]
        UUIDNoExiste = 205,
        [Description("Contribuyente no encontrado u obligaciones reportado negativo")]
        CNEOVORCN = 402
    }
    /// <summary>
    /// Default 0 is Timbrado, not NoSeleccionado (255). Members 5 to 8 carry Descriptions with
    /// spaced, accented text that their identifiers cannot hold.
    /// </summary>
    public enum EstatusComprobante
    {
        [Description("[No Seleccionado]")]
        NoSeleccionado = 255,
        Timbrado = 0,
        Pendiente = 1,
        Pagado = 2,
        Declarado = 3,
        Procesado = 4,
        [Description("En Proceso Cancelación")]
        EnProcesoDeCancelacion = 5,
        [Description("Aceptación Cancelación")]
        AceptacionCancelacion = 6,
        [Description("Solicitud Rechazada Cancelación")]
        SolicitudRechazadaCancelacion = 7,
        [Description("Plazo Vencido Cancelación")]
        PlazoVencidoCancelacion = 8
    }
    /// <summary>
    /// Apart from the 255 marker, values start at 1, so the default 0 is not a named member.
    /// </summary>
    public enum EstatusCotizacion
    {
        [Description("No Seleccionado")]
        NoSeleccionado = 255,
        Generado = 1,
        Aprobado = 2,
        Rechazado = 3
    }
    /// <summary>
    /// Default 0 is Finalizado, so an unset field reads as a finished document, not as Error.
    /// </summary>
    public enum EstatusDocumentoImpresion
    {
        Finalizado = 0,
        Editando = 1,
        Cancelado = 2,
        /// <summary>
        /// No se pudo obtener el estatus del documento
        /// </summary>
        Error = 3
    }
    public enum EstatusLlaveLicenciaDesktop
    {
        Nuevo = 0,
        Activo = 1,
        Vencido = 2,
        Cancelado = 3
    }
    /// <summary>
    /// Ninguno (0) is shown as 'No Solicitado', so its display text differs from its identifier.
    /// </summary>
    public enum EstatusSolicitudCuentaRecargasServicios
    {
        [Description("No Solicitado")]
        Ninguno = 0,
        Solicitado = 1,
        Listo = 2
    }
    /// <summary>
    /// Values run contiguously from 0 to 14, and Ninguno is the default.
    /// </summary>
    public enum EstatusUsuarioServidorOrden
    {
        Ninguno = 0,
        Abierto = 1,
        Cerrado = 2,
        Expirado = 3,
        Pendiente = 4,
        Autorizado = 5,
        [Description("En Proceso")]
        EnProceso = 6,
        [Description("En Mediación")]
        EnMediacion = 7,
        Rechazado = 8,
        Cancelado = 9,
        Devuelto = 10,
        [Description("Contra Cargo")]
        ContraCargo = 11,
        Pagado = 12,
        Facturado = 13,
        Activado = 14
    }
    public enum ExternalAuthProviderType
    {
        Ninguno = 0,
        Local = 1,
        Facebook = 2,
        Google = 3,
        Instagram = 4
    }
    public enum Icono
    {
        pregunta48,
        pregunta24,
        cargando48,
        Aceptar48,
        Aceptar24,
        Error48,
        Error24,
        warning24,
    }
    /// <summary>
    /// Ninguno is pinned at -1, so the first implicit member after it gets 0 and the next ones take
    /// 1 to 5 in order. default(IdentificadorApp) is therefore the first app identifier, not
    /// Ninguno.
    /// </summary>
    public enum IdentificadorApp
    {
        Ninguno = -1,
        [Description("SEFELPOS")]
        SEFELPOS,

        [Description("SEFELREST")]
        SEFELREST,

        [Description("SEFELCLUB")]
        SEFELCLUB,

        [Description("SEFELite")]
        SEFELite,

        [Description("SEFELPOS Desktop")]
        SEFELPOSDesktop,

        [Description("SEFELPOS Usuario Móvil")]
        SM_UsuarioMovil,

        // Identificadores que usa PelraNor (004) sin equivalente arriba; los números siguen a los de arriba (SM_UsuarioMovil = 5, Default = 6 ... SEFELPOSS = 14).
        Default,
        SEFELVAG,
        Sistema,
        PelraNor,
        Comanda,
        Comisiones,
        SEFELDAVID,
        SIAW,
        SEFELPOSS
    }
    /// <summary>
    /// Values are pinned at 0 to 2, so Atachment is the default.
    /// </summary>
    public enum ModoAtachImagenesCorreo
    {
        Atachment = 0,
        LinkedResource = 1,
        SrcData = 2
    }
    /// <summary>
    /// Ninguno is -1, so default 0 is Instalador, not Ninguno.
    /// </summary>
    public enum ModoInicioSAC
    {
        Ninguno = -1,
        /// <summary>
        /// Este es el modo de inicio si es que estamos mandando a llamar SAC.exe desde el instalador
        /// </summary>
        Instalador = 0,

        /// <summary>
        /// Este es el modo de inicio si es que estamos mandando a llamar SAC.exe desde el Selector RENDALOR
        /// </summary>
        Selector = 1,

        /// <summary>
        /// Este es el modo de inicio si es que estamos mandando a llamar SAC.exe desde la línea de comandos con el argumento de actualización
        /// </summary>
        Actualizacion = 2,

        /// <summary>
        /// Este es el modo de inicio si es que estamos mandando a llamar SAC.exe desde la línea de comandos con el argumento de reparación
        /// </summary>
        Reparacion = 3,

        /// <summary>
        /// Este es el modo de inicio si es que estamos mandando a llamar SAC.exe sin ninguna de las opciones anteriores
        /// </summary>
        Admin = 4,

        /// <summary>
        /// Este es el modo de inicio si es que estamos mandando a llamar SACAU.exe (Actualizador Automático)
        /// </summary>
        ActualizacionAutomatica = 5,

        /// <summary>
        /// PelraNor se vuelve a abrir a sí mismo con este modo cuando falla una actualización, para reparar la instalación
        /// </summary>
        Interno = 6
    }
    /// <summary>
    /// Debug is -1 and the rest run from 0 to 4, so default 0 is Info.
    /// </summary>
    public enum NivelAlerta
    {
        Debug = -1,
        Info = 0,
        Alerta = 1,
        Error = 2,
        Pregunta = 3,
        Correcto = 4
    }
    /// <summary>
    /// Implicit values run 0 to 8 by position, from FacturaModerna 0 through ZZZ 8. Several
    /// Descriptions differ entirely from their identifiers, so display text cannot be derived from
    /// the member name.
    /// </summary>
    public enum PAC
    {
        [Description("Facturación Moderna")]
        FacturaModerna,
        [Description("Facturas Electrónicas México")]
        FacturasElectronicasMexico,
        [Description("Facturador Electrónico")]
        FacturadorElectronico,
        [Description("PAC58075")]
        Certifac,
        [Description("Interscape")]
        Interscape,
        [Description("PAC10852")]
        PACFk10852,
        [Description("SW")]
        SW,
        [Description("Evolution")]
        Evolution,
        [Description("ZZZ")]
        ZZZ
    }
    /// <summary>
    /// Implicit values put Mexico at 0 and Ninguno last at 8, so default(Pais) is Mexico, not
    /// Ninguno. Adding a country before Ninguno raises Ninguno's value.
    /// </summary>
    public enum Pais
    {
        [Description("México")]
        Mexico,
        [Description("Estados Unidos")]
        USA,
        [Description("Canadá")]
        Canada,
        [Description("Bolivia")]
        Bolivia,
        [Description("Argentina")]
        Argentina,
        [Description("Chile")]
        Chile,
        [Description("República Dominicana")]
        RepublicaDominicana,
        [Description("Costa Rica")]
        CostaRica,
        [Description("[Ninguno]")]
        Ninguno
    }
    /// <summary>
    /// Keys fall into two explicit ranges, 1 to 24 and 100 to 106, with nothing at 0, so
    /// default(ParamConfiguracion) names no key. Values are pinned, so reusing a number would make
    /// two names alias the same key.
    /// </summary>
    public enum ParamConfiguracion
    {
        TimbresMaximo = 1,
        TimbresMinimo = 2,
        TimbresOptimo = 3,
        TimbresNotificarMinimo = 4,
        TimbresCorreoNotiMinimo = 5,
        ConsumoTimbrePendiente = 6,

        EmailCorreo = 7,
        EmailUsuario = 8,
        EmailContrasenia = 9,
        EmailServidorSMTP = 10,
        EmailSSL = 11,
        EmailPuerto = 12,
        EmailIdModoAtachImagenes = 13,

        ConfigWSFEM = 14,

        RENDALORConnectionStringUsuario = 15,
        RENDALORServidorConnectionStringUsuario = 16,
        GuidUsuarioServidor = 17,
        IdPAC = 18,

        RDLCRepComprobantePredeterminado = 19,
        ArchivoRepComprobanteRDLC = 20,

        RDLCRepPedidoPredeterminado = 21,
        ArchivoRepPedidoRDLC = 22,

        RDLCRepCotizacionPredeterminado = 23,
        ArchivoRepCotizacionRDLC = 24,

        /// <summary>
        /// This group starts at 100, leaving 25 to 99 unused.
        /// </summary>
        NombreAplicacionMP = 100,
        ClientIdMP = 101,
        ClientSecretMP = 102,
        PublicKeyDebug = 103,
        AccessTokenDebug = 104,
        PublicKeyProd = 105,
        AccessTokenProd = 106,

    }
    /// <summary>
    /// Only Ninguno is pinned, at 0; Windows through Web take 1 to 4 implicitly.
    /// </summary>
    public enum Plataforma
    {
        Ninguno = 0,
        Windows,
        Android,
        iOS,
        Web
    }
    /// <summary>
    /// Ninguno is -1 and default 0 is SEFELPOS. Several Descriptions name something other than the
    /// identifier (for example on SeltaRel), so a lookup by display text and a lookup by name give
    /// different results.
    /// </summary>
    public enum Plugin
    {
        [Description("[Ninguno]")]
        Ninguno = -1,
        [Description("SEFELPOS")]
        SEFELPOS = 0,
        [Description("Bonos y Comisiones Valrarex")]
        Valrarex = 1,
        [Description("RENDALOR-REST")]
        SEFELREST = 2,
        [Description("SEFELEDR")]
        SEFELEDR = 3,
        [Description("SEFELNOMINA")]
        SEFELNOMINA = 4,
        [Description("DentePRO")]
        SeltaRel = 5,
        [Description("RENDALORClub")]
        RENDALORClub = 6,
        [Description("Gestión de Compras")]
        GESTIONCOMPRAS = 7
    }
    /// <summary>
    /// Default 0 is Ninguno, shown as '[Ninguno]'.
    /// </summary>
    public enum ProveedorDeCorreo
    {
        [Description("[Ninguno]")]
        Ninguno = 0,
        [Description("Gmail")]
        Gmail = 1,
        [Description("Outlook")]
        Outlook = 2,
        [Description("Hotmail")]
        Hotmail = 3,
        [Description("Yahoo")]
        Yahoo = 4,
        [Description("Office365")]
        Office365 = 5
    }
    /// <summary>
    /// Implicit values run from 0 (BuenosAires) to 23 (Tucuman) in declaration order, so inserting
    /// a province shifts every later value.
    /// </summary>
    public enum ProvinciasArgentina
    {
        [Description("Buenos Aires")]
        BuenosAires,
        Catamarca,
        Chaco,
        Chubut,
        [Description("Ciudad Autónoma de Buenos Aires")]
        CiudadAutonomaDeBA,
        [Description("Córdoba")]
        Cordoba,
        Corrientes,
        [Description("Entre Ríos")]
        EntreRios,
        Formosa,
        Jujuy,
        [Description("La Pampa")]
        LaPampa,
        [Description("La Rioja")]
        LaRioja,
        Mendoza,
        Misiones,
        [Description("Neuquén")]
        Neuquen,
        [Description("Río Negro")]
        RioNegro,
        Salta,
        [Description("San Juan")]
        SanJuan,
        [Description("San Luis")]
        SanLuis,
        [Description("Santa Cruz")]
        SantaCruz,
        [Description("Santa Fe")]
        SantaFe,
        [Description("Santiago del Estero")]
        SantiagoDelEstero,
        [Description("Tierra del Fuego")]
        TierraDelFuego,
        [Description("Tucumán")]
        Tucuman,
    }
    /// <summary>
    /// Implicit values run from 0 (Azua) to 31 (Valverde). The SantiagoRodríguez identifier keeps
    /// an accented letter, so name-based lookups must match that spelling exactly.
    /// </summary>
    public enum ProvinciasRepDominicana
    {
        Azua,
        Bahoruco,
        Barahona,
        [Description("Dajabón")]
        Dajabon,
        [Description("Distrito Nacional")]
        DistritoNacional,
        Duarte,
        [Description("Elías Piña")]
        EliasPina,
        [Description("El Seibo")]
        ElSeibo,
        Espaillat,
        [Description("Hato Mayor")]
        HatoMayor,
        [Description("Hermanas Mirabal")]
        HermanasMirabal,
        Independencia,
        [Description("La Altagracia")]
        LaAltagracia,
        [Description("La Romana")]
        LaRomana,
        [Description("La Vega")]
        LaVega,
        [Description("María Trinidad Sánchez")]
        MariaTrinidadSanchez,
        [Description("Monseñor Nouel")]
        MonsenorNouel,
        [Description("Monte Cristi")]
        MonteCristi,
        [Description("Monte Plata")]
        MontePlata,
        Pedernales,
        Peravia,
        [Description("Puerto Plata")]
        PuertoPlata,
        [Description("Samaná")]
        Samana,
        [Description("San Cristóbal")]
        SanCristobal,
        [Description("San José de Ocoa")]
        SanJosedeOcoa,
        [Description("San Juan")]
        SanJuan,
        [Description("San Pedro de Macorís")]
        SanPedrodeMacoris,
        [Description("Sánchez Ramírez")]
        SanchezRamirez,
        Santiago,
        [Description("Santiago Rodríguez")]
        SantiagoRodríguez,
        [Description("Santo Domingo")]
        SantoDomingo,
        Valverde,
    }
    /// <summary>
    /// Values 0 to 4 are explicit, and default 0 is NETFULL.
    /// </summary>
    public enum TargetDotNet
    {
        NETFULL = 0,
        NETCORE  = 1,
        NETSTANDARD = 2,
        NET = 3,
        /// <summary>
        /// Target no determinado: la cadena de conexión se usa tal cual
        /// </summary>
        Unknown = 4
    }
    /// <summary>
    /// Implicit values run 0 to 5, with MenuDigitalApp as the default.
    /// </summary>
    public enum TipoApp
    {
        [Description("Menu Digital App")]
        MenuDigitalApp,
        [Description("Admin Menu Digital App")]
        AdminMenuDigitalApp,
        [Description("Menu Digital Web")]
        MenuDigitalWeb,
        [Description("SEFELPOS Móvil")]
        SEFELPOSMovil,
        [Description("SEFELPOS PC")]
        SEFELPOSPC,
        [Description("RENDALOR CRM")]
        SEFELCRM
    }
    /// <summary>
    /// Default 0 is Ninguno. The version suffix in an identifier is not its value: CartaPorte31 is
    /// 4 and ComercioExterior11 is 1.
    /// </summary>
    public enum TipoComplemento
    {
        [Description("[Ninguno]")]
        Ninguno = 0,
        [Description("Comercio Exterior")]
        ComercioExterior11 = 1,
        [Description("Carta Porte 2.0")]
        CartaPorte20 = 2,
        [Description("Carta Porte 3.0")]
        CartaPorte30 = 3,
        [Description("Carta Porte 3.1")]
        CartaPorte31 = 4,
    }
    /// <summary>
    /// Implicit values run 0 to 3, with Timbrado as the default.
    /// </summary>
    public enum TipoConsumo
    {
        [Description("Timbrado")]
        Timbrado,
        [Description("Cancelación")]
        Cancelacion,
        [Description("Adquisición Cliente Agente")]
        AdquisicionClienteAgente,
        [Description("Transferencia")]
        Transferencia
    }
    /// <summary>
    /// Values are grouped by hundreds: 1 to 5, 100 to 104 with 103 unused, 200, 300 to 305, and 400
    /// to 403. Ninguno is 0. Taking a free number inside a member's own group keeps that grouping.
    /// </summary>
    public enum TipoCorreoAdmin
    {
        Ninguno = 0,

        [Description("Información Sistema de Punto de Venta (RENDALOR-POS)")]
        SEFELPOS_Info = 1,

        [Description("Instalación Sistema SEFELPOS (PC)")]
        SEFELPOS_InstalacionPC = 2,

        [Description("Instalación y Configuración Caja Móvil (SEFELPOS)")]
        SEFELPOS_InstalacionMovil = 3,

        [Description("Video Tutoriales (Sistema SEFELPOS)")]
        SEFELPOS_VideoTutorialesPC = 4,

        [Description("Video Tutoriales Caja Móvil (SEFELPOS)")]
        SEFELPOS_VideoTutorialesMovil = 5,

        [Description("Información Sistema para Restaurante (RENDALOR-REST)")]
        SEFELREST_Info = 100,

        [Description("Instalación Sistema RENDALOR-REST (PC)")]
        SEFELREST_InstalacionPC = 101,

        [Description("Instalación y Configuración Comandero Móvil (RENDALORRest)")]
        SEFELREST_InstalacionMovil = 102,

        [Description("Video Tutoriales (Sistema Restaurantes RENDALORRest)")]
        SEFELREST_VideoTutoriales = 104,

        [Description("Instalación Sistema RENDALOR-Lite")]
        SEFELite_InstalacionPC = 200,

        [Description("Bienvenida Sistema: Revisión de Configuración")]
        BienvenidaSistemaRevisionConfiguracion = 300,

        [Description("Bienvenida Sistema: Plugin Web")]
        BienvenidaSistemaPluginWeb = 301,

        [Description("Bienvenida Sistema: Plugin Web (Pago Ok)")]
        BienvenidaSistemaPluginWebOkPago = 302,

        [Description("Bienvenida Sistema: Revisión de Configuración SAT Ok")]
        BienvenidaSistemaRevisionConfiguracionSATOK = 303,

        [Description("Revisión de Configuración y Documentación Ok")]
        RevisionConfiguracionDocumentacionOk = 304,

        [Description("Disciplina Fiscal: Firma")]
        DisciplinaFiscalFirma = 305,

        [Description("Bienvenida Gestión de Compras: Revisión de Configuración")]
        BienvenidaGestionComprasRevisionConfiguracion = 400,

        [Description("Bienvenida Gestión de Compras: Plugin Web")]
        BienvenidaGestionComprasPluginWeb = 401,

        [Description("Bienvenida Gestión de Compras: Revisión de Configuración SAT Ok")]
        BienvenidaGestionComprasRevisionConfiguracionSATOK = 402,

        [Description("Bienvenida Gestión de Compras: Plugin Web (Pago Ok)")]
        BienvenidaGestionComprasPluginWebOkPago = 403
    }
    public enum TipoDestinoPushNotification
    {
        Todos = 0,
        UsuarioEspecifico = 1,
        TipoUsuario = 2
    }
    /// <summary>
    /// Declaration order differs from the values: Cotizacion is 0, Pedido 1, Factura 2 and Nomina
    /// 3, so default(TipoDocumento) is Cotizacion.
    /// </summary>
    public enum TipoDocumento
    {
        [Description("Factura")]
        Factura = 2,

        [Description("Nómina")]
        Nomina = 3,

        [Description("Pedido")]
        Pedido = 1,
        
        [Description("Cotización")]
        Cotizacion = 0,

        [Description("Pago")]
        Pago = 4,

        [Description("Comercio Exterior")]
        ComercioExterior = 5,

        [Description("Traslado")]
        Traslado = 6,

        [Description("Egreso")]
        Egreso = 7
    }
    /// <summary>
    /// Default 0 is NoSeleccionado and 1 is unused. Values then run 2 to 9, jump to 100 to 103 for
    /// the comprobante kinds, and end at 500 for Reporte_Facturas.
    /// </summary>
    public enum TipoDocumentoImprimible
    {
        [Description("[No Seleccionado]")]
        NoSeleccionado = 0,

        [Description("Venta")]
        Venta = 2,

        [Description("Cotización")]
        Cotizacion = 3,

        [Description("Compra")]
        Compra = 4,
        [Description("Abono a Cuenta Por Cobrar")]
        AbonoCxC = 5,
        [Description("Orden de Pedido")]
        OrdenDePedido = 6,
        [Description("Orden de Trabajo")]
        OrdenDeTrabajo = 7,
        [Description("Nota de Movimiento al Inventario")]
        MovimientoInventarioNota = 8,
        [Description("Cotización Móvil")]
        CotizacionMovil = 9,

        [Description("Factura (Comprobante Ingreso)")]
        Comprobante = 100,
        [Description("Nota de Crédito (Comprobante Egreso)")]
        NotaCredito = 101,
        [Description("Recepción de Pago (Comprobante Complemento de Pago)")]
        RecepcionPago = 102,

        [Description("Nómina (Comprobante de Nómina)")]
        ComprobanteNomina = 103,

        [Description("Reporte Facturas")]
        Reporte_Facturas = 500,
    }
    public enum TipoDomicilioFiscal
    {
        Ninguno = 0,
        CartaPorte = 1
    }
    public enum TipoEvento
    {
        NoSeleccionado = 0,
        Interno = 1,
        Publico = 2
    }
    /// <summary>
    /// Ninguno is 5 while 0 is IVA, so an unset TipoImpuesto reads as IVA, not as no tax.
    /// </summary>
    public enum TipoImpuesto
    {
        [Description("IVA")]
        IVA = 0,
        [Description("Retención de ISR")]
        RetencionISR = 1,
        [Description("IEPS")]
        IEPS = 2,
        [Description("Retención de IVA")]
        RetencionIVA = 3,
        [Description("Exento")]
        Exento = 4,
        [Description("Ninguno")]
        Ninguno = 5
    }
    /// <summary>
    /// Values run contiguously from 0 to 11, with NoSeleccionado as the default.
    /// </summary>
    public enum TipoNotaAviso
    {
        [Description("[No Seleccionado]")]
        NoSeleccionado = 0,
        LicenciaPorCaducar = 1,
        LicenciaCaducado = 2,
        TimbresPorAgotar = 3,
        TimbresAgotados = 4,
        RENDALORStoreWeb = 5,
        MenuDigital = 6,
        Chatbot = 7,
        Html = 8,
        NOTA_AVISO_INFORMATIVA = 9,
        NOTA_ACTUALIZACION_WOO_COMMERCE = 10,
        NOTA_INFORMACION_GENERAL = 11
    }
    public enum TipoNotificacionSR
    {
        EnviarATodos = 0,
        EnviarALosDemas = 1,
        EnviarAEmpresa = 2,
        EnviarAUsuario = 3,
        EnviarACaja = 4
    }
    /// <summary>
    /// Default 0 is Sumar, so an unset operation selects adding, not overwriting.
    /// </summary>
    public enum TipoOperacionArticuloExistencia
    {
        Sumar = 0,
        Restar = 1,
        Sobreescribir = 2
    }
    public enum TipoOperacionDocumento
    {
        [Description("[Ninguno]")]
        Ninguno = 0,
        Alta = 1,
        [Description("Modificación")]
        Modificacion = 2,
        [Description("Eliminación")]
        Eliminacion = 3,
        [Description("Cancelación")]
        Cancelacion = 4,
        [Description("Devolución")]
        Devolucion = 5
    }
    public enum TipoOrigen
    {
        PC = 0,
        Movil = 1,
        Web = 2
    }
    /// <summary>
    /// Diario is 0 here but 1 in TipoRecurrencia, which puts Ninguno at 0. Casting one enum to the
    /// other through int shifts every period by one step: TipoPeriodo.Semanal (1) becomes
    /// TipoRecurrencia.Diario.
    /// </summary>
    public enum TipoPeriodo
    {
        Diario = 0,
        Semanal = 1,
        Mensual = 2,
        Anual = 3,
    }
    public enum TipoRecurrencia
    {
        Ninguno = 0,
        Diario = 1,
        Semanal = 2,
        Mensual = 3,
        Anual = 4
    }
    public enum TipoRegistroReferencia
    {
        Ninguno = 0,
        AnualidadDominio = 1
    }
    public enum TipoSeguridadCorreo
    {
        /// <summary>
        /// Default 0 is Ninguno; SSL is 1 and STARTTLS is 2.
        /// </summary>
        Ninguno = 0,
        SSL = 1,
        STARTTLS = 2
    }
    public enum TipoServicioRENDALOR
    {
        ProductoServicio = 0,
        Timbres = 1,
        LicenciaMes = 2,
        LicenciaAnio = 3,
        SaldoCRMWhatsapp = 4
    }
    /// <summary>
    /// Values start at 1, so default 0 names no server type.
    /// </summary>
    public enum TipoServidorPermitidoRENDALOR
    {
        Azure = 1,
        AmazonRDS = 2,
        SQLCompleto = 3,
        LocalDBV11 = 4,
        LocalDB = 5,
        SqlDocker = 6
    }
    /// <summary>
    /// Values start at 1, so 0 matches no member.
    /// </summary>
    public enum TipoSistemaOperativo
    {
        Browser = 1,
        Wasi = 2,
        Windows = 3,
        OSX = 4,
        MacCatalyst = 5,
        iOS = 6,
        TvOS = 7,
        Android = 8,
        Linux = 9,
        FreeBSD = 10,
        NetBSD = 11,
        Illumos = 12,
        Solaris = 13
    }
    public enum TipoTokenCliente
    {
        Ninguno = 0,
        Firebase = 1
    }
    /// <summary>
    /// Each member carries one or more PluginAttr tags tying it to Plugin values. Administrador
    /// carries three, which compiles only if the attribute allows multiple uses. Numbers are pinned
    /// and not contiguous: 0 to 7, 100 and 101, and 200 to 203, with Instructor (202) declared
    /// after Produccion (203).
    /// </summary>
    public enum TipoUsuario
    {
        [Atributos.PluginAttr(Plugin.SEFELPOS)]
        Consulta = 0,
        [Atributos.PluginAttr(Plugin.SEFELPOS)]
        [Atributos.PluginAttr(Plugin.SEFELREST)]
        [Atributos.PluginAttr(Plugin.SeltaRel)]
        Administrador = 1,
        [Atributos.PluginAttr(Plugin.SEFELPOS)]
        Cajero = 2,
        [Atributos.PluginAttr(Plugin.SEFELPOS)]
        Agente = 3,
        [Atributos.PluginAttr(Plugin.SEFELPOS)]
        Cliente = 4,
        [Atributos.PluginAttr(Plugin.SEFELPOS)]
        Encargado = 200,
        [Atributos.PluginAttr(Plugin.SEFELPOS)]
        Supervisor = 201,
        [Atributos.PluginAttr(Plugin.SEFELPOS)]
        Produccion = 203,
        [Atributos.PluginAttr(Plugin.SEFELREST)]
        Mesero = 5,
        [Atributos.PluginAttr(Plugin.SEFELREST)]
        Repartidor = 6,
        [Atributos.PluginAttr(Plugin.SEFELREST)]
        Cocinero = 7,
        [Atributos.PluginAttr(Plugin.SeltaRel)]
        [Description("Médico")]
        Medico = 100,
        [Atributos.PluginAttr(Plugin.SeltaRel)]
        [Description("Odontólogo")]
        Odontologo = 101,
        [Atributos.PluginAttr(Plugin.RENDALORClub)]
        [Description("Instructor")]
        Instructor = 202
    }
    /// <summary>
    /// Values are implicit. The Light block holds 0 to 20 and the Dark block 21 to 41 in the same
    /// order, so each Dark member equals its Light counterpart plus 21: PrimaryColorLight is 0 and
    /// PrimaryColorDark is 21. Inserting into either block breaks that offset and renumbers
    /// everything after it.
    /// </summary>
    public enum TipoVariableApp
    {
        PrimaryColorLight,
        SecondaryColorLight,
        TertiaryColorLight,
        PrimaryTextColorLight,
        SecondaryTextColorLight,
        TertiaryTextColorLight,
        PrimaryBrushLight,
        SecondaryBrushLight,
        TertiaryBrushLight,
        PageBackgroundColorLight,
        NavigationBarColorLight,
        TitleColorLight,
        DisabledColorLight,
        SelectedColorLight,
        UnselectedColorLight,
        NavBarHasShadowLight,        
        TabBarBackgroundColorLight,
        TabBarForegroundColorLight,
        TabBarTitleColorLight,
        TabBarUnselectedColorLight,
        DisabledTextColorLight,
        PrimaryColorDark,
        SecondaryColorDark,
        TertiaryColorDark,
        PrimaryTextColorDark,
        SecondaryTextColorDark,
        TertiaryTextColorDark,
        PrimaryBrushDark,
        SecondaryBrushDark,
        TertiaryBrushDark,
        PageBackgroundColorDark,
        NavigationBarColorDark,
        TitleColorDark,
        DisabledColorDark,
        SelectedColorDark,
        UnselectedColorDark,
        NavBarHasShadowDark,
        TabBarBackgroundColorDark,
        TabBarForegroundColorDark,
        TabBarTitleColorDark,
        TabBarUnselectedColorDark,
        DisabledTextColorDark,
        /// <summary>
        /// The non-theme entries start here at 42 and end with IdentificadorGuidApp at 54.
        /// </summary>
        IdUsuarioServidor,
        GuidUsuarioServidor,
        IdSucursal,
        GuidSucursal,
        NombreEmpresaEspecifico,
        Logo,
        Icono,
        Banner,
        NombreApp,
        IdentificadorApp,
        Plugin,
        LlaveServidorPushNotifications,
        IdentificadorGuidApp       

    }

    /// <summary>
    /// Implicit values run 0 to 9, with No_Seleccionado as the default.
    /// </summary>
    public enum EstatusOrdenRest
    {
        No_Seleccionado,
        Disponible,
        Solicitando_Cuenta,
        Cuenta_Solicitada,
        Ocupada,
        Sucia,
        Reservada,
        Pagado,
        Cancelada,
        Facturado
    }

    /// <summary>
    /// Enviada is 0 and therefore the default.
    /// </summary>
    public enum EstatusComandaCocinaOrdenRest
    {
        Enviada,
        Preparando,
        Lista
    }

    /// <summary>
    /// Comedor is 0 and therefore the default.
    /// </summary>
    public enum TipoOrdenRest
    {
        Comedor,
        Llevar,
        Domicilio,
        Recoger
    }
}

namespace RalnoNex.SAT.v33
{
    /// <summary>
    /// XmlType places the enum in the catalog XML namespace, and XmlEnum makes XmlSerializer write
    /// the code string instead of the member name: Efectivo (integer 1) becomes "01". The integers
    /// match the codes numerically, but 07, 09 to 11, 16 and 18 to 22 have no member, so such XML
    /// values have nothing to map to.
    /// </summary>
    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.sat.gob.mx/sitio_internet/cfd/catalogos")]
    public enum c_FormaPago
    {

        /// <summary>
        /// Each member lists its serialized code and its readable Description in one attribute
        /// list. Changing the code changes the XML, while changing the Description changes only the
        /// shown text.
        /// </summary>
        [System.Xml.Serialization.XmlEnumAttribute("01"), Description("Efectivo")]
        Efectivo = 1,

        [System.Xml.Serialization.XmlEnumAttribute("02"), Description("Cheque nominativo")]
        Cheque = 2,

        [System.Xml.Serialization.XmlEnumAttribute("03"), Description("Transferencia electrónica de fondos")]
        TransferenciaElectronica = 3,

        [System.Xml.Serialization.XmlEnumAttribute("04"), Description("Tarjeta de crédito")]
        TarjetaCredito = 4,

        [System.Xml.Serialization.XmlEnumAttribute("05"), Description("Monedero electrónico")]
        MonederoE = 5,

        [System.Xml.Serialization.XmlEnumAttribute("06"), Description("Dinero electrónico")]
        DineroE = 6,

        [System.Xml.Serialization.XmlEnumAttribute("08"), Description("Vales de despensa")]
        ValesDespensa = 8,

        [System.Xml.Serialization.XmlEnumAttribute("12"), Description("Dación en pago")]
        Dacion = 12,

        [System.Xml.Serialization.XmlEnumAttribute("13"), Description("Pago por subrogación")]
        PagoPorSub = 13,

        [System.Xml.Serialization.XmlEnumAttribute("14"), Description("Pago por consignación")]
        PagoPorConsignacion = 14,

        [System.Xml.Serialization.XmlEnumAttribute("15"), Description("Condonación")]
        Condonacion = 15,

        [System.Xml.Serialization.XmlEnumAttribute("17"), Description("Compensación")]
        Compensacion = 17,

        [System.Xml.Serialization.XmlEnumAttribute("23"), Description("Novación")]
        Novacion = 23,

        [System.Xml.Serialization.XmlEnumAttribute("24"), Description("Confusión")]
        Confusion = 24,

        [System.Xml.Serialization.XmlEnumAttribute("25"), Description("Remisión de deuda")]
        RemisioDeuda = 25,

        [System.Xml.Serialization.XmlEnumAttribute("26"), Description("Prescripción o caducidad")]
        Prescripcion = 26,

        [System.Xml.Serialization.XmlEnumAttribute("27"), Description("A satisfacción del acreedor")]
        ASatisfAcreed = 27,

        [System.Xml.Serialization.XmlEnumAttribute("28"), Description("Tarjeta de débito")]
        TarjetaDebito = 28,

        [System.Xml.Serialization.XmlEnumAttribute("29"), Description("Tarjeta de servicios")]
        TarjetaServicios = 29,

        [System.Xml.Serialization.XmlEnumAttribute("30"), Description("Aplicación de anticipos")]
        AplicacionAnticipos = 30,

        [System.Xml.Serialization.XmlEnumAttribute("31"), Description("Intermediario pagos")]
        IntermediarioPagos = 31,

        [System.Xml.Serialization.XmlEnumAttribute("99"), Description("Por definir")]
        PorDefinir = 99,
    }

    /// <summary>
    /// Codes here are three digits, so IVA (integer 2) serializes as "002". The integer and the
    /// code are declared separately and must be changed together. No member has 0.
    /// </summary>
    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.sat.gob.mx/sitio_internet/cfd/catalogos")]
    public enum c_Impuesto
    {

        [System.Xml.Serialization.XmlEnumAttribute("001"), Description("ISR")]
        ISR = 1,

        [System.Xml.Serialization.XmlEnumAttribute("002"), Description("IVA")]
        IVA = 2,

        [System.Xml.Serialization.XmlEnumAttribute("003"), Description("IEPS")]
        IEPS = 3,
    }

    /// <summary>
    /// Without XmlEnum, XmlSerializer writes the member names, so PUE and PPD appear as they are,
    /// and renaming either changes the XML. Implicit values are 0 and 1, so default is PUE.
    /// </summary>
    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.sat.gob.mx/sitio_internet/cfd/catalogos")]
    public enum c_MetodoPago
    {

        [System.ComponentModel.Description("Pago en una sola exhibición")]
        PUE,

        [System.ComponentModel.Description("Pago en parcialidades o diferido")]
        PPD,
    }
}
