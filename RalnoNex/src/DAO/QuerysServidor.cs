/*
 * Builds T-SQL command text as strings and never runs it; the caller sends the returned text to
 * the database. Queries on user-server records, their connection strings, service prices and stamp
 * balances sit in the nested UsuarioServidor class. Upserts, listings and deletes for the
 * recharge-logo catalog sit in the nested CatLogoRecargaServicio class. Numbers and enums are
 * written straight into the text. Strings are usually quoted with each single quote doubled.
 * DateTime values pass through ObtenerFechaStr, so every embedded date has the same text layout.
 */
using Microsoft.Win32;
using RalnoNex.Clases.Sistema;
using RalnoNex.Clases.Servidor;
using RalnoNex.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalnoNex.DAO
{
    public static class QuerysServidor
    {
        /// <summary>
        /// Gives dates as year-month-day, a 24-hour time and three millisecond digits, such as 23
        /// characters in the form 0000-00-00 00:00:00.000. The date text of TransferirTimbres is
        /// declared varchar(25), so this layout fits there.
        /// </summary>
        public static string ObtenerFechaStr(DateTime fecha)
        {
            var str = fecha.ToString("yyyy-MM-dd HH:mm:ss.fff");
            return str;
        }

        public static class UsuarioServidor
        {
            /// <summary>
            /// Returns the numRegistros newest orders of one user, newest first by
            /// fechaactualizacion. Both numbers are written as literals, so a numRegistros of 0
            /// gives a query that returns no rows.
            /// </summary>
            public static string ObtenerListaOrdenes(int idUsuarioServidor, int numRegistros)
            {
                var xm = string.Empty;

                var str = $@"

                select top {numRegistros} * from UsuarioServidorOrden (nolock) where idUsuarioServidor = {idUsuarioServidor} order by fechaactualizacion desc

                ";

                return str;
            }

            /// <summary>
            /// Resolves a unit price in two stages inside one batch. It first looks for a price
            /// specific to this user and service type through the join on the service row. If none
            /// exists, it falls back to the service's general PrecioUnitario. If neither exists,
            /// the single column precioUnitario comes back NULL.
            /// </summary>
            public static string ObtenerPrecioServicioSEFEL(int idUsuarioServidor, TipoServicioRENDALOR tipoServicioSEFEL)
            {
                var xm = string.Empty;

                // The enum goes in through Convert.ToInt32, so the query compares against the
                // enum's underlying numeric value, not its name.
                var str = $@"
                    
                        declare @precioUnitario money = null
                        declare @idTipoServicioSEFEL int = {Convert.ToInt32(tipoServicioSEFEL)}
                        declare @idUsuarioServidor int = {idUsuarioServidor}

                        set @precioUnitario = (select top 1 usspe.PrecioUnitario from UsuarioServidorServicio (nolock) uss
                        inner join UsuarioServidorServicioPrecioEspecifico (nolock) usspe on uss.id = usspe.IdUsuarioServidorServicio
                        where uss.IdTipoServicioSEFEL =  @idTipoServicioSEFEL
                        and usspe.idusuarioservidor = @idUsuarioServidor 
                        )

                        if (@precioUnitario is null)
                        begin
	                        set @precioUnitario = (select top 1 PrecioUnitario from UsuarioServidorServicio (nolock) where IdTipoServicioSEFEL = @idTipoServicioSEFEL)
                        end


                        select @precioUnitario as precioUnitario

                ";

                return str;
            }

            /// <summary>
            /// Counts other users that already hold the given RFC. The id &lt;&gt; filter leaves
            /// out the record being edited, so it does not count as a duplicate of itself. A null
            /// rFC becomes an empty literal through the null-conditional operator.
            /// </summary>
            public static string ExisteRFC(int idUsuarioServidor, string rFC)
            {
                var xm = string.Empty;

                var str = $@"
                    
                        select count(*) as conta from UsuarioServidor (nolock) where RFC = '{rFC?.Replace("'","''")}' and id <> {idUsuarioServidor}

                ";

                return str;
            }

            /// <summary>
            /// Finds a user whose guid begins with the key followed by a hyphen. For example, key
            /// ABC matches a guid that starts with ABC-. ISNULL turns "no match" into 0. If more
            /// than one row matches, the scalar subquery fails with a SQL error rather than picking
            /// one.
            /// </summary>
            public static string ObtenerIdUsuarioServidorPorLlave(string llaveRefUsuarioServidor)
            {
                var xm = string.Empty;

                var str = @"

                select isnull(
                            (select id from usuarioServidor (nolock)
                            where guid like '" + llaveRefUsuarioServidor?.Replace("'","''") + @"-%')
                    ,0
                    ) as idUsuarioServidor                        

                ";

                return str;
            }

            /// <summary>
            /// Returns one column, aliased guidUsuarioServidor, for the given id.
            /// </summary>
            public static string ObtenerGuidPorId(int idUsuarioServidor)
            {
                var xm = string.Empty;

                var str = $@"

               select top 1 [guid] as guidUsuarioServidor
                    from usuarioservidor (nolock) where id = {idUsuarioServidor}         

                ";

                return str;
            }

            /// <summary>
            /// Pulls six named properties out of the PropiedadesJson text with JSON_VALUE. A
            /// property missing from the JSON comes back as NULL in its column rather than causing
            /// an error.
            /// </summary>
            public static string ObtenerListaConfigMercadoLibre(int idUsuarioServidor, bool descartarEliminados)
            {
                var xm = string.Empty;

                var str = $@"

                     
                    sELECT  
                     JSON_VALUE(propiedadesjson,'$.MercadoPago_AccessToken') AS MercadoPago_AccessToken,
                     JSON_VALUE(propiedadesjson,'$.MercadoPago_PublicKey') AS MercadoPago_PublicKey,
                    JSON_VALUE(propiedadesjson,'$.MercadoPago_ClientId') AS MercadoPago_ClientId,
                    JSON_VALUE(propiedadesjson,'$.MercadoPago_ClientSecret') AS MercadoPago_ClientSecret,
                     JSON_VALUE(propiedadesjson,'$.MercadoPago_AccessTokenDebug') AS MercadoPago_AccessTokenDebug,
                     JSON_VALUE(propiedadesjson,'$.MercadoPago_PublicKeyDebug') AS MercadoPago_PublicKeyDebug
                    FROM UsuarioServidor
                    WHERE id = {idUsuarioServidor}                 

                ";

                return str;
            }

            /// <summary>
            /// Lists user-specific price overrides together with their service type and plugin.
            /// </summary>
            public static string ObtenerListaPreciosEspecificos(int idUsuarioServidor)
            {
                var xm = string.Empty;

                var str = $@"

                    select uss.id,uspe.idusuarioservidor, uss.idTipoServicioSefel,uss.idplugin, uspe.PrecioUnitario from UsuarioServidorServicioPrecioEspecifico  uspe
                    inner join UsuarioServidorServicio  uss on uspe.idUsuarioServidorServicio = uss.id                    
                      
                    {(idUsuarioServidor>0?(" where uspe.idusuarioservidor = "+idUsuarioServidor.ToString()):"")}                                   

                ";

                return str;
            }

            /// <summary>
            /// condicionSql must be a complete clause that starts with where, because it is placed
            /// directly after the join. The extra filters below are appended to it with and.
            /// </summary>
            public static string ObtenerListaSimple(bool descartarEliminados, string condicionSql = null)
            {
                var xm = string.Empty;

                // The default where 1=1 gives the appended and clauses something to attach to when
                // the caller passes no condition.
                if (string.IsNullOrEmpty(condicionSql))
                {
                    condicionSql = " where 1=1 ";
                }

                // Besides deleted users, this drops rows whose connection string holds any of the
                // bracketed status markers or four hyphens, or is 20 characters or shorter. cnx
                // comes from a left join, so a user with no connection row has NULL there. NOT
                // LIKE and len on NULL are not true, so such users are dropped too.
                if(descartarEliminados)
                {
                    condicionSql += " and eliminado = 0 ";

                    condicionSql += @"
                        and cnx.connectionstring not like '%(expirado)%'
					     and cnx.connectionstring not like '%(borrado)%'
					     and cnx.connectionstring not like '%(vencido)%'
					     and cnx.connectionstring not like '%(inactivo)%'
					      and cnx.connectionstring not like '%(cancelado)%' 
					       and cnx.connectionstring not like '%----%' 
					       and len(cnx.ConnectionString)>20

                    ";
                }

                // ISNULL shows a missing connection string as an empty string in the result. A
                // user with several connection rows appears once per row because of the join.
                var str = $@"

                   select  
	                        usr.Id, [Guid], Nombre,Correo, IdTipoUsuario,RFC,EsSEFELite,EsSoloMovil,EsSEFELPOS,EsSEFELREST,EsDentePRO,EsSEFELEDR,EsSEFELClub ,
	                    IdEstatus,ISNULL(cnx.ConnectionString,'') as ConnectionString,PropiedadesJson ,fechaActualizacion
                            from UsuarioServidor (nolock)  usr
                        left join UsuarioServidorConnectionString (nolock) cnx on usr.Id = cnx.IdUsuarioServidor
                      
                    {condicionSql}                                   

                ";

                return str;
            }

            /// <summary>
            /// Moves stamps between two users within one transaction that ends in commit. The
            /// source balance is read first. Only when it covers the amount does ConsumirTimbres
            /// debit the source, with consumption type 3. Only when that call returns a positive
            /// value does RegistrarTimbres credit the same amount and PAC to the destination. The
            /// single column resultado is -1 when the balance is short. Otherwise it is the return
            /// value of the last procedure that ran.
            /// </summary>
            public static string TransferirTimbres(int idUsrSrvFuente, int idUsrSrvDestino, int idPAC, int timbres)
            {
                var xm = string.Empty;

                var str = $@"

                   
                        begin tran

                        declare @resultado int = 0
                        declare @idPAC int = {idPAC}
                        declare @timbresTransferir int = {timbres}
                        declare @idUsuarioFuente int = {idUsrSrvFuente}
                        declare @guidUsuarioFuente varchar(38) 
                        declare @idUsuarioDestino int = {idUsrSrvDestino}
                        declare @guidUsuarioDestino varchar(38)
                        declare @fecha varchar(25) = '{ObtenerFechaStr(DateTime.Now)}'
                        declare @timbresRestantesFuente int 
                        declare @nombreUsuario varchar(255)

                        set @guidUsuarioFuente = (select [guid] from usuarioservidor where id = @idUsuarioFuente)
                        set @nombreUsuario = (select nombre from usuarioservidor where id = @idUsuarioFuente)
                        set @guidUsuarioDestino = (select [guid] from usuarioservidor where id = @idUsuarioDestino)


                        set @timbresRestantesFuente = (select timbresrestantes from usuarioservidortimbre where idusuario = @idUsuarioFuente)



                        --select @guidUsuarioFuente as 'guidUsuarioFuente',
                        --@guidUsuarioDestino as 'guidUsuarioDestino',
                        --@timbresRestantesFuente as 'timbresRestantesFuente'

                        --select timbresrestantes as 'timbresrestdestino' from usuarioservidortimbre where idusuario = @idUsuarioDestino

                        if (@timbresRestantesFuente>=@timbresTransferir)
                        begin
	
	                        exec @resultado = [dbo].[ConsumirTimbres]
		                        @GuidUsuario = @guidUsuarioFuente,
		                        @IdPAc = @idPAC,
		                        @GuidUsuarioSEFEL = '00000000-0000-0000-0000-000000000000',
		                        @NombreUsuarioSEFEL = @nombreUsuario,
		                        @GuidComprobante = '00000000-0000-0000-0000-000000000000',
		                        @FolioFiscal = '00000000-0000-0000-0000-000000000000',
		                        @Fecha = @fecha,
		                        @IdTipoConsumo = 3,--transferencia
		                        @Cantidad = @timbresTransferir

	                        if (@resultado>0)
	                        begin
		                        exec @resultado = [dbo].[RegistrarTimbres]
			                        @GuidUsuario = @guidUsuarioDestino,
			                        @IdPAc =  @idPAC,
			                        @Fecha = @fecha,
			                        @TimbresAdquiridos = @timbresTransferir

			                        --select timbresrestantes as 'timbresrestdestino' from usuarioservidortimbre where idusuario = @idUsuarioDestino
			                        --select timbresrestantes as 'timbresrestfuente' from usuarioservidortimbre where idusuario = @idUsuarioFuente
	                        end

                        end
                        else
                        begin
	                        set @resultado = -1
                        end


                        select @resultado as 'resultado'


                        commit tran                       

                ";

                return str;
            }

            /// <summary>
            /// Overwrites the whole PropiedadesJson of the user with that guid. Only single quotes
            /// are doubled, and there is no null-conditional here, so a null propiedadesJsonStr
            /// throws NullReferenceException while the text is being built.
            /// </summary>
            public static string ActualizarPropiedadesJson(Guid guidUsuarioServidor, string propiedadesJsonStr)
            {
                var xm = string.Empty;

                var str = $@"

                    update usuarioservidor set PropiedadesJson = '{propiedadesJsonStr.Replace("'","''")}'
                      
                    where [guid] = '{guidUsuarioServidor}'                                   

                ";

                return str;
            }

            /// <summary>
            /// condicion is pasted after where exactly as given, so it must be a complete SQL
            /// predicate. Only the first matching row's PropiedadesJson is returned.
            /// </summary>
            public static string ObtenerPropiedadesJson(string condicion)
            {
                var xm = string.Empty;

                var str = @"

                    select top 1  PropiedadesJson from usuarioservidor (nolock) 
                      
                    where  "+condicion+@"                                   

                ";

                return str;
            }

            /// <summary>
            /// Looks up a connection string by the user's guid text through the join to
            /// UsuarioServidor. A null guid becomes an empty literal.
            /// </summary>
            public static string ObtenerCadenaConexion(string guidUsuarioServidor)
            {
                var xm = string.Empty;

                var str = @"

                    select top 1 ConnectionString  from usuarioservidorconnectionstring (nolock) usrcs
                    inner join UsuarioServidor (nolock)  usr on usrcs.IdUsuarioServidor = usr.Id
                    where usr.[Guid] = '" + guidUsuarioServidor?.Replace("'","''") + @"'                                                                      

                ";

                return str;
            }

            /// <summary>
            /// Each RFC is wrapped in single quotes, with inner quotes doubled, before
            /// Utilerias.ObtenerCSV joins them into the IN list. A null list throws from the LINQ
            /// Select. Only users that have a connection row can match, because of the inner join.
            /// </summary>
            public static string ObtenerGuidPorRFC(List<string> rFCEmpActivado)
            {
                var xm = string.Empty;

                var str = @"

                    select top 1 usr.[Guid] from [dbo].[UsuarioServidorConnectionString] (nolock) usrcnx
                    inner join UsuarioServidor (nolock) usr on usr.Id = usrcnx.IdUsuarioServidor
                    where RFC in ("+Utilerias.ObtenerCSV(rFCEmpActivado.Select(item => "'" + item?.Replace("'","''") + "'").ToList(),false) +@")                                                                         

                ";

                return str;
            }

            /// <summary>
            /// The address is trimmed before comparison. A null correo throws because Trim runs
            /// without a null check. A user with no connection row is not found.
            /// </summary>
            public static string ObtenerGuidEstatusYCnxPorCorreo(string correo)
            {
                var xm = string.Empty;

                var str = @"

                      select top 1 usrsrv.[Guid],usrsrv.IdEstatus, cnx.ConnectionString from [dbo].[UsuarioServidor] (nolock)  usrsrv          
                      inner join UsuarioServidorConnectionString (nolock) cnx on usrsrv.Id = cnx.IdUsuarioServidor            
                      where usrsrv.Correo  =  '" + correo.Trim().Replace("'","''") + @"'                                                                         
                ";

                return str;
            }

            /// <summary>
            /// Matches on the Directorio user name rather than the email, and also returns that
            /// entry's GuidUsuarioPOS. Both inner joins must find rows, or nothing comes back.
            /// </summary>
            public static string ObtenerGuidEstatusYCnxPorNombreUsuarioDirectorio(string nombreUsuario)
            {
                var xm = string.Empty;

                var str = @"

                    select top 1 usrsrv.[Guid],usrsrv.IdEstatus, cnx.ConnectionString ,dir.GuidUsuarioPOS
                    from [dbo].[UsuarioServidor] (nolock)  usrsrv          
                    inner join UsuarioServidorConnectionString (nolock) cnx on usrsrv.Id = cnx.IdUsuarioServidor 
                    inner join Directorio dir on usrsrv.Id = dir.IdUsuarioServidor
                    where dir.Usuario =  '" + nombreUsuario.Trim().Replace("'","''") + @"'        
                                                                                            
                ";

                return str;
            }

            /// <summary>
            /// Returns only the Nombre column of the user with that id, or no rows.
            /// </summary>
            public static string ObtenerNombrePorId(int idUsuarioServidor)
            {
                var xm = string.Empty;

                var str = $@"

                    select top 1 usr.[Nombre] from [dbo].[UsuarioServidor] (nolock) usr  where  usr.Id = {idUsuarioServidor}

                ";

                return str;
            }
        }

        /// <summary>
        /// The entity class of the same name is referred to by its full namespace path inside this
        /// class to avoid the name clash.
        /// </summary>
        public static class CatLogoRecargaServicio
        {
            /// <summary>
            /// Upserts in one batch. The row is inserted when no row has this Id, and updated when
            /// one does. Id is absent from the insert column list, so a new row's id is set by the
            /// table, not by the object. Placeholders {1} to {5} are each used twice, so insert and
            /// update write the same values. Null text members become empty strings, because
            /// string.Format writes null arguments as nothing. Eliminado is written as 1 or 0.
            /// </summary>
            public static string Guardar(RalnoNex.Clases.Servidor.CatLogoRecargaServicio catLogoRecargaServicio)
            {
                var xm = string.Empty;

                var str = string.Format(@"

                    if not (exists (select Id from CatLogoRecargaServicio where Id = {0}))
                        begin 

	                        INSERT INTO [dbo].[CatLogoRecargaServicio]
                                   ([Nombre]
                                   ,[NombresAplica]
                                   ,[LogoBase64]
                                   ,[FechaActualizacion]
                                   ,[Eliminado])
                             VALUES
                                   (
		                           '{1}'--<Nombre, varchar(255),>
                                   ,'{2}'--<NombresAplica, varchar(max),>
                                   ,'{3}'--<LogoBase64, varchar(max),>
                                   ,'{4}'--<FechaActualizacion, datetime,>
                                   ,{5}--<Eliminado, bit,>
		                           ) 

                        end
                        else
                        begin	 

	                        UPDATE [dbo].[CatLogoRecargaServicio]
	                           SET [Nombre] = '{1}'--<Nombre, varchar(255),>
		                          ,[NombresAplica] = '{2}'--<NombresAplica, varchar(max),>
		                          ,[LogoBase64] = '{3}'--<LogoBase64, varchar(max),>
		                          ,[FechaActualizacion] = '{4}'--<FechaActualizacion, datetime,>
		                          ,[Eliminado] = {5}--<Eliminado, bit,>
	                         WHERE id = {0}	 
                  
                        end

                ", catLogoRecargaServicio.Id, catLogoRecargaServicio.Nombre?.Replace("'","''"), catLogoRecargaServicio.NombresAplica?.Replace("'","''"), catLogoRecargaServicio.LogoBase64?.Replace("'","''"), ObtenerFechaStr(catLogoRecargaServicio.FechaActualizacion), catLogoRecargaServicio.Eliminado ? "1" : "0" );

                return str;
            }


            /// <summary>
            /// ignorarImagen leaves the potentially large LogoBase64 column out of the select list.
            /// Each optional filter falls back to 1=1, so every predicate stays valid SQL when its
            /// filter is off. The date filter is strictly greater than, so a row updated exactly at
            /// the given instant is left out.
            /// </summary>
            public static string ObtenerLista(bool descartarEliminados, DateTime? fechaActualizacionAPartir,  bool ignorarImagen = false)
            {
                var xm = string.Empty;

                var str = $@"
                        select 
                            {(!ignorarImagen ? "LogoBase64," : "")}
                             id,
                             Nombre,
                             NombresAplica,
                             FechaActualizacion,
                             Eliminado                            
                        from CatLogoRecargaServicio (nolock)
                        where 1=1
                        and ({(descartarEliminados ? "eliminado = 0" : "1=1")})
                        and ({(fechaActualizacionAPartir.HasValue ? " fechaActualizacion > '" + ObtenerFechaStr(fechaActualizacionAPartir.Value) + "'" : "1=1")})
                ";

                return str;
            }


            /// <summary>
            /// Removes the row outright rather than setting Eliminado, so later listings no longer
            /// return it, whatever descartarEliminados is set to.
            /// </summary>
            public static string Eliminar(int id)
            {
                var xm = string.Empty;

                var str = $@"
                        delete from CatLogoRecargaServicio
                        where id = {id}                        
                ";

                return str;
            }

            /// <summary>
            /// Selects logos by an explicit id list with the same optional column and deletion
            /// filters as ObtenerLista. An empty list produces id in (), which SQL Server rejects
            /// as a syntax error.
            /// </summary>
            public static string ObtenerListaPorIds(List<int> idLogosDescargarImagen, bool descartarEliminados, bool ignorarImagen)
            {
                var xm = string.Empty;

                string idsConcatenados = string.Join(",", idLogosDescargarImagen);
                if (idsConcatenados.EndsWith(","))
                {
                    idsConcatenados = idsConcatenados.Substring(0, idsConcatenados.Length - 1);
                }

                var str = $@"
                        select 
                            {(!ignorarImagen ? "LogoBase64," : "")}
                             id,
                             Nombre,
                             NombresAplica,
                             FechaActualizacion,
                             Eliminado                            
                        from CatLogoRecargaServicio
                        where 1=1
                        and ({(descartarEliminados ? "eliminado = 0" : "1=1")})
                        and (id in ({idsConcatenados})) 
                ";

                return str;
            }
        }
    }
}
