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
                return BDHelper.ReemplazarEtiquetaContrasenia("Data Source=tcp:dbserver.example,1433;Initial Catalog=RENDALORServidor;Integrated Security=False;Persist Security Info=True;User ID=dbuser@dbserver;Password=[PassRENDALORServidor];Connect Timeout=30;Encrypt=True");
            }
        }

    }
}
