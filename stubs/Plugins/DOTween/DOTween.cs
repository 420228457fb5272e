// Stand-in for the DOTween plug-in. The scripts only name its namespace (using DG.Tweening) and call none of
// its members (their tweens are LeanTween's), so this holds the namespace and nothing more.
namespace DG.Tweening
{
    public static class DOTween
    {
    }
}
