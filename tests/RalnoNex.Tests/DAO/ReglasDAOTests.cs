using RalnoNex.DAO;
using Xunit;
using static RalnoNex.Tests.DAO.BDSinServidor;

namespace RalnoNex.Tests.DAO
{
    [Collection("BD sin servidor")]
    public class ReglasDAOTests
    {
        [Fact]
        public void ListasSoloActivos_FiltranPorEstatusActivo()
        {
            Assert.Contains("where emi.IdUsuarioServidor = 8 and emi.IdEstatus = 1 and emi.Eliminado = 0 ", Enviado(() => BDManager.SEFEL.Emisor.ObtenerLista(8)).Consulta);
            Assert.Contains("where rec.IdUsuarioServidor = 8 and rec.IdEstatus = 1 and rec.Eliminado = 0 ", Enviado(() => BDManager.SEFEL.Receptor.ObtenerLista(8)).Consulta);
            Assert.Contains("where IdUsuarioServidor = 8 and IdEstatus = 1 and Eliminado = 0 ",
                Enviado(() => CompilacionConsultas.SEFELServidor.Configuracion.ObtenerLista(BDManager.ObtenerBDConfigServidor(), 8)).Consulta);
        }
    }
}
