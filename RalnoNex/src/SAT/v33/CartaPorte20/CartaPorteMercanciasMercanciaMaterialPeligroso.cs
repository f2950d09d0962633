using System;
using System.Xml.Serialization;
using System.CodeDom.Compiler;

namespace RalnoNex.SAT.v33.CartaPorte20
{
        [GeneratedCode("xsd", "4.6.1590.0")]
        [Serializable]
        [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.sat.gob.mx/CartaPorte20")]
        public enum CartaPorteMercanciasMercanciaMaterialPeligroso
        {
                Sí,

                No,
        }

}
