using RalnoNex.Clases.Sistema;
using RalnoNex.Enums;
using Xunit;

namespace RalnoNex.Tests.Core
{
    [Collection(ColeccionNucleoCFDI.Nombre)]
    public class SesionManagerTests
    {
        /// <summary>
        /// El programa entrega su IConfiguracion: la sesión toma de ella PAC, entorno, conexiones,
        /// correo y timbres, y lo que se cambia después se guarda a través de ella.
        /// </summary>
        [Fact]
        public void EstablecerConfiguracion_LlenaLaSesionYGuardaPorLaConfiguracionDelPrograma()
        {
            var configuracion = new ConfiguracionPrueba();

            SesionManager.EstablecerConfiguracion(configuracion);

            Assert.True(SesionManager.Instanciado);
            Assert.Same(configuracion, SesionManager.ObjConfiguracion);
            Assert.Equal(PAC.PACFk10852, SesionManager.PACSeleccionado);
            Assert.Equal(Entorno.Desarrollo, SesionManager.Entorno);
            Assert.Equal(configuracion.SEFELConnectionString, SesionManager.SEFELConnectionString);
            Assert.Equal(configuracion.GuidUsuarioServidor, SesionManager.GuidUsuarioServidor);
            Assert.Equal("smtp.empresa.mx", SesionManager.EmailServidorSMTP);
            Assert.Equal(587, SesionManager.EmailPuerto);
            Assert.Equal(10, SesionManager.TimbresMinimo);
            Assert.Equal(100, SesionManager.TimbresOptimo);

            SesionManager.EstablecerDatosCorreo("otra@empresa.mx", "otra", "clave", "smtp.otra.mx", false, 25, 0);

            Assert.Equal("otra@empresa.mx", SesionManager.EmailCorreo);
            Assert.Equal(new object[] { "otra@empresa.mx", "otra", "clave", "smtp.otra.mx", false, 25, (byte)0 }, configuracion.DatosCorreoGuardados);
        }
    }
}
