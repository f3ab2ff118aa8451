using Xamarin.Forms;

namespace Rallatia.Cross.Controls
{
    /// <summary>
    /// The filter picker of the schedule and map pages; the filter triggers hang on its
    /// SelectedIndexChanged event.
    /// </summary>
    public class ExtendedPicker : Picker
    {
    }
}
