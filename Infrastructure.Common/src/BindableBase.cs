/*
 * Gives subclasses change notification and service lookup. Container is one static resolver shared
 * by every subclass, so it must be set before the first GetInstance call, or Resolve runs on null
 * and throws. Set writes a backing field and raises PropertyChanged only when the value really
 * changed.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Infrastructure.Common.Contracts;

namespace Infrastructure.Common
{
    /// <summary>
    /// Base for view models and services: property change notification and service resolution
    /// through the shared container.
    /// </summary>
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public static IDependencyContainerService Container { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public T GetInstance<T>() where T : class
        {
            return Container.Resolve<T>();
        }

        /// <summary>
        /// Called from a property setter, propertyName defaults to that setter's property, so
        /// subclasses pass only the field and the value.
        /// </summary>
        protected void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return;
            }
            field = value;
            RaisePropertyChanged(propertyName);
        }

        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
