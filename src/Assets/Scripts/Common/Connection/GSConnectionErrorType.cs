/*
 * The values are numbered by their order from NONE as 0, so inserting or reordering members
 * changes the number of every later one.
 */
namespace GSLibrary.Common.Connection {
    /// <summary>Why a game connection failed or closed.</summary>
    public enum GSConnectionErrorType {
        NONE,
        DIS_SERVER,
        USER_INITIATE_DISCONNECT,
        SESSION_EXPIRED,
        FORCE_OUT,
        TIME_OUT,
        GAME_LOCK,
        ERROR_GS_DUP,
        ERROR_GS_VERI,
        ERROR_LOGIN_LINK,
        ERROR_LOGIN_VERI,
        ERROR_REQUIRE_NICKNAME,
        ERROR_CREATE_NICKNAME,
        ERROR_SUSPENDED,
        ERROR_NO_PERMISSION,
        ERROR_SPECIAL_FIRST_LOGIN
    }
}
