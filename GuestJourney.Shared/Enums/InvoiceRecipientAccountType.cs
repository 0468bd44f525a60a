/*
 * Account kinds an invoice can go to; GAST is 0, the default.
 */
namespace GuestJourney.Shared.Enums
{
    public enum InvoiceRecipientAccountType
    {
        GAST,
        BESTELLER,
        RECHNUNGSADRESSE,
        NEUEADRESSE
    }
}
