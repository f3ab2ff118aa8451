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
    /// <summary>
    /// Every call goes through the single async connection to the on-device SQLite database.
    /// </summary>
    public class LocalDataService : BindableBase, ILocalDataService
    {
        #region Private Fields

        private IDbConnectionService dbConnectionService;
        private SQLiteAsyncConnection database;

        #endregion

        #region Construtor

        public LocalDataService()
        {
            dbConnectionService = GetInstance<IDbConnectionService>();
            // The connection is created lazily through the factory on first use, not here.
            database = new SQLiteAsyncConnection(() => dbConnectionService.GetConnection());
        }

        #endregion

        #region ILocalDataService Zone

        /// <summary>
        /// Must run before any other call so both tables exist; CreateTableAsync leaves existing
        /// tables and data in place.
        /// </summary>
        public async Task Initialize()
        {
            try
            {
                await database.CreateTableAsync<Favorite>();
                await database.CreateTableAsync<Reminder>();
            }
            catch
            {
                System.Diagnostics.Debugger.Break();
            }
        }

        public async Task<List<Favorite>> GetFavorites()
        {
            var result = await database.Table<Favorite>().ToListAsync();
            return result;
        }

        public async Task<int> AddFavorite(Favorite activity)
        {
            // A favourite is unique by activity and start date; an existing match is deleted and
            // the new row inserted, so the returned Id is a fresh one, not the old row's.
            var exists = await database.Table<Favorite>().Where(p => p.ActivityId == activity.ActivityId && p.StartDate == activity.StartDate).FirstOrDefaultAsync();
            if (exists != null)
            {
                await database.DeleteAsync<Favorite>(exists.Id);
            }

            await database.InsertAsync(activity);
            // InsertAsync writes the generated key back into activity, so Id is only meaningful
            // after the insert.
            return activity.Id;
        }

        public async Task AddReminder(Reminder reminder)
        {
            await database.InsertAsync(reminder);
        }

        public async Task DeleteFavorite(int favoriteId)
        {
            var exists = await database.Table<Favorite>().Where(p => p.Id == favoriteId).FirstOrDefaultAsync();

            if (exists != null)
            {
                await database.DeleteAsync<Favorite>(favoriteId);
            }
        }

        public async Task DeleteReminder(string sourceId, ReminderType type)
        {
            // Only the first reminder matching source and kind is removed; any further duplicates
            // stay.
            var exists = await database.Table<Reminder>().Where(p => p.SourceId == sourceId && p.Type == type).FirstOrDefaultAsync();

            if (exists != null)
            {
                await database.DeleteAsync<Reminder>(exists.Id);
            }
        }

        public async Task UpdateFavoriteReminder(int favoriteId, string reminderId)
        {
            var exists = await database.Table<Favorite>().Where(p => p.Id == favoriteId).FirstOrDefaultAsync();
            if (exists != null)
            {
                exists.ReminderId = reminderId;
            }


            await database.UpdateAsync(exists);
        }

        public async Task<List<Reminder>> GetReminders(ReminderType type)
        {
            // Compares the enum as int so the query translates to a plain integer comparison in
            // SQL.
            var list = await database.Table<Reminder>().Where(r => (int)r.Type == (int)type).ToListAsync();
            return list;
        }

        #endregion
    }
}
