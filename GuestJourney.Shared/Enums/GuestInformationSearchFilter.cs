/*
 * Search filters for guest information; Highlights is 0, All is 1.
 */
namespace GuestJourney.Shared.Enums
{
    public enum GuestInformationSearchFilter
    {
        Highlights,
        All,
        AE,
        FJ,
        KS,
        TZ,
    }
}
