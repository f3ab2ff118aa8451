using Infrastructure.Common;

namespace Rallatia.Logic.ViewModels
{
    /// <summary>
    /// Category or type data. It is used for its colours and order and shown by its name.
    /// </summary>
    public class TypeViewModel : BindableBase
    {
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }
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
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// Gets or sets the order.
        /// </summary>
        /// <value>
        /// The order.
        /// </value>
        public int? Order { get; set; }

        /// <summary>
        /// The internal setter means only this assembly decides whether the decoration shows.
        /// </summary>
        public bool ShowListDecorator { get; internal set; }

        /// <summary>
        /// Gets or sets the color of the event font.
        /// </summary>
        /// <value>
        /// The color of the event font.
        /// </value>
        public string EventFontColor { get; set; }
        /// <summary>
        /// Gets or sets the color of the event.
        /// </summary>
        /// <value>
        /// The color of the event.
        /// </value>
        public string EventColor { get; set; }
    }
}
