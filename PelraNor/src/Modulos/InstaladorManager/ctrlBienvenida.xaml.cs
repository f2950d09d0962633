/*
 * Validates a GUID typed into the installer's welcome step against a server database before
 * installation can continue. Ininicializar plays the entry animation once, and each text change
 * raises OnLlaveValido with a format-only check. DatosValidos then checks internet access, format
 * and existence, and finally loads the matching UsuarioServidor and checks its status. When the
 * GUID matches no user but does match a LlaveLicenciaDesktop row, that row is kept in
 * LicenciaDesktop and a dialog creates the account, after which ProcesarSiguiente is invoked.
 * Failed lookups are counted per instance, and passing the limit blocks lookups for the rest of
 * the day through a saved setting.
 */
using CommandLine;
using VELDEVAN.Base;
using VELDEVAN.Clases;
using RalnoNex.Clases.Servidor;
using RalnoNex.Clases.Sistema;
using RalnoNex.DAO;
using RalnoNex.Enums;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Linq;
using System;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using PelraNor.Clases.Sistema;
using PelraNor.Properties;
using PelraNor.Modulos.Generales;
using RalnoNex.DAO.Tablas.RENDALORServidor;
using PelraNor.Modulos.LicenciaDesktop;
using UsuarioServidor = RalnoNex.Clases.Servidor.UsuarioServidor;

namespace PelraNor.Modulos.InstaladorManager
{
    /// <summary>
    /// Interaction logic for ctrlBienvenida.xaml
    /// </summary>
    public partial class ctrlBienvenida : UserControl
    {
        /// <summary>
        /// Guards Ininicializar so the platform label and entry animation run only once per
        /// instance; EjecutarAnimacion also sets it.
        /// </summary>
        private bool inicializado;
        /// <summary>
        /// Counts lookups in this instance whose GUID matched neither a server user nor a license
        /// key. Lookups are allowed while it is 0, 1 or 2, so a fourth attempt after three misses
        /// hits the limit.
        /// </summary>
        private int intentosGuidEmpresa = 0;
        /// <summary>
        /// Usuario Servidor que se desea mostrar user y contraseña
        /// </summary>
        public UsuarioServidor UsuarioServidorActual { get; set; }
        /// <summary>
        /// Si el Guid de LlaveN123 es valido (formato y existe)
        /// </summary>
        public Action<bool> OnLlaveValido { get; set; }
        /// <summary>
        /// Filled by DatosValidosGuidEmpresa from the first matching LlaveLicenciaDesktop row as
        /// key, app identifier, key status and owner. When it is non-null, ProcesarValidarLllave
        /// opens the account-creation dialog instead of throwing.
        /// </summary>
        public Tuple<Guid, IdentificadorApp, EstatusLlaveLicenciaDesktop, string> LicenciaDesktop { get; set; }
        /// <summary>
        /// Invoked after the account-creation dialog is accepted, because ProcesarValidarLllave
        /// still returns false on that path.
        /// </summary>
        public Action ProcesarSiguiente { get; set; }

        public ctrlBienvenida()
        {
            PelraNor.Clases.Sistema.UtileriasSAC.AplicarTemaClaroUOscuroPorActualEnWindows(this);
            InitializeComponent();
            PelraNor.Clases.Sistema.UtileriasSAC.AplicarTemaClaroUOscuroPorActualEnWindows(this);
            // The admin alert, spinner image and logo start hidden; Ininicializar shows the logo
            // and DatosValidos shows the spinner.
            grdAlertaAdmin.Visibility = Visibility.Hidden;
            this.imgVerificandoGuid.Visibility = Visibility.Hidden;
            this.imgLogoApp.Visibility = Visibility.Hidden;

            grdBase.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            grd2.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            this.grdInicializando.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            grdGuid.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);

            // Puts the production environment and the server connection string into the shared
            // session configuration before any lookup in this control runs.
            RalnoNex.Clases.Sistema.SesionManager.EstablecerConfiguracionBasicaApp(false, Entorno.Produccion, null, ConstantesDAO.CandenaConexionRENDALORServidor);
        }

        private void EjecutarAnimacion()
        {
            var sb = (Storyboard)this.Resources["OnLoaded1"];
            // MiStoryboard_Completed detaches this handler again, so a later run of the storyboard
            // does not stack handlers.
            sb.Completed += MiStoryboard_Completed;
            sb.Begin();
            inicializado = true;
        }

        private void MiStoryboard_Completed(object? sender, EventArgs e)
        {
            var sb = (Storyboard)this.Resources["OnLoaded1"];
            sb.Completed -= MiStoryboard_Completed;
            // Stopping the storyboard after it completes releases the values it animated, so the
            // affected properties return to their non-animated values.
            sb.Stop();
            // Only when a debugger is attached, a fixed test GUID is prefilled once the animation
            // ends.
            if (Debugger.IsAttached)
            {
                this.txtGuid.Text = "11111111-1111-1111-1111-111111111111";
            }
        }

        public void Ininicializar()
        {
            if (!inicializado)
            {
                try
                {
                    this.lblPlataforma.Text = Environment.Is64BitOperatingSystem ? "x64" : "x86";
                    this.imgLogoApp.Visibility = Visibility.Visible;
                    EjecutarAnimacion();
                    inicializado = true;

                }
                catch (Exception)
                {
                    // Any exception from the label, logo or animation setup ends here with a
                    // warning. If the failure happens before the storyboard starts, inicializado
                    // stays false and a later call tries again.
                    MessageBox.Show("No se pudo crear la carpeta Prerequisitos, favor de crearla manualmente", "Error de autorización de windows", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }

        private void TxtGuid_GotFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(this.txtGuid.Text))
            {
                // Text equal to Guid.Empty's string form is cleared so typing starts from nothing;
                // any other text is selected so it can be overwritten.
                if (this.txtGuid.Text == Guid.Empty.ToString())
                {
                    this.txtGuid.Clear();
                    return;
                }
                this.txtGuid.SelectAll();
            }
        }

        /// <summary>
        /// Returns true only when the GUID passes DatosValidosGuidEmpresa and then
        /// ProcesarValidarLllave. A ValidationException from the status checks reaches the caller,
        /// while the finally block stops the spinner on every path.
        /// </summary>
        public async Task<bool> DatosValidos()
        {
            bool datosValidos = false;
            try
            {
                MostrarCargando(true);
                // The trimmed text is written back, so the 36-character length check and the later
                // Guid.Parse both see the same value.
                this.txtGuid.Text = (this.txtGuid.Text ?? "").Trim();

                imgVerificandoGuid.Visibility = Visibility.Visible;
                if (await DatosValidosGuidEmpresa(txtGuid.Text))
                    datosValidos = await ProcesarValidarLllave(txtGuid.Text, string.Empty);
                else
                    datosValidos = false;

            }
            catch
            {
                throw;
            }
            finally
            {
                MostrarCargando(false);
            }
            return datosValidos;
        }

        private void MostrarCargando(bool mostrar)
        {
            if (mostrar)
            {
                PelraNor.Clases.Sistema.UtileriasSAC.IniciarAnimacionGirar(this, this.imgVerificandoGuid);
            }
            else
            {
                PelraNor.Clases.Sistema.UtileriasSAC.DetenerAnimacionGirar(this, this.imgVerificandoGuid);
            }
        }

        private async Task<bool> ProcesarValidarLllave(string guidUsuarioServidorStr, string archivoLlave)
        {
            UsuarioServidorActual = null;
            // Guid.Parse does not throw here, because DatosValidos calls this only after
            // FormatoLlaveValido accepted the same text. The lookup runs on a worker thread, and
            // the property is cleared first so a missed lookup leaves it null.
            await Task.Run(() => UsuarioServidorActual = UsuarioServidor.BuscarPorGuid(Guid.Parse(guidUsuarioServidorStr)));
            // True is returned only for a user that exists, is not deleted, is active and is not
            // flagged as mobile-only; the mobile-only case throws instead.
            if (UsuarioServidorActual != null
                && !UsuarioServidorActual.Eliminado
                && UsuarioServidorActual.Estatus == RalnoNex.Enums.Estatus.Activo)
            {
                if (UsuarioServidorActual.EsSoloMovil)
                    throw new ValidationException("No puede continuar la instalación ya que el usuario tiene activada la opción 'Sólo Móvil'");

                if (UsuarioServidorActual.Estatus == RalnoNex.Enums.Estatus.Inactivo)
                    throw new ValidationException("No puede continuar la instalación ya que el usuario tiene estatus 'Inactivo'");

                if (UsuarioServidorActual.Estatus == RalnoNex.Enums.Estatus.Cancelado)
                    throw new ValidationException("No puede continuar la instalación ya que el usuario tiene estatus 'Cancelado'");

                return true;
            }
            else
            {
                // A GUID that matched a license key instead of a user opens the dialog that
                // creates the server account. Accepting puts the key, upper-cased, back into the
                // text box and calls ProcesarSiguiente; cancelling shuts the application down with
                // exit code 0.
                if (LicenciaDesktop != null)
                {
                    var frmCrearLicencia = new frmCrearUsuarioServidorCuentaDesktop(LicenciaDesktop);
                    if (frmCrearLicencia.ShowDialog() == true)
                    {
                        this.txtGuid.Text = LicenciaDesktop.Item1.ToString().ToUpper();
                        ProcesarSiguiente?.Invoke();
                    }
                    else
                    {
                        Application.Current.Shutdown(0);
                    }
                }
                else
                    throw new ValidationException("Empresa no encontrada o está inactiva");
            }
            return false;
        }

        /// <summary>
        /// Returns true when the GUID is well formed and matches either a server user or a license
        /// key; each failed check shows its own warning and returns false. The internet check comes
        /// first and does not count toward the attempt limit.
        /// </summary>
        private async Task<bool> DatosValidosGuidEmpresa(string guidEmpresaStr)
        {
            if (!RalnoNex.Clases.Sistema.Utilerias.Red.ExisteConexionAInternet())
            {
                MessageBox.Show("No se encontró conexión a internet, intentelo mas tarde", "Instalación de Sistema", MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }

            // The saved FechaIntentosSobrepasado date blocks every lookup on the day it was saved,
            // even in a new instance where intentosGuidEmpresa is back to 0. Example: three misses
            // raise the counter to 3, the fourth call saves today's date, and every call until the
            // local date changes shows the limit message.
            if (intentosGuidEmpresa <= 2 && Convert.ToDateTime(PelraNor.Properties.Settings.Default.FechaIntentosSobrepasado).Date != DateTime.Now.Date)
            {
                // Empty and malformed input return before the counter is touched, so they do not
                // use up attempts.
                if (string.IsNullOrEmpty(guidEmpresaStr))
                {
                    MessageBox.Show("Debe ingresar el guid de empresa", "Instalación de Sistema", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return false;
                }

                var guidEmpresa = FormatoLlaveValido(guidEmpresaStr);
                if (guidEmpresa.HasValue == false)
                {
                    MessageBox.Show("Guid inválido", "Instalación de Sistema", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return false;
                }

                bool existe = false;
                BDConfig bdCfgSrv = new BDConfig(ConstantesDAO.CandenaConexionRENDALORServidor);

                await Task.Run(() =>
                {
                    // The existence query runs on a worker thread with the validated GUID placed
                    // in the filter text; the lambda captures existe, which is read after the
                    // await.
                    existe = BDHelper.Existe<RalnoNex.DAO.Tablas.RENDALORServidor.UsuarioServidor>(bdCfgSrv, $" guid = '{guidEmpresa.Value}' ");
                });

                if (!existe)
                {
                    LlaveLicenciaDesktop llave = new LlaveLicenciaDesktop();
                    // Declares the columns to read together with their types; ObtenerValorCampo
                    // below reads them back by the same names.
                    var camposConsulta = new List<Campo>() {
                        new Campo<int>(nameof(llave.IdIdentificadorApp)),
                        new Campo<Guid>(nameof(llave.Llave)),
                        new Campo<byte>(nameof(llave.IdEstatusLlaveLicenciaDesktop)),
                        new Campo<string>(nameof(llave.Propietario))
                    };
                    var consulta = $@"
                        select top 1 Llave,IdIdentificadorApp,IdEstatusLlaveLicenciaDesktop,Propietario from LlaveLicenciaDesktop 
                        where Llave = '{guidEmpresa.Value}'
                    ";

                    var lstLlavesLicenciaDesktop = BDHelper.Consultar(bdCfgSrv, llave, consulta, camposConsulta);

                    if (lstLlavesLicenciaDesktop != null && lstLlavesLicenciaDesktop.Count > 0)
                    {
                        var llaveLicencia = lstLlavesLicenciaDesktop.First();
                        // IdIdentificadorApp and the status byte are cast straight to their enums,
                        // so a stored value with no named member still produces a tuple.
                        LicenciaDesktop = new Tuple<Guid, IdentificadorApp, EstatusLlaveLicenciaDesktop, string>(llaveLicencia.ObtenerValorCampo<Guid>(nameof(llave.Llave)), (IdentificadorApp)llaveLicencia.ObtenerValorCampo<int>(nameof(llave.IdIdentificadorApp)), (EstatusLlaveLicenciaDesktop)llaveLicencia.ObtenerValorCampo<byte>(nameof(llave.IdEstatusLlaveLicenciaDesktop)), llaveLicencia.ObtenerValorCampo<string>(nameof(llave.Propietario)));

                    }
                }

                // Only a GUID that matched neither table counts as a miss toward the limit.
                if (!existe && LicenciaDesktop == null)
                {
                    intentosGuidEmpresa += 1;
                    MessageBox.Show("No se encontró la empresa con el guid especificado", "Instalación de Sistema", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return false;
                }

                return true;
            }

            // Reached when the limit is hit or today is already marked.
            Settings.Default.FechaIntentosSobrepasado = DateTime.Now;
            // Saving the setting makes the block outlast a restart of the application.
            Settings.Default.Save();
            MessageBox.Show("Máximo de intentos superado, favor de intentarlo con archivo llave", "Instalación de Sistema", MessageBoxButton.OK, MessageBoxImage.Warning);
            return false;
        }

        /// <summary>
        /// Returns the user found by the last ProcesarValidarLllave call, whatever its status, or
        /// null before any lookup or when no user matched.
        /// </summary>
        public UsuarioServidor ObtenerUsuarioServidor()
        {
            return UsuarioServidorActual;
        }

        /// <summary>
        /// Avisa si el guid de LlaveN123 es valido
        /// </summary>
        private void txtGuid_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Reports format validity only, with no database lookup, on every text change,
            // including the changes made in code by the debugger prefill and the dialog path.
            OnLlaveValido?.Invoke(FormatoLlaveValido(txtGuid.Text).HasValue);
        }

        /// <summary>
        /// Accepts only the 36-character hyphenated form. The length check compares against
        /// Guid.Empty's string, so braced (38) or plain 32-digit forms are rejected before
        /// TryParse, and a parsed Guid.Empty is rejected too; null or empty input returns null.
        /// </summary>
        private Guid? FormatoLlaveValido(string guidEmpresaStr)
        {
            if (!string.IsNullOrEmpty(guidEmpresaStr))
            {
                if (guidEmpresaStr.Length != Guid.Empty.ToString().Length)
                    return null;
                Guid guidEmpresa;
                if (!Guid.TryParse(guidEmpresaStr, out guidEmpresa))
                    return null;
                if (guidEmpresa == Guid.Empty)
                    return null;
                return guidEmpresa;
            }
            return null;
        }
    }
}
