/*
 * Async weather lookup by language, with latitude and longitude passed as strings.
 */
using GuestJourney.Shared.DTOs.Frontend;
using GuestJourney.Shared.Enums;
using System.Threading.Tasks;

namespace GuestJourney.Shared.Interfaces
{
    public interface IWeatherProxy
    {
        public Task<WeatherDTO> GetWeather(Languages language, string latitude, string longitude);
    }
}
