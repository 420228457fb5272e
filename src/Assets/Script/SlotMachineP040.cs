/*
 * Sets up one slot machine variant on top of SlotMachineCore by overriding its configuration
 * hooks. These cover the scene objects it needs, the per-line bet choices, the bet factor, a
 * single line definition and the jackpot name, which comes from the game server's P040 entry.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Game;
using ValbeTia.Utils;
using ValbeTia.SlotMachine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class SlotMachineP040 : SlotMachineCore
    {
        protected override string[] GetSlotMachineRequiredObjects()
        {
            return new string[] {"SettingContentV2", "JackpotManagerV5", "TopJackpotManagerV3", "TopBarV4", "TransparentMaskV2"};
        }

        public override int[] LineBetValues()
        {
            // A valid personalized limit replaces the whole default list; otherwise the ten fixed
            // bets below are returned in the order listed.
            if (personalizeBetLimit.IsValid())
            {
                return personalizeBetLimit.lineBets;
            }

            return new int[]
            {
                ESlotMachine.Bet100,
                ESlotMachine.Bet200,
                ESlotMachine.Bet500,
                ESlotMachine.Bet1000,
                ESlotMachine.Bet2000,
                ESlotMachine.Bet5000,
                ESlotMachine.Bet10000,
                ESlotMachine.Bet20000,
                ESlotMachine.Bet50000,
                ESlotMachine.Bet100000
            };
        }

        public override int FactorValue()
        {
            return ESlotMachine.Factor20;
        }

        public override int[][] LineDefinition()
        {
            // Only one line is defined: five entries, all 0.
            return new int[][]
            {
                new int[] { 0, 0, 0, 0, 0 }
            };
        }

        public override string JackpotName()
        {
            return OneSGameServer.GameServer.P040.JackpotName();
        }
    }
}
