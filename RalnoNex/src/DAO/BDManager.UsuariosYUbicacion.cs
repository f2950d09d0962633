/*
 * Saves and loads users and locations in the local SEFEL database, and reads or removes
 * server-side user accounts in the server database. Both save paths follow one pattern. They
 * decide between insert and update from the Id, or from the Guid during synchronization, build a
 * table row from the domain object with enum and session overrides, write it, and copy the
 * database Id back onto the domain object. Lookups either run compiled queries and map the row
 * back through BDHelper.Mapear, or run hand-built SQL through ScriptServidorManager and read the
 * first DataTable row field by field. Both saves take IdUsuarioServidor from
 * SesionManager.Usuario, so a session user must be set before saving.
 */
#define DAO
#define SEFEL_NO_SERVIDOR
using MimeKit;
using NLog;
using QRCoder;
using VELDEVAN.Base;
using RalnoNex.Clases;
using RalnoNex.Clases.POCOS;
using RalnoNex.Clases.Sistema;
using RalnoNex.DAO;
using RalnoNex.DAO.Tablas.SEFELServidor;
using RalnoNex.Enums;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.ServiceProcess;
using System.Transactions;
using System.Web;
using System.Xml.Serialization;
using ThoughtWorks.QRCode.Codec;

namespace RalnoNex.DAO
{
    public static partial class BDManager
    {

        public static partial class SEFEL
        {
            public static partial class Usuario
            {
                /// <summary>
                /// Returns the local Id after inserting or updating, following three cases. If Id
                /// is 0 outside synchronization, a new row carrying the object's Guid is inserted.
                /// Otherwise the row is looked up by Id, or by Guid when esSincronizacion is true,
                /// and updated if found. A miss falls back to an insert: a synchronized user with
                /// Id 42 whose Guid is unknown locally is inserted, and Id 42 is replaced by the
                /// newly generated local Id. No transaction is opened here; callers supply one when
                /// they need it.
                /// </summary>
                public static int GuardarContext(BDConfig bdCfg, Clases.Usuario Usuario, bool esSincronizacion = false)
                {
                    try
                    {
                        bool esInsert = true;
                        DAO.Tablas.SEFEL.Usuario usuario = new DAO.Tablas.SEFEL.Usuario();
                        if (Usuario.Id == 0 && esSincronizacion == false)
                        {
                            usuario.EstablecerValorCampo("Guid", Usuario.Guid);
                        }
                        else
                        {
                            if (esSincronizacion == false)
                            {
                                usuario = BDHelper.BuscarPorId(bdCfg, usuario, Usuario.Id);
                            }
                            else
                            {
                                // During synchronization the Guid is the shared key, so the local
                                // row is matched by it even when Usuario.Id is already set.
                                usuario = BDHelper.BuscarPorGuid(bdCfg, usuario, Usuario.Guid);
                            }
                            if (usuario != null)
                            {
                                esInsert = false;
                                // The stored Id is copied onto the domain object because a row
                                // matched by Guid may have a different Id from the incoming
                                // object.
                                Usuario.Id = usuario.ObtenerValorCampo<int>("Id");
                            }
                            else
                            {
                                // Nothing was found, so the code starts a fresh row; esInsert
                                // stays true and the flow ends in an insert.
                                usuario = new DAO.Tablas.SEFEL.Usuario();
                            }
                            usuario.EstablecerValorCampo("Guid", Usuario.Guid);
                        }

                        // Copies the matching fields from the domain object and overrides three
                        // columns. The status and user type enums are stored as bytes, and
                        // IdUsuarioServidor comes from the current session user, not from the
                        // object.
                        usuario = BDHelper.EstablecerValoresCampos(Usuario, usuario,
                            new TupleList<string, object>
                            {
                                { "IdEstatus", (byte)Usuario.Estatus },
                                { "IdTipoUsuario", (byte)Usuario.TipoUsuario }, 
                                { "IdUsuarioServidor", SesionManager.Usuario.IdUsuarioServidor }
                            });
                  

                        if (esInsert)
                        {
                            usuario = BDHelper.Insertar(bdCfg, usuario);
                        }
                        else
                        {
                            // Updates the row with no explicit field list or ignore list, flagging
                            // the primary key as auto-numbered.
                            BDHelper.Actualizar(bdCfg, usuario, camposActualizacion: null, camposIgnorados: null, pk_autonumerico: true);
                        }

                        // After an insert the returned row carries the generated Id; after an
                        // update it holds the Id read during the lookup.
                        Usuario.Id = usuario.ObtenerValorCampo<int>("Id");

                        return Usuario.Id;
                    }
                    catch (Exception ex)
                    {
                        log.Error("Error al tratar de guardar la Usuario", ex);
                        // The bare throw keeps the original stack trace after logging.
                        throw;
                    }
                }


                /// <summary>
                /// Checks credentials against the local user table, scoped to one server account;
                /// soloActivos and descartarEliminados pass straight to the compiled query.
                /// FirstOrDefault yields null when nothing matches, and that value is handed to
                /// ObtenerObjetoUsuario.
                /// </summary>
                public static Clases.Usuario BuscarPorNombreYContraseniaUsrServidor(int idUsuarioServidor, string nombre, string contrasenia, bool soloActivos = true, bool descartarEliminados = true)
                {
                    BDConfig bdCfg = ObtenerBDConfig();
                    var usuario = CompilacionConsultas.SEFEL.Usuario.BuscarPorNombreYContraseniaUsrServidor(bdCfg, nombre, contrasenia, idUsuarioServidor, soloActivos, descartarEliminados).FirstOrDefault();
                    return ObtenerObjetoUsuario(usuario);
                }

                /// <summary>
                /// Same pattern as the credentials lookup, keyed by Guid within one server account.
                /// </summary>
                public static Clases.Usuario BuscarPorGuid(int idUsuarioServidor, Guid guidUsuario)
                {
                    BDConfig bdCfg = ObtenerBDConfig();
                    var usuario = CompilacionConsultas.SEFEL.Usuario.BuscarPorGuid(bdCfg, idUsuarioServidor, guidUsuario).FirstOrDefault();
                    return ObtenerObjetoUsuario(usuario);
                }

 

            }

            public static class Ubicacion
            {

                /// <summary>
                /// The read and the mapping both run inside the scope from ObtenerTran. Complete is
                /// reached only if neither throws; otherwise disposing the scope abandons the
                /// transaction.
                /// </summary>
                public static Clases.Ubicacion BuscarPorId(int idUbicacion)
                {

                    using (TransactionScope tran = ObtenerTran())
                    {
                        BDConfig bdCfg = ObtenerBDConfig();
                        var ubicacion = CompilacionConsultas.SEFEL.Ubicacion.BuscarPorId(bdCfg, idUbicacion);
                        Clases.Ubicacion result = ObtenerObjetoUbicacion(ubicacion);
                        tran.Complete();
                        return result;
                    }
                }

                /// <summary>
                /// Soft delete: the row stays in place, Eliminado is set to 1 and
                /// FechaActualizacion is stamped with the current local time formatted by
                /// BDHelper.FechaSQL. Returns true whenever Ejecutar does not throw, including when
                /// no row has that Id.
                /// </summary>
                public static bool Eliminar(int idUbicacionEliminar)
                {
                    BDConfig bdCfg = ObtenerBDConfig();
                    var sql = $@" update Ubicacion set 
                                                            Eliminado = 1,
                                                            FechaActualizacion = {BDHelper.FechaSQL(DateTime.Now, true, false)}
                                                        where Id = {idUbicacionEliminar}
                                                    ";
                    BDHelper.Ejecutar(bdCfg, sql);
                    return true;
                }

                /// <summary>
                /// Wraps GuardarContext in a transaction scope, so the save commits only when
                /// Complete runs. On failure every address field is logged, with NULO marking null
                /// values, and then the exception is rethrown unchanged.
                /// </summary>
                public static int Guardar(Clases.Ubicacion Ubicacion, bool esSincronizacion = false)
                {
                    try
                    {
                        using (TransactionScope tran = ObtenerTran())
                        {

                            int Id = GuardarContext(ObtenerBDConfig(), Ubicacion, esSincronizacion);
                            tran.Complete();
                            return Id;
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error("Error al tratar de guardar el Ubicacion", ex);
                        log.Error("estos son los datos que se intentaron guardar de la ubicacion:");
                        log.Error($"calle: '{Ubicacion.Calle ?? "NULO"}'");
                        log.Error($"NoExterior: '{Ubicacion.NoExterior ?? "NULO"}'");
                        log.Error($"NoInterior: '{Ubicacion.NoInterior ?? "NULO"}'");
                        log.Error($"Colonia: '{Ubicacion.Colonia ?? "NULO"}'");
                        log.Error($"Localidad: '{Ubicacion.Localidad ?? "NULO"}'");
                        log.Error($"Referencia: '{Ubicacion.Referencia ?? "NULO"}'");
                        log.Error($"Municipio: '{Ubicacion.Municipio ?? "NULO"}'");
                        log.Error($"Estado: '{Ubicacion.Estado ?? "NULO"}'");
                        log.Error($"Pais: '{Ubicacion.Pais ?? "NULO"}'");
                        log.Error($"CodigoPostal: '{Ubicacion.CodigoPostal ?? "NULO"}'");


                        throw;
                    }
                }

                /// <summary>
                /// Uses the same insert-or-update decision as the user save. Id 0 outside
                /// synchronization inserts; otherwise the row is found by Id, or by Guid when
                /// synchronizing, and a miss falls back to an insert. Unlike Guardar, this method
                /// opens no transaction and writes no log.
                /// </summary>
                public static int GuardarContext(BDConfig bdCfg, Clases.Ubicacion Ubicacion, bool esSincronizacion = false)
                {
                    bool esInsert = true;
                    DAO.Tablas.SEFEL.Ubicacion Ubicaciondb = new DAO.Tablas.SEFEL.Ubicacion();
                    if (Ubicacion.Id == 0 && esSincronizacion == false)
                    {
                        Ubicaciondb.EstablecerValorCampo("Guid", Ubicacion.Guid);
                    }
                    else
                    {
                        if (esSincronizacion == false)
                        {
                            Ubicaciondb = BDHelper.BuscarPorId(bdCfg, Ubicaciondb, Ubicacion.Id);
                        }
                        else
                        {
                            Ubicaciondb = BDHelper.BuscarPorGuid(bdCfg, Ubicaciondb, Ubicacion.Guid);
                        }
                        if (Ubicaciondb != null)
                        {
                            esInsert = false;
                            Ubicacion.Id = Ubicaciondb.ObtenerValorCampo<int>("Id");
                        }
                        else
                        {
                            Ubicaciondb = new DAO.Tablas.SEFEL.Ubicacion();
                        }

                        Ubicaciondb.EstablecerValorCampo("Guid", Ubicacion.Guid);
                    }

                    // The row written below is built by ObtenerObjetoUbicacionBD from the domain
                    // object's own values.
                    Ubicaciondb = ObtenerObjetoUbicacionBD(Ubicacion);


                    if (esInsert)
                    {
                        Ubicaciondb = BDHelper.Insertar(bdCfg, Ubicaciondb);
                    }
                    else
                    {
                        BDHelper.Actualizar(bdCfg, Ubicaciondb, camposActualizacion: null, camposIgnorados: null, pk_autonumerico: true);
                    }

                    // Reads back the Id of the written row and stores it on the domain object so
                    // the caller gets it as the return value.
                    Ubicacion.Id = Ubicaciondb.ObtenerValorCampo<int>("Id");

                    return Ubicacion.Id;
                }

                /// <summary>
                /// Builds a table row from the domain object, storing Estatus as a byte in
                /// IdEstatus and stamping IdUsuarioServidor from the session user.
                /// </summary>
                public static DAO.Tablas.SEFEL.Ubicacion ObtenerObjetoUbicacionBD(Clases.Ubicacion ubicacion)
                {
                    return BDHelper.EstablecerValoresCampos(ubicacion, new DAO.Tablas.SEFEL.Ubicacion(), new TupleList<string, object> {
                        { "IdEstatus", (byte)ubicacion.Estatus },
                        { "IdUsuarioServidor", SesionManager.Usuario.IdUsuarioServidor }
                    });
                }

                /// <summary>
                /// Reverse of ObtenerObjetoUbicacionBD: a null row gives null. Otherwise the fields
                /// are mapped by BDHelper.Mapear and Estatus is rebuilt from the IdEstatus byte.
                /// </summary>
                public static Clases.Ubicacion ObtenerObjetoUbicacion(DAO.Tablas.SEFEL.Ubicacion ubicacion)
                {
                    if (ubicacion != null)
                    {

                        var obj = BDHelper.Mapear<Clases.Ubicacion>(ubicacion, new TupleList<string, Func<string, object>>
                            {
                                { "Estatus", p => (Estatus)ubicacion.ObtenerValorCampo<byte>("IdEstatus") }
                            });
                        return obj;
                    }
                    return null;
                }
            }
        }

        public static partial class SEFELServidor
        {

            /// <summary>
            /// Static flag shared across the process; nothing in this file reads or sets it.
            /// </summary>
            public static bool ConexionExitosa { get; set; }

            public static void LimpiarBDAsync()
            {
                var bdConfig = BDManager.ObtenerBDConfigServidor();
            }



            public static partial class UsuarioServidor
            {

                /// <summary>
                /// A null id returns null without touching the server database; otherwise a
                /// compiled query loads the row and ObtenerObjetoUsuario maps it.
                /// </summary>
                public static RalnoNex.Clases.Servidor.UsuarioServidor BuscarPorId(int? idUsuario)
                {
                    if(idUsuario != null)
                    {
                        BDConfig bdCfg = ObtenerBDConfigServidor();
                        var usuario = CompilacionConsultas.SEFELServidor.UsuarioServidor.BuscarPorId(bdCfg, idUsuario.Value);
                        return ObtenerObjetoUsuario(usuario);
                    }
                    return null;
                }

                /// <summary>
                /// The Simple lookups skip the compiled query and the mapper and read a fixed
                /// column list through BuscarPorCondicionSimple. Here the id becomes the predicate
                /// usr.id = N.
                /// </summary>
                public static RalnoNex.Clases.Servidor.UsuarioServidor BuscarPorIdSimple(int? idUsuario)
                {
                    if (idUsuario != null)
                    {
                       
                        return BuscarPorCondicionSimple($" usr.id = {idUsuario.Value} ");
                    }
                    return null;
                }
                public static RalnoNex.Clases.Servidor.UsuarioServidor BuscarPorGuidSimple(Guid? guidUsuario)
                {
                    if (guidUsuario != null)
                    {

                        // The Guid is written in its default hyphenated text form inside single
                        // quotes, so SQL Server compares it against the guid column as a string
                        // literal.
                        return BuscarPorCondicionSimple($" usr.[guid] = '{guidUsuario.Value}' ");
                    }
                    return null;
                }

                /// <summary>
                /// The condicion argument is pasted after where as raw SQL, so it must be a
                /// complete predicate and may use the usr and cnx aliases. Only the first row is
                /// read, and null is returned when none match. There is no Eliminado filter here,
                /// so deleted accounts can be returned.
                /// </summary>
                public static RalnoNex.Clases.Servidor.UsuarioServidor BuscarPorCondicionSimple(string condicion)
                {
                    BDConfig bdConfig = ObtenerBDConfigServidor();

                    // The left join keeps users that have no connection string row, and ISNULL
                    // turns their missing ConnectionString into an empty string. The NOLOCK hints
                    // read without shared locks, so the result may reflect uncommitted changes.
                    DataTable dt = ScriptServidorManager.Consultar($@"
                        select top 1
	                        usr.Id, [Guid], Nombre,Correo, IdTipoUsuario,RFC,EsSEFELite,EsSoloMovil,EsSEFELPOS,EsSEFELREST,EsDentePRO,EsSEFELEDR,EsSEFELClub ,
	                    IdEstatus,ISNULL(cnx.ConnectionString,'') as ConnectionString,PropiedadesJson ,fechaActualizacion
                            from UsuarioServidor (nolock)  usr
                        left join UsuarioServidorConnectionString (nolock) cnx on usr.Id = cnx.IdUsuarioServidor
                        where {condicion}"
                    , bdConfig);

                    if (dt.Rows.Count > 0)
                    {
                        // Each product flag is true only when its column converts to exactly 1: a
                        // stored 1 gives true, while 0 or 2 give false. EsRENDALORClub is filled
                        // from the EsSEFELClub column, and IdEstatus is cast straight to Estatus.
                        return new RalnoNex.Clases.Servidor.UsuarioServidor
                        {
                            Id = Convert.ToInt32(dt.Rows[0]["Id"]),
                            Guid = Guid.Parse(dt.Rows[0]["Guid"].ToString()),
                            Nombre = dt.Rows[0]["Nombre"].ToString(),
                            Correo = dt.Rows[0]["Correo"].ToString(),
                            EsSEFELite = Convert.ToInt32(dt.Rows[0]["EsSEFELite"]) == 1,
                            EsSoloMovil = Convert.ToInt32(dt.Rows[0]["EsSoloMovil"]) == 1,
                            EsSEFELPOS = Convert.ToInt32(dt.Rows[0]["EsSEFELPOS"]) == 1,
                            EsSEFELREST = Convert.ToInt32(dt.Rows[0]["EsSEFELREST"]) == 1,
                            EsDentePRO = Convert.ToInt32(dt.Rows[0]["EsDentePRO"]) == 1,
                            EsSEFELEDR = Convert.ToInt32(dt.Rows[0]["EsSEFELEDR"]) == 1,
                            EsRENDALORClub = Convert.ToInt32(dt.Rows[0]["EsSEFELClub"]) == 1,
                            Estatus = (Estatus)Convert.ToInt32(dt.Rows[0]["IdEstatus"]),
                            CadenaConexion = dt.Rows[0]["ConnectionString"].ToString(),
                            PropiedadesJsonStr = dt.Rows[0]["PropiedadesJson"].ToString(),
                            FechaActualizacion = Convert.ToDateTime(dt.Rows[0]["FechaActualizacion"])
                        };
                    }
                    return null;

                }

                public static RalnoNex.Clases.Servidor.UsuarioServidor BuscarPorGuidDatosIndispensables(Guid guidUsuario)
                {

                    // The Guid becomes a quoted predicate on usr.[guid], as in the Simple lookup.
                    return BuscarPorCondicionDatosIndispensables($" usr.[guid] = '{guidUsuario}' ");
                }

                /// <summary>
                /// Loads the fields needed to open the account: the connection string, product
                /// flags, JSON properties and parent account. A row with a null
                /// IdUsuarioServidorPadre yields 0.
                /// </summary>
                public static RalnoNex.Clases.Servidor.UsuarioServidor BuscarPorCondicionDatosIndispensables(string condicion)
                {
                    BDConfig bdConfig = ObtenerBDConfigServidor();

                    // Same join, ISNULL default and NOLOCK reads as BuscarPorCondicionSimple, but
                    // without Correo or FechaActualizacion and with IdUsuarioServidorPadre added.
                    DataTable dt = ScriptServidorManager.Consultar($@"
                        select top 1
	                        usr.Id, [Guid], Nombre, IdTipoUsuario, IdEstatus,ISNULL(cnx.ConnectionString,'') as ConnectionString,PropiedadesJson,
                            EsSEFELite,EsSoloMovil,EsSEFELPOS,EsSEFELREST,EsDentePRO,EsSEFELEDR,EsSEFELClub , IdUsuarioServidorPadre
                            from UsuarioServidor (nolock)  usr
                        left join UsuarioServidorConnectionString (nolock) cnx on usr.Id = cnx.IdUsuarioServidor
                        where {condicion}"
                    , bdConfig);

                    if (dt.Rows.Count > 0)
                    {
                        return new RalnoNex.Clases.Servidor.UsuarioServidor
                        {
                            Id = Convert.ToInt32(dt.Rows[0]["Id"]),
                            Guid = Guid.Parse(dt.Rows[0]["Guid"].ToString()),
                            Nombre = dt.Rows[0]["Nombre"].ToString(),
                            EsSEFELite = Convert.ToInt32(dt.Rows[0]["EsSEFELite"]) == 1,
                            EsSoloMovil = Convert.ToInt32(dt.Rows[0]["EsSoloMovil"]) == 1,
                            EsSEFELPOS = Convert.ToInt32(dt.Rows[0]["EsSEFELPOS"]) == 1,
                            EsSEFELREST = Convert.ToInt32(dt.Rows[0]["EsSEFELREST"]) == 1,
                            EsDentePRO = Convert.ToInt32(dt.Rows[0]["EsDentePRO"]) == 1,
                            EsSEFELEDR = Convert.ToInt32(dt.Rows[0]["EsSEFELEDR"]) == 1,
                            EsRENDALORClub = Convert.ToInt32(dt.Rows[0]["EsSEFELClub"]) == 1,
                            Estatus = (Estatus)Convert.ToInt32(dt.Rows[0]["IdEstatus"]),
                            CadenaConexion = dt.Rows[0]["ConnectionString"].ToString(),
                            PropiedadesJsonStr = dt.Rows[0]["PropiedadesJson"].ToString(),
                            IdUsuarioServidorPadre = dt.Rows[0]["IdUsuarioServidorPadre"] == DBNull.Value ? 0 : Convert.ToInt32(dt.Rows[0]["IdUsuarioServidorPadre"])
                        };
                    }
                    return null;

                }

                /// <summary>
                /// Starts from a query that already filters Eliminado = 0 and appends condicion
                /// after an and, so condicion must be a bare predicate. A null or empty condicion
                /// leaves only the Eliminado filter. The select uses top 1, so the returned list
                /// holds at most one user.
                /// </summary>
                public static List<Clases.Servidor.UsuarioServidor> ObtenerListaSimpleBasico(string condicion)
                {
                    BDConfig bdConfig = ObtenerBDConfigServidor();
                    List<Clases.Servidor.UsuarioServidor> lista = new List<RalnoNex.Clases.Servidor.UsuarioServidor>();
                    var sql = $@"
                        select top 1
	                        usr.Id, [Guid], Nombre,   IdEstatus,ISNULL(cnx.ConnectionString,'') as ConnectionString 
                            from UsuarioServidor (nolock)  usr
                        left join UsuarioServidorConnectionString (nolock) cnx on usr.Id = cnx.IdUsuarioServidor
                        where  Eliminado = 0 ";

                    if (!string.IsNullOrEmpty(condicion))
                    {
                        sql += "and " + condicion;
                    }
                    DataTable dt = ScriptServidorManager.Consultar(sql
                    , bdConfig);

                    if (dt.Rows.Count > 0)
                    {
                        foreach (DataRow item in dt.Rows)
                        {
                            // Only Id, Guid, Nombre, Estatus and CadenaConexion are filled; every
                            // other property is left as the class initializes it.
                            lista.Add(new RalnoNex.Clases.Servidor.UsuarioServidor
                            {
                                Id = Convert.ToInt32(dt.Rows[0]["Id"]),
                                Guid = Guid.Parse(dt.Rows[0]["Guid"].ToString()),
                                Nombre = dt.Rows[0]["Nombre"].ToString(),
                                Estatus = (Estatus)Convert.ToInt32(dt.Rows[0]["IdEstatus"]),
                                CadenaConexion = dt.Rows[0]["ConnectionString"].ToString()
                            });
                        }
                       
                    }
                    return lista;
                }


                /// <summary>
                /// Returns the first listed user or null. Because the list query filters Eliminado
                /// = 0, a deleted account is never returned here, unlike the Simple and
                /// DatosIndispensables lookups.
                /// </summary>
                public static Clases.Servidor.UsuarioServidor BuscarSimpleBasico(Guid guidUsuarioServidor)
                {
                    var lista = ObtenerListaSimpleBasico($" usr.Guid = '{guidUsuarioServidor}' ");
                    if (lista.Count > 0)
                    {
                        return lista.First();
                    }

                    return null;

                }

                public static Clases.Servidor.UsuarioServidor BuscarSimpleBasico(int idUsuarioServidor)
                {
                    // Integer counterpart of the Guid overload, filtering on usr.id.
                    var lista = ObtenerListaSimpleBasico($" usr.id = {idUsuarioServidor} ");
                    if (lista.Count > 0)
                    {
                        return lista.First();
                    }
                    return null;

                }

                public static RalnoNex.Clases.Servidor.UsuarioServidor BuscarPorGuid(Guid guidUsuario)
                {
                    // Guid.Empty returns null immediately, without running a query.
                    if (guidUsuario != Guid.Empty)
                    {
                        BDConfig bdCfg = ObtenerBDConfigServidor();
                        var usuario = CompilacionConsultas.SEFELServidor.UsuarioServidor.BuscarPorGuid(bdCfg, guidUsuario);
                        return ObtenerObjetoUsuario(usuario);
                    }
                    return null;
                }

 

                /// <summary>
                /// Properties are deserialized only when the JSON text is non-empty. Otherwise
                /// PropiedadesJson stays null while the raw string is still mapped. The type and
                /// app id codes (int columns) and the status (byte) are cast to their enums; Usuario
                /// takes the NombreUsuario column.
                /// </summary>
                public static RalnoNex.Clases.Servidor.UsuarioServidor ObtenerObjetoUsuario(DAO.Tablas.RENDALORServidor.UsuarioServidor Usuario)
                {
                    if (Usuario != null)
                    {
                        // The raw JSON text is read once and reused for both deserialization and
                        // the PropiedadesJsonStr mapping.
                        string propiedadesJsonStr = Usuario.ObtenerValorCampo<string>("PropiedadesJson");
                        PropiedadesJsonUsuarioServidor propiedadesJson = null;
                        if (!string.IsNullOrEmpty(propiedadesJsonStr))
                        {
                            // Newtonsoft throws on malformed JSON, so a bad PropiedadesJson value
                            // makes the whole mapping fail with that exception.
                            propiedadesJson = Newtonsoft.Json.JsonConvert.DeserializeObject<PropiedadesJsonUsuarioServidor>(propiedadesJsonStr);
                        }

                        // Each entry overrides one target property with a value computed from the
                        // row. IdentificadorApp reads the int column and wraps it as a nullable
                        // enum, and EsRENDALORClub is read as a bool from the EsSEFELClub column.
                        var obj = BDHelper.Mapear<RalnoNex.Clases.Servidor.UsuarioServidor>(Usuario, new TupleList<string, Func<string, object>>
                            {
                                { "Usuario", p => Usuario.ObtenerValorCampo<string>("NombreUsuario") },
                                { "TipoUsuario", p => (Enums.TipoUsuario)Usuario.ObtenerValorCampo<int>("IdTipoUsuario") },
                                { "PropiedadesJsonStr", p => propiedadesJsonStr },
                                { "PropiedadesJson", p => propiedadesJson },
                                { "Estatus", p => (Estatus)Usuario.ObtenerValorCampo<byte>("IdEstatus") },
                                { "IdentificadorApp", p => (IdentificadorApp?) Usuario.ObtenerValorCampo<int>("IdIdentificadorApp") },
                                { "EsRENDALORClub", p => Usuario.ObtenerValorCampo<bool>("EsSEFELClub") }
                                
                            });
                        return obj;
                    }
                    return null;
                }

                /// <summary>
                /// A null filtro is passed as an empty string, and idUsuarioServidorPadre and
                /// condicionesExtra go to the compiled query unchanged. The result is materialized
                /// with ToList inside the try, so any error raised while enumerating is also logged
                /// before being rethrown.
                /// </summary>
                public static List<RalnoNex.Clases.Servidor.UsuarioServidor> ObtenerLista(bool soloActivos = true, bool descartarEliminados = true, string filtro = null, int idUsuarioServidorPadre = 0, string condicionesExtra = null)
                {
                    List<RalnoNex.Clases.Servidor.UsuarioServidor> listaResult = new List<RalnoNex.Clases.Servidor.UsuarioServidor>();

                    try
                    {
                        BDConfig bdCfg = ObtenerBDConfigServidor();
                        var lista = CompilacionConsultas.SEFELServidor.UsuarioServidor.ObtenerLista(bdCfg, soloActivos, descartarEliminados, filtro ?? "", idUsuarioServidorPadre, condicionesExtra);

                        return lista.ToList();
                    }
                    catch (Exception ex)
                    {
                        log.Error("error en ObtenerLista de usuario servidor", ex);
                        throw;
                    }
                }



                /// <summary>
                /// Each tuple holds, in order: the server user id, the service type cast from
                /// idTipoServicioSefel, the plugin id and the unit price. The SQL text comes from
                /// QuerysServidor for the given user, and an empty result yields an empty list.
                /// </summary>
                private static List<Tuple<int, TipoServicioRENDALOR, int, decimal?>> ObtenerListaPreciosEspecificos(int idUsuarioServidor)
                {
                    List<Tuple<int, TipoServicioRENDALOR, int, decimal?>> lista = new List<Tuple<int, TipoServicioRENDALOR, int, decimal?>>();

                    BDConfig bdCfg = ObtenerBDConfigServidor();
                    DataTable dt = ScriptServidorManager.Consultar(QuerysServidor.UsuarioServidor.ObtenerListaPreciosEspecificos(idUsuarioServidor), bdCfg);

                    if (dt.Rows.Count > 0)
                    {
                        foreach (DataRow item in dt.Rows)
                        {
                            lista.Add(new Tuple<int, TipoServicioRENDALOR, int, decimal?>(Convert.ToInt32(item["IdUsuarioServidor"]), (TipoServicioRENDALOR)Convert.ToInt32(item["idTipoServicioSefel"]), Convert.ToInt32(item["idplugin"]), Convert.ToDecimal(item["PrecioUnitario"])));
                        }
                    }

                    return lista;
                }

                /// <summary>
                /// Hard delete of a server account. Rows in the configuration, timbre consumption,
                /// timbre registration, timbre, modules, connection string and activation tables
                /// that reference the user are deleted before the UsuarioServidor row, all inside
                /// one begin tran and commit tran batch. Returns true whenever Ejecutar does not
                /// throw.
                /// </summary>
                public static bool Eliminar(int idUsuarioEliminar)
                {
                    BDConfig bdCfg = ObtenerBDConfigServidor();
                    var sql = $@"
                                    begin tran
                                        delete from UsuarioServidorConfiguracion where idUsuarioServidor={idUsuarioEliminar};
                                        delete from [dbo].[UsuarioServidorTimbreConsumo] where idUsuario={idUsuarioEliminar};
                                        delete from [dbo].[UsuarioServidorTimbreRegistro] where idUsuario={idUsuarioEliminar};
                                        delete from [dbo].[UsuarioServidorTimbre] where idUsuario={idUsuarioEliminar};
                                        delete from [dbo].[UsuarioServidorModulos] where idUsuarioservidor={idUsuarioEliminar};
                                        delete from [dbo].[UsuarioServidorConnectionString] where idUsuarioservidor={idUsuarioEliminar};
                                        delete from [dbo].[UsuarioServidorActivacion] where idUsuarioservidor={idUsuarioEliminar};
                                        delete from [dbo].[UsuarioServidor] where id={idUsuarioEliminar};
                                    commit tran
                                    ";
                    BDHelper.Ejecutar(bdCfg, sql);
                    return true;
                }
            }
        }
    }
}
