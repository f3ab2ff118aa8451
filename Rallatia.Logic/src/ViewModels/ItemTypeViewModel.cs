/*
 * A plain data holder for a category of items: its identity, display text, colours, and an
 * observable collection of the ItemViewModel instances in it.
 */
using System;
using System.Collections.ObjectModel;
using Infrastructure.Common;

namespace Rallatia.Logic.ViewModels
{
    #region ItemTypeViewModel
    public class ItemTypeViewModel : BindableBase
    {
        public String Id { get; set; }
        public String Name { get; set; }
        public String Description { get; set; }
        public String Color { get; set; }
        public String FontColor { get; set; }
        public ObservableCollection<ItemViewModel> Items { get; set; }
    }
    #endregion
}
