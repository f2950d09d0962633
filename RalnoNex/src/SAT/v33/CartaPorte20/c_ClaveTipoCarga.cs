/*
 * Six keys; XmlSerializer writes each member name verbatim, and CGS, value 0, is default.
 */
using System;
using System.Xml.Serialization;

namespace RalnoNex.SAT.v33.CartaPorte20
{
        [Serializable]
        public enum c_ClaveTipoCarga
        {
                CGS,
                CGC,
                GMN,
                GAG,
                OFL,
                PYD
        }
}
