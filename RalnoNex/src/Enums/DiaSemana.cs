/*
 * Lunes is 1 through Domingo 7, with NoSeleccionado as 0. System.DayOfWeek numbers Sunday as 0, so
 * its values don't cast across directly.
 */
using System.ComponentModel;

namespace RalnoNex.Enums
{
    public enum DiaSemana
    {
        [Description("[No Seleccionado]")]
        NoSeleccionado = 0,
        Lunes = 1,
        Martes = 2,
        [Description("Miércoles")]
        Miercoles = 3,
        Jueves = 4,
        Viernes = 5,
        [Description("Sábado")]
        Sabado = 6,
        Domingo = 7
    }
}
