/*
 * Timing points around booking, arrival and departure; BeforeArrival is 0 and the default.
 */
namespace GuestJourney.Shared.Enums
{
    public enum Timing
    {
        BeforeArrival,
        AfterArrival,
        BeforeDeparture,
        AfterDeparture,
        AfterBooking
    }
}
