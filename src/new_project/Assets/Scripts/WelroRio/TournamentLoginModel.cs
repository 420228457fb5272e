/*
 * Enums for tournament events, landing tabs and pages, and trackable views; the last three start
 * at NONE = -1, so their real entries count from zero.
 */
namespace WelroRio
{
    public enum TournamentEventType
    {
        /// <summary>
        /// Members count from zero in declared order, with no explicit values.
        /// </summary>
        login,
        tournamentLoginSuccess,
        error,
        receivedNextSession,
        receivedPreviousSession,
        receivedCurrentSession,
        receivedCurrentSessionRoom,
        receivedLeaderboard,
        receivedPreviousLeaderboard,
        localeChanged,
        joinRoom,
        sessionExpired,
        timeout,
        tournamentEndResult,
        tournamentHistoryResult,
        newSession,
        receivedPreviousResult
    }

    public enum LandingTabType
    {
        NONE = -1,
        NEXT,
        CURRENT,
        PREVIOUS,
        /// <summary>
        /// With NONE at -1, NEXT is 0 and VIP is 3.
        /// </summary>
        VIP,
    }

    public enum LandingPageType
    {
        NONE = -1,
        NEXT,
        CURRENT,
        CURRENT_LEADERBOARD,
        PREVIOUS,
        PREVIOUS_LEADERBOARD
    }

    public enum TrackableType
    {
        NONE = -1,
        LANDING_TAB,
        LANDING_CURRENT,
        LANDING_CURRENT_MATCHDETAIL,
        LANDING_CURRENT_LEADERBOARD,
        LANDING_PREVIOUS,
        LANDING_PREVIOUS_LEADERBOARD
    }
}
