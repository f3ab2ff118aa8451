using Infrastructure.Common;
using Infrastructure.Common.Contracts;
using Rallatia.Logic.ViewModels;
using System;
using System.Windows.Input;

namespace Rallatia.Logic.ViewModels
{
    /// <summary>
    /// View model for one sponsor. Its only action opens Url through the cross-platform service.
    /// </summary>
    public class SponsorViewModel : BindableBase
    {
        INavigationService navigationService;
        ICrossService crossService;

        public SponsorViewModel()
        {
            navigationService = GetInstance<INavigationService>();
            crossService = GetInstance<ICrossService>();
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the URL.
        /// </summary>
        /// <value>
        /// The URL.
        /// </value>
        public string Url { get; set; }

        /// <summary>
        /// Gets or sets the logo.
        /// </summary>
        /// <value>
        /// The logo.
        /// </value>
        public string Logo { get; set; }

        /// <summary>
        /// Gets or sets the color.
        /// </summary>
        /// <value>
        /// The color.
        /// </value>
        public string Color { get; set; }

        /// <summary>
        /// Gets or sets the color of the font.
        /// </summary>
        /// <value>
        /// The color of the font.
        /// </value>
        public string FontColor { get; set; }

        /// <summary>
        /// Gets or sets the color of the event font.
        /// </summary>
        /// <value>
        /// The color of the event font.
        /// </value>
        public string EventFontColor { get; set; }
        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public TypeViewModel Type { get; set; }

        /// <summary>
        /// Gets the view details command.
        /// </summary>
        /// <value>
        /// The view details command.
        /// </value>
        public ICommand ViewDetailsCommand
        {
            get
            {
                return new RelayCommand(ViewDetails);
            }
        }

        /// <summary>
        /// Url is passed to OpenLink without any check, including when it is null or empty.
        /// </summary>
        private void ViewDetails()
        {
            crossService.OpenLink(Url);
        }


        /// <summary>
        /// Gets or sets the order.
        /// </summary>
        /// <value>
        /// The order.
        /// </value>
        public int? Order { get; set; }

        /// <summary>
        /// The internal setter lets only this assembly decide whether the list decoration shows.
        /// </summary>
        public bool ShowListDecorator { get; internal set; }
    }
}
