/*
 * Removes an emitter location in one SQL batch. It first flags the linked Ubicacion row as deleted
 * with the current time, finding it through the EmisorUbicaciones link row, and then deletes that
 * link row. The order matters because the update's subquery needs the link row that the delete
 * removes. The method returns true unconditionally.
 */
using VELDEVAN.Base;
using RalnoNex.Clases;
using RalnoNex.Clases.Sistema;
using RalnoNex.DAO.Tablas.SEFEL;
using RalnoNex.Enums;
using System;
using System.Linq;
using System.Transactions;

namespace RalnoNex.DAO
{
    public static partial class BDManager
    {
        public static partial class SEFEL
        {
            public static partial class EmisorUbicacion
            {
                public static bool Eliminar(int idEmisorUbicacionEliminar)
                {
                    BDHelper.Ejecutar(BDManager.ObtenerBDConfig(), $@"
                            update Ubicacion 
                            set Eliminado = 1,
                            FechaActualizacion = {BDHelper.FechaSQL(DateTime.Now, true)}
                            where Id = (select top 1 IdUbicacion from EmisorUbicaciones (nolock) where Id = {idEmisorUbicacionEliminar})

                            delete from EmisorUbicaciones
                            where Id = {idEmisorUbicacionEliminar}
                    ");

                    return true;
                }
            }
        }
    }
}
