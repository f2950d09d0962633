using HtmlAgilityPack;
using RalnoNex.Clases.POCOS;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;

namespace RalnoNex.Clases.Sistema
{
    public static class SATManager
    {


        public static string? UltimoError { get; set; }

        /// <summary>
        /// valida que la url sea la de obtener datos fiscales
        /// </summary>
        public static bool UrlValidaRFCValido(string url)
        {

            UltimoError = null;

            //url de verificarr constancia
            //https://siat.sat.gob.mx/app/qr/faces/pages/mobile/validadorqr.jsf?D1=10&D2=1&D3=AAA010101AAA_12345678

            if (string.IsNullOrEmpty(url))
            {
                UltimoError = "Debe ingresar la url";
                return false;
            }

            if (!url.StartsWith("https://siat.sat.gob.mx/app/qr/faces/pages/mobile/validadorqr.jsf"))
            {

                UltimoError = "La url debe iniciar con 'https://siat.sat.gob.mx/app/qr/faces/pages/mobile/validadorqr.jsf'";
                return false;
            }

            List<string> NupParametrosURL = new()
            {
                "D1",
                "D2",
                "D3",
            };

            foreach (string item in NupParametrosURL)
            {
                if (!url.Contains(item))
                {
                    UltimoError = "La url debe contener los parámetros D1, D2 y D3";
                    return false;
                }
            }

            return true;
        }

        public static List<Tupla2<string, string>>? ValidarObtenerDatosRFC(string url)
        {

            List<Tupla2<string, string>> resultado = new();

            UltimoError = null;

            try
            {

                // Dividir la URL en partes usando el texto 'D3='
                string[] urlParts = url.Split(new[] { "D3=" }, StringSplitOptions.RemoveEmptyEntries);

                // Dividir el valor del parámetro D3 por el carácter '_'
                string[] ultimaParte = urlParts[1].Split('_');

                if (ultimaParte.Length == 1)
                {
                    UltimoError = "No se indicó el rfc en la url (url inválido)";
                    return null;
                }

                string rfcFormateado = ultimaParte[1];

                // Crear una instancia de WebClient
                WebClient client = new WebClient();

                // Descargar el HTML de la página web
                string html = client.DownloadString(url);

                if (html.ToLower().Contains("No se le ha emitido su Cédula de identificación fiscal".ToLower()))
                {
                    UltimoError = $"Al RFC: {rfcFormateado.ToUpper()} no se le ha emitido su Cédula de identificación fiscal";
                    return null;
                }

                // Crear un documento HTML a partir del código fuente
                HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
                doc.LoadHtml(html);

                AgregarPropiedad(ref resultado, "RFC", rfcFormateado);


                if (rfcFormateado.Length <= 12) // si es Moral el RFC es de 12 caracteres
                {
                    AgregarPropiedad(ref resultado, "EsMoral", "1");

                    string Razon = GetValueByLabel(doc, "Denominación o Razón Social:");
                    string RegCap = GetValueByLabel(doc, "Régimen de capital:");
                    AgregarPropiedad(ref resultado, "razon", Razon);
                    AgregarPropiedad(ref resultado, "regCap", RegCap);
                }
                else
                {

                    AgregarPropiedad(ref resultado, "EsMoral", "0");

                    //persona fisica
                    string Curp = GetValueByLabel(doc, "CURP:");
                    string Nombre = GetValueByLabel(doc, "Nombre:");
                    string ApellidoPat = GetValueByLabel(doc, "Apellido Paterno:");
                    string ApellidoMat = GetValueByLabel(doc, "Apellido Materno:");
                    AgregarPropiedad(ref resultado, "curp", Curp);
                    AgregarPropiedad(ref resultado, "nombre", Nombre);
                    AgregarPropiedad(ref resultado, "apaterno", ApellidoPat);
                    AgregarPropiedad(ref resultado, "amaterno", ApellidoMat);
                }



                // Extraer los valores buscando por la etiqueta (label)
                string SituacionContribuyente = GetValueByLabel(doc, "Situación del contribuyente:");
                string EntidadFederativa = GetValueByLabel(doc, "Entidad Federativa:");
                string Municipio = GetValueByLabel(doc, "Municipio o delegación:");
                string Colonia = GetValueByLabel(doc, "Colonia:");
                string TipoCalle = GetValueByLabel(doc, "Tipo de vialidad:");
                string Calle = GetValueByLabel(doc, "Nombre de la vialidad:");
                string NoExt = GetValueByLabel(doc, "Número exterior:");
                string NoInt = GetValueByLabel(doc, "Número interior:");
                string CP = GetValueByLabel(doc, "CP:");
                string Loacalidad = GetValueByLabel(doc, "AL:");
                string Correo = GetValueByLabel(doc, "Correo electrónico:");

                List<string> regimenes = GetValuesByLabel(doc, "Régimen:");
                List<string> fechasAlta = GetValuesByLabel(doc, "Fecha de alta:");

                string Regimen = string.Empty;
                string FechaAlta = string.Empty;

                foreach (string regimen in regimenes)
                {
                    LogTxt("Régimen: " + regimen);
                    Regimen = regimen;
                }

                foreach (string fechaAlt in fechasAlta)
                {
                    LogTxt("Fecha de alta: " + fechaAlt);
                    FechaAlta = fechaAlt;
                }

                // Agregar los valores obtenidos 
                AgregarPropiedad(ref resultado, "estado", EntidadFederativa);
                AgregarPropiedad(ref resultado, "municipio", Municipio);
                AgregarPropiedad(ref resultado, "colonia", Colonia);
                AgregarPropiedad(ref resultado, "tipoCalle", TipoCalle);
                AgregarPropiedad(ref resultado, "calle", Calle);
                AgregarPropiedad(ref resultado, "noext", NoExt);
                AgregarPropiedad(ref resultado, "noint", NoInt);
                AgregarPropiedad(ref resultado, "localidad", Loacalidad);
                AgregarPropiedad(ref resultado, "cp", CP);
                AgregarPropiedad(ref resultado, "correo", Correo);
                AgregarPropiedad(ref resultado, "regimen", Regimen);
                AgregarPropiedad(ref resultado, "fechaAlta", FechaAlta);

                string estaActivo = "0";

                if (SituacionContribuyente.ToLower() == "activo" || SituacionContribuyente.ToLower() == "reactivado")
                {
                    estaActivo = "1";
                }

                AgregarPropiedad(ref resultado, "estatus", estaActivo);

                return resultado;
            }
            catch (Exception ex)
            {
                UltimoError = ex.Message;
                return null;
            }

        }

        private static List<Tupla2<string, string>> AgregarPropiedad(ref List<Tupla2<string, string>> resulado, string llave, string valor)
        {
            resulado.Add(new Tupla2<string, string>(llave, valor));
            return resulado;
        }

        /// <summary>
        /// obtiene el valor de la etiqueta indiada
        /// </summary>
        private static string GetValueByLabel(HtmlAgilityPack.HtmlDocument doc, string label)
        {
            // Seleccionar el nodo td que tiene un span con el texto indicado
            var tdNode = doc.DocumentNode.SelectSingleNode("//td[span[contains(text(), '" + label + "')]]");
            // Si existe el nodo
            if (tdNode != null)
            {
                // Seleccionar el siguiente nodo td hermano
                var nextTdNode = tdNode.SelectSingleNode("following-sibling::td");
                // Si existe el nodo
                if (nextTdNode != null)
                {
                    // Retornar el texto del nodo
                    return WebUtility.HtmlDecode(nextTdNode.InnerText.Trim());
                }
            }
            // Si no existe el nodo o no se encuentra el siguiente nodo td, retornar vacío
            return string.Empty;
        }

        private static List<string> GetValuesByLabel(HtmlAgilityPack.HtmlDocument doc, string label)
        {
            List<string> values = new();
            // Seleccionar todos los nodos td que tienen un span con el texto indicado
            var tdNodes = doc.DocumentNode.SelectNodes("//td[span[contains(text(), '" + label + "')]]");
            // Si existen los nodos
            if (tdNodes != null && tdNodes.Count > 0)
            {
                // Recorrer cada nodo td
                foreach (var tdNode in tdNodes)
                {
                    // Seleccionar el siguiente nodo td hermano
                    var nextTdNode = tdNode.SelectSingleNode("following-sibling::td");
                    // Si existe el nodo
                    if (nextTdNode != null)
                    {
                        // Agregar el texto del nodo a la lista de valores
                        values.Add(nextTdNode.InnerText.Trim());
                    }
                }
            }
            // Retornar la lista de valores
            return values;
        }

        private static void LogTxt(string texto)
        {
            Debugger.Log(0, "debug", texto + System.Environment.NewLine);
        }

    }
}
