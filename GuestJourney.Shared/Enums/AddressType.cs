/*
 * Kinds of address; ReservationAddress is 0, so it is the default.
 */
namespace GuestJourney.Shared.Enums {
    public enum AddressType {
        ReservationAddress,
        InvoiceAddress,
        FellowTraveller,
        Orderer,
        InvoiceAddressAccount1,
        InvoiceAddressAccount2
    }
}
