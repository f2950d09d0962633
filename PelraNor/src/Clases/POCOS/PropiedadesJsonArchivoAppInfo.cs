namespace PelraNor.Clases.POCOS
{
    /// <summary>
    /// Propiedades extra de una versión de archivo, guardadas como JSON en [App].[ArchivoVersion].PropiedadesJsonStr.
    /// </summary>
    public class PropiedadesJsonArchivoAppInfo
    {
    }
}
