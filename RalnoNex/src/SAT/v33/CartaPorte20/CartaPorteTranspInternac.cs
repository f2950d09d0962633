/*
 * Two members whose names, accent included, are the XML text written.
 */
using System;
using System.Xml.Serialization;

namespace RalnoNex.SAT.v33.CartaPorte20
{
        [Serializable]
        public enum CartaPorteTranspInternac
        {
                Sí,

                No,
        }

}
