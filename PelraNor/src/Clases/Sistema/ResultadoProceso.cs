namespace PelraNor.Clases.Sistema
{
    /// <summary>
    /// Resultado de abrir la app actualizada (UtileriasSAC.AbrirAppModoSeguro).
    /// IdEstatus: 0 = iniciado, 1 = finalizado correctamente, cualquier otro = error (Mensaje).
    /// </summary>
    public class ResultadoProceso
    {
        public int IdEstatus { get; set; }
        public string Mensaje { get; set; }
    }
}
