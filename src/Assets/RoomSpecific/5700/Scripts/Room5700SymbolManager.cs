using UnityEngine;

namespace ValbeTia.SlotMachine
{
    /// <summary>The symbols of room 5700: hidden while its respin reels drop their own symbols over them.</summary>
    public class Room5700SymbolManager : SymbolManager
    {
        public void HideSymbol(bool hide)
        {
            if (GetSymbolObject() != null)
            {
                GetSymbolObject().SetActive(!hide);
            }
        }

        public void SetLayerAndPosition(float posZ = 0f)
        {
            this.GetSymbolObject().transform.localPosition = new Vector3(this.GetSymbolObject().transform.localPosition.x, this.GetSymbolObject().transform.localPosition.y, posZ);
        }
    }
}
