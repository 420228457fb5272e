/*
 * Configures one slot machine variant: the scene objects it needs, its bet steps, a factor of 20,
 * a single payline and a jackpot name from the game server.
 */
namespace ValbeTia.SlotMachine
{
	public class SlotMachineP040_1 : SlotMachineCore
    {

        protected override string[] GetSlotMachineRequiredObjects()
        {
            return new string[] { "SettingContentV2", "JackpotManagerV5", "TopJackpotManagerV3", "TopBarV4", "TransparentMaskV2" };

        }

        public override int[] LineBetValues()
        {
            // A valid personalized limit replaces the ten default line bets.
            if (personalizeBetLimit.IsValid())
            {
                return personalizeBetLimit.lineBets;
            }
            return new int[] { 100, 200, 500, 1000, 2000, 5000, 10000, 20000, 50000, 100000 };
        }

        public override int FactorValue()
        {
            return 20;
        }

        public override int[][] LineDefinition ()
		{
			return new int[][] {
				new int[] { 0, 0, 0, 0, 0 }
			};
	    }

		public override string JackpotName ()
		{
			return OneSGameServer.GameServer.P040.JackpotName ();
		}
	}
}
