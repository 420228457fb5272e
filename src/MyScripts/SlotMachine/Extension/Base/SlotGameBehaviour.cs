namespace DrataVik.Slot
{
    /// <summary>The behaviour a host asks of a slot room when it hands it the focus (ISlotGame.RequestFocus).</summary>
    public enum SlotGameBehaviour
    {
    }
}
