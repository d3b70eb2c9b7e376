using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using MISATIX.EVDATRA.PSL.External.EF;
using SYMERIO.VELTADOR.Patterns.Linq;

namespace MISATIX.EVDATRA.PSL.External.Manipulators
{
    /// <summary>
    /// Reads and adds tasks of the PSL task list, kept in the SQLite file named by appSettings "TaskListDatabase"
    /// (its table is made from TaskList.sql beside this assembly).
    /// </summary>
    public class TaskListManipulator
    {
        private readonly string mConnectionString;

        public TaskListManipulator()
        {
            mConnectionString = "Data Source=" + ConfigurationManager.AppSettings["TaskListDatabase"];
            using (var connection = Open())
            using (var command = new SQLiteCommand(File.ReadAllText(Path.Combine(
                Path.GetDirectoryName(typeof(TaskListManipulator).Assembly.Location), "TaskList.sql")), connection))
            {
                command.ExecuteNonQuery();
            }
        }

        public Task[] Read(AbstractSpecification<Task> specification)
        {
            var tasks = new List<Task>();
            using (var connection = Open())
            using (var command = new SQLiteCommand("SELECT Id, TaskName, State, Priority, DateSubmitted FROM Task", connection))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    tasks.Add(new Task { Id = reader.GetInt64(0), TaskName = reader.GetString(1), State = reader.GetInt64(2),
                        Priority = reader.GetInt64(3), DateSubmitted = DateTime.Parse(reader.GetString(4), null, System.Globalization.DateTimeStyles.RoundtripKind) });
                }
            }
            return tasks.Where(specification.IsSatisfiedBy).ToArray();
        }

        public Task Create(Task task)
        {
            using (var connection = Open())
            using (var command = new SQLiteCommand("INSERT INTO Task (TaskName, State, Priority, DateSubmitted) VALUES (@TaskName, @State, @Priority, @DateSubmitted); SELECT last_insert_rowid();", connection))
            {
                command.Parameters.AddWithValue("@TaskName", task.TaskName);
                command.Parameters.AddWithValue("@State", task.State);
                command.Parameters.AddWithValue("@Priority", task.Priority);
                command.Parameters.AddWithValue("@DateSubmitted", task.DateSubmitted.ToString("o"));
                task.Id = (long)command.ExecuteScalar();
            }
            return task;
        }

        private SQLiteConnection Open()
        {
            var connection = new SQLiteConnection(mConnectionString);
            connection.Open();
            return connection;
        }
    }
}
