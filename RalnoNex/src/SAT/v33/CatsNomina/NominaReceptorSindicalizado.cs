/*
 * Three-way choice whose 0-valued NoSeleccionado is the default, so an unset field reads as no
 * answer, not as No.
 */
namespace RalnoNex.SAT.v33.CatsNomina {


    public enum NominaReceptorSindicalizado {
        NoSeleccionado,

        Sí,

        No,
    }
}
