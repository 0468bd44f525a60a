/*
 * Arrival time slots; values follow declaration order from 0, so T1000 is 0 and T1800 is 16.
 */
namespace GuestJourney.Shared.Enums
{
    public enum ArrivalTime
    {
        T1000,
        T1030,
        T1100,
        T1130,
        T1200,
        T1230,
        T1300,
        T1330,
        T1400,
        T1430,
        T1500,
        T1530,
        T1600,
        T1630,
        T1700,
        T1730,
        T1800,
    }
}
