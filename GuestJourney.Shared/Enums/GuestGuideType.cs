/*
 * Guide kinds, numbered from 0 in declaration order, HomePreCheckin first.
 */
namespace GuestJourney.Shared.Enums
{
    public enum GuestGuideType
    {
        HomePreCheckin,
        HomeCheckin,
        HomeStay,
        HomeCheckout,
        AddressData,
        Invoice,
        InvoiceSplit
    }
}
