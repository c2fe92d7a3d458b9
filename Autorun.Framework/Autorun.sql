-- Autorun database: the tables and columns that the engine and the manager read and write.
CREATE TABLE sysConfig (
    cfgId int IDENTITY(1,1) PRIMARY KEY,
    cfgKey nvarchar(50) NOT NULL,
    cfgValue nvarchar(255) NULL
);
CREATE TABLE tblTask (
    tskId int IDENTITY(1,1) PRIMARY KEY,
    tskCaption nvarchar(255) NOT NULL,
    tskPath nvarchar(1024) NULL,
    tskAssembly nvarchar(255) NULL,
    tskClass nvarchar(255) NULL
);
CREATE TABLE tblConfig (
    fktskId int NOT NULL,
    cfgKey nvarchar(255) NOT NULL,
    cfgValue nvarchar(max) NULL,
    cfgDirty bit NOT NULL DEFAULT (0)
);
CREATE TABLE tblSchedule (
    schId int IDENTITY(1,1) PRIMARY KEY,
    fktskId int NOT NULL,
    schType tinyint NOT NULL,
    schStartDateTime datetime NOT NULL,
    schFinishDate datetime NULL,
    schFinishTime datetime NULL,
    schRepeatEvery bigint NULL,
    schRunOnWeekDays tinyint NOT NULL,
    schRunOnMonths smallint NOT NULL,
    schRunOnDays int NOT NULL,
    schRunOnDayOccurence tinyint NOT NULL
);
CREATE TABLE tblLog (
    logId int IDENTITY(1,1) PRIMARY KEY,
    fktskId int NULL,
    fkschId int NULL,
    logKey nvarchar(255) NULL,
    logDateTime datetime NOT NULL DEFAULT (GETDATE()),
    logSeverity tinyint NOT NULL,
    logMessage nvarchar(max) NULL,
    logData nvarchar(max) NULL
);
CREATE TABLE tblServer (
    svrId int IDENTITY(1,1) PRIMARY KEY,
    svrHost nvarchar(255) NOT NULL,
    svrPort int NOT NULL,
    svrChannel nvarchar(10) NOT NULL
);
INSERT INTO tblServer (svrHost, svrPort, svrChannel) VALUES ('localhost', 8085, 'TCP');
