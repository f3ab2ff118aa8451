/*
 * Declares resolving a class-typed dependency and resetting the view model of a given type.
 */
namespace Infrastructure.Common.Contracts
{
    public interface IDependencyContainerService
    {
        T Resolve<T>() where T : class;

        void ResetViewModel<T>() where T : class;
    }
}
