-- Access tables that CommonData maps: schema ico, listAgent in dbo.
CREATE SCHEMA ico
GO
CREATE TABLE ico.listApplication (
    appId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    appName nvarchar(100) NOT NULL
)
GO
CREATE TABLE ico.listAccessKey (
    akId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    akApplicationId int NOT NULL,
    akName nvarchar(200) NOT NULL,
    akDescription nvarchar(500) NULL
)
GO
CREATE TABLE ico.listUserRole (
    urId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    urName nvarchar(200) NOT NULL,
    urIsUser bit NOT NULL,
    urApplicationId int NOT NULL
)
GO
CREATE TABLE ico.mapAccessRole (
    arAccessKeyId int NOT NULL,
    arUserRoleId int NOT NULL,
    arRight nvarchar(1) NOT NULL,
    PRIMARY KEY (arAccessKeyId, arUserRoleId)
)
GO
CREATE TABLE ico.listDatabases (
    dbId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    dbAppId int NOT NULL,
    dbName nvarchar(100) NOT NULL,
    dbDescription nvarchar(500) NULL,
    dbConnectionStringDRG nvarchar(500) NULL,
    dbConnectionStringTorleTix nvarchar(500) NULL,
    dbProperties nvarchar(max) NULL,
    dbScripts nvarchar(max) NULL,
    dbActive bit NOT NULL
)
GO
CREATE TABLE ico.mapDatabasesSpecialanalysis (
    dsDbid int NOT NULL,
    dsAccessKeyId int NOT NULL,
    PRIMARY KEY (dsDbid, dsAccessKeyId)
)
GO
CREATE TABLE ico.SpecialAnalysis (
    saAccessKeyId int NOT NULL PRIMARY KEY,
    saSequence int NOT NULL,
    saDomain nvarchar(10) NOT NULL,
    saDatabases nvarchar(500) NULL,
    saRemunerationDomain nvarchar(10) NOT NULL,
    saScript nvarchar(max) NOT NULL,
    saIsExportable bit NOT NULL,
    saIsActive bit NOT NULL,
    saAgentId int NOT NULL
)
GO
CREATE TABLE ico.accessKeyHistory (
    akhId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    akhAccessKeyId int NOT NULL,
    akhDate datetime NOT NULL,
    akhUser nvarchar(100) NULL,
    akhComment nvarchar(max) NULL
)
GO
CREATE TABLE dbo.listAgent (
    agId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    agLoginName nvarchar(100) NULL,
    agFirstName nvarchar(100) NULL,
    agLastName nvarchar(100) NULL,
    agInitials nvarchar(10) NULL,
    agEMail nvarchar(200) NULL,
    agPhone smallint NOT NULL,
    agActive bit NOT NULL,
    agDomainId nvarchar(10) NULL
)
GO
