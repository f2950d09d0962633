/*
 * Stores one activation record and derives its expiry from it: activation time, validity in days,
 * plugin and user ids. It also holds static lookup tables that map purchase flags, plugins and
 * product ids to one another. A validity of int.MaxValue means the record never expires, and
 * Vencido and FechaVencimiento both check for it before doing date arithmetic.
 * ObtenerIdProductoPorPlugin returns product ids that ObtenerDescripcionPeriodoUrlProducto turns
 * into a description and that LlaveSistema.ObtenerNuevaLlavePorIdProducto turns into a new key. An
 * id added to one of these switches needs a matching case in the others, or that call throws.
 */
using RalnoNex.Clases.POCOS;
using RalnoNex.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using Generales = RalnoNex.Clases.Sistema;

namespace RalnoNex.Clases.Servidor
{
    public class ActivacionBase : Generales.ObjetoBase<ActivacionBase>
    {
        private int idUsuarioServidorActivacion;
        private DateTime fechaActivacion;
        /// <summary>
        /// Number of days the activation lasts; int.MaxValue is the no-expiry value.
        /// </summary>
        private int diasVigencia;
        private int idPlugin;

        public int IdUsuarioServidorActivacion
        {
            get { return idUsuarioServidorActivacion; }
            set { idUsuarioServidorActivacion = value; }
        }

        public DateTime FechaActivacion
        {
            get { return fechaActivacion; }
            set { fechaActivacion = value; }
        }

        public int DiasVigencia
        {
            get { return diasVigencia; }
            set { diasVigencia = value; }
        }

        public int IdPlugin
        {
            get { return idPlugin; }
            set { idPlugin = value; }
        }

        /// <summary>
        /// Compares whole days only. With 30 days of validity the record is still valid on the
        /// activation date plus 30 and expired from the next day. int.MaxValue is excluded because
        /// AddDays with it would leave DateTime's range and throw.
        /// </summary>
        public bool Vencido
        {
            get
            {
                if (diasVigencia != int.MaxValue)
                {
                    var compararFecha
                        = FechaActivacion.AddDays(diasVigencia).Date;
                    return compararFecha < DateTime.Now.Date;
                }
                return false;
            }
        }

        /// <summary>
        /// Fractional days until FechaVencimiento, counting the time of day, so the value can be
        /// negative on the last day while Vencido is still false. For example, 1 day of validity
        /// activated at 10:00 gives about -0.2 at 15:00 the next day. With no expiry this is the
        /// span to DateTime.MaxValue.
        /// </summary>
        public double DiasRestantes { get { return (FechaVencimiento - DateTime.Now).TotalDays; } }

        /// <summary>
        /// Keeps the activation's time of day and returns DateTime.MaxValue when there is no
        /// expiry.
        /// </summary>
        public DateTime FechaVencimiento
        {
            get
            {
                if (diasVigencia != int.MaxValue)
                {
                    return FechaActivacion.AddDays(diasVigencia);
                }
                return DateTime.MaxValue;
            }
        }

        /// <summary>
        /// Checks the flags in a fixed order (esDENTEPRO, esSEFELREST, esSEFELITE, esSEFELPOS,
        /// esRENDALORClub), and the first true flag decides, so when several are true only the
        /// earliest counts. Item2 is true only in the esSEFELITE case, which shares plugin number 0
        /// with esSEFELPOS. -1 means no flag was set.
        /// </summary>
        public static Tuple<int, bool> ObtenerPluginAplica(bool esSEFELPOS, bool esSEFELITE,
            bool esSEFELREST, bool esDENTEPRO, bool esRENDALORClub)
        {
            if (esDENTEPRO)
            {
                return new Tuple<int, bool>(5, false); //Rendalor DentePro
            }
            else if (esSEFELREST)
            {
                return new Tuple<int, bool>(2, false); //Restaurante
            }
            else if (esSEFELITE)
            {
                return new Tuple<int, bool>(0, true); //SEF-LITE
            }
            else if (esSEFELPOS)
            {
                return new Tuple<int, bool>(0, false); //POS
            }
            else if (esRENDALORClub)
            {
                return new Tuple<int, bool>(6, false);
            }
            return new Tuple<int, bool>(-1, false); //Algo no aplica
        }

        /// <summary>
        /// Trims and upper-cases the id, so " new_lsp12 " matches NEW_LSP12, and a null id throws
        /// NullReferenceException. Several ids share one case. The returned IdProducto is the
        /// normalized id with "NEW_" removed, so NEW_LSP12 becomes LSP12 while MLM ids pass through
        /// unchanged. UrlImagen is the host followed by a fixed path under /images/.
        /// </summary>
        public static DescripcionUrlIdPeriodoProducto
            ObtenerDescripcionPeriodoUrlProducto(string idProducto, string host = null)
        {
            idProducto = idProducto.ToUpper().Trim();
            // Only null selects the built-in host. An empty string is kept and gives an image path
            // that starts at /images/.
            if (host == null)
            {
                host = "http://www.ventas.example";
            }

            switch (idProducto)
            {
                case "NEW_LSM01":
                case "MLM566187553":
                    return new DescripcionUrlIdPeriodoProducto()
                    {
                        IdProducto = idProducto.Replace("NEW_", ""),
                        Descripcion = "Punto De Venta Móvil Android Teléfono/Tablet (RENDALOR-POS)",
                        PeriodoLicencia = "(1 MES)",
                        UrlImagen = host + "/images/banner1image.jpg",
                    };

                case "NEW_LSP01":
                case "MLM767218775":
                case "MLM553585381":
                    return new DescripcionUrlIdPeriodoProducto()
                    {
                        IdProducto = idProducto.Replace("NEW_", ""),
                        Descripcion = "Sistema Punto De Venta Cloud Android (RENDALOR-POS)",
                        PeriodoLicencia = "(1 MES)",
                        UrlImagen = host + "/images/banner2image.png",
                    };

                case "NEW_LSP12":
                    return new DescripcionUrlIdPeriodoProducto()
                    {
                        IdProducto = idProducto.Replace("NEW_", ""),
                        Descripcion = "Sistema Punto De Venta Cloud Android (RENDALOR-POS)",
                        PeriodoLicencia = "(1 AÑO)",
                        UrlImagen = host + "/images/banner2image.png",
                    };

                case "NEW_LSR01":
                case "MLM738746639":
                case "MLM832501551":
                case "NEW_LMDC01":
                case "NEW_LMDC02":
                    // Splits the shared case again: NEW_LSR01 and the MLM ids take the first
                    // description, while NEW_LMDC02 gets a two-month period and NEW_LMDC01 a
                    // one-month period, both with the banner6 image.
                    if (idProducto != "NEW_LMDC01" && idProducto != "NEW_LMDC02")
                    {
                        return new DescripcionUrlIdPeriodoProducto()
                        {
                            IdProducto = idProducto.Replace("NEW_", ""),
                            Descripcion = "Sistema Para Restaurantes Con Comandero Android (RENDALOR-REST)",
                            PeriodoLicencia = "(1 MES)",
                            UrlImagen = host + "/images/banner3image.png",
                        };
                    }
                    else
                    {
                        if (idProducto == "NEW_LMDC02")
                        {
                            return new DescripcionUrlIdPeriodoProducto()
                            {
                                IdProducto = idProducto.Replace("NEW_", ""),
                                Descripcion = "Sistema Para Restaurantes Con Menú Digital (RENDALOR-REST)",
                                PeriodoLicencia = "(2 MESES) + (HOSTING)",
                                UrlImagen = host + "/images/banner6image.png",
                            };
                        }
                        else
                        {
                            return new DescripcionUrlIdPeriodoProducto()
                            {
                                IdProducto = idProducto.Replace("NEW_", ""),
                                Descripcion = "Sistema Para Restaurantes Con Menú Digital (RENDALOR-REST)",
                                PeriodoLicencia = "(1 MES) + (HOSTING)",
                                UrlImagen = host + "/images/banner6image.png",
                            };
                        }
                    }

                case "NEW_T150":
                case "MLM588662131":
                case "MLM1451404232":
                case "MLM1367144830":
                    return new DescripcionUrlIdPeriodoProducto()
                    {
                        IdProducto = idProducto.Replace("NEW_", ""),
                        Descripcion = "Sistema de Facturación Cfdi V4.0 - 150 Timbres (SEFELite)",
                        PeriodoLicencia = $"150 Timbres",
                        UrlImagen = host + "/images/banner4image.png",
                    };

                // Any id not listed, including an empty one, ends up here and throws.
                default:
                    throw new Exception($"Id de Producto '{idProducto}' no registrado para nueva activación");
            }
        }

        /// <summary>
        /// For SEFELPOS, esAnio takes priority over the other flags and gives NEW_LSP12. Otherwise
        /// esSefelite gives NEW_T150, and then esSoloMovil chooses NEW_LSM01 over NEW_LSP01.
        /// SEFELREST ignores every flag. Each id returned here is accepted by
        /// ObtenerDescripcionPeriodoUrlProducto and by LlaveSistema.ObtenerNuevaLlavePorIdProducto.
        /// </summary>
        public static string ObtenerIdProductoPorPlugin(Plugin plugin, bool esSoloMovil, bool esSefelite, bool esAnio)
        {
            string idProducto = string.Empty;
            switch (plugin)
            {
                case Plugin.SEFELPOS:
                    if (!esAnio)
                    {
                        if (esSefelite)
                        {
                            return "NEW_T150";
                        }
                        else
                        {
                            if (!esSoloMovil)
                            {
                                return "NEW_LSP01";
                            }
                            else
                            {
                                return "NEW_LSM01";
                            }
                        }
                    }
                    else
                    {
                        return "NEW_LSP12";
                    }

                case Plugin.SEFELREST:
                    return "NEW_LSR01";

                // idProducto is still empty on this path, so any other plugin value throws.
                default:
                    if (string.IsNullOrEmpty(idProducto))
                    {
                        throw new Exception("No se pudo calcular id de producto, posiblemente no está registrado");
                    }
                    return idProducto;
            }
        }

        public override Generales.NombreTipoTabla ObtenerTabla()
        {
            throw new NotImplementedException();
        }
    }
}
