/*
 * Room controller that adds nothing to PlayControllerManagerV4.
 */
namespace ValbeTia.SlotMachine.Controller
{
    public class Room1800PlayController : PlayControllerManagerV4
    {
    }
}
