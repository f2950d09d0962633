-- Base de datos del cliente (RENDALOR/SEFEL): las tablas que el código usa y que ni las clases de
-- DAO/Tablas (Tabla.ObtenerCreateTable) ni las migraciones de ScriptServidorManager
-- (ChecarCambiosBDInicioRENDALOR, ChecarIntegridadBDSEFEL) crean. Se ejecuta después de crear las
-- tablas de DAO/Tablas/SEFEL y DAO/Tablas/RENDALOR, por lotes separados con GO
-- (ScriptServidorManager.ExecuteSqlScript).

-- Relación emisor-credencial PAC: BDManager.SEFEL.Emisor.GuardarCredenciales,
-- SEFEL.EmisorCredencial.Guardar, CompilacionConsultas.SEFEL.Emisor/EmisorCredencial.
IF NOT EXISTS (SELECT 0 FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'EmisorCredenciales')
CREATE TABLE [dbo].[EmisorCredenciales](
	[Id] [int] IDENTITY(1,1) NOT NULL,
	[IdEmisor] [int] NOT NULL,
	[IdCredencial] [int] NOT NULL,
	[IdUsuarioServidor] [int] NOT NULL,
 CONSTRAINT [PK_EmisorCredenciales] PRIMARY KEY CLUSTERED ([Id] ASC)
)
GO

-- Relación impuesto-retención: SEFEL.Impuesto.GuardarRetenciones,
-- CompilacionConsultas.SEFEL.Comprobante (POCOS.Impuesto_ImpuestoRetencione).
IF NOT EXISTS (SELECT 0 FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'Impuesto_ImpuestoRetencione')
CREATE TABLE [dbo].[Impuesto_ImpuestoRetencione](
	[Id] [int] IDENTITY(1,1) NOT NULL,
	[IdImpuesto] [int] NOT NULL,
	[IdImpuestoRetencion] [int] NOT NULL,
	[IdUsuarioServidor] [int] NOT NULL,
 CONSTRAINT [PK_Impuesto_ImpuestoRetencione] PRIMARY KEY CLUSTERED ([Id] ASC)
)
GO
