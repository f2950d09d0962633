/*
 * Provides the data-access helpers for four SEFEL record kinds: TimbreFiscalDigital, Concepto,
 * Item and Usuario. The Obtener…/BuscarPor… methods turn table rows into domain objects through
 * BDHelper.Mapear, with extra converters that turn stored byte ids into enums and JSON text into
 * JObject values. Each Guardar method decides between insert and update, by Id normally or by Guid
 * during synchronization, and stamps the row with the session user's IdUsuarioServidor.
 * Concepto.Guardar and the Item tax helper then rewrite the related tax-rate rows. Each Eliminar
 * method marks a row as Eliminado instead of removing it. All methods read the connection settings
 * from BDManager.ObtenerBDConfig, and all writes depend on SesionManager.Usuario being set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Json;
using System.Transactions;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.NetworkInformation;
using System.Globalization;
using System.Linq.Expressions;
using VELDEVAN.Base;
using System.Data.SqlClient;
using System.Security.Cryptography.X509Certificates;
using RalnoNex.Clases.Sistema;
using RalnoNex.Clases;
using RalnoNex.Enums;
using RalnoNex.DAO.Tablas.SEFEL;
using RalnoNex.Clases.POCOS;
using System.Numerics;
using System.Net.Mail;

namespace RalnoNex.DAO
{
    public static partial class BDManager
    {
        public static partial class SEFEL
        {
            public static class TimbreFiscalDigital
            {
                /// <summary>
                /// Returns null without querying when the id is null. Otherwise it hands the query
                /// result to ObtenerObjetoTimbreFiscalDigital, which also returns null for a null
                /// row.
                /// </summary>
                public static TimbreFiscalDigitalObj BuscarPorId(int? idTimbreFiscalDigital)
                {
                    if (idTimbreFiscalDigital != null)
                    {
                        return ObtenerObjetoTimbreFiscalDigital(CompilacionConsultas.SEFEL.TimbreFiscalDigital.BuscarPorId(BDManager.ObtenerBDConfig(), idTimbreFiscalDigital.Value));
                    }

                    return null;
                }

                /// <summary>
                /// Maps a table row onto TimbreFiscalDigitalObj. The PAC and Estatus properties are
                /// filled by casting the stored IdPAC and IdEstatus bytes to their enums. A null
                /// row gives null.
                /// </summary>
                public static TimbreFiscalDigitalObj ObtenerObjetoTimbreFiscalDigital(DAO.Tablas.SEFEL.TimbreFiscalDigital timbreFiscalDigital)
                {
                    if (timbreFiscalDigital != null)
                    {
                        // The lambdas ignore their string argument and read the row captured in
                        // the closure. A byte with no named enum member still casts without error.
                        var camposExtendidos = new TupleList<string, Func<string, object>>()
                        {
                            {"PAC", c=>(RalnoNex.Enums.PAC)timbreFiscalDigital.ObtenerValorCampo<byte>("IdPAC")},
                            {"Estatus", c=>(RalnoNex.Enums.Estatus)timbreFiscalDigital.ObtenerValorCampo<byte>("IdEstatus")},
                        };
                        return VELDEVAN.Base.BDHelper.Mapear<TimbreFiscalDigitalObj>(timbreFiscalDigital, camposExtendidos);
                    }

                    return null;
                }

                /// <summary>
                /// Inserts or updates one record and returns its Id, which is also written back
                /// onto the passed object. Outside synchronization, Id 0 always means insert. Any
                /// other case does a lookup: a miss inserts and a hit updates. Example: during
                /// sync, with Id 42 and a Guid not yet stored, the method inserts a row, and the
                /// object's Id becomes the inserted row's Id, not 42.
                /// </summary>
                public static int Guardar(TimbreFiscalDigitalObj TimbreFiscalDigital, bool esSincronizacion = false)
                {
                    try
                    {
                        // Complete is called only after the write succeeds. An exception therefore
                        // leaves this scope to be disposed without completion.
                        using (var scope = BDManager.ObtenerTran(IsolationLevel.ReadUncommitted))
                        {
                            var bdConfig = BDManager.ObtenerBDConfig();
                            var isNew = true;
                            var timbreFiscalDigital = new DAO.Tablas.SEFEL.TimbreFiscalDigital();
                            if (TimbreFiscalDigital.Id == 0 && !esSincronizacion) //Nuevo
                                timbreFiscalDigital.EstablecerValorCampo("Guid", TimbreFiscalDigital.Guid);
                            else
                            {
                                // During synchronization the record is looked up by Guid, as in
                                // Concepto.Guardar; otherwise it is looked up by Id.
                                if (!esSincronizacion)
                                    timbreFiscalDigital = CompilacionConsultas.SEFEL.TimbreFiscalDigital.BuscarPorId(bdConfig, TimbreFiscalDigital.Id);
                                else
                                    timbreFiscalDigital = VELDEVAN.Base.BDHelper.BuscarPorGuid(bdConfig, timbreFiscalDigital, TimbreFiscalDigital.Guid);
                                // A lookup miss falls back to a fresh row, so the save becomes an
                                // insert even when the caller supplied a non-zero Id.
                                if (timbreFiscalDigital == null) //Nuevo
                                    timbreFiscalDigital = new DAO.Tablas.SEFEL.TimbreFiscalDigital();
                                else
                                {
                                    isNew = false;
                                    // Copying the stored Id back matters on the Guid path, where
                                    // the incoming object may carry a different or zero Id.
                                    TimbreFiscalDigital.Id = timbreFiscalDigital.ObtenerValorCampo<int>("Id");
                                }
                                // The Guid is set again because a row created after a miss starts
                                // empty. For a found row this writes the caller's Guid.
                                timbreFiscalDigital.EstablecerValorCampo("Guid", TimbreFiscalDigital.Guid);
                            }

                            // Copies the object's matching properties onto the row, then applies
                            // the listed overrides. The enums are stored as byte values, and
                            // IdUsuarioServidor comes from the session user, so
                            // SesionManager.Usuario must be set before saving.
                            VELDEVAN.Base.BDHelper.EstablecerValoresCampos(TimbreFiscalDigital, timbreFiscalDigital, new TupleList<string, object>
                            {
                                { "IdPAC", (byte)TimbreFiscalDigital.PAC},
                                { "IdEstatus", (byte)TimbreFiscalDigital.Estatus},
                                { "IdUsuarioServidor", RalnoNex.Clases.Sistema.SesionManager.Usuario.IdUsuarioServidor}
                            });

                            // Insertar's returned row replaces the local one, and the Id read
                            // below comes from it. An update keeps the looked-up row, which
                            // already holds its Id.
                            if (isNew)
                                timbreFiscalDigital = VELDEVAN.Base.BDHelper.Insertar(bdConfig, timbreFiscalDigital);
                            else
                                VELDEVAN.Base.BDHelper.Actualizar(bdConfig, timbreFiscalDigital);

                            TimbreFiscalDigital.Id = timbreFiscalDigital.ObtenerValorCampo<int>("Id");
                            scope.Complete();
                            return TimbreFiscalDigital.Id;
                        }
                    }
                    catch (Exception ex)
                    {
                        // The bare throw rethrows the original exception with its stack trace
                        // after it is logged.
                        BDManager.log.Error("Error al tratar de guardar la TimbreFiscalDigital", ex);
                        throw;
                    }
                }

                /// <summary>
                /// Finds a comprobante's timbre indirectly. It first checks that the comprobante
                /// exists, then walks its complements and loads each one's items. It picks the
                /// first item whose TipoItem equals the full type name of TimbreFiscalDigitalObj
                /// and loads the timbre whose id is that item's IdItem. It returns null when the
                /// comprobante is missing or no complement holds such an item.
                /// </summary>
                public static TimbreFiscalDigitalObj BuscarPorIdComprobante(int idComprobante)
                {
                    using (var scope = BDManager.ObtenerTran(IsolationLevel.ReadUncommitted))
                    {
                        var bdConfig = BDManager.ObtenerBDConfig();
                        if (CompilacionConsultas.SEFEL.Comprobante.Existe(bdConfig, idComprobante))
                        {
                            var camposComprobanteComplemento = CompilacionConsultas.SEFEL.Complemento.BuscarPorIdComprobante(bdConfig, idComprobante);
                            foreach (var campoTCComplemento in camposComprobanteComplemento)
                            {
                                if (campoTCComplemento != null)
                                {
                                    var camposTCComplementoItems = CompilacionConsultas.SEFEL.Complemento.ObtenerListaComplementoItemsPorId(bdConfig, campoTCComplemento.Id);
                                    if (camposTCComplementoItems != null)
                                    {
                                        // Matching is by the stored type-name string. Renaming or
                                        // moving the TimbreFiscalDigitalObj class changes the name
                                        // searched for.
                                        var camposTCComplementoItem = camposTCComplementoItems.Where(item => item.TipoItem.Equals(typeof(Clases.TimbreFiscalDigitalObj).FullName)).FirstOrDefault();
                                        if (camposTCComplementoItem != null)
                                        {
                                            var TimbreFiscalDigital = ObtenerObjetoTimbreFiscalDigital(CompilacionConsultas.SEFEL.TimbreFiscalDigital.BuscarPorId(bdConfig, camposTCComplementoItem.IdItem));
                                            // The method returns from inside the loop, so
                                            // complements after the first match are not examined.
                                            scope.Complete();
                                            return TimbreFiscalDigital;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    return null;
                }
            }

            public static class Concepto
            {

                /// <summary>
                /// Maps a row with defaults. An empty ClaveUnidad becomes "H87" and an empty
                /// ClaveProdServ becomes "01010101". An empty JPropiedadesComplemento becomes null,
                /// and an empty PropiedadesJson becomes a new empty JObject. Non-empty JSON text
                /// goes through JObject.Parse, which throws on malformed text or on a JSON array.
                /// </summary>
                public static RalnoNex.Clases.Concepto ObtenerObjetoConcepto(DAO.Tablas.SEFEL.Concepto concepto)
                {

                    if (concepto != null)
                    {
                        // The values are read into locals first, and the converter lambdas capture
                        // them.
                        var jPropiedadesComplemento = concepto.ObtenerValorCampo<string>("JPropiedadesComplemento");
                        var claveUnidad = concepto.ObtenerValorCampo<string>("ClaveUnidad");
                        var claveProdServ = concepto.ObtenerValorCampo<string>("ClaveProdServ");
                        var propiedadesJson = concepto.ObtenerValorCampo<string>("PropiedadesJson");
                        var camposExtendidos = new TupleList<string, Func<string, object>>()
                        {
                            {"Estatus", c=>(RalnoNex.Enums.Estatus)concepto.ObtenerValorCampo<byte>("IdEstatus")},
                            {"ClaveUnidad", c=>!string.IsNullOrEmpty(claveUnidad)? claveUnidad : "H87"},
                            {"ClaveProdServ", c=> !string.IsNullOrEmpty(claveProdServ)? claveProdServ : "01010101"},
                            {"JPropiedadesComplemento", c=> string.IsNullOrEmpty(jPropiedadesComplemento)? null :  JObject.Parse(jPropiedadesComplemento)},
                            {"PropiedadesJson", c=> !string.IsNullOrEmpty(propiedadesJson) ? JObject.Parse(propiedadesJson) : new JObject()},
                        };

                        return VELDEVAN.Base.BDHelper.Mapear<RalnoNex.Clases.Concepto>(concepto, camposExtendidos);
                    }

                    return null;
                }

                /// <summary>
                /// Reads the concept's tax-rate relation rows as pairs of tax type and rate. The
                /// stored byte is widened to int before the enum cast. Example: IdTipoImpuesto 2
                /// with Tasa 0.16 becomes (TipoImpuesto)2 paired with 0.16m. No matching rows gives
                /// an empty list.
                /// </summary>
                private static List<KeyValuePair<TipoImpuesto, decimal>> ObtenerTasasImpuestoPorIdConcepto(int idConcepto)
                {
                    var impuestos = new List<KeyValuePair<TipoImpuesto, decimal>>();
                    using (var scope = BDManager.ObtenerTran(IsolationLevel.ReadUncommitted))
                    {
                        foreach (var campoRelacion in CompilacionConsultas.SEFEL.Concepto.ObtenerListaTasaImpuestosPorIdConcepto(BDManager.ObtenerBDConfig(), idConcepto).ToList())
                            impuestos.Add(new KeyValuePair<TipoImpuesto, decimal>((TipoImpuesto)(int)campoRelacion.ObtenerValorCampo<byte>("IdTipoImpuesto"), campoRelacion.ObtenerValorCampo<decimal>("Tasa")));

                        scope.Complete();
                    }

                    return impuestos;
                }

                /// <summary>
                /// Soft delete: builds a row holding only the Id and updates just Eliminado to true
                /// and FechaActualizacion to the session's current date. It returns Actualizar's
                /// result.
                /// </summary>
                public static bool Eliminar(int idConceptoEliminar)
                {
                    var bdConfig = BDManager.ObtenerBDConfig();
                    var concepto = new Tablas.SEFEL.Concepto(true);
                    concepto.EstablecerValorCampo<int>("Id", idConceptoEliminar);
                    return VELDEVAN.Base.BDHelper.Actualizar(bdConfig, concepto, new List<Campo>() {
                {new Campo<bool>("Eliminado"){Valor = true} },
                {new Campo<DateTime>("FechaActualizacion"){Valor = SesionManager.FechaActual} }
            }, where: null, excluirCamposDesconocidos: false);
                }

                /// <summary>
                /// Uses the same insert-or-update selection as TimbreFiscalDigital.Guardar, then
                /// saves the tax rates inside the same scope.
                /// </summary>
                public static int Guardar(RalnoNex.Clases.Concepto Concepto, bool esSincronizacion = false)
                {
                    try
                    {
                        using (var scope = BDManager.ObtenerTran(IsolationLevel.ReadUncommitted))
                        {
                            var bdConfig = BDManager.ObtenerBDConfig();
                            var isNew = true;
                            var concepto = new DAO.Tablas.SEFEL.Concepto();
                            if (Concepto.Id == 0 && !esSincronizacion) //Nuevo
                                concepto.EstablecerValorCampo("Guid", Concepto.Guid);
                            else
                            {
                                // Outside synchronization the lookup is by Id; during sync it is
                                // by Guid, with the fresh row passed as the table template.
                                if (!esSincronizacion)
                                    concepto = VELDEVAN.Base.BDHelper.BuscarPorId(bdConfig, concepto, Concepto.Id);
                                else
                                    concepto = VELDEVAN.Base.BDHelper.BuscarPorGuid(bdConfig, concepto, Concepto.Guid);
                                if (concepto == null) //Nuevo
                                    concepto = new DAO.Tablas.SEFEL.Concepto();
                                else
                                {
                                    isNew = false;
                                    Concepto.Id = concepto.ObtenerValorCampo<int>("Id");
                                }
                                concepto.EstablecerValorCampo("Guid", Concepto.Guid);
                            }

                            // These overrides mirror the defaults in ObtenerObjetoConcepto. A null
                            // JPropiedadesComplemento is stored as an empty string, which reads
                            // back as null. A null PropiedadesJson is stored as "{}", which reads
                            // back as an empty JObject.
                            VELDEVAN.Base.BDHelper.EstablecerValoresCampos(Concepto, concepto, new TupleList<string, object>
                            {
                                { "IdEstatus", (byte)Concepto.Estatus},
                                { "ClaveProdServ", !string.IsNullOrEmpty(Concepto.ClaveProdServ) ? Concepto.ClaveProdServ : "01010101" },
                                { "JPropiedadesComplemento", Concepto.JPropiedadesComplemento != null ? (Concepto.JPropiedadesComplemento).ToString() : string.Empty},
                                { "PropiedadesJson", Concepto.PropiedadesJson != null ? (Concepto.PropiedadesJson).ToString() : "{}"},
                                { "IdUsuarioServidor", RalnoNex.Clases.Sistema.SesionManager.Usuario.IdUsuarioServidor}
                            });

                            if (isNew)
                                concepto = VELDEVAN.Base.BDHelper.Insertar(bdConfig, concepto);
                            else
                                VELDEVAN.Base.BDHelper.Actualizar(bdConfig, concepto);

                            Concepto.Id = concepto.ObtenerValorCampo<int>("Id");

                            // Tax rows are rewritten only when the list is non-empty, so an empty
                            // list leaves the existing ConceptoTasaImpuesto rows untouched. A
                            // false result is turned into an exception so the scope is not
                            // completed and the error is logged and rethrown.
                            if (Concepto.TasasImpuesto.Count > 0)
                                if (!GuardarImpuestosConcepto(Concepto.Id, Concepto.TasasImpuesto))
                                    throw new Exception($"Ocurrió un problema al tratar de guardar los impuestos del concepto id={Concepto.Id}");

                            scope.Complete();
                            return Concepto.Id;
                        }
                    }
                    catch (Exception ex)
                    {
                        BDManager.log.Error("Error al tratar de guardar la Concepto", ex);
                        throw;
                    }
                }

                /// <summary>
                /// Replaces all tax rows of a concept in one batch: a DELETE for the concept, then,
                /// if the list has entries, one multi-row INSERT. Example: concept 7, user 3 and
                /// entries (type 2, 0.16) and (type 3, 0.08) give "VALUES (7, 2, 0.16, 3), (7, 3,
                /// 0.08, 3);". Errors are logged and reported as false, not thrown.
                /// </summary>
                private static bool GuardarImpuestosConcepto(int idConcepto, List<Tuple<TipoImpuesto, decimal, decimal>> impuestosTasas)
                {
                    try
                    {
                        var timeOut = System.TimeSpan.FromMinutes(5);
                        // TransactionScopeOption.Required joins any ambient transaction already
                        // open and otherwise starts its own. The five-minute timeout applies to
                        // this scope.
                        using (var scope = new TransactionScope(TransactionScopeOption.Required, timeOut))
                        {
                            var bdConfig = BDManager.ObtenerBDConfig();
                            var consulta = $"DELETE FROM ConceptoTasaImpuesto WHERE IdConcepto = {idConcepto}; ";
                            // With a null or empty list only the DELETE runs, which clears all of
                            // the concept's rates.
                            if (impuestosTasas != null && impuestosTasas.Count > 0)
                            {
                                var idUsuario = SesionManager.Usuario.IdUsuarioServidor;
                                // The rate is formatted with InvariantCulture so its decimal
                                // separator is always a period inside the SQL literal. The tax
                                // type is written as its byte value.
                                var valores = impuestosTasas.Select(impuestoTasa => $"({idConcepto}, {(byte)impuestoTasa.Item1}, {impuestoTasa.Item2.ToString(CultureInfo.InvariantCulture)}, {idUsuario})");
                                consulta = consulta + "INSERT INTO [dbo].[ConceptoTasaImpuesto]\r\n                              ([IdConcepto], [IdTipoImpuesto], [Tasa], [IdUsuarioServidor])\r\n                              VALUES " + string.Join(", ", valores) + ";";
                            }
                            VELDEVAN.Base.BDHelper.Ejecutar(bdConfig, consulta);
                            scope.Complete();
                        }
                        return true;
                    }
                    catch (Exception ex)
                    {
                        BDManager.log.Error($"Error al guardar impuestos concepto id={idConcepto}", ex);
                        return false;
                    }
                }

                /// <summary>
                /// Delegates directly to the compiled query, with no mapping or transaction here.
                /// </summary>
                public static List<Clases.Concepto> ObtenerListaPorIdComprobante(int idComprobante)
                {
                    return CompilacionConsultas.SEFEL.Concepto.ObtenerConceptosListaPorIdComprobante(BDManager.ObtenerBDConfig(), idComprobante);
                }
            }

            public static class Item
            {

                /// <summary>
                /// Uses the same soft delete as Concepto.Eliminar, applied to a
                /// Tablas.RENDALOR.Item row.
                /// </summary>
                public static bool Eliminar(int idItemEliminar)
                {
                    var bdConfig = BDManager.ObtenerBDConfig();
                    var item = new Tablas.RENDALOR.Item(true);
                    item.EstablecerValorCampo<int>("Id", idItemEliminar);
                    return VELDEVAN.Base.BDHelper.Actualizar(bdConfig, item, new List<Campo>() {
                {new Campo<bool>("Eliminado"){Valor = true} },
                {new Campo<DateTime>("FechaActualizacion"){Valor = SesionManager.FechaActual} }
            }, where: null, excluirCamposDesconocidos: false);
                }

                /// <summary>
                /// Replaces an item's tax rows with one DELETE and then a separate INSERT statement
                /// per entry, all inside one scope. This differs from the single batch used for
                /// concepts. An empty list only clears the rows. Errors are logged and reported as
                /// false.
                /// </summary>
                private static bool GuardarImpuestosItem(int idItem, List<KeyValuePair<TipoImpuesto, decimal>> impuestosTasas)
                {
                    try
                    {
                        using (var scope = BDManager.ObtenerTran(IsolationLevel.ReadUncommitted))
                        {
                            var bdConfig = BDManager.ObtenerBDConfig();
                            // The delete runs first, so saving the same list again does not
                            // duplicate rows.
                            VELDEVAN.Base.BDHelper.Ejecutar(bdConfig, $"delete from ItemTasaImpuesto where IdItem = {idItem}");
                            foreach (var impuestoTasa in impuestosTasas)
                            {
                                VELDEVAN.Base.BDHelper.Ejecutar(bdConfig, $@"
                                            INSERT INTO [dbo].[ItemTasaImpuesto]
                                                       ([IdItem]
                                                       ,[IdTipoImpuesto]
                                                       ,[Tasa]
                                                       ,[IdUsuarioServidor])
                                                 VALUES
                                                       ({idItem}
                                                       ,{(byte)impuestoTasa.Key}
                                                       ,{impuestoTasa.Value}
                                                       ,{SesionManager.Usuario.IdUsuarioServidor})
                                    ");
                            }
                            scope.Complete();
                        }
                        return true;
                    }
                    catch (Exception ex)
                    {
                        BDManager.log.Error($"Error al guardar impuestos concepto id={idItem}", ex);
                        return false;
                    }
                }
            }

            public static partial class Usuario
            {

                /// <summary>
                /// Uses the same null-id shortcut as TimbreFiscalDigital.BuscarPorId. A null row
                /// from the query maps to null.
                /// </summary>
                public static RalnoNex.Clases.Usuario BuscarPorId(int? idUsuario)
                {
                    if (idUsuario != null)
                    {
                        return ObtenerObjetoUsuario(CompilacionConsultas.SEFEL.Usuario.BuscarPorId(BDManager.ObtenerBDConfig(), idUsuario.Value));
                    }

                    return null;
                }

                /// <summary>
                /// Maps a user row. TipoUsuario and Estatus are rebuilt by casting the stored
                /// IdTipoUsuario and IdEstatus bytes to their enums.
                /// </summary>
                public static RalnoNex.Clases.Usuario ObtenerObjetoUsuario(DAO.Tablas.SEFEL.Usuario usuario)
                {

                    if (usuario != null)
                    {
                        var camposExtendidos = new TupleList<string, Func<string, object>>()
                        {
                            {"TipoUsuario", c=>(RalnoNex.Enums.TipoUsuario)usuario.ObtenerValorCampo<byte>("IdTipoUsuario")},
                            {"Estatus", c=>(RalnoNex.Enums.Estatus)usuario.ObtenerValorCampo<byte>("IdEstatus")},
                        };
                        return VELDEVAN.Base.BDHelper.Mapear<RalnoNex.Clases.Usuario>(usuario, camposExtendidos);
                    }

                    return null;
                }
                /// <summary>
                /// Soft delete: sets Eliminado and FechaActualizacion on the row with this Id and
                /// returns Actualizar's result.
                /// </summary>
                public static bool Eliminar(int idUsuarioEliminar)
                {
                    var bdConfig = BDManager.ObtenerBDConfig();
                    var usuario = new Tablas.SEFEL.Usuario(true);
                    usuario.EstablecerValorCampo<int>("Id", idUsuarioEliminar);
                    return VELDEVAN.Base.BDHelper.Actualizar(bdConfig, usuario, new List<Campo>() {
            {new Campo<bool>("Eliminado"){Valor = true} },
            {new Campo<DateTime>("FechaActualizacion"){Valor = SesionManager.FechaActual} }
        }, where: null, excluirCamposDesconocidos: false);
                }

                /// <summary>
                /// Hands the write to GuardarContext and stores the returned Id on the object.
                /// Unlike the other Guardar methods, it opens no scope itself. Failures are logged
                /// and rethrown.
                /// </summary>
                public static int Guardar(RalnoNex.Clases.Usuario Usuario, bool esSincronizacion = false)
                {
                    try
                    {
                        var bdConfig = BDManager.ObtenerBDConfig();
                        Usuario.Id = GuardarContext(bdConfig, Usuario, esSincronizacion);
                        return Usuario.Id;
                    }
                    catch (Exception ex)
                    {
                        BDManager.log.Error("Error al tratar de guardar la Usuario", ex);
                        throw;
                    }
                }
            }
        }
    }
}
