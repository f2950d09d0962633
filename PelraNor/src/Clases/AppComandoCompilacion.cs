/*
 * Plain data record linking an app to a named command and a byte ordering value.
 */
namespace PelraNor.Clases
{
    public class AppComandoCompilacion
    {
        public int Id { get; set; }
        public AppInfo App { get; set; }
        public string Nombre { get; set; }
        public string Comando { get; set; }
        public byte Orden { get; set; }
    }
}
