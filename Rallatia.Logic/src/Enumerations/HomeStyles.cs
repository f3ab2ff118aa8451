/*
 * Lists four home layouts: two base styles, each with an alternate form.
 */
namespace Rallatia.Logic.Enumerations
{
    public enum HomeStyles
    {
        HomeBasic,
        AlternateHomeBasic,
        MasterDetailWithEditorial,
        AlternateMasterDetailWithEditorial
    }
}
