/*
 * Wraps a value of type T with a boolean Seleccionado flag, some text fields and a list of
 * children of the same type, so instances can form a tree. Every member is a plain get/set pair
 * over a private field, with no checks and no change notification.
 */
using System.Collections.Generic;

namespace RalnoNex.Clases.POCOS
{
    public class SeleccionarElemento<T>
    {
        private bool seleccionado;
        private string nombre;
        private T elemento;
        private string descripcion;
        private List<SeleccionarElemento<T>> subelementos;
        private string id;
        private string propiedad1;

        public bool Seleccionado
        {
            get
            {
                return seleccionado;
            }

            set
            {
                seleccionado = value;
            }
        }

        public string Nombre
        {
            get
            {
                return nombre;
            }

            set
            {
                nombre = value;
            }
        }

        /// <summary>
        /// Stays default(T) until set, which is null for reference types and zero for numbers.
        /// </summary>
        public T Elemento
        {
            get
            {
                return elemento;
            }

            set
            {
                elemento = value;
            }
        }

        public string Descripcion
        {
            get
            {
                return descripcion;
            }

            set
            {
                descripcion = value;
            }
        }

        /// <summary>
        /// Null until assigned, because no constructor creates the list, so code that walks the
        /// tree must test for null before iterating.
        /// </summary>
        public List<SeleccionarElemento<T>> Subelementos
        {
            get
            {
                return subelementos;
            }

            set
            {
                subelementos = value;
            }
        }

        public string Id
        {
            get
            {
                return id;
            }

            set
            {
                id = value;
            }
        }

        public string Propiedad1
        {
            get
            {
                return propiedad1;
            }

            set
            {
                propiedad1 = value;
            }
        }
    }
}
