namespace GuestJourney.Shared.Enums
{
    /// <summary>
    /// ISO Code of the valid currencies the hotel provides.
    /// </summary>
    public enum Currency
    {
        EUR,
        CHF
    }
}
