using System;
using RalnoNex.DAO;
using RalnoNex.Enums;
using VELDEVAN.Base;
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

        [Fact]
        public void ObtenerObjetoConfiguracion_LeeElParametroDeIdParamConfiguracion()
        {
            var tabla = new RalnoNex.DAO.Tablas.RENDALORServidor.UsuarioServidorConfiguracion();
            var fila = Fila(tabla, ("Id", 4), ("IdUsuarioServidor", 8), ("IdParamConfiguracion", (byte)ParamConfiguracion.EmailServidorSMTP),
                ("Valor", "smtp.ejemplo.mx"), ("Valor2", null), ("IdEstatus", (byte)1));

            var configuracion = BDManager.SEFELServidor.Configuracion.ObtenerObjetoConfiguracion(BDHelper.ObtenerInstanciaPorFila(fila, tabla));

            Assert.Equal((ParamConfiguracion.EmailServidorSMTP, Estatus.Activo), (configuracion.ParamConfiguracion, configuracion.Estatus));
            Assert.Equal(("smtp.ejemplo.mx", ""), (configuracion.Valor, configuracion.Valor2));
        }

        [Fact]
        public void ObtenerObjetoReceptorCredencialFTP_LeeLaColumnaUrlSinImportarMayusculas()
        {
            var tabla = new RalnoNex.DAO.Tablas.SEFEL.ReceptorCredencialFTP();
            var fila = Fila(tabla, ("Id", 2), ("Url", "ftp://ejemplo.mx/cfdi"), ("Usuario", "cliente"), ("ModoPasivo", true), ("IdEstatus", (byte)1));

            var credencial = BDManager.SEFEL.ReceptorCredencialFTP.ObtenerObjetoReceptorCredencialFTPNuevo(BDHelper.ObtenerInstanciaPorFila(fila, tabla));

            Assert.Equal(("ftp://ejemplo.mx/cfdi", "cliente", true, Estatus.Activo), (credencial.Url, credencial.Usuario, credencial.ModoPasivo, credencial.Estatus));
        }
    }
}
