/*
 * Defines the LlaveLicenciaDesktop table: its Campo columns, typed accessors that look columns up
 * by name, and a SQL script that adds defaults and a unique index on Llave. The constructor fills
 * Campos and Nombre, and both the accessors and the script depend on the column names written
 * there.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using VELDEVAN.Base;

namespace RalnoNex.DAO.Tablas.RENDALORServidor
{
    public class LlaveLicenciaDesktop : Tabla
    {
        #region Columnas
        // Miembros tipados de las columnas que se usan por nombre (nameof) al consultar
        public Campo<Guid> Llave => ObtenerCampo<Guid>(nameof(Llave));
        /// <summary>
        /// Each accessor passes its own member name to ObtenerCampo, so the string in Campos must
        /// match it exactly. When ignorarCampos is true, only Id is in Campos and none of these
        /// names are.
        /// </summary>
        public Campo<string> Propietario => ObtenerCampo<string>(nameof(Propietario));
        public Campo<Int32> IdIdentificadorApp => ObtenerCampo<Int32>(nameof(IdIdentificadorApp));
        public Campo<byte> IdEstatusLlaveLicenciaDesktop => ObtenerCampo<byte>(nameof(IdEstatusLlaveLicenciaDesktop));
        #endregion

        public LlaveLicenciaDesktop() : this(false)
        {

        }

        public LlaveLicenciaDesktop(bool ignorarCampos)
        {
            this.Campos = new List<Campo> { new Campo<Int32>("Id", SqlDbType.Int, 0, 0, true, true, false, null, false, null), };
            this.IgnorandoCampos = ignorarCampos;
            if (ignorarCampos == false)
            {
                // The "0" passed for IdEstatusLlaveLicenciaDesktop is the same value the script
                // sets as its SQL default. PCInfo and PropiedadesJsonStr use 2147483647, which
                // equals Int32.MaxValue.
                this.Campos.AddRange(new List<Campo> { new Campo<Guid>("Llave", SqlDbType.UniqueIdentifier, 0, 0, false, false, false, null, false, null), new Campo<string>("Propietario", SqlDbType.NVarChar, 512, 0, false, false, false, null, false, null), new Campo<Int32>("IdIdentificadorApp", SqlDbType.Int, 0, 0, false, false, false, null, false, null), new Campo<string>("PCInfo", SqlDbType.NVarChar, 2147483647, 0, false, false, false, null, false, null), new Campo<string>("HardwareHash", SqlDbType.NVarChar, 512, 0, false, false, false, null, false, null), new Campo<byte>("IdEstatusLlaveLicenciaDesktop", SqlDbType.TinyInt, 0, 0, false, false, false, "0", false, null), new Campo<DateTime>("FechaAlta", SqlDbType.DateTime, 0, 0, false, false, false, null, false, null), new Campo<DateTime>("FechaVencimiento", SqlDbType.DateTime, 0, 0, false, false, false, null, false, null), new Campo<string>("PropiedadesJsonStr", SqlDbType.NVarChar, 2147483647, 0, false, false, false, null, false, null) });
            }
            this.Nombre = MethodBase.GetCurrentMethod().DeclaringType.Name;
        }

        public override string ObtenerConstraintsTriggersIndicesDefaults()
        { 
            // The table name is written literally rather than taken from Nombre, so renaming the
            // class does not change it. Constraint and index names are fixed, so running the
            // script again on the same table fails in SQL Server because those names already
            // exist.
            return @"
ALTER TABLE  [LlaveLicenciaDesktop] 
ADD CONSTRAINT DF_LlaveLicencia_Llave DEFAULT (NEWSEQUENTIALID()) FOR [Llave],    
    CONSTRAINT DF_LlaveLicencia_IdEstatus DEFAULT ((0)) FOR [IdEstatusLlaveLicenciaDesktop],
    CONSTRAINT DF_LlaveLicencia_PCInfo DEFAULT ('') FOR [PCInfo],
    CONSTRAINT DF_LlaveLicencia_HardwareHash DEFAULT ('') FOR [HardwareHash],
    CONSTRAINT DF_LlaveLicencia_FechaAlta DEFAULT (GETDATE()) FOR [FechaAlta],
    CONSTRAINT DF_LlaveLicencia_FechaVencimiento DEFAULT ('9999-01-01') FOR [FechaVencimiento],
    CONSTRAINT DF_LlaveLicencia_Propiedades DEFAULT ('{}') FOR [PropiedadesJsonStr];

CREATE UNIQUE NONCLUSTERED INDEX IX_LlaveLicencia_Llave
ON  [LlaveLicenciaDesktop] ([Llave]);

 
"; }
    }
}
