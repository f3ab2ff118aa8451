/*
 * Shows the bound MainViewModel's days as buttons and keeps one button highlighted in the
 * application's alternate colors. The constructor selects the first day and highlights the first
 * button, so the view model and the view start out in agreement. A tap runs SelectDayCommand with
 * that day's date and also the click handler, which only moves the highlight. When the page
 * appears, the navigation bar takes its colors from the selected menu item. A favorites toolbar
 * button is added when that menu item asks for a secondary action.
 */
using Rallatia.Logic.ViewModels;
using System;
using System.Linq;
using Xamarin.Forms;

namespace Rallatia.Cross.Pages
{
	/// <summary>
	/// Экран со списком дней.
	/// </summary>
	public partial class DaysPageiOS : ContentPage
	{
		/// <summary>
		/// Created once and then reused, so a repeated check finds the same item and does not add a
		/// second favorites button.
		/// </summary>
		private ToolbarItem btnFavorites;
		/// <summary>
		/// Создается экземпляр класса <see cref="DaysPageiOS" />.
		/// </summary>
		public DaysPageiOS()
		{
			this.InitializeComponent();

			// Must come after InitializeComponent, because it casts BindingContext to
			// MainViewModel.
			CheckToolbarItems();

			var vm = (MainViewModel) BindingContext;
			if (vm.Days.Count > 0)
			{
				// The first day is selected here to match the first button, which is highlighted
				// after the loop.
				vm.SelectedDay = vm.Days.ElementAt(0);
				foreach (var day in vm.Days)
				{
					// The label is the first three characters of the name plus the number, e.g.
					// "Monday" and 5 give "Mon. 5". A name shorter than three characters makes
					// Substring throw.
					var newButton = new Button
					{
						BackgroundColor = Color.White,
						HeightRequest = Device.OS == TargetPlatform.iOS ? 80 : 150,
						WidthRequest = Device.OS == TargetPlatform.iOS ? 65 : 100,
						TextColor = Color.Black,
						Text = string.Format("{0}. {1}", day.Name.Substring(0, 3), day.Number),
						CommandParameter = day.Date,
						Command = vm.SelectDayCommand
					};
					newButton.Clicked += newButton_Clicked;
					Days.Children.Add(newButton);
				}
				if (Days.Children.Count > 0)
				{
					((Button)Days.Children.First()).BackgroundColor = Color.FromHex(vm.ApplicationInfo.AlternateBackgroundColor);
                    ((Button)Days.Children.First()).TextColor = Color.FromHex(vm.ApplicationInfo.AlternateFontColor);
				}
			}
		}

		/// <summary>
		/// Every child of Days is cast to Button, so the panel must hold only buttons. All are
		/// reset to white and black before the sender is highlighted.
		/// </summary>
		private void newButton_Clicked(object sender, EventArgs e)
		{
			var vm = (MainViewModel) BindingContext;
			foreach (Button button in Days.Children)
			{
				button.BackgroundColor = Color.White;
				button.TextColor = Color.Black;
			}
            ((Button)sender).BackgroundColor = Color.FromHex(vm.ApplicationInfo.AlternateBackgroundColor);
            ((Button)sender).TextColor = Color.FromHex(vm.ApplicationInfo.AlternateFontColor);
		}

        /// <summary>
        /// The selected menu item's colors are used first; a null or empty value falls back to the
        /// application's header colors.
        /// </summary>
        protected override void OnAppearing()
        {
            var vm = (MainViewModel)BindingContext;
            if (string.IsNullOrEmpty(vm.SelectedMenuItem.Color))
                App.Navigator.BarBackgroundColor = Color.FromHex(vm.ApplicationInfo.HeaderColor);
            else
                App.Navigator.BarBackgroundColor = Color.FromHex(vm.SelectedMenuItem.Color);

            if (string.IsNullOrEmpty(vm.SelectedMenuItem.FontColor))
                App.Navigator.BarTextColor = Color.FromHex(vm.ApplicationInfo.HeaderFontColor);
            else
                App.Navigator.BarTextColor = Color.FromHex(vm.SelectedMenuItem.FontColor);
        }

		/// <summary>
		/// Only ever adds the button. Nothing here removes it when UseSecondaryAction is false.
		/// </summary>
		private void CheckToolbarItems()
		{
			var vm = (MainViewModel) BindingContext;

			if (vm.SelectedMenuItem.UseSecondaryAction)
			{
				if (btnFavorites == null)
				{
					btnFavorites = new ToolbarItem {
						Command = vm.LoadFavoritesCommand,
						Icon = "favorite.png"
					};
				}
				if (!ToolbarItems.Contains(btnFavorites))
				{
					ToolbarItems.Add(btnFavorites);
				}
			}
		}
	}
}
