/*
 * Checks whether a newer version exists for an app than the one installed, and lets the user
 * update, skip that version or be reminded later. The overload that takes an identifier and an
 * installed version Id queries the database on a worker thread. It uses a placeholder when no
 * installed version is found, then calls the overload that takes objects. That overload compares
 * the installed version with the latest one by Id, and either shows the new version or disables
 * the operation buttons. Updating configures ctlRestaurarVersion and moves to the second step tab.
 * Skipping and reminding later save the configuration and shut the application down.
 */
using PelraNor.Clases;
using PelraNor.Clases.Sistema;
using RalnoNex.Enums;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace PelraNor.Modulos.VersionManager
{
    /// <summary>
    /// Lógica de interacción para ctrlNuevaVersion.xaml
    /// </summary>
    public partial class ctrlNuevaVersion : UserControl
    {
        /// <summary>
        /// Never null after either Inicializar runs, because a placeholder is used when no
        /// installed version is known.
        /// </summary>
        private AppVersion ultimaVersionInstalada;

        private AppInfo appActual;       

        public ctrlNuevaVersion()
        {
            UtileriasSAC.AplicarTemaClaroUOscuroPorActualEnWindows(this);
            InitializeComponent();
            UtileriasSAC.AplicarTemaClaroUOscuroPorActualEnWindows(this);
            UtileriasSAC.OcultarTabHeaders(tbPasos);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        public async void Inicializar(IdentificadorApp identificadorApp, int idVersionInstalada)
        {
            MostrarCargando(true);
            await Task.Run(() => 
            {
                // Both lookups run inside Task.Run to keep the UI thread free, and their results
                // are read after the await on the UI thread.
                appActual = BDHelperSAC.AppInfo.BuscarPorIdentificador(identificadorApp); 
                // An Id of 0 or less means no installed version is known, so no lookup is made and
                // the placeholder below is used.
                if (idVersionInstalada > 0)
                {
                    ultimaVersionInstalada = BDHelperSAC.AppVersion.Buscar(idVersionInstalada);
                }
            });

            if (ultimaVersionInstalada == null)
            {
                // The placeholder keeps the default Id and only has a display name and
                // description, so CargarDatosDeVersiones still has an installed version to compare
                // against.
                ultimaVersionInstalada = new AppVersion() 
                { 
                    Nombre = "[No Especificada]", 
                    App = appActual, 
                    Descripcion="[No Especificada o no Encontrada]", 
                };
            }

            Inicializar(appActual, ultimaVersionInstalada);
        }

        public void Inicializar(AppInfo appP, AppVersion ultimaVersionInstaladaP)
        {
            appActual = appP;
            ultimaVersionInstalada = ultimaVersionInstaladaP;

            MostrarCargando(true);
            CargarDatosDeVersiones();
            MostrarCargando(false);

            // Only while a debugger is attached, shows the stored time of the last "remind me
            // later" click.
            if (Debugger.IsAttached)
            {
                if (PelraNorManager.ObtenerConfiguracion().UltimoRecordarMasTardePulsado.HasValue)
                {
                    MessageBox.Show("UltimoRecordarMasTardePulsado Registrado: " +
                        PelraNorManager.ObtenerConfiguracion().UltimoRecordarMasTardePulsado.Value.ToString());
                }
            }
        }

        private async void CargarDatosDeVersiones()
        {
            AppVersion ultimaVersion = null;
            await Task.Run(() =>
            {
                 ultimaVersion = BDHelperSAC.AppVersion.ObtenerUltimaVersion(appActual);
            });

            // If the app has no versions, nothing is shown and the operation buttons stay enabled.
            if (ultimaVersion != null)
            {
                // Newer means a higher Id: installed Id 5 and latest Id 7 shows version 7 as new,
                // while a latest Id of 5 counts as already up to date.
                if (ultimaVersionInstalada.Id < ultimaVersion.Id)
                {
                    ctrlInfoNuevaVersion.Inicializar(ultimaVersion, ultimaVersionInstalada);

                    // Debug-only notice when the latest version is at or below the stored ignored
                    // Id; for example, ignored 7 and latest 7 shows the message.
                    if (Debugger.IsAttached && ultimaVersion.Id <= PelraNorManager.ObtenerConfiguracion().IdUltimaVersionIgnorada)
                    {
                        MessageBox.Show($"Esta versión con id {ultimaVersion.Id} fue ignorada");
                    }
                }
                else
                {
                    ctrlInfoNuevaVersion.MostrarYaActualizado(ultimaVersion);
                    // Disabled and dimmed to half opacity, because there is nothing to update,
                    // skip or postpone.
                    grdBotonesOperaciones.IsEnabled = false;
                    grdBotonesOperaciones.Opacity = 0.5;
                }                
            }
        }

        private void btnCargarMasVersionesAnteriores_Click(object sender, RoutedEventArgs e)
        {
            // Each click asks the info control for the next 10 older versions.
            ctrlInfoNuevaVersion.CargarSiguientesVersionesAnteriores(10);
        }

        private void chkOtrasOpciones_Checked(object sender, RoutedEventArgs e)
        {
            // A null IsChecked counts as unchecked, which hides the extra options.
            grdOtrasOpciones.Visibility = chkOtrasOpciones.IsChecked.GetValueOrDefault() ?
                Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// While loading, the whole base grid is disabled and dimmed, and the loading image spins.
        /// </summary>
        private void MostrarCargando(bool mostrar)
        {
            if (mostrar)
            {
                UtileriasSAC.IniciarAnimacionGirar(this, imgCargando);
                grdBase.IsEnabled = false;
                grdBase.Opacity = 0.5d;
            }
            else
            {
                UtileriasSAC.DetenerAnimacionGirar(this, imgCargando);
                grdBase.IsEnabled = true;
                grdBase.Opacity = 1d;
            }
        }

        private async void btnActualizar_Click(object sender, RoutedEventArgs e)
        {
            //Verificar si el sistema está en ejecución
            if (UtileriasSAC.ExisteProcesoAppCorriendo(appActual))
            {
                // Answering No leaves the running app alone and cancels the update.
                if (MessageBox.Show("'" + appActual.Nombre + "' está en ejecución, ¿desea cerrarlo y continuar con la actualización?",
                    "Error de validación", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                {
                    return;
                }

                // If the process cannot be ended, the update stops so that files in use are not
                // overwritten.
                if (UtileriasSAC.FinalizarProcesoAppCorriendo(appActual) == false)
                {
                    MessageBox.Show("No se pudo finalizar el proceso del sistema '" 
                        + appActual.Nombre + "' favor de intentarlo nuevamente mas tarde", 
                        "Finalización de Proceso",
                        MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
            }

            ctlRestaurarVersion.EstablecerRutaInstalacion(
               PelraNorManager.RutaInstalacion);
            // Reset to false on every click, so an option chosen on an earlier click does not
            // carry over when the extra options are now off.
            ctlRestaurarVersion.EstablecerSobreescribirTodo(false);

            if (chkOtrasOpciones.IsChecked.GetValueOrDefault())
            {
                // Both "overwrite all" and "from date" turn overwriting on; the date option also
                // needs a date.
                if (rdbSobreescribirTodo.IsChecked.GetValueOrDefault() || rdbAPartirDeFecha.IsChecked.GetValueOrDefault())
                {
                    ctlRestaurarVersion.EstablecerSobreescribirTodo(true);
                }

                if (rdbAPartirDeFecha.IsChecked.GetValueOrDefault())
                {
                    // Returning here happens before the tab switch, so the user stays on the first
                    // step to pick a date.
                    if (dtpFechaAPartir.SelectedDate.HasValue == false)
                    {
                        MessageBox.Show("Debe seleccionar la fecha a partir", "Error de validación", MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }

                    ctlRestaurarVersion.EstablecerFechaAPartir(dtpFechaAPartir.SelectedDate);
                }
            }

            // The restore control is initialised and awaited before file verification starts, so
            // verification runs with the app and options already set.
            tbPasos.SelectedIndex = 1;
            ctlRestaurarVersion.EstablecerTab(1);
            await ctlRestaurarVersion.Inicializar(appActual, true);
            ctlRestaurarVersion.IniciarVerificacionArchivos();
        }        

        private void btnSaltarVersion_Click(object sender, RoutedEventArgs e)
        {
            // Nothing to skip when no new version was loaded, for example when the app is already
            // up to date.
            if (ctrlInfoNuevaVersion.NuevaVersion == null)
                return;

            if (MessageBox.Show("¿Desea confirmar el ignorar la versión '" + ctrlInfoNuevaVersion.NuevaVersion.Nombre + "'?", 
                "Ignorar Versión", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                return;

            var configuracion = PelraNorManager.ObtenerConfiguracion();
            // Stores only the Id; later versions with a higher Id are still offered.
            configuracion.IdUltimaVersionIgnorada = ctrlInfoNuevaVersion.NuevaVersion.Id;
            PelraNorManager.GuardarConfiguracionDefault(configuracion);

            // Exits with code 0 only after the configuration has been saved.
            Application.Current.Shutdown(0);
        }

        private void btnRecordarMasTarde_Click(object sender, RoutedEventArgs e)
        {
            var configuracion = PelraNorManager.ObtenerConfiguracion();
            // Stores the local time of the click.
            configuracion.UltimoRecordarMasTardePulsado = DateTime.Now;
            PelraNorManager.GuardarConfiguracionDefault(configuracion);

            Application.Current.Shutdown(0);
        }
    }
}
