/*
 * A window that gathers a company's name, an optional RFC, an email, a phone, a contact name and
 * an address, then registers them as a new UsuarioServidor. Window_Loaded fills the country and
 * state combos and prefills the name from the caller's tuple. The create button checks the fields
 * in a fixed order and fills address defaults. It then sets up the web session and builds the
 * user, computing an RFC if none was given. It saves on a background thread and closes with
 * DialogResult true on success. The creandoLicencia flag and the finally block keep a second click
 * out while a save is running, then put the button back.
 */
using RalnoNex.Clases;
using RalnoNex.Clases.Servidor;
using RalnoNex.Clases.Sistema;
using RalnoNex.Enums;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace PelraNor.Modulos.LicenciaDesktop
{
    /// <summary>
    /// Interaction logic for frmCrearUsuarioServidorCuentaDesktop.xaml
    /// </summary>
    public partial class frmCrearUsuarioServidorCuentaDesktop : Window
    {
        /// <summary>
        /// Set while a save is running. The click handler is async void, so the window stays
        /// responsive during each await, and without this flag a second click would start a second
        /// save. It is cleared in finally.
        /// </summary>
        private bool creandoLicencia = false;
        /// <summary>
        /// Supplied by the caller. Item1 becomes the new server user's Guid, and Item4 prefills the
        /// company name in Window_Loaded.
        /// </summary>
        private Tuple<Guid, IdentificadorApp, EstatusLlaveLicenciaDesktop, String> licenciaDesktop { get; set; }

        /// <summary>
        /// Only stores the tuple. It is read later in Window_Loaded and in the click handler, so
        /// the caller must pass a non-null tuple.
        /// </summary>
        public frmCrearUsuarioServidorCuentaDesktop(Tuple<Guid, IdentificadorApp, EstatusLlaveLicenciaDesktop, String> licenciaDesktopP)
        {
            InitializeComponent();

            this.licenciaDesktop = licenciaDesktopP;
        }

        /// <summary>
        /// The checks run in order, and each failure shows one warning and returns before
        /// creandoLicencia is set, so nothing is changed or saved.
        /// </summary>
        private async void btnCrearLicencia_Click(object sender, RoutedEventArgs e)
        {
            if (creandoLicencia == true)
            {
                return;
            }

            if (String.IsNullOrWhiteSpace(this.txtNombre.Text))
            {
                MessageBox.Show("Debe capturar el nombre de la empresa.", "Validación", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            if (this.chkRFC.IsChecked == true && String.IsNullOrWhiteSpace(this.txtRFC.Text))
            {
                MessageBox.Show("Debe capturar el RFC.", "Validación", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            else if (this.chkRFC.IsChecked == true && this.txtRFC.Text.Length != 12 && this.txtRFC.Text.Length != 13)
            {
                MessageBox.Show("Longitud de RFC Inválida", "Validación", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            if (String.IsNullOrWhiteSpace(this.txtCorreo.Text))
            {
                MessageBox.Show("Debe capturar el correo electrónico.", "Validación", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // IsChecked is a nullable bool, so both false and an indeterminate null count as not
            // accepted.
            if (this.chkAcepto.IsChecked != true)
            {
                MessageBox.Show("Debe aceptar que los datos son correctos antes de continuar.", "Validación", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // Checks the combo's displayed Text rather than SelectedValue. Window_Loaded
            // preselects a state, so this fails only if the selection is cleared.
            if (String.IsNullOrEmpty(this.cboEstado.Text))
            {
                MessageBox.Show("Debe seleccionar el estado.", "Validación", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // Set only after every check has passed. The try that follows guarantees it is reset.
            creandoLicencia = true;
            try
            {
                this.btnCrearLicencia.Opacity = 0.7;
                this.btnCrearLicenciaText.Text = "Guardando...";
                this.SpinnerIcon.Visibility = Visibility.Visible;

                //Completar direccion para que se pueda guardar algo minimo#
                this.txtMunicipio.Text = String.IsNullOrEmpty(this.txtMunicipio.Text) ? "Conocido": this.txtMunicipio.Text;
                this.txtColonia.Text = String.IsNullOrEmpty(this.txtColonia.Text) ? "Conocido" : this.txtColonia.Text;
                this.txtCalle.Text = String.IsNullOrEmpty(this.txtCalle.Text) ? "Conocido" : this.txtCalle.Text;
                this.txtLocalidad.Text = String.IsNullOrEmpty(this.txtLocalidad.Text) ? "Conocido" : this.txtLocalidad.Text;
                this.txtNumExterior.Text = String.IsNullOrEmpty(this.txtNumExterior.Text) ? "S/N" : this.txtNumExterior.Text;
                this.txtNumInterior.Text = String.IsNullOrEmpty(this.txtNumInterior.Text) ? "S/N" : this.txtNumInterior.Text;
                // The placeholders are written back into the text boxes, not just into the object,
                // so they stay visible and are reused if the save fails and the user retries.
                this.txtCP.Text = String.IsNullOrEmpty(this.txtCP.Text) ? "00000" : this.txtCP.Text;

                //configuracionBasica
                //se determina el ambiente
                SesionManager.EstablecerConfiguracionBasicaWeb(false, RalnoNex.Enums.Entorno.Produccion, String.Empty, VELDEVAN.Clases.ConstantesDAO.CandenaConexionRENDALORServidor);
                SesionManagerBase.Usuario = new UsuarioBase();
                SesionManagerBase.FechaActual = DateTime.Now;

                //creacion del nuevo usuario servidor
                UsuarioServidor usrSrvNuevo = new UsuarioServidor();
                usrSrvNuevo.Id = -1;
                usrSrvNuevo.Guid = licenciaDesktop.Item1;
                usrSrvNuevo.Nombre = txtNombre.Text;
                if (chkRFC.IsChecked == true)
                {
                    usrSrvNuevo.RFC = txtRFC.Text;
                }
                // When chkRFC is off, no RFC was assigned above, so one is computed here.
                if (String.IsNullOrEmpty(usrSrvNuevo.RFC))
                {
                    //obtiene el siguiente rfc basado en el consecutivo de la semilla
                    string sigRfc = String.Empty;
                    // The computation runs on the thread pool to keep the UI free. The result goes
                    // through a local and is assigned after the await, back on the UI thread.
                    await Task.Run(() =>
                    {
                        sigRfc= UsuarioServidor.CalcularSiguienteRFC();
                    });
                    usrSrvNuevo.RFC = sigRfc;
                }
                usrSrvNuevo.Correo = txtCorreo.Text;
                usrSrvNuevo.Telefono = txtTelefono.Text;
                usrSrvNuevo.Estatus = Estatus.Activo;
                usrSrvNuevo.FechaActualizacion = DateTime.Now;
                usrSrvNuevo.IdentificadorApp = IdentificadorApp.PelraNor;
                usrSrvNuevo.Usuario = "admin";
                usrSrvNuevo.Contrasenia = "admin";
                usrSrvNuevo.TipoUsuario = TipoUsuario.Administrador;
                usrSrvNuevo.EsSEFELPOS = true;

                //PAra el caso de uso de Licencia Desktop(en los demas casos de uso de usuarios servidor se desconoce el propietario de licencias, pero siempre es el mismo)
                usrSrvNuevo.IdUsuarioServidorPadre = Constantes.IdUsuarioServidorAdmin;

                //Propiedades Json
                usrSrvNuevo.PropiedadesJson = new RalnoNex.Clases.POCOS.PropiedadesJsonUsuarioServidor();
                usrSrvNuevo.PropiedadesJson.Domicilio = new RalnoNex.Clases.POCOS.Domicilio();
                usrSrvNuevo.PropiedadesJson.Domicilio.Colonia = txtColonia.Text;
                usrSrvNuevo.PropiedadesJson.Domicilio.Calle = txtCalle.Text;
                usrSrvNuevo.PropiedadesJson.Domicilio.Localidad = txtLocalidad.Text;
                usrSrvNuevo.PropiedadesJson.Domicilio.Municipio = txtMunicipio.Text;
                usrSrvNuevo.PropiedadesJson.Domicilio.NoExterior = txtNumExterior.Text;
                usrSrvNuevo.PropiedadesJson.Domicilio.NoInterior = txtNumInterior.Text;
                usrSrvNuevo.PropiedadesJson.Domicilio.CodigoPostal = txtCP.Text;
                usrSrvNuevo.PropiedadesJson.Contacto = txtNombreContacto.Text;

                //guarda el nuevo servidor y registra una licencia como nueva ya que no tiene ni guid ni id
                Int32 res = -1;
                // Guardar runs off the UI thread. Only a result greater than zero counts as
                // success, and any other value shows the retry warning and leaves the window open.
                await Task.Run(() =>
                {
                    res = usrSrvNuevo.Guardar(true, true, null, "");
                });
                if (res > 0)
                {
                    MessageBox.Show("Licencia creada correctamente.", "Éxito", MessageBoxButton.OK, MessageBoxImage.Information);
                    // Setting DialogResult to true tells a caller that used ShowDialog that a
                    // license was created. Close then ends the dialog.
                    this.DialogResult = true;
                    this.Close();
                    return;
                }
                else
                {
                    MessageBox.Show("No se pudo crear la licencia, favor de intentarlo de nuevo mas tarde.", "Alerta", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the session setup, the RFC calculation or the save all land
                // here. The window stays open so the user can try again.
                MessageBox.Show("Error al crear la licencia: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                //siempre restaurar estado botón y spinner
                this.btnCrearLicencia.Opacity = 1.0;
                // Cleared on every exit path, success, failure or exception, so another attempt is
                // allowed.
                creandoLicencia = false;
                this.btnCrearLicenciaText.Text = "Crear Licencia";
                this.SpinnerIcon.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Both combos are filled from enums, with Mexico and DistritoFederal as defaults, so the
        /// state check in the click handler normally passes unless the user clears it.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //Carga inicial de combos y textbox
            this.cboPais.ItemsSource = Utilerias.EnumALista<RalnoNex.Enums.Pais>(null, false, false, false);
            this.cboPais.SelectedValue = Pais.Mexico;
            this.cboEstado.ItemsSource = Utilerias.EnumALista<RalnoNex.Enums.EstadosMexico>(null, false, false, false);
            this.cboEstado.SelectedValue = EstadosMexico.DistritoFederal;
            this.txtNombre.Text = this.licenciaDesktop.Item4;
            // Only when a debugger is attached, the email, contact and phone fields are prefilled
            // with test values.
            if (Debugger.IsAttached)
            {
                this.txtCorreo.Text = "demodesk@demo.example";
                this.txtNombreContacto.Text = "contacto test";
                this.txtTelefono.Text = "0123456789";
            }
        }

        /// <summary>
        /// The Checked and Unchecked handlers both delegate to ChecarMsgAceptar, so the acceptance
        /// text follows the checkbox both ways.
        /// </summary>
        private void chkRFC_Checked(object sender, RoutedEventArgs e)
        {
            this.ChecarMsgAceptar();
        }

        private void chkRFC_Unchecked(object sender, RoutedEventArgs e)
        {
            this.ChecarMsgAceptar();
        }

        /// <summary>
        /// The acceptance text mentions the RFC only when chkRFC is checked, which matches the
        /// fields the click handler validates.
        /// </summary>
        public void ChecarMsgAceptar()
        {
            if (this.chkRFC.IsChecked == true)
            {
                this.chkAcepto.Content = "El Nombre, Correo y RFC de Empresa son correctos";
            }
            else
            {
                this.chkAcepto.Content = "El Nombre y Correo de Empresa son correctos";
            }
        }
    }
}
