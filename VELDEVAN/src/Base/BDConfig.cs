using System;
using RalnoNex.Clases.Sistema;
using RalnoNex.Enums;
using System.Data.SqlClient;
namespace VELDEVAN.Base
{
    /// <summary>
    /// Disposes ConexionUsar through Dispose; the finalizer disposes it only when this object created it.
    /// </summary>
    public class BDConfig : IDisposable
    {
        public string CadenaConexion { get; set; }
        public Int32 Timeout { get; set; }

        public SqlConnection ConexionUsar { get; set; }

        public int IdTipoCnxReemp { get; set; } = 0;

        private SqlConnection _conexionCreada;

        public BDConfig(string cadenaConexion, int? timeout = null)
        {
			CadenaConexion = cadenaConexion;
            if (Constantes.TargetDotNetActual != TargetDotNet.NETFULL)
            {

                //CORRECCION PARA QUE TOME RUTA ABSOLUTAA SI Y SI SOLO SI ESTA CON ATTACHDB
                if(CadenaConexion.ToLower().Contains("attachdbfilename"))
                {
                    // Rewrites the connection string only when it uses AttachDbFilename and the
                    // target is not .NET Framework.
                    CadenaConexion = BDHelper.AplicarReplacesDotNetCore(CadenaConexion);

                }
				

            }
			Timeout = timeout ?? 30;

            // Always null at this point, since properties are set only after the constructor runs;
            // BDConfig(SqlConnection) swaps in its own connection afterwards, and the one made
            // here is never disposed.
            if (ConexionUsar == null)
            {
                CadenaConexion = BDHelper.ReemplazarEtiquetaContrasenia(CadenaConexion);                

                ConexionUsar = new SqlConnection(CadenaConexion);
                _conexionCreada = ConexionUsar;
            }
        }


        /// <summary>
        /// A connection string read back from an open connection may no longer hold the password
        /// unless Persist Security Info is set.
        /// </summary>
        public BDConfig(SqlConnection cnx) : this(cnx.ConnectionString, cnx.ConnectionTimeout)
        {
            
            ConexionUsar = cnx;
        }

        /// <summary>
        /// Regresa la conexion asignada a la cadena
        /// </summary>
        /// <returns>la conexion SqlConnection</returns>
        public SqlConnection ObtenerConexion()
        {
            
                return ConexionUsar;
           
        }

        public void Dispose()
        {
            try
            {
                if (ConexionUsar != null)
                {
                    if (ConexionUsar.State != System.Data.ConnectionState.Closed)
                    {
                        ConexionUsar.Close();
                    }
                    ConexionUsar.Dispose();
                }
            }
            catch (Exception)
            {
                //omitir errores
            }
        }
        

        /// <summary>
        /// The finalizer disposes the connection only when this object created it; a caller-supplied
        /// connection is left to the caller.
        /// </summary>
        ~BDConfig()
        {
            if (ConexionUsar != null && ReferenceEquals(ConexionUsar, _conexionCreada))
            {
                this.Dispose();
            }
        }

    }
}
