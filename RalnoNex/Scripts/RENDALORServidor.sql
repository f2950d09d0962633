-- Base de datos del servidor (RENDALORServidor): lo que el código usa y que las clases de
-- DAO/Tablas/SEFELServidor y DAO/Tablas/RENDALORServidor (Tabla.ObtenerCreateTable) no crean:
-- el registro de timbres adquiridos y los cuatro procedimientos de timbres que llama la DAO.
-- Se ejecuta después de crear esas tablas, por lotes separados con GO
-- (ScriptServidorManager.ExecuteSqlScript).
--
-- Saldo: UsuarioServidorTimbre tiene una fila por usuario y PAC con sus TimbresRestantes.
-- Cada consumo deja una fila en UsuarioServidorTimbreConsumo y cada compra (o transferencia
-- recibida) una en UsuarioServidorTimbreRegistro.

-- Timbres adquiridos: SEFELServidor.RegistroTimbre (ObtenerListaUltimos, ObtenerIdPorIdOrden,
-- ObtenerConta, Guardar), SEFELServidor.UsuarioServidor.Eliminar.
IF NOT EXISTS (SELECT 0 FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'UsuarioServidorTimbreRegistro')
CREATE TABLE [dbo].[UsuarioServidorTimbreRegistro](
	[Id] [int] IDENTITY(1,1) NOT NULL,
	[Guid] [uniqueidentifier] NOT NULL,
	[IdUsuario] [int] NOT NULL,
	[IdPAC] [tinyint] NOT NULL,
	[TimbresAdquiridos] [int] NOT NULL,
	[FechaAdquisicion] [datetime] NOT NULL,
	[IdTipoPago] [tinyint] NOT NULL,
	[Referencia] [nvarchar](255) NOT NULL,
	[Subtotal] [decimal](18, 4) NOT NULL,
	[Impuestos] [decimal](18, 4) NOT NULL,
	[UsuarioServidorOrdenId] [int] NULL,
	[IdEstatus] [tinyint] NOT NULL,
	[FechaActualizacion] [datetime] NOT NULL,
	[Eliminado] [bit] NOT NULL,
 CONSTRAINT [PK_UsuarioServidorTimbreRegistro] PRIMARY KEY CLUSTERED ([Id] ASC)
)
GO

-- Consume @Cantidad timbres del PAC del usuario (por su Guid) si le alcanzan y deja el consumo
-- en UsuarioServidorTimbreConsumo. @resultado (y el valor de retorno): el Id del consumo, o 0
-- si no hay saldo suficiente o el usuario no existe. SEFELServidor.UsuarioServidor.ConsumirTimbres
-- lee @resultado; QuerysServidor.TransferirTimbres lee el valor de retorno.
CREATE PROCEDURE [dbo].[ConsumirTimbres]
	@GuidUsuario varchar(38),
	@IdPAc int,
	@GuidUsuarioSEFEL varchar(38),
	@NombreUsuarioSEFEL varchar(255),
	@GuidComprobante varchar(38),
	@FolioFiscal varchar(40),
	@Fecha datetime,
	@IdTipoConsumo tinyint,
	@Cantidad int,
	@resultado int = 0 OUTPUT
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @idUsuario int
	DECLARE @restantes int

	SET @resultado = 0
	SELECT @idUsuario = Id FROM [dbo].[UsuarioServidor] WHERE [Guid] = @GuidUsuario
	SELECT @restantes = TimbresRestantes FROM [dbo].[UsuarioServidorTimbre] WHERE IdUsuario = @idUsuario AND IdPAC = @IdPAc

	IF (@idUsuario IS NOT NULL AND @Cantidad > 0 AND ISNULL(@restantes, 0) >= @Cantidad)
	BEGIN
		UPDATE [dbo].[UsuarioServidorTimbre]
		SET TimbresRestantes = TimbresRestantes - @Cantidad, FechaActualizacion = @Fecha
		WHERE IdUsuario = @idUsuario AND IdPAC = @IdPAc

		INSERT INTO [dbo].[UsuarioServidorTimbreConsumo]
			([Guid], [IdUsuario], [IdPAC], [GuidUsuarioSEFEL], [NombreUsuarioSEFEL], [GuidComprobante], [FolioFiscal],
			 [Cantidad], [FechaActualizacion], [IdEstatus], [Eliminado], [IdTipoConsumo])
		VALUES
			(NEWID(), @idUsuario, @IdPAc, @GuidUsuarioSEFEL, @NombreUsuarioSEFEL, @GuidComprobante, @FolioFiscal,
			 @Cantidad, @Fecha, 1, 0, @IdTipoConsumo)

		SET @resultado = SCOPE_IDENTITY()
	END

	RETURN @resultado
END
GO

-- Un timbre: SEFELServidor.UsuarioServidor.ConsumirTimbre.
CREATE PROCEDURE [dbo].[ConsumirTimbre]
	@GuidUsuario varchar(38),
	@IdPAc int,
	@GuidUsuarioSEFEL varchar(38),
	@NombreUsuarioSEFEL varchar(255),
	@GuidComprobante varchar(38),
	@FolioFiscal varchar(40),
	@Fecha datetime,
	@IdTipoConsumo tinyint,
	@resultado int = 0 OUTPUT
AS
BEGIN
	SET NOCOUNT ON
	EXECUTE [dbo].[ConsumirTimbres] @GuidUsuario, @IdPAc, @GuidUsuarioSEFEL, @NombreUsuarioSEFEL, @GuidComprobante,
		@FolioFiscal, @Fecha, @IdTipoConsumo, 1, @resultado OUTPUT
	RETURN @resultado
END
GO

-- Registra @TimbresAdquiridos timbres del PAC para el usuario (por su Guid) y los abona a su saldo.
-- Regresa el Id del registro, o 0 si el usuario no existe o la cantidad no es positiva.
-- SEFELServidor.RegistroTimbre.Guardar y QuerysServidor.TransferirTimbres.
CREATE PROCEDURE [dbo].[RegistrarTimbres]
	@GuidUsuario varchar(38),
	@IdPAc int,
	@Fecha datetime,
	@TimbresAdquiridos int
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @idUsuario int
	DECLARE @idRegistro int = 0

	SELECT @idUsuario = Id FROM [dbo].[UsuarioServidor] WHERE [Guid] = @GuidUsuario

	IF (@idUsuario IS NOT NULL AND @TimbresAdquiridos > 0)
	BEGIN
		INSERT INTO [dbo].[UsuarioServidorTimbreRegistro]
			([Guid], [IdUsuario], [IdPAC], [TimbresAdquiridos], [FechaAdquisicion], [IdTipoPago], [Referencia],
			 [Subtotal], [Impuestos], [UsuarioServidorOrdenId], [IdEstatus], [FechaActualizacion], [Eliminado])
		VALUES
			(NEWID(), @idUsuario, @IdPAc, @TimbresAdquiridos, @Fecha, 0, '', 0, 0, NULL, 1, @Fecha, 0)

		SET @idRegistro = SCOPE_IDENTITY()

		IF EXISTS (SELECT 0 FROM [dbo].[UsuarioServidorTimbre] WHERE IdUsuario = @idUsuario AND IdPAC = @IdPAc)
		BEGIN
			UPDATE [dbo].[UsuarioServidorTimbre]
			SET TimbresRestantes = TimbresRestantes + @TimbresAdquiridos, FechaActualizacion = @Fecha
			WHERE IdUsuario = @idUsuario AND IdPAC = @IdPAc
		END
		ELSE
		BEGIN
			INSERT INTO [dbo].[UsuarioServidorTimbre] ([Guid], [IdUsuario], [IdPAC], [TimbresRestantes], [IdEstatus], [FechaActualizacion], [Eliminado])
			VALUES (NEWID(), @idUsuario, @IdPAc, @TimbresAdquiridos, 1, @Fecha, 0)
		END
	END

	RETURN @idRegistro
END
GO

-- Marca eliminado un registro de timbres y le quita a su usuario los timbres que abonó.
-- @GuidUsuario es quien elimina (la sesión). Regresa el Id del registro, o 0 si no existe o ya
-- estaba eliminado. SEFELServidor.RegistroTimbre.Eliminar.
CREATE PROCEDURE [dbo].[EliminarRegistroTimbres]
	@idRegistroTimbre int,
	@GuidUsuario varchar(38),
	@Fecha datetime
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @idUsuario int
	DECLARE @idPAC int
	DECLARE @timbres int

	SELECT @idUsuario = IdUsuario, @idPAC = IdPAC, @timbres = TimbresAdquiridos
	FROM [dbo].[UsuarioServidorTimbreRegistro] WHERE Id = @idRegistroTimbre AND Eliminado = 0

	IF (@idUsuario IS NULL)
		RETURN 0

	UPDATE [dbo].[UsuarioServidorTimbreRegistro]
	SET Eliminado = 1, FechaActualizacion = @Fecha
	WHERE Id = @idRegistroTimbre

	UPDATE [dbo].[UsuarioServidorTimbre]
	SET TimbresRestantes = TimbresRestantes - @timbres, FechaActualizacion = @Fecha
	WHERE IdUsuario = @idUsuario AND IdPAC = @idPAC

	RETURN @idRegistroTimbre
END
GO
