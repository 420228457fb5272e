namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    /// <summary>
    /// Two values held together (the two chains bound to a reel).
    /// </summary>
    public class Pair<T1, T2>
    {
        public T1 First { get; set; }
        public T2 Second { get; set; }

        public Pair()
        {
        }

        public Pair(T1 first, T2 second)
        {
            First = first;
            Second = second;
        }
    }
}
