namespace DrataVik.Slot
{
    /// <summary>What a host can ask of a slot room: spin, stop, auto spin, free spin, pre free spin, and focus.</summary>
    public interface ISlotGame
    {
        void DoSpin();

        void DoStop();

        void DoAutoSpin(int autoSpinCount);

        void DoStopAutoSpin();

        void DoFreeSpin();

        void DoPreFreeSpin();

        void RequestFocus(SlotGameBehaviour slotGameBehaviour);
    }
}
