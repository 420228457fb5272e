/// <summary>
/// The pages of a room's help (pay table) that its games open with HelpManagerV3.Show.
/// </summary>
public enum PayCategory
{
    // no file shows the page number of room 3500's bonus game help: numbered in order, from the first page
    BonusGame = 0
}
