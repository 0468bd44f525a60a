/*
 * Steps of the guest app; GuestData is 0 and the default.
 */
namespace GuestJourney.Shared.Enums
{
    public enum GuestAppStep
    {
        GuestData,
        Rooms,
        Home,
        Invoice,
        GuestInformation,
        Chat
    }
}
