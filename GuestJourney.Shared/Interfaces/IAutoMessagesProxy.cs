/*
 * Proxy contract for AutoMessagesDTO, adding no members beyond IBaseProxy.
 */
using GuestJourney.Shared.DTOs.Backend;

namespace GuestJourney.Shared.Interfaces
{
    public interface IAutoMessagesProxy : IBaseProxy<AutoMessagesDTO>
    {
    }
}
