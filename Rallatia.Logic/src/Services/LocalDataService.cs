/*
 * Stores favorites and reminders in a local SQLite database through an async connection built from
 * the connection that IDbConnectionService supplies. Initialize creates both tables and has to run
 * before the other methods query them. AddFavorite keeps at most one favorite per activity and
 * start date. UpdateFavoriteReminder links a favorite to a reminder by storing that reminder's id
 * string on the favorite. Reminders are looked up and removed by their type, and removed by source
 * id as well.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rallatia.Logic.Models;
using Rallatia.Logic.Contracts;
using Rallatia.Logic.Enumerations;
using Infrastructure.Common;
using Infrastructure.Common.Contracts;
using SQLite.Net;
using SQLite.Net.Async;

namespace Rallatia.Logic.Services
{
    public class LocalDataService : BindableBase, ILocalDataService
    {
        #region Private Fields

        private IDbConnectionService dbConnectionService;
        private SQLiteAsyncConnection database;

        #endregion

        #region Constructor

        public LocalDataService()
        {
            // The resolved service is kept in a field because the factory lambda below calls it to
            // obtain the connection.
            dbConnectionService = GetInstance<IDbConnectionService>();
            database = new SQLiteAsyncConnection(() => dbConnectionService.GetConnection());
        }

        #endregion

        #region ILocalDataService Zone

        public async Task Initialize()
        {
            try
            {
                await database.CreateTableAsync<Favorite>();
                await database.CreateTableAsync<Reminder>();
            }
            catch
            {
                // Any failure while creating the tables is caught here and pauses an attached
                // debugger instead of reaching the caller.
                System.Diagnostics.Debugger.Break();
            }
        }

        public async Task<List<Favorite>> GetFavorites()
        {
            return await database.Table<Favorite>().ToListAsync();
        }

        public async Task<int> AddFavorite(Favorite favorite)
        {
            // A stored favorite with the same ActivityId and StartDate is deleted first, so adding
            // the same activity at the same start twice leaves a single row carrying the newly
            // generated Id.
            var existing = await database.Table<Favorite>().Where(p => p.ActivityId == favorite.ActivityId && p.StartDate == favorite.StartDate).FirstOrDefaultAsync();
            if (existing != null)
            {
                await database.DeleteAsync<Favorite>(existing.Id);
            }

            await database.InsertAsync(favorite);
            // InsertAsync writes the generated key back into favorite, so Id is only meaningful
            // after the insert.
            return favorite.Id;
        }

        public async Task AddReminder(Reminder reminder)
        {
            await database.InsertAsync(reminder);
        }

        public async Task DeleteFavorite(int favoriteId)
        {
            // Deletion happens only when a favorite with this Id exists; an unknown Id does
            // nothing.
            var existing = await database.Table<Favorite>().Where(p => p.Id == favoriteId).FirstOrDefaultAsync();

            if (existing != null)
            {
                await database.DeleteAsync<Favorite>(favoriteId);
            }
        }

        public async Task DeleteReminder(string sourceId, ReminderType type)
        {
            // Only the first reminder matching both source id and type is removed on each call.
            var existing = await database.Table<Reminder>().Where(p => p.SourceId == sourceId && p.Type == type).FirstOrDefaultAsync();

            if (existing != null)
            {
                await database.DeleteAsync<Reminder>(existing.Id);
            }
        }

        public async Task UpdateFavoriteReminder(int favoriteId, string reminderId)
        {
            // The stored row is loaded so that its other fields are written back unchanged and
            // only ReminderId changes.
            var existing = await database.Table<Favorite>().Where(p => p.Id == favoriteId).FirstOrDefaultAsync();
            if (existing != null)
            {
                existing.ReminderId = reminderId;
            }


            await database.UpdateAsync(existing);
        }

        public async Task<List<Reminder>> GetReminders(ReminderType type)
        {
            return await database.Table<Reminder>().Where(r => (int)r.Type == (int)type).ToListAsync();
        }

        #endregion
    }
}
