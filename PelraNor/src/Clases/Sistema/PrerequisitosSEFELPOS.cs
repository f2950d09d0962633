/*
 * Declares a fixed catalogue of prerequisite installers as Prerequisito records. Each record gives
 * a file name, a download URL, an S3 bucket and folder, an expected byte size, three argument
 * strings and an Orden rank. PrerequisitosSEFELPOS keeps no state: its getter builds and returns a
 * new list on every read, so no caller sees changes made by another.
 */
using System.Collections.Generic;
using System.Windows;

namespace PelraNor.Clases.Sistema
{
    /// <summary>
    /// One installer entry. Every member is a plain read/write property with no validation, so null
    /// or empty values are stored as given.
    /// </summary>
    public class Prerequisito
    {
        private string nombreArchivo;
        private string ulr;
        private string bucketS3;
        private string carpetaS3;
        private long tamanioEnBytes;

        public string NombreArchivo { get => nombreArchivo; set => nombreArchivo = value; }
        public string Url { get => ulr; set => ulr = value; }
        public string BucketS3 { get => bucketS3; set => bucketS3 = value; }
        public string CarpetaS3 { get => carpetaS3; set => carpetaS3 = value; }
        /// <summary>
        /// Expected file size in bytes. The largest entry in the catalogue, SqlLocalDB.msi, is
        /// 63,508,480 bytes, about 60.6 MiB.
        /// </summary>
        public long TamanioEnBytes { get => tamanioEnBytes; set => tamanioEnBytes = value; }
        /// <summary>
        /// PreParametrosInstall, ParametrosInstall and ParametrosEspeciales hold argument
        /// fragments. In the catalogue the MSI entries fill only ParametrosEspeciales and the EXE
        /// fills only ParametrosInstall.
        /// </summary>
        public string PreParametrosInstall { get; set; }
        public string ParametrosInstall { get; set; }
        public string ParametrosEspeciales { get; set; }
        /// <summary>
        /// Rank for ordering entries. The catalogue assigns 1 to 6 with no repeats, independent of
        /// list position.
        /// </summary>
        public int Orden { get; set; }
    }

    public static class PrerequisitosSEFELPOS
    {
        /// <summary>
        /// Returns a new list on each read, so changing the result or its items does not affect
        /// later reads. The six entries appear in Orden sequence 5, 2, 4, 1, 3, 6, so code that
        /// needs rank order must sort on Orden.
        /// </summary>
        public static List<Prerequisito> Prerequisitos
        {
            get
            {
                return new List<Prerequisito> {
                    new Prerequisito {
                        // All entries share one bucket and folder, and each Url ends with
                        // CarpetaS3/NombreArchivo. Every MSI's ParametrosEspeciales sets its
                        // Windows Installer license property to Yes and starts with a space, which
                        // keeps it separated when appended after other arguments. VC_redist.exe
                        // instead gets /install /quiet /norestart. The six sizes sum to
                        // 105,530,528 bytes.
                        BucketS3 = "archivos-sefelposapp",
                        CarpetaS3 = "prerequisitos_x64",
                        NombreArchivo = "msoledbsql.msi",
                        Url = "https://downloads.example/prerequisitos_x64/msoledbsql.msi",
                        TamanioEnBytes = 6701056,
                        PreParametrosInstall = string.Empty,
                        ParametrosInstall = string.Empty,
                        ParametrosEspeciales = " IACCEPTMSOLEDBSQLLICENSETERMS=\"Yes\"",
                        Orden = 5
                    },
                    new Prerequisito {
                        BucketS3 = "archivos-sefelposapp",
                        CarpetaS3 = "prerequisitos_x64",
                        NombreArchivo = "SqlCmdLnUtils.msi",
                        Url = "https://downloads.example/prerequisitos_x64/SqlCmdLnUtils.msi",
                        TamanioEnBytes = 2318336,
                        PreParametrosInstall = string.Empty,
                        ParametrosInstall = string.Empty,
                        ParametrosEspeciales = " IACCEPTSQLCMDLNUTILSLICENSETERMS=\"Yes\"",
                        Orden = 2
                    },
                    new Prerequisito {
                        BucketS3 = "archivos-sefelposapp",
                        CarpetaS3 = "prerequisitos_x64",
                        NombreArchivo = "SqlLocalDB.msi",
                        Url = "https://downloads.example/prerequisitos_x64/SqlLocalDB.msi",
                        TamanioEnBytes = 63508480,
                        PreParametrosInstall = string.Empty,
                        ParametrosInstall = string.Empty,
                        ParametrosEspeciales = " IACCEPTSQLLOCALDBLICENSETERMS=\"Yes\"",
                        Orden = 4
                    },
                    new Prerequisito {
                        BucketS3 = "archivos-sefelposapp",
                        CarpetaS3 = "prerequisitos_x64",
                        NombreArchivo = "sqlncli.msi",
                        Url = "https://downloads.example/prerequisitos_x64/sqlncli.msi",
                        TamanioEnBytes = 5136384,
                        PreParametrosInstall = string.Empty,
                        ParametrosInstall = string.Empty,
                        ParametrosEspeciales = " IACCEPTSQLNCLILICENSETERMS=\"Yes\"",
                        Orden = 1
                    },
                    new Prerequisito {
                        BucketS3 = "archivos-sefelposapp",
                        CarpetaS3 = "prerequisitos_x64",
                        NombreArchivo = "SQLSysClrTypes.msi",
                        Url = "https://downloads.example/prerequisitos_x64/SQLSysClrTypes.msi",
                        TamanioEnBytes = 2400256,
                        PreParametrosInstall = string.Empty,
                        ParametrosInstall = string.Empty,
                        ParametrosEspeciales = " IACCEPTSQLSYSCLRTYPESLICENSETERMS=\"Yes\"",
                        Orden = 3
                    },
                    new Prerequisito {
                        BucketS3 = "archivos-sefelposapp",
                        CarpetaS3 = "prerequisitos_x64",
                        NombreArchivo = "VC_redist.exe",
                        Url = "https://downloads.example/prerequisitos_x64/VC_redist.exe",
                        TamanioEnBytes = 25466016,
                        PreParametrosInstall = string.Empty,
                        ParametrosInstall = "/install /quiet /norestart",
                        ParametrosEspeciales = "",
                        Orden = 6
                    }
                };
            }
        }
    }
}
