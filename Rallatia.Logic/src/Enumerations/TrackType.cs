/*
 * Names three kinds of tracked usage: calls, views and users.
 */
namespace Rallatia.Logic.Enumerations
{
    public enum TrackType
    {
        Call,
        View,
        User
    }
}
