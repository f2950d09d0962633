/*
 * Hosts the given UserControl inside the window's grid, sizes the window to the given width and
 * height, titles it, and keeps the control in a field.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelraNor.Modulos.Generales
{
    /// <summary>
    /// Lógica de interacción para frmContenedor.xaml
    /// </summary>
    public partial class frmContenedor : Window
    {
        UserControl ctrlActual;
        public frmContenedor(UserControl ctrlMostrar, int ancho, int alto, string titulo)
        {
            InitializeComponent();
            ctrlActual = ctrlMostrar;
            this.grdContenedor.Children.Add(ctrlMostrar);
            this.Width = ancho;
            this.Height = alto;
            this.Title = titulo;
        }
    }
}
