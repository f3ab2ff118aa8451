/*
 * Trigger action for an ExtendedPicker that ignores the sender and asks the locator's
 * MainViewModel to filter locations.
 */
using Rallatia.Cross.Controls;
using Infrastructure.Shared;
using Xamarin.Forms;

namespace Rallatia.Cross.Triggers
{
    public class FilterLocationsTrigger : TriggerAction<ExtendedPicker>
    {
        protected override void Invoke(ExtendedPicker sender)
        {
            ((ViewModelLocator)Application.Current.Resources["Locator"]).Main.FilterLocations();
        }
    }
}
