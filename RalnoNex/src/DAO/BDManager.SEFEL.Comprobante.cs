/*
 * Loads and saves comprobante rows. BuscarPorId uses a compiled query, ObtenerObjetoComprobante
 * turns a table row into a ComprobanteObj, Eliminar flags a row as deleted, and Guardar wraps
 * GuardarContext in a transaction. GuardarContext chooses insert or update by Id, or by Guid when
 * synchronizing. It saves the emisor, receptor and taxes first so their ids can go into the row,
 * then writes the row, then saves concepts and the complement, which use the row's Id. The
 * encodings GuardarContext writes are the ones ObtenerObjetoComprobante decodes, so a change on
 * one side must be matched on the other.
 */
using Newtonsoft.Json.Linq;
using VELDEVAN.Base;
using RalnoNex.Clases;
using RalnoNex.Clases.Sistema;
using RalnoNex.Enums;
using RalnoNex.SAT.v33;
using System;
using System.Collections.Generic;
using System.Transactions;

namespace RalnoNex.DAO
{
    public static partial class BDManager
    {
        public static partial class SEFEL
        {
            public static partial class Comprobante
            {
                /// <summary>
                /// Returns null when no id is given; otherwise the lookup runs through the compiled
                /// query with the current database configuration.
                /// </summary>
                public static RalnoNex.Clases.ComprobanteObj BuscarPorId(int? idComprobante)
                {
                    if(null != idComprobante)
                        return CompilacionConsultas.SEFEL.Comprobante.BuscarPorId(BDManager.ObtenerBDConfig(), idComprobante.Value);
                    return null;
                }

                /// <summary>
                /// Builds a ComprobanteObj from a table row. It returns null for a null row, or
                /// when any step of the mapping throws; that error is logged with the row's Id.
                /// Related objects are not loaded: emisor, receptor, taxes, location and complement
                /// are shells that carry only their Id, and the concept list is empty, so callers
                /// must fill them separately.
                /// </summary>
                public static RalnoNex.Clases.ComprobanteObj ObtenerObjetoComprobante(Tablas.SEFEL.Comprobante Comprobante)
                {
                    if (Comprobante != null)
                    {
                        try
                        {
                            Clases.Emisor emisorC = new Clases.Emisor
                            {
                                Id = Comprobante.ObtenerValorCampo<int>("IdEmisor")
                            };

                            Clases.Receptor receptorC = new Clases.Receptor
                            {
                                Id = Comprobante.ObtenerValorCampo<int>("IdReceptor")
                            };
                            List<Clases.Concepto> conceptosC = new List<Clases.Concepto>(); // esto solo es para crear el objeto 
                            // The tax shell has null lists and c_Moneda.XXX and carries only the
                            // IdImpuesto read from the row.
                            Clases.Impuesto impuestosC = new Clases.Impuesto(null, null,
                                c_Moneda.XXX)
                            {
                                Id = Comprobante.ObtenerValorCampo<int>("IdImpuesto")
                            };//esto solo es para crear el objeto no se carga automatico es de forma manual
                            // The complement is attached to a separate placeholder comprobante
                            // built from the emisor shell and the row's Id, not to the object this
                            // method returns.
                            Clases.Complemento complementoC = new Clases.Complemento(new ComprobanteObj(emisorC)
                            {
                                Id = Comprobante.ObtenerValorCampo<int>("Id")
                            });//esto solo es para crear el objeto 

                            Clases.Ubicacion lugarExpedicionC = new Clases.Ubicacion()
                            {
                                Id = Comprobante.ObtenerValorCampo<int>("LugarExpedicion") // esto solo es para crear el objeto
                            };
                            // An empty or missing JPreComplemento column leaves jPreComplemento
                            // null; GuardarContext writes string.Empty for a null JPreComplemento,
                            // so reading it back restores null.
                            string jsonComplemento = Comprobante.ObtenerValorCampo<string>("JPreComplemento");
                            JObject jPreComplemento = null;
                            if (!string.IsNullOrEmpty(jsonComplemento))
                            {
                                jPreComplemento = JObject.Parse(jsonComplemento);
                            }
                            // Mapear fills the object from the row, using these entries where the
                            // stored form differs from the property. Each lambda receives pos,
                            // which the row-reading entries use as the column name unless they
                            // name another column such as IdTipoDeComprobante. Byte columns are
                            // cast back to enums, MetodoDePago and UsoCFDI are parsed from enum
                            // names, and FormaDePago goes through Convert.ToInt32, so a stored
                            // "03" becomes value 3. A name that does not parse throws and lands in
                            // the catch below.
                            return BDHelper.Mapear<ComprobanteObj>(Comprobante,
                            new TupleList<string, Func<string, dynamic>>
                            {
                                {"Emisor", pos=>emisorC },
                                {"Receptor", pos=>receptorC },
                                {"Conceptos", pos=>conceptosC },
                                { "Impuestos", pos=>impuestosC },
                                { "Complemento", pos=>complementoC },
                                { "Subtotal", pos=> Comprobante.ObtenerValorCampo<decimal>(pos) },
                                { "Moneda", pos=> (c_Moneda)Comprobante.ObtenerValorCampo<byte>(pos)},
                                { "TipoDeComprobante", pos=>(c_TipoDeComprobante)Comprobante.ObtenerValorCampo<byte>("IdTipoDeComprobante")},
                                { "MetodoDePago", pos=>(c_MetodoPago)System.Enum.Parse(typeof(c_MetodoPago), Comprobante.ObtenerValorCampo<string>(pos))},
                                { "FormaDePago", pos=>(c_FormaPago)Convert.ToInt32(Comprobante.ObtenerValorCampo<string>(pos))},
                                { "LugarExpedicion", pos=>lugarExpedicionC},
                                { "TipoDocumento", pos=>(TipoDocumento)Comprobante.ObtenerValorCampo<byte>("IdTipoDocumento")},
                                { "EstatusComprobante", pos=>(EstatusComprobante)Comprobante.ObtenerValorCampo<byte>("IdEstatusComprobante")},
                                { "TipoComplemento", pos=>(TipoComplemento)Comprobante.ObtenerValorCampo<int>("IdTipoComplemento")},
                                { "JPreComplemento", pos=>jPreComplemento},
                                { "JPreComplemento", pos=>jPreComplemento},
                                { "UsoCFDI", pos=> (c_UsoCFDI)System.Enum.Parse(typeof(c_UsoCFDI),Comprobante.ObtenerValorCampo<string>(pos))},
                                { "Estatus", pos=>(Estatus)Comprobante.ObtenerValorCampo<byte>("IdEstatus") }
                            });
                        }
                        catch (Exception ex)
                        {
                            // The Id is read again from the row for the message; the method then
                            // falls through to return null.
                            BDManager.log.Error($"Error al crear el objeto Comprobante, id = {Comprobante.ObtenerValorCampo<int>("Id")}", ex);
                        }
                    }
                    return null;
                }

                /// <summary>
                /// Soft delete: the row stays in the table. Only Eliminado is set to true and
                /// FechaActualizacion to the session's current date for the given Id, and the
                /// result of Actualizar is returned.
                /// </summary>
                public static bool Eliminar(int idComprobanteEliminar)
                {
                    var bdCfg = BDManager.ObtenerBDConfig();
                    var comprobante = new Tablas.SEFEL.Comprobante(true);
                    comprobante.EstablecerValorCampo("Id", idComprobanteEliminar);
                    return BDHelper.Actualizar(bdCfg, comprobante, new List<Campo>()
                    {
                        new Campo<bool>("Eliminado") { Valor = true },
                        new Campo<DateTime>("FechaActualizacion") { Valor = SesionManager.FechaActual }
                    }, null, false);
                }


                /// <summary>
                /// Saves the comprobante and all its parts inside one transaction and returns the
                /// resulting Id, which is also stored in Comprobante.Id. Any exception is logged
                /// and rethrown, so callers see the original failure. incrementarFolio is passed
                /// through unchanged to GuardarContext.
                /// </summary>
                public static int Guardar(ComprobanteObj Comprobante, bool incrementarFolio = true, bool esSincronizacion = false)
                {
                    try
                    {
                        Console.WriteLine("Entra a guardar comprobante");
                        using (var Tran = BDManager.ObtenerTran(IsolationLevel.ReadUncommitted, 5))
                        {
                            Console.WriteLine("pasa creacion de la transaccion creacion de comprobante");
                            var bdCfg = BDManager.ObtenerBDConfig();
                            Comprobante.Id = GuardarContext(bdCfg, Comprobante, incrementarFolio, esSincronizacion);
                            // Complete is reached only for a positive Id. Otherwise the using
                            // block ends without completing, and the zero or negative Id is still
                            // returned.
                            if (Comprobante.Id > 0)
                            {

                                Console.WriteLine("guardado correctamente el comprobante");
                                Tran.Complete();
                            }
                            return Comprobante.Id;
                        }
                    }
                    catch (Exception ex)
                    {
                        BDManager.log.Error("Error al tratar de guardar El comprobante", ex);
                        throw;
                    }
                }
                /// <summary>
                /// Does the saving without opening a transaction of its own, so it relies on the
                /// caller's scope. It throws when taxes, concepts or the complement fail to save,
                /// and returns the Id read from the saved row.
                /// </summary>
                public static int GuardarContext(BDConfig bdCfg, ComprobanteObj Comprobante, bool incrementarFolio, bool esSincronizacion)
                {

                    bool esInsercion = true;
                    var dComprobante = new Tablas.SEFEL.Comprobante();
                    // A new object (Id 0) outside synchronization is inserted with its Guid.
                    // Otherwise the existing row is looked up, by Id normally or by Guid during
                    // synchronization.
                    if (Comprobante.Id == 0 && !esSincronizacion)
                    {
                        dComprobante.EstablecerValorCampo("Guid", Comprobante.Guid);
                    }
                    else
                    {
                        if (!esSincronizacion)
                            dComprobante = BDHelper.BuscarPorId<Tablas.SEFEL.Comprobante>(bdCfg, dComprobante, Comprobante.Id);
                        else
                            dComprobante = BDHelper.BuscarPorGuid<Tablas.SEFEL.Comprobante>(bdCfg, dComprobante, Comprobante.Guid);

                        // No match turns the save into an insert. A match makes it an update and
                        // adopts the stored Id: a synchronized comprobante whose Guid is found at
                        // Id 42 gets Id 42 before any child is saved.
                        if (dComprobante == null)
                        {
                            dComprobante = new Tablas.SEFEL.Comprobante();
                        }
                        else
                        {
                            esInsercion = false;
                            Comprobante.Id = dComprobante.ObtenerValorCampo<int>("Id");
                        }
                        // The Guid is set on both paths, so a row inserted after a failed lookup
                        // keeps the incoming Guid.
                        dComprobante.EstablecerValorCampo("Guid", Comprobante.Guid);
                    }
                    // An emisor or receptor without an Id is saved first because its Id is written
                    // below as IdEmisor or IdReceptor; ones that already have an Id are not saved
                    // again.
                    if(Comprobante.Emisor.Id == 0)
                    {
                        Console.WriteLine("Entra a guardar emisor comprobante");
                        Comprobante.Emisor.Guardar();
                    }
                    if(Comprobante.Receptor.Id == 0)
                    {
                        Console.WriteLine("Entra a guardar receptor comprobante");
                        Comprobante.Receptor.Guardar();
                    }

                    // When taxes are present they are saved, and a result of zero or less aborts
                    // the whole save with an exception; with no taxes, IdImpuesto is written as 0.
                    int idImpuesto = 0;
                    if (Comprobante.Impuestos != null)
                    {
                        var impuesto = Comprobante.GuardarImpuestos();

                        if (impuesto <= 0)
                        {
                            throw new Exception("Ocurrió un problema al tratar de guardar los impuestos");
                        }
                        idImpuesto = impuesto;
                    }
                    else
                    {
                        idImpuesto = 0;
                    }

                    // The value finally written is Impuestos.Id, not the number GuardarImpuestos
                    // returned, so the tax object must carry its saved Id by this point.
                    if(Comprobante.Impuestos !=null)
                    {
                        idImpuesto = Comprobante.Impuestos.Id;
                    } else
                    {
                        idImpuesto = 0;
                    }
                    //Guardar campos por tabla
                    BDHelper.EstablecerValoresCampos(Comprobante, dComprobante,
                        new TupleList<string, dynamic>{
                            {"IdEstatus", (byte)Comprobante.Estatus},
                            {"IdEmisor", Comprobante.Emisor.Id},
                            { "IdReceptor", Comprobante.Receptor.Id},
                            { "Moneda", (byte)Comprobante.Moneda},
                            { "IdImpuesto", idImpuesto},
                            { "IdTipoDeComprobante",(byte)Comprobante.TipoDeComprobante},
                            { "FormaDePago", Convert.ToInt32(Comprobante.FormaDePago).ToString("00")},
                            { "MetodoDePago", Comprobante.MetodoDePago.ToString()},
                            { "LugarExpedicion", Comprobante.LugarExpedicion == null ? 0 : Comprobante.LugarExpedicion.Id},
                            { "NumCtaPago", string.Empty},
                            { "CadenaOriginal", Comprobante.CadenaOriginal},
                            { "IdTipoDocumento", (byte)Comprobante.TipoDocumento},
                            { "FechaCancelacion", Comprobante.FechaCancelacion??BDManager.MinFechaBD},
                            { "IdEstatusComprobante", (byte)Comprobante.EstatusComprobante},
                            { "UsoCFDI", Comprobante.UsoCFDI.ToString()},
                            { "IdTipoComplemento", (int)Comprobante.TipoComplemento},
                            { "JPreComplemento", Comprobante.JPreComplemento!=null?Comprobante.JPreComplemento.ToString() : string.Empty},
                            { "PropiedadesJsonStr", Comprobante.PropiedadesJsonStr??"{}"},
                            { "IdUsuarioServidor", SesionManager.Usuario.IdUsuarioServidor}
                        });
                    // The values above use the encodings ObtenerObjetoComprobante decodes.
                    // FormaDePago is padded to two digits (value 3 is stored as "03"), and
                    // MetodoDePago and UsoCFDI are stored as enum names. A null FechaCancelacion
                    // becomes MinFechaBD, a null LugarExpedicion becomes 0 and a null
                    // PropiedadesJsonStr becomes "{}". Insertar's result replaces dComprobante
                    // because it carries the generated Id; an update keeps the row already loaded.
                    if (esInsercion)
                        dComprobante = BDHelper.Insertar(bdCfg, dComprobante);
                    else
                        BDHelper.Actualizar(bdCfg, dComprobante, null, null, true);

                    // The Id comes from the saved row, so the concept and complement saves below
                    // see the database Id.
                    Comprobante.Id = dComprobante.ObtenerValorCampo<int>("Id");

                    #region Guardar Conceptos Comprobante
                    Console.WriteLine("antes guardar conceptos comp");
                    // Concepts are saved on every call. A false result aborts with an exception,
                    // which in Guardar leaves the transaction uncompleted.
                    if (!Comprobante.GuardarConceptos())
                    {
                        throw new Exception("No se pudieron guardar los conceptos");
                    }
                    Console.WriteLine("pasa guardar conceptos comp");
                    #endregion

                    #region Guardar Complemento Comprobante
                    // A null complement is skipped; one that is present but fails to save aborts
                    // the save the same way the concepts do.
                    if (Comprobante.Complemento != null)
                    {
                        if (!Comprobante.GuardarComplemento())
                        {
                            throw new Exception("No se pudo guardar el complemento");
                        }
                    }
                    #endregion

                    return Comprobante.Id;
                }
            }
        }
    }
}
