/*
 * Represents one person in a people list. ViewDetailsCommand opens the detail page through
 * MainViewModel's SelectedPerson when Biography has visible text, and otherwise shows a localized
 * no-data dialog.
 */
namespace Rallatia.Logic.ViewModels
{
    using Infrastructure.Common;
    using Infrastructure.Common.Contracts;
    using System.Windows.Input;

    public class PersonViewModel : BindableBase
    {
        private INavigationService navigationService;
        private ILocalizedSettingsService settingsService;
        private IDialogService dialogService;

        public PersonViewModel()
        {
            this.navigationService = GetInstance<INavigationService>();
            this.settingsService = GetInstance<ILocalizedSettingsService>();
            this.dialogService = GetInstance<IDialogService>();
        }

        public string Name { get; set; }
        public string Biography { get; set; }
        public int Order { get; set; }
        public TypeViewModel Type { get; set; }
        public string ReferenceUrl { get; set; }
        public string RemoteImageUrl { get; set; }
        public string ShortComment { get; set; }

        public ICommand ViewDetailsCommand
        {
            get { return new RelayCommand(ViewDetails); }
        }

        private async void ViewDetails()
        {
            // The second test already rejects null and empty, so the condition is the same as
            // !IsNullOrWhiteSpace. A Biography of "   " therefore leads to the no-data dialog.
            if (!string.IsNullOrEmpty(this.Biography) && !string.IsNullOrWhiteSpace(this.Biography))
            {
                // SelectedPerson is assigned before navigating so the detail page finds this
                // person when it loads.
                GetInstance<MainViewModel>().SelectedPerson = this;

                await navigationService.Navigate("PersonDetailPage");
            }
            else
            {
                await dialogService.ShowMessage(
                        this.settingsService.GetSetting("NoDataMessage"),
                        this.settingsService.GetSetting("ApplicationName"),
                        this.settingsService.GetSetting("OkDialogButton"));
            }
        }

        public string EventFontColor { get; set; }
        public string Color { get; set; }
        public string FontColor { get; set; }
        /// <summary>
        /// These two have internal setters, so only code in this assembly can fill them, while
        /// views can still read them.
        /// </summary>
        public bool ShowListDecorator { get; internal set; }
        public string ThumbnailImageUrl { get; internal set; }
        public string Group { get; set; }
    }
}
