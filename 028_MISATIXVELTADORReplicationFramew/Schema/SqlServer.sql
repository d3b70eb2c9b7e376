-- SQL Server and SQL Server Compact: intermediate storage of SqlIntermediateStorageProvider /
-- SqlCeIntermediateStorageProvider, and the destination status table (ScopeStatusTableName = ScopeStatus).
CREATE TABLE [ScopeSessions] ([ScopeId] INT NOT NULL, [FilterId] INT NOT NULL, [SessionXml] NTEXT, PRIMARY KEY ([ScopeId], [FilterId]));
CREATE TABLE [ScopeSessionsBatch] ([Id] INT IDENTITY(1,1) PRIMARY KEY, [ScopeId] INT NOT NULL, [FilterId] INT NOT NULL, [Xml] NTEXT);
CREATE TABLE [ScopeStatus] ([ScopeId] INT NOT NULL, [FilterId] INT NOT NULL, [LastTick] BIGINT NOT NULL, PRIMARY KEY ([ScopeId], [FilterId]));
