/*
 * Declares the EmisorCredencial table. Its full form stores a byte IdPAC, Usuario and Contrasenia
 * of up to 100 characters each, IdEstatus, FechaActualizacion, Eliminado and IdUsuarioServidor.
 * The identity Id and the Guid are declared before the ignorarCampos check, so they appear in both
 * forms.
 */
using VELDEVAN.Base;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Reflection;

namespace RalnoNex.DAO.Tablas.SEFEL
{
    public class EmisorCredencial : Tabla
    {
        public EmisorCredencial() : this(false)
        {
        }

        public EmisorCredencial(bool ignorarCampos)
        {
            Campos = new List<Campo>
        {
            new Campo<int>("Id", Id: true, Identidad: true),
            new Campo<Guid>("Guid")
        };

            IgnorandoCampos = ignorarCampos;

            if (!ignorarCampos)
            {
                Campos.AddRange(new List<Campo>
                { 
                    new Campo<byte>("IdPAC"),
                    new Campo<string>("Usuario", Tamano: 100),
                    new Campo<string>("Contrasenia", Tamano: 100),
                    new Campo<byte>("IdEstatus"),
                    new Campo<DateTime>("FechaActualizacion"),
                    new Campo<bool>("Eliminado"),
                    new Campo<int>("IdUsuarioServidor")
                });
            }

            // Takes the name EmisorCredencial from the constructor's declaring type, after the
            // column list is complete.
            Nombre = MethodBase.GetCurrentMethod().DeclaringType.Name;
        }
        public override string ObtenerConstraintsTriggersIndicesDefaults()
        {
            return string.Empty;
        }
    }
}
