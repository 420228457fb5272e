// Stand-in for Unity's Assert (UnityEngine.Assertions), whose namespace the scripts import and no member of which
// they call.
namespace UnityEngine.Assertions
{
    public static class Assert { }
}
