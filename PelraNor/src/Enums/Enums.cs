using System.ComponentModel;

namespace PelraNor.Enums
{
    /// <summary>
    /// Estatus de una app del catálogo; se guarda como byte en [App].[Info].IdEstatus.
    /// </summary>
    public enum EstatusApp
    {
        Inactivo = 0,
        Activo = 1
    }

    /// <summary>
    /// Estatus de un archivo y de cada versión de archivo; se guarda como byte en IdEstatusArchivo.
    /// </summary>
    public enum EstatusArchivo
    {
        Inactivo = 0,
        Activo = 1
    }

    /// <summary>
    /// Estatus de una versión; se guarda como byte en [App].[Version].IdEstatusVersion.
    /// Disponible debe ser 1: la "última versión" es la de IdEstatusVersion = 1 (BDHelperSAC).
    /// </summary>
    public enum EstatusVersion
    {
        Nuevo = 0,
        Disponible = 1
    }

    /// <summary>
    /// Tipo de un cambio de versión; se guarda como byte en [App].[VersionCambio].IdTipoCambio.
    /// </summary>
    public enum TipoCambio
    {
        [Description("Nueva función")]
        NuevaFuncion = 0,
        [Description("Mejora de función")]
        MejoraFuncion = 1,
        [Description("Corrección de error")]
        CorreccionBug = 2
    }

    /// <summary>
    /// Estatus de cada renglón de ctrlEstatusProceso (ProcesoMostrar).
    /// </summary>
    public enum EstatusProceso
    {
        Ninguno,
        Procesando,
        Error,
        Correcto
    }

    /// <summary>
    /// A qué aplica una condición de archivos de una app.
    /// </summary>
    public enum TipoObjetoArchivo
    {
        Archivo,
        Carpeta
    }

    /// <summary>
    /// Pasos del instalador, en el orden de las pestañas de ctrlInstaladorManager (se obtiene del SelectedIndex).
    /// </summary>
    public enum SeccionTabInstalador
    {
        Bienvenida = 0,
        Prerequisitos = 1,
        Descarga = 2
    }
}
