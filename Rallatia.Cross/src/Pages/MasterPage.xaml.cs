using System.ComponentModel;
using Rallatia.Logic.ViewModels;
using Xamarin.Forms;

namespace Rallatia.Cross.Pages
{
    public partial class MasterPage : MasterDetailPage
    {
        public MasterPage()
        {
            this.InitializeComponent();
            ((MainViewModel)this.BindingContext).PropertyChanged += this.Main_PropertyChanged;
        }

        /// <summary>
        /// A menu entry raises "CloseMenu" when it is chosen, so the menu closes over the new section.
        /// </summary>
        private void Main_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CloseMenu")
            {
                this.IsPresented = false;
            }
        }
    }
}
