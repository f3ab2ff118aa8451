/*
 * Code-behind for a home page that builds its section controls as the view model reports them and
 * shows notification and streaming popups. OnAppearing sets up the RSS and streaming toolbar
 * buttons, subscribes to MainViewModel.PropertyChanged and sets IsHome for the two editorial
 * master-detail styles. It then awaits the announcement and fills the sections if that has not yet
 * been done. After that the view model drives the page by property name: IsSelectedNotification
 * and IsActiveStreaming slide popups in, and each TopItemAdded appends a control for the newest
 * section. OnDisappearing unsubscribes and clears IsHome, and the close handlers finish their
 * animations before calling into the view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rallatia.Cross.Controls;
using Rallatia.Logic;
using Rallatia.Logic.Enumerations;
using Rallatia.Logic.ViewModels;
using Infrastructure.Shared;
using Xamarin.Forms;

namespace Rallatia.Cross.Pages
{
    public partial class AlternateMainPage : ContentPage
    {
        /// <summary>
        /// Both buttons are created once, then added or removed on each appearance according to the
        /// current settings.
        /// </summary>
        ToolbarItem btnRss;
        ToolbarItem btnStreaming;

        public AlternateMainPage()
        {
            this.InitializeComponent();
        }

        private async void main_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSelectedNotification")
            {
                // Only the change to true is animated here; hiding is done by CloseNotification.
                if (((MainViewModel)this.BindingContext).IsSelectedNotification)
                {
                    await this.frmPopup.TranslateTo(0, 200, 1, Easing.Linear);
                    await this.grdPopup.FadeTo(1, 200);
                    await this.frmPopup.TranslateTo(0, 0, 200, Easing.Linear);
                }
            }
            else if (e.PropertyName == "TopItemAdded")
            {
                // Only the last item of SectionsItems is rendered, so each TopItemAdded
                // notification is expected to follow exactly one append.
                this.LoadDynamicContent();
            }
            else if (e.PropertyName == "IsActiveStreaming")
            {
                var main = (MainViewModel)this.BindingContext;
                if (main.IsActiveStreaming)
                {
                    await this.frmPopupStreaming.TranslateTo(0, 200, 1, Easing.Linear);
                    await this.grdPopupStreaming.FadeTo(1, 200);
                    await this.frmPopupStreaming.TranslateTo(0, 0, 200, Easing.Linear);
                    // The embedded streaming content is assigned only after the popup has finished
                    // sliding in.
                    this.webView.Source = main.ApplicationInfo.StreamingEmbedded;
                }
            }
        }

        private void LoadDynamicContent()
        {
            // Last() throws if SectionsItems is empty.
            var menuItem = ((MainViewModel)this.BindingContext).SectionsItems.Last();
            // A plain ContentView is the fallback for any type not listed below, so an unmatched
            // section still adds an empty view bound to the item.
            var item = new ContentView();
            switch (menuItem.Type)
            {
                // LastestActivities and Schedule share the same control.
                case MenuItemTypes.LastestActivities:
                case MenuItemTypes.Schedule:
                    item = new ActivitiesTopControl();
                    break;
                case MenuItemTypes.People:
                    item = new PeopleTopControl();
                    break;
                case MenuItemTypes.Issues:
                    item = new IssuesTopControl();
                    break;
                case MenuItemTypes.Sponsors:
                    item = new SponsorsTopControl();
                    break;
                case MenuItemTypes.Notifications:
                    item = new NotificationsTopControl();
                    break;
            }
            item.BindingContext = menuItem;
            this.DynamicContent.Children.Add(item);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            this.CheckToolbarItems();
            var locator = (ViewModelLocator)Application.Current.Resources["Locator"];
            var main = locator.Main;

            // Subscribed before the awaits below, so notifications raised during ShowAnnouncement
            // or FillSections, including TopItemAdded, reach this page.
            main.PropertyChanged += this.main_PropertyChanged;
            locator.CrossService.SetHeaderColor(string.Empty);
            if (main.ApplicationInfo.HomeStyle == HomeStyles.MasterDetailWithEditorial || main.ApplicationInfo.HomeStyle == HomeStyles.AlternateMasterDetailWithEditorial)
            {
                main.IsHome = true;
            }

            await main.ShowAnnouncement();

            // This check keeps later appearances from filling the sections again and duplicating
            // the dynamic controls, as long as FillSections leaves FilledSections true.
            if (!main.FilledSections)
            {
                await main.FillSections();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            var main = (MainViewModel)this.BindingContext;
            main.PropertyChanged -= this.main_PropertyChanged;
            main.IsHome = false;
        }

        private async void CloseNotification(object sender, EventArgs e)
        {
            var main = (MainViewModel)this.BindingContext;
            await this.frmPopup.TranslateTo(0, 200, 200, Easing.Linear);
            await this.grdPopup.FadeTo(0, 150);
            // The popup is hidden on screen before CloseCommand clears the notification state.
            main.SelectedNotification.CloseCommand.Execute(null);
        }

        private async void CloseStreaming(object sender, EventArgs e)
        {
            var main = (MainViewModel)this.BindingContext;
            await this.frmPopupStreaming.TranslateTo(0, 200, 200, Easing.Linear);
            await this.grdPopupStreaming.FadeTo(0, 150);
            main.StreamingClose();
        }

        protected override bool OnBackButtonPressed()
        {
            // Only an open notification popup consumes the back press; an open streaming popup
            // does not.
            if (((MainViewModel)this.BindingContext).IsSelectedNotification)
            {
                this.CloseNotification(null, null);
                return true;
            }

            return false;
        }

        private void CheckToolbarItems()
        {
            var main = (MainViewModel)this.BindingContext;

            #region RSS

            if (this.btnRss == null)
            {
                this.btnRss = new ToolbarItem()
                {
                    Command = main.RssCommand,
                    Icon = "Rss.png",
                    Text = "Blog",
                };
            }

            if (this.btnStreaming == null)
            {
                this.btnStreaming = new ToolbarItem()
                {
                    Command = main.StreamingCommand,
                    Icon = "Streaming.png",
                    Text = "Streaming",
                };
            }

            // Because the button is added or removed here, a change to ShowRSSAtHome takes effect
            // the next time the page appears.
            if (main.ApplicationInfo.ShowRSSAtHome)
            {
                if (!this.ToolbarItems.Contains(this.btnRss))
                {
                    this.ToolbarItems.Add(this.btnRss);
                }
            }
            else
            {
                if (this.ToolbarItems.Contains(this.btnRss))
                {
                    this.ToolbarItems.Remove(this.btnRss);
                }
            }

            // The streaming button needs ShowStreamingAtHome and at least one non-empty value
            // among StreamingUrl and StreamingEmbedded; for example, with the flag set but both
            // empty, the button is removed.
            if (main.ApplicationInfo.ShowStreamingAtHome && (!string.IsNullOrEmpty(main.ApplicationInfo.StreamingUrl) || !string.IsNullOrEmpty(main.ApplicationInfo.StreamingEmbedded)))
            {
                if (!this.ToolbarItems.Contains(this.btnStreaming))
                {
                    this.ToolbarItems.Add(this.btnStreaming);
                }
            }
            else
            {
                if (this.ToolbarItems.Contains(this.btnStreaming))
                {
                    this.ToolbarItems.Remove(this.btnStreaming);
                }
            }

            #endregion
        }
    }
}
