/*
 * Registration field kinds; Others is 0, so an unset field means Others.
 */
namespace GuestJourney.Shared.Enums
{
    public enum RegistrationFieldType
    {
        Others,
        ZipCode,
        Mail,
        Phonenumber,
        DateOfBirth,
        Url,
        Checkbox,
        Number,
        Combobox
    }
}
