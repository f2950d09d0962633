/*
 * Sums the Importe of every entry in a comprobante's Impuestos.Traslados whose Impuesto matches
 * one tax type, with members resolved at runtime through dynamic.
 */
using System;
using System.Linq;

namespace RalnoNex.Clases.Sistema
{
	public static partial class ComprobanteManager
	{

		public static decimal ObtenerTotalTraslados(dynamic comprobante, SAT.v33.c_Impuesto tipoImpuesto)
		{
			decimal total = 0;

			// Missing Impuestos or Traslados, or an empty array, returns 0.
			if (comprobante.Impuestos != null && comprobante.Impuestos.Traslados != null && ((object[])comprobante.Impuestos.Traslados).Count() > 0)
			{
				foreach (dynamic traslado in (object[])comprobante.Impuestos.Traslados)
				{
					if (traslado.Impuesto == tipoImpuesto)
					{
						total += traslado.Importe;
					}
				}
			}

			return total;
		}
	}
}
