/*
 * Names the kinds of menu entry, ranging from web pages and maps to schedules, forums and item
 * search.
 */
namespace Rallatia.Logic.Enumerations
{
    public enum MenuItemTypes
    {
        Web,
        Map,
        Schedule,
        People,
        Favorites,
        Support,
        Issues,
        LastestActivities,
        Sponsors,
        Link,
        About,
        Policies,
        Notifications,
        Items,
        FeedRss,
        Contact,
        Forum,
        LocationsMap,
        Locations,
        SearchItems
    }
}
