/*
 * Proxy contract for WidgetsDTO, adding no members beyond IBaseProxy.
 */
using GuestJourney.Shared.DTOs.Backend;

namespace GuestJourney.Shared.Interfaces
{
    public interface IWidgetsProxy : IBaseProxy<WidgetsDTO>
    {
    }
}
