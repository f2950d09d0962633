using System;

namespace RalnoNex.Clases.Sistema
{
    /// <summary>
    /// A serializable name/value pair; the empty constructor lets serializers create it.
    /// </summary>
    [Serializable]
    public class Par
    {
        public string Nombre { get; set; }
        public string Valor { get; set; }
        public Par()
        {

        }
       
    }
}
