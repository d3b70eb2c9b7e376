using System;
using System.Configuration;
using System.Data.SqlClient;
using System.ServiceModel;
using MISATIX.VELTADOR.ReplicationFramework.Interfaces;
using MISATIX.VELTADOR.ReplicationFramework.Providers;
using MISATIX.VELTADOR.ReplicationFramework.Providers.Settings;
using MISATIX.VELTADOR.ReplicationFramework.Services.Service;

namespace MISATIX.VELTADOR.ReplicationFramework.Services.Host
{
    /// <summary>
    /// The source service as hosted here: one instance serving the source provider it is given.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class HostedSourceProviderService : SourceProviderService
    {
        private readonly ISourceProvider mProvider;

        public HostedSourceProviderService(ISourceProvider provider)
        {
            mProvider = provider;
        }

        protected override ISourceProvider CreateConcreteProvider()
        {
            return mProvider;
        }
    }

    public static class Program
    {
        /// <summary>
        /// Creates the source provider named by appSettings "SourceProvider": "File" (FileSourceProvider on the
        /// scope file "ScopeConfigFile") or "Sql" (SqlSourceProvider on connection string "Source" and the tables
        /// "ScopeDefinitionTable", "FilterDefinitionTable", "FilterParametersTable").
        /// </summary>
        public static ISourceProvider CreateProvider()
        {
            var settings = ConfigurationManager.AppSettings;
            switch (settings["SourceProvider"])
            {
                case "File":
                    var file = new FileSourceProvider();
                    file.Register(new FileSourceSettings { ScopeConfigFile = settings["ScopeConfigFile"] });
                    return file;
                case "Sql":
                    var sql = new SqlSourceProvider();
                    sql.Register(new SqlSourceSettings
                    {
                        Connection = new SqlConnection(ConfigurationManager.ConnectionStrings["Source"].ConnectionString),
                        ScopeDefinitionTableName = settings["ScopeDefinitionTable"],
                        FilterDefinitionTableName = settings["FilterDefinitionTable"],
                        FilterParametersTableName = settings["FilterParametersTable"]
                    });
                    return sql;
                default:
                    throw new ConfigurationErrorsException("Unknown SourceProvider: " + settings["SourceProvider"]);
            }
        }

        /// <summary>
        /// Serves the source provider at the service endpoint of App.config until Enter (or end of input).
        /// </summary>
        public static int Main(string[] args)
        {
            using (var host = new ServiceHost(new HostedSourceProviderService(CreateProvider())))
            {
                host.Open();
                foreach (var endpoint in host.Description.Endpoints)
                    Console.WriteLine("Serving " + endpoint.Address);
                Console.In.ReadLine();
            }
            return 0;
        }
    }
}
