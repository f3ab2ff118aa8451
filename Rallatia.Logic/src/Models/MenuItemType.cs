namespace Rallatia.Logic.Models
{
    /// <summary>
    /// Kind of menu entry; EnumId is the value of MenuItemTypes.
    /// </summary>
    public class MenuItemType : ModelBase
    {
        public int EnumId { get; set; }
    }
}
