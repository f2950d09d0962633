using System.IO;

namespace RalnoNex.Clases.Sistema
{
    /// <summary>
    /// Utilerías de la aplicación de escritorio (NetX)
    /// </summary>
    public static class UtileriasNetX
    {
        /// <summary>
        /// Carpeta y archivo donde la aplicación de escritorio deja la bitácora de errores no controlados
        /// </summary>
        private const string CarpetaErrorNoControladoLog = @"C:\RENDALOR\POS";
        private const string ArchivoErrorNoControladoLog = @"C:\RENDALOR\POS\ErrorNoControlado.log";

        /// <summary>
        /// Verifica que exista la bitácora de errores no controlados (y su carpeta); si no existe la crea vacía,
        /// para que después se le pueda agregar texto con File.AppendAllText
        /// </summary>
        public static void VerificarExistenciaErrorNoControladoLog()
        {
            if (!Directory.Exists(CarpetaErrorNoControladoLog))
            {
                Directory.CreateDirectory(CarpetaErrorNoControladoLog);
            }

            if (!File.Exists(ArchivoErrorNoControladoLog))
            {
                File.WriteAllText(ArchivoErrorNoControladoLog, string.Empty);
            }
        }
    }
}
