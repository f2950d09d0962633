/*
 * Writes fixed DWORD values under the MSDTC keys of HKEY_LOCAL_MACHINE. ConfigurarMSDTC clears the
 * shared Errores list, walks the two static name/value tables and passes each pair to
 * EstablecerValorRegistro, which opens the key for writing and stores the value. Any exception
 * stops the run, adds a message to Errores and makes the method return false.
 */
using System;
using System.Collections.Generic;

namespace RalnoNex.Clases.Sistema
{
    /// <summary>
    /// Clase que permite leer y establecer valores en registros de Windows
    /// </summary>
    public static class RegistroWindowsManager
    {
        /// <summary>
        /// Each pair is a value name and its text value, written under the Security subkey. Every
        /// text must parse as an integer, because it is converted before writing.
        /// </summary>
        private static List<Tuple<string, string>> propiedadesValoresMSDTCSecurity = new List<Tuple<string, string>>()
        {
            { new Tuple<string,string>("DomainControllerState","0")},
            { new Tuple<string,string>("NetworkDtcAccess","1")},
            { new Tuple<string,string>("NetworkDtcAccessAdmin","1")},
            { new Tuple<string,string>("NetworkDtcAccessClients","1")},
            { new Tuple<string,string>("NetworkDtcAccessTip","1")},
            { new Tuple<string,string>("NetworkDtcAccessTransactions","1")},
            { new Tuple<string,string>("NetworkDtcAccessInbound","1")},
            { new Tuple<string,string>("NetworkDtcAccessOutbound","1")},
            { new Tuple<string,string>("LuTransactions","1")},
            { new Tuple<string,string>("XaTransactions","1")}
        };
        /// <summary>
        /// Pairs written directly under the MSDTC key rather than its Security subkey.
        /// </summary>
        private static List<Tuple<string, string>> propiedadesValoresMSDTC = new List<Tuple<string, string>>()
        {
            { new Tuple<string,string>("TurnOffRpcSecurity","1")},
            { new Tuple<string,string>("AllowOnlySecureRpcCalls","0")},
            { new Tuple<string,string>("FallbackToUnsecureRPCIfNecessary","0")},

        };

        /// <summary>
        /// Public and static, so after each ConfigurarMSDTC call it holds only the messages from
        /// that call.
        /// </summary>
        public static List<String> Errores = new List<string>();

        private static bool EstablecerValorRegistro(string ruta, string propiedad, string valor)
        {

            // Passing true opens the key for writing, which SetValue needs; a missing key returns
            // null instead of throwing.
            Microsoft.Win32.RegistryKey clave =
                Microsoft.Win32.Registry.LocalMachine.OpenSubKey(ruta,true);
            if (clave != null)
            {
                // The text "1" becomes the DWORD 1. A non-numeric text would throw
                // FormatException, which the caller catches.
                clave.SetValue(propiedad, Convert.ToInt32(valor), Microsoft.Win32.RegistryValueKind.DWord);
                clave.Close();
            }
            else
            {
                // A missing key is reported as false and is not created.
                return false;
            }
            return true;
        }


        /// <summary>
        /// Establece en el registro de Windows los valores necesarios para configurar el MSDTC
        /// <list type="bullet">
        /// <item>
        /// Valores de seguridad de acceso de red del MSDTC
        /// </item>
        /// <item>
        /// Valores de seguridad RPC del MSDTC
        /// </item>
        /// </list>
        /// </summary>
        /// <returns>true si se completó la ejecución, false si ocurrió un error</returns>
        public static bool ConfigurarMSDTC()
        {
            Errores = new List<string>();
            try
            {
                string MSDTCPath = @"SOFTWARE\Microsoft\MSDTC\";
                string MSDTCSecurity = @"SOFTWARE\Microsoft\MSDTC\Security";
                foreach (var item in propiedadesValoresMSDTCSecurity)
                {
                    // A false result for a missing key is not checked, so the method still returns
                    // true; only an exception makes it return false.
                    EstablecerValorRegistro(MSDTCSecurity,item.Item1, item.Item2);
                }
                foreach (var item in propiedadesValoresMSDTC)
                {
                    EstablecerValorRegistro(MSDTCPath,item.Item1, item.Item2);
                }
                return true;
            }
            catch (Exception ex)
            {
                Errores.Add("Ocurrió un problema al tratar de invocar la configuración de MSDTC mediante PowerShell:"
                    +ex.Message);
                return false;
            }
        }
    }

}
