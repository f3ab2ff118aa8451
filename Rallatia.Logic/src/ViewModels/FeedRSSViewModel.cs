/*
 * Represents one feed entry: title, description, link, author, publication date as text, and
 * display colours. ViewFeedCommand hands Link to the ICrossService obtained in the constructor.
 */
using System.Windows.Input;
using Infrastructure.Common;
using Infrastructure.Common.Contracts;

namespace Rallatia.Logic.ViewModels
{
    #region FeedRssViewModel
    public class FeedRssViewModel : BindableBase
    {
        #region Properties

        private ICrossService crossService;
        #endregion       


        #region Constructor
        public FeedRssViewModel()
        {
            // The service is resolved once at construction, so every ViewFeed call on this
            // instance uses the same service object.
            this.crossService = this.GetInstance<ICrossService>();
        }

        #endregion


        #region Commands

        public string Title { get; set; }


        public string Description { get; set; }


        public string Link { get; set; }


        public string Author { get; set; }


        public string PubDate { get; set; }


        public string EventFontColor { get; set; }
        

        public string MenuItemColor { get; set; }

        
        public ICommand ViewFeedCommand
        {
            get
            {
                return new RelayCommand(ViewFeed);
            }
        }

        public bool ShowListDecorator { get; internal set; }

        /// <summary>
        /// Passes Link exactly as stored. PubDate is a string, so no date parsing happens here.
        /// </summary>
        private void ViewFeed()
        {
            this.crossService.OpenLink(this.Link);
        }

        #endregion
    }
    #endregion
}
