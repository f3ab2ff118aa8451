/*
 * Declares the asynchronous on-device store for favorites and reminders. AddFavorite returns the
 * int id that later favorite calls take, and reminders are removed by source id and ReminderType.
 */
using Rallatia.Logic.Enumerations;
using Rallatia.Logic.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Rallatia.Logic.Contracts
{
    public interface ILocalDataService
    {
        //Favorites
        Task<List<Favorite>> GetFavorites();
        Task<int> AddFavorite(Favorite favorite);
        Task DeleteFavorite(int favoriteId);
        Task UpdateFavoriteReminder(int favoriteId, string reminderId);

        //Reminders
        Task AddReminder(Reminder reminder);
        Task DeleteReminder(string sourceId, ReminderType type);
        Task<List<Reminder>> GetReminders(ReminderType type);

        Task Initialize();
    }
}
