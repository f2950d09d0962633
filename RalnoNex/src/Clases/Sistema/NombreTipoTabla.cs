using System;

namespace RalnoNex.Clases.Sistema
{
    public class NombreTipoTabla
    {
        #region * Variables Globales *

        /// <summary>
        /// Variable para obtener el tipo de la tabla.
        /// </summary>
        public Type Tipo;

        /// <summary>
        /// Variable para obtener el nombre de la tabla.
        /// </summary>
        public string Nombre;

        #endregion
    }
}
