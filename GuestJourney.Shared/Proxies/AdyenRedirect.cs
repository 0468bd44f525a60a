/*
 * Carries a single redirect-result string as a settable property.
 */
namespace GuestJourney.Shared.Proxies
{
    public class AdyenRedirect
    {
        public string redirectResult { get; set; }

    }
}
