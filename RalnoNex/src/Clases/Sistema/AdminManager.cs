/*
 * Decides which admin e-mail types apply to a server user, builds the placeholder and value pairs
 * used to fill e-mail text for that user, and links the user to a CRM account in the server
 * configuration database. The three static methods share no state and may be called in any order.
 * Only the CRM registration touches the database. It runs one SQL batch off the calling thread
 * inside a transaction scope.
 */
using RalnoNex.Clases.Servidor;
using RalnoNex.DAO;
using RalnoNex.Enums;
using RalnoNex.SAT;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace RalnoNex.Clases.Sistema
{
    public static class AdminManager
    {



        /// <summary>
        /// Builds the list of admin e-mail types for the user's plugin; the three flags only remove
        /// types, never add them. A plugin other than RENDALOR or GESTIONCOMPRAS yields an empty
        /// list.
        /// </summary>
        public static List<TipoCorreoAdmin> ObtenerTiposCorreosAplicaEnviar(UsuarioServidor usuarioServidor, bool instalacion, bool videoTutoriales, bool informacion)
        {
            // Each plugin branch adds its full set of types in a fixed order and then removes
            // types according to the flags, so the returned order follows the Add calls. A plugin
            // value that matches no case leaves the list empty.
            List<TipoCorreoAdmin> tiposCorreo = new List<TipoCorreoAdmin>();

            // The tuple's first item is cast to Plugin to pick the branch, and its bool second
            // item is read only in the SEFELPOS branch.
            var pluginServidorInfo = usuarioServidor.ObtenerPluginAplica();
            // Item1 selects the plugin and Item2 selects the type set within RENDALOR;
            // GESTIONCOMPRAS ignores Item2.
            switch ((Plugin)pluginServidorInfo.Item1)
            {
                case Plugin.SEFELPOS:
                    // When the second item is false, the five welcome types are built. When it is
                    // true, the list holds only DisciplinaFiscalFirma, or nothing if instalacion
                    // is false.
                    if (pluginServidorInfo.Item2 == false)
                    {
                        tiposCorreo.Add(TipoCorreoAdmin.BienvenidaSistemaRevisionConfiguracion);
                        tiposCorreo.Add(TipoCorreoAdmin.BienvenidaSistemaPluginWeb);
                        tiposCorreo.Add(TipoCorreoAdmin.BienvenidaSistemaPluginWebOkPago);
                        tiposCorreo.Add(TipoCorreoAdmin.BienvenidaSistemaRevisionConfiguracionSATOK);
                        tiposCorreo.Add(TipoCorreoAdmin.RevisionConfiguracionDocumentacionOk);
                        // Mobile-only users lose both web plugin types whatever the flags are.
                        // Example: EsSoloMovil true with all three flags true leaves
                        // RevisionConfiguracion, RevisionConfiguracionSATOK and
                        // RevisionConfiguracionDocumentacionOk.
                        if (usuarioServidor.EsSoloMovil)
                        {
                            tiposCorreo.RemoveAll(item => item == TipoCorreoAdmin.BienvenidaSistemaPluginWeb);
                            tiposCorreo.RemoveAll(item => item == TipoCorreoAdmin.BienvenidaSistemaPluginWebOkPago);

                        }

                        // RemoveAll on a type already removed removes nothing, so the overlap
                        // between these blocks and the mobile block does not change the result.
                        if (instalacion == false)
                        {
                            tiposCorreo.RemoveAll(item => item == TipoCorreoAdmin.BienvenidaSistemaPluginWeb);
                            tiposCorreo.RemoveAll(item => item == TipoCorreoAdmin.BienvenidaSistemaRevisionConfiguracionSATOK);
                        }

                        // Example: instalacion false, videoTutoriales false and informacion true
                        // return only BienvenidaSistemaRevisionConfiguracion. With all three
                        // false, the list is empty.
                        if (videoTutoriales == false)
                        {
                            tiposCorreo.RemoveAll(item => item == TipoCorreoAdmin.BienvenidaSistemaPluginWebOkPago);
                            tiposCorreo.RemoveAll(item => item == TipoCorreoAdmin.RevisionConfiguracionDocumentacionOk);
                        }

                        if (informacion == false)
                        {
                            tiposCorreo.RemoveAll(item => item == TipoCorreoAdmin.BienvenidaSistemaRevisionConfiguracion);
                        }

                    }
                    else
                    {
                        tiposCorreo.Add(TipoCorreoAdmin.DisciplinaFiscalFirma);

                        if (instalacion == false)
                        {
                            tiposCorreo.RemoveAll(item => item == TipoCorreoAdmin.DisciplinaFiscalFirma);
                        }
                    }
                    break;
                // This branch reads neither the tuple's second item nor EsSoloMovil. Example: with
                // only instalacion false, BienvenidaGestionComprasRevisionConfiguracion and
                // BienvenidaGestionComprasPluginWebOkPago remain.
                case Plugin.GESTIONCOMPRAS:

                    tiposCorreo.Add(TipoCorreoAdmin.BienvenidaGestionComprasRevisionConfiguracion);
                    tiposCorreo.Add(TipoCorreoAdmin.BienvenidaGestionComprasPluginWeb);
                    tiposCorreo.Add(TipoCorreoAdmin.BienvenidaGestionComprasRevisionConfiguracionSATOK);
                    tiposCorreo.Add(TipoCorreoAdmin.BienvenidaGestionComprasPluginWebOkPago);

                    if (instalacion == false)
                    {
                        tiposCorreo.RemoveAll(item => item == TipoCorreoAdmin.BienvenidaGestionComprasPluginWeb);
                        tiposCorreo.RemoveAll(item => item == TipoCorreoAdmin.BienvenidaGestionComprasRevisionConfiguracionSATOK);
                    }

                    if (videoTutoriales == false)
                    {
                        tiposCorreo.RemoveAll(item => item == TipoCorreoAdmin.BienvenidaGestionComprasPluginWebOkPago);
                    }

                    if (informacion == false)
                    {
                        tiposCorreo.RemoveAll(item => item == TipoCorreoAdmin.BienvenidaGestionComprasRevisionConfiguracion);
                    }
                    break;
            }
            return tiposCorreo;
        }


        
        /// <summary>
        /// Item1 is the brace-wrapped token and Item2 is its replacement. {ContactoONombre} uses
        /// the contact when it is non-empty and Nombre otherwise. Telefono, Correo and RFC become
        /// empty strings when null, while {Contacto} and {Nombre} pass their values as they are.
        /// {FechaActual} is the local date as day/month/year, and {RutaActual} has each backslash
        /// turned into a forward slash.
        /// </summary>
        public static List<Tuple<string, string>> ObtenerReplacesUsuarioActual(UsuarioServidor usuarioSel)
        {
            return new List<Tuple<string, string>>()
                {
                    new Tuple<string, string>("{GuidUsuarioServidor}",usuarioSel.Guid.ToString()),
                    new Tuple<string, string>("{SaludoTiempoDia}",UtileriasCore.ObtenerSaludoTiempoDia()),
                    new Tuple<string, string>("{Contacto}", usuarioSel.PropiedadesJson.Contacto),
                    new Tuple<string, string>("{Nombre}",usuarioSel.Nombre),
                    new Tuple<string, string>("{ContactoONombre}",string.IsNullOrEmpty(usuarioSel.PropiedadesJson.Contacto) == false ? usuarioSel.PropiedadesJson.Contacto : usuarioSel.Nombre),
                    new Tuple<string, string>("{FechaActual}", DateTime.Now.ToString("dd/MM/yyyy")),
                    new Tuple<string, string>("{Telefono}", usuarioSel.Telefono ?? ""),
                    new Tuple<string, string>("{Correo}", usuarioSel.Correo ?? ""),
                    new Tuple<string, string>("{RFC}", usuarioSel.RFC ?? ""),
                    new Tuple<string, string>("{RutaActual}", Utilerias.ObtenerRutaActual().Replace("\\","/")),
                };
        }


        /// <summary>
        /// Replaces the CRM account rows of the user found by guidUsuarioServidor with one new row
        /// for accountId and tipoApp, and stores accessToken inside a small JSON object. Returns
        /// true only when the batch answers OK and the scope is completed. An unknown guid yields
        /// false.
        /// </summary>
        public static async Task<bool> RegistrarAccountCRM(int accountId, string guidUsuarioServidor, TipoApp tipoApp, string accessToken = null)
        {
            var js = UtileriasCore.SerializarJson(new { accessToken }, false, false, false, false, false, false);
            // Single quotes are doubled because the guid and the JSON are placed inside quoted SQL
            // literals. accountId and the enum value are ints and go in unquoted.
            var guidSeguro = guidUsuarioServidor?.Replace("'", "''");
            var jsSeguro = js?.Replace("'", "''");

            // The batch resolves the user id from the guid and acts only if one is found. It
            // deletes that user's existing rows before inserting, so each user keeps one row here.
            // It ends by selecting one cell, OK or an error message.
            var query = $@"

                        declare @guidUsuarioServidor  varchar(39) = '{guidSeguro}'
                        declare @idUsuarioServidor int = (select top 1 id from UsuarioServidor where guid = @guidUsuarioServidor)
                        declare @accountId int = {accountId}
                        declare @idTipoApp tinyint = {(int)tipoApp}

                        if (@idUsuarioServidor is not null)
                        begin
                        delete from  [dbo].[UsuarioServidorAccountCRM] where IdUsuarioServidor = @idUsuarioServidor

                        INSERT INTO [dbo].[UsuarioServidorAccountCRM]
                                   ([IdUsuarioServidor]
                                   ,[AccountId]
                                   ,[IdTipoApp]
                                   ,[FechaRegistro]
                                   ,[PropiedadesJsonStr]
                                   ,[IdEstatus]
                                   ,[Eliminado])
                             VALUES
                                   (@idUsuarioServidor
                                   ,@accountId
                                   ,@idTipoApp
                                   ,getdate()
                                   ,'{jsSeguro}'
                                   ,1
                                   ,0
		                           )

		                           select 'OK'
                        end
                        else
                        begin 
	                        select 'Error, no se encontró el usuario servidor'
                        end

                    ";

            var res = false;
            // The query runs on a pool thread. res is captured by the lambda and read after the
            // await.
            await Task.Run(() =>
            {

                using (var scope = BDManager.ObtenerTran(System.Transactions.IsolationLevel.ReadUncommitted, 5))
                {
                    var config = BDManager.ObtenerBDConfigServidor();
                    var tablaActualizacionesServidor = ScriptServidorManager.Consultar(query, config);
                    // Only the first cell of the first row is checked, upper-cased, against OK. An
                    // error message or an empty table skips Complete and leaves res false.
                    if (tablaActualizacionesServidor.Rows.Count > 0 && tablaActualizacionesServidor.Rows[0][0].ToString().ToUpper() == "OK")
                    {
                        scope.Complete();
                        res = true;
                    }
                }
            });

            return res;
        }


    }



}
