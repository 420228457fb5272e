namespace ValbeTia.SlotMachine
{
    /// <summary>The free spin bar of the later rooms, whose spin managers can switch its instant stop off.</summary>
    public class FreeSpinControllerV4 : SM_FreeSpinControllerManagerV3
    {
        public static FreeSpinControllerV4 instance;

        public bool disableInstantStop;

        protected override void Awake()
        {
            instance = this;
            base.Awake();
        }

        protected override void StopSpinInstantly()
        {
            if (disableInstantStop)
                return;
            base.StopSpinInstantly();
        }
    }
}
