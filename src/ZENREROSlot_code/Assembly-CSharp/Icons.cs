/// <summary>
/// The symbol codes the rooms' bonus games look for on the reels.
/// </summary>
public enum Icons
{
    // the bonus symbol of room 3500 (Room3500ReelManager counts it as the bonus scatter)
    Room3500bonusGame = 3
}
