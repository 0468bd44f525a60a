/*
 * Picks the template in IEmailTemplatesProxy.GetItem; Chat is 0, InitialEmail 1.
 */
namespace GuestJourney.Shared.Enums
{
    public enum EmailTemplateType
    {
        Chat,
        InitialEmail
    }
}
