/*
 * Sort orders, one ascending and one descending per column, with values 0 to 13 in declaration
 * order.
 */
namespace GuestJourney.Shared.Enums
{
    public enum Sorting
    {
        EmailAsc,
        EmailDesc,
        ArrivalAsc,
        ArrivalDesc,
        DepartureAsc,
        DepartureDesc,
        ReservationNumberAsc,
        ReservationNumberDesc,
        GuestDataAsc,
        GuestDataDesc,
        PaidAsc,
        PaidDesc,
        CheckedInAsc,
        CheckedInDesc
    }
}
