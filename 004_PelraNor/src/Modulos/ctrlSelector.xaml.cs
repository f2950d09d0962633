using PelraNor.Clases;
using PelraNor.Clases.Sistema;
using PelraNor.Enums;
using RalnoNex.Clases;
using RalnoNex.Clases.POCOS;
using RalnoNex.Clases.Sistema;
using System;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using static PelraNor.Clases.Sistema.UtileriasSAC;

namespace PelraNor.Modulos
{
    /// <summary>
    /// Interaction logic for ctrlSelector.xaml
    /// </summary>
    public partial class ctrlSelector : UserControl
    {
        /// <summary>
        /// Raised by the exit button; with no subscriber the button does nothing.
        /// </summary>
        public Action OnCerrar { get; set; }

        public ctrlSelector() {
            // Theme is applied before and after InitializeComponent, matching ctrlAdminApps.
            AplicarTemaClaroUOscuroPorActualEnWindows(this);

            InitializeComponent();

            AplicarTemaClaroUOscuroPorActualEnWindows(this);
        }

        private void btnRestaurar_Click(object sender, RoutedEventArgs e) {
        }

        private void btnAbrir_Click(object sender, RoutedEventArgs e) {
        }

        private void btnSalir_Click(object sender, RoutedEventArgs e) {
            OnCerrar?.Invoke();
        }
    }
}
