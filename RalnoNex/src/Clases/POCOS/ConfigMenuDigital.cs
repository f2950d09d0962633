/*
 * Carries the settings of one digital-menu app: its identifiers and name, Firebase configuration
 * payloads for the admin SDK, the server key, Android and iOS, and the list of VariableApp values.
 */
using RalnoNex.Clases.Servidor;
using System.Collections.Generic;

namespace RalnoNex.Clases.POCOS
{
    public class ConfigMenuDigital
    {
        public string Identificador { get; set; }
        public string NombreApp { get; set; }
        public string JsonClavePrivadaSDKFirebaseAdmin { get; set; }
        public string TokenAppLlaveDeServidorFirebase { get; set; }
        public string JsonFirebaseConfigSDKAndroid { get; set; }
        public string PlistFirebaseConfigSDKIOS { get; set; }
        public string IdentificadorGuid { get; set; }
        public List<VariableApp> Variables { get; set; }
    }
}
