namespace GuestJourney.Shared.Enums
{
    /// <summary>
    /// Type of the additional question.
    /// </summary>
    public enum AdditionalQuestionType
    {
        Text,
        Time,
        Checkbox
    }
}
