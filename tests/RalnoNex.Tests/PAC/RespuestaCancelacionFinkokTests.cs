using System;
using System.Collections.Generic;
using System.Reflection;
using RalnoNex.Clases.PACS;
using RalnoNex.Clases.POCOS;
using RalnoNex.Clases.Sistema;
using RalnoNex.FinkokWS_Cancel;
using Xunit;

namespace RalnoNex.Tests.Pac
{
    /// <summary>
    /// Las respuestas de cancelación y de CFDI relacionados de Finkok como las lee STFinkok.ObtenerResultadoPAC
    /// (la llamada que las trae pasa antes por openssl en un .bat, que sólo corre en Windows).
    /// </summary>
    public class RespuestaCancelacionFinkokTests
    {
        private static object Resultado(params object[] argumentos)
        {
            MethodInfo metodo = typeof(STFinkok).GetMethod("ObtenerResultadoPAC", BindingFlags.NonPublic | BindingFlags.Instance, Array.ConvertAll(argumentos, a => a.GetType()));
            return metodo.Invoke(new STFinkok(null), argumentos);
        }

        [Fact]
        public void Cancelar_SolicitudYaPendienteEnElPAC_NoEsError()
        {
            var respuesta = (RespuestaWSPAC)Resultado(new cancelResponse { cancelResult = new CancelaCFDResult { CodEstatus = "UUID Already in PendingBuffer" } });

            Assert.False(respuesta.HuboError);
            Assert.Equal("UUID Already in PendingBuffer", respuesta.Mensaje);
        }

        [Fact]
        public void Relacionados_PadresEHijosVanCadaUnoEnSuLista()
        {
            var respuesta = new get_relatedResponse
            {
                get_relatedResult = new RelatedResult
                {
                    Padres = new[] { new RelatedItem { uuid = "PADRE", emisor = "EKU9003173C9", receptor = "URE180429TM6" } },
                    Hijos = new[] { new RelatedItem { uuid = "HIJO", emisor = "EKU9003173C9", receptor = "URE180429TM6" } },
                },
            };

            var relacionados = (Tuple<string, List<UUIDEmisorReceptor>, List<UUIDEmisorReceptor>>)Resultado(respuesta, "CONSULTADO");

            Assert.Equal("PADRE", Assert.Single(relacionados.Item2).UUID);
            Assert.Equal("HIJO", Assert.Single(relacionados.Item3).UUID);
        }
    }
}
