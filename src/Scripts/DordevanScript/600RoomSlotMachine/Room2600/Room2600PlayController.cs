/*
 * Room 2600's play controller adds nothing of its own and inherits all its behavior from
 * PlayControllerManagerV4.
 */
using UnityEngine;

using tk2dUI;

using ValbeTia.Utils;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine.Controller
{
	public class Room2600PlayController : PlayControllerManagerV4
    {

    }
}
