using Rallatia.Logic.ViewModels;
using Xamarin.Forms;

namespace Rallatia.Cross.Pages
{
	/// <summary>
	/// Экран для динамического контента.
	/// </summary>
	public partial class DynamicContentPage : ContentPage
    {
		/// <summary>
		/// Создает экземпляр класса <see cref="DynamicContentPage" />
		/// </summary>
		public DynamicContentPage()
		{
			this.InitializeComponent();
			// The web view shows the selected menu item's content as read once at construction;
			// later menu changes do not update it.
			webView.Source = ((MainViewModel)BindingContext).SelectedMenuItem.Content;
		}
	}
}
