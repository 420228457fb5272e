/*
 * Room-specific play controller that adds nothing to PlayControllerManagerV4.
 */
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Controller
{
    public class Room2300PlayController : PlayControllerManagerV4
    {
    }
}
