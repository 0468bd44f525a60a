using GuestJourney.Shared.DTOs.Frontend;
using GuestJourney.Shared.Enums;
using GuestJourney.Shared.Interfaces;
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace GuestJourney.Shared.Proxies
{
    public class WeatherProxy : IWeatherProxy
    {
        /// <summary>
        /// Proxy used to call api/user/WeatherData
        /// </summary>
        private readonly HttpClient httpClient;

        public WeatherProxy(HttpClient httpClient)
        {
            this.httpClient = httpClient;
        }

        /// <summary>
        /// Get the WeatherDTO from server
        /// </summary>
        /// <param name="latitude">the latitude of a hotel</param>
        /// <param name="longitude">the longitude of a hotel</param>
        /// <param name="language">the respected language</param>
        /// <returns></returns>
        public async Task<WeatherDTO> GetWeather(Languages language, string latitude, string longitude)
        {
            try
            {
                return await httpClient.GetFromJsonAsync<WeatherDTO>($"/api/user/WeatherData/{latitude}/{longitude}/{language}");
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
