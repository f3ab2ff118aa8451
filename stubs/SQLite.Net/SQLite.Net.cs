// Stand-in for SQLite.Net-PCL, which is not served: the types and members that the app calls,
// each handing the work on to sqlite-net-pcl on a real database file.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using SQLite.Net.Platform.XamarinAndroid;

namespace SQLite.Net
{
    public class SQLiteConnectionString
    {
        public SQLiteConnectionString(string databasePath, bool storeDateTimeAsTicks)
        {
            DatabasePath = databasePath;
            StoreDateTimeAsTicks = storeDateTimeAsTicks;
        }

        public string DatabasePath { get; }

        public bool StoreDateTimeAsTicks { get; }
    }

    /// <summary>
    /// One sqlite-net connection that callers use one at a time.
    /// </summary>
    public class SQLiteConnectionWithLock
    {
        /// <summary>
        /// The platform argument is ignored here; sqlite-net opens the file itself.
        /// </summary>
        public SQLiteConnectionWithLock(SQLitePlatformAndroid platform, SQLiteConnectionString connectionString)
        {
            Connection = new SQLite.SQLiteConnection(connectionString.DatabasePath, connectionString.StoreDateTimeAsTicks);
        }

        internal SQLite.SQLiteConnection Connection { get; }

        internal TResult Run<TResult>(Func<SQLite.SQLiteConnection, TResult> work)
        {
            lock (this)
            {
                return work(Connection);
            }
        }
    }
}

namespace SQLite.Net.Platform.XamarinAndroid
{
    public class SQLitePlatformAndroid
    {
    }
}

namespace SQLite.Net.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class AutoIncrementAttribute : Attribute
    {
    }
}

namespace SQLite.Net.Async
{
    public class SQLiteAsyncConnection
    {
        private readonly Func<SQLiteConnectionWithLock> connectionFactory;
        private SQLiteConnectionWithLock connection;

        public SQLiteAsyncConnection(Func<SQLiteConnectionWithLock> connectionFactory)
        {
            this.connectionFactory = connectionFactory;
        }

        /// <summary>
        /// How many calls are running on the database, so the device knows when the app waits on one.
        /// </summary>
        public static int Pending;

        internal Task<TResult> Run<TResult>(Type table, Func<SQLite.SQLiteConnection, TResult> work)
        {
            Interlocked.Increment(ref Pending);
            return Task.Run(() =>
            {
                try
                {
                    if (connection == null)
                    {
                        connection = connectionFactory();
                    }
                    return connection.Run(c =>
                    {
                        Map(c, table);
                        return work(c);
                    });
                }
                finally
                {
                    Interlocked.Decrement(ref Pending);
                }
            });
        }

        public Task<SQLite.CreateTableResult> CreateTableAsync<T>() where T : new()
        {
            return Run(typeof(T), c => c.CreateTable<T>(Flags(typeof(T))));
        }

        public AsyncTableQuery<T> Table<T>() where T : new()
        {
            return new AsyncTableQuery<T>(this, c => c.Table<T>());
        }

        public Task<int> InsertAsync(object item)
        {
            return Run(item.GetType(), c => c.Insert(item));
        }

        public Task<int> UpdateAsync(object item)
        {
            return Run(item.GetType(), c => c.Update(item));
        }

        public Task<int> DeleteAsync<T>(object primaryKey)
        {
            return Run(typeof(T), c => c.Delete<T>(primaryKey));
        }

        /// <summary>
        /// sqlite-net reads its own attributes; a property marked with this library's PrimaryKey
        /// and AutoIncrement is mapped as the key by the matching creation flags.
        /// </summary>
        private static SQLite.CreateFlags Flags(Type table)
        {
            var flags = SQLite.CreateFlags.None;
            foreach (var property in table.GetProperties())
            {
                // Only a property named Id becomes the key here, through sqlite-net's implicit-key
                // flags; in SQLite.Net-PCL, PrimaryKey marks any property as the key whatever its
                // name.
                if (property.GetCustomAttribute<Attributes.PrimaryKeyAttribute>() != null && property.Name == "Id")
                {
                    flags |= SQLite.CreateFlags.ImplicitPK;
                    if (property.GetCustomAttribute<Attributes.AutoIncrementAttribute>() != null)
                    {
                        flags |= SQLite.CreateFlags.AutoIncPK;
                    }
                }
            }
            return flags;
        }

        private static void Map(SQLite.SQLiteConnection connection, Type table)
        {
            connection.GetMapping(table, Flags(table));
        }
    }

    public class AsyncTableQuery<T> where T : new()
    {
        private readonly SQLiteAsyncConnection owner;
        private readonly Func<SQLite.SQLiteConnection, SQLite.TableQuery<T>> query;

        internal AsyncTableQuery(SQLiteAsyncConnection owner, Func<SQLite.SQLiteConnection, SQLite.TableQuery<T>> query)
        {
            this.owner = owner;
            this.query = query;
        }

        public AsyncTableQuery<T> Where(Expression<Func<T, bool>> predicate)
        {
            return new AsyncTableQuery<T>(owner, c => query(c).Where(predicate));
        }

        public Task<T> FirstOrDefaultAsync()
        {
            return owner.Run(typeof(T), c => query(c).FirstOrDefault());
        }

        public Task<List<T>> ToListAsync()
        {
            return owner.Run(typeof(T), c => query(c).ToList());
        }
    }
}
