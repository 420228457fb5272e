// Stand-in for the MiniJSON plug-in. The scripts only name its namespace (using MiniJSON) and call none of its
// members, so this holds the namespace and nothing more.
namespace MiniJSON
{
    public static class Json
    {
    }
}
