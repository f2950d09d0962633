#pragma warning disable CS0436 // El tipo entra en conflicto con el tipo importado
using VELDEVAN.Base;
#pragma warning restore CS0436 // El tipo entra en conflicto con el tipo importado


namespace VELDEVAN.Clases
{
    public static class ConstantesDAO
    {
        
        /// <summary>
        /// The password placeholder in brackets is replaced by ReemplazarEtiquetaContrasenia on
        /// each read.
        /// </summary>
        public static string CandenaConexionRENDALORServidor
        {
            get
            {
                return ApuntarServidorBD(BDHelper.ReemplazarEtiquetaContrasenia("Data Source=tcp:dbserver.example,1433;Initial Catalog=RENDALORServidor;Integrated Security=False;Persist Security Info=True;User ID=dbuser@dbserver;Password=[PassRENDALORServidor];Connect Timeout=30;Encrypt=True"));
            }
        }

        /// <summary>
        /// Con la variable de entorno RALNONEX_SERVIDOR_BD (servidor y puerto, p. ej. 127.0.0.1,14330) la cadena
        /// apunta a ese servidor, sin cifrado; sin ella se regresa tal cual.
        /// </summary>
        public static string ApuntarServidorBD(string cadenaConexion)
        {
            string servidor = System.Environment.GetEnvironmentVariable("RALNONEX_SERVIDOR_BD");
            if (string.IsNullOrEmpty(servidor))
                return cadenaConexion;
            return new System.Data.SqlClient.SqlConnectionStringBuilder(cadenaConexion) { DataSource = servidor, Encrypt = false }.ConnectionString;
        }

    }
}
