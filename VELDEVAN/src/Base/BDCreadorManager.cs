/*
 * Creates a client database on an allowed SQL Server host, then can empty it and reset its key
 * table. CrearBaseDeDatosPorBase parses the user's connection string and matches its server name
 * against the permitted list. By server type it then picks a restore script and an admin
 * connection string that points at master, rdsadmin or a LocalDB file. On Amazon RDS the restore
 * runs as an asynchronous task whose status is polled, while the other listed types run the script
 * directly. The cleanup step reconnects with the user's own connection string, so the database
 * must exist by then.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
#pragma warning disable CS0436 // El tipo entra en conflicto con el tipo importado
using RalnoNex.Enums;
#pragma warning restore CS0436 // El tipo entra en conflicto con el tipo importado

namespace VELDEVAN.Base
{
    public static class BDCreadorManager
    {
        /// <summary>
        /// limpiarBaseDatos defaults to true, so leaving it out wipes every table after creation.
        /// Throws ValidationException when the server is not permitted, or when the RDS restore
        /// fails or runs out of time.
        /// </summary>
        public async static Task CrearBaseDeDatosPorBase(string cadenaConexionUsr, bool limpiarBaseDatos = true)
        {
            //1- obtenemos los datos de la conexión
            var datosCnxUsr = RalnoNex.Clases.Sistema.Utilerias.Red.ObtenerDatosCadenaConexion(cadenaConexionUsr);
            //2-obtenemos las opciones a partir de como se llama el server db que estó en el file
            var opcServer = RalnoNex.Clases.Sistema.Constantes.ServidoresPermitidos.Where(item => item.Nombre.Trim().ToLower() == datosCnxUsr.Servidor.Trim().ToLower()).FirstOrDefault();

            if (opcServer == null) throw new  System.ComponentModel.DataAnnotations.ValidationException("Servidor no encontrado en la lista de permitidos");

            //3- dependiendo de que server es obtenmos el script a ejecutar
            string scribRestaurarBase = ObtenerScriptPorTipoServidor(datosCnxUsr, opcServer);

            //4- obtenemos la cadena a ejecutar en master o admin
            string cadenaConexionAdminOMaster = ObtenerCadenaConexionAdminOMaster(datosCnxUsr);
            
            // Uses the same login and timeout as the user connection but points at the admin
            // database, since the target database may not exist yet.
            BDConfig bdCfgMasterAdmin = new BDConfig(cadenaConexionAdminOMaster);

            // A server type with no case here runs no creation script and goes straight to the
            // cleanup step.
            switch (opcServer.TipoServidor)
            {
                
                case TipoServidorPermitidoRENDALOR.SQLCompleto:
                case TipoServidorPermitidoRENDALOR.SqlDocker:
                case TipoServidorPermitidoRENDALOR.LocalDB:
                    // ScriptManager.Ejecutar is synchronous, so it runs on the thread pool and the
                    // caller can await it.
                    await Task.Run(() =>
                    {
                        //aqui no hay problema si no crea o si ya existe la base de datos
                        ScriptManager.Ejecutar(scribRestaurarBase, bdCfgMasterAdmin);
                    });
                    break;
                case TipoServidorPermitidoRENDALOR.AmazonRDS:

                    // The RDS restore answers with a task row instead of finishing within the
                    // call, so it is run as a query and then polled.
                    if (!await EjecutarCrearBDYEsperarResultado(scribRestaurarBase, bdCfgMasterAdmin))
                    {
						throw new System.ComponentModel.DataAnnotations.ValidationException("No se pudo crear la base de datos");
					}

                    break;
            }
            //5- eliminamos los datos y ponemos la llave defalt
            if (limpiarBaseDatos)
            {
                // Switches the batch to the new database. The name is bracket-escaped so a ']'
                // inside it cannot close the identifier early.
                string scriptLimpiarYPonerLlaveDefault = $@"
                    use [{EscaparIdentificador(datosCnxUsr.BaseDatos)}]                                         
                ";
                // Triggers and foreign-key checks are switched off before the per-table DELETE, so
                // rows can be removed in any table order without firing trigger logic; both are
                // switched back on afterwards. QUOTED_IDENTIFIER is set inside each DELETE batch
                // because deletes on tables with filtered indexes or indexed computed columns
                // require it.
                scriptLimpiarYPonerLlaveDefault += @"
                    
                    EXEC sp_MSForEachTable 'DISABLE TRIGGER ALL ON ?'
                     
                    EXEC sp_MSForEachTable 'ALTER TABLE ? NOCHECK CONSTRAINT ALL'
                   
                    --EXEC sp_MSForEachTable 'DELETE FROM ?'
                    EXEC sp_MSForEachTable 'SET QUOTED_IDENTIFIER ON; DELETE FROM ?'
                    
                    EXEC sp_MSForEachTable 'ALTER TABLE ? CHECK CONSTRAINT ALL'
                    
                    EXEC sp_MSForEachTable 'ENABLE TRIGGER ALL ON ?'                    

                ";
                // LlaveSistema is emptied and then gets a single default key row, stamped with the
                // server's current time.
                scriptLimpiarYPonerLlaveDefault += @"                     

                    delete from LlaveSistema

                    --insertamos llave default
                    insert into LlaveSistema (Llave,fechaactualizacion) values ('[LLAVE_DEFAULT_PLACEHOLDER]',getdate())
                ";
                // A fresh BDConfig on the user's string, so the cleanup runs as the user inside
                // the restored database instead of through the admin connection.
                BDConfig bdCfgUsr = new BDConfig(cadenaConexionUsr);
                await Task.Run(() =>
                {
                    ScriptManager.Ejecutar(scriptLimpiarYPonerLlaveDefault, bdCfgUsr);
                });


            }

        }

        /// <summary>
        /// Expects the restore query to return a row with task_id and lifecycle columns. A missing
        /// row or column throws before any polling starts.
        /// </summary>
        private async static Task<bool> EjecutarCrearBDYEsperarResultado(string scribRestaurarBase,BDConfig bdCfg)
        {
            var dtResultado = ScriptManager.Consultar(scribRestaurarBase, bdCfg);
            var taskId = Convert.ToInt32(dtResultado.Rows[0]["task_id"]);
            var lifeCycle = dtResultado.Rows[0]["lifecycle"].ToString();

            // The first status must read "created" in any letter case. Any other value, including
            // an empty one, counts as a failed submission.
            if (!string.IsNullOrEmpty(lifeCycle) && lifeCycle.ToLower() == "created")
            {
                int conta = 0;

				// Polls rds_task_status every 2 seconds until lifecycle reads "success".
				while ((lifeCycle ?? "").Trim().ToLower() != "success")
                {
                    await Task.Delay(2000);

					var dtRes = ScriptManager.Consultar($"exec msdb..rds_task_status @task_id= {taskId}", bdCfg);

                    lifeCycle = dtRes.Rows[0]["lifecycle"].ToString();
                    conta++;

					// Stops on an "error" status, or once the counter passes 120. That happens
					// after the 121st poll, about 242 seconds of waiting. An error carries the
					// task_info text, and a timeout carries the original script.
					if (conta > 120 || (lifeCycle ?? "").ToLower()=="error")
                    {
                        if ((lifeCycle ?? "").ToLower() == "error")
                        {
							throw new System.ComponentModel.DataAnnotations.ValidationException("Se superó el maximo de espera de comando de crear base de datos:" + dtRes.Rows[0]["task_info"].ToString());

						}
						else
                        {
							throw new System.ComponentModel.DataAnnotations.ValidationException("Se superó el maximo de espera de comando de crear base de datos:" + scribRestaurarBase);

						}

					}


				}

                return true;
			}
            else
            {
				throw new System.ComponentModel.DataAnnotations.ValidationException("Error en comando crear BD, no se recibió el lifecycle 'CREATED': " + scribRestaurarBase);

			}

		}
        
        /// <summary>
        /// Returns a connection string with the same server, credentials, integrated-security flag
        /// and timeout as datosCnx, changing only the database. It repeats the allowed-server
        /// lookup, so an unknown server throws the same ValidationException.
        /// </summary>
        private static string ObtenerCadenaConexionAdminOMaster(RalnoNex.Clases.Sistema.Utilerias.Red.DatosConexionBD datosCnx)
        {
            
            var opcServer = RalnoNex.Clases.Sistema.Constantes.ServidoresPermitidos.Where(item => item.Nombre.Trim().ToLower() == datosCnx.Servidor.Trim().ToLower()).FirstOrDefault();

            if (opcServer != null)
            {
				string nombreBase = string.Empty;

				switch (opcServer.TipoServidor)
				{
					case TipoServidorPermitidoRENDALOR.SQLCompleto:
					case TipoServidorPermitidoRENDALOR.SqlDocker:
                        nombreBase = "master";
						break;
					case TipoServidorPermitidoRENDALOR.AmazonRDS:
                        nombreBase = "rdsadmin";
						break;
                    case TipoServidorPermitidoRENDALOR.LocalDB:
                        // For LocalDB the admin connection names an mdf file under |DataDirectory|
                        // instead of a catalog. A type with no case leaves the database name
                        // empty.
                        nombreBase = "|DataDirectory|\\DAO\\SEFELPOS.mdf";
                        break;
				}

				return RalnoNex.Clases.Sistema.Utilerias.Red.ObtenerCadenaConexion(new RalnoNex.Clases.Sistema.Utilerias.Red.DatosConexionBD()
                {
                    BaseDatos = nombreBase,
                    Contrasenia = datosCnx.Contrasenia,
                    GuardarContrasenia = datosCnx.GuardarContrasenia,
                    SegundosTimeout = datosCnx.SegundosTimeout,
                    SeguridadIntegrada = datosCnx.SeguridadIntegrada,
                    Servidor = datosCnx.Servidor,
                    Usuario = datosCnx.Usuario

                });


            }else throw new  System.ComponentModel.DataAnnotations.ValidationException("Servidor no encontrado en la lista de permitidos");

        }

        /// <summary>
        /// Doubles each ']' so the value can sit inside [...]: "a]b" becomes "a]]b". Null stays
        /// null.
        /// </summary>
        private static string EscaparIdentificador(string nombre) => nombre?.Replace("]", "]]");

        /// <summary>
        /// Doubles single quotes so the value can sit inside '...' literals: "O'Neil" becomes
        /// "O''Neil". Null stays null.
        /// </summary>
        private static string EscaparLiteral(string valor) => valor?.Replace("'", "''");

        private static string ObtenerScriptPorTipoServidor(RalnoNex.Clases.Sistema.Utilerias.Red.DatosConexionBD datosCnx, RalnoNex.Clases.Sistema.ServidorPermitidoRENDALOR servPerm)
        {

                return ObtenerScriptRestaurarPorTipoServidor(servPerm.TipoServidor, datosCnx);
        }

        /// <summary>
        /// Only AmazonRDS and SqlDocker produce a script. SQLCompleto, LocalDB and any other type
        /// get an empty string, which is still handed to ScriptManager.Ejecutar.
        /// </summary>
        private static string ObtenerScriptRestaurarPorTipoServidor(TipoServidorPermitidoRENDALOR tipoServidor, RalnoNex.Clases.Sistema.Utilerias.Red.DatosConexionBD datosCnx)
        {
            string script = string.Empty;

            switch (tipoServidor)
            {
                case TipoServidorPermitidoRENDALOR.AmazonRDS:
                    // The database name goes in as a quoted string parameter, so it is escaped as
                    // a literal, not as an identifier.
                    script = $@"
                            ---restaurar (no debe existir)                     
                            exec msdb.dbo.rds_restore_database 
                                    @restore_db_name='{EscaparLiteral(datosCnx.BaseDatos)}', 
                                    @s3_arn_to_restore_from='arn:aws:s3:::backups.example/SEFELPOSBase.bak';
                        ";
                    break;
                case TipoServidorPermitidoRENDALOR.SqlDocker:
                    // Restores the backup file inside the container and moves its logical data and
                    // log files to new files named after the target database, so restores under
                    // different names do not overwrite each other's files. STATS = 5 reports
                    // progress every 5 percent.
                    script = $@"                              
                               USE [master]

            RESTORE DATABASE [{EscaparIdentificador(datosCnx.BaseDatos)}] FROM  DISK = N'/var/opt/mssql/SEFELPOSBase.bak' WITH  FILE = 1,
            MOVE N'SEFELPOSDemo' TO N'/var/opt/mssql/data/{EscaparLiteral(datosCnx.BaseDatos)}.mdf', 
            MOVE N'SEFELPOSDemo_log' TO N'/var/opt/mssql/data/{EscaparLiteral(datosCnx.BaseDatos)}_log.ldf',  NOUNLOAD,  STATS = 5


                                --ALTER DATABASE SEFELPOSBase SET SINGLE_USER WITH ROLLBACK IMMEDIATE
                               -- ALTER DATABASE SEFELPOSBase MODIFY NAME = SEFELPOSDemo;
                                
                               -- ALTER DATABASE SEFELPOSDemo SET MULTI_USER

                        ";
                    break;
            }
            return script;
        }
    }
}
