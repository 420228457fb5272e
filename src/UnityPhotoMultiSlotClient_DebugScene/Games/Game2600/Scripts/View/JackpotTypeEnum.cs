/// <summary>
/// The jackpot kinds as the jackpot game passes them to the jackpot win animations (rooms 2600, 2900).
/// </summary>
public enum JackpotTypeEnum
{
    GRAND = 0,
    MAJOR = 1,
    MINOR = 2,
    MINI = 3
}
