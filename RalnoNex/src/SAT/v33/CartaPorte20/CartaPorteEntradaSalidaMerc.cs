/*
 * Two-member enum; XmlSerializer writes the member name, Entrada or Salida.
 */
using System;
using System.Xml.Serialization;

namespace RalnoNex.SAT.v33.CartaPorte20
{
  [Serializable()]
  public enum CartaPorteEntradaSalidaMerc
  {

    Entrada,

    Salida,
  }
}
