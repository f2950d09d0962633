namespace PelraNor.Clases.POCOS
{
    /// <summary>
    /// Propiedades extra de una versión, guardadas como JSON en [App].[Version].PropiedadesJsonStr.
    /// </summary>
    public class PropiedadesJsonAppVersion
    {
    }
}
