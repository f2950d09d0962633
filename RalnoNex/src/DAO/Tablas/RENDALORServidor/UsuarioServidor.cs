/*
 * Defines the UsuarioServidor table as Campo columns for the Tabla base, with no extra SQL. The
 * constructor builds the whole definition: Id and Guid always, and the remaining columns only for
 * a full definition.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using VELDEVAN.Base;

namespace RalnoNex.DAO.Tablas.RENDALORServidor
{
    public class UsuarioServidor: Tabla
    {
        public UsuarioServidor() : this(false)
        {
            
        }

        public UsuarioServidor(bool ignorarCampos)
        {
            // Id is built with the fifth and sixth arguments true, unlike every other column here.
            // Guid sits in the same always-present list, so both remain when ignorarCampos is
            // true.
            this.Campos = new List<Campo>{new Campo<Int32>("Id", SqlDbType.Int, 0, 0, true, true, false, null, false,null), new Campo<Guid>("Guid", SqlDbType.UniqueIdentifier, 0, 0, false, false, false, null, false,null), };
            this.IgnorandoCampos = ignorarCampos;
            if (ignorarCampos == false)
            {
                // Adds 25 columns in one list when ignorarCampos is false. PrecioTimbreSinIva is
                // the only column here with a nonzero fourth argument (8 and 4 for the third and
                // fourth). NVarChar columns differ in the third argument, for example 128 for
                // Contrasenia and 2147483647, equal to Int32.MaxValue, for ArchivoLlave and
                // Observaciones.
                this.Campos.AddRange(new List<Campo>{new Campo<string>("Nombre", SqlDbType.NVarChar, 255, 0, false, false, false, null, false,null),new Campo<DateTime>("FechaAlta", SqlDbType.DateTime, 0, 0, false, false, false, null, false,null),new Campo<byte>("IdEstatus", SqlDbType.TinyInt, 0, 0, false, false, false, null, false,null),new Campo<DateTime>("FechaActualizacion", SqlDbType.DateTime, 0, 0, false, false, false, null, false,null),new Campo<bool>("Eliminado", SqlDbType.Bit, 0, 0, false, false, false, null, false,null),new Campo<string>("Contrasenia", SqlDbType.NVarChar, 128, 0, false, false, false, null, false,null),new Campo<string>("NombreUsuario", SqlDbType.NVarChar, 150, 0, false, false, false, null, false,null),new Campo<string>("Correo", SqlDbType.NVarChar, 255, 0, false, false, false, null, false,null),new Campo<Int32>("IdTipoUsuario", SqlDbType.Int, 0, 0, false, false, false, null, false,null),new Campo<Int32>("IdUsuarioServidorPadre", SqlDbType.Int, 0, 0, false, false, false, null, false,null),new Campo<decimal>("PrecioTimbreSinIva", SqlDbType.Decimal, 8, 4, false, false, false, null, false,null),new Campo<string>("RFC", SqlDbType.NVarChar, 25, 0, false, false, false, null, false,null),new Campo<string>("ArchivoLlave", SqlDbType.NVarChar, 2147483647, 0, false, false, false, null, false,null),new Campo<string>("Telefono", SqlDbType.NVarChar, 50, 0, false, false, false, null, false,null),new Campo<string>("Observaciones", SqlDbType.NVarChar, 2147483647, 0, false, false, false, null, false,null),new Campo<Int32>("IdIdentificadorApp", SqlDbType.Int, 0, 0, false, false, false, null, false,null),new Campo<bool>("EsDentePRO", SqlDbType.Bit, 0, 0, false, false, false, null, false,null),new Campo<bool>("EsSEFELPOS", SqlDbType.Bit, 0, 0, false, false, false, null, false,null),new Campo<bool>("EsSEFELite", SqlDbType.Bit, 0, 0, false, false, false, null, false,null),new Campo<bool>("EsSEFELREST", SqlDbType.Bit, 0, 0, false, false, false, null, false,null),new Campo<bool>("ManejaTimbrado", SqlDbType.Bit, 0, 0, false, false, false, null, false,null),new Campo<bool>("EsSoloMovil", SqlDbType.Bit, 0, 0, false, false, false, null, false,null),new Campo<string>("PropiedadesJson", SqlDbType.NVarChar, 2147483647, 0, false, false, false, null, false,null),new Campo<bool>("EsSEFELEDR", SqlDbType.Bit, 0, 0, false, false, false, null, false,null),new Campo<bool>("EsSEFELClub", SqlDbType.Bit, 0, 0, false, false, false, null, false,null)});
            }
            // Nombre resolves to "UsuarioServidor", the declaring type of this constructor, and is
            // set after Campos.
            this.Nombre = MethodBase.GetCurrentMethod().DeclaringType.Name;
        }
        
        /// <summary>
        /// Returns no SQL, so this table gets no constraints, triggers, indexes or defaults from
        /// here.
        /// </summary>
        public override string ObtenerConstraintsTriggersIndicesDefaults()
        {
            return string.Empty;
        }
    }
}
