/*
 * Boots the app into a loading page, and then its Start method picks the root page. Start loads
 * the event through the main view model and reports the connected user, then shows an
 * out-of-service page if the event is not on service or a usage limit is exceeded, an error page
 * if any of this throws, or otherwise a home layout chosen from ApplicationInfo.HomeStyle. Every
 * static method reads the shared view model locator from the application resources under
 * "Locator". Building a home layout also replaces the static Navigator, and Retry returns to a
 * platform-specific loading page.
 */
using Xamarin.Forms;
using Rallatia.Cross.Pages;
using Rallatia.Logic.Enumerations;
using Rallatia.Cross.Controls;
using Rallatia.Cross.Contracts;
using System;
using System.Threading.Tasks;
using Infrastructure.Common.Contracts;
using Infrastructure.Shared;

namespace Rallatia.Cross
{
	public partial class App : Application
	{
		#region Public properties
		public static IDependencyContainerService DependencyContainerService { get; set; }

		public static ExtendedNavigationPage Navigator { get; set; }

		public static IContext Context { get; set; }
		#endregion

		#region Public constructors
		public App()
		{
			InitializeComponent();

			MainPage = new LoadingPageiOS();
		}
		#endregion

		#region Overridden methods
		/// <summary>
		/// Each return to the foreground asks the main view model to check for event updates.
		/// </summary>
		protected override async void OnResume()
		{
			ViewModelLocator viewModelLocator = Current.Resources["Locator"] as ViewModelLocator;

			await viewModelLocator.Main.VerifyEventUpdates();
		}
		#endregion

		#region Friend methods
		internal static void Retry()
		{
			if (Device.OS == TargetPlatform.iOS)
			{
				Current.MainPage = new LoadingPageiOS();
			}
			else
			{
				Current.MainPage = new LoadingPage();
			}
		}

		internal static async Task Start()
		{
			ViewModelLocator viewModelLocator = Current.Resources["Locator"] as ViewModelLocator;

			// Clearing the sections and resetting FilledSections first means a repeated Start
			// rebuilds them instead of adding to those of an earlier run.
			viewModelLocator.Main.SectionsItems.Clear();
			viewModelLocator.Main.FilledSections = false;

			try
			{
				bool onService = await viewModelLocator.Main.LoadEvent();

				// The user is reported before the service check, so this happens even when the
				// out-of-service page ends up shown.
				await viewModelLocator.Main.ReportUserConnected();

				if (onService)
				{
					if (await ServiceLimitExceeded(viewModelLocator))
					{
						viewModelLocator.Main.StatusMessage = viewModelLocator.Resources["QuotaExceededStatusMessage"];

						Current.MainPage = new OutOfServicePage();
					}
					else
					{
						LoadHome(viewModelLocator);
					}
				}
				else
				{
					viewModelLocator.Main.StatusMessage = viewModelLocator.Resources["OutOfServiceStatusMessage"];

					Current.MainPage = new OutOfServicePage();
				}
			}
			catch (Exception exception)
			{
				viewModelLocator.Main.StatusMessage = exception.Message;

				Current.MainPage = new ErrorPage();
			}
		}
		#endregion

		#region Helper methods
		/// <summary>
		/// The calls limit takes precedence: when CallsLimit is set, UsersLimit is never checked.
		/// If a limit check throws, the limit counts as not exceeded, so the home page still loads.
		/// </summary>
		private static async Task<bool> ServiceLimitExceeded(ViewModelLocator viewModelLocator)
		{
			try
			{
				if (viewModelLocator.Main.ApplicationInfo.CallsLimit != null)
				{
					return await viewModelLocator.Main.CallsLimitExceeded();
				}
				else
				{
					if (viewModelLocator.Main.ApplicationInfo.UsersLimit != null)
					{
						return await viewModelLocator.Main.UsersLimitExceeded();
					}
					else
					{
						return false;
					}
				}
			}
			catch (Exception)
			{
				return false;
			}
		}

		private static void LoadHome(ViewModelLocator viewModelLocator)
		{
			// An app that is neither demo nor paid is moved from the editorial master-detail
			// styles to the matching basic style. For example, MasterDetailWithEditorial becomes
			// HomeBasic before the switch below.
			if (!viewModelLocator.Main.ApplicationInfo.IsDemo && !viewModelLocator.Main.ApplicationInfo.IsPaid)
			{
				if (viewModelLocator.Main.ApplicationInfo.HomeStyle == HomeStyles.MasterDetailWithEditorial)
				{
					viewModelLocator.Main.ApplicationInfo.HomeStyle = HomeStyles.HomeBasic;
				}

				if (viewModelLocator.Main.ApplicationInfo.HomeStyle == HomeStyles.AlternateMasterDetailWithEditorial)
				{
					viewModelLocator.Main.ApplicationInfo.HomeStyle = HomeStyles.AlternateHomeBasic;
				}
			}

			Page mainPage;

			switch (viewModelLocator.Main.ApplicationInfo.HomeStyle)
			{
				case HomeStyles.HomeBasic:
				// Any unrecognized style falls through to the plain home page inside a navigation
				// page.
				default:
					{
						HomePage homePage = new HomePage();
						Navigator = new ExtendedNavigationPage(homePage);
						NavigationPage.SetBackButtonTitle(homePage, viewModelLocator.Resources["Back"]);
					}

					mainPage = Navigator;

					break;
				case HomeStyles.AlternateHomeBasic:
					{
						AlternateHomePage alternateHomePage = new AlternateHomePage();
						Navigator = new ExtendedNavigationPage(alternateHomePage);
						NavigationPage.SetBackButtonTitle(alternateHomePage, viewModelLocator.Resources["Back"]);
					}

					mainPage = Navigator;

					break;

				case HomeStyles.MasterDetailWithEditorial:
					{
						// On Android with an SDK version below 17, for example 16, the plain
						// HomePage is used. In every other case, including iOS, AlternateMainPage
						// inside the navigator becomes the Detail of a MasterPage with MenuPage as
						// its menu.
						if (viewModelLocator.PlatformService.SdkVersionNumber < 17 && Device.OS == TargetPlatform.Android)
						{
							HomePage homePage = new HomePage();
							Navigator = new ExtendedNavigationPage(homePage);
							NavigationPage.SetBackButtonTitle(homePage, viewModelLocator.Resources["Back"]);
							
							mainPage = Navigator;
						}
						else
						{
							AlternateMainPage alternateMainPage = new AlternateMainPage();
							Navigator = new ExtendedNavigationPage(alternateMainPage);
							NavigationPage.SetBackButtonTitle(alternateMainPage, viewModelLocator.Resources["Back"]); 
						
							mainPage = new MasterPage { Master = new MenuPage(), Detail = Navigator };
						}
					}

					break;

				case HomeStyles.AlternateMasterDetailWithEditorial:
					{
						// This is the same SDK and platform test as the case above, but it falls
						// back to AlternateHomePage and uses AlternateMenuPage as the menu.
						if (viewModelLocator.PlatformService.SdkVersionNumber < 17 && Device.OS == TargetPlatform.Android)
						{
							AlternateHomePage alternateHomePage = new AlternateHomePage();
							Navigator = new ExtendedNavigationPage(alternateHomePage);
							NavigationPage.SetBackButtonTitle(alternateHomePage, viewModelLocator.Resources["Back"]);

							mainPage = Navigator;
						}
						else
						{
							AlternateMainPage alternateMainPage = new AlternateMainPage();
							Navigator = new ExtendedNavigationPage(alternateMainPage);
							NavigationPage.SetBackButtonTitle(alternateMainPage, viewModelLocator.Resources["Back"]);

							mainPage = new MasterPage { Master = new AlternateMenuPage(), Detail = Navigator };
						}
					}
					
					break;
			}

			viewModelLocator.CrossService.SetHeaderColor(String.Empty);

			// Assigning MainPage last replaces the loading page only once Navigator and the header
			// are ready.
			Current.MainPage = mainPage;
		}
		#endregion
	}
}
