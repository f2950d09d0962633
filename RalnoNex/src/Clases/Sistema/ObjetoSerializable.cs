using System;
using System.IO;
using System.Xml.Serialization;

namespace RalnoNex.Clases.Sistema;

public class ObjetoSerializable<T>
{
    /// <summary>
    /// Serializa a XML un objeto
    /// </summary>
    /// <returns>Retorna la cadena XML</returns>
    public virtual string Serializar()
    {
        XmlSerializer r = new XmlSerializer(typeof(T));
        using (var sw = new StringWriter())
        {
            r.Serialize(sw, this);
            return sw.ToString();
        }
    }

    /// <summary>
    /// Desserializa de XML a un objeto
    /// </summary>
    /// <returns>Retorna el un objeto deserializado</returns>
    public object DesSerializar(string cadenaXMLObjeto)
    {
        return (T)deserializarObjetoDeCadenaXML(cadenaXMLObjeto, typeof(T));
    }

    #region * Métodos privados *

    /// <summary>
    /// Desserializa una cadena en XML a un objeto
    /// </summary>
    /// <returns>Retorna el un objeto deserializado</returns>
    private static object deserializarObjetoDeCadenaXML(string objectData, Type type)
    {
        var serializer = new XmlSerializer(type);
        object result;

        using (TextReader reader = new StringReader(objectData))
        {
            result = serializer.Deserialize(reader);
        }

        return result;
    }
    #endregion
}
