namespace RalnoNex.Enums
{
    public enum BaseDeDatos
    {
        RENDALOR = 1,
        RENDALORServidor = 2,
        /// <summary>
        /// Esquema [App] (versiones, archivos de las apps) que vive en la BD RENDALORServidor
        /// </summary>
        SACCore = 3,
    }
}
