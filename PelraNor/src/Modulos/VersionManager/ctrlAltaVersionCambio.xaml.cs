/*
 * Lists, adds, edits and deletes the changes recorded against one application version. The version
 * control calls Inicializar each time it shows a version: that call sets versionActual, writes its
 * header text and loads its changes into the grid. The type combo is filled only on the first
 * call. Nuevo, a grid pick or a save fill the form through CargarAppVersionCambio. cambioActual is
 * the edit target: ObtenerVersionCambio writes the form into it and links it to versionActual
 * before Guardar_Click stores it.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using PelraNor.Clases;
using PelraNor.Clases.Sistema;
using PelraNor.Enums;
using RalnoNex.Clases.Sistema;

namespace PelraNor.Modulos.VersionManager;

/// <summary>
///     Interaction logic for ctrlAltaVersionCambio.xaml
/// </summary>
public partial class ctrlAltaVersionCambio : UserControl
{
    #region Variables Privadas

    /// <summary>
    /// Grid source, replaced on each successful load; kept as it was when a load returns null.
    /// </summary>
    ObservableCollection<AppVersionCambio> cambios;
    private AppVersionCambio? cambioActual = null;
    /// <summary>
    /// Version whose changes are shown; ObtenerVersionCambio links new and edited changes to it.
    /// </summary>
    private AppVersion? versionActual = null;
    private bool inicializado = false;

    #endregion

    #region Constructores

    public ctrlAltaVersionCambio()
    {
        UtileriasSAC.AplicarTemaClaroUOscuroPorActualEnWindows(this);
        InitializeComponent();
        UtileriasSAC.AplicarTemaClaroUOscuroPorActualEnWindows(this);
    }

    #endregion

    #region Métodos Privados y de Control

    /// <summary>
    /// Being async void, the caller does not wait for the load. After the awaited load,
    /// OnVersionCambiado starts another, unawaited load of the same list.
    /// </summary>
    public async void Inicializar(AppVersion ver)
    {
        if (!this.inicializado)
        {
            CargarCombos();
        }
        this.versionActual = ver;
        CargarVersiones();
        await CargarCambios(ver);
        this.versionActual = ver;
        OnVersionCambiado();
        this.inicializado = true;
    }

    /// <summary>
    /// Runs synchronously despite being async; e.g. Id 15, Nombre "1.4.13" and Codigo 13 show as
    /// "15 - 1.4.13 (13)".
    /// </summary>
    private async Task CargarVersiones()
    {
        if (this.versionActual != null)
        {
            this.txtVersion.Text = $"{this.versionActual.Id} - {this.versionActual.Nombre} ({this.versionActual.Codigo})";
        }
    }

    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
    }

    private void OnVersionCambiado()
    {
        if (this.versionActual != null)
        {
            CargarCambios(this.versionActual);
        }
    }

    private void CargarCombos()
    {
        // Items are key/value pairs whose Key is the enum; ObtenerVersionCambio casts SelectedItem
        // back to that pair type.
        this.cboTipoCambio.ItemsSource = UtileriasCore.EnumALista<TipoCambio>(null, false, false, false);
        this.cboTipoCambio.DisplayMemberPath = "Value";
        this.cboTipoCambio.SelectedValuePath = "Key";
        this.cboTipoCambio.SelectedValue = TipoCambio.NuevaFuncion;
    }

    /// <summary>
    /// Dims and disables the grid while the changes whose version Id matches are fetched off the UI
    /// thread, then lists the highest Id first and restores the grid.
    /// </summary>
    private async Task CargarCambios(AppVersion verSel)
    {
        this.dgCambios.IsEnabled = false;
        this.dgCambios.Opacity = 0.3;
        this.lblCargandoGrid.Visibility = Visibility.Visible;
        List<AppVersionCambio> cambsTmp = null;
        await Task.Run(() => cambsTmp = BDHelperSAC.AppVersionCambio.ObtenerLista($" and IdVersion = {verSel.Id}"));
        if (cambsTmp != null)
        {
            cambsTmp = cambsTmp.OrderByDescending(item => item.Id).ToList();
            this.cambios = new(cambsTmp);
        }
        else
        {
            // On failure the previous collection is bound again, so the grid keeps its old rows.
            MessageBox.Show(BDHelperSAC.UltimoError);
        }
        this.dgCambios.ItemsSource = this.cambios;
        this.lblCargandoGrid.Visibility = Visibility.Hidden;
        this.dgCambios.IsEnabled = true;
        this.dgCambios.Opacity = 1;

    }

    private void Nuevo_Click(object sender, RoutedEventArgs e)
    {
        this.cambioActual = new AppVersionCambio();

        CargarAppVersionCambio(this.cambioActual);
    }

    /// <summary>
    /// Fills the form and enables Guardar; a null argument leaves the form as it is.
    /// </summary>
    private void CargarAppVersionCambio(AppVersionCambio cambActual)
    {
        if (cambActual != null)
        {
            this.lblId.Text = cambActual.Id.ToString();
            this.txtDescripcion.Text = cambActual.Descripcion;
            this.cboTipoCambio.SelectedValue = cambActual.TipoCambio;
            this.btnGuardar.IsEnabled = true;
        }
    }

    /// <summary>
    /// Saves on the UI thread; a positive Id means success and is written back, so saving the same
    /// object again carries that Id.
    /// </summary>
    private void Guardar_Click(object sender, RoutedEventArgs e)
    {
        AppVersionCambio vCambio = ObtenerVersionCambio();

        int idCambio = 0;

        idCambio = BDHelperSAC.AppVersionCambio.Guardar(vCambio);
        if (idCambio > 0)
        {
            this.cambioActual = vCambio;
            this.cambioActual.Id = idCambio;
            CargarCambios(this.versionActual);
            CargarAppVersionCambio(this.cambioActual);
            MessageBox.Show("Cambio guardado correctamente", "Alta de Cambio en Versión", MessageBoxButton.OK, MessageBoxImage.Information);
        }
        else
        {
            MessageBox.Show(BDHelperSAC.UltimoError, "Alta de Cambio en Versión", MessageBoxButton.OK, MessageBoxImage.Warning);
        }
    }

    /// <summary>
    /// Reuses cambioActual when set, so a row chosen in the grid is changed in place; otherwise it
    /// starts a record with Id 0.
    /// </summary>
    private AppVersionCambio? ObtenerVersionCambio()
    {
        if (this.cambioActual == null)
        {
            this.cambioActual = new AppVersionCambio();
            this.cambioActual.Id = 0;
        }
        this.cambioActual.Descripcion = this.txtDescripcion.Text;
        this.cambioActual.Version = this.versionActual;
        this.cambioActual.TipoCambio = ((KeyValuePair<TipoCambio, string>)this.cboTipoCambio.SelectedItem).Key;
        return this.cambioActual;
    }

    private void EliminarButton_Click(object sender, RoutedEventArgs e)
    {
        // The row comes from the clicked element's DataContext, which covers a button inside a
        // grid row, with the grid selection as fallback.
        AppVersionCambio? vCambio = (sender as FrameworkElement)?.DataContext as AppVersionCambio ?? this.dgCambios.SelectedItem as AppVersionCambio;
        if (vCambio != null)
        {
            if (MessageBox.Show($"¿Confirmar Eliminar el cambio '{vCambio.Id}'?", "Eliminar Cambio en Versión", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                if (BDHelperSAC.AppVersionCambio.Eliminar(vCambio.Id))
                {
                    CargarCambios(this.versionActual);
                    MessageBox.Show("Cambio en Versión eliminada correctamente", "Eliminar Cambio en Versión", MessageBoxButton.OK, MessageBoxImage.Information);
                    cambioActual = new AppVersionCambio();
                    this.CargarAppVersionCambio(this.cambioActual);
                    // Must follow CargarAppVersionCambio, which enables the button again.
                    this.btnGuardar.IsEnabled = false;
                }
                else
                {
                    MessageBox.Show(BDHelperSAC.UltimoError, "Eliminar Cambio en Versión", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }
    }

    private void dgCambios_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // A null selection, as when the grid gets a new ItemsSource, leaves the form unchanged.
        if (this.dgCambios.SelectedItem != null)
        {
            this.cambioActual = this.dgCambios.SelectedItem as AppVersionCambio;
            CargarAppVersionCambio(this.cambioActual);
        }
    }

    #endregion
}
