/*
 * Kind of a widget in WidgetsDTO; ReservationData is 0, QrCode is 7.
 */
namespace GuestJourney.Shared.Enums
{
    public enum WidgetType
    {
        ReservationData,
        Guide,
        InformationHome,
        Map,
        Cancellation,
        Weather,
        InformationGuest,
        QrCode
    }
}
