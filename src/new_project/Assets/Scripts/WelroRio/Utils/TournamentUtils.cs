/*
 * Enums for tournament room tiers and combinable player action flags.
 */
using System;
using BriveMex.Tournament;

namespace WelroRio
{
    public enum TournamentRoomType
    {
        /// <summary>
        /// No member is zero, which is the default value of an unset field.
        /// </summary>
        NONE = -1,
        BEGINNER = 1,
        CHALLENGER = 2,
        EXPERT = 3,
        VIP = 4
    }

    [Flags()]
    public enum TournamentPlayerActionType
    {
        /// <summary>
        /// NoChanged is zero, with no bits set; the others are single bits, so MovedUp | BigWin is
        /// 1 + 4 = 5.
        /// </summary>
        NoChanged = 0,

        MovedUp = 1,
        MovedDown = 2,

        BigWin = 4,
        MegaWin = 8,
        SuperWin = 16,
        UltraWin = 32,
        Bonus = 64,
        FreeSpin = 128,

        BetUp = 256,
        BetDown = 512
    }
}
