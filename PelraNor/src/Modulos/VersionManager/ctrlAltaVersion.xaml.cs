/*
 * Lists the versions stored for one application and lets the user create, edit, delete or
 * auto-increment them. Inicializar fills the status combo and, on the first call only, the
 * application combo, then loads the version grid. After that, a change in the application combo
 * reloads the grid. Nuevo, a grid pick or a save put a version in the form through
 * CargarAppVersion, which also passes it to the nested change-list control. versionActual is the
 * shared edit target: ObtenerVersion writes the form into that same object, so editing a grid row
 * changes the row's own object before Guardar_Click stores it.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PelraNor.Clases;
using PelraNor.Clases.POCOS;
using PelraNor.Clases.Sistema;
using PelraNor.Enums;
using RalnoNex.Clases.Sistema;

namespace PelraNor.Modulos.VersionManager;

/// <summary>
///     Interaction logic for ctrlAltaVersion.xaml
/// </summary>
public partial class ctrlAltaVersion : UserControl
{
    #region Variables Privadas

    /// <summary>
    /// Grid source, replaced on each successful load; when a load returns null the previous
    /// collection is bound again.
    /// </summary>
    private ObservableCollection<AppVersion> versiones;
    /// <summary>
    /// The record the form edits; null until Nuevo, a grid pick or a save sets it.
    /// </summary>
    private AppVersion? versionActual = null;
    /// <summary>
    /// Application whose versions are shown; set by Inicializar, by the first-item fallback in
    /// CargarApps and by the application combo.
    /// </summary>
    private AppInfo appActual;
    /// <summary>
    /// Stays false until the first Inicializar finishes, so selections made while the application
    /// combo is being filled do not start a grid reload.
    /// </summary>
    private bool inicializado = false;

    #endregion

    #region Modificadores de Acceso

    public AppVersion VersionActual
    {
        get => versionActual;
    }

    #endregion

    #region Constructores

    public ctrlAltaVersion()
    {
        UtileriasSAC.AplicarTemaClaroUOscuroPorActualEnWindows(this);
        InitializeComponent();
        UtileriasSAC.AplicarTemaClaroUOscuroPorActualEnWindows(this);
    }

    #endregion

    #region Métodos Privados y de Control

    /// <summary>
    /// Does nothing when already initialized for an application with the same Id. Being async void,
    /// callers cannot await it, and it returns at the first await.
    /// </summary>
    public async void Inicializar(AppInfo app)
    {
        if (!this.inicializado || (this.appActual != null && this.appActual.Id != app.Id))
        {
            CargarCombos();
            // Set before CargarApps so that method can preselect the matching combo item.
            appActual = app;
            if (!inicializado)
            {
                await CargarApps();
            }
            
            // Set again so the grid loads for the application passed in, even if CargarApps fell
            // back to the first item.
            this.appActual = app;
            await CargarVersiones(appActual);
            inicializado = true;
        }
    }

    private async Task CargarApps()
    {
        List<AppInfo> appsTmp = null;
        // The query runs off the UI thread; the combo is touched only after the await, which
        // resumes on the dispatcher.
        await Task.Run(() => appsTmp = BDHelperSAC.AppInfo.ObtenerLista(null));

        if (appsTmp != null && appsTmp.Count > 0)
        {
            this.cboApp.ItemsSource = appsTmp;

            if (this.appActual != null)
            {
                // The cast holds because ItemsSource was just set to this list; FirstOrDefault
                // gives null when no Id matches.
                this.cboApp.SelectedItem = ((List<AppInfo>)this.cboApp.ItemsSource).Where(item => item.Id == appActual.Id).FirstOrDefault();
            }

            // Falls back to the first application, e.g. when appActual has Id 7 and no listed item
            // has it, index 0 becomes appActual.
            if (this.cboApp.SelectedItem == null || this.cboApp.SelectedIndex < 0)
            {
                this.cboApp.SelectedIndex = 0;
                this.appActual = this.cboApp.SelectedItem as AppInfo;
            }
        }
    }

    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
    }

    private async Task OnAppCambiado()
    {
        if (this.appActual != null && this.inicializado)
        {
            await CargarVersiones(appActual);
        }
    }

    /// <summary>
    /// Items are key/value pairs whose Key is the enum and Value the display text; ObtenerVersion
    /// casts SelectedItem back to that pair type.
    /// </summary>
    private void CargarCombos()
    {
        this.cboEstatusVersion.ItemsSource = RalnoNex.Clases.Sistema.UtileriasCore.EnumALista<EstatusVersion>(null, false, false, false);
        this.cboEstatusVersion.DisplayMemberPath = "Value";
        this.cboEstatusVersion.SelectedValuePath = "Key";
        this.cboEstatusVersion.SelectedValue = EstatusVersion.Nuevo;
    }

    /// <summary>
    /// Dims and disables the grid while loading, fetches at most the row count chosen in
    /// cboNumRegistros for the given application, and lists the highest Id first.
    /// </summary>
    private async Task CargarVersiones(AppInfo appSel)
    {
        lblCargandoGrid.Visibility = Visibility.Visible;
        this.dgVersiones.IsEnabled = false;
        this.dgVersiones.Opacity = 0.3;
        List<AppVersion> versTmp = null;
        int numRegistros = (int)Convert.ChangeType(cboNumRegistros.SelectedValue, typeof(int));
        // The first argument is a condition fragment that adds the application Id to the query
        // filter.
        await Task.Run(() => versTmp = BDHelperSAC.AppVersion.ObtenerLista($" and IdApp = {appSel.Id}", numRegistros, "av.Id desc", false));
        if (versTmp != null)
        {
            versTmp = versTmp.OrderByDescending(x => x.Id).ToList();
            this.versiones = new(versTmp);
        }
        else
        {
            // On failure the old collection stays, so the grid keeps its previous rows.
            MessageBox.Show(BDHelperSAC.UltimoError);
        }
        this.dgVersiones.ItemsSource = this.versiones;
        this.lblCargandoGrid.Visibility = Visibility.Hidden;
        this.dgVersiones.IsEnabled = true;
        this.dgVersiones.Opacity = 1;
 
    }

    private void cboApp_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (this.inicializado)
        {
            // The reload in OnAppCambiado is started without being awaited.
            this.appActual = this.cboApp.SelectedItem as AppInfo;
            OnAppCambiado();
        }
    }

    /// <summary>
    /// Starts a blank record stamped with the current time; nothing is stored until Guardar_Click.
    /// </summary>
    private void Nuevo_Click(object sender, RoutedEventArgs e)
    {
        this.versionActual = new AppVersion();
        this.versionActual.Fecha = DateTime.Now;

        CargarAppVersion(this.versionActual);
    }

    /// <summary>
    /// Copies every field into the form, makes the change list follow this version and enables
    /// Guardar; a null argument leaves the form as it is.
    /// </summary>
    private void CargarAppVersion(AppVersion? verActual)
    {
        if (verActual != null)
        {
            this.lblId.Text = verActual.Id.ToString();
            this.txtNombre.Text = verActual.Nombre;
            this.nudCodigo.Text = verActual.Codigo.ToString();
            this.txtDescripcion.Text = verActual.Descripcion;
            this.cboEstatusVersion.SelectedValue = verActual.EstatusVersion;
            this.dpFecha.SelectedDate = verActual.Fecha;
            this.ctrlAltaVersionCambio.Inicializar(verActual);
            this.btnGuardar.IsEnabled = true;
        }
    }

    /// <summary>
    /// Rejects each typed fragment that is not an integer. Pasted text does not pass through this
    /// handler, so Guardar_Click checks the text before the parse in ObtenerVersion.
    /// </summary>
    private void nudCodigo_PreviewTextInput(object sender, TextCompositionEventArgs e)
    {
        bool isNumeric = int.TryParse(e.Text, out int result);
        if (!isNumeric)
        {
            e.Handled = true;
        }

    }

    /// <summary>
    /// The save runs on the UI thread; a positive Id means success and is written back, so later
    /// saves of the same object carry it. The grid reload is not awaited, so the message can appear
    /// before it ends.
    /// </summary>
    private void Guardar_Click(object sender, RoutedEventArgs e)
    {
        if (!int.TryParse(nudCodigo.Text, out _))
        {
            MessageBox.Show("El código debe ser un número entero", "Alta de Versión", MessageBoxButton.OK, MessageBoxImage.Warning);
            return;
        }
        AppVersion ver = ObtenerVersion();

        int idVer = BDHelperSAC.AppVersion.Guardar(ver);
        if (idVer > 0)
        {
            this.versionActual = ver;
            versionActual.Id = idVer;
            CargarVersiones(appActual);
            CargarAppVersion(this.versionActual);
            MessageBox.Show("Versión guardada correctamente", "Alta de Versión", MessageBoxButton.OK, MessageBoxImage.Information);
        }
        else
        {
            MessageBox.Show(BDHelperSAC.UltimoError, "Alta de Versión", MessageBoxButton.OK, MessageBoxImage.Warning);
        }
    }

    /// <summary>
    /// Reuses versionActual when set, so a grid row's object is changed in place. An empty date
    /// picker gives the current time, and every call replaces PropiedadesJson with a new empty
    /// instance.
    /// </summary>
    private AppVersion? ObtenerVersion()
    {
        if (this.versionActual == null)
        {
            this.versionActual = new AppVersion();
            this.versionActual.Id = 0;
        }
        versionActual.Nombre = this.txtNombre.Text;
        versionActual.Descripcion = this.txtDescripcion.Text;
        versionActual.Codigo = Convert.ToInt32(nudCodigo.Text);
        versionActual.App = this.appActual;
        versionActual.Fecha = this.dpFecha.SelectedDate ?? DateTime.Now;
        versionActual.EstatusVersion = ((KeyValuePair<EstatusVersion, string>)this.cboEstatusVersion.SelectedItem).Key;
        versionActual.PropiedadesJson = new PropiedadesJsonAppVersion();
        return versionActual;
    }

    private void EliminarButton_Click(object sender, RoutedEventArgs e)
    {
        // Takes the row from the clicked element's DataContext, which covers a button inside a
        // grid row, and falls back to the grid selection.
        AppVersion? ver = (sender as FrameworkElement)?.DataContext as AppVersion ?? this.dgVersiones.SelectedItem as AppVersion;
        if (ver != null)
        {
            if (MessageBox.Show("¿Confirmar Eliminar la versión '" + ver.Nombre + "'?", "Eliminar Versión", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                if (BDHelperSAC.AppVersion.Eliminar(ver.Id))
                {
                    CargarVersiones(this.appActual);
                    MessageBox.Show("Versión eliminada correctamente", "Eliminar Versión", MessageBoxButton.OK, MessageBoxImage.Information);
                    versionActual = new AppVersion();
                    this.CargarAppVersion(this.versionActual);
                    // Must follow CargarAppVersion, which enables the button again.
                    this.btnGuardar.IsEnabled = false;
                }
                else
                {
                    MessageBox.Show(BDHelperSAC.UltimoError, "Eliminar Versión", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }
    }

    private void dgVersiones_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // A null selection, as when the grid gets a new ItemsSource, leaves the form unchanged.
        if (this.dgVersiones.SelectedItem != null)
        {
            this.versionActual = this.dgVersiones.SelectedItem as AppVersion;
            CargarAppVersion(this.versionActual);

        }
    }

    private void btnIncrementar_Click(object sender, RoutedEventArgs e)
    {
        // Discarding the task keeps the handler synchronous; CrearNuevaVersion reports its own
        // result.
        _ = CrearNuevaVersion();
    }

    /// <summary>
    /// Copies the application's latest version with Id 0, status Nuevo and the current time. It
    /// raises the code by one unless a code is given and makes the last dot segment of the name
    /// that code. For example, "1.4.12" with code 12 becomes "1.4.13" with code 13. A name with no
    /// dot becomes just the code. Returns the new Id, or -1 when there is no latest version or the
    /// save fails; desatendido suppresses the message.
    /// </summary>
    public async Task<int> CrearNuevaVersion(int? codigo = null, bool desatendido = false)
    {
        AppVersion ultVer = null;
        await Task.Run(() => ultVer = BDHelperSAC.AppVersion.ObtenerUltimaVersion(this.appActual));
        if (ultVer != null)
        {
            ultVer.Id = 0;
            if (!codigo.HasValue)
            {
                ultVer.Codigo++;
            }
            else
            {
                ultVer.Codigo = codigo.Value;
            }
            ultVer.Fecha = DateTime.Now;
            ultVer.EstatusVersion = EstatusVersion.Nuevo;

            var versionArr = ultVer.Nombre.Split('.');
            versionArr[versionArr.Length - 1] = ultVer.Codigo.ToString();
            ultVer.Nombre = string.Join(".", versionArr);

            int idVer = 0;
            await Task.Run(() => idVer = BDHelperSAC.AppVersion.Guardar(ultVer));
            if (idVer > 0)
            {
                ultVer.Id = idVer;
                // Each copied change gets Id 0 and is pointed at the new version before being
                // saved, one call per change on the calling thread.
                foreach (AppVersionCambio cambio in ultVer.Cambios)
                {
                    cambio.Id = 0;
                    cambio.Version = ultVer;
                    cambio.Id = BDHelperSAC.AppVersionCambio.Guardar(cambio);
                }
                CargarVersiones(this.appActual);
                this.versionActual = ultVer;
                CargarAppVersion(this.versionActual);
                if (!desatendido)
                {
                    MessageBox.Show("Incremento de Versión guardada correctamente", "Alta de Versión", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                return idVer;
            }
        }
        return -1;
    }

    #endregion
}
