/*
 * Builds the page from XAML, and its retry button hands control back to App.Retry.
 */
using System;
using Xamarin.Forms;

namespace Rallatia.Cross.Pages
{
    public partial class ErrorPage : ContentPage
    {
        public ErrorPage()
        {
            this.InitializeComponent();
        }

        private void OnRetryClicked(object sender, EventArgs e)
        {
            App.Retry();
        }
    }
}
