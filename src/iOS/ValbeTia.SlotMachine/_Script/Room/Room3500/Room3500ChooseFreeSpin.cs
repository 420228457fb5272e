using System;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The free spin selection of Room3500: the panel of Room3100ChooseFreeSpin, whose choice (0, 1 or 2)
    /// the spin manager takes as SelectFreeSpin.
    /// </summary>
    public class Room3500ChooseFreeSpin : Room3100ChooseFreeSpin
    {
        public event Action<int> SelectFreeSpin
        {
            add { ChooseSide += value; }
            remove { ChooseSide -= value; }
        }
    }
}
