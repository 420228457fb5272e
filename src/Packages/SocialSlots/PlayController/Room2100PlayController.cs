/*
 * Room controller that adds nothing to PlayControllerManagerV4.
 */
namespace ValbeTia.SlotMachine.Controller
{
    public class Room2100PlayController : PlayControllerManagerV4
    {
    }
}
