/*
 * Defines a user account with name, password, full name, user type and a server-administrator
 * flag. Each property is a plain accessor over a private field declared in the Campos region. The
 * string properties carry data annotations that supply validation messages.
 */
using RalnoNex.Clases.Sistema;
using System.ComponentModel.DataAnnotations;
using RalnoNex.Enums;

namespace RalnoNex.Clases
{
  public class UsuarioBase : ObjetoBase<UsuarioBase>
  {
    #region Propiedades

    /// <summary>
    /// Required fails on null, on empty strings and on whitespace-only strings, because
    /// AllowEmptyStrings is left false, and reports ErrorMessage.
    /// </summary>
    [Required(ErrorMessage = "Nombre de usuario requerido no proporcionado.")]
    [Range(typeof(string), "1", "50", ErrorMessage = "Nombre  de usuario requerido no especificado o excede el máximo de longitud (50)")]
    public string Nombre
    {
      get => nombre;
      set => nombre = value;
		}

    [Required(ErrorMessage = "Contraseña de cuenta de usuario requerido no proporcionado.")]
    [Range(typeof(string), "1", "20", ErrorMessage = "Contraseña de cuenta de usuario no especificado o excede el máximo de longitud (20)")]
    public string Contrasenia
    {
      get => contrasenia;
      set => contrasenia = value;
		}

    [Required(ErrorMessage = "Nombre completo del usuario no proporcionado.")]
    [Range(typeof(string), "1", "255", ErrorMessage = "Nombre completo del usuario no especificado o excede el máximo de longitud (255)")]
    public string NombreCompleto
    {
      get => nombreCompleto;
      set => nombreCompleto = value;
		}

    public TipoUsuario TipoUsuario
    {
      get => tipoUsuario;
      set => tipoUsuario = value;
		}

    /// <summary>
    /// Has no validation attributes, and its field starts as false.
    /// </summary>
    public bool EsAdministradorServidor
    {
      get => esAdministradorServidor;
      set => esAdministradorServidor = value;
		}

    #endregion Propiedades

    public override NombreTipoTabla ObtenerTabla()
    {
      throw new System.NotImplementedException();
    }

    #region Campos

    /// <summary>
    /// The backing fields start as null, the enum's zero value and false until a setter runs.
    /// </summary>
    private string nombre;
    private string contrasenia;
    private string nombreCompleto;
    private TipoUsuario tipoUsuario;
    private bool esAdministradorServidor;

    #endregion Campos
  }
}
