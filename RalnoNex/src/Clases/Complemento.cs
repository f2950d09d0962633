/*
 * Turns a comprobante's complement items into XML elements and saves complement records through
 * the DAO layer. ObtenerObjetoSAT walks Items in order, swaps any IObjetoSAT item for the object
 * it produces, and serializes each result with XmlSerializer. The namespace prefix is chosen from
 * the runtime type name. Each result is parsed back into an XmlElement, and some types also get an
 * xsi:schemaLocation attribute. The array is stored on the shared ComprobanteComplemento and
 * returned. Guardar and BuscarPorIdComprobante pass straight through to the DAO.
 */
using RalnoNex.Clases.Sistema;
using RalnoNex.DAO;
using RalnoNex.Interfaces;
using RalnoNex.SAT;
using RalnoNex.SAT.v33;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace RalnoNex.Clases
{
    /// <summary>
    /// Complement section of one comprobante, kept as a list of heterogeneous items that are
    /// converted to XML only on request.
    /// </summary>
    public class Complemento : ObjetoBase<Complemento>, IObjetoSAT
    {
        /// <summary>
        /// Created once in the constructor; its Any member is replaced on every ObtenerObjetoSAT
        /// call rather than appended to.
        /// </summary>
        ComprobanteComplemento comprobanteComplemento;

        ComprobanteObj comprobante;
        /// <summary>
        /// Owning comprobante, set by the constructor and exposed for the DAO and callers.
        /// </summary>
        public ComprobanteObj Comprobante
        {
            get { return comprobante; }
            set { comprobante = value; }
        }


        /// <summary>
        /// Items may be IObjetoSAT wrappers or objects that XmlSerializer can serialize directly; a
        /// null or empty list makes the complement produce null.
        /// </summary>
        List<object> items;
        public List<object> Items
        {
            get { return items; }
            set { items = value; }
        }
        public override NombreTipoTabla ObtenerTabla()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The constructor is the only place the ComprobanteComplemento is created, so every
        /// instance starts with an empty holder.
        /// </summary>
        public Complemento(ComprobanteObj comprobante)
        {
            this.comprobante = comprobante;
            this.comprobanteComplemento = new ComprobanteComplemento();
        }

        public override void Cargar(int idObjeto)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Runs the base save first, then lets the DAO store this object; the id the DAO returns
        /// becomes Id and is also the return value.
        /// </summary>
        public override int Guardar(bool esSincronizacion = false)
        {
            base.Guardar();
            Id = DAO.BDManager.SEFEL.Complemento.Guardar(this, esSincronizacion);
            return Id;
        }
        public override bool Eliminar()
        {
            throw new NotImplementedException();
        }

        public static Complemento BuscarPorGuid(Guid guid)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// The version argument is not used; the array is rebuilt from Items on each call, so later
        /// changes to Items show up the next time this is called.
        /// </summary>
        public object ObtenerObjetoSAT(decimal? version = null)
        {
            comprobanteComplemento.Any = ObtenerArrayAnyComprobanteComplementoSAT();
            return comprobanteComplemento.Any;
        }

        /// <summary>
        /// For each item in list order it builds one XmlElement, so element i always matches
        /// Items[i]; any type name not listed below throws and no partial array is returned.
        /// </summary>
        private XmlElement[] ObtenerArrayAnyComprobanteComplementoSAT()
        {
            if (items != null && items.Count > 0)
            {
                XmlElement[] xmlElemento = new XmlElement[items.Count];
                // Runs from 0 to Count - 1; with three items it visits 0, 1 and 2.
                for (int i = 0; i <= items.Count - 1; i++)
                {
                    object objeto = null;
                    if (items[i] is IObjetoSAT)
                    {
                        // Called without a version, so the wrapper's default is used; the object
                        // it returns is what gets serialized.
                        objeto = ((IObjetoSAT)items[i]).ObtenerObjetoSAT();
                    }
                    else
                    {
                        objeto = items[i];
                    }

                    //Anula los targetNamespace
                    Type tipoObjeto = objeto.GetType();
                    // An empty default namespace is passed so the output takes its namespaces only
                    // from the prefixes registered below.
                    XmlSerializer serializer = new XmlSerializer(tipoObjeto, "");
                    string xmlCadena = string.Empty;

                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        // The writer and the later reader both work on the same MemoryStream, so
                        // the reader has to start from position 0.
                        StreamWriter streamWriter = new StreamWriter(memoryStream, Encoding.UTF8);
                        XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();

                        //Es el mismo caso del timbre, debido a que el complemento se URL es diferente de los demás
                        if (tipoObjeto.Name == "TimbreFiscalDigital") //Con el nonbre del objeto, si el objeto es 4.0 puede cambiar el nombre, y ya no sirve el código
                        {
                            namespaces.Add("tfd", "http://www.sat.gob.mx/TimbreFiscalDigital");
                        }
                        else if (tipoObjeto.Name == "Nomina") //Nomina
                        {
                            namespaces.Add("nomina12", "http://www.sat.gob.mx/nomina12");
                        }
                        else if (tipoObjeto.Name == "Pagos") //Pagos10
                        {
                            namespaces.Add("pago10", "http://www.sat.gob.mx/Pagos");
                        }
                        else if (tipoObjeto.Name == "PagosPagoDoctoRelacionado")
                        {
                        }
                        else if (tipoObjeto.Name == "ComercioExterior")
                        {
                            namespaces.Add("cce11", "http://www.sat.gob.mx/ComercioExterior11");
                        }
                        else if (tipoObjeto.Name == "CartaPorte") //Carta porte
                        {
                            namespaces.Add("cartaporte20", "http://www.sat.gob.mx/CartaPorte20");
                        }
                        else if (tipoObjeto.Name == "CartaPorte30")
                        {
                            namespaces.Add("cartaporte30", "http://www.sat.gob.mx/CartaPorte30");
                        }
                        else if (tipoObjeto.Name == "CartaPorte31")
                        {
                            namespaces.Add("cartaporte31", "http://www.sat.gob.mx/CartaPorte31");
                        }
                        else
                        {
                            // Throws on the first unregistered type, which also aborts the items
                            // after it.
                            throw (new Exception("Tipo de complemento: " + tipoObjeto.Name + " no registrado"));
                        }
                        serializer.Serialize(streamWriter, objeto, namespaces);

                        new StreamWriter(memoryStream);
                        // Rewinds after serializing; reading from the end of the stream would
                        // return an empty string, and LoadXml would then fail.
                        memoryStream.Position = 0;
                        xmlCadena = new StreamReader(memoryStream).ReadToEnd();
                    }

                    // Each item gets its own XmlDocument, so each returned element belongs to a
                    // different owner document.
                    XmlDocument xmlDocument = new XmlDocument();
                    xmlDocument.LoadXml(xmlCadena);
                    XmlElement xmlElement = xmlDocument.DocumentElement;

                    // Created for every item but only appended when a value is set below.
                    XmlAttribute attribute = xmlDocument.CreateAttribute("xsi", "schemaLocation", "http://www.w3.org/2001/XMLSchema-instance");

                    //Es el mismo caso del timbre, debido a que el complemento se URL es diferente de los demás
                    if (tipoObjeto.Name == "TimbreFiscalDigital") //Con el nonbre del objeto, si el objeto es 4.0 puede cambiar el nombre, y ya no sirve el código
                    {
                        attribute.Value = "http://www.sat.gob.mx/TimbreFiscalDigital TimbreFiscalDigitalv11.xsd";
                    }
                    else if (tipoObjeto.Name == "Nomina") { attribute.Value = "http://www.sat.gob.mx/nomina12 http://www.sat.gob.mx/sitio_internet/cfd/nomina/nomina12.xsd"; } //Nomina
                    else if (tipoObjeto.Name == "Pagos") { attribute.Value = "http://www.sat.gob.mx/Pagos http://www.sat.gob.mx/sitio_internet/cfd/Pagos/Pagos10.xsd"; } //Pagos10
                    else if (tipoObjeto.Name == "PagosPagoDoctoRelacionado")
                    {
                    }
                    else if (tipoObjeto.Name == "ComercioExterior") { }
                    else if (tipoObjeto.Name == "CartaPorte") { } //Carta porte
                    else if (tipoObjeto.Name == "CartaPorte30") { }
                    else if (tipoObjeto.Name == "CartaPorte31") { }
                    else
                    {
                        throw (new Exception("Tipo de complemento: " + tipoObjeto.Name + " no registrado"));
                    }

                    // A freshly created attribute has an empty value, so types whose branch sets
                    // nothing are left without xsi:schemaLocation.
                    if (attribute.Value != null && attribute.Value != string.Empty)
                    {
                        xmlElement.Attributes.Append(attribute);
                    }

                    xmlElemento[i] = xmlElement;
                }
                return (xmlElemento);
            }
            else
            {
                return null;
            }
        }

        private XmlElement CorregirInts3DigitosNomina(XmlElement element)
        {
            //Modificamos los nodes de deducciones y percepciones
            int valor;
            foreach (XmlElement elementoNodeNomina in element.ChildNodes)
            {
                //Deducciones
                if (elementoNodeNomina.Name == "nomina:Deducciones")
                {
                    //Obtenemos los subnodes
                    foreach (XmlElement node in elementoNodeNomina.ChildNodes)
                    {
                        //Obtenemos los atributos
                        foreach (XmlAttribute attr in node.Attributes)
                        {
                            if (attr.Name == "TipoDeduccion")
                            {
                                valor = Convert.ToInt32(attr.Value); attr.Value = valor.ToString("000");
                            }
                        }
                    }
                }
                //Percepciones
                if (elementoNodeNomina.Name == "nomina:Percepciones")
                {
                    //Obtenemos los subnodes
                    foreach (XmlElement node in elementoNodeNomina.ChildNodes)
                    {
                        //Obtenemos los atributos
                        foreach (XmlAttribute attr in node.Attributes)
                        {
                            if (attr.Name == "TipoPercepcion")
                            {
                                valor = Convert.ToInt32(attr.Value); attr.Value = valor.ToString("000");
                            }
                        }
                    }
                }
            }

            //Modificamos los atributos del elemento
            foreach (XmlAttribute attr in element.Attributes)
            {
                if (attr.Name == "Banco")
                {
                    {
                        valor = Convert.ToInt32(attr.Value); attr.Value = valor.ToString("000");
                    }
                }
            }

            return element;
        }

        /// <summary>
        /// Lookup by comprobante id is handled entirely by the DAO, which builds and returns the
        /// Complemento.
        /// </summary>
        public static Complemento BuscarPorIdComprobante(int idComprobante)
        {
            return RalnoNex.DAO.BDManager.SEFEL.Complemento.BuscarPorIdComprobante(idComprobante);
        }
    }
}
