/*
 * Defines a service table with code, title, description, type, price, tax flag, image URL, JSON
 * properties, status and plugin id columns, all added only when ignorarCampos is false. Nombre
 * comes from the class name. As in the order table, the script sets 0 as the IdPlugin default.
 */
using VELDEVAN.Base;
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace RalnoNex.DAO.Tablas.SEFELServidor
{
    public class UsuarioServidorServicio : Tabla
    {
        public UsuarioServidorServicio() : this(false)
        {
        }

        public UsuarioServidorServicio(System.Boolean ignorarCampos)
        {
            Campos = new List<Campo>() { new Campo<int>("Id", null, 0, 0, true, true) };

            IgnorandoCampos = ignorarCampos;
            if (!ignorarCampos)
            {
                Campos.AddRange(new List<Campo>() { 
                    new Campo<string>("ClvArt", null, 25)
                    , new Campo<string>("Titulo", null, 255)
                    , new Campo<string>("Descripcion", null, Int32.MaxValue)
                    , new Campo<int>("IdTipoServicioSEFEL")
                    , new Campo<decimal>("PrecioUnitario", SqlDbType.Money)
                    , new Campo<bool>("AplicaIVA")
                    , new Campo<string>("UrlImagen", null, Int32.MaxValue)
                    , new Campo<string>("PropiedadesJson", null, Int32.MaxValue)
                    , new Campo<byte>("IdEstatus")
                    , new Campo<int>("IdPlugin")
            });
            }           

            Nombre = MethodBase.GetCurrentMethod().DeclaringType.Name;
        }//end of constructor()

        public override string ObtenerConstraintsTriggersIndicesDefaults()
        {
            // The literal [UsuarioServidorServicio] equals Nombre, which is set from the class
            // name at the end of the constructor.
            return @" ALTER TABLE [dbo].[UsuarioServidorServicio] ADD  DEFAULT ((0)) FOR [IdPlugin] ";
        }
    }
}
