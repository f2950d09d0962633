/*
 * Shows the progress of a batch of processes: a name label, a status label, a grid of process rows
 * and a text log. Inicializar loads the rows. After that, notifications go through the Notificar
 * overloads, which all end in the three-argument version. That version runs on the control's
 * dispatcher, sets the matching row's status and appends a line to the log. Row status changes are
 * made by rebuilding the whole item collection from clones.
 * ProcesarVistaCompactaActualizacionAutomatica hides the grid, the log and the process name,
 * leaving the status label visible.
 */
using System;
using PelraNor.Clases;
using PelraNor.Clases.Sistema;
using PelraNor.Enums;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace PelraNor.Controles
{
    /// <summary>
    /// Interaction logic for ctrlEstatusProceso.xaml
    /// </summary>
    public partial class ctrlEstatusProceso : UserControl
    {
        private AppInfo appActual;
        public ctrlEstatusProceso()
        {
            UtileriasSAC.AplicarTemaClaroUOscuroPorActualEnWindows(this);

            InitializeComponent();

            UtileriasSAC.AplicarTemaClaroUOscuroPorActualEnWindows(this);
        }
        internal void Inicializar(AppInfo app, string nombreProceso, string estatusProceso, List<ProcesoMostrar> procesos)
        {
            lblNombreProceso.Text = nombreProceso;
            lblEstatusProceso.Text = estatusProceso;
            appActual = app;
            // The list is copied into a new ObservableCollection, so later changes to the caller's
            // list do not reach the grid.
            dgProcesos.ItemsSource = new ObservableCollection<ProcesoMostrar>(procesos);
        }

        /// <summary>
        /// Ante una notificacion de uno de los Procesos renderizados, este metodo ayuda a actualizar sus Estatus
        /// </summary>
        /// <param name="noti"></param>
        public void Notificar(int? idProceso, NotificacionProgresoSAC noti)
        {
            Notificar(idProceso, null, noti);
        }

        public void Notificar(Guid? guidProceso, NotificacionProgresoSAC noti)
        {
            Notificar(null, guidProceso, noti);
        }

        /// <summary>
        /// Ante una notificacion de uno de los Procesos renderizados, este metodo ayuda a actualizar sus Estatus
        /// </summary>
        /// <param name="noti"></param>
        public void Notificar(int? idProceso, Guid? guidProceso, NotificacionProgresoSAC noti)
        {
            // Prefix for the log line. It stays "[Info]: " for plain progress notifications.
            string setPre = "[Info]: ";
            // Invoke runs the block on the control's UI thread and waits for it, so this method
            // can be called from a worker thread that reports progress.
            Dispatcher.Invoke(
                new Action(
                () =>
                {
                    // An error takes precedence over a finalization flag when both are set. A
                    // positive id is used before the Guid. With neither a positive id nor a
                    // non-empty Guid, no row changes, but the message is still logged.
                    if (noti.HuboError)
                    {
                        setPre = "[ERROR]: ";
                        if (idProceso != null && idProceso > 0)
                            ActualizarEstatusProc(idProceso, null, EstatusProceso.Error);
                        else if (guidProceso != null && guidProceso != Guid.Empty)
                            ActualizarEstatusProc(null, guidProceso, EstatusProceso.Error);
                    }
                    else if (noti.EsFinalizacion)
                    {
                        setPre = "[FIN]: ";
                        if (idProceso != null && idProceso > 0)
                            ActualizarEstatusProc(idProceso, null, EstatusProceso.Correcto);
                        else if (guidProceso != null && guidProceso != Guid.Empty)
                            ActualizarEstatusProc(null, guidProceso, EstatusProceso.Correcto);
                    }
                    else
                    {
                        if (idProceso != null && idProceso > 0)
                            ActualizarEstatusProc(idProceso, null, EstatusProceso.Procesando);
                        else if (guidProceso != null && guidProceso != Guid.Empty)
                            ActualizarEstatusProc(null, guidProceso, EstatusProceso.Procesando);
                    }

                    txtSalida.Text += setPre + noti.Mensaje + Environment.NewLine;

                    // Keeps the log at no more than 500 lines. It removes the first line, measured
                    // by GetLineLength(0), one line at a time until the count is back under the
                    // limit.
                    if (txtSalida.LineCount > 500)
                        while (txtSalida.LineCount > 500)
                            txtSalida.Text = txtSalida.Text.Remove(0, txtSalida.GetLineLength(0));

                    svSalida.ScrollToEnd();
                })
            );
        }

        /// <summary>
        /// Actualiza el Estatus del Proceso indicado, usando el reemplazo de un objeto nuevo con la informacion en vez de la modificacion directa debido a 
        /// que el WPF no toma en cuenta el Binding si solo se actualiza directamente el Estatus desde el Item y con una conversion del Enum a [IValueConverter]
        /// </summary>
        /// <param name="idProceso"></param>
        /// <param name="nuevoEstatus"></param>
        private void ActualizarEstatusProc(int? idProceso, Guid? guidProceso, EstatusProceso nuevoEstatus)
        {
            List<ProcesoMostrar> setProcesosModificado = new List<ProcesoMostrar>();

            // i ends as the index of the last matching row, or -1 when no row matched.
            int i = -1;
            int setIdxActual = 0;
            foreach (ProcesoMostrar item in dgProcesos.ItemsSource)
            {
                ProcesoMostrar itemModificar = item.Clonar();
                // A row already marked Correcto keeps that status, so a late error or progress
                // notice cannot undo a finished process. A row that matched by id is not checked
                // again by Guid.
                if (idProceso != null && item.Id == idProceso && item.EstatusProc != EstatusProceso.Correcto)
                {
                    itemModificar.EstatusProc = nuevoEstatus;
                    i = setIdxActual;
                }
                else if (guidProceso != null && item.Guid == guidProceso && item.EstatusProc != EstatusProceso.Correcto)
                {
                    itemModificar.EstatusProc = nuevoEstatus;
                    i = setIdxActual;
                }
                setProcesosModificado.Add(itemModificar);
                setIdxActual++;
            }

            dgProcesos.ItemsSource = null;
            dgProcesos.ItemsSource = new ObservableCollection<ProcesoMostrar>(setProcesosModificado);

            // The changed row is selected and scrolled into view so the process being reported is
            // visible. When nothing matched, nothing is selected here.
            if (i >= 0)
            {
                dgProcesos.SelectedItem = ((ObservableCollection<ProcesoMostrar>)dgProcesos.ItemsSource)[i];
                dgProcesos.ScrollIntoView(dgProcesos.SelectedItem);
            }
        }

        public void ProcesarVistaCompactaActualizacionAutomatica()
        {
            dgProcesos.Visibility = Visibility.Collapsed;
            svSalida.Visibility = Visibility.Collapsed;
            lblNombreProceso.Visibility = Visibility.Collapsed;
        }
    }
}
