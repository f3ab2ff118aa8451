/*
 * Trigger action for an ExtendedPicker that ignores the sender and asks the locator's
 * MainViewModel to refilter the map activities.
 */
using Rallatia.Cross.Controls;
using Infrastructure.Shared;
using Xamarin.Forms;

namespace Rallatia.Cross.Triggers
{
    public class PickerCategoryMapTrigger : TriggerAction<ExtendedPicker>
    {
        protected override void Invoke(ExtendedPicker sender)
        {
            ((ViewModelLocator)Application.Current.Resources["Locator"]).Main.FilterMapActivities();
        }
    }
}
