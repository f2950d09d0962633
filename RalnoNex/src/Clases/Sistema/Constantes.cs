/*
 * Central store of fixed settings read across the program: article keys, payment, Google, cloud
 * storage and Azure settings, S3 bucket names, FTP access, local paths and the list of allowed
 * database servers. Some members are const and fixed at compile time, while the rest are static
 * fields or properties that can be reassigned or recomputed. The FTP getters work out their value
 * on each read from TargetDotNetActual and RequiereActualizarADotNetX. Connection strings come
 * from ObtenerCadenaConexionServidorPermitido, which finds a ServidoresPermitidos entry by short
 * name and hands it to ObtenerDatosCadenaConexionDefaultServidorRENDALOR to build the text for
 * that server type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.Data.SqlClient;
using RalnoNex.Clases.Sistema;
using RalnoNex.Enums;

namespace RalnoNex.Clases.Sistema
{
  public static class Constantes
  {
    /// <summary>
    /// A static field rather than const, so it can change at run time. RutaBaseFTP, UsuarioFtp and
    /// ContraseniaFtp read it on every access, so one change switches host, user and password
    /// together.
    /// </summary>
    public static TargetDotNet TargetDotNetActual = TargetDotNet.NET;
    /// <summary>
    /// Const values are copied into every assembly that reads them at compile time, so changing one
    /// of these consts needs those callers rebuilt.
    /// </summary>
    public const PAC PACActual = PAC.PACFk10852;

		public const string ClvArtTimbresRENDALOR = "T001";

    public const string ClvArtLicenciaMesRENDALOR = "LSP01";

    public const string ClvArtLicenciaAnioRENDALOR = "LSP12";

    public const bool transicionDemoFinkok = false;

    public const bool IgnorarMovInvV3 = true;

		public static string BaseURL = "https://api.mercadopago.com/";
    /// <summary>
    /// Unlike the const members above, these are plain static fields: any code can reassign them at
    /// run time, and every later reader sees the new value.
    /// </summary>
    public static string ApplicationId = "MP_APPLICATION_ID_PLACEHOLDER";

		public static string NombreAplicacionMP = "SEFELPOS";
		public static string ClientIdMP = "MP_CLIENT_ID_PLACEHOLDER";
    public static string ClientSecretMP = "MP_CLIENT_SECRET_PLACEHOLDER";

		public static string UrlNotificacionesIPN_MP = "https://portal.example/respuestacompra.aspx";
		public static string BackUrlMP = "https://portal.example/respuestacompra.aspx";
		public static string IntegratorIdMP = "MP_INTEGRATOR_ID_PLACEHOLDER";

		public static string PublicKeyDebug = "MP_PUBLIC_KEY_DEBUG_PLACEHOLDER";
    public static string AccessTokenDebug = "MP_ACCESS_TOKEN_DEBUG_PLACEHOLDER";

		public static string PublicKeyProd = "MP_PUBLIC_KEY_PROD_PLACEHOLDER";
		public static string AccessTokenProd = "MP_ACCESS_TOKEN_PROD_PLACEHOLDER";

		public static string PublicKeyDebug_Certificacion = "MP_PUBLIC_KEY_CERTIFICACION_PLACEHOLDER";
    public static string AccessTokenDebug_Certificacion = "MP_ACCESS_TOKEN_CERTIFICACION_PLACEHOLDER";

		public static string ClientIdGoogle = "GOOGLE_CLIENT_ID_PLACEHOLDER";
		public static string ClientSecretGoogle = "GOOGLE_CLIENT_SECRET_PLACEHOLDER";
		public static string CorreoSistemaRENDALOR = "cuentasistema@outlook.com";

    public const decimal PorcComisionRecargas = 5.5m;

    public const decimal MontoComisionPagoServicios = 4.5m;

		public const string UrlImgTimbresRENDALOR = "http://www.tienda.example/images/timbres.png";
		public const string UrlImgLicenciaRENDALOR = "http://www.tienda.example/images/licencia.png";
    public const string UrlImgRENDALOR = "http://www.tienda.example/images/logoazul.png";

		public const string GuidNombrePrecio1Articulo = "EBFD41CF-542C-4556-9990-BB46931453FA";

		public const string GuidUsuarioSistema = "febb5cd4-7db0-4f51-9aaa-ce244b1d0280";
    public const string RFCPublicoEnGeneral = "XAXX010101000";
		public const string NombrePublicoEnGeneral = "PUBLICO EN GENERAL";

    public const string GuidUsuarioServidorDemo = "1ce3658f-457d-48a5-9f69-f1ea3b6b701e";
		public const int IdUsuarioServidorDemo = 1005;

		/// <summary>
		/// CorreoHelperCore.ObtenerConfigCorreoSistemaRENDALOR compares the session user's
		/// IdUsuarioServidor with this value to choose which system mail account to return.
		/// </summary>
		public const int IdUsuarioServidorAdmin = 7;
		public const string GuidUsuarioServidorAdmin = "574cd5c5-303d-470d-a42e-91203e2b601c";

		public const string Host_RENDALORStore = "https://tienda-compras.example";
    public const string Host_RENDALORChatbot = "https://chatbot.example";

    #region S3

    #region Credenciales
    /// <summary>
    /// Expression-bodied properties return the same literal on every read and have no setter,
    /// unlike the assignable static fields in this class.
    /// </summary>
    public static string S3_AccessKeyID => "S3_ACCESS_KEY_ID_PLACEHOLDER";

    public static string S3_SecretAccessKey => "S3_SECRET_ACCESS_KEY_PLACEHOLDER";
    #endregion Credenciales

    public static string S3_BucketNameRespaldosSQL => "respaldossql2";

    /// <summary>
    /// Prefixes the bucket name with the S3 ARN form, so with the bucket above it yields
    /// "arn:aws:s3:::respaldossql2". A change to S3_BucketNameRespaldosSQL carries through on the
    /// next read.
    /// </summary>
    public static string RutaRespaldosS3 => "arn:aws:s3:::" + S3_BucketNameRespaldosSQL;

    public static string S3_BucketRegionRespaldosSQL => "us-west-2";

    public static string S3_BucketNameRENDALORStore => "sefelstore";

    public static string S3_BucketNameRENDALORTemp => "sefeltemp";

    public static string S3_BucketNameRENDALORFotoClientes => "fotoclientessefelpos";

    /// <summary>
    /// Built on each read from S3_BucketNameRENDALORTemp and the assignable S3_BucketRegionDefault
    /// field. Reassigning the region changes this URL from the next access on.
    /// </summary>
    public static string S3_BucketRENDALORTempURL => $"https://{S3_BucketNameRENDALORTemp}.s3-{S3_BucketRegionDefault}.amazonaws.com/";

    public static string S3_BucketNameSEFELCRM => "sefelcrm";
    #endregion S3

    #region URLs públicas
    public static string HostImagenesWWWSEFELPOSCom => "https://imagenes.example/web";

    public const string Url_SistemaRecargasPagoServicios = "https://sistematae.ventatelcel.com/index.php";

    public const string Url_PortalProveedorSistemaRecargasPagoServicios = "https://www.recargastodomexico.com.mx";
    #endregion URLs públicas

    #region Servidor
    /// <summary>
    /// Matches nombreCorto against each entry's NombreCorto after lower-casing both, so "azure1"
    /// finds "Azure1", and FirstOrDefault takes the first hit. A null nombreCorto throws on
    /// ToLower. No match raises ValidationException with the name. A match is turned into
    /// connection data and then into the final string by Utilerias.Red.ObtenerCadenaConexion.
    /// </summary>
    public static string ObtenerCadenaConexionServidorPermitido(string nombreCorto)
    {
      ServidorPermitidoRENDALOR servidor = ServidoresPermitidos.Where(item => item.NombreCorto.ToLower() == nombreCorto.ToLower()).FirstOrDefault();
      if (servidor == null)
      {
        throw new ValidationException($"Servidor con nombre corto '{nombreCorto}' no encontrado");
      }
      return Utilerias.Red.ObtenerCadenaConexion(ObtenerDatosCadenaConexionDefaultServidorRENDALOR(servidor));
    }

    /// <summary>
    /// Chooses a connection-string template by servidor.TipoServidor and parses it with
    /// Utilerias.Red.ObtenerDatosCadenaConexion. Any TipoServidor without a case leaves
    /// datosConexion null, and that null is returned. Callers must pass a non-null servidor, since
    /// its TipoServidor is read first.
    /// </summary>
    public static Utilerias.Red.DatosConexionBD ObtenerDatosCadenaConexionDefaultServidorRENDALOR(ServidorPermitidoRENDALOR servidor)
    {
      Utilerias.Red.DatosConexionBD datosConexion = null;
      switch (servidor.TipoServidor)
      {
        case TipoServidorPermitidoRENDALOR.Azure:
          // The remote types (Azure, AmazonRDS, SQLCompleto) use SQL authentication with
          // servidor.Nombre as Data Source. The password is quoted because, under
          // connection-string rules, an unquoted ';' in it would end the value. Azure and
          // SQLCompleto start in master and AmazonRDS in rdsadmin.
          datosConexion = Utilerias.Red.ObtenerDatosCadenaConexion($"Data Source={servidor.Nombre};Initial Catalog=master;Integrated Security=False;Persist Security Info=True;User ID=usuarioapp@sqlazure1;Password=\"{ObtenerContraseniaRendalorServidor()}\";Connect Timeout=30");
          break;
        case TipoServidorPermitidoRENDALOR.AmazonRDS:
          datosConexion = Utilerias.Red.ObtenerDatosCadenaConexion($"Data Source={servidor.Nombre};Initial Catalog=rdsadmin;Integrated Security=False;Persist Security Info=True;User ID=usuarioapp;Password=\"{ObtenerContraseniaRendalorServidor()}\";Connect Timeout=30");
          break;
        case TipoServidorPermitidoRENDALOR.SQLCompleto:
          datosConexion = Utilerias.Red.ObtenerDatosCadenaConexion($"Data Source={servidor.Nombre};Initial Catalog=master;Integrated Security=False;Persist Security Info=True;User ID=usuarioapp;Password=\"{ObtenerContraseniaRendalorServidor()}\";Connect Timeout=30");
          break;
        case TipoServidorPermitidoRENDALOR.LocalDBV11:
          // Ignores servidor.Nombre and attaches the same |DataDirectory| file path that
          // BaseDeDatosLocalSEFELPOS holds, with Windows authentication.
          datosConexion = Utilerias.Red.ObtenerDatosCadenaConexion("Data Source=(LocalDB)\\MSSQLLocalDB;AttachDbFilename=|DataDirectory|\\DAO\\SEFELPOS.mdf;Integrated Security=True");
          break;
        case TipoServidorPermitidoRENDALOR.LocalDB:
          // Also ignores servidor.Nombre, but opens the database named SEFELPOS on the LocalDB
          // instance instead of attaching a file, with Windows authentication and the server
          // certificate accepted without validation.
          datosConexion = Utilerias.Red.ObtenerDatosCadenaConexion("Server=(localdb)\\\\mssqllocaldb;Database=SEFELPOS;Trusted_Connection=True;TrustServerCertificate=True");
          break;
      }
      return datosConexion;
    }

    /// <summary>
    /// Retorna la contraseña que usan todas las instancias de SQL Server
    /// </summary>
    /// <returns>String con la contraseña</returns>
    public static string ObtenerContraseniaRendalorServidor()
		{
      return "SQL_SERVER_PASSWORD_PLACEHOLDER";
    }
    #endregion Servidor

    #region Archivos

    #region FTP
    public static string ContraseniaWEB = "WEB_PASSWORD_PLACEHOLDER";

    /// <summary>
    /// Declared among the FTP settings, but it is read by S3_BucketRENDALORTempURL.
    /// </summary>
    public static string S3_BucketRegionDefault = "us-west-2";

    private static string rutaBaseFTP;
    public static string RutaBaseFTP
    {
      // Rebuilds the path on every read: it picks one of two hosts from TargetDotNetActual and
      // RequiereActualizarADotNetX, then appends the site folder. For example, with
      // TargetDotNetActual set to NET the first host is chosen whatever the flag says.
      get
      {
        string url = string.Empty;

        // The same condition appears in UsuarioFtp and ContraseniaFtp. All three must keep it
        // identical so that host, user and password belong to the same site.
        if (TargetDotNetActual == TargetDotNet.NET || RequiereActualizarADotNetX)
        {
         url = "waws-prod-blu-273.ftp.azurewebsites.windows.net";
        }
        else
        {
          url = "waws-prod-sn1-001.ftp.azurewebsites.windows.net";
        }
        rutaBaseFTP = "ftp://" + url + "/site/wwwroot/SEFELPOSApp";

        return rutaBaseFTP;
      }
      set 
      { 
        rutaBaseFTP = value; 
      }
    }

    /// <summary>
    /// Appends "/VersionActual" to RutaBaseFTP, so it follows the same host choice on every read.
    /// </summary>
    public static string RutaFTPSEFELPOS
    {
      get
      {
        return RutaBaseFTP + "/" + "VersionActual";
      }
    }

    public static string UsuarioFtp
    {
      get
      {
        
        // The verbatim strings keep the backslash as a literal single character between the two
        // name parts.
        if (TargetDotNetActual == TargetDotNet.NET || RequiereActualizarADotNetX)
        {
          return @"sitioapp\$sitioapp";
        }
        else
        {
          return @"sitioapp2\$sitioapp2";
        }
      }
    }

    public static string ContraseniaFtp
    {
      get
      {
        if (TargetDotNetActual == TargetDotNet.NET || RequiereActualizarADotNetX)
        {
          return @"FTP_PASSWORD_PLACEHOLDER";
        }
        else
        {
          return @"FTP_PASSWORD_LEGACY_PLACEHOLDER";
        }
      }
    }
    #endregion FTP

    #region Directorios
    public static string CarpetaRespaldosLocal = @"c:\RENDALOR_Respaldos";

    /// <summary>
    /// ADO.NET replaces |DataDirectory| with the application's data directory when the connection
    /// opens, so this value is a connection-string path, not a file-system path.
    /// </summary>
    public static string BaseDeDatosLocalSEFELPOS = "|DataDirectory|" + @"\DAO\SEFELPOS.mdf";

    public static string BaseDeDatosLocalRENDALOR = "|DataDirectory|" + @"\DAO\RENDALOR.mdf";

    /// <summary>
    /// A POSIX path, for SQL Server running on Linux, in contrast to the Windows-style
    /// CarpetaRespaldosLocal.
    /// </summary>
    public static string RutaRespaldosSQLServerLinux = "/var/opt/mssql/respaldos";
    #endregion Directorios
    #endregion Archivos

    #region Colecciones
    /// <summary>
    /// A mutable list, so entries can be added or removed at run time.
    /// ObtenerCadenaConexionServidorPermitido looks entries up by NombreCorto. Id is not unique
    /// here: 3, 6 and 8 each appear twice.
    /// </summary>
    public static List<ServidorPermitidoRENDALOR> ServidoresPermitidos = new List<ServidorPermitidoRENDALOR>() {
			new ServidorPermitidoRENDALOR
			{
				// Nombre becomes the Data Source only for the Azure, AmazonRDS and SQLCompleto
				// types. The two LocalDB entries share a Nombre, and their TipoServidor alone
				// decides which fixed string is used.
				Id = 1, NombreCorto = "Azure1", Nombre = "tcp:sqlazure1.example", TipoServidor = TipoServidorPermitidoRENDALOR.Azure
      },
			new ServidorPermitidoRENDALOR
			{
        Id = 2, NombreCorto = "SEFELPOS AWS RDS", Nombre = "rds1.db.example", TipoServidor = TipoServidorPermitidoRENDALOR.AmazonRDS
			},
			new ServidorPermitidoRENDALOR
			{
        Id = 3, NombreCorto = "SEFELPOS2 AWS RDS", Nombre = "rds2.db.example", TipoServidor = TipoServidorPermitidoRENDALOR.AmazonRDS
			},
			new ServidorPermitidoRENDALOR
			{
        Id = 3, NombreCorto = "RENDALORTrident AWS RDS", Nombre = "rds3.db.example", TipoServidor = TipoServidorPermitidoRENDALOR.AmazonRDS
      },
			new ServidorPermitidoRENDALOR
			{
        Id = 4, NombreCorto = "SEFELPOS IBIZA AWS RDS", Nombre = "rds4.db.example", TipoServidor = TipoServidorPermitidoRENDALOR.AmazonRDS
			},
			new ServidorPermitidoRENDALOR
			{
				Id = 5, NombreCorto = "Panif. Hojaldra", Nombre = "rds5.db.example", TipoServidor = TipoServidorPermitidoRENDALOR.AmazonRDS
			},
      new ServidorPermitidoRENDALOR
			{
        Id = 6, NombreCorto = "LocalDBv11", Nombre = "(LocalDB)\\MSSQLLocalDB", TipoServidor = TipoServidorPermitidoRENDALOR.LocalDBV11
      },
			new ServidorPermitidoRENDALOR
			{
        Id = 6, NombreCorto = "LocalDB", Nombre = "(LocalDB)\\MSSQLLocalDB", TipoServidor = TipoServidorPermitidoRENDALOR.LocalDB
			},
			new ServidorPermitidoRENDALOR
			{
				Id = 7, NombreCorto = "LightSail1 AWS", Nombre = "sql1.db.example", TipoServidor = TipoServidorPermitidoRENDALOR.SQLCompleto
			},
			new ServidorPermitidoRENDALOR
			{
        Id = 8, NombreCorto = "DISTRIBUIDORA DRALEDOR", Nombre = "rds6.db.example", TipoServidor = TipoServidorPermitidoRENDALOR.AmazonRDS
			},
      new ServidorPermitidoRENDALOR
      {
        Id = 8, NombreCorto = "RENDALORTempus AWS RDS", Nombre = "rds7.db.example", TipoServidor = TipoServidorPermitidoRENDALOR.AmazonRDS
      },
      new ServidorPermitidoRENDALOR
      {
        Id = 9, NombreCorto = "RENDALORSynku AWS RDS", Nombre = "rds8.db.example", TipoServidor = TipoServidorPermitidoRENDALOR.AmazonRDS
      },
      new ServidorPermitidoRENDALOR
      {
        Id = 10, NombreCorto = "SEFELVI AWS RDS", Nombre = "rds9.db.example", TipoServidor = TipoServidorPermitidoRENDALOR.AmazonRDS
      }
    };
    #endregion Colecciones

    #region Aplicaciones web
    #region RENDALOR.NET
    /// <summary>
    /// Groups the web endpoints and product settings of the web application under one nested static
    /// class.
    /// </summary>
    public static class RENDALORNet
    {
      public static string WebAPIBaseURL
      {
        get
        {
          // Reads SesionManagerBase.ModoDebug on every access, so the value follows the session's
          // mode at the time of the call.
          return (SesionManagerBase.ModoDebug ? "https://api.app.example/" : "https://api.app.example/");
        }
      }

      public static string WebIdentityBaseURL
      {
        get
        {
          return (SesionManagerBase.ModoDebug ? "https://identity.app.example/" : "https://identity.app.example/");
        }
      }

      public static string WebClientBaseURL
      {
        get
        {
          return (SesionManagerBase.ModoDebug ? "https://web.app.example/" : "https://web.app.example/");
        }
      }

      public static string SignalRBaseURL => "http://portal.example/signalr";

      public static string SEFELPOSPFsUrl => "https://pdfs.app.example/GenerarPDF";

      /// <summary>
      /// Public static fields, not const, so these keys and thumbnail URLs can be reassigned at run
      /// time.
      /// </summary>
      public static class ProductoServicios
      {
        #region Clave alfanumérica
        public static string ClvArt_RENDALORStoreBasico = "LSSB01";
        public static string ClvArt_RENDALORStoreDominio = "LSSC01";
        public static string ClvArt_MenuDigitalDominio = "LMDC01";
        public static string ClvArt_ActivacionModuloRecargasYServs = "ASRS01";
        public static string ClvArt_LicenciaModuloRecargasYServs = "LSRS01";
        #endregion Clave alfanumérica

        #region URLs para thumbnails default de artículos
        public static string UrlThumbnailDefaultPOS = "https://drive.google.com/uc?export=view&id=1ZX_E4bvwb8x6xteIrYE9_WUQnjf4VbbR";

        public static string UrlThumbnailDefaultRest = "https://drive.google.com/uc?export=view&id=1Dr6DmX2SkBGjcyi99reSCv-OuRyUtiwQ";

        public static string UrlThumbnailDefaultCostoEnvio = "https://drive.google.com/uc?export=view&id=1AkS2UdXEE7p-SO8HeujIW9RBAhCTQIkx";
        #endregion URLs para thumbnails default de artículos

        /// <summary>
        /// Tier values fall from 1 to 0.75 as the quantity in each field name rises (1000, 2000,
        /// 3000, 10000).
        /// </summary>
        public static class PrecioTimbreSinIVA
				{
					/// <summary>
					/// The decimal(double) constructor rounds to 15 significant digits, so 0.95,
					/// 0.85 and 0.75 below arrive as exactly those decimals.
					/// </summary>
					public static decimal Precio1000_o_Mayor = new decimal(1);

					public static decimal Precio2000_o_Mayor = new decimal(0.95);

					public static decimal Precio3000_o_Mayor = new decimal(0.85);

					public static decimal Precio_10000_o_Mayor = new decimal(0.75);
				}
      }
		}
    #endregion RENDALOR.NET
    #endregion Aplicaciones web

    /// <summary>
    /// Activo starts false. HorasExpiracion is a whole number of hours, so 48 means two days.
    /// </summary>
    public static class RedisCache
    {
      public static string EndPoint1 = "cache1.example:6379";
      public static int HorasExpiracion = 48;

      public static bool Activo = false;
    }

    #region Azure

		public static class Azure
    {
      public static string RENDALORBlobStorageConnectionstring = "BLOB_STORAGE_CONNECTION_STRING_PLACEHOLDER";

      /// <summary>
      /// Keeps the hub name with its two default shared access signatures. In Azure Notification
      /// Hubs a listen signature can only receive, while the full one can also send and manage.
      /// </summary>
      public static class SEFELPOSNotificationHub
      {
				public static string Nombre = "SEFELPOSNotificationHub";

				public static string DefaultFullSharedAccessSignature = "NOTIFICATION_HUB_FULL_ACCESS_PLACEHOLDER";

				public static string DefaultListenSharedAccessSignature = "NOTIFICATION_HUB_LISTEN_ACCESS_PLACEHOLDER";
      }
    }
    #endregion Azure

    #region GUIDs de procesos
    /// <summary>
    /// Process identifiers kept as GUID text. Use Guid.Parse where a Guid value is needed.
    /// </summary>
    public static class GuidProcesos
    {
      public const string CrearBaseDatosUsuarioServidor = "9C0CE2E1-B0E4-47CB-A08E-9C76CB8CF4F6";

      public const string BitacoraNumPeticionesSEFELPOSMobile = "f6101760-c851-4255-8b86-c08e88d1caf4";
    }
    #endregion GUIDs de procesos

    #region IDs de productos en Mercado Libre
    public static class IdProductoMercadoLibre
    {
      public static class SFELREST
      {
        public const string IdMercadoLibre = "MLM832501551";
      }
    }
    #endregion IDs de productos en Mercado Libre

    /// <summary>
    /// When true, the FTP getters take the same branch as TargetDotNet.NET even when
    /// TargetDotNetActual holds another value.
    /// </summary>
    public static bool RequiereActualizarADotNetX = false;

		/// <summary>
		/// A whole-hour int, so an offset with minutes could not be stored here.
		/// </summary>
		public static int UTCOffsetMexico = -5;
	}
}
