-- PSL task list (SQLite): the file is set by appSettings "TaskListDatabase" of the PSL service.
CREATE TABLE IF NOT EXISTS [Task] ([Id] INTEGER PRIMARY KEY AUTOINCREMENT, [TaskName] TEXT NOT NULL, [State] INTEGER NOT NULL, [Priority] INTEGER NOT NULL, [DateSubmitted] TEXT NOT NULL);
