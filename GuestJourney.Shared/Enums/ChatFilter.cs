/*
 * Filter options for chat lists; Unread is 0 and the default.
 */
namespace GuestJourney.Shared.Enums
{
    public enum ChatFilter
    {
        Unread,
        Read,
        Future,
        Inhouse
    }
}
