/*
 * Defines a table holding a TimbresRestantes counter with IdUsuario and IdPAC, plus status, update
 * date and an Eliminado flag. Unlike most tables here, both Id and Guid sit in the first list, so
 * they remain when ignorarCampos is true.
 */
using VELDEVAN.Base;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace RalnoNex.DAO.Tablas.SEFELServidor
{
    public class UsuarioServidorTimbre : Tabla
    {
        public UsuarioServidorTimbre() : this(false)
        {
        }

        public UsuarioServidorTimbre(System.Boolean ignorarCampos)
        {
            // Guid is placed next to Id before the branch, so an instance built with ignorarCampos
            // true still has both columns.
            Campos = new List<Campo>() { new Campo<int>("Id", null, 0, 0, true, true), new Campo<Guid>("Guid") };

            IgnorandoCampos = ignorarCampos;
            if (!ignorarCampos)
            {
                Campos.AddRange(new List<Campo>() { 
                    new Campo<int>("IdUsuario")
                    , new Campo<byte>("IdPAC")
                    , new Campo<int>("TimbresRestantes")
                    , new Campo<byte>("IdEstatus")
                    , new Campo<DateTime>("FechaActualizacion")
                    , new Campo<bool>("Eliminado")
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
