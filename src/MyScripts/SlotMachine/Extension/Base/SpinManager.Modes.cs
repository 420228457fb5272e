namespace ValbeTia.SlotMachine {
	/// <summary>
	/// The names under which the rooms' spin managers read the server's CurrentMode (SlotMachineCore.GameMode),
	/// the free spin types of the Frozen room and the jackpot type of no jackpot.
	/// </summary>
	public abstract partial class SpinManager {

		public class GameMode : SlotMachineCore.GameMode {
			public const int Normal = NORMAL;
			public const int NormalMode = NORMAL;
			public const int BaseGame = NORMAL;
			public const int Game = NORMAL;
			public const int FreeSpin = FREE_SPIN;
			public const int Picker = BONUS;

			private GameMode() : base(NORMAL) { }
		}

		public class Mode : SlotMachineCore.GameMode {
			public const int Normal = NORMAL;
			public const int BaseSpin = NORMAL;
			public const int Slot = NORMAL;
			public const int FreeSpin = FREE_SPIN;
			public const int NORMAL_GAME = NORMAL;

			private Mode() : base(NORMAL) { }
		}

		public class MODE : SlotMachineCore.GameMode {
			public const int FreeSpin = FREE_SPIN;

			private MODE() : base(NORMAL) { }
		}

		public const int NormalMode = SlotMachineCore.GameMode.NORMAL;
		public const int FreeSpinActiveMode = SlotMachineCore.GameMode.FREE_SPIN;

		// slotdata.jackpotType is -1 when the round won no jackpot
		public enum JACKPOT_TYPE { NONE = -1 }

		// the server's FreeType in the Frozen room; Yeti and Penguin are the free spins with a multiplier,
		// which FrozenReelSpinManager reads as 3 and 4
		public enum FreespinType { None = 0, Wild = 1, Yeti = 3, Penguin = 4 }
	}
}
