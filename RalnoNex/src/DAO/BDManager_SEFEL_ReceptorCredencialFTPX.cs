/*
 * Reads, soft-deletes, saves and lists FTP credentials for receptors. Guardar follows the same
 * insert-or-update rules as the emitter credentials. For a credential created from scratch it adds
 * a ReceptorCredencialesFTP row linking it to its receptor, and a failed link throws so the save
 * does not commit. Unlike the emitter version, these scopes pass only ReadUncommitted to
 * ObtenerTran. BuscarPorId and ObtenerListaPorIdReceptor return the compiled queries' results
 * directly, without calling ObtenerObjetoReceptorCredencialFTPNuevo.
 */
using VELDEVAN.Base;
using RalnoNex.Clases;
using RalnoNex.Clases.POCOS;
using RalnoNex.Clases.Sistema;
using RalnoNex.DAO.Tablas.SEFEL;
using RalnoNex.Enums;
using System;
using System.Collections.Generic;
using System.Transactions;

namespace RalnoNex.DAO
{
    public static partial class BDManager
    {
        public static partial class SEFEL
        {
            public static class ReceptorCredencialFTP
            {
                /// <summary>
                /// A null id returns null without querying. Otherwise the compiled query already
                /// yields the system type, which is returned as is after the scope completes.
                /// </summary>
                public static RalnoNex.Clases.Sistema.ReceptorCredencialFTP BuscarPorId(int? idReceptorCredencialFTP)
                {
                    if (idReceptorCredencialFTP != null)
                    {
                        using (TransactionScope tran = BDManager.ObtenerTran(System.Transactions.IsolationLevel.ReadUncommitted, 2))
                        {
                            var reply = CompilacionConsultas.SEFEL.ReceptorCredencialFTP.BuscarPorId(ObtenerBDConfig(), (int)idReceptorCredencialFTP);

                            tran.Complete();

                            return reply;
                        }
                    }

                    return null;
                }

                /// <summary>
                /// Maps the row into the POCO with no custom converters and copies the values
                /// across. The POCO's URL goes to Url, IdEstatus is cast to Estatus, and ModoPasivo
                /// is copied unchanged. A null row gives null.
                /// </summary>
                public static RalnoNex.Clases.Sistema.ReceptorCredencialFTP ObtenerObjetoReceptorCredencialFTPNuevo(RalnoNex.DAO.Tablas.SEFEL.ReceptorCredencialFTP receptorCredencialFTP)
                {
                    if (receptorCredencialFTP != null)
                    {
                        var obj = BDHelper.Mapear<RalnoNex.Clases.POCOS.ReceptorCredencialFTP>(receptorCredencialFTP, new TupleList<string, Func<string, object>>());
                        return new RalnoNex.Clases.Sistema.ReceptorCredencialFTP
                        {
                            Contrasenia = obj.Contrasenia,
                            Eliminado = obj.Eliminado,
                            FechaActualizacion = obj.FechaActualizacion,
                            Estatus = (Estatus)obj.IdEstatus,
                            Guid = obj.Guid,
                            Id = obj.Id,
                            IdUsuarioServidor = obj.IdUsuarioServidor,
                            Usuario = obj.Usuario,
                            Url = obj.URL,
                            ModoPasivo = obj.ModoPasivo
                        };
                    }

                    return null;
                }

                /// <summary>
                /// This is a soft delete: the row is kept. Only Id is set, and Actualizar receives
                /// Eliminado = true and FechaActualizacion = the session date as the fields to
                /// change, and its result is returned.
                /// </summary>
                public static bool Eliminar(int idReceptorCredencialFTPEliminar)
                {
                    var bdConfig = BDManager.ObtenerBDConfig();

                    var tabla = new RalnoNex.DAO.Tablas.SEFEL.ReceptorCredencialFTP(true);

                    tabla.EstablecerValorCampo("Id", idReceptorCredencialFTPEliminar);

                    return BDHelper.Actualizar(bdConfig, tabla, new List<Campo>()
                    {
                        new Campo<bool>("Eliminado"){Valor = true},
                        new Campo<DateTime>("FechaActualizacion"){Valor = SesionManager.FechaActual}
                    });
                }

                /// <summary>
                /// Id 0 outside sync is a new credential: it is inserted and then linked to
                /// ReceptorCredencialFTP.Receptor, which must be non-null. Any other call looks the
                /// row up by Id, or by Guid when syncing. A found row is updated and its Id
                /// adopted. A missing one is inserted, but because esNuevo stays false, it gets no
                /// link row. The object's Id ends as the database Id and is returned.
                /// </summary>
                public static int Guardar(RalnoNex.Clases.Sistema.ReceptorCredencialFTP ReceptorCredencialFTP, bool esSincronizacion = false)
                {
                    try
                    {
                        using (TransactionScope tran = BDManager.ObtenerTran(System.Transactions.IsolationLevel.ReadUncommitted, 2))
                        {
                            BDConfig bdConfig = BDManager.ObtenerBDConfig();

                            // esNuevo decides whether the receptor link row is written.
                            bool esNuevo = false;
                            // esNuevoRegistro decides between Insertar and Actualizar. It stays
                            // true when a lookup finds nothing.
                            bool esNuevoRegistro = true;

                            RalnoNex.DAO.Tablas.SEFEL.ReceptorCredencialFTP tabla = new RalnoNex.DAO.Tablas.SEFEL.ReceptorCredencialFTP();

                            if (ReceptorCredencialFTP.Id == 0 && !esSincronizacion)
                            {
                                tabla.EstablecerValorCampo("Guid", ReceptorCredencialFTP.Guid);
                                esNuevo = true;
                            }
                            else
                            {
                                if (!esSincronizacion)
                                    tabla = BDHelper.BuscarPorId(bdConfig, tabla, ReceptorCredencialFTP.Id);
                                else
                                    tabla = BDHelper.BuscarPorGuid(bdConfig, tabla, ReceptorCredencialFTP.Guid);

                                if (tabla == null)
                                    tabla = new RalnoNex.DAO.Tablas.SEFEL.ReceptorCredencialFTP();
                                else
                                {
                                    esNuevoRegistro = false;
                                    // Adopts the stored Id, so a Guid match during sync keeps the
                                    // local identity.
                                    ReceptorCredencialFTP.Id = tabla.ObtenerValorCampo<int>("Id");
                                }

                                // The Guid is reapplied because tabla may have been replaced by a
                                // fresh instance after an empty lookup.
                                tabla.EstablecerValorCampo("Guid", ReceptorCredencialFTP.Guid);
                            }

                            // Only IdEstatus, as a byte, and the session user's IdUsuarioServidor
                            // are supplied explicitly. The other columns come from the object's
                            // matching values.
                            BDHelper.EstablecerValoresCampos<RalnoNex.DAO.Tablas.SEFEL.ReceptorCredencialFTP>(ReceptorCredencialFTP, tabla, new TupleList<string, object>
                            {
                                {"IdEstatus", (byte)ReceptorCredencialFTP.Estatus },
                                {"IdUsuarioServidor", SesionManager.Usuario.IdUsuarioServidor },
                            });

                            // Insertar returns the row with its generated Id, so tabla is
                            // reassigned. Actualizar's result is not used.
                            if (esNuevoRegistro)
                                tabla = BDHelper.Insertar(bdConfig, tabla);
                            else
                                BDHelper.Actualizar(bdConfig, tabla);

                            ReceptorCredencialFTP.Id = tabla.ObtenerValorCampo<int>("Id");

                            if (esNuevo)
                            {
                                // A link result of 0 or -1 throws before Complete. The scope is
                                // then disposed incomplete and the inserted credential is not
                                // committed.
                                if (GuardarRelReceptorCredencialFTP(ReceptorCredencialFTP.Id, ReceptorCredencialFTP.Receptor.Id) <= 0)
                                    throw new Exception("Ocurrió un problema al tratar de guardar la relación Receptor credencial (ReceptorCredencialFTPes)");
                            }

                            tran.Complete();

                            return ReceptorCredencialFTP.Id;
                        }
                    }
                    catch (Exception ex)
                    {
                        BDManager.log.Error("Error al tratar de guardar la ReceptorCredencialFTP", ex);
                        // The bare throw keeps the original stack trace after logging.
                        throw;
                    }
                }

                /// <summary>
                /// Inserts the receptor–credential link with the values interpolated into the SQL.
                /// It returns the identity from the first cell of the result converted to int. Any
                /// failure is logged and reported as -1, which Guardar treats as an error.
                /// </summary>
                private static int GuardarRelReceptorCredencialFTP(int idCredencial, int idReceptor)
                {
                    try
                    {
                        using (TransactionScope tran = BDManager.ObtenerTran(System.Transactions.IsolationLevel.ReadUncommitted, 2))
                        {
                            var bdConfig = BDManager.ObtenerBDConfig();

                            int reply = Convert.ToInt32
                                (
                                    ScriptServidorManager.Consultar
                                    (
                                        $@"
                                    INSERT INTO [dbo].[ReceptorCredencialesFTP]
                                               ([IdReceptor]
                                               ,[IdCredencialFTP]
                                               ,[IdUsuarioServidor])
                                         VALUES
                                               ({idReceptor}
                                               ,{idCredencial}
                                               ,{SesionManager.Usuario.IdUsuarioServidor})

		                                       select @@IDENTITY
                                ",
                                bdConfig
                                    ).Rows[0][0]);

                            tran.Complete();

                            return reply;
                        }
                    }
                    catch (Exception ex)
                    {
                        BDManager.log.Error("Error al tratar de guardar la relación de la credencial con el receptor (ReceptorCredencialFTPes)", ex);
                        return -1;
                    }
                }

                /// <summary>
                /// The initial empty list is replaced by the compiled query's result inside the
                /// scope. descartarEliminados defaults to true and is passed straight through.
                /// </summary>
                public static List<RalnoNex.Clases.Sistema.ReceptorCredencialFTP> ObtenerListaPorIdReceptor(int idReceptor, bool descartarEliminados = true)
                {
                    List<RalnoNex.Clases.Sistema.ReceptorCredencialFTP> ReceptorCredencialFTPes = new List<RalnoNex.Clases.Sistema.ReceptorCredencialFTP>();

                    using (TransactionScope tran = BDManager.ObtenerTran(System.Transactions.IsolationLevel.ReadUncommitted, 2))
                    {
                        ReceptorCredencialFTPes = CompilacionConsultas.SEFEL.ReceptorCredencialFTP.ObtenerListaPorIdReceptor(ObtenerBDConfig(), idReceptor, descartarEliminados);

                        tran.Complete();
                    }

                    return ReceptorCredencialFTPes;
                }
            }
        }
    }
}
