namespace RalnoNex.Enums
{
    public enum BaseDeDatos
    {
        RENDALOR = 1,
        RENDALORServidor = 2,
    }
}
