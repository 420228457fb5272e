/*
 * Undefined comes first, so it is default(TournamentStatus), value 0.
 */
namespace WelroRio
{
    public enum TournamentStatus
    {
        Undefined,
        Previous,
        Upcoming,
        Ongoing,
        Next
    }
}
