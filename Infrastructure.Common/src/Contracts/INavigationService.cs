/*
 * Declares navigation by type or by view name, going back, restarting, and clearing the navigation
 * stack.
 */
using System.Threading.Tasks;

namespace Infrastructure.Common.Contracts
{
    public interface INavigationService
    {
        void Navigate<T>();

        Task Navigate(string viewName);

        void Restart();

        Task GoBack();

        void ClearStack();
    }
}
