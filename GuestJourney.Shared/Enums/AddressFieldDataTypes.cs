/*
 * Data kinds an address field can have, numbered from 0 in declaration order.
 */
namespace GuestJourney.Shared.Enums
{
    public enum AddressFieldDataTypes
    {
        TEXT,
        PHONE,
        URL,
        EMAIL,
        BIRTDATE,
        CURRENCY,
        LOGICAL,
        IBAN,
        BIC,
        LABEL,
        NUMERIC,
        COMBOBOX
    }
}
