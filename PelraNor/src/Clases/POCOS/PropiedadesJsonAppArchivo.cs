namespace PelraNor.Clases.POCOS
{
    /// <summary>
    /// Propiedades extra de un archivo, guardadas como JSON en [App].[Archivo].PropiedadesJsonStr.
    /// </summary>
    public class PropiedadesJsonAppArchivo
    {
    }
}
