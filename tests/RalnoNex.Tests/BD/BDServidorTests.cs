using System;
using System.Collections.Generic;
using System.Linq;
using RalnoNex.Clases;
using RalnoNex.Clases.Servidor;
using RalnoNex.Clases.Sistema;
using RalnoNex.Enums;
using VELDEVAN.Base;
using VELDEVAN.Clases;
using Xunit;
using LlaveLicenciaDesktop = RalnoNex.DAO.Tablas.RENDALORServidor.LlaveLicenciaDesktop;

namespace RalnoNex.Tests.BD
{
    /// <summary>
    /// Trabajos de la BD del servidor RENDALORServidor contra el sustituto de SQL Server.
    /// </summary>
    [Collection(ColeccionBD.Nombre)]
    public class BDServidorTests
    {
        private readonly SqlServerFixture bd;

        public BDServidorTests(SqlServerFixture bd)
        {
            this.bd = bd;
            bd.EstablecerSesionApp();
        }

        /// <summary>Como frmCrearUsuarioServidorCuentaDesktop de PelraNor: sesión web con la BD del servidor y un UsuarioBase.</summary>
        private void EstablecerSesionLicenciaDesktop()
        {
            SesionManager.EstablecerConfiguracionBasicaWeb(false, Entorno.Produccion, string.Empty, bd.CadenaServidor);
            SesionManagerBase.Usuario = new UsuarioBase();
        }

        /// <summary>Cuenta de servidor con los datos que le pone la licencia de escritorio de PelraNor (frmCrearUsuarioServidorCuentaDesktop).</summary>
        private static UsuarioServidor NuevaCuenta(string nombre, string rfc) => new UsuarioServidor
        {
            Id = -1,
            Guid = Guid.NewGuid(),
            Nombre = nombre,
            RFC = rfc,
            Correo = nombre.ToLower().Replace(" ", "") + "@example.com",
            Telefono = "4490000000",
            Estatus = Estatus.Activo,
            IdentificadorApp = IdentificadorApp.SEFELPOSDesktop,
            Usuario = "admin",
            Contrasenia = "admin",
            TipoUsuario = TipoUsuario.Administrador,
            EsSEFELPOS = true,
            IdUsuarioServidorPadre = 7,
        };

        [Fact]
        public void UsuarioServidor_SeCreaYSeEncuentraPorGuidYRFC()
        {
            EstablecerSesionLicenciaDesktop();
            var cuenta = NuevaCuenta("Empresa Uno", "EUN010101AB1");

            Assert.True(cuenta.Guardar(true, true, null, "") > 0);

            var porGuid = UsuarioServidor.BuscarPorGuid(cuenta.Guid);
            Assert.Equal(cuenta.Id, porGuid.Id);
            Assert.Equal("Empresa Uno", porGuid.Nombre);
            Assert.Equal(TipoUsuario.Administrador, porGuid.TipoUsuario);
            Assert.Equal(IdentificadorApp.SEFELPOSDesktop, porGuid.IdentificadorApp);
            Assert.Equal(7, porGuid.IdUsuarioServidorPadre);
            Assert.Equal(cuenta.Id, UsuarioServidor.BuscarPorRFC("EUN010101AB1").Id);
            Assert.True(UsuarioServidor.Existe(cuenta.Guid));
            Assert.False(UsuarioServidor.Existe(Guid.NewGuid()));
        }

        [Fact]
        public void UsuarioServidor_ClubConDiasDeActivacion_SeGuardaYSeLeeEnCadaConsulta()
        {
            var cuenta = NuevaCuenta("Club Deportivo", "CDE010101AB1");
            cuenta.EsSEFELPOS = false;
            cuenta.EsRENDALORClub = true;

            // Los días de activación se registran con el plugin que dan las banderas de la cuenta guardada.
            Assert.True(cuenta.Guardar(false, true, 30) > 0);
            Assert.Equal(31, Activacion.ObtenerUltima(cuenta.Id, (int)Plugin.RENDALORClub).DiasVigencia);

            Assert.True(UsuarioServidor.BuscarPorId(cuenta.Id).EsRENDALORClub);
            Assert.True(UsuarioServidor.BuscarSimple(cuenta.Guid).EsRENDALORClub);
            Assert.True(UsuarioServidor.BuscarPorGuidDatosIndispensables(cuenta.Guid).EsRENDALORClub);
            Assert.True(UsuarioServidor.ObtenerListaSimple(false, $" where usr.Id = {cuenta.Id} ").Single().EsRENDALORClub);
        }

        [Fact]
        public void ConfigBaseEmpresaPorDominio_NoDaLaCuentaDeOtroDominioQueLoContiene()
        {
            var otra = NuevaCuenta("Mi Tienda Web", "MTW010101AB1");
            otra.PropiedadesJson.SucursalesWebStoreActivas.Add(new RalnoNex.Clases.POCOS.ActivacionSucursalTiendaWeb { IdSucursal = 3, Dominio = "https://mitienda.example.com" });
            Assert.True(otra.Guardar() > 0);
            var cuenta = NuevaCuenta("Tienda Web", "TWE010101AB1");
            cuenta.PropiedadesJson.SucursalesWebStoreActivas.Add(new RalnoNex.Clases.POCOS.ActivacionSucursalTiendaWeb { IdSucursal = 5, Dominio = "https://tienda.example.com" });
            Assert.True(cuenta.Guardar() > 0);

            var config = UsuarioServidor.ObtenerConfigBaseEmpresaPorDominio("tienda.example.com");

            Assert.Equal((cuenta.Id, 5), (config.IdUSRV, config.IdSUC));
        }
        [Fact]
        public void CalcularSiguienteRFC_SigueAlMayorRFCGenerico()
        {
            EstablecerSesionLicenciaDesktop();
            Assert.True(NuevaCuenta("Semilla", "XAXX100000007").Guardar(true, true, null, "") > 0);

            string siguiente = UsuarioServidor.CalcularSiguienteRFC();
            Assert.Equal("XAXX100000008", siguiente);

            Assert.True(NuevaCuenta("Siguiente", siguiente).Guardar(true, true, null, "") > 0);
            Assert.Equal("XAXX100000009", UsuarioServidor.CalcularSiguienteRFC());
        }
        [Fact]
        public void Configuracion_CuentaNuevaRecibeSusParametrosYSeActualizan()
        {
            var cuenta = NuevaCuenta("Empresa Config", "ECO010101AB1");
            Assert.True(cuenta.Guardar() > 0);

            var parametros = Configuracion.ObtenerLista(cuenta.Id);
            Assert.Equal(Enum.GetValues<ParamConfiguracion>().Length, parametros.Count);
            Assert.Equal(cuenta.Guid.ToString(), parametros.Single(p => p.ParamConfiguracion == ParamConfiguracion.GuidUsuarioServidor).Valor);
            Assert.Equal("false", parametros.Single(p => p.ParamConfiguracion == ParamConfiguracion.EmailSSL).Valor);

            RalnoNex.DAO.BDManager.SEFELServidor.Configuracion.Guardar(cuenta.Id, new System.Collections.Generic.List<Tuple<ParamConfiguracion, string, string>>
            {
                new Tuple<ParamConfiguracion, string, string>(ParamConfiguracion.EmailServidorSMTP, "smtp.example.com", null),
                new Tuple<ParamConfiguracion, string, string>(ParamConfiguracion.ArchivoRepComprobanteRDLC, "Comprobante.rdlc", "Mio.rdlc"),
            });
            Assert.True(RalnoNex.DAO.BDManager.SEFELServidor.Configuracion.GuardarConfigMercadoLibre(cuenta.Id, new System.Collections.Generic.List<Tuple<ParamConfiguracion, string>>
            {
                new Tuple<ParamConfiguracion, string>(ParamConfiguracion.AccessTokenProd, "APP_USR-1"),
            }));

            parametros = Configuracion.ObtenerLista(cuenta.Id);
            Assert.Equal("smtp.example.com", parametros.Single(p => p.ParamConfiguracion == ParamConfiguracion.EmailServidorSMTP).Valor);
            Assert.Equal("Mio.rdlc", parametros.Single(p => p.ParamConfiguracion == ParamConfiguracion.ArchivoRepComprobanteRDLC).Valor2);
            Assert.Equal("APP_USR-1", parametros.Single(p => p.ParamConfiguracion == ParamConfiguracion.AccessTokenProd).Valor);
            Assert.DoesNotContain(parametros, p => p.ParamConfiguracion == ParamConfiguracion.ClientIdMP);
        }
        [Fact]
        public void Timbres_SeRegistranConsumenYSeLeeElSaldo()
        {
            var cuenta = NuevaCuenta("Empresa Timbres", "ETI010101AB1");
            Assert.True(cuenta.Guardar() > 0);
            string guid = cuenta.Guid.ToString();
            const PAC pac = PAC.PACFk10852;

            var compra = new RegistroTimbre { UsuarioServidor = cuenta, PAC = pac, TimbresAdquiridos = 10, FechaAdquisicion = new DateTime(2024, 6, 1) };
            Assert.True(compra.Guardar() > 0);
            Assert.Equal(10, UsuarioServidor.ObtenerTimbresRestantesPorGuidUsuarioServidorIdPAC(guid, pac));

            Assert.True(UsuarioServidor.ConsumirTimbre(guid, pac, Guid.NewGuid().ToString(), Guid.NewGuid().ToString(), Guid.NewGuid().ToString(), "cajero", TipoConsumo.Timbrado));
            Assert.True(UsuarioServidor.ConsumirTimbres(guid, pac, Guid.NewGuid().ToString(), Guid.NewGuid().ToString(), Guid.NewGuid().ToString(), "cajero", TipoConsumo.Timbrado, 3));
            Assert.Equal(6, UsuarioServidor.ObtenerTimbresRestantesPorGuidUsuarioServidorIdPAC(guid, pac));

            // Sin saldo suficiente no se consume nada.
            Assert.False(UsuarioServidor.ConsumirTimbres(guid, pac, Guid.NewGuid().ToString(), Guid.NewGuid().ToString(), Guid.NewGuid().ToString(), "cajero", TipoConsumo.Timbrado, 7));
            Assert.Equal(6, UsuarioServidor.ObtenerTimbresRestantesPorGuidUsuarioServidor(guid));
            var saldo = Assert.Single(cuenta.ObtenerTimbresRestantes());
            Assert.Equal(pac, saldo.PAC);
            Assert.Equal(6, saldo.TimbresRestantes);

            var compraEliminada = new RegistroTimbre { UsuarioServidor = cuenta, PAC = pac, TimbresAdquiridos = 5, FechaAdquisicion = new DateTime(2024, 6, 2) };
            Assert.True(compraEliminada.Guardar() > 0);
            Assert.Equal(11, UsuarioServidor.ObtenerTimbresRestantesPorGuidUsuarioServidorIdPAC(guid, pac));
            Assert.True(compraEliminada.Eliminar());
            Assert.Equal(6, UsuarioServidor.ObtenerTimbresRestantesPorGuidUsuarioServidorIdPAC(guid, pac));

            var registro = Assert.Single(RegistroTimbre.ObtenerListaUltimos(10, cuenta.Id));
            Assert.Equal(10, registro.TimbresAdquiridos);
            Assert.Equal(new DateTime(2024, 6, 1), registro.FechaAdquisicion);
            Assert.Equal(1, RegistroTimbre.ObtenerConta(cuenta.Id));

            // Transferencia a otra cuenta: consume en la fuente y registra en el destino; sin saldo suficiente, -1.
            var destino = NuevaCuenta("Empresa Sucursal", "ESU010101AB1");
            Assert.True(destino.Guardar() > 0);
            Assert.True(UsuarioServidor.TransferirTimbres(cuenta.Id, destino.Id, pac, 2) > 0);
            Assert.Equal(4, UsuarioServidor.ObtenerTimbresRestantesPorGuidUsuarioServidorIdPAC(guid, pac));
            Assert.Equal(2, UsuarioServidor.ObtenerTimbresRestantesPorGuidUsuarioServidorIdPAC(destino.Guid.ToString(), pac));
            Assert.Equal(-1, UsuarioServidor.TransferirTimbres(cuenta.Id, destino.Id, pac, 5));
            Assert.Equal(4, UsuarioServidor.ObtenerTimbresRestantesPorGuidUsuarioServidorIdPAC(guid, pac));
        }
        private static LlaveLicenciaDesktop NuevaLlave(Guid llave, string propietario)
        {
            var tabla = new LlaveLicenciaDesktop();
            tabla.Llave.Valor = llave;
            tabla.Propietario.Valor = propietario;
            tabla.IdIdentificadorApp.Valor = (int)IdentificadorApp.SEFELPOSDesktop;
            tabla.IdEstatusLlaveLicenciaDesktop.Valor = (byte)EstatusLlaveLicenciaDesktop.Nuevo;
            tabla.EstablecerValorCampo("PCInfo", "");
            tabla.EstablecerValorCampo("HardwareHash", "");
            tabla.EstablecerValorCampo("FechaAlta", new DateTime(2024, 1, 1));
            tabla.EstablecerValorCampo("FechaVencimiento", new DateTime(9999, 1, 1));
            tabla.EstablecerValorCampo("PropiedadesJsonStr", "{}");
            return tabla;
        }

        [Fact]
        public void LlaveLicenciaDesktop_SeEncuentraComoLaBuscaElInstaladorYNoSeRepite()
        {
            var bdCfgSrv = new BDConfig(ConstantesDAO.CandenaConexionRENDALORServidor);
            var guidLlave = Guid.NewGuid();
            BDHelper.Insertar(bdCfgSrv, NuevaLlave(guidLlave, "Tienda Centro"));

            // Como ctrlBienvenida (PelraNor) al validar el guid de empresa: no es una empresa, se busca como llave de licencia.
            Assert.False(BDHelper.Existe<RalnoNex.DAO.Tablas.RENDALORServidor.UsuarioServidor>(bdCfgSrv, $" guid = '{guidLlave}' "));
            LlaveLicenciaDesktop llave = new LlaveLicenciaDesktop();
            var camposConsulta = new List<Campo>() {
                new Campo<int>(nameof(llave.IdIdentificadorApp)),
                new Campo<Guid>(nameof(llave.Llave)),
                new Campo<byte>(nameof(llave.IdEstatusLlaveLicenciaDesktop)),
                new Campo<string>(nameof(llave.Propietario))
            };
            var consulta = $@"
                        select top 1 Llave,IdIdentificadorApp,IdEstatusLlaveLicenciaDesktop,Propietario from LlaveLicenciaDesktop 
                        where Llave = '{guidLlave}'
                    ";
            var encontrada = Assert.Single(BDHelper.Consultar(bdCfgSrv, llave, consulta, camposConsulta));
            Assert.Equal(guidLlave, encontrada.ObtenerValorCampo<Guid>(nameof(llave.Llave)));
            Assert.Equal(IdentificadorApp.SEFELPOSDesktop, (IdentificadorApp)encontrada.ObtenerValorCampo<int>(nameof(llave.IdIdentificadorApp)));
            Assert.Equal(EstatusLlaveLicenciaDesktop.Nuevo, (EstatusLlaveLicenciaDesktop)encontrada.ObtenerValorCampo<byte>(nameof(llave.IdEstatusLlaveLicenciaDesktop)));
            Assert.Equal("Tienda Centro", encontrada.ObtenerValorCampo<string>(nameof(llave.Propietario)));

            Assert.Empty(BDHelper.Consultar(bdCfgSrv, llave, consulta.Replace(guidLlave.ToString(), Guid.NewGuid().ToString()), camposConsulta));
            // El índice único de la llave rechaza una segunda licencia con la misma llave.
            Assert.ThrowsAny<Exception>(() => BDHelper.Insertar(bdCfgSrv, NuevaLlave(guidLlave, "Otra tienda")));
        }
        [Fact]
        public void OrdenDePago_ConPartidasYPagador_SeGuardaLeeYCambiaEstatus()
        {
            var cuenta = NuevaCuenta("Empresa Orden", "EOR010101AB1");
            Assert.True(cuenta.Guardar() > 0);
            // La orden es de la cuenta con la que se trabaja (ObjetoBase.Guardar toma el usuario servidor de la sesión).
            SesionManager.Usuario = new Usuario { IdUsuarioServidor = cuenta.Id };
            var orden = new UsuarioServidorOrden
            {
                Descripcion = "Paquete de 100 timbres",
                DescripcionDetalle = "",
                Fecha = new DateTime(2024, 6, 5, 9, 0, 0),
                FechaPagado = new DateTime(1753, 1, 1),
                FechaCancelado = new DateTime(1753, 1, 1),
                MPPreferenceId = "pref-" + Guid.NewGuid().ToString("N"),
                Subtotal = 100m,
                Impuestos = 16m,
                EstatusUsuarioServidorOrden = EstatusUsuarioServidorOrden.Pendiente,
                Items = new List<UsuarioServidorOrdenItem>
                {
                    new UsuarioServidorOrdenItem
                    {
                        MPId = "TIMBRES100", MPTitle = "100 timbres", MPDescription = "Timbres", MPCurrencyId = "MXN", MPQuantity = 1m, MPUnitPrice = 116m,
                        PrecioUnitario = 100m, ClaveProdServ = "81112100", ClaveUnidadSAT = "E48",
                        ImpuestoTasas = new List<UsuarioServidorOrdenItemTasaImpuesto> { new UsuarioServidorOrdenItemTasaImpuesto { TipoImpuesto = TipoImpuesto.IVA, Tasa = 0.16m } },
                    },
                },
                Payer = new UsuarioServidorPayer { MPPayerId = "PAY-1", MPPayerEmail = "comprador@example.com", MPPayerFirstName = "Ana", MPPayerLastName = "López", MPPayerType = "customer", MPPayerPhoneNumber = "" },
            };

            Assert.True(orden.Guardar() > 0);

            var leida = Assert.Single(UsuarioServidorOrden.ObtenerLista(cuenta.Id));
            Assert.Equal(orden.Id, leida.Id);
            Assert.Equal("Paquete de 100 timbres", leida.Descripcion);
            Assert.Equal(116m, leida.Subtotal + leida.Impuestos);
            Assert.Equal(EstatusUsuarioServidorOrden.Pendiente, leida.EstatusUsuarioServidorOrden);
            Assert.Equal(orden.Id, UsuarioServidorOrden.BuscarPorPreferenceId(orden.MPPreferenceId).Id);
            var partida = Assert.Single(UsuarioServidorOrdenItem.ObtenerListaPorIdOrden(orden.Id, true));
            Assert.Equal("TIMBRES100", partida.MPId);
            Assert.Equal(1m, partida.MPQuantity);
            var tasa = Assert.Single(partida.ImpuestoTasas);
            Assert.Equal(TipoImpuesto.IVA, tasa.TipoImpuesto);
            Assert.Equal(0.16m, tasa.Tasa);

            Assert.True(UsuarioServidorOrden.ActualizarEstatusOrden(orden.Id, EstatusUsuarioServidorOrden.Pagado));
            Assert.Equal(EstatusUsuarioServidorOrden.Pagado, UsuarioServidorOrden.ObtenerFechaActualizacionEstatusOrden(orden.Id).Item2);
        }
        private static void PublicarNotaAviso(string titulo, TipoNotaAviso tipo, Estatus estatus, short orden, params Plugin[] plugins) =>
            PublicarNotaAviso(titulo, tipo, estatus, orden, "https://example.com/" + orden, plugins);

        private static void PublicarNotaAviso(string titulo, TipoNotaAviso tipo, Estatus estatus, short orden, string url, params Plugin[] plugins)
        {
            var nota = new RalnoNex.DAO.Tablas.RENDALORServidor.NotaAviso();
            nota.EstablecerValorCampo("Guid", Guid.NewGuid());
            nota.EstablecerValorCampo("Titulo", titulo);
            nota.EstablecerValorCampo("Descripcion", "Descripción de " + titulo);
            nota.EstablecerValorCampo("Url", url);
            nota.EstablecerValorCampo("IdTipoNotaAviso", (short)tipo);
            nota.EstablecerValorCampo("FechaAlta", new DateTime(2024, 6, 1));
            nota.EstablecerValorCampo("IdEstatus", (byte)estatus);
            nota.EstablecerValorCampo("FechaActualizacion", new DateTime(2024, 6, 1));
            nota.EstablecerValorCampo("PropiedadesJson", Newtonsoft.Json.JsonConvert.SerializeObject(new RalnoNex.Clases.POCOS.PropiedadesJsonNotaAviso { IdPluginAplica = plugins.Select(p => (int)p).ToList(), Ancho = 400, Alto = 300 }));
            nota.EstablecerValorCampo("Orden", orden);
            nota.EstablecerValorCampo("Html", "");
            BDHelper.Insertar(new BDConfig(ConstantesDAO.CandenaConexionRENDALORServidor), nota);
        }

        [Fact]
        public void NotasAviso_SeObtienenPorPluginYPorTipo()
        {
            PublicarNotaAviso("Tienda en línea", TipoNotaAviso.RENDALORStoreWeb, Estatus.Activo, 2, Plugin.SEFELPOS, Plugin.SEFELREST);
            PublicarNotaAviso("Menú digital", TipoNotaAviso.MenuDigital, Estatus.Activo, 1, Plugin.SEFELPOS);
            PublicarNotaAviso("Retirada", TipoNotaAviso.Chatbot, Estatus.Inactivo, 3, Plugin.SEFELPOS);

            var notas = NotaAviso.ObtenerLista(Plugin.SEFELPOS, true);
            Assert.Equal(new[] { "Menú digital", "Tienda en línea" }, notas.Select(n => n.Titulo));
            Assert.Equal(TipoNotaAviso.MenuDigital, notas[0].TipoNotaAviso);
            Assert.Equal(new[] { (int)Plugin.SEFELPOS }, notas[0].PropiedadesJson.IdPluginAplica);
            Assert.Equal(new[] { "Tienda en línea" }, NotaAviso.ObtenerLista(Plugin.SEFELREST, true).Select(n => n.Titulo));
            Assert.Equal(3, NotaAviso.ObtenerLista(Plugin.SEFELPOS, false).Count);
            Assert.Equal("Tienda en línea", RalnoNex.DAO.BDManager.SEFELServidor.NotaAviso.BuscarPorTipoNotaAviso(TipoNotaAviso.RENDALORStoreWeb).Titulo);
        }

        [Fact]
        public void NotasAviso_ElTimerLlenaLaUrlConLaConfiguracionCifradaDelUsuarioServidor()
        {
            var cuenta = NuevaCuenta("Empresa Avisos", "EAV010101AB1");
            Assert.True(cuenta.Guardar() > 0);
            PublicarNotaAviso("Compras", TipoNotaAviso.MenuDigital, Estatus.Activo, 1, "https://example.com/compras?usr={GuidUsuarioServidor}&cfg={configUsrSrvSucursal}", Plugin.GESTIONCOMPRAS);
            var avisos = new System.Threading.Tasks.TaskCompletionSource<List<NotaAviso>>();

            // El timer hace su primera vuelta a los 35 s.
            NotaAvisoManager.InicializarTimerNotaAvisos(cuenta.Id, Plugin.GESTIONCOMPRAS, false, 30, lista => avisos.TrySetResult(lista));
            Assert.True(avisos.Task.Wait(TimeSpan.FromSeconds(90)), "el timer de avisos no entregó la lista");

            string url = Assert.Single(avisos.Task.Result).Url;
            Assert.StartsWith($"https://example.com/compras?usr={cuenta.Guid}&cfg=", url);
            var config = UtileriasCore.DesSerializarJson<List<RalnoNex.Clases.POCOS.VariableApp>>(EncriptadorWeb.Decrypt(url.Substring(url.IndexOf("&cfg=") + 5)));
            Assert.Equal(new[] { (TipoVariableApp.IdUsuarioServidor, cuenta.Id.ToString()), (TipoVariableApp.IdSucursal, "0") }, config.Select(v => (v.TipoVariable, v.Valor)));
        }

        [Fact]
        public void Eventos_SeGuardanListanPorRangoYSeMarcanAtendidos()
        {
            var guidEmpresa = Guid.NewGuid();
            var unico = new Evento
            {
                GuidUsuarioServidor = guidEmpresa, Titulo = "Renovar dominio", Descripcion = "Anualidad del dominio",
                FechaInicio = new DateTime(2024, 6, 10), FechaFinal = new DateTime(2024, 6, 10),
                TipoEvento = TipoEvento.Interno, TipoRecurrencia = TipoRecurrencia.Ninguno,
            };
            var semanal = new Evento
            {
                GuidUsuarioServidor = guidEmpresa, Titulo = "Corte semanal", Descripcion = "",
                FechaInicio = new DateTime(2024, 6, 3), FechaFinal = new DateTime(2024, 12, 31),
                TipoEvento = TipoEvento.Interno, TipoRecurrencia = TipoRecurrencia.Semanal,
            };
            Assert.True(EventoManager.Guardar(unico) > 0);
            Assert.True(EventoManager.Guardar(semanal) > 0);

            var junio = EventoManager.ObtenerEventos(guidEmpresa, TipoEvento.Interno, new DateTime(2024, 6, 1), new DateTime(2024, 6, 30));
            Assert.Equal(new DateTime(2024, 6, 10), Assert.Single(junio, e => e.Titulo == "Renovar dominio").Fecha);
            Assert.Equal(new[] { 3, 10, 17, 24 }, junio.Where(e => e.Titulo == "Corte semanal").Select(e => e.Fecha.Day).OrderBy(d => d));

            var corte17 = junio.Single(e => e.Titulo == "Corte semanal" && e.Fecha.Day == 17);
            Assert.True(EventoManager.MarcarAtendido(corte17, false));
            Assert.True(EventoManager.MarcarAtendido(unico, true));

            var pendientes = EventoManager.ObtenerEventos(guidEmpresa, TipoEvento.Interno, new DateTime(2024, 6, 1), new DateTime(2024, 6, 30), incluirAtendidos: false);
            Assert.DoesNotContain(pendientes, e => e.Titulo == "Renovar dominio");
            Assert.Equal(new[] { 3, 10, 24 }, pendientes.Where(e => e.Titulo == "Corte semanal").Select(e => e.Fecha.Day).OrderBy(d => d));

            // Una ocurrencia mensual atendida lo está solo en su mes de ese año.
            var mensual = new Evento
            {
                GuidUsuarioServidor = guidEmpresa, Titulo = "Pago de renta", Descripcion = "",
                FechaInicio = new DateTime(2024, 6, 5), FechaFinal = new DateTime(2025, 12, 31),
                TipoEvento = TipoEvento.Interno, TipoRecurrencia = TipoRecurrencia.Mensual,
            };
            Assert.True(EventoManager.Guardar(mensual) > 0);
            var renta = EventoManager.ObtenerEventos(guidEmpresa, TipoEvento.Interno, new DateTime(2024, 6, 1), new DateTime(2024, 6, 30)).Single(e => e.Titulo == "Pago de renta");
            Assert.True(EventoManager.MarcarAtendido(renta, false));
            Assert.DoesNotContain(EventoManager.ObtenerEventos(guidEmpresa, TipoEvento.Interno, new DateTime(2024, 6, 1), new DateTime(2024, 6, 30), incluirAtendidos: false), e => e.Titulo == "Pago de renta");
            Assert.Equal(new DateTime(2025, 6, 5), EventoManager.ObtenerEventos(guidEmpresa, TipoEvento.Interno, new DateTime(2025, 6, 1), new DateTime(2025, 6, 30), incluirAtendidos: false)
                .Single(e => e.Titulo == "Pago de renta").Fecha);

            // Un recordatorio anual no pasa de su fecha final.
            var anual = new Evento
            {
                GuidUsuarioServidor = guidEmpresa, Titulo = "Declaración anual", Descripcion = "",
                FechaInicio = new DateTime(2024, 3, 15), FechaFinal = new DateTime(2025, 12, 31),
                TipoEvento = TipoEvento.Interno, TipoRecurrencia = TipoRecurrencia.Anual,
            };
            Assert.True(EventoManager.Guardar(anual) > 0);
            Assert.Equal(new[] { 2024, 2025 }, EventoManager.ObtenerEventos(guidEmpresa, TipoEvento.Interno, new DateTime(2024, 1, 1), new DateTime(2027, 12, 31))
                .Where(e => e.Titulo == "Declaración anual").Select(e => e.Fecha.Year).OrderBy(a => a));
        }
        [Fact]
        public void RegistrosInexistentes_SeRespondenComoEsperaElCodigo()
        {
            Assert.Null(UsuarioServidor.BuscarPorGuid(Guid.NewGuid()));
            Assert.Equal(0, UsuarioServidor.ObtenerTimbresRestantesPorGuidUsuarioServidorIdPAC(Guid.NewGuid().ToString(), PAC.PACFk10852));
            Assert.False(UsuarioServidor.ConsumirTimbre(Guid.NewGuid().ToString(), PAC.PACFk10852, Guid.NewGuid().ToString(), "", Guid.NewGuid().ToString(), "cajero", TipoConsumo.Timbrado));

            // Guardar solo actualiza parámetros que ya existen: el de una cuenta sin configuración se rechaza.
            var error = Assert.Throws<Exception>(() => RalnoNex.DAO.BDManager.SEFELServidor.Configuracion.Guardar(987654, new List<Tuple<ParamConfiguracion, string, string>>
            {
                new Tuple<ParamConfiguracion, string, string>(ParamConfiguracion.EmailCorreo, "x@example.com", null),
            }));
            Assert.Contains("no encontrado", error.Message);
            Assert.Empty(Configuracion.ObtenerLista(987654));
        }
    }
}
