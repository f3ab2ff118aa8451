/*
 * Declares a single method that hands out a locking SQLite.Net connection.
 */
using SQLite.Net;


namespace Infrastructure.Common.Contracts
{
    public interface IDbConnectionService
    {
        SQLiteConnectionWithLock GetConnection();
    }
}
