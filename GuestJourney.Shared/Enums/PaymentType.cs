/*
 * Its only member Adyen is 0, so default(PaymentType) is Adyen.
 */
namespace GuestJourney.Shared.Enums {
    public enum PaymentType {
        Adyen
    }
}
