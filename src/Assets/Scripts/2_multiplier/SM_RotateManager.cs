//The rotate manager under the SM_ name its callers use (Room1000JackpotGame's border rotation, the kiosk lobby's refresh button).
public class SM_RotateManager : RotateManager
{
}
