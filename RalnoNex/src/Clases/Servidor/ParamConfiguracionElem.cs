using RalnoNex.Enums;

namespace RalnoNex.Clases.Servidor
{
    /// <summary>
    /// Parámetro de configuración con su valor, tal como se carga con el usuario servidor
    /// </summary>
    public class ParamConfiguracionElem
    {
        public ParamConfiguracion ParamConfiguracion { get; }
        public string Valor { get; }

        public ParamConfiguracionElem(ParamConfiguracion paramConfiguracion, string valor)
        {
            ParamConfiguracion = paramConfiguracion;
            Valor = valor;
        }
    }
}
