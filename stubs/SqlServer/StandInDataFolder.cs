// A plain stand-in for SQL Server: where it keeps its servers and databases. The folder named by the
// appSettings key "SqlServerStandIn.DataFolder" holds HOST/INSTANCE folders (MSSQLSERVER for a default
// instance); a database is the SQLite file DB.sqlite in its instance folder, a detached one lies in
// the instance's Detached folder.
using System;
using System.Configuration;
using System.IO;

namespace SqlServerStandIn
{
    internal static class StandInDataFolder
    {
        public const string SettingKey = "SqlServerStandIn.DataFolder";
        public const string DefaultInstance = "MSSQLSERVER";
        const string DatabaseExtension = ".sqlite";
        const string DetachedFolder = "Detached";

        /// <summary>
        /// The full path the setting names (relative to the program's folder), or null when it is not set.
        /// </summary>
        public static string Root
        {
            get
            {
                string value = ConfigurationManager.AppSettings[SettingKey];
                if (string.IsNullOrEmpty(value))
                    return null;
                return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, value));
            }
        }

        /// <summary>
        /// The folder of server "HOST\INSTANCE" or "HOST"; a StandInException when there is no such server.
        /// </summary>
        public static string InstanceFolder(string server)
        {
            string root = Root;
            if (root == null)
                throw new StandInException("The SQL Server stand-in has no data folder: the appSettings key " + SettingKey + " is not set.");
            string[] parts = (server ?? string.Empty).Split('\\');
            string host = parts[0].Trim();
            string instance = parts.Length > 1 ? parts[1].Trim() : DefaultInstance;
            string folder = parts.Length > 2 || !IsFileName(host) || !IsFileName(instance) ? null : Path.Combine(root, host, instance);
            if (folder == null || !Directory.Exists(folder))
                throw new StandInException(string.Format("A network-related or instance-specific error occurred while establishing a connection to SQL Server. The server was not found: '{0}'.", server));
            return folder;
        }

        public static string DatabaseFile(string instanceFolder, string database)
        {
            if (!IsFileName(database))
                throw new StandInException(string.Format("The SQL Server stand-in cannot keep a database named '{0}'.", database));
            return Path.Combine(instanceFolder, database + DatabaseExtension);
        }

        public static bool DatabaseExists(string instanceFolder, string database)
        {
            return IsFileName(database) && File.Exists(DatabaseFile(instanceFolder, database));
        }

        public static void CreateDatabase(string instanceFolder, string database)
        {
            string file = DatabaseFile(instanceFolder, database);
            if (File.Exists(file))
                throw new StandInException(string.Format("Database '{0}' already exists. Choose a different database name.", database));
            if (File.Exists(DetachedFile(instanceFolder, database)))
                throw new StandInException(string.Format("Cannot create file '{0}' because it already exists (database '{1}' was detached).", file, database));
            // An empty file is an empty SQLite database.
            Run(() => new FileStream(file, FileMode.CreateNew).Dispose());
        }

        public static void DropDatabase(string instanceFolder, string database)
        {
            string file = RequireDatabase(instanceFolder, database, "drop");
            Run(() => File.Delete(file));
        }

        public static void DetachDatabase(string instanceFolder, string database)
        {
            string file = RequireDatabase(instanceFolder, database, "detach");
            string detached = DetachedFile(instanceFolder, database);
            Run(() =>
            {
                Directory.CreateDirectory(Path.GetDirectoryName(detached));
                File.Move(file, detached);
            });
        }

        static string RequireDatabase(string instanceFolder, string database, string action)
        {
            if (!DatabaseExists(instanceFolder, database))
                throw new StandInException(string.Format("Cannot {0} the database '{1}', because it does not exist or you do not have permission.", action, database));
            return DatabaseFile(instanceFolder, database);
        }

        static string DetachedFile(string instanceFolder, string database)
        {
            return Path.Combine(instanceFolder, DetachedFolder, database + DatabaseExtension);
        }

        /// <summary>
        /// Runs a file operation, reporting a failure the way the server reports it: as a StandInException.
        /// </summary>
        static void Run(Action operation)
        {
            try
            {
                operation();
            }
            catch (IOException e)
            {
                throw new StandInException("Operating system error: " + e.Message);
            }
            catch (UnauthorizedAccessException e)
            {
                throw new StandInException("Operating system error: " + e.Message);
            }
        }

        static bool IsFileName(string name)
        {
            return !string.IsNullOrWhiteSpace(name) && name != "." && name != ".."
                && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && name.IndexOfAny(new[] { '\\', '/', ':' }) < 0;
        }
    }
}
