/*
 * Shows the view model's favorite days as buttons, using the same highlight scheme as the days
 * page. The constructor selects the first favorite and highlights the first button. A tap runs
 * SelectFavoriteDayCommand with the day's date, and the click handler moves the highlight. On
 * appearing, the navigation bar colors come from the selected menu item.
 */
using Rallatia.Logic.ViewModels;
using System;
using System.Linq;
using Xamarin.Forms;

namespace Rallatia.Cross.Pages
{
	/// <summary>
	/// Экран со списком избранных дней.
	/// </summary>
	public partial class FavoritesPageiOS : ContentPage
	{
		/// <summary>
		/// Создается экземпляр класса <see cref="FavoritesPageiOS" />.
		/// </summary>
		public FavoritesPageiOS()
		{
			this.InitializeComponent();

			var vm = (MainViewModel) BindingContext;
			// The guard matters because ElementAt(0) throws on an empty list. With no favorites,
			// the loop adds no buttons and nothing is selected.
			if (vm.DaysFavorites.Count > 0)
		    	vm.SelectedDayFavorite = vm.DaysFavorites.ElementAt(0);
			foreach (var day in vm.DaysFavorites)
			{
				// Buttons are 65 by 80 on iOS and 100 by 150 elsewhere. The text has the form
				// "Mon. 5".
				var newButton = new Button
				{
					BackgroundColor = Color.White,
					HeightRequest = Device.OS == TargetPlatform.iOS ? 80 : 150,
					WidthRequest = Device.OS == TargetPlatform.iOS ? 65 : 100,
					TextColor = Color.Black,
					Text = string.Format("{0}. {1}", day.Name.Substring(0, 3), day.Number),
					CommandParameter = day.Date,
					Command = vm.SelectFavoriteDayCommand
				};
				newButton.Clicked += newButton_Clicked;
				Days.Children.Add(newButton);
			}
			// Highlights the first button so it matches the SelectedDayFavorite set above.
			if (Days.Children.Count > 0) 
			{
				((Button)Days.Children.First()).BackgroundColor = Color.FromHex(vm.ApplicationInfo.AlternateBackgroundColor);
                ((Button)Days.Children.First()).TextColor = Color.FromHex(vm.ApplicationInfo.AlternateFontColor);
			}
		}

		/// <summary>
		/// Resets every button to white and black, then highlights the tapped one. The selection
		/// itself is handled by the command.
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
        /// Uses the menu item's Color and FontColor, or the header colors when either one is empty.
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
	}
}
