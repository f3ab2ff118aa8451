/*
 * Declares read-only platform details: a string Id and an integer SDK version number.
 */
namespace Infrastructure.Common.Contracts
{
    public interface IPlatformService
    {
        string Id { get; }

        int SdkVersionNumber { get; }
    }
}
