/*
 * Describes the ComplementoPago table as a list of typed Campo entries on a Tabla base. The
 * constructor declares the Guid key, adds the nine other columns unless ignorarCampos is true,
 * records that flag and takes the table name from the class. Size settings are given per column,
 * for example Monto as decimal 18,4.
 */
using VELDEVAN.Base;
using System;
using System.Collections.Generic;

namespace RalnoNex.DAO.Tablas.SEFEL
{
   public class ComplementoPago : Tabla
    {
        /// <summary>
        /// The parameterless form declares every column.
        /// </summary>
        public ComplementoPago() : this(false)
        {
           
        }

        /// <summary>
        /// When ignorarCampos is true, only the Guid primary key is declared.
        /// </summary>
        public ComplementoPago(bool ignorarCampos)
        {

            Campos = new()
            {
                new Campo<Guid>("Guid", Id: true),
            };

            IgnorandoCampos = ignorarCampos;

            if(!ignorarCampos)
            {
                // Added after the key, so Guid stays first in Campos.
                Campos.AddRange(new List<Campo>()
                {
                    new Campo<Guid>("GuidComprobante"),
                    new Campo<DateTime>("Fecha"),
                    new Campo<decimal>("Monto", Precision: 18, Escala: 4),
                    new Campo<DateTime>("FechaActualizacion"),
                    new Campo<bool>("Eliminado"),
                    new Campo<byte>("IdEstatus"),
                    new Campo<int>("IdUsuarioServidor"),
                    new Campo<string>("Version", Tamano: 10),
                    new Campo<string>("PropiedadesJsonStr", Tamano: int.MaxValue),
                });

            }


            // The table name is the class name, "ComplementoPago".
            Nombre = System.Reflection.MethodBase.GetCurrentMethod()!.DeclaringType!.Name;

        }

        public override string ObtenerConstraintsTriggersIndicesDefaults()
        {
            // Always empty for this table.
            var result = string.Empty;
            return result;
        }
    }
}
