namespace GuestJourney.Client.Pages.Backend
{
    public partial class AutoMessageDetails
    {
    }
}
