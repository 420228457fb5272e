/*
 * Each non-zero member is a distinct power of two, so actions combine by OR, e.g. MovedUp | BigWin
 * = 5.
 */
using System;

namespace BriveMex.Tournament
{
    [Flags()]
    public enum TournamentPlayerActionType
    {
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
