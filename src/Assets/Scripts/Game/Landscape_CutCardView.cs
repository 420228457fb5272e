namespace CybeTra.Game
{
    // The landscape table's cut card: the same view as the portrait one.
    public class Landscape_CutCardView : Portrait_CutCardView
    {
    }
}
