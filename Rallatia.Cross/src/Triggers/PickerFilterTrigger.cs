/*
 * Trigger action for an ExtendedPicker that ignores the sender and runs the Filter method of the
 * locator's MainViewModel.
 */
using Rallatia.Cross.Controls;
using Infrastructure.Shared;
using Xamarin.Forms;


namespace Rallatia.Cross.Triggers
{
    public class PickerFilterTrigger : TriggerAction<ExtendedPicker>
    {
        protected override void Invoke(ExtendedPicker sender)
        {
            ((ViewModelLocator)Application.Current.Resources["Locator"]).Main.Filter();
        }
    }
}
