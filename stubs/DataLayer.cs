// Stands in for the host CMS's data layer: runs the given SQL unchanged on a SQLite file through
// Mono.Data.Sqlite, creating the host's tables, in their plainest form, when they are missing.
using System;
using System.Configuration;
using System.Data;
using Mono.Data.Sqlite;
using umbraco.DataLayer;

namespace umbraco.DataLayer {
    public interface ISqlHelper {
        T ExecuteScalar<T>(string commandText, params IDbDataParameter[] parameters);
        int ExecuteNonQuery(string commandText, params IDbDataParameter[] parameters);
        IDbDataParameter CreateParameter(string parameterName, object value);
    }

    public class SqliteHelper : ISqlHelper {
        private const string Schema =
            "CREATE TABLE IF NOT EXISTS cmsDataTypePreValues (id INTEGER PRIMARY KEY, datatypenodeid INTEGER, value TEXT, sortorder INTEGER, alias TEXT);" +
            "CREATE TABLE IF NOT EXISTS cmsDocumentType (id INTEGER PRIMARY KEY, alias TEXT, text TEXT);" +
            "CREATE TABLE IF NOT EXISTS cmsPropertyData (propertyid INTEGER PRIMARY KEY, value TEXT);";

        private readonly string connectionString;

        public SqliteHelper(string connectionString) {
            this.connectionString = connectionString;
        }

        public T ExecuteScalar<T>(string commandText, params IDbDataParameter[] parameters) {
            return Run(commandText, parameters, command => (T)command.ExecuteScalar());
        }

        public int ExecuteNonQuery(string commandText, params IDbDataParameter[] parameters) {
            return Run(commandText, parameters, command => command.ExecuteNonQuery());
        }

        public IDbDataParameter CreateParameter(string parameterName, object value) {
            return new SqliteParameter(parameterName, value);
        }

        internal T Run<T>(string commandText, IDbDataParameter[] parameters, Func<IDbCommand, T> run) {
            using (SqliteConnection connection = new SqliteConnection(connectionString)) {
                connection.Open();
                using (IDbCommand command = connection.CreateCommand()) {
                    command.CommandText = Schema;
                    command.ExecuteNonQuery();
                    command.CommandText = commandText;
                    foreach (IDbDataParameter parameter in parameters)
                        command.Parameters.Add(parameter);
                    return run(command);
                }
            }
        }
    }
}

namespace umbraco.BusinessLogic {
    public static class Application {
        /// <summary>
        /// The appSettings entry "DatabaseConnection"; a test may point it at a file of its own.
        /// </summary>
        public static string ConnectionString = ConfigurationManager.AppSettings["DatabaseConnection"];

        public static ISqlHelper SqlHelper {
            get { return new SqliteHelper(ConnectionString); }
        }
    }
}
