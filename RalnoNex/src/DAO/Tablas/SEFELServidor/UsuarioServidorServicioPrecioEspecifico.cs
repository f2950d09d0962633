/*
 * Defines a table that stores a PrecioUnitario for a pair of IdUsuarioServidorServicio and
 * IdUsuarioServidor values. Only Id is present when ignorarCampos is true, and no defaults are
 * defined.
 */
using VELDEVAN.Base;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace RalnoNex.DAO.Tablas.SEFELServidor
{
    public class UsuarioServidorServicioPrecioEspecifico : Tabla
    {
        public UsuarioServidorServicioPrecioEspecifico() : this(false)
        {
        }

        public UsuarioServidorServicioPrecioEspecifico(System.Boolean ignorarCampos)
        {
            Campos = new List<Campo>() { new Campo<int>("Id", null, 0, 0, true, true) };

            IgnorandoCampos = ignorarCampos;
            if (!ignorarCampos)
            {
                Campos.AddRange(new List<Campo>() { 
                    new Campo<int>("IdUsuarioServidorServicio")
                    , new Campo<int>("IdUsuarioServidor")
                    , new Campo<decimal>("PrecioUnitario", null, 8, 4)
            });
            }           

            Nombre = MethodBase.GetCurrentMethod().DeclaringType.Name;
        }//end of constructor()

        public override string ObtenerConstraintsTriggersIndicesDefaults()
        {
            return string.Empty;
        }
    }
}
