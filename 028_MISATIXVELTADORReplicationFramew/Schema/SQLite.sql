-- SQLite (also the SQL CE stand-in): intermediate storage of SQLiteIntermediateStorageProvider /
-- SqlCeIntermediateStorageProvider, and the destination status table (ScopeStatusTableName = ScopeStatus).
-- Destination data tables: same name, columns and primary key as the source table.
CREATE TABLE IF NOT EXISTS [ScopeSessions] ([ScopeId] INTEGER NOT NULL, [FilterId] INTEGER NOT NULL, [SessionXml] TEXT, PRIMARY KEY ([ScopeId], [FilterId]));
CREATE TABLE IF NOT EXISTS [ScopeSessionsBatch] ([Id] INTEGER PRIMARY KEY AUTOINCREMENT, [ScopeId] INTEGER NOT NULL, [FilterId] INTEGER NOT NULL, [Xml] TEXT);
CREATE TABLE IF NOT EXISTS [ScopeStatus] ([ScopeId] INTEGER NOT NULL, [FilterId] INTEGER NOT NULL, [LastTick] BIGINT NOT NULL, PRIMARY KEY ([ScopeId], [FilterId]));
