-- Esquema [App] de la base de datos RENDALORServidor: catálogo de apps, versiones, cambios,
-- comandos de compilación y archivos publicados por versión. Lo usan BDHelperSAC (PelraNor) y
-- BDHelperSACCore / PelraNorHelper (RalnoNex). Se ejecuta una vez, por lotes separados con GO.
-- Los Id* de estatus y tipo son los números de los enums de PelraNor.Enums (byte) y de
-- RalnoNex.Enums.IdentificadorApp (int).

CREATE SCHEMA [App]
GO

CREATE TABLE [App].[Info] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Nombre] NVARCHAR(256) NOT NULL,
    [IdIdentificadorApp] INT NOT NULL,
    [Descripcion] NVARCHAR(MAX) NULL,
    [DescripcionCorta] NVARCHAR(512) NULL,
    [BucketS3] NVARCHAR(256) NULL,
    [IdEstatus] TINYINT NOT NULL,
    [PropiedadesJsonStr] NVARCHAR(MAX) NULL
)
GO

CREATE TABLE [App].[Version] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IdApp] INT NOT NULL,
    [Nombre] NVARCHAR(256) NOT NULL,
    [Codigo] INT NOT NULL,
    [Descripcion] NVARCHAR(MAX) NULL,
    [Fecha] DATETIME NOT NULL,
    [IdEstatusVersion] TINYINT NOT NULL,
    [PropiedadesJsonStr] NVARCHAR(MAX) NULL
)
GO

CREATE TABLE [App].[VersionCambio] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IdVersion] INT NOT NULL,
    [Descripcion] NVARCHAR(MAX) NULL,
    [IdTipoCambio] TINYINT NOT NULL
)
GO

CREATE TABLE [App].[ComandoCompilacion] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IdApp] INT NOT NULL,
    [Nombre] NVARCHAR(256) NOT NULL,
    [Comando] NVARCHAR(MAX) NULL,
    [Orden] TINYINT NOT NULL
)
GO

CREATE TABLE [App].[Archivo] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IdApp] INT NOT NULL,
    [Nombre] NVARCHAR(512) NOT NULL,
    [Carpeta] NVARCHAR(1024) NOT NULL,
    [IdEstatusArchivo] TINYINT NOT NULL,
    [PropiedadesJsonStr] NVARCHAR(MAX) NULL
)
GO

CREATE TABLE [App].[ArchivoVersion] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Guid] UNIQUEIDENTIFIER NOT NULL,
    [IdAppArchivo] INT NOT NULL,
    [IdAppVersion] INT NOT NULL,
    [TamanoEnBytes] BIGINT NOT NULL,
    [FechaModificacion] DATETIME NOT NULL,
    [Url] NVARCHAR(1024) NULL,
    [IdEstatusArchivo] TINYINT NOT NULL,
    [PropiedadesJsonStr] NVARCHAR(MAX) NULL,
    [HashMD5] NVARCHAR(64) NULL
)
GO
