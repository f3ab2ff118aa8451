/*
 * Opens a locked SQLite connection to SQLite.db3 in the application-data folder, creating a new
 * connection object on every call.
 */
using Infrastructure.Common.Contracts;
using SQLite.Net;
using SQLite.Net.Platform.XamarinAndroid;

namespace Rallatia.Cross.Services
{
	public class SqliteConnectionService : IDbConnectionService
    {
        public SqliteConnectionService()
        {
        }

        public SQLiteConnectionWithLock GetConnection()
        {
            var sqliteFilename = "SQLite.db3";
            // We need the path of our application to write the file
            var appDataPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            var path = System.IO.Path.Combine(appDataPath, sqliteFilename);
            // Create the connection
            var platform = new SQLitePlatformAndroid();
            var connectionString = new SQLiteConnectionString(path, false);
            // Callers own the returned connection; nothing here caches or disposes it.
            return new SQLiteConnectionWithLock(platform, connectionString);
        }
    }
}
