/// <summary>
/// The jackpot kinds of room 3500 by the colour of their title, as the jackpot game passes them:
/// the same numbers as the sibling rooms' jackpot win animations (0 Grand, 1 Major, 2 Minor, 3 Mini).
/// </summary>
public enum JackpotColorType
{
    RED = 0,
    BLUE = 1,
    ORANGE = 2,
    PURPLE = 3
}
