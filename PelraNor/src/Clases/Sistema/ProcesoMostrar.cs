/*
 * A bindable item for one process, holding a name, description, selection flag, status, Guid and
 * Id, and raising PropertyChanged so bindings refresh. The status icon is computed on each read
 * from EstatusProc, so the EstatusProc and Seleccionado setters both also announce
 * ImagenEstatusProc. Clonar produces a separate copy that keeps the same Guid and Id.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PelraNor.Enums;

namespace PelraNor.Clases.Sistema
{
    public class ProcesoMostrar : INotifyPropertyChanged
    {
        private bool seleccionado;
        private EstatusProceso estatusProc;
        private string descripcion;
        private string nombre;
        private Guid guid;
        private int id;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event only when a handler is attached; the name passed must match a public
        /// property for bindings to react.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public bool Seleccionado
        {
            get { return seleccionado; }
            set
            {
                if (seleccionado != value)
                {
                    seleccionado = value;
                    OnPropertyChanged(nameof(Seleccionado));
                    OnPropertyChanged(nameof(ImagenEstatusProc));
                }
            }
        }

        public EstatusProceso EstatusProc
        {
            get => estatusProc;
            // Unlike the other setters there is no equality check, so assigning the same status
            // still raises both notifications and makes bound images reload.
            set
            {
                estatusProc = value;
                OnPropertyChanged(nameof(EstatusProc));
                OnPropertyChanged(nameof(ImagenEstatusProc));                
            }
        }

        public System.Windows.Media.ImageSource ImagenEstatusProc
        {
            get
            {
                // Fallback icon for any status other than the three handled below.
                var nombreImagen = "ayuda.png";

                switch (EstatusProc) {
                    case EstatusProceso.Procesando:
                        nombreImagen = "relojArena.gif";
                        break;
                    case EstatusProceso.Error:
                        nombreImagen = "error-24x24.png";
                        break;
                    case EstatusProceso.Correcto:
                        nombreImagen = "aceptar.png";
                        break;
                }

                // A siteoforigin pack URI loads the file from a Resources folder beside the
                // running application rather than from embedded resources, and a new BitmapImage
                // is built on every read. For example, Error resolves to
                // Resources/error-24x24.png.
                return new BitmapImage(new Uri(string.Format(@"pack://siteoforigin:,,,/Resources/{0}", nombreImagen)));
            }
            
        }

        public string Descripcion
        {
            get => descripcion;
            set
            {
                if (descripcion != value)
                {
                    descripcion = value;
                    OnPropertyChanged(nameof(Descripcion));
                }
            }
        }

        public string Nombre
        {
            get => nombre;
            set
            {
                if (nombre != value)
                {
                    nombre = value;
                    OnPropertyChanged(nameof(Nombre));
                }
            }
        }

        public Guid Guid
        {
            get => guid;
            set
            {
                if (guid != value)
                {
                    guid = value;
                    OnPropertyChanged(nameof(Guid));
                }
            }
        }

        public int Id
        {
            get => id;
            set
            {
                if (id != value)
                {
                    id = value;
                    OnPropertyChanged(nameof(Id));
                }
            }
        }

        public ProcesoMostrar(string nombreP, string descripcionP, bool seleccionado)
        {
            // Name and description are written straight to the fields, skipping change
            // notification; no handler can be attached yet at this point.
            nombre = nombreP;
            descripcion = descripcionP;
            Seleccionado = seleccionado;
            // Each new instance gets a fresh Guid; Clonar overwrites it so a clone keeps the
            // original's identity.
            guid = Guid.NewGuid();
        }

        public ProcesoMostrar Clonar()
        {
            // Guid and Id are copied, so the original and the clone match as the same process by
            // those keys while remaining separate objects for binding.
            var clon = new ProcesoMostrar(nombre, descripcion, Seleccionado) { EstatusProc = EstatusProc, Guid = Guid, Id = Id };
            return clon;
        }
    }
}
