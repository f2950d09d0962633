/*
 * Describes a system key: activation data, remaining days, the enabled plugin numbers, the
 * companies it is activated for, and contact data. ObtenerNuevaLlavePorIdProducto builds a new key
 * from the same product ids that ActivacionBase uses, and PluginAplica picks one plugin from the
 * key's list.
 */
using RalnoNex.Clases.POCOS;
using RalnoNex.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalnoNex.Clases.Servidor
{
    public class LlaveSistema
    {
        public int Id { get; set; }
        public DateTime UltimoAcceso { get; set; }
        public DateTime FechaActivacion { get; set; }
        public int DiasRestantes { get; set; }
        public bool Activado { get; set; }
        public List<string> RFCEmpActivado { get; set; }
        public List<string> NombreEmpActivado { get; set; }
        /// <summary>
        /// Plugin numbers stored as int. PluginAplica and the factory compare and add them as casts
        /// of the Plugin enum.
        /// </summary>
        public List<int> Plugins { get; set; }
        public bool PermitirConexionLocal { get; set; }

        public bool EsSEFELite { get; set; }

        public int? NumSucursales { get; set; }
        public string CadenaConexion { get; set; }
        public string GuidUsuarioServidor { get; set; }
        public int DiasYaVencido { get; set; }

        public Domicilio Domicilio { get; set; }
        public string Correo { get; set; }
        public int IdTipoUsuario { get; set; }
        public string Telefono { get; set; }

        public bool EsSoloMovil { get; set; }

        public int TimbresRegistrar { get; set; }
        public int IdentificadorApp { get; set; }


        /// <summary>
        /// Checks SEFELREST first, then RENDALORClub, and otherwise falls back to SEFELPOS,
        /// including for an empty list or a list without SEFELPOS. A null Plugins list makes Any
        /// throw.
        /// </summary>
        public Plugin PluginAplica()
        {
            if (Plugins.Any(item => item == (int)RalnoNex.Enums.Plugin.SEFELREST))
            {
                return RalnoNex.Enums.Plugin.SEFELREST;
            }
            else if (Plugins.Any(item => item == (int)RalnoNex.Enums.Plugin.RENDALORClub))
            {
                return RalnoNex.Enums.Plugin.RENDALORClub;
            }
            else
            {
                return RalnoNex.Enums.Plugin.SEFELPOS;
            }
        }

        /// <summary>
        /// Trims and upper-cases the id, so ids match regardless of case, and a null id throws
        /// NullReferenceException. Each case adds at most one plugin and sets the days of validity:
        /// 30 for NEW_LSM01, 31 for NEW_LSP01 and NEW_LSR01, 360 for NEW_LSP12, and 61 for
        /// NEW_LMDC02.
        /// </summary>
        public static LlaveSistema ObtenerNuevaLlavePorIdProducto(string idProducto, DateTime fechaActivacion)
        {
            LlaveSistema llave = new LlaveSistema();
            llave.Plugins = new List<int>();
            llave.FechaActivacion = fechaActivacion;

            idProducto = idProducto.ToUpper().Trim();

            switch (idProducto)
            {
                case "MLM566187553":
                case "NEW_LSM01":
                    llave.Plugins.Add((int)Plugin.SEFELPOS);
                    llave.EsSoloMovil = true;
                    llave.DiasRestantes = 30;
                    break;

                case "MLM767218775":
                case "MLM553585381":
                case "NEW_LSP01":
                    llave.Plugins.Add((int)Plugin.SEFELPOS);
                    llave.EsSoloMovil = false;
                    llave.EsSEFELite = false;
                    llave.DiasRestantes = 31;
                    break;

                case "NEW_LSP12":
                    llave.Plugins.Add((int)Plugin.SEFELPOS);
                    llave.EsSoloMovil = false;
                    llave.DiasRestantes = 360;
                    break;

                case "MLM738746639":
                case "MLM832501551":
                case "NEW_LSR01":
                case "NEW_LMDC01":
                case "NEW_LMDC02":
                    llave.Plugins.Add((int)Plugin.SEFELREST);
                    llave.DiasRestantes = 31;
                    if (idProducto == "NEW_LMDC02")
                    {
                        llave.DiasRestantes = 61;
                    }
                    break;

                // These ids add no plugin and give 0 days. The key carries only EsSEFELite and 150
                // in TimbresRegistrar.
                case "MLM588662131":
                case "MLM1451404232":
                case "MLM1367144830":
                case "NEW_T150":
                    llave.EsSEFELite = true;
                    llave.DiasRestantes = 0;
                    llave.TimbresRegistrar = 150;
                    break;

                // Unknown ids throw with the same message that
                // ActivacionBase.ObtenerDescripcionPeriodoUrlProducto uses.
                default:
                    throw new Exception($"Id de Producto '{idProducto}' no registrado para nueva activación");
            }

            return llave;
        }
    }
}
