/*
 * Weather description, temperature and icon as plain strings, matching ReservationDTO's weather
 * fields.
 */
namespace GuestJourney.Shared.DTOs.Frontend
{
    public class WeatherDTO
    {
        public string Description { get; set; }
        public string Temperature { get; set; }
        public string Icon { get; set; }
    }
}
