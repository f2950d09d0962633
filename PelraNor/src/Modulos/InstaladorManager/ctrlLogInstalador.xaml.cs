/*
 * Shows the installer's log text by registering itself as the log handler of PelraNorManager and
 * appending each message to a text box.
 */
using PelraNor.Clases.Sistema;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PelraNor.Modulos.InstaladorManager
{
    /// <summary>
    /// Lógica de interacción para ctrlLogInstalador.xaml
    /// </summary>
    public partial class ctrlLogInstalador : UserControl
    {

        public ctrlLogInstalador()
        {
            InitializeComponent();
            // The handler is assigned rather than added, so the most recently created instance
            // replaces any earlier one.
            PelraNorManager.OnRegistrarBitacora = OnRegistrarBitacora;
        }

        public void OnRegistrarBitacora(string log)
        {
            // Invoke runs the append on this control's UI thread and blocks the caller until it
            // finishes.
            this.Dispatcher.Invoke(new Action(() =>
            {
                txtLog.Text += log + Environment.NewLine;
            }));
        }
    }
}
