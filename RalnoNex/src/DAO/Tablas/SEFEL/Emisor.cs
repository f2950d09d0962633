/*
 * Declares the Emisor table: an identity Id and a Guid in both forms. The full form adds name,
 * RFC, the IdExpedidoEn and IdDomicilioFiscal references, status columns and IdUsuarioServidor.
 * ObtenerConstraintsTriggersIndicesDefaults returns an empty string, so no defaults are added.
 */
using VELDEVAN.Base;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Reflection;

namespace RalnoNex.DAO.Tablas.SEFEL
{
    public class Emisor : Tabla
    {
        public Emisor() : this(false)
        {
        }

        public Emisor(bool ignorarCampos)
        {
            Campos = new List<Campo>
        {
            new Campo<int>("Id", Id: true, Identidad: true),
            new Campo<Guid>("Guid")
        };

            IgnorandoCampos = ignorarCampos;

            if (!ignorarCampos)
            {
                // ArchivoCER, ArchivoKEY and Logo are byte[] columns declared without a Tamano.
                // NombreArchivoCER and NombreArchivoKEY keep the matching file names in up to 550
                // characters each. None of these columns is marked Null: true.
                Campos.AddRange(new List<Campo>
                {
                    new Campo<string>("Nombre", Tamano: 255),
                    new Campo<string>("RFC", Tamano: 50),
                    new Campo<int>("IdExpedidoEn"),
                    new Campo<int>("IdDomicilioFiscal"),
                    new Campo<string>("ContraseniaFIEL", Tamano: 50),
                    new Campo<byte[]>("ArchivoCER"),
                    new Campo<byte[]>("ArchivoKEY"),
                    new Campo<byte>("IdEstatus"),
                    new Campo<DateTime>("FechaActualizacion"),
                    new Campo<bool>("Eliminado"),
                    new Campo<byte[]>("Logo"),
                    new Campo<string>("NombreArchivoCER", Tamano: 550),
                    new Campo<string>("NombreArchivoKEY", Tamano: 550),
                    new Campo<string>("Correo", Tamano: 150),
                    new Campo<int>("IdUsuarioServidor")
                });
            }

            Nombre = MethodBase.GetCurrentMethod().DeclaringType.Name;
        }
        public override string ObtenerConstraintsTriggersIndicesDefaults()
        {
            return string.Empty;
        }
    }
}
