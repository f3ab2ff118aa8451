namespace Rallatia.Logic.Models
{
    /// <summary>
    /// Home page layout record of an application; EnumId is the value of HomeStyles.
    /// </summary>
    public class HomeStyle : ModelBase
    {
        public int EnumId { get; set; }
    }
}
