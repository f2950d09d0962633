/*
 * Builds ConfiguracionCorreo objects for sending mail. ObtenerConfiguracionCorreoPorProveedor
 * supplies server, port, security and image-mode presets per provider. Each system-account method
 * starts from one preset and fills in address, login and password, and one of them also replaces
 * the server settings. ObtenerConfigCorreoSistemaRENDALOR chooses between two of those accounts
 * based on the session user. Every call returns a new object, so a caller's changes never reach
 * other callers.
 */
using RalnoNex.Clases.Sistema;
using RalnoNex.Enums;

namespace RalnoNex.Clases.Sistema
{
  public static class CorreoHelperCore
  {
    /// <summary>
    /// Each listed provider gets a new object with Atachment image mode, leaving Correo, Usuario
    /// and Contrasenia null for the caller to fill. Ninguno gives an empty server and port 0 as a
    /// blank base. Any other value, including an undefined number cast to the enum, throws.
    /// </summary>
    public static ConfiguracionCorreo ObtenerConfiguracionCorreoPorProveedor(ProveedorDeCorreo proveedor)
    {
      switch (proveedor)
      {
        case ProveedorDeCorreo.Gmail:
          return new ConfiguracionCorreo
          {
            ServidorSMTP = "smtp.gmail.com",
            Puerto = 465,
            TipoSeguridad = TipoSeguridadCorreo.SSL,
            EmailIdModoAtachImagenes = ModoAtachImagenesCorreo.Atachment
          };
        case ProveedorDeCorreo.Outlook:
          return new ConfiguracionCorreo
          {
            ServidorSMTP = "smtp.live.com",
            Puerto = 587,
            TipoSeguridad = TipoSeguridadCorreo.SSL,
            EmailIdModoAtachImagenes = ModoAtachImagenesCorreo.Atachment
          };
        case ProveedorDeCorreo.Hotmail:
          return new ConfiguracionCorreo
          {
            ServidorSMTP = "smtp.live.com",
            Puerto = 465,
            TipoSeguridad = TipoSeguridadCorreo.SSL,
            EmailIdModoAtachImagenes = ModoAtachImagenesCorreo.Atachment
          };
        case ProveedorDeCorreo.Office365:
          return new ConfiguracionCorreo
          {
            ServidorSMTP = "smtp.office365.com",
            Puerto = 587,
            TipoSeguridad = TipoSeguridadCorreo.STARTTLS,
            EmailIdModoAtachImagenes = ModoAtachImagenesCorreo.Atachment
          };
        case ProveedorDeCorreo.Yahoo:
          return new ConfiguracionCorreo
          {
            ServidorSMTP = "smtp.mail.yahoo.com",
            Puerto = 465,
            TipoSeguridad = TipoSeguridadCorreo.SSL,
            EmailIdModoAtachImagenes = ModoAtachImagenesCorreo.Atachment
          };
        case ProveedorDeCorreo.Ninguno:
          return new ConfiguracionCorreo
          {
            ServidorSMTP = "",
            Puerto = 0,
            TipoSeguridad = TipoSeguridadCorreo.Ninguno,
            EmailIdModoAtachImagenes = ModoAtachImagenesCorreo.Atachment
          };
        default:
          throw new System.Exception($"Proveedor de correo '{proveedor}' no registrado");
      }
    }

    public static ConfiguracionCorreo ObtenerConfigCorreoSistemaRENDALOR()
    {
      // Only a user whose IdUsuarioServidor equals Constantes.IdUsuarioServidorAdmin (7) gets the
      // Outlook account. Every other id gets the account built by
      // ObtenerConfigCorreoSistemaSistemaSefelposCom. SesionManagerBase.Usuario must already be
      // set.
      if (SesionManagerBase.Usuario.IdUsuarioServidor != Constantes.IdUsuarioServidorAdmin)
      {
        return ObtenerConfigCorreoSistemaSistemaSefelposCom();
      }
      else
      {
        return ObtenerConfigCorreoSistemaRENDALOROutlook();
      }
    }

    public static ConfiguracionCorreo ObtenerConfigCorreoSistemaRENDALOROutlook()
    {
      // Uses the Office365 preset (port 587, STARTTLS) even though the address is an Outlook one.
      ConfiguracionCorreo configCorreo = ObtenerConfiguracionCorreoPorProveedor(ProveedorDeCorreo.Office365);

      configCorreo.Correo = "cuentasistema@outlook.com";
      configCorreo.Usuario = "cuentasistema@outlook.com";
      configCorreo.Contrasenia = UtileriasCore.ObtenerContraseniaValida();

      return configCorreo;
    }

    public static ConfiguracionCorreo ObtenerConfigCorreoSistemaSistemaSefelposCom()
    {
      // Starts from Ninguno and then overwrites server, security and port, so only the image mode
      // comes from the preset.
      ConfiguracionCorreo configCorreo = ObtenerConfiguracionCorreoPorProveedor(ProveedorDeCorreo.Ninguno);

      configCorreo.Correo = "sistema@tienda.example";
      configCorreo.Usuario = "sistema@tienda.example";

      configCorreo.ServidorSMTP = "smtp.ionos.mx";
      configCorreo.TipoSeguridad = TipoSeguridadCorreo.STARTTLS;
      configCorreo.Puerto = 587;

      // Replace is case-sensitive and changes every "vv" pair into "Vv", so "avvb" becomes "aVvb".
      // The other methods use the password as UtileriasCore.ObtenerContraseniaValida returns it.
      configCorreo.Contrasenia = UtileriasCore.ObtenerContraseniaValida().Replace("vv", "Vv");

      return configCorreo;
    }

    public static ConfiguracionCorreo ObtenerConfigCorreoSistemaSefelposGmail()
    {
      // The Gmail preset supplies smtp.gmail.com on port 465 with SSL. Only the account fields are
      // set here.
      ConfiguracionCorreo configCorreo = ObtenerConfiguracionCorreoPorProveedor(ProveedorDeCorreo.Gmail);

      configCorreo.Correo = "cuentaapp@gmail.com";
      configCorreo.Usuario = "cuentaapp@gmail.com";
      configCorreo.Contrasenia = "GMAIL_APP_PASSWORD_PLACEHOLDER";

      return configCorreo;
    }
  }
}
