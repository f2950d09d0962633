/*
 * Pairs a UUID with the emitter and receiver RFC.
 */
namespace RalnoNex.Clases.POCOS
{
    public class UUIDEmisorReceptor
    {
        public string UUID { get; set; }
        public string RFCEmisor { get; set; }
        public string RFCReceptor { get; set; }
    }
}
