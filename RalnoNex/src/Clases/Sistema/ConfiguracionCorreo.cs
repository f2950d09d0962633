/*
 * Holds one outgoing-mail account setup: sender address, login, password, provider, SMTP server,
 * security mode, port, image attach mode and a validation flag. CorreoHelperCore creates instances
 * from provider presets and then overwrites fields.
 */
using RalnoNex.Enums;

namespace RalnoNex.Clases.Sistema
{
  public class ConfiguracionCorreo
  {
    public string Correo { get; set; }

    public string Usuario { get; set; }

    public string Contrasenia { get; set; }

    public ProveedorDeCorreo ProveedorDeCorreo { get; set; }

    public string ServidorSMTP { get; set; }

    public TipoSeguridadCorreo TipoSeguridad { get; set; }

    public int Puerto { get; set; }

    public ModoAtachImagenesCorreo EmailIdModoAtachImagenes { get; set; }

    public bool Validado { get; set; }
  }
}
