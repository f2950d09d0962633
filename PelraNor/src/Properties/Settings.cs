using System;
using System.Configuration;

namespace PelraNor.Properties
{
    /// <summary>
    /// Configuración de usuario de PelraNor (user.config del usuario de Windows).
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Día en que se superó el máximo de intentos de guid de empresa del instalador.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("2000-01-01T00:00:00")]
        public DateTime FechaIntentosSobrepasado
        {
            get { return (DateTime)this[nameof(FechaIntentosSobrepasado)]; }
            set { this[nameof(FechaIntentosSobrepasado)] = value; }
        }
    }
}
