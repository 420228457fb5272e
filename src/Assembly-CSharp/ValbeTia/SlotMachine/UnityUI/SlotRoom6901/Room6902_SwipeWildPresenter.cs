using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;
using ValbeTia.SlotMachine.UnityUI.SlotRoom6901;

namespace ValbeTia.SlotMachine.UnityUI
{
}
