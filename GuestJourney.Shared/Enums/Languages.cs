/*
 * Deutsch is 0 and Englisch 1, so unset Language fields mean Deutsch.
 */
namespace GuestJourney.Shared.Enums
{
    public enum Languages
    {
        Deutsch, Englisch
    }
}
