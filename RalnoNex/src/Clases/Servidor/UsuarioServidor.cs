namespace RalnoNex.Clases.Servidor;

using DAO;
using Newtonsoft.Json;
using POCOS;
using Sistema;
using RalnoNex.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

/// <summary>Declara los métodos para acceder a los datos de tipo Usuario</summary>
public class UsuarioServidor : ObjetoBase<UsuarioServidor>
{
    private string nombre = null!;
    private string usuario = null!;
    private string contrasenia = null!;
    private string correo = null!;
    private string rFC = null!;     
    private string archivoLlave = null!;
    private TipoUsuario tipoUsuario;
    private int idUsuarioServidorPadre;
    private string telefono = null!;
    private List<ParamConfiguracionElem> paramsConfiguracion = null!;
    private string observaciones = null!;
    private bool esSEFELPOS;
    private bool esSEFELite;
    private bool esSEFELREST;
    private bool esDentePRO;
    private bool esSEFELEDR;
    private bool esRENDALORClub; 
    private IdentificadorApp identificadorApp;
    private bool manejaTimbrado;
    private bool esSoloMovil;
    private string cadenaConexion = null!;
    private string propiedadesJsonStr = null!;
    private PropiedadesJsonUsuarioServidor propiedadesJson = null!;

    /// <summary>Representa el nombre del usuario/admin</summary>
    [Required(ErrorMessage = "Nombre de usuario requerido no proporcionado.")]
    [Range(typeof(string), "1", "255", ErrorMessage = "Nombre  de usuario requerido no especificado o excede el máximo de longitud (255)")]
    public string Nombre
    {
        get
        {
            return nombre;
        }
        set
        {
            nombre = value;
        }
    }

    /// <summary>
    /// Se almacena la licencia (al igual que el correo y el password)
    /// </summary>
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
    /// "password" se encripta y se verifica junto con el correo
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

    public string Correo
    {
        get
        {
            return correo;
        }
        set
        {
            correo = value;
        }
    }

    public string RFC
    {
        get
        {
            return rFC;
        }
        set
        {
            rFC = value;
        }
    }


    public string ArchivoLlave
    {
        get
        {
            return archivoLlave;
        }
        set
        {
            archivoLlave = value;
        }
    }

    /// <summary>
    /// Derived on each read from the inherited Estatus through the enum description helper. It has
    /// no backing field and is never stored separately.
    /// </summary>
    public string EstatusDescripcion => UtileriasCore.DescripcionEnum(Estatus);

    public TipoUsuario TipoUsuario
    {
        get
        {
            return tipoUsuario;
        }
        set
        {
            tipoUsuario = value;
        }
    }

    public int IdUsuarioServidorPadre
    {
        get
        {
            return idUsuarioServidorPadre;
        }
        set
        {
            idUsuarioServidorPadre = value;
        }
    }

    public string Telefono
    {
        get
        {
            return telefono;
        }
        set
        {
            telefono = value;
        }
    }

    public List<ParamConfiguracionElem> ParamsConfiguracion
    {
        get
        {
            return paramsConfiguracion;
        }
        set
        {
            paramsConfiguracion = value;
        }
    }


    public string Observaciones
    {
        get
        {
            return observaciones;
        }
        set
        {
            observaciones = value;
        }
    }

    public bool EsSEFELPOS
    {
        get
        {
            return esSEFELPOS;
        }
        set
        {
            esSEFELPOS = value;
        }
    }

    public bool EsSEFELite
    {
        get
        {
            return esSEFELite;
        }
        set
        {
            esSEFELite = value;
        }
    }

    public bool EsSEFELREST
    {
        get
        {
            return esSEFELREST;
        }
        set
        {
            esSEFELREST = value;
        }
    }

    public bool EsDentePRO
    {
        get
        {
            return esDentePRO;
        }
        set
        {
            esDentePRO = value;
        }
    }

    public bool EsSEFELEDR
    {
        get
        {
            return esSEFELEDR;
        }
        set
        {
            esSEFELEDR = value;
        }
    }

    public bool EsRENDALORClub
    {
        get
        {
            return esRENDALORClub;
        }
        set
        {
            esRENDALORClub = value;
        }
    }

    public IdentificadorApp IdentificadorApp
    {
        get
        {
            return identificadorApp;
        }
        set
        {
            identificadorApp = value;
        }
    }

    public bool ManejaTimbrado
    {
        get
        {
            return manejaTimbrado;
        }
        set
        {
            manejaTimbrado = value;
        }
    }

    public bool EsSoloMovil { get => esSoloMovil; set => esSoloMovil = value; }

    public string CadenaConexion
    {
        get
        {
            return cadenaConexion;
        }
        set
        {
            cadenaConexion = value;
        }
    }

    public string PropiedadesJsonStr
    {
        // The getter always re-serializes the live object instead of returning the cached text, so
        // edits made through PropiedadesJson appear here without touching the string field.
        get { return JsonConvert.SerializeObject(PropiedadesJson); }
        set
        {
            // A null or empty string resets the properties to a fresh default object through the
            // PropiedadesJson setter. Any other value is deserialized straight into the backing
            // object, so a malformed string throws a Newtonsoft.Json exception here.
            if (!string.IsNullOrEmpty(value))
            {
                propiedadesJson = JsonConvert.DeserializeObject<PropiedadesJsonUsuarioServidor>(value);
            }
            else
            {
                PropiedadesJson = new PropiedadesJsonUsuarioServidor();
            }
        }
    }

    /// <summary>
    /// el objeto anónimo se sobreescribe por esta propiedad y al asignarle la propiedad a un DataTableAuxiliar son varias columnas
    /// </summary>
    public PropiedadesJsonUsuarioServidor PropiedadesJson
    {
        get
        {
            // Lazy initialization: the object is built only on first read. It comes from the
            // cached text when there is any, or else from a new default object whose serialized
            // form is also cached, so both fields agree from then on.
            if (propiedadesJson == null)
            {
                if (!string.IsNullOrEmpty(propiedadesJsonStr))
                {
                    propiedadesJson = JsonConvert.DeserializeObject<PropiedadesJsonUsuarioServidor>(propiedadesJsonStr);
                }
                else
                {
                    propiedadesJson = new PropiedadesJsonUsuarioServidor();
                    propiedadesJsonStr = JsonConvert.SerializeObject(propiedadesJson);
                }
            }
            return propiedadesJson;
        }
        set
        {
            // A null assignment is replaced by a new default object, so the getter never has to
            // rebuild from text after a null set. A non-null value is serialized at once to keep
            // the cached text in step.
            propiedadesJson = value;
            if (value != null)
            {
                propiedadesJsonStr = JsonConvert.SerializeObject(PropiedadesJson);
            }
            else
            {
                propiedadesJson = new PropiedadesJsonUsuarioServidor();
            }
        }
    }

    /// <summary>
    /// Filled and read by callers. GuardarPreciosEspecificos saves prices through its own tuple
    /// argument, not through this list.
    /// </summary>
    public List<PrecioEspecificoServico> PreciosEspecificos { get; set; }

    /// <summary>
    /// Days of license validity. Negative values mean expired, and int.MaxValue makes both the
    /// description and Vencido treat the license as not applicable.
    /// </summary>
    public int VigenciaLicencia { get; set; }

    public int TimbresRestantes { get; set; }

    /// <summary>
    /// A blank or numeric license display applies only when the account is not SEFELite, its
    /// validity is not the int.MaxValue sentinel, and at least one of the POS, REST, DentePRO,
    /// mobile-only or Club flags is set. Every other case shows "N/A".
    /// </summary>
    public string VigenciaLicenciaDescripcion
    {
        get
        {
            if (!esSEFELite && VigenciaLicencia != int.MaxValue)
            {
                if (esSEFELPOS || esSEFELREST || EsDentePRO || esSoloMovil || esRENDALORClub)
                {
                    // Zero and positive values are the remaining days. From -1 to -30 the account
                    // shows as expired with the day count made positive, so -12 gives "Vencido
                    // (12)". At -31 or below it is flagged for deletion, so -45 gives "BORRAR
                    // (45)".
                    if (VigenciaLicencia >= 0)
                    {
                        return VigenciaLicencia.ToString();
                    }
                    else if (VigenciaLicencia >= -30)
                    {
                        return $"Vencido ({Math.Abs(VigenciaLicencia)})";
                    }
                    else
                    {
                        return $"BORRAR ({Math.Abs(VigenciaLicencia)})";
                    }
                }
            }
            return "N/A";
        }
    }

    /// <summary>
    /// Returns 1 only under the same conditions that produce a numeric description and only when
    /// the validity is negative. This keeps the flag consistent with VigenciaLicenciaDescripcion:
    /// "Vencido" and "BORRAR" both yield 1, and "N/A" or a non-negative count yields 0.
    /// </summary>
    public int Vencido
    {
        get
        {
            if (!esSEFELite && VigenciaLicencia != int.MaxValue)
            {
                if (esSEFELPOS || esSEFELREST || EsDentePRO || esSoloMovil || esRENDALORClub)
                {
                    return VigenciaLicencia >= 0 ? 0 : 1;
                }
            }
            return 0;
        }
    }

    public string PluginDescripcion { get; set; }

    /// <summary>
    /// Accounts that do not handle stamping show "N/A" whatever the counter holds. A negative
    /// counter is shown as "0", so -3 becomes "0" and 7 stays "7".
    /// </summary>
    public string TimbresRestantesDescripcion
    {
        get
        {
            if (!manejaTimbrado)
            {
                return "N/A";
            }
            else if (TimbresRestantes >= 0)
            {
                return TimbresRestantes.ToString();
            }
            return "0";
        }
    }

    /// <summary>
    /// Static lookup by id that goes to the data layer. It is separate from the instance overload,
    /// which works only from the flags already in memory.
    /// </summary>
    public static System.Tuple<int, bool> ObtenerPluginAplica(int idUsuarioServidor)
    {
        return BDManager.ObtenerPluginAplica(idUsuarioServidor);
    }

    #region Constructores

    /// <summary>
    /// The parameterless constructor chains to the named one with an empty name, so every default
    /// from that constructor also applies to instances built by the Web API controllers.
    /// </summary>
    public UsuarioServidor()
        : this(string.Empty)
    {
        //No borrar este constructor sino no se puede instanciar desde los Controladores del WebAPI
    }

    /// <summary>
    /// Every new account starts active, not deleted and as an administrator. It gets empty RFC, key
    /// file and phone, and an empty parameter list, so those members are non-null before any load.
    /// </summary>
    public UsuarioServidor(string nombre)
    {
        this.nombre = nombre;
        Estatus = Estatus.Activo;
        Eliminado = false;
        TipoUsuario = TipoUsuario.Administrador; //Son los administradores por default
        // The parent account is taken from the logged-in session user when there is one. Without a
        // session, for example in a background process, the parent id stays 0.
        if (SesionManagerBase.Usuario != null)
        {
            IdUsuarioServidorPadre = SesionManagerBase.Usuario.IdUsuarioServidor;
        }
        RFC = string.Empty;
        archivoLlave = string.Empty;
        telefono = string.Empty;
        paramsConfiguracion = new List<ParamConfiguracionElem>();
        // Default properties: activation now, one branch, no local connection, and an address
        // registration request. The modules payload is a single-quoted JSON-like text encoded to
        // Base64. It enables the inventory count module and sets today's date at midnight as the
        // demo date of the tablet module.
        propiedadesJson = new PropiedadesJsonUsuarioServidor
        {
            Domicilio = new Domicilio(),
            FechaActivacion = DateTime.Now,
            NumSucursales = 1,
            PermitirConexionLocal = false,
            RegistrarDomicilio = true,
            ModulosJsonBase64 = Utilerias.ConvertirABase64("{'ModuloConteoInventario':1, 'SEFELTAB': {'Demo':0, 'FechaDemo' : '" + DateTime.Now.ToString("yyyy-MM-dd") + " 00:00:00', 'SEFELTABVisible':1 }" +
                  "}")
        };
    }

    #endregion Constructores

    /// <summary>
    /// Guarda los datos utilizando el método Guardar de la BD.
    /// </summary>
    /// <param name="esSincronizacion"> indica que se sincronizó con otra base desde un proceso ajeno, por lo tanto no se tiene que sincronizar </param>
    /// <returns>El ID del Usuario</returns>
    public int Guardar(bool esSincronizacion = false, bool crearConfiguracion = true, int? diasActivacionRegistrar = null, string modulos = "")
    {
        // The base save runs first with false, then the data layer persists the account. The Id it
        // returns overwrites the current one, so a new account takes its database id only after
        // this call.
        base.Guardar(false);
        Id = BDManager.SEFELServidor.UsuarioServidor.Guardar(this, esSincronizacion, crearConfiguracion, diasActivacionRegistrar, modulos);
        return Id;
    }

    public override bool Eliminar()
    {
        return BDManager.SEFELServidor.UsuarioServidor.Eliminar(Id);
    }

    public override NombreTipoTabla ObtenerTabla()
    {
        throw new NotImplementedException();
    }

    #region Otros

    /// <summary>
    /// Busca un usuario para cargarlo en memoria
    /// </summary>
    /// <param name="idUsuarioCargar"> Identificador del usuario que se desea cargar </param>
    /// <returns>Usuario actualizado</returns>
    public static UsuarioServidor Buscar(int idUsuarioCargar)
    {
        return BDManager.SEFELServidor.UsuarioServidor.BuscarPorId(idUsuarioCargar);
    }

    /// <summary>
    /// Elimina un usuario.
    /// </summary>
    /// <param name="idUsuarioEliminar"> Identificador del usuario a eliminar </param>
    /// <returns>true o false dependiendo del éxito de la eliminación</returns>
    public static bool Eliminar(int idUsuarioEliminar)
    {
        return BDManager.SEFELServidor.UsuarioServidor.Eliminar(idUsuarioEliminar);
    }

    /// <summary>
    /// Obtiene una lista de Usuarios
    /// </summary>
    /// <param name="soloActivos">true si solo se desean obtener usuarios activos, false si se desean todos los usuarios</param>
    /// <param name="descartarEliminados">true si solo se desean obtener usuarios habilitados, false si se desean los usuarios habilitados y deshabilitados</param>
    /// <returns>Lista con los Usuarios</returns>
    public static List<UsuarioServidor> ObtenerLista(bool soloActivos = true, bool descartarEliminados = true, string filtro = null, int idUsuarioServidorPadre = 0, string condicionesExtra = null)
    {
        return BDManager.SEFELServidor.UsuarioServidor.ObtenerLista(soloActivos, descartarEliminados, filtro, idUsuarioServidorPadre, condicionesExtra);
    }

    /// <summary>
    /// Obtiene todas las órdenes de un usuario servidor
    /// </summary>
    /// <param name="idUsuarioServidor">Identificador del usuario de quien se desean obtener las órdenes</param>
    /// <returns>Lista con las órdenes</returns>
    public static List<UsuarioServidorOrden> ObtenerListaOrdenes(int idUsuarioServidor, int numRegistros = int.MaxValue)
    {
        return BDManager.SEFELServidor.UsuarioServidor.ObtenerListaOrdenes(idUsuarioServidor, numRegistros);
    }

    /// <summary>
    /// Busca un usuario mediante el guid
    /// </summary>
    /// <param name="guid">Identificador del usuario que se desea obtener</param>
    /// <returns>Lista con los Usuarios</returns>
    public static UsuarioServidor BuscarPorGuid(Guid guid)
    {
        return BDManager.SEFELServidor.UsuarioServidor.BuscarPorGuid(guid);
    }

    public static Web.POCOS.ConfigBaseEmpresa ObtenerConfigBaseEmpresaPorDominio(string dominio)
    {
        return BDManager.SEFELServidor.UsuarioServidor.ObtenerConfigBaseEmpresaPorDominio(dominio);
    }

    public static List<Web.POCOS.ConfigBaseEmpresaDominio> ObtenerConfigBaseDominiosUsuariosServidor()
    {
        return BDManager.SEFELServidor.UsuarioServidor.ObtenerConfigBaseDominiosUsuariosServidor();
    }

    public static bool NombreDuplicado(int idUsuario, string nombreVerificar)
    {
        return BDManager.SEFELServidor.UsuarioServidor.ExisteNombre(idUsuario, nombreVerificar);
    }

    public List<PACTimbresRestantes> ObtenerTimbresRestantes()
    {
        return BDManager.SEFELServidor.UsuarioServidor.ObtenerTimbresRestantes(Id);
    }

    public static double ObtenerTimbresRestantesPorGuidUsuarioServidor(string guidUsuarioServidor)
    {
        return BDManager.SEFELServidor.UsuarioServidor.ObtenerTotalTimbresRestantes(guidUsuarioServidor);
    }

    public static bool RequiereActivacionMovil(string guidUsuarioServidor)
    {
        return BDManager.SEFELServidor.UsuarioServidor.RequiereActivacionMovil(guidUsuarioServidor);
    }

    /// <summary>
    /// Returns the remaining stamps of one account for a single PAC, looked up by the account's
    /// guid string.
    /// </summary>
    public static int ObtenerTimbresRestantesPorGuidUsuarioServidorIdPAC(string guidUsuario, PAC pAC)
    {
        return BDManager.SEFELServidor.UsuarioServidor.ObtenerTotalTimbresRestantesGuidUsuarioIdPac(guidUsuario, pAC);
    }

    /// <summary>
    /// Same lookup as the previous method, but through the data-layer variant named as running
    /// without a transaction.
    /// </summary>
    public static int ObtenerTimbresRestantesPorGuidUsuarioServidorIdPACSinTransaccion(string guidUsuario, PAC pAC)
    {
        return BDManager.SEFELServidor.UsuarioServidor.ObtenerTotalTimbresRestantesGuidUsuarioIdPacSinTransaccion(guidUsuario, pAC);
    }

    public decimal ObtenerPrecioUnitarioServicio(int idUsuarioServidor, TipoServicioRENDALOR tipoServicioRENDALOR)
    {
        return BDManager.SEFELServidor.UsuarioServidor.ObtenerPrecioUnitarioServicio(idUsuarioServidor, tipoServicioRENDALOR);
    }

    /// <summary>
    /// Actualiza el estatus de consumos dependiendo del guid del usuario servidor e idPac
    /// </summary>
    /// <param name="guidUsuarioServidor">Identificador del usuario</param>
    /// <param name="pAC">Identificador del pac</param>
    /// <returns>true o false dependiendo del éxito de la eliminación</returns>
    public static bool ConsumirTimbre(string guidUsuarioServidor, PAC pAC, string guidComprobante, string folioFiscal, string guidUsuarioActual, string nombreUsuarioActual, TipoConsumo tipoConsumo)
    {
        // Consumes exactly one stamp for the given receipt and fiscal folio. ConsumirTimbres takes
        // an explicit count for multi-stamp consumption.
        return BDManager.SEFELServidor.UsuarioServidor.ConsumirTimbre(guidUsuarioServidor, pAC, guidComprobante, folioFiscal, guidUsuarioActual, nombreUsuarioActual, tipoConsumo);
    }

    /// <summary>
    /// Inicializa la base de datos del usuario/plugin si aplica
    /// </summary>
    /// <param name="usuarioServidor">Referencia del usuario servidor</param>
    /// <returns>true o false dependiendo del éxito de inicialización</returns>
    public static Task<bool> InicializarBaseDeDatosPorUsuarioYPlugin(UsuarioServidor usuarioServidor)
    {
        return BDManager.SEFELServidor.UsuarioServidor.InicializarBaseDeDatosPorUsuarioYPlugin(usuarioServidor);
    }

    /// <summary>
    /// Registra el estatus de la creación de la base de datos dependiendo del guid de la empresa.
    /// </summary>
    /// <param name="guidUsuarioServidor">Identificador de la empresa</param>
    /// <param name="estatus">Estatus</param>
    /// <param name="mensaje">Mensaje</param>
    /// <param name="borrarAnteriores">Opción para borrar database anteriores</param>
    public static void RegistrarEstatusCreacionBD(Guid guidUsuarioServidor, Estatus estatus, string mensaje, bool borrarAnteriores = false)
    {
        BDManager.SEFELServidor.UsuarioServidor.RegistrarEstatusCreacionBD(guidUsuarioServidor, estatus, mensaje, borrarAnteriores);
    }

    /// <summary>
    /// Like ConsumirTimbre but deducts timbresDescontar stamps in one call. The count is passed
    /// through unchanged.
    /// </summary>
    public static bool ConsumirTimbres(string guidUsuarioServidor, PAC pAC, string guidComprobante, string folioFiscal, string guidUsuarioActual, string nombreUsuarioActual, TipoConsumo tipoConsumo, int timbresDescontar)
    {
        return BDManager.SEFELServidor.UsuarioServidor.ConsumirTimbres(guidUsuarioServidor, pAC, guidComprobante, folioFiscal, guidUsuarioActual, nombreUsuarioActual, tipoConsumo, timbresDescontar);
    }

    public static bool ActualizarEstatus(Guid guidUsuarioServidor, Estatus nuevoEstatus)
    {
        return BDManager.SEFELServidor.UsuarioServidor.ActualizarEstatus(guidUsuarioServidor, nuevoEstatus);
    }

    /// <summary>
    ///Verifica si el correo es duplicado.
    /// </summary>
    /// <param name="idUsuario">Identificador usuario</param>
    /// <param name="correoVerificar">Correo a verificar</param>
    /// <returns>true si el correo es duplicado</returns>
    public static bool CorreoDuplicado(int idUsuario, string correoVerificar)
    {
        return BDManager.SEFELServidor.UsuarioServidor.ExisteCorreo(idUsuario, correoVerificar);
    }

    public static bool RFCDuplicado(int idUsuarioServidor, string rFC)
    {
        return BDManager.SEFELServidor.UsuarioServidor.ExisteRFC(idUsuarioServidor, rFC);
    }

    public static bool ActualizarSerieFolioRFC(string rfc, string serie, int ultimoFolio)
    {
        return BDManager.SEFELServidor.UsuarioServidor.ActualizarSerieFolioRFC(rfc, serie, ultimoFolio);
    }

    public static UsuarioServidor BuscarPorRFC(string rFC)
    {
        return BDManager.SEFELServidor.UsuarioServidor.BuscarPorRFC(rFC);
    }

    public static Tuple<Guid, Estatus, string> ObtenerGuidEstatusYCnxPorCorreo(string correo)
    {
        return BDManager.SEFELServidor.UsuarioServidor.ObtenerGuidEstatusYCnxPorCorreo(correo);
    }

    /// <summary>
    /// Utilizado para obtener información de un UsuarioServidor en proceso previo de sincronización, por lo tanto, utilizar con precaución
    /// </summary>
    /// <param name="nombreUsuario">Nombre del Usuario</param>
    /// <returns>Tulpa con la información del usuario</returns>
    public static Tuple<Guid, Estatus, string, Guid> ObtenerGuidEstatusYCnxPorNombreUsuarioDirectorio(string nombreUsuario)
    {
        return BDManager.SEFELServidor.UsuarioServidor.ObtenerGuidEstatusYCnxPorNombreUsuarioDirectorio(nombreUsuario);
    }

    public static Tuple<string, int> ObtenerSerieFolioRFC(string rFC)
    {
        return BDManager.SEFELServidor.UsuarioServidor.ObtenerSerieFolioRFC(rFC);
    }

    /// <summary>
    /// Obtiene un objeto con los datos del usuario.
    /// </summary>
    /// <param name="idUsuarioServidor"> Identificador del usuario a obtener su información </param>
    /// <returns>Objeto con la información del usuario</returns>
    public static UsuarioServidor BuscarPorId(int idUsuarioServidor)
    {
        return BDManager.SEFELServidor.UsuarioServidor.BuscarPorId(idUsuarioServidor);
    }

    public static UsuarioServidor BuscarSimple(int idUsuarioServidor)
    {
        return BDManager.SEFELServidor.UsuarioServidor.BuscarPorIdSimple(idUsuarioServidor);
    }

    public static UsuarioServidor BuscarSimple(Guid guidUsuarioServidor)
    {
        return BDManager.SEFELServidor.UsuarioServidor.BuscarPorGuidSimple(guidUsuarioServidor);
    }

    public static UsuarioServidor BuscarPorIdAccountCRMSimple(int accountId, TipoApp tipoApp)
    {
        return BDManager.SEFELServidor.UsuarioServidor.BuscarPorIdAccountCRMSimple(accountId, tipoApp);
    }


    /// <summary>
    /// Utilizado para actualizar el PropiedadesJson de un usuario servidor
    /// </summary>
    /// <param name="guidUsuarioServidor">Guid Usuario servidor</param>
    /// <returns>Usuario servidor</returns>
    public static UsuarioServidor BuscarPorGuidDatosIndispensables(Guid guidUsuarioServidor)
    {
        return BDManager.SEFELServidor.UsuarioServidor.BuscarPorGuidDatosIndispensables(guidUsuarioServidor);
    }

    public static UsuarioServidor BuscarSimpleBasico(Guid guidUsuarioServidor)
    {
        return BDManager.SEFELServidor.UsuarioServidor.BuscarSimpleBasico(guidUsuarioServidor);
    }

    public static UsuarioServidor BuscarSimpleBasico(int idUsuarioServidor)
    {
        return BDManager.SEFELServidor.UsuarioServidor.BuscarSimpleBasico(idUsuarioServidor);
    }

    public static List<UsuarioServidor> ObtenerListaSimpleBasico()
    {
        return BDManager.SEFELServidor.UsuarioServidor.ObtenerListaSimpleBasico(null);
    }


    public static int ObtenerIdUsuarioServidorPorLlave(string llaveRefUsuarioServidor)
    {
        return BDManager.SEFELServidor.UsuarioServidor.ObtenerIdUsuarioServidorPorLlave(llaveRefUsuarioServidor);
    }

    public static Guid ObtenerGuidPorId(int idUsuarioServidor)
    {
        return BDManager.SEFELServidor.UsuarioServidor.ObtenerGuidPorId(idUsuarioServidor);
    }

    public static void ActualizarArchivoLlave(int idUsuarioServidor, string llaveEncStr)
    {
        BDManager.SEFELServidor.UsuarioServidor.ActualizarArchivoLlave(idUsuarioServidor, llaveEncStr);
    }

    /// <summary>
    /// Despite its name, the data-layer method called here takes a guid and returns a nullable id,
    /// so a missing account can come back as null rather than an exception.
    /// </summary>
    public static int? ObtenerIdPorGuid(Guid guidUsuarioServidor)
    {
        return BDManager.SEFELServidor.UsuarioServidor.ObtenerGuidPorId(guidUsuarioServidor);
    }

    public static int? ObtenerIdUsuarioServidorPadre(int idUsuarioServidor)
    {
        return BDManager.SEFELServidor.UsuarioServidor.ObtenerIdUsuarioServidorPadre(idUsuarioServidor);
    }

    public static int ObtenerIdEstatus(int idUsuarioServidor)
    {
        return BDManager.SEFELServidor.UsuarioServidor.ObtenerIdEstatus(idUsuarioServidor);
    }

    public static TipoUsuario ObtenerTipoUsuario(string guidUsuarioServidor)
    {
        return BDManager.SEFELServidor.UsuarioServidor.ObtenerTipoUsuario(guidUsuarioServidor);
    }

    /// <summary>
    /// Método utilizado por la aplicación servidor para guardar precios específicos
    /// </summary>
    /// <param name="idUsuarioServidor">id Usuario servidor</param>
    /// <param name="preciosEspecificos">item1:tipo servicio RENDALOR, item2:id Pac, item3:precio</param>
    /// <returns></returns>
    public static bool GuardarPreciosEspecificos(int idUsuarioServidor, List<Tuple<TipoServicioRENDALOR, int, decimal?>> preciosEspecificos)
    {
        return BDManager.SEFELServidor.UsuarioServidor.GuardarPreciosEspecificos(idUsuarioServidor, preciosEspecificos);
    }

    /// <summary>
    /// Obtiene una lista simple de Usuarios que no exceden de 80 segundos en la consulta.
    /// </summary>
    /// <param name="descartarEliminados"></param>
    /// <param name="condicionSql">Ejemplo: " AND U.IdUsuario = " + idCatAumSupervisor</param>
    /// <returns></returns>
    public static List<UsuarioServidor> ObtenerListaSimple(bool descartarEliminados, string condicionSql = null)
    {
        return BDManager.SEFELServidor.UsuarioServidor.ObtenerListaSimple(descartarEliminados, condicionSql);
    }

    /// <summary>
    /// Moves the given number of stamps for one PAC from the source account to the destination
    /// account. The int returned by the data layer is passed back unchanged.
    /// </summary>
    public static int TransferirTimbres(int idUsrSrvFuente, int idUsrSrvDestino, PAC pac, int timbres)
    {
        return BDManager.SEFELServidor.UsuarioServidor.TransferirTimbres(idUsrSrvFuente, idUsrSrvDestino, pac, timbres);
    }

    public static bool ActualizarPropiedadesJson(Guid guidUsuarioServidor, string propiedadesJsonStr)
    {
        return BDManager.SEFELServidor.UsuarioServidor.ActualizarPropiedadesJson(guidUsuarioServidor, propiedadesJsonStr);
    }

    public static PropiedadesJsonUsuarioServidor ObtenerPropiedadesJson(int idUsuarioServidor)
    {
        return BDManager.SEFELServidor.UsuarioServidor.ObtenerPropiedadesJson(idUsuarioServidor);
    }

    /// <summary>
    /// Obtiene la cadena de conexión de la base de datos. 
    /// </summary>
    /// <param name="guidUsuarioServidor">Guid del usuario</param>
    /// <returns></returns>
    public static string ObtenerCadenaConexion(string guidUsuarioServidor)
    {
        return BDManager.SEFELServidor.UsuarioServidor.ObtenerCadenaConexion(guidUsuarioServidor);
    }

    public static Guid ObtenerGuidPorRFC(List<string> rFCEmpActivado)
    {
        return BDManager.SEFELServidor.UsuarioServidor.ObtenerGuidPorRFC(rFCEmpActivado);
    }

    public static string ObtenerNombrePorId(int idUsuarioServidor)
    {
        return BDManager.SEFELServidor.UsuarioServidor.ObtenerNombrePorId(idUsuarioServidor);
    }

    public static bool Existe(Guid guidEmpresa)
    {
        return BDManager.SEFELServidor.UsuarioServidor.Existe(guidEmpresa);
    }

    #endregion Otros

    /// <summary>
    /// Calcula el siguiente RFC para analizar cual está disponible
    /// </summary>
    /// <returns></returns>
    public static string CalcularSiguienteRFC()
    {
        return BDManager.SEFELServidor.UsuarioServidor.CalcularSiguienteRFC();
    }

    /// <summary>
    /// Obtiene el Plugin o plugins a aplicar, es idempotente
    /// </summary>
    /// <returns>Retorna Tuple donde el Item1 es el plugin a activar: 0: SEFELPOS, 2: SEFELREST, 5: PED y el Item2: es verdadero si se puede conectar localmente, el servidor WEB siempre retorna 1</returns>
    public System.Tuple<int, bool> ObtenerPluginAplica()
    {
        return ActivacionBase.ObtenerPluginAplica(esSEFELPOS, esSEFELite, esSEFELREST, esDentePRO, this.esRENDALORClub);
    }

    public static Estatus ObtenerEstatusCreacionBD(Guid guidUsuarioServidor)
    {
        return BDManager.SEFELServidor.UsuarioServidor.ObtenerEstatusCreacionBD(guidUsuarioServidor);
    }

    public static DateTime ObtenerFechaActualizacion(Guid guidUsuarioServidor)
    {
        return BDManager.SEFELServidor.UsuarioServidor.ObtenerFechaActualizacion(guidUsuarioServidor);
    }

    public static bool AgregarNotaAvisoIgnorado(Guid guidUsuarioServidor, TipoNotaAviso tipoNotaAvisoIgnorar)
    {
        return BDManager.SEFELServidor.UsuarioServidor.AgregarNotaAvisoIgnorado(guidUsuarioServidor, tipoNotaAvisoIgnorar);
    }

    public static bool AgregarNotaAvisoIgnorado(Guid guidUsuarioServidor, Guid guidNotaAvisoIgnorar)
    {
        return BDManager.SEFELServidor.UsuarioServidor.AgregarNotaAvisoIgnorado(guidUsuarioServidor, guidNotaAvisoIgnorar);
    }

    public static Guid? ObtenerGuidPorCorreo(string correo)
    {
        return BDManager.SEFELServidor.UsuarioServidor.ObtenerGuidPorCorreo(correo);
    }

    /// <summary>
    /// Obtiene la información del objeto actual
    /// </summary>
    /// <returns>Regresa un tipo LlaveSistema con la información del objeto actual</returns>
    public LlaveSistema ObtenerLlave()
    {
        return ObtenerLlave(this);
    }

    /// <summary>
    /// Obtiene la información del objeto que se pasa como parámetro
    /// </summary>
    /// <param name="usuarioServidor">Objeto UsuarioServidor</param>
    /// <returns>Regresa un objeto de tipo LlaveSistema con los datos del objeto de tipo UsuarioServidor pasado como parámetro</returns>
    public static LlaveSistema ObtenerLlave(UsuarioServidor usuarioServidor)
    {
        // Builds the activation key from the current state of the account. The first company name
        // and RFC are always the account's own, and extra companies follow in their stored order,
        // so the two lists stay parallel by index.
        var llaveNueva = new LlaveSistema
        {
            Id = usuarioServidor.Id,
            GuidUsuarioServidor = usuarioServidor.Guid.ToString(),
            Activado = true,
            FechaActivacion = usuarioServidor.PropiedadesJson.FechaActivacion ?? DateTime.Now, //Por compatibilidad a versiones anteriores, se pone esta propiedad que no existía
            UltimoAcceso = BDManager.MinFechaBD, //Para el webservice no importa la fecha del último acceso, tiene que ser mínimo asi siempre funciona la verificación
            NombreEmpActivado = new List<string>(),
            RFCEmpActivado = new List<string>()
        };
        llaveNueva.NombreEmpActivado.Add(usuarioServidor.Nombre);
        llaveNueva.RFCEmpActivado.Add(usuarioServidor.RFC);
        // A null or empty extra-company list adds nothing, so a key for a single-company account
        // has exactly one name and one RFC.
        if (usuarioServidor.PropiedadesJson.EmpresasExtra != null && usuarioServidor.PropiedadesJson.EmpresasExtra.Count > 0)
        {
            foreach (var empExtra in usuarioServidor.PropiedadesJson.EmpresasExtra)
            {
                llaveNueva.NombreEmpActivado.Add(empExtra.Nombre);
                llaveNueva.RFCEmpActivado.Add(empExtra.RFC);
            }
        }
        llaveNueva.Plugins = ObtenerPluginsAplica(usuarioServidor);
        llaveNueva.PermitirConexionLocal = usuarioServidor.PropiedadesJson.PermitirConexionLocal;
        //No hay conexión local de RENDALOR Movile por eso se fuerza a tener al menos true
        if (usuarioServidor.identificadorApp == IdentificadorApp.SM_UsuarioMovil)
        {
            llaveNueva.PermitirConexionLocal = true;
        }
        llaveNueva.IdentificadorApp = (int)usuarioServidor.identificadorApp;
        // The SEFELite flag is carried into the key only when none of the POS, REST, DentePRO or
        // Club flags is set. Any of those flags forces it to false, even on an account marked
        // SEFELite.
        llaveNueva.EsSEFELite = false;
        if (!usuarioServidor.EsSEFELPOS && !usuarioServidor.EsSEFELREST && !usuarioServidor.EsDentePRO && !usuarioServidor.EsRENDALORClub)
        {
            llaveNueva.EsSEFELite = usuarioServidor.EsSEFELite;
        }
        llaveNueva.NumSucursales = usuarioServidor.PropiedadesJson.NumSucursales;
        llaveNueva.Domicilio = usuarioServidor.PropiedadesJson.Domicilio;
        llaveNueva.Correo = usuarioServidor.Correo;
        llaveNueva.IdTipoUsuario = (int)usuarioServidor.TipoUsuario;
        llaveNueva.Telefono = usuarioServidor.Telefono;
        // The key copies the connection string before the mobile branch below runs. That branch
        // changes only the account's own field to the local "SEFELPOS" connection, so the returned
        // key keeps the previous value.
        llaveNueva.CadenaConexion = usuarioServidor.CadenaConexion;
        if (usuarioServidor.identificadorApp == IdentificadorApp.SM_UsuarioMovil)
        {
            usuarioServidor.cadenaConexion = DAO.BDManager.ObtenerCadenaConexionLocalDeNombreBD("SEFELPOS");
        }
        return llaveNueva;
    }

    /// <summary>
    /// Obtiene el o los Plugins que tiene el Usuario asociado 
    /// </summary>
    /// <returns>Lista de números de plugins</returns>
    public List<int> ObtenerPluginsAplica()
    {
        return ObtenerPluginsAplica(this);
    }

    /// <summary>
    /// Obtiene el o los Plugins que tiene el Usuario asociado 
    /// </summary>
    /// <param name="usuarioServidor">Usuario a analizar</param>
    /// <returns>Lista de números de plugins</returns>
    public static List<int> ObtenerPluginsAplica(UsuarioServidor usuarioServidor)
    {
        // Each enabled module adds its fixed number in this order: POS 0, REST 2, DentePRO 5, EDR
        // 3, Club 6. An account with no module flags gets an empty list, and several flags give
        // several entries.
        var plugins = new List<int>();
        if (usuarioServidor.EsSEFELPOS)
        {
            plugins.Add(0);
        }

        if (usuarioServidor.EsSEFELREST)
        {
            plugins.Add(2);
        }

        if (usuarioServidor.EsDentePRO)
        {
            plugins.Add(5);
        }

        if (usuarioServidor.EsSEFELEDR)
        {
            plugins.Add(3);
        }

        if (usuarioServidor.EsRENDALORClub)
        {
            plugins.Add(6);
        }

        return plugins;
    }

    public static IdentificadorApp ObtenerIdentificadorApp(int idUsuarioServidor)
    {
        return BDManager.SEFELServidor.UsuarioServidor.ObtenerIdentificadorApp(idUsuarioServidor);
    }
}
