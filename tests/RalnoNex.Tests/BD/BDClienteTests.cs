using System;
using System.Data.SqlClient;
using System.Linq;
using RalnoNex.Clases;
using RalnoNex.Clases.Sistema;
using RalnoNex.DAO;
using RalnoNex.Enums;
using RalnoNex.SAT.v33;
using Xunit;

namespace RalnoNex.Tests.BD
{
    /// <summary>
    /// Trabajos de la BD del cliente contra el sustituto de SQL Server.
    /// </summary>
    [Collection(ColeccionBD.Nombre)]
    public class BDClienteTests
    {
        private const int IdUsuarioServidor = SqlServerFixture.IdUsuarioServidor;

        public BDClienteTests(SqlServerFixture bd)
        {
            bd.EstablecerSesionApp();
        }

        private static Ubicacion NuevaUbicacion(string calle) => new Ubicacion(true)
        {
            Calle = calle,
            NoExterior = "12",
            Colonia = "Centro",
            Municipio = "Aguascalientes",
            Estado = "AGU",
            Pais = "MEX",
            CodigoPostal = "20000",
        };

        [Fact]
        public void Usuario_GuardarYEntrarConNombreYContrasenia()
        {
            var usuario = new Usuario("cajero1", "Secreta1", "Cajero Uno", TipoUsuario.Administrador);
            Assert.True(usuario.Guardar() > 0);

            var entrado = Usuario.BuscarPorNombreYContraseniaUsrServidor(IdUsuarioServidor, "CAJERO1", "Secreta1");

            Assert.NotNull(entrado);
            Assert.Equal(usuario.Id, entrado.Id);
            Assert.Equal("Cajero Uno", entrado.NombreCompleto);
            Assert.Equal(TipoUsuario.Administrador, entrado.TipoUsuario);
            Assert.Null(Usuario.BuscarPorNombreYContraseniaUsrServidor(IdUsuarioServidor, "cajero1", "otra"));
        }

        [Fact]
        public void Emisor_ConDomicilioYCredencialPAC_SeGuardaYSeLee()
        {
            var emisor = new Emisor(c_RegimenFiscal.GeneralDeLeyPersonasMorales, NuevaUbicacion("Madero"))
            {
                RFC = "eku-9003173c9",
                Nombre = "ESCUELA KEMPER URGATE",
                Correo = "emisor@example.com",
                ContraseniaFIEL = "12345678a",
                ArchivoCER = new byte[] { 1, 2, 3 },
                ArchivoKEY = new byte[] { 4, 5 },
                Logo = new byte[] { 9 },
            };
            emisor.Credenciales.Add(new EmisorCredencial { PAC = PAC.PACFk10852, Usuario = "usuario@pac", Contrasenia = "clave" });

            Assert.True(emisor.Guardar() > 0);

            var leido = Emisor.Buscar(emisor.Id);
            Assert.Equal("EKU9003173C9", leido.RFC);
            Assert.Equal("ESCUELA KEMPER URGATE", leido.Nombre);
            Assert.Equal(c_RegimenFiscal.GeneralDeLeyPersonasMorales, leido.RegimenFiscal);
            Assert.Equal("Madero", leido.DomicilioFiscal.Calle);
            Assert.Equal("20000", leido.DomicilioFiscal.CodigoPostal);
            Assert.Equal(new byte[] { 1, 2, 3 }, leido.ArchivoCER);
            var credencial = Assert.Single(leido.Credenciales);
            Assert.Equal(PAC.PACFk10852, credencial.PAC);
            Assert.Equal("usuario@pac", credencial.Usuario);
            Assert.Equal(new byte[] { 9 }, Emisor.ObtenerLogo(emisor.Id));
            Assert.Equal(emisor.Id, Emisor.BuscarPorRFC(IdUsuarioServidor, "EKU9003173C9").Id);
            Assert.Equal(emisor.Id, Emisor.BuscarPorGuid(emisor.Guid).Id);

            // Una sucursal del emisor: al eliminarla su ubicación queda marcada como eliminada y el vínculo se borra.
            var sucursal = new EmisorUbicacion { Emisor = emisor, Ubicacion = NuevaUbicacion("Sucursal Norte") };
            Assert.True(sucursal.Guardar() > 0);
            Assert.True(sucursal.Eliminar());
            var bdCfg = RalnoNex.DAO.BDManager.ObtenerBDConfig();
            Assert.Equal(1, Convert.ToInt32(ScriptServidorManager.Consultar($"select Eliminado from Ubicacion where Id = {sucursal.Ubicacion.Id}", bdCfg).Rows[0][0]));
            Assert.Equal(0, ScriptServidorManager.Consultar($"select Id from EmisorUbicaciones where Id = {sucursal.Id}", bdCfg).Rows.Count);
        }
        [Fact]
        public void Receptor_ConCorreosYCredencialFTP_SeGuardaYSeLee()
        {
            var receptor = new Receptor
            {
                RFC = "xexx010101000",
                Nombre = "CLIENTE EXTRANJERO",
                Domicilio = NuevaUbicacion("Juárez"),
                Correos = new System.Collections.Generic.List<string> { "a@example.com", "", "b@example.com" },
            };
            receptor.CredencialesFTP.Add(new ReceptorCredencialFTP { Url = "ftp://127.0.0.1/cfdi", Usuario = "ftpusr", Contrasenia = "ftppwd", ModoPasivo = true });

            Assert.True(receptor.Guardar() > 0);

            var leido = Receptor.Buscar(receptor.Id);
            Assert.Equal("XEXX010101000", leido.RFC);
            Assert.Equal("Juárez", leido.Domicilio.Calle);
            Assert.Equal(new[] { "a@example.com", "b@example.com" }, leido.Correos.OrderBy(c => c));
            var credencial = Assert.Single(leido.CredencialesFTP);
            Assert.Equal("ftp://127.0.0.1/cfdi", credencial.Url);
            Assert.Equal("ftpusr", credencial.Usuario);
            Assert.True(credencial.ModoPasivo);
            Assert.Single(Receptor.ObtenerCredencialesFTPPorId(receptor.Id));
            Assert.Equal(receptor.Id, Receptor.ObtenerIdPorRFC("XEXX010101000"));
        }

        [Fact]
        public void Receptor_RFCDuplicado_SeRechaza()
        {
            var primero = new Receptor { RFC = "AAA010101AAA", Nombre = "PRIMERO", Domicilio = NuevaUbicacion("Uno") };
            Assert.True(primero.Guardar() > 0);

            var segundo = new Receptor { RFC = "aaa-010101-aaa", Nombre = "SEGUNDO", Domicilio = NuevaUbicacion("Dos") };
            var error = Assert.Throws<System.ComponentModel.DataAnnotations.ValidationException>(() => segundo.Guardar());
            Assert.Contains("duplicado", error.Message);
        }
        [Fact]
        public void Receptor_SincronizadoConOtroId_SeActualizaSinMarcarloDuplicado()
        {
            var local = new Receptor { RFC = "SIN010101AB1", Nombre = "CLIENTE LOCAL", Domicilio = NuevaUbicacion("Local") };
            Assert.True(local.Guardar() > 0);

            // El mismo receptor llega de la sincronización con su Guid y el id que tiene en el otro equipo.
            var sincronizado = new Receptor { Id = local.Id + 1000, Guid = local.Guid, RFC = "SIN010101AB1", Nombre = "CLIENTE SINCRONIZADO", Domicilio = NuevaUbicacion("Remoto") };
            Assert.Equal(local.Id, sincronizado.Guardar(true));
            Assert.Equal("CLIENTE SINCRONIZADO", Receptor.Buscar(local.Id).Nombre);
        }
        [Fact]
        public void Emisor_SinDomicilioFiscal_SeGuarda()
        {
            var emisor = new Emisor { RFC = "SDO010101AB1", Nombre = "EMISOR SIN DOMICILIO" };

            Assert.True(emisor.Guardar() > 0);
        }
        [Fact]
        public void TimbreFiscalDigital_GuardadoEnSincronizacion_SeInserta()
        {
            string uuid = Guid.NewGuid().ToString().ToUpper();
            var timbre = new TimbreFiscalDigitalObj
            {
                Version = "1.1", UUID = uuid, FechaTimbrado = new DateTime(2024, 5, 2, 9, 0, 0), RfcProvCertif = "SPR190613I52",
                SelloCFD = "selloCFD", NoCertificadoSAT = "30001000000500003456", SelloSAT = "selloSAT", PAC = PAC.PACFk10852,
            };

            Assert.True(timbre.Guardar(true) > 0);
            Assert.Equal(uuid, TimbreFiscalDigitalObj.Buscar(timbre.Id).UUID);
        }
        [Fact]
        public void Impuesto_GuardadoEnSincronizacion_SeInsertaYDespuesSeEncuentraPorGuid()
        {
            var impuesto = new Impuesto(new System.Collections.Generic.List<ImpuestoTraslado> { new ImpuestoTraslado(TipoImpuesto.IVA, 32m, 0.16m) }, null, c_Moneda.MXN);

            int id = impuesto.Guardar(true);

            Assert.True(id > 0);
            Assert.Equal(id, impuesto.Guardar(true));
        }
        [Fact]
        public void Comprobante_ConConceptosImpuestosYTimbre_SeGuardaLeePorIdYUUIDYCambiaEstatus()
        {
            string uuid = Guid.NewGuid().ToString().ToUpper();
            var emisor = new Emisor(c_RegimenFiscal.GeneralDeLeyPersonasMorales, NuevaUbicacion("Hidalgo")) { RFC = "EKU9003173C9", Nombre = "EMISOR FACTURA" };
            var comprobante = new ComprobanteObj(emisor)
            {
                Receptor = new Receptor { RFC = "XAXX010101000", Nombre = "PUBLICO EN GENERAL", Domicilio = NuevaUbicacion("Allende") },
                Serie = "F",
                Folio = "101",
                Subtotal = 200m,
                Total = 232m,
                XmlTimbrado = $"<cfdi:Comprobante Serie=\"F\" Folio=\"101\"><cfdi:Complemento><tfd:TimbreFiscalDigital Version=\"1.1\" UUID=\"{uuid}\" /></cfdi:Complemento></cfdi:Comprobante>",
            };
            var concepto = new Concepto(2m, "Pieza", "Tornillo de 1/4", 200m, 100m, "T-14") { ClaveProdServ = "31161500", ClaveUnidad = "H87" };
            concepto.TasasImpuesto.Add(new Tuple<TipoImpuesto, decimal, decimal>(TipoImpuesto.IVA, 0.16m, 0m));
            comprobante.Conceptos.Add(concepto);
            comprobante.Impuestos = new Impuesto(new System.Collections.Generic.List<ImpuestoTraslado> { new ImpuestoTraslado(TipoImpuesto.IVA, 32m, 0.16m) }, null, c_Moneda.MXN);
            comprobante.Complemento = new Complemento(comprobante)
            {
                Items = new System.Collections.Generic.List<object>
                {
                    new TimbreFiscalDigitalObj
                    {
                        Version = "1.1", UUID = uuid, FechaTimbrado = new DateTime(2024, 5, 1, 10, 20, 30), RfcProvCertif = "SPR190613I52",
                        SelloCFD = "selloCFD", NoCertificadoSAT = "30001000000500003456", SelloSAT = "selloSAT", PAC = PAC.PACFk10852,
                    },
                },
            };

            Assert.True(comprobante.Guardar(false) > 0);

            var leido = ComprobanteObj.Buscar(comprobante.Id);
            Assert.Equal("F", leido.Serie);
            Assert.Equal("101", leido.Folio);
            Assert.Equal(232m, leido.Total);
            Assert.Equal(emisor.Id, leido.Emisor.Id);
            Assert.Equal("XAXX010101000", leido.Receptor.RFC);
            Assert.Equal(TipoDocumento.Factura, leido.TipoDocumento);
            Assert.Equal(EstatusComprobante.Pendiente, leido.EstatusComprobante);
            var conceptoLeido = Assert.Single(leido.Conceptos);
            Assert.Equal("Tornillo de 1/4", conceptoLeido.Descripcion);
            Assert.Equal(2m, conceptoLeido.Cantidad);
            Assert.Equal(0.16m, Assert.Single(conceptoLeido.TasasImpuesto).Item2);
            var traslado = Assert.Single(leido.Impuestos.Traslados);
            Assert.Equal(TipoImpuesto.IVA, traslado.TipoImpuesto);
            Assert.Equal(32m, traslado.Importe);
            var timbre = Assert.IsType<TimbreFiscalDigitalObj>(Assert.Single(leido.Complemento.Items));
            Assert.Equal(uuid, timbre.UUID);
            Assert.Equal(new DateTime(2024, 5, 1, 10, 20, 30), timbre.FechaTimbrado);

            Assert.Equal(comprobante.XmlTimbrado, ComprobanteObj.ObtenerXMLTimbradoPorUUID(uuid));
            Assert.Equal(comprobante.XmlTimbrado, ComprobanteObj.ObtenerXMLTimbrado(comprobante.Guid));

            Assert.Equal(string.Empty, ComprobanteObj.ObtenerXMLTimbradoPorUUID(Guid.NewGuid().ToString()));
            Assert.Null(ComprobanteObj.Buscar(987654));

            Assert.True(ComprobanteObj.ActualizarEstatusComprobante(comprobante.Id, EstatusComprobante.Timbrado));
            Assert.Equal(EstatusComprobante.Timbrado, ComprobanteObj.Buscar(comprobante.Id).EstatusComprobante);
            Assert.Equal(comprobante.Id, ComprobanteObj.BuscarPorFolioSerie("101", "F", Estatus.Activo, IdUsuarioServidor).Id);
        }
        [Fact]
        public async System.Threading.Tasks.Task ComplementoPago_SeRegistraConComprobanteDePagoYDocumentoRelacionado()
        {
            var emisor = new Emisor(c_RegimenFiscal.GeneralDeLeyPersonasMorales, NuevaUbicacion("Morelos")) { RFC = "PAG010101AB1", Nombre = "EMISOR PAGOS" };
            Assert.True(emisor.Guardar() > 0);
            var receptor = new Receptor { RFC = "PAGR010101AB2", Nombre = "CLIENTE PAGOS", Domicilio = NuevaUbicacion("Obregón") };
            Assert.True(receptor.Guardar() > 0);
            var pagada = new ComprobanteObj(emisor) { Receptor = receptor, Serie = "F", Folio = "900", Total = 116m, MetodoDePago = c_MetodoPago.PPD };
            pagada.Conceptos.Add(new Concepto(1m, "Servicio", "Consultoría", 100m, 100m) { ClaveProdServ = "80111600", ClaveUnidad = "E48" });
            Assert.True(pagada.Guardar(false) > 0);

            string uuidPagada = Guid.NewGuid().ToString().ToUpper();
            var pago = new PagosPagoObj
            {
                FechaPago = new DateTime(2024, 6, 3, 12, 0, 0),
                FormaDePago = c_FormaPago.TransferenciaElectronica,
                Moneda = c_Moneda.MXN,
                TipoCambio = 1m,
                Monto = 116m,
                NumOperacion = "OP-1", RfcEmisorCtaOrd = "", NomBancoOrdExt = "", CtaOrdenante = "", RfcEmisorCtaBen = "", CtaBeneficiario = "", CadPago = "",
                DoctosRelacionados = new System.Collections.Generic.List<DoctoRelacionadoObj>
                {
                    new DoctoRelacionadoObj
                    {
                        IdDocumento = uuidPagada, Serie = "F", Folio = "900", Moneda = c_Moneda.MXN, MetodoDePago = c_MetodoPago.PPD, Total = 116m,
                        NumParcialidad = 1, ImporteSaldoAnt = 116m, ImportePagado = 116m, ImporteSaldoInsoluto = 0m,
                    },
                },
            };
            var complemento = new ComplementoPagoObj { Fecha = new DateTime(2024, 6, 3, 12, 5, 0), Serie = "P", Folio = "1" };
            complemento.Pagos.Add(pago);

            var comprobantePago = await ComprobanteManager.RegistrarComprobantePago(pagada, complemento);

            Assert.NotEqual(Guid.Empty, complemento.Guid);
            var leido = ComprobanteObj.Buscar(comprobantePago.Id);
            Assert.Equal(TipoDocumento.Pago, leido.TipoDocumento);
            Assert.Equal(c_TipoDeComprobante.P, leido.TipoDeComprobante);
            Assert.Equal("P", leido.Serie);
            Assert.Equal(emisor.Id, leido.Emisor.Id);
            Assert.Equal(receptor.Id, leido.Receptor.Id);

            var filas = ScriptServidorManager.Consultar($@"select cp.GuidComprobante, pp.Monto, pp.FormaDePago, d.IdDocumento, d.ImpPagado
                from ComplementoPago cp
                inner join PagosPago pp on pp.GuidComplementoPago = cp.Guid
                inner join PagosPagoDoctoRelacionado d on d.IdPagosPago = pp.Id
                where cp.Guid = '{complemento.Guid}'", BaseDeDatos.RENDALOR);
            var fila = Assert.Single(filas.Rows.Cast<System.Data.DataRow>());
            Assert.Equal(leido.Guid, Guid.Parse(fila["GuidComprobante"].ToString()));
            Assert.Equal(116m, Convert.ToDecimal(fila["Monto"]));
            Assert.Equal("03", fila["FormaDePago"]);
            Assert.Equal(uuidPagada, fila["IdDocumento"]);
        }
        [Fact]
        public void PagosPago_GuardadoDosVeces_NoDuplicaSusDocumentosRelacionados()
        {
            var pago = new PagosPagoObj
            {
                FechaPago = new DateTime(2024, 6, 4, 12, 0, 0),
                FormaDePago = c_FormaPago.TransferenciaElectronica,
                Moneda = c_Moneda.MXN,
                TipoCambio = 1m,
                Monto = 50m,
                NumOperacion = "OP-2", RfcEmisorCtaOrd = "", NomBancoOrdExt = "", CtaOrdenante = "", RfcEmisorCtaBen = "", CtaBeneficiario = "", CadPago = "",
                DoctosRelacionados = new System.Collections.Generic.List<DoctoRelacionadoObj>
                {
                    new DoctoRelacionadoObj
                    {
                        IdDocumento = Guid.NewGuid().ToString().ToUpper(), Serie = "F", Folio = "901", Moneda = c_Moneda.MXN, MetodoDePago = c_MetodoPago.PPD, Total = 50m,
                        NumParcialidad = 1, ImporteSaldoAnt = 50m, ImportePagado = 50m, ImporteSaldoInsoluto = 0m,
                    },
                },
            };

            Assert.True(pago.Guardar() > 0);
            Assert.Equal(pago.Id, pago.Guardar());

            Assert.Equal(1, ScriptServidorManager.Consultar($"select Id from PagosPagoDoctoRelacionado where IdPagosPago = {pago.Id}", BaseDeDatos.RENDALOR).Rows.Count);
        }
        [Fact]
        public void MigracionesDeInicio_DejanLaBDSinCambiosPendientes()
        {
            // El arranque del fixture ya corrió ChecarCambiosBDInicioRENDALOR (que termina con ChecarIntegridadBDSEFEL).
            Assert.Equal(0, ScriptServidorManager.ChecarIntegridadBDSEFEL());
            Assert.True(ScriptServidorManager.ExisteTabla("Cotizacion_Adjuntos", BaseDeDatos.RENDALOR));
            Assert.True(ScriptServidorManager.ExisteColumna("ComplementoPago", "Version", BaseDeDatos.RENDALOR));
        }

        [Fact]
        public void GeneradorScripts_TextoConApostrofo_ElInsertLoGuardaIgual()
        {
            string cadena = BDManager.ObtenerConexion(BaseDeDatos.RENDALOR);
            ScriptServidorManager.Ejecutar("create table NotaScript (Id int not null primary key, Texto varchar(50) null)", BaseDeDatos.RENDALOR);
            ScriptServidorManager.Ejecutar("insert into NotaScript (Id, Texto) values (1, 'O''Higgins')", BaseDeDatos.RENDALOR);

            string script = ScriptServidorManager.GeneradorScripts.GenerateScript(cadena, new System.Collections.Generic.List<Tuple<string, string, string>> { Tuple.Create("dbo.NotaScript", "select * from NotaScript", "") });
            ScriptServidorManager.Ejecutar("delete from NotaScript", BaseDeDatos.RENDALOR);
            ScriptServidorManager.ExecuteSqlScript(new SqlConnection(cadena), script);

            Assert.Equal("O'Higgins", ScriptServidorManager.Consultar("select Texto from NotaScript where Id = 1", BaseDeDatos.RENDALOR).Rows[0][0]);
        }
    }
}
