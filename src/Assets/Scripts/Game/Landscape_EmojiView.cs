namespace CybeTra.Game
{
    // The landscape table's emoji and dialog picker: the same panel as the portrait one.
    public class Landscape_EmojiView : Portrait_EmojiView
    {
    }
}
