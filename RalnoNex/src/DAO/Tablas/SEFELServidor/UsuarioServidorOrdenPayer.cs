/*
 * Defines a payer table with an Id and, unless ignorarCampos is true, UsuarioServidorOrdenId plus
 * six MPPayer string columns. It declares no typed accessors, and its constraint script is empty.
 */
using VELDEVAN.Base;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace RalnoNex.DAO.Tablas.SEFELServidor
{
    public class UsuarioServidorOrdenPayer : Tabla
    {
        public UsuarioServidorOrdenPayer() : this(false)
        {
        }

        public UsuarioServidorOrdenPayer(System.Boolean ignorarCampos)
        {
            Campos = new List<Campo>() { new Campo<int>("Id", null, 0, 0, true, true) };

            IgnorandoCampos = ignorarCampos;
            if (!ignorarCampos)
            {
                // Every string column here passes null and 50, email and phone number included.
                Campos.AddRange(new List<Campo>() { 
                    new Campo<int>("UsuarioServidorOrdenId")
                    , new Campo<string>("MPPayerId", null, 50)
                    , new Campo<string>("MPPayerType", null, 50)
                    , new Campo<string>("MPPayerEmail", null, 50)
                    , new Campo<string>("MPPayerPhoneNumber", null, 50)
                    , new Campo<string>("MPPayerFirstName", null, 50)
                    , new Campo<string>("MPPayerLastName", null, 50)
            });
            }           

            Nombre = MethodBase.GetCurrentMethod().DeclaringType.Name;
        }//end of constructor()

        public override string ObtenerConstraintsTriggersIndicesDefaults()
        {
            // Returns string.Empty, so this table adds no SQL after its columns.
            return string.Empty;
        }
    }
}
