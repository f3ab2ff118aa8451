using Rallatia.Logic.ViewModels;
using Xamarin.Forms;

namespace Rallatia.Cross.Pages
{
    public partial class DaysPage : ContentPage
    {
        public DaysPage()
        {
            this.InitializeComponent();

            // The picker offers the categories of the schedule's days.
            ((MainViewModel)this.BindingContext).ActiveFilter("DaysPage");
        }
    }
}
