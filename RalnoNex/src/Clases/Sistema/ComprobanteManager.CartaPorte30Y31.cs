/*
 * Recomputes derived totals on Carta Porte 3.0 and 3.1 documents and picks a transport key from
 * whichever transport section is filled in. Version 3.1 also builds an identifier string. The two
 * nested classes repeat the same logic over each version's own model types, and both TipoViaAplica
 * methods return the shared v33 CartaPorte20 transport enum. ActualizarTotalesCartaPorte changes
 * the object it is given and returns that same reference.
 */
using System;
using System.Linq;


namespace RalnoNex.Clases.Sistema
{

    public static partial class ComprobanteManager
    {
        public static partial class CartaPorte30
        {
            /// <summary>
            /// Callers that ignore the return value still see the new totals, because the argument
            /// is modified directly. A null argument throws at the first assignment.
            /// </summary>
            public static RalnoNex.SAT.v40.CartaPorte30.CartaPorte30 ActualizarTotalesCartaPorte(RalnoNex.SAT.v40.CartaPorte30.CartaPorte30 cartaPorte)
            {
                // Zeroing first means repeated calls do not pile up distance. If Ubicaciones is
                // null the total stays 0.
                cartaPorte.TotalDistRec = 0;
                if (cartaPorte.Ubicaciones != null)
                {
                    // Only Destino locations add their distance. For example, an origin plus
                    // destinations of 120 and 80 gives 200, and the origin's value is ignored.
                    foreach (RalnoNex.SAT.v40.CartaPorte30.CartaPorteUbicacion30 item in cartaPorte.Ubicaciones.Where(x => x.TipoUbicacion == RalnoNex.SAT.v40.CartaPorte30.CartaPorteUbicacionTipoUbicacion30.Destino))
                    {
                        cartaPorte.TotalDistRec += item.DistanciaRecorrida;
                    }
                }
                // If Mercancias or its list is null, PesoBrutoTotal and NumTotalMercancias keep
                // their earlier values, unlike TotalDistRec, which is always reset.
                if (cartaPorte.Mercancias != null && cartaPorte.Mercancias.Mercancia != null)
                {
                    cartaPorte.Mercancias.PesoBrutoTotal = 0;
                    cartaPorte.Mercancias.NumTotalMercancias = 0;
                    foreach (RalnoNex.SAT.v40.CartaPorte30.CartaPorteMercanciasMercancia30 item in cartaPorte.Mercancias.Mercancia)
                    {
                        cartaPorte.Mercancias.PesoBrutoTotal += item.PesoEnKg;
                        // Adds one per list entry, so the count is the number of elements in
                        // Mercancia.
                        cartaPorte.Mercancias.NumTotalMercancias += 1;
                    }
                }
                return cartaPorte;
            }
            /// <summary>
            /// Sections are tested in a fixed order and the first non-null one wins, so
            /// Autotransporte takes precedence if several are set. With Mercancias present but no
            /// section set the result is Item05. With Mercancias null it is Item01.
            /// </summary>
            public static RalnoNex.SAT.v33.CartaPorte20.c_CveTransporte TipoViaAplica(RalnoNex.SAT.v40.CartaPorte30.CartaPorte30 cartaPorte)
            {
                if (cartaPorte.Mercancias != null)
                {
                    if (cartaPorte.Mercancias.Autotransporte != null)
                    {
                        return RalnoNex.SAT.v33.CartaPorte20.c_CveTransporte.Item01;
                    }
                    if (cartaPorte.Mercancias.TransporteMaritimo != null)
                    {
                        return RalnoNex.SAT.v33.CartaPorte20.c_CveTransporte.Item02;
                    }
                    if (cartaPorte.Mercancias.TransporteAereo != null)
                    {
                        return RalnoNex.SAT.v33.CartaPorte20.c_CveTransporte.Item03;
                    }
                    if (cartaPorte.Mercancias.TransporteFerroviario != null)
                    {
                        return RalnoNex.SAT.v33.CartaPorte20.c_CveTransporte.Item04;
                    }
                    return RalnoNex.SAT.v33.CartaPorte20.c_CveTransporte.Item05;
                }
                return RalnoNex.SAT.v33.CartaPorte20.c_CveTransporte.Item01;
            }
        }
        public static class CartaPorte31
        {
            /// <summary>
            /// A GUID string is 36 characters. Substring(3) drops the first three, so adding the
            /// three-letter prefix gives 36 again. For example, "3f2a9b1c-4d5e-..." becomes
            /// "CCCA9B1C-4D5E-..." after uppercasing.
            /// </summary>
            public static string GenerarIdCCP()
            {
                var idGenerado = Guid.NewGuid();
                return "CCC" + idGenerado.ToString().Substring(3).ToUpper();
            }

            /// <summary>
            /// Same rules as the 3.0 version: the distance sums Destino locations only, and the
            /// goods totals are recomputed only when the list exists.
            /// </summary>
            public static RalnoNex.SAT.v40.CartaPorte31.CartaPorte31 ActualizarTotalesCartaPorte(RalnoNex.SAT.v40.CartaPorte31.CartaPorte31 cartaPorte)
            {
                cartaPorte.TotalDistRec = 0;
                if (cartaPorte.Ubicaciones != null)
                {
                    foreach (RalnoNex.SAT.v40.CartaPorte31.CartaPorteUbicacion31 item in cartaPorte.Ubicaciones.Where(x => x.TipoUbicacion == RalnoNex.SAT.v40.CartaPorte31.CartaPorteUbicacionTipoUbicacion31.Destino))
                    {
                        cartaPorte.TotalDistRec += item.DistanciaRecorrida;
                    }
                }
                if (cartaPorte.Mercancias != null && cartaPorte.Mercancias.Mercancia != null)
                {
                    cartaPorte.Mercancias.PesoBrutoTotal = 0;
                    cartaPorte.Mercancias.NumTotalMercancias = 0;
                    foreach (RalnoNex.SAT.v40.CartaPorte31.CartaPorteMercanciasMercancia31 item in cartaPorte.Mercancias.Mercancia)
                    {
                        cartaPorte.Mercancias.PesoBrutoTotal += item.PesoEnKg;
                        cartaPorte.Mercancias.NumTotalMercancias += 1;
                    }
                }
                return cartaPorte;
            }
            /// <summary>
            /// Same precedence as the 3.0 version: Autotransporte, then maritime, air and rail,
            /// with Item05 as the fallback and Item01 when Mercancias is null.
            /// </summary>
            public static RalnoNex.SAT.v33.CartaPorte20.c_CveTransporte TipoViaAplica(RalnoNex.SAT.v40.CartaPorte31.CartaPorte31 cartaPorte)
            {
                if (cartaPorte.Mercancias != null)
                {
                    if (cartaPorte.Mercancias.Autotransporte != null)
                    {
                        return RalnoNex.SAT.v33.CartaPorte20.c_CveTransporte.Item01;
                    }
                    if (cartaPorte.Mercancias.TransporteMaritimo != null)
                    {
                        return RalnoNex.SAT.v33.CartaPorte20.c_CveTransporte.Item02;
                    }
                    if (cartaPorte.Mercancias.TransporteAereo != null)
                    {
                        return RalnoNex.SAT.v33.CartaPorte20.c_CveTransporte.Item03;
                    }
                    if (cartaPorte.Mercancias.TransporteFerroviario != null)
                    {
                        return RalnoNex.SAT.v33.CartaPorte20.c_CveTransporte.Item04;
                    }
                    return RalnoNex.SAT.v33.CartaPorte20.c_CveTransporte.Item05;
                }
                return RalnoNex.SAT.v33.CartaPorte20.c_CveTransporte.Item01;
            }
        }
    }
}
