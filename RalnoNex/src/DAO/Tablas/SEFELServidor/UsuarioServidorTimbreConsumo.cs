/*
 * Defines a table that shares Id, Guid, IdUsuario, IdPAC, IdEstatus, FechaActualizacion and
 * Eliminado with UsuarioServidorTimbre. It adds Cantidad and IdTipoConsumo, plus GuidUsuarioSEFEL,
 * NombreUsuarioSEFEL, GuidComprobante and FolioFiscal. Id and Guid are kept even when
 * ignorarCampos is true, and nine columns have typed accessors looked up by name.
 */
using VELDEVAN.Base;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace RalnoNex.DAO.Tablas.SEFELServidor
{
    public class UsuarioServidorTimbreConsumo : Tabla
    {
        #region Columnas
        // Miembros tipados de las columnas que se usan por nombre (nameof) al guardar
        public Campo<int> Id => ObtenerCampo<int>(nameof(Id));
        /// <summary>
        /// nameof(Guid) yields "Guid", the property's own name, which matches the column added next
        /// to Id; System.Guid is spelled out for the generic type.
        /// </summary>
        public Campo<System.Guid> Guid => ObtenerCampo<System.Guid>(nameof(Guid));
        public Campo<int> IdUsuario => ObtenerCampo<int>(nameof(IdUsuario));
        public Campo<byte> IdPAC => ObtenerCampo<byte>(nameof(IdPAC));
        /// <summary>
        /// Cantidad is a byte both here and in the constructor, so one row records at most 255; a
        /// value such as 300 does not fit the type.
        /// </summary>
        public Campo<byte> Cantidad => ObtenerCampo<byte>(nameof(Cantidad));
        public Campo<System.DateTime> FechaActualizacion => ObtenerCampo<System.DateTime>(nameof(FechaActualizacion));
        public Campo<byte> IdEstatus => ObtenerCampo<byte>(nameof(IdEstatus));
        public Campo<bool> Eliminado => ObtenerCampo<bool>(nameof(Eliminado));
        /// <summary>
        /// GuidUsuarioSEFEL, NombreUsuarioSEFEL, GuidComprobante and FolioFiscal have no accessor
        /// and exist only in the column list.
        /// </summary>
        public Campo<byte> IdTipoConsumo => ObtenerCampo<byte>(nameof(IdTipoConsumo));
        #endregion

        public UsuarioServidorTimbreConsumo() : this(false)
        {
        }

        public UsuarioServidorTimbreConsumo(System.Boolean ignorarCampos)
        {
            // Id and Guid are both added before the branch, so with ignorarCampos true these two
            // accessors still find their columns while the other seven do not.
            Campos = new List<Campo>() { new Campo<int>("Id", null, 0, 0, true, true), new Campo<Guid>("Guid") };

            IgnorandoCampos = ignorarCampos;
            if (!ignorarCampos)
            {
                Campos.AddRange(new List<Campo>() { 
                    new Campo<int>("IdUsuario")
                    , new Campo<byte>("IdPAC")
                    , new Campo<Guid>("GuidUsuarioSEFEL")
                    , new Campo<string>("NombreUsuarioSEFEL", null, 255)
                    , new Campo<Guid>("GuidComprobante")
                    , new Campo<string>("FolioFiscal", null, 40)
                    , new Campo<byte>("Cantidad")
                    , new Campo<DateTime>("FechaActualizacion")
                    , new Campo<byte>("IdEstatus")
                    , new Campo<bool>("Eliminado")
                    , new Campo<byte>("IdTipoConsumo")
                    
            });
            }           

            // Nombre becomes "UsuarioServidorTimbreConsumo" because DeclaringType is this class,
            // even for a subclass instance.
            Nombre = MethodBase.GetCurrentMethod().DeclaringType.Name;
        }//end of constructor()

        public override string ObtenerConstraintsTriggersIndicesDefaults()
        {
            return string.Empty;
        }
    }
}
