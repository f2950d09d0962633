/*
 * Models one order line whose unit price is stored without tax; the computed properties derive the
 * taxed unit price, line total and subtotal on every read.
 */
using RalnoNex.Clases.Sistema;
using System.Collections.Generic;

namespace RalnoNex.Clases.POCOS
{
    public class OrdenItemMP
    {
        public int Cantidad { get; set; }
        public string Descripcion { get; set; }
        public string Titulo { get; set; }
        public decimal PrecioUnitarioSinIVA { get; set; }
        public List<ImpuestoTasa> Impuestos { get; set; }
        public int IdPlugin { get; set; }
        public string ClaveProdServ { get; set; }
        public string ClaveUnidadSAT { get; set; }
        public string Id { get; set; }

        /// <summary>
        /// Each rate in Impuestos is a percentage of the untaxed price, and the results are summed
        /// rather than compounded: price 100 with rates 16 and 8 gives 100 + 16 + 8 = 124.
        /// </summary>
        public decimal PrecioUnitarioConIVA
        {
            get
            {
                decimal total = 0;
                foreach (ImpuestoTasa impuestoTasa in this.Impuestos)
                {
                    total += (this.PrecioUnitarioSinIVA * (impuestoTasa.Tasa / 100));
                }

                return PrecioUnitarioSinIVA + total;
            }
        }

        /// <summary>
        /// With Cantidad 2 and a taxed unit price of 116 this gives 232, while Subtotal gives 200.
        /// </summary>
        public decimal Total
        {
            get
            {
                return Cantidad * this.PrecioUnitarioConIVA;
            }
        }

        public decimal Subtotal
        {
            get
            {
                return Cantidad * this.PrecioUnitarioSinIVA;
            }
        }
    }
}
